/*
 * Holds a plugin's settings (element format id, element type and height) as a bindable model and
 * converts them to and from a string dictionary. The dictionary constructor and
 * ConvertToPluginConfig use the property names as keys, so the settings round-trip. Height and
 * HeightString share the `_height` field and are kept in step. NaN means no height is set, and the
 * text form shows it as empty.
 */
using System;
using System.Collections.Generic;

using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Classification.Plugins.Kids
{
    [Serializable]
    public class Config : cyroRel.Utils.ValidatingViewModelBase
    {
        private int _elementFormatId;
        private ElementType _elementFormatType = ElementType.Normal;
        /// <summary>
        /// NaN stands for "no height given". HeightString shows it as empty text, and the validator
        /// treats empty text as 'Auto'.
        /// </summary>
        private double _height = double.NaN;
        private string _heightString;

        public Config()
        {
            // Only in the designer are these sample values filled in. At runtime the defaults
            // declared on the fields stay.
            if (cyroRel.Common.WPF.Helper.IsInDesignMode())
            {
                ElementFormatType = ElementType.Image;
                ElementFormatId = 43;
                Height = double.NaN;
            }
        }

        public Config(Dictionary<string, string> pluginConfig)
        {
            // Each key is looked up by property name. If the dictionary or key is missing, or the
            // parse helper returns null, the value falls back to 0, Normal or NaN.
            ElementFormatId = pluginConfig?.GetOrDefault<string, string>(nameof(ElementFormatId))?.TryParseInt() ?? 0;
            ElementFormatType = pluginConfig?.GetOrDefault<string, string>(nameof(ElementFormatType))?.TryParseEnum<ElementType>() ?? ElementType.Normal;
            Height = pluginConfig?.GetOrDefault<string, string>(nameof(Height))?.TryParseDouble() ?? double.NaN;
        }
        
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
           // Height is written with G17 so the text parses back to the same double. NaN is written
           // as its text form, which the constructor reads back through TryParseDouble.
           return new Dictionary<string, string>()
            {
                { nameof(ElementFormatId), $"{ElementFormatId}" },
                { nameof(ElementFormatType), $"{ElementFormatType}" },
                { nameof(Height), $"{Height:G17}" },
            };
        }


        #region Properties

        public int ElementFormatId
        {
            get => _elementFormatId;
            set => SetProperty(ref _elementFormatId, value);
        }
        
        public ElementType ElementFormatType
        {
            get => _elementFormatType;
            set=> SetProperty(ref _elementFormatType, value);
        }

        public double Height
        {
            get => _height;
            set
            {
                // The text is refreshed only when the number actually changed. Without this, a
                // Height set in code would leave the bound text box stale.
                if (SetProperty(ref _height, value))
                    HeightString = $"{_height}";
            }
        }

        public string HeightString
        {
            get
            {
                // The text is created lazily from the number on first read, for instances whose
                // text was never set.
                var t = _heightString ??= $"{_height}";
                // The NaN text becomes "", so a missing height displays as an empty box.
                return t != $"{double.NaN}" ? t : "";
            }
            set
            {
                var t = value.TryParseDouble(double.NaN);
                if (t.HasValue)
                {
                    // Only a positive number or NaN updates Height, and that raises the change for
                    // Height. Zero and negatives leave Height as it was. It writes the field
                    // directly, so HeightString is not reassigned from the number.
                    if (t.Value > 0 || double.IsNaN(t.Value)) SetProperty(ref _height, t.Value, nameof(Height));
                }

                // The raw text is stored even when it did not parse or was rejected, so the user's
                // input stays visible and can be validated.
                SetProperty(ref _heightString, value);
            }
        }

    #endregion Properties
    }
}
