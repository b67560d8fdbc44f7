/*
 * One subscription data filter: a Selector string paired with a Value string.
 */
namespace cyroRel.Web.Hooks.Common.Models
{
    public class WebHookSubscriptionDataFilter
    {
        #region ** properties **

        public string Selector { get; set; }

        public string Value { get; set; }

        #endregion
    }
}
