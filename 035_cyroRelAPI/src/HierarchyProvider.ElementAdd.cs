// Added for the build: IElementProvider.Element_AddAsync (003 classification/folder attributes, 046 import, 065 folder creation
// call it; no part holds a body) and Element_ResizeImage, which the first-commit element-image code of HierarchyProvider.2.cs
// calls. Element_AddAsync sends the element as the name-value list Element_ModifyAsync sends (RepositoryCreateItem, gRPC or
// NorneniaWCF) and reports the new item URI with the element read back. Element_ResizeImage fits the longer side to 250 pixels,
// the thumbnail rule of the product's element images (043 Base64Image.GetThumbnailSize).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
    public async Task<HierarchyProviderResult<AddElementResult>> Element_AddAsync(HierarchyElement newElement, string parentItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(newElement), newElement?.WebDavName }, { nameof(parentItemUri), parentItemUri } };
      using var psw = StartStopWatch(this, nameof(Element_AddAsync));
      var fields = newElement.ToCommonNameValueList();
      TaskResult<string> created = gRpcActive
        ? await GrpcAsync(a => a.RepositoryCreateItem(parentItemUri, fields, State), parameters, nameof(Element_AddAsync))
        : await WcfAsync(a => a.RepositoryCreateItemAsync(parentItemUri, fields), parameters, nameof(Element_AddAsync));
      var result = TaskResultTools.NewFailedHierarchyProviderResult<AddElementResult>(null, parameters());
      if (created.IsSuccess && !string.IsNullOrEmpty(created.Result))
      {
        var added = new AddElementResult();
        added.NewItemUris.Add(created.Result);
        var element = await Element_GetAsync(created.Result);
        if (element.IsSuccess && element.Result != null)
          added.CreatedElements.Add(element.Result);
        result.Result = added;
        result.SetSuccess();
      }
      else
      {
        result.SetFailed(created.Exception);
      }
      return result;
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
    private static Image Element_ResizeImage(Image image)
    {
      const double longerSide = 250;
      double ratio = image.Width > image.Height ? longerSide / image.Width : longerSide / image.Height;
      return new Bitmap(image, new Size((int)(image.Width * ratio), (int)(image.Height * ratio)));
    }
  }
}
