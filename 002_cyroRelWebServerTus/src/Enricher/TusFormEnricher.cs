/*
 * Fills a document form from a completed tus upload. It acts only when the form is a document and
 * the context carries a "fileId". For a complete upload, the form name comes from the upload's
 * filename metadata, and the content is buffered into a MemoryStream stored in the context under
 * "Data". Fields formatted "WebDavName" then get the form name, and "System_Number_FileSize"
 * fields get the upload length formatted by FileSizeConverter. The store is taken from the tus
 * configuration at construction and must be of type T.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Enricher;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Server.Tus.Extensions;
using Serilog;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using tusdotnet;
using tusdotnet.Extensions;
using tusdotnet.Interfaces;
using tusdotnet.Models;

namespace cyroRel.Web.Server.Tus.Enricher
{
  public class TusFormEnricher<T> : IFormEnricher where T : ITusStore
  {
    private readonly T store;
    // Using a static field for the logger to speed up our endpoint
    private static readonly ILogger logger = Log.ForContext<TusFormEnricher<T>>();
    public int Priority => 0;
    public FormEnricherType Type { get; } = FormEnricherType.Any;

    public TusFormEnricher(TusConfiguration tusConfiguration)
    {
      ArgumentNullException.ThrowIfNull(tusConfiguration);
      
      // A store of another type makes this cast throw InvalidCastException, so only a null store
      // reaches the check below.
      var storeTmp = (T)tusConfiguration.Store;
      if (storeTmp == null)
        throw new ArgumentNullException("Store");

      store = storeTmp;
      logger.LogDebug("Registered IFormEnricher {name}", nameof(TusFormEnricher<T>));
    }


    public async Task<IFormResultDTO> Enrich(IFormResultDTO form, IDictionary<string, object>? context, CancellationToken cancellationToken = default)
    {
      // A form that is not a document, a missing context, or a missing or null fileId returns the
      // form unchanged.
      if (form is not FormResultDTO dto || !dto.IsDoc || context == null || !context.TryGetValue("fileId", out object? fileId) || fileId == null)
        return form; // don't wanna do some stuff

      // find File
      if (store is ITusReadableStore readable)
      {
        var file = await readable.GetFileAsync(fileId.ToString(), cancellationToken);
        if (file != null && await file.IsCompleteAsync(store, cancellationToken))
        {
          Dictionary<string, Metadata> metadata = await file.GetMetadataAsync(cancellationToken);
          // GetFilename requires the name key by default, so an upload without it throws
          // ArgumentException here.
          form.Name = metadata.GetFilename()!;
          using (var data = await file.GetContentAsync(cancellationToken))
          {
            // The upload stream is copied before it is disposed, so "Data" stays readable after
            // the using block.
            context["Data"] = ToMemoryStream(data);
          }
        }
      }

      // load document field contents into formfields
      foreach (FormFieldDTO field in dto.Fields)
      {
        switch (field.Format)
        {
          case "WebDavName":
            field.Value = form.Name;
            break;

          case "System_Number_FileSize":
            // This still runs when the store is not readable or the upload is incomplete.
            var size = await store.GetUploadLengthAsync(fileId.ToString(),cancellationToken);
            field.Value = FileSizeConverter.Convert(size);
            break;
        }
      }
      return dto;
    }

    private static MemoryStream? ToMemoryStream(Stream stream)
    {
      ArgumentNullException.ThrowIfNull(stream);
      // The position is rewound before the copy so the whole stream is taken, and again afterwards
      // so the source is left at its start.
      if(stream is { CanSeek: true })
        stream.Position = 0;
      MemoryStream ms = new MemoryStream();
      stream.CopyTo(ms);
      ms.Position = 0;
      if (stream is { CanSeek: true })
        stream.Position = 0;
      return ms;
    }
  }

}
