/*
 * Holds what a placeholder replacement needs about its target: the element format, an id
 * generator, and the optional document name and item URI. The generator is shared by the scope.
 */
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.DocTemplates
{
    public class ReplacePlaceholdersScope
    {
        
        public ElementFormat TargetElementFormat { get; }
        
        public IAutoIdGenerator AutoIdGenerator { get; }

        public string TargetDocumentName { get; }
        
        public string TargetElementItemUri { get; }
        
        /// <summary>
        /// The generator must finish initializing from autoIdSource before the scope exists, so
        /// every scope made here holds a ready generator.
        /// </summary>
        public static async Task<ReplacePlaceholdersScope> Create(
            ElementFormat targetElementFormat, 
            string targetDocumentName, 
            string targetElementItemUri, 
            IAutoIdGeneratorFactory autoIdGeneratorFactory, 
            AutoIdSource autoIdSource)
        {
            var autoIdGenerator = autoIdGeneratorFactory.Create();
            await autoIdGenerator.Initialize(autoIdSource);
            return new ReplacePlaceholdersScope(targetElementFormat, autoIdGenerator, targetDocumentName, targetElementItemUri);
        }

        public ReplacePlaceholdersScope(
            ElementFormat targetElementFormat, 
            IAutoIdGenerator autoIdGenerator, 
            string targetDocumentName,
            string targetElementItemUri)
        {
            // The format and the generator are required. The document name and item URI may be
            // null.
            TargetElementFormat = targetElementFormat ?? throw new System.ArgumentNullException(nameof(targetElementFormat));
            AutoIdGenerator = autoIdGenerator ?? throw new System.ArgumentNullException(nameof(autoIdGenerator));
            TargetDocumentName = targetDocumentName;
            TargetElementItemUri = targetElementItemUri;
        }

    }
}
