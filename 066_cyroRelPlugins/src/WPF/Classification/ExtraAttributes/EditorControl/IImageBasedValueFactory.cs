using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Controls;
using Curion.Global.Infragistics.Linq;
using cyroRel.Api;
using cyroRel.Data.Document;
using cyroRel.Data.Types;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.ExtraAttributes.DataObject;
using Nornenia.Unify.Common.ExtraAttributes.Values;
using Nornenia.Unify.Common.FormElements;
using Nornenia.Unify.Common.General;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Settings.Client;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

public interface IImageBasedValueFactoryInternal
{
    /// <summary>
    /// Loads the image for a form control from the form values; allowNoTokens decides whether a
    /// source without tokens is accepted. Returns the resolved image address.
    /// </summary>
    Uri LoadAndShowImage(Image ctl, Dictionary<string, object> formValues, bool allowNoTokens);
}

public interface IImageUtilsWPF : IImageUtils
{
    GetImageResult GetImage(string absOrRelativeImageSource, double width = Double.NaN, double height = Double.NaN, bool createPlaceholder = false);
    GetImageResult GetImageInternal(string uriSrc, double width, double height);
    GetImageResult CreateEmptyImage(double width, double height);
}
