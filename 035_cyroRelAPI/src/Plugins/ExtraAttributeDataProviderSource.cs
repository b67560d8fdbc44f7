using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{
    /// <summary>One data source of the extra-attribute configuration: which data provider serves it, with what config.</summary>
    public class ExtraAttributeDataProviderSource
    {
        public string SourceName { get; set; }
        public string DataProviderName { get; set; }
        public bool IsReadonly { get; set; }
        public ExtraAttributeConfigBase Config { get; set; }
    }
}
