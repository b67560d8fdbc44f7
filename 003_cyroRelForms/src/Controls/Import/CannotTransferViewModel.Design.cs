using System;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.Import
{
    public partial class CannotTransferViewModel
    {
        /// <summary>
        /// For CannotTransferWindow's design-time constructor. Like the runtime constructor it leaves no source, target
        /// or result null; the services stay unset (the designer only shows bindings).
        /// </summary>
        [Obsolete("Only for design time", true)]
        public CannotTransferViewModel()
        {
            Source = new ItemURI();
            Target = new ItemURI();
            Result = new();
        }
    }
}
