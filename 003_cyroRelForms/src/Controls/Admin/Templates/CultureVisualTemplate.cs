/*
 * Wraps culture data in a CultureVisual that also carries an Exists flag, set at construction and
 * updated through the base class's SetProperty.
 */
using System;
using System.Diagnostics;
using cyroRel.Common.WPF.Visuals;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Admin.Templates
{
    [DebuggerDisplay("Name={Name}, DisplayName={DisplayName}, Exists={Exists}")]
    public class CultureVisualTemplate : CultureVisual
    {
        private bool _exists;

        public bool Exists
        {
            get { return _exists; }
            set { SetProperty(ref _exists, value, nameof(Exists)); }
        }

        /// <summary>
        /// Exists defaults to false when the caller omits it.
        /// </summary>
        public CultureVisualTemplate(CultureData c, bool exists = false) : base(c)
        {
            Exists = exists;
        }

        /// <summary>
        /// Obsolete with error set to true, so any call to this constructor fails to compile; only
        /// the CultureData constructor is usable.
        /// </summary>
        [Obsolete("Not used?", true)]
        public CultureVisualTemplate(string name, bool exists = false) : base(name)
        {
            Exists = exists;
        }

        [Obsolete("Not used?", true)]
        public CultureVisualTemplate(string name, string displayName, bool exists = false) : base(name, displayName)
        {
            Exists = exists;
        }
    }
}
