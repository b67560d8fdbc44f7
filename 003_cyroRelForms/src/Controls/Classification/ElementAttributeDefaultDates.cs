/*
 * Holds an element's creation and modification metadata: author, creation date, editor and
 * modification date, each with its own visibility flag. It also holds captions and date masks that
 * the view reads. Values and flags raise change notifications through SetProperty. Captions and
 * masks are plain properties that are filled in after construction, since the constructor sets
 * none of them.
 */
using Nornenia.Unify.Common;
using System;
using System.Runtime.CompilerServices;

namespace cyroRel.Forms.Controls.Classification
{
    public class ElementAttributeDefaultDates : ElementAttribute
    {
        private bool _isVisibleCreationDate;
        private bool _isVisibleModifiedDate;
        private bool _isVisibleAuthor;
        private bool _isVisibleModifiedBy;
        private DateTime _creationDate;
        private DateTime _modifiedDate;
        private string _author;
        private string _modifiedBy;

        /// <summary>
        /// Passes true where the sibling attributes pass !setting.ReadOnly, so the ReadOnly setting
        /// has no effect here; the caption and IsRequired settings are not read either.
        /// </summary>
        public ElementAttributeDefaultDates(ElementFieldViewSettings setting, ClassificationDefaultElementViewModel viewModel, ErrorCollectorTracker tracker)
            : base(setting.MaxLength, true, setting.Field, viewModel, tracker)
        {
            /* do nothing */
        }

        public override ElementAttributeType ElementAttributeType => ElementAttributeType.DefaultDates;

        public bool IsVisibleCreationDate { get => _isVisibleCreationDate; set => this.SetProperty(ref _isVisibleCreationDate, value); }
        public bool IsVisibleModifiedDate { get => _isVisibleModifiedDate; set => this.SetProperty(ref _isVisibleModifiedDate, value); }
        public bool IsVisibleAuthor { get => _isVisibleAuthor; set => this.SetProperty(ref _isVisibleAuthor, value); }
        public bool IsVisibleModifiedBy { get => _isVisibleModifiedBy; set => this.SetProperty(ref _isVisibleModifiedBy, value); }

        public DateTime CreationDate { get => _creationDate; set => this.SetProperty(ref _creationDate, value); }
        public DateTime ModifiedDate { get => _modifiedDate; set => this.SetProperty(ref _modifiedDate, value); }

        public string Author { get => _author; set => this.SetProperty(ref _author, value); }
        public string ModifiedBy { get => _modifiedBy; set => this.SetProperty(ref _modifiedBy, value); }

        public string CaptionCreationDate { get; set; }
        public string CaptionModifiedDate { get; set; }
        public string CaptionAuthor { get; set; }
        public string CaptionModifiedBy { get; set; }

        public string CreationDateMask { get; set; }
        public string ModifiedDateMask { get; set; }

        /// <summary>
        /// Joins author, creation date, editor and modification date in that order, separated by
        /// single spaces.
        /// </summary>
        internal override string GetValueAsString()
        {
            return $"{_author.ToStringEx()} {_creationDate.ToStringEx()} {_modifiedBy.ToStringEx()} {ModifiedDate.ToStringEx()}";
        }
    }
}
