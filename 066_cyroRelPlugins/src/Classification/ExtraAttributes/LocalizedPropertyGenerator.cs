/*
 * Localizes the names and descriptions shown in an Infragistics property grid. GenerateProperties
 * takes the items built by the base generator and passes each flagged DisplayName or Description
 * to TryLocalize. TryLocalize looks in the WPF resource set first and then in the plugin resource
 * set, and logs which one matched. If neither matches, it keeps the text as it was.
 */
using System;
using Infragistics.Controls.Editors;
using Serilog;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
  public class LocalizedPropertyGenerator : TypeDescriptorPropertyGenerator
  {
    private static readonly ILogger _log = Log.ForContext<LocalizedPropertyGenerator>();
    /// <summary>
    /// Concatenating -65 yields the placeholder {1,-65}, so the resource text is left-aligned and
    /// padded to 65 characters.
    /// </summary>
    private static readonly string logFmt = "property {0} with resource {1," + (-65) + "} from {2}: {3}";

    public override System.Collections.Generic.List<PropertyGridPropertyItem> GenerateProperties(
      object forObject,
      PropertyGenerationOptions generationOptions,
      PropertyGridPropertyItem forPropertyItem)
    {
      // Items are changed in place, and the same list returned by the base generator is handed
      // back.
      System.Collections.Generic.List<PropertyGridPropertyItem> list = base.GenerateProperties(forObject, generationOptions, forPropertyItem);
      Localizer instance = Localizer.Instance;
      foreach (PropertyGridPropertyItem gridPropertyItem in list)
      {
        if (instance.NeedsLocalization(gridPropertyItem.DisplayName))
          gridPropertyItem.DisplayName = this.TryLocalize(instance, gridPropertyItem.DisplayName, "DisplayName");
        if (instance.NeedsLocalization(gridPropertyItem.Description))
          gridPropertyItem.Description = this.TryLocalize(instance, gridPropertyItem.Description, "Description");
      }
      return list;
    }

    private string TryLocalize(Localizer localizer, string message, string propertyName)
    {
      // One result object serves both lookups, so the second lookup writes into the object the
      // first one used.
      LocalizerResult resObj = new LocalizerResult();
      try
      {
        System.Resources.ResourceManager resourceManager1 = cyroRel.Plugins.WPF.Localization.ResourceManager;
        localizer.TryLocalize(resourceManager1, message, resObj);

        if (resObj.HasResult)
        {
          resObj.LogAll();
          _log.Debug(logFmt, logArgs(propertyName, message, typeof(cyroRel.Plugins.WPF.Localization), resObj.Result));
          return resObj.Result;
        }

        // Reached only when the WPF resources gave no result.
        System.Resources.ResourceManager resourceManager2 = cyroRel.Plugins.Localization.ResourceManager;
        localizer.TryLocalize(resourceManager2, message, resObj);

        if (resObj.HasResult)
        {
          resObj.LogAll();
          _log.Information(logFmt, logArgs(propertyName, message, typeof(cyroRel.Plugins.Localization), resObj.Result));
          return resObj.Result;
        }

        _log.Warning( "{0} {1} NOT FOUND!", new Func<object[]>(() => new object[]{propertyName, message}));
        // With no match in either set, the original text is returned unchanged.
        return message;
      }
      finally
      {
        // Runs on every exit, so on a match LogAll is called a second time.
        resObj.LogAll();
      }
    }

    /// <summary>
    /// The four log values are wrapped in a delegate rather than built at once.
    /// </summary>
    private static Func<object[]> logArgs(string propertyName, string message, Type type, string locValue) =>
      () => new object[]
      {
        propertyName,
        message,
        type.AssemblyQualifiedName,
        locValue.FormatValue()
      };
  }
}
