/*
 * Keeps an element's image file path, lets the user pick an image file, and checks that the file
 * exists and loads as an image. Setting ImagePath turns IsImageSet and IsButtonVisible opposite
 * ways, so the view shows either the image or the select button. Validation failures are logged
 * and shown in a message box over the view model's window.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Forms.Controls.Classification
{
    public class ElementAttributeImage : ElementAttribute
    {
        private static readonly ILogger _log = Log.ForContext<ElementAttributeImage>();
        private bool _isImageSet;
        private bool _isButtonVisible;
        private bool _isClassification;
        private bool _isVisible;
        private string _imagePath = null;

        public ElementAttributeImage(ElementFieldViewSettings setting, HierarchyElement element, bool isClassification, ClassificationDefaultElementViewModel viewModel, ErrorCollectorTracker tracker)
            : base(setting.MaxLength, !setting.ReadOnly, setting.Field, viewModel, tracker)
        {
            CaptionImage = setting.Caption;
            _isRequired = setting.IsRequired;
            _isClassification = isClassification;
            // Assigned through the property rather than the field, so the image and button flags
            // match the initial path.
            ImagePath = element.ImagePath;
            Button_SelectImage = new DelegateCommand(Button_SelectImage_Execute, Button_SelectImage_CanExecute);
        }

        public override ElementAttributeType ElementAttributeType => ElementAttributeType.Image;

        public DelegateCommand Button_SelectImage { get; }

        public bool Button_SelectImage_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Marks the view model dirty only when the chosen path differs from the current one,
        /// ignoring case; a cancelled dialog changes nothing. The check after assigning reports a
        /// missing or unloadable file at once in a message box.
        /// </summary>
        public void Button_SelectImage_Execute()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png";
            if (openFileDialog.ShowDialog() == true)
            {
                if (ImagePath == null || !ImagePath.Equals(openFileDialog.FileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    ViewModel.IsDirty = true;
                }

                ImagePath = openFileDialog.FileName;
                CheckValueInternal();
            }
        }

        /// <summary>
        /// An image that is not required always passes, even with an empty or broken path; a
        /// required one must exist and load.
        /// </summary>
        public bool CheckValue()
        {
            return !_isRequired || CheckValueInternal();
        }

        private bool CheckValueInternal()
        {
            bool result;
            // File.Exists is false for a null or empty path, so an unset image takes the not-found
            // branch.
            if (File.Exists(_imagePath))
            {
                try
                {
                    // The image is loaded only to prove it decodes, and it is disposed at once,
                    // which releases the file.
                    using (System.Drawing.Image.FromFile(_imagePath))
                    {
                    }
                    result = true;
                }
                catch (Exception e)
                {
                    // Any load failure, such as a file that is not a valid image, gets the
                    // not-loadable message rather than the not-found one.
                    _log.Error(e, "Error loading image {CaptionImage} from: {ImagePath}", CaptionImage, _imagePath);
                    MessageBoxHelper.ShowFailure(ViewModel.Window, string.Format(Localization.Classification_ImageNotLoadAble, CaptionImage));
                    result = false;
                }
            }
            else
            {
                _log.Error("{Reason}: Error loading image '{CaptionImage}' from: {ImagePath}", "File does not exist", CaptionImage, _imagePath);
                MessageBoxHelper.ShowFailure(ViewModel.Window, string.Format(Localization.Classification_ImageNotFound, CaptionImage));
                return false;
            }
            return result;
        }

        private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

        public bool IsImageSet { get => _isImageSet; set => this.SetProperty(ref _isImageSet, value); }

        public bool IsButtonVisible { get => _isButtonVisible; set => this.SetProperty(ref _isButtonVisible, value); }

        public bool IsClassification { get => _isClassification; set => this.SetProperty(ref _isClassification, value); }

        public bool IsVisible { get => _isVisible; set => this.SetProperty(ref _isVisible, value); }

        public string ImagePath
        {
            get => _imagePath;
            // The flags are updated on every set, even when SetProperty sees no change; a null or
            // empty path shows the select button.
            set
            {
                SetProperty(ref _imagePath, value);
                if (!string.IsNullOrEmpty(_imagePath))
                {
                    IsImageSet = true;
                    IsButtonVisible = false;
                }
                else
                {
                    IsImageSet = false;
                    IsButtonVisible = true;
                }
            }
        }

        public string CaptionImage { get; }

        /// <summary>
        /// Returns the raw path, which may be null.
        /// </summary>
        internal override string GetValueAsString()
        {
            return _imagePath;
        }
    }
}
