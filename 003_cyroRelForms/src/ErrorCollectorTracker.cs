/*
 * Collects validation errors keyed by property name and pushes the overall validity to the owning
 * view model on every update.
 */
using System.Collections.Generic;

namespace cyroRel.Forms
{
    public class ErrorCollectorTracker
    {
        private Dictionary<string, string> errors;

        private IErrorTracker _parentViewModel;

        public ErrorCollectorTracker(IErrorTracker callingViewModel)
        {
            _parentViewModel = callingViewModel;
            errors = new Dictionary<string, string>();
        }

        /// <summary>
        /// An empty error clears the key, while a non-empty one is stored only when the key is
        /// absent, so the first message for a key is kept.
        /// </summary>
        public void Update(string uniqueErrorCollectorProperty, string Error)
        {
            if (Error == string.Empty)
            {
                if (errors.ContainsKey(uniqueErrorCollectorProperty))
                    errors.Remove(uniqueErrorCollectorProperty);
            }
            else
            {
                if (!errors.ContainsKey(uniqueErrorCollectorProperty))
                    errors.Add(uniqueErrorCollectorProperty, Error);
            }

            _parentViewModel.IsValid = errors.Count == 0;
        }

        public bool IsValid => errors.Count == 0;
    }
}
