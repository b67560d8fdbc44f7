/*
 * Builds a temp plug-in root with a "core" subfolder that holds a copy of the rules assembly, and
 * answers the loader's folder query through a DispatchProxy. It then checks that the loader lists
 * the rules, runs one by name and rejects an unknown name.
 */
using System.Reflection;
using cyroRel.API;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Tests;

public class ValidationRulesLoaderTests
{
    /// <summary>Test stand-in for the client API: only the active plug-in folder is answered.</summary>
    public class PluginFolderProvider : DispatchProxy
    {
        public string Folder;
        /// <summary>
        /// Any other interface member throws, so the test fails loudly if the loader calls anything
        /// besides the active-path query.
        /// </summary>
        protected override object Invoke(MethodInfo targetMethod, object[] args) =>
            targetMethod.Name == nameof(IHierarchyProvider.Plugin_GetActivePath) ? Folder : throw new NotSupportedException(targetMethod.Name);
    }

    [Fact]
    public void Loader_composes_the_rules_exported_by_the_plugin_assembly_in_a_subfolder_of_the_plugin_folder()
    {
        var root = Directory.CreateTempSubdirectory("plugins");
        try
        {
            var sub = Directory.CreateDirectory(Path.Combine(root.FullName, "core"));
            var assembly = typeof(RegularExpressionValidationRule).Assembly.Location;
            File.Copy(assembly, Path.Combine(sub.FullName, Path.GetFileName(assembly).ToLowerInvariant()));

            // DispatchProxy.Create returns the interface type, so the result is cast through
            // object to reach the Folder field.
            var provider = DispatchProxy.Create<IHierarchyProvider, PluginFolderProvider>();
            ((PluginFolderProvider)(object)provider).Folder = root.FullName;
            // The two nulls are the other constructor arguments; this test needs only the folder
            // provider.
            var loader = new ValidationRulesLoader(provider, null, null);

            Assert.Contains("RegularExpressionValidationRule", loader.GetLoadedValidationRuleNames());
            // "ab" is not made only of a's, so the anchored pattern fails.
            Assert.False(loader.Validate("RegularExpressionValidationRule", new ObservableDictionary<string, object>(), "^a+$", "ab").IsValid);
            // An unknown rule name throws ArgumentException, even though every other argument is
            // null.
            Assert.Throws<ArgumentException>(() => loader.Validate("NoSuchRule", null, null, null));
        }
        finally { root.Delete(true); }
    }
}
