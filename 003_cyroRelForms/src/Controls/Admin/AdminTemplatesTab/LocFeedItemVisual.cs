using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Mvvm;
using Nornenia.Unify.Common;
using SystemLocalization = Nornenia.Unify.Common.SystemLocalization;
using cyroRel.API.Service;

namespace cyroRel.Forms.Controls.Admin.AdminTemplatesTab
{
    /// <summary>
    /// Helper object with localizations of feed items when editing a template.
    /// </summary>
    public class LocFeedItemVisual : BindableBase
    {
        #region P R O P E R T I E S / F I E L D S

        /// <summary>
        /// Gets or sets the title of the template.
        /// </summary>
        /// <value>
        /// The title of the template.
        /// </value>
        public string TemplateTitle { get; set; }

        /// <summary>
        /// The original value is the baseline for IsDirty; it is set at construction and by
        /// ResetIsDirty, never by the Title setter.
        /// </summary>
        private string _title;
        private string _originalTitle;
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get { return _title; }
            set
            {
                // SetProperty returns false when the new value equals the current one, so
                // assigning the same text neither raises change notification nor runs the dirty
                // check.
                if (SetProperty(ref _title, value))
                {
                    updateIsDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the title loc id.
        /// </summary>
        /// <value>
        /// The title loc id.
        /// </value>
        public int TitleLocId { get; set; }

        /// <summary>
        /// The content baseline follows the same rule as the title baseline.
        /// </summary>
        private string _content;
        private string _originalContent;
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public string Content
        {
            get { return _content; }
            set
            {
                // Only a real change of content runs the dirty check.
                if (SetProperty(ref _content, value))
                {
                    updateIsDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the content loc id.
        /// </summary>
        /// <value>
        /// The content loc id.
        /// </value>
        public int ContentLocId { get; set; }

        /// <summary>
        /// Gets or sets the placeholders.
        /// </summary>
        /// <value>
        /// The placeholders.
        /// </value>
        public List<PlaceholderVisual> Placeholders { get; set; }

        /// <summary>
        /// IsDirty has no setter; it changes only through updateIsDirty, so bindings see it change
        /// only when a text edit or ResetIsDirty alters it.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Gets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
        /// </value>
        public bool IsDirty
        {
            get { return _isDirty; }
        }
        #endregion //P R O P E R T I E S / F I E L D S

        #region M E T H O D S
        /// <summary>
        /// Updates the is dirty.
        /// </summary>
        private void updateIsDirty(bool firePropertyChanged = true)
        {
            // Comparison is ordinal string equality, so editing a text and then restoring it
            // exactly clears the flag again; a null and an empty string count as different.
            var isDirty = _originalContent != _content || _originalTitle != _title;
            // With notification off, the field is set silently and bindings to IsDirty keep the
            // old value until something else raises the notification.
            if (firePropertyChanged)
                SetProperty(ref _isDirty, isDirty, nameof(IsDirty));
            else
                _isDirty = isDirty;
        }

        /// <summary>
        /// Resets the is dirty by resetting the original values to new ones.
        /// </summary>
        public void ResetIsDirty(bool firePropertyChanged = true)
        {
            // Taking the current texts as the new baseline always makes the following check come
            // out false, which is how the texts are marked clean once they are stored.
            _originalTitle = _title;
            _originalContent = Content;

            updateIsDirty(firePropertyChanged);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocFeedItemVisual"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="titleLocId">The title loc id.</param>
        /// <param name="contentLocId">The content loc id.</param>
        /// <param name="placeholders">The placeholders.</param>
        /// <param name="locs">The localizations.</param>
        public LocFeedItemVisual(string title, SystemLocalization.DefaultFeedTemplates titleLocId, SystemLocalization.DefaultFeedTemplates contentLocId,
                                    List<PlaceholderVisual> placeholders, List<LocalizationValue> locs) : this(title, (int)titleLocId, (int)contentLocId, placeholders, locs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocFeedItemVisual"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="titleLocId">The title loc id.</param>
        /// <param name="contentLocId">The content loc id.</param>
        /// <param name="placeholders">The placeholders.</param>
        /// <param name="locs">The localizations.</param>
        private LocFeedItemVisual(string title, int titleLocId, int contentLocId,
                                    List<PlaceholderVisual> placeholders, List<LocalizationValue> locs)
        {
            // The private constructor takes plain ints, so the public constructor only converts
            // the enum values and all setup lives here.
            TemplateTitle = title;
            TitleLocId = titleLocId;
            ContentLocId = contentLocId;
            Placeholders = placeholders;

            // The backing fields are assigned directly so the setters do not fire change
            // notifications or run the dirty check while the object is built.
            _title = _originalTitle = FindLocalization(locs, titleLocId);
            _content = _originalContent = FindLocalization(locs, contentLocId);

            // The current and original values start equal, so the object starts clean; the flag is
            // set explicitly rather than through updateIsDirty.
            _isDirty = false;
        }

        /// <summary>
        /// Finds localization.
        /// </summary>
        /// <param name="locs">The localizations.</param>
        /// <param name="locId">The location id.</param>
        /// <returns>String with found localization or empty string, if not found</returns>
        public static string FindLocalization(List<LocalizationValue> locs, SystemLocalization.DefaultFeedTemplates locId)
        {
            return FindLocalization(locs, (int)locId);
        }

        /// <summary>
        /// Finds localization.
        /// </summary>
        /// <param name="locs">The localizations.</param>
        /// <param name="locId">The location id.</param>
        /// <returns>String with found localization or empty string, if not found</returns>
        public static string FindLocalization(List<LocalizationValue> locs, int locId)
        {
            // The first entry with a matching Id wins when there are duplicates, and a missing id
            // gives an empty string, so an absent translation shows as an empty text and not as
            // null. A null locs list throws.
            var loc = locs.FirstOrDefault(l => l.Id == locId);
            if (loc != null)
                return loc.Value;
            else
                return string.Empty;
        }
        #endregion //M E T H O D S
    }

    /// <summary>
    /// Holds the calendar texts of one template (summary, description and location), each paired
    /// with its localization id and with an original value used for change tracking.
    /// </summary>
    public class LocCalendarItemVisual : BindableBase
    {
        #region P R O P E R T I E S / F I E L D S

        /// <summary>
        /// Gets or sets the title of the template.
        /// </summary>
        /// <value>
        /// The title of the template.
        /// </value>
        public string TemplateTitle { get; set; }

        /// <summary>
        /// The original summary is the baseline compared by updateIsDirty and is changed only by
        /// the constructor and ResetIsDirty.
        /// </summary>
        private string _summary;
        private string _originalSummary;

        /// <summary>
        /// Gets or sets the loc summary id.
        /// </summary>
        /// <value>
        /// The loc summary id.
        /// </value>
        public int SummaryLocId { get; set; }

        /// <summary>
        /// Gets or sets the summary.
        /// </summary>
        /// <value>
        /// The summary.
        /// </value>
        public string Summary
        {
            get { return _summary; }
            set
            {
                // A real change of summary runs the dirty check; setting the same value does
                // nothing.
                if (SetProperty(ref _summary, value))
                {
                    updateIsDirty();
                }
            }
        }

        /// <summary>
        /// The description baseline follows the same rule as the summary baseline.
        /// </summary>
        private string _description;
        private string _originalDescription;

        /// <summary>
        /// Gets or sets the loc description id.
        /// </summary>
        /// <value>
        /// The loc description id.
        /// </value>
        public int DescriptionLocId { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return _description; }
            set
            {
                if (SetProperty(ref _description, value))
                {
                    updateIsDirty();
                }
            }
        }

        /// <summary>
        /// The location baseline follows the same rule as the summary baseline.
        /// </summary>
        private string _location;
        private string _originalLocation;

        /// <summary>
        /// Gets or sets the loc location id.
        /// </summary>
        /// <value>
        /// The loc location id.
        /// </value>
        public int LocationLocId { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public string Location
        {
            get { return _location; }
            set
            {
                if (SetProperty(ref _location, value))
                {
                    updateIsDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the placeholders.
        /// </summary>
        /// <value>
        /// The placeholders.
        /// </value>
        public List<PlaceholderVisual> Placeholders { get; set; }

        /// <summary>
        /// IsDirty is read-only, and only updateIsDirty changes it.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Gets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
        /// </value>
        public bool IsDirty
        {
            get { return _isDirty; }
        }
        #endregion //P R O P E R T I E S / F I E L D S

        #region M E T H O D S
        /// <summary>
        /// Updates the is dirty.
        /// </summary>
        private void updateIsDirty(bool firePropertyChanged = true)
        {
            // The object is dirty while any one of the three texts differs from its baseline, for
            // example only the location being edited; restoring that text clears the flag.
            var isDirty = _originalDescription != _description || _originalSummary != _summary || _originalLocation != _location;
            if (firePropertyChanged)
                SetProperty(ref _isDirty, isDirty, nameof(IsDirty));
            else
                _isDirty = isDirty;
        }

        /// <summary>
        /// Resets the is dirty by resetting the original values to new ones.
        /// </summary>
        public void ResetIsDirty(bool firePropertyChanged = true)
        {
            // Copying all three current texts into the baselines means the following check always
            // reports clean.
            _originalSummary = _summary;
            _originalDescription = Description;
            _originalLocation = Location;

            updateIsDirty(firePropertyChanged);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocCalendarItemVisual"/> class.
        /// </summary>
        /// <param name="templateTitle">The template title.</param>
        /// <param name="summaryLocId">The loc summary id.</param>
        /// <param name="descriptionLocId">The loc description id.</param>
        /// <param name="locationLocId">The loc location id.</param>
        /// <param name="placeholders">The placeholders.</param>
        /// <param name="locs">The localizations.</param>
        public LocCalendarItemVisual(string templateTitle, int summaryLocId, int descriptionLocId, int locationLocId,
                                        List<PlaceholderVisual> placeholders, List<LocalizationValue> locs)
        {
            TemplateTitle = templateTitle;
            SummaryLocId = summaryLocId;
            DescriptionLocId = descriptionLocId;
            LocationLocId = locationLocId;
            Placeholders = placeholders;

            // The feed lookup is reused, so a missing id gives an empty string here as well; the
            // fields are set directly so that no notifications fire during construction.
            _summary = _originalSummary = LocFeedItemVisual.FindLocalization(locs, summaryLocId);
            _description = _originalDescription = LocFeedItemVisual.FindLocalization(locs, descriptionLocId);
            _location = _originalLocation = LocFeedItemVisual.FindLocalization(locs, locationLocId);

            // The object starts clean because each text equals its baseline.
            _isDirty = false;
        }
        #endregion //M E T H O D S
    }

    /// <summary>
    /// Represents a key/value pair of a placeholder.
    /// </summary>
    public class PlaceholderVisual
    {
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceholderVisual"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public PlaceholderVisual(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
