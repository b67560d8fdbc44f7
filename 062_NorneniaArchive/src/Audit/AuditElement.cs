/*
 * Copies audit event settings between the serializable AuditElement form and configuration-section
 * AuditElementCS elements, field by field. Both directions return an empty collection for a null
 * input, and writing back to configuration can drop unset or disabled entries.
 */
using System;
using System.Collections.Generic;

namespace Nornenia.Archive.Audit
{
    [Serializable]
    public class AuditElement
    {
        public AuditElement()
        {
        }

        public ArchiveAuditEvents Event { get; set; }

        public bool? Enable { get; set; }

        public override string ToString()
        {
            return $"Event={Event}, Enable={Enable}";
        }

        /// <summary>
        /// Null Enable values are copied as they are, so entries that are unset in configuration
        /// stay unset here.
        /// </summary>
        public static List<AuditElement> ToAuditElementList(IEnumerable<NorneniaConfigSection.AuditElementCS> configSectionList)
        {
            List<AuditElement> result = new List<AuditElement>();
            if (configSectionList == null)
            {
                return result;
            }

            foreach (NorneniaConfigSection.AuditElementCS element in configSectionList)
            {
                result.Add(new AuditElement { Event = element.Event, Enable = element.Enable });
            }

            return result;
        }

        public static Nornenia.Config.ConfigurationElementCollection<NorneniaConfigSection.AuditElementCS> ToConfigSectionList(IEnumerable<AuditElement> configSectionList, bool removeFalse)
        {
            Nornenia.Config.ConfigurationElementCollection<NorneniaConfigSection.AuditElementCS> result = new Nornenia.Config.ConfigurationElementCollection<NorneniaConfigSection.AuditElementCS>();
            if (configSectionList == null)
            {
                return result;
            }

            foreach (AuditElement element in configSectionList)
            {
                // Entries whose Enable is null are never written back, whatever removeFalse says.
                if (element.Enable != null)
                {
                    // With removeFalse only Enable == true survives; for example the inputs true,
                    // false and null yield one element.
                    if (removeFalse && element.Enable != true)
                    {
                        continue;
                    }
                    result.Add(new NorneniaConfigSection.AuditElementCS { Event = element.Event, Enable = element.Enable });
                }
            }

            return result;
        }
    }
}
