/*
 * Named configuration contract with caption and description dictionaries, an icon, an
 * item-URI-required flag and a settable content type. It is the constraint type on every generic
 * method of IWorkflowConfigProvider.
 */
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Services
{
    public interface INamedConfig
    {
        public string Name { get; }
        public Dictionary<string, string> Caption { get; }
        public Dictionary<string, string> Description { get; }
        public string Icon { get; }
        public bool ItemUriRequired { get; }
        public string ContentType { get; set; }
    }
}
