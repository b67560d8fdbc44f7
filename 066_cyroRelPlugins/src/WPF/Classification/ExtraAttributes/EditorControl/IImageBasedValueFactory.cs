/*
 * Declares two WPF image contracts. One loads an image into an Image control from form values and
 * returns its Uri. The other extends IImageUtils with image lookup at an optional size, internal
 * lookup by URI string, and creation of an empty image.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Controls;
using log4net;
using Nornenia.Unify.Common;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

public interface IImageBasedValueFactoryInternal
{
    Uri LoadAndShowImage(Image ctl, Dictionary<string, object> formValues, bool allowNoTokens);
}

public interface IImageUtilsWPF : IImageUtils
{
    GetImageResult GetImage(string absOrRelativeImageSource, double width = Double.NaN, double height = Double.NaN, bool createPlaceholder = false);
    GetImageResult GetImageInternal(string uriSrc, double width, double height);
    GetImageResult CreateEmptyImage(double width, double height);
}
