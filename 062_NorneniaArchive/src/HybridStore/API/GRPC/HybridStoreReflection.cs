#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace HybridStore.API.GRPC {

  /// <summary>Holder for reflection information generated from the HybridStore protocol definition</summary>
  internal static class HybridStoreReflection {

    #region Descriptor
    /// <summary>File descriptor for the HybridStore protocol definition</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this runs the static constructor first, so callers never see the field before it
      // is assigned. If construction threw, each access fails with TypeInitializationException
      // instead of returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Only the static constructor writes this field, and it is never reassigned afterward, so
    /// every caller shares one descriptor instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once, thread-safely, before the first member access. Any failure
    /// below, such as bad Base64 or a descriptor that fails validation, leaves the type unusable
    /// for the rest of the process.
    /// </summary>
    static HybridStoreReflection() {
      // A StringBuilder collects the many chunks without building an intermediate string for each
      // append.
      var descriptorData = new global::System.Text.StringBuilder();
      // Offsets start at 622 and step by 121 up to 12359 inclusive: (12359 - 622) / 121 = 97
      // steps, so 98 chunks are fetched. The <= keeps the final offset 12359. Changing the start,
      // step or bound drops or misaligns chunks and breaks the decode below.
      for (int offset = 622; offset <= 12359; offset += 121) {
        // Chunks are appended in ascending offset order. Only the joined whole has to be valid
        // Base64, so the order of the pieces matters.
        descriptorData.Append(global::ProtectedStrings.Get(offset));
      }
      // Throws FormatException if the joined text is not valid Base64, for example when its
      // length, ignoring whitespace, is not a multiple of four.
      byte[] descriptorBytes = global::System.Convert.FromBase64String(descriptorData.ToString());
      // The dependency array supplies the Empty and Timestamp descriptors that the serialized
      // descriptor refers to. The type table lists two enums, then one entry per message, matched
      // to the descriptor's messages by position. Each name array is matched to that message's
      // fields by position, so DownloadPartRequest's six names and HsWriteUploadsRequest's nine
      // must follow their fields in order. The four trailing nulls per entry mean no oneofs,
      // nested enums, extensions or nested messages. Reordering in one place only misbinds
      // properties.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorBytes,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::HybridStore.API.GRPC.HsFileType), typeof(global::HybridStore.API.GRPC.HybridStoreStatus), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.DownloadPartRequest), global::HybridStore.API.GRPC.DownloadPartRequest.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12465), global::ProtectedStrings.Get(12470), global::ProtectedStrings.Get(12481), global::ProtectedStrings.Get(12494), global::ProtectedStrings.Get(12503) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsChangeRetentionTimeRequest), global::HybridStore.API.GRPC.HsChangeRetentionTimeRequest.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12465), global::ProtectedStrings.Get(12516) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsChangeRetentionTimeResponse), global::HybridStore.API.GRPC.HsChangeRetentionTimeResponse.Parser, new[]{ global::ProtectedStrings.Get(12543) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsDeleteFileRequest), global::HybridStore.API.GRPC.HsDeleteFileRequest.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12465) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsDeleteFileResponse), global::HybridStore.API.GRPC.HsDeleteFileResponse.Parser, new[]{ global::ProtectedStrings.Get(12543) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsDuplicateRequest), global::HybridStore.API.GRPC.HsDuplicateRequest.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12552), global::ProtectedStrings.Get(12516), global::ProtectedStrings.Get(12565), global::ProtectedStrings.Get(12574) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsFileMetadata), global::HybridStore.API.GRPC.HsFileMetadata.Parser, new[]{ global::ProtectedStrings.Get(12552), global::ProtectedStrings.Get(12516), global::ProtectedStrings.Get(12595), global::ProtectedStrings.Get(12565), global::ProtectedStrings.Get(12494), global::ProtectedStrings.Get(12620), global::ProtectedStrings.Get(12637) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsFilePart), global::HybridStore.API.GRPC.HsFilePart.Parser, new[]{ global::ProtectedStrings.Get(12654), global::ProtectedStrings.Get(12671) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsFileVerification), global::HybridStore.API.GRPC.HsFileVerification.Parser, new[]{ global::ProtectedStrings.Get(12688), global::ProtectedStrings.Get(12709), global::ProtectedStrings.Get(12740), global::ProtectedStrings.Get(12761), global::ProtectedStrings.Get(12786) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsInfoResponse), global::HybridStore.API.GRPC.HsInfoResponse.Parser, new[]{ global::ProtectedStrings.Get(12654), global::ProtectedStrings.Get(12803) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsReadRangeRequest), global::HybridStore.API.GRPC.HsReadRangeRequest.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12465), global::ProtectedStrings.Get(12470), global::ProtectedStrings.Get(12812), global::ProtectedStrings.Get(12829) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsReadRangeResponse), global::HybridStore.API.GRPC.HsReadRangeResponse.Parser, new[]{ global::ProtectedStrings.Get(12654), global::ProtectedStrings.Get(12842), global::ProtectedStrings.Get(12861) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsReadRequest), global::HybridStore.API.GRPC.HsReadRequest.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12465), global::ProtectedStrings.Get(12470) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsReadResponse), global::HybridStore.API.GRPC.HsReadResponse.Parser, new[]{ global::ProtectedStrings.Get(12654), global::ProtectedStrings.Get(12861) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsSchemeInfo), global::HybridStore.API.GRPC.HsSchemeInfo.Parser, new[]{ global::ProtectedStrings.Get(12565), global::ProtectedStrings.Get(12870) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsSchemeInfoRequest), global::HybridStore.API.GRPC.HsSchemeInfoRequest.Parser, new[]{ global::ProtectedStrings.Get(12448) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsSchemeInfoResponse), global::HybridStore.API.GRPC.HsSchemeInfoResponse.Parser, new[]{ global::ProtectedStrings.Get(12887) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsUploadPartRequest), global::HybridStore.API.GRPC.HsUploadPartRequest.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12916), global::ProtectedStrings.Get(12481), global::ProtectedStrings.Get(12861) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsUploadStartRequest), global::HybridStore.API.GRPC.HsUploadStartRequest.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12861) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsUploadStartResponse), global::HybridStore.API.GRPC.HsUploadStartResponse.Parser, new[]{ global::ProtectedStrings.Get(12916) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsVerificationResponse), global::HybridStore.API.GRPC.HsVerificationResponse.Parser, new[]{ global::ProtectedStrings.Get(12803), global::ProtectedStrings.Get(12933) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsWriteRequest), global::HybridStore.API.GRPC.HsWriteRequest.Parser, new[]{ global::ProtectedStrings.Get(12654), global::ProtectedStrings.Get(12861) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsWriteRequestMetadata), global::HybridStore.API.GRPC.HsWriteRequestMetadata.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12552), global::ProtectedStrings.Get(12516), global::ProtectedStrings.Get(12565), global::ProtectedStrings.Get(12494), global::ProtectedStrings.Get(12620) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsWriteResponse), global::HybridStore.API.GRPC.HsWriteResponse.Parser, new[]{ global::ProtectedStrings.Get(12465) }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::HybridStore.API.GRPC.HsWriteUploadsRequest), global::HybridStore.API.GRPC.HsWriteUploadsRequest.Parser, new[]{ global::ProtectedStrings.Get(12448), global::ProtectedStrings.Get(12916), global::ProtectedStrings.Get(12481), global::ProtectedStrings.Get(12861), global::ProtectedStrings.Get(12552), global::ProtectedStrings.Get(12516), global::ProtectedStrings.Get(12565), global::ProtectedStrings.Get(12494), global::ProtectedStrings.Get(12620) }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
