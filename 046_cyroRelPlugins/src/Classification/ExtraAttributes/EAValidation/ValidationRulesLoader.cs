/*
 * Finds validation rules exported by plugin DLLs, builds MEF catalogs over the folders below the
 * active plugin path and composes itself, so ValidationRules holds one factory per exported rule.
 * Composition runs once, in the constructor. Callers then look up rules by name: GetValidationRule
 * creates a new instance from the matching factory, and Validate runs that instance and copies its
 * result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using cyroRel.API;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation
{
    public class ValidationRulesLoader : IValidationRulesLoader
    {
        /// <summary>
        /// Supplies the plugin folder that is scanned during composition.
        /// </summary>
        private readonly IHierarchyProvider _provider;
        private readonly IUIStateService _uiStateInstance;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Filled by ComposeParts in loadValidationRules; each entry's metadata carries the rule
        /// name from its ExportMetadata.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        public List<ExportFactory<IExtraAttributesValidationRule, IExtraAttributesValidationRuleMetadata>> ValidationRules { get; set; }

        public List<string> GetLoadedValidationRuleNames()
        {
            // Entries without a name are left out, and the list is sorted and returned empty
            // rather than null when nothing was composed.
            return ValidationRules?
                .Where(x => x?.Metadata?.Name != null)
                .Select(x => x.Metadata.Name)
                .Cast<string>()
                .OrderBy(x => x)
                .ToList() ?? new List<string>();
        }

        public ValidationRulesLoader(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            _provider = provider;
            _uiStateInstance = uiStateInstance;
            _eventAggregator = eventAggregator;
            loadValidationRules();
        }

        protected void loadValidationRules()
        {
            // get my plugins
            AggregateCatalog aggregateCatalog = new AggregateCatalog();
            // A null provider gives a null path, which Directory.Exists treats as missing, so the
            // catalog stays empty.
            string path = _provider?.Plugin_GetActivePath();
            if (Directory.Exists(path))
            {
                // Only folders below path are catalogued, at any depth, and only DLLs whose names
                // contain "plugin".
                foreach (string subDir in Directory.EnumerateDirectories(path, "*", SearchOption.AllDirectories))
                {
                    aggregateCatalog.Catalogs.Add(new DirectoryCatalog(path: subDir, searchPattern: "*plugin*.dll"));
                }
            }

            // create the CompositionContainer with the parts in the catalog
            CompositionContainer container = new CompositionContainer(aggregateCatalog, true);
            // Satisfies the ImportMany on this instance.
            container.ComposeParts(this);
        }
        
        public IExtraAttributesValidationRule GetValidationRule(string ruleName)
        {
            // The match is ordinal and case-sensitive, and the first of several rules with the
            // same name wins.
            var export = ValidationRules?.FirstOrDefault(x => string.Equals(x.Metadata.Name, ruleName));
            if (export != null)
            {
                // Each call creates a new rule instance.
                return export.CreateExport().Value;
            }

            return null;
        }

        public ExtraAttributesValidationResult Validate(string ruleName, ObservableDictionary<string, object> formDict, string ruleParam, object value)
        {
            IExtraAttributesValidationRule validationRule = GetValidationRule(ruleName);
            if (validationRule != null)
            {
                ExtraAttributesValidationResult eavr = validationRule.Validate(formDict, ruleParam, value);
                return new ExtraAttributesValidationResult(eavr.IsValid, eavr.ErrorContent);
            }

            // An unknown rule name throws instead of returning a failed result.
            throw new ArgumentException($"Cannot find ValidationRule named {ruleName}");
        }
    }
}
