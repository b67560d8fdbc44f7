/*
 * Maps an archive document and its nested graph between the service contract and the archive model
 * in both directions. Each level maps in both directions in turn: document, contents, file, file
 * info, and file handle, with extensions that each carry their own file. Null nested objects and
 * lists stay null, and null list entries stay null. The Eid and EidText fields pair up, as do
 * CheckSum and CheckSumString. Every enum goes through ToEnumOrError by member name, so any value
 * without a same-named member on the target side throws InvalidOperationException and aborts the
 * whole conversion.
 */
using System;
using cyroRel.Archive_copy.API;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API.GRPC;

public static class WcfNorneniaDocumentExtensions
{
    /// <summary>
    /// The contract Eid goes into EidText. CheckOutStatus and DocumentType must exist by name in
    /// the archive enums. A null request throws NullReferenceException.
    /// </summary>
    [Obsolete("find a new implementation!")]
    public static NorneniaDocument FromWcfNorneniaDocument(this cyroRel.API.Service.NorneniaDocument request)
        => new NorneniaDocument
        {
            EidText = request.Eid,
            Version = request.Version,
            Name = request.Name,
            Desc = request.Desc?.ConvertAll(a => a?.FromWcfNameValue()),
            Contents = request.Contents?.ConvertAll(a => a?.FromWcfNorneniaContent()),
            CheckOutStatus = request.CheckOutStatus.ToEnumOrError<Nornenia.Archive.CheckOutStatus>(),
            CheckOutUser = request.CheckOutUser,
            CheckOutMachine = request.CheckOutMachine,
            CheckOutUserId = request.CheckOutUserId,
            CheckOutDate = request.CheckOutDate,
            LastModifiedMachine = request.LastModifiedMachine,
            LastModifiedUser = request.LastModifiedUser,
            LastModifiedId = request.LastModifiedId,
            LastModifiedDate = request.LastModifiedDate,
            CreatorName = request.CreatorName,
            CreatorId = request.CreatorId,
            CreationDate = request.CreationDate,
            IsShelvedVersion = request.IsShelvedVersion,
            DeletedState = request.DeletedState,
            DocumentType = request.DocumentType.ToEnumOrError<Nornenia.Archive.DocumentType>(),
            ContentCount = request.ContentCount,
        };

    /// <summary>
    /// Mirror of FromWcfNorneniaDocument: the contract Eid is filled from EidText, and each field pairs
    /// with the same field on the other side.
    /// </summary>
    [Obsolete("find a new implementation!")]
    public static cyroRel.API.Service.NorneniaDocument ToWcfNorneniaDocument(this NorneniaDocument result)
        => new cyroRel.API.Service.NorneniaDocument
        {
            Eid = result.EidText,
            Version = result.Version,
            Name = result.Name,
            Desc = result.Desc?.ConvertAll(a => a?.ToWcfNameValue()),
            Contents = result.Contents?.ConvertAll(a => a?.ToWcfNorneniaContent()),
            CheckOutStatus = result.CheckOutStatus.ToEnumOrError<cyroRel.API.Service.CheckOutStatus>(),
            CheckOutUser = result.CheckOutUser,
            CheckOutMachine = result.CheckOutMachine,
            CheckOutUserId = result.CheckOutUserId,
            CheckOutDate = result.CheckOutDate,
            LastModifiedMachine = result.LastModifiedMachine,
            LastModifiedUser = result.LastModifiedUser,
            LastModifiedId = result.LastModifiedId,
            LastModifiedDate = result.LastModifiedDate,
            CreatorName = result.CreatorName,
            CreatorId = result.CreatorId,
            CreationDate = result.CreationDate,
            IsShelvedVersion = result.IsShelvedVersion,
            DeletedState = result.DeletedState,
            DocumentType = result.DocumentType.ToEnumOrError<cyroRel.API.Service.DocumentType>(),
            ContentCount = result.ContentCount,
        };

    /// <summary>
    /// The file, description list and extension list are converted recursively. ContentType is
    /// mapped by name.
    /// </summary>
    private static NorneniaContent FromWcfNorneniaContent(this cyroRel.API.Service.NorneniaContent input)
    {
        var output = new NorneniaContent
        {
            Conid = input.Conid,
            File = input.File?.FromWcfNorneniaFile(),
            Desc = input.Desc?.ConvertAll(a => a?.FromWcfNameValue()),
            Exts = input.Exts?.ConvertAll(a => a?.FromWcfNorneniaExtension()),
            LastModifiedUser = input.LastModifiedUser,
            LastModifiedId = input.LastModifiedId,
            LastModifiedDate = input.LastModifiedDate,
            Creator = input.Creator,
            CreatorId = input.CreatorId,
            CreationDate = input.CreationDate,
            ContentType = input.ContentType.ToEnumOrError<Nornenia.Archive.ContentType>(),
        };
        return output;
    }

    /// <summary>
    /// The reverse of FromWcfNorneniaContent, field by field.
    /// </summary>
    private static cyroRel.API.Service.NorneniaContent ToWcfNorneniaContent(this NorneniaContent input)
    {
        var output = new cyroRel.API.Service.NorneniaContent
        {
            Conid = input.Conid,
            File = input.File?.ToWcfNorneniaFile(),
            Desc = input.Desc?.ConvertAll(a => a?.ToWcfNameValue()),
            Exts = input.Exts?.ConvertAll(a => a?.ToWcfNorneniaExtension()),
            LastModifiedUser = input.LastModifiedUser,
            LastModifiedId = input.LastModifiedId,
            LastModifiedDate = input.LastModifiedDate,
            Creator = input.Creator,
            CreatorId = input.CreatorId,
            CreationDate = input.CreationDate,
            ContentType = input.ContentType.ToEnumOrError<cyroRel.API.Service.ContentType>(),
        };
        return output;
    }

    /// <summary>
    /// The contract CheckSum fills CheckSumString. ExternalId here is a nested file info, not a
    /// plain identifier, and is converted recursively.
    /// </summary>
    private static NorneniaFile FromWcfNorneniaFile(this cyroRel.API.Service.NorneniaFile norneniaFile)
    {
        var output = new NorneniaFile
        {
            FileName = norneniaFile.FileName,
            CheckSumString = norneniaFile.CheckSum,
            Action = norneniaFile.Action.ToEnumOrError<NorneniaFile.ActionFlag>(),
            InlineBytes = norneniaFile.InlineBytes,
            ExternalId = norneniaFile.ExternalId?.FromWcfNorneniaFileInfo()
        };
        return output;
    }

    /// <summary>
    /// CheckSumString goes back into the contract CheckSum, and the action flag is mapped by name.
    /// </summary>
    private static cyroRel.API.Service.NorneniaFile ToWcfNorneniaFile(this NorneniaFile norneniaFile)
    {
        var output = new cyroRel.API.Service.NorneniaFile
        {
            FileName = norneniaFile.FileName,
            CheckSum = norneniaFile.CheckSumString,
            Action = norneniaFile.Action.ToEnumOrError<cyroRel.API.Service.NorneniaFile.ActionFlag>(),
            InlineBytes = norneniaFile.InlineBytes,
            ExternalId = norneniaFile.ExternalId?.ToWcfNorneniaFileInfo()
        };
        return output;
    }

    /// <summary>
    /// Size is copied as is. The inner ExternalId is a file handle, converted by
    /// WcfNorneniaFileHandleExtensions.
    /// </summary>
    private static NorneniaFile.NorneniaFileInfo FromWcfNorneniaFileInfo(this cyroRel.API.Service.NorneniaFile.NorneniaFileInfo norneniaFileInfo)
    {
        return new NorneniaFile.NorneniaFileInfo
        {
            Size = norneniaFileInfo.Size,
            ExternalId = norneniaFileInfo.ExternalId?.FromWcfNorneniaFileHandle()
        };
    }

    /// <summary>
    /// The reverse of FromWcfNorneniaFileInfo.
    /// </summary>
    private static cyroRel.API.Service.NorneniaFile.NorneniaFileInfo ToWcfNorneniaFileInfo(this NorneniaFile.NorneniaFileInfo norneniaFileInfo)
    {
        return new cyroRel.API.Service.NorneniaFile.NorneniaFileInfo
        {
            Size = norneniaFileInfo.Size,
            ExternalId = norneniaFileInfo.ExternalId?.ToWcfNorneniaFileHandle()
        };
    }

    /// <summary>
    /// ExType is mapped by name, and the extension's file goes through the same file conversion as
    /// content files.
    /// </summary>
    private static NorneniaExtension FromWcfNorneniaExtension(this cyroRel.API.Service.NorneniaExtension norneniaExtension)
    {
        var output = new NorneniaExtension
        {
            ExtId = norneniaExtension.ExtId,
            ExType = norneniaExtension.ExType.ToEnumOrError<Nornenia.Archive.ExtensionType>(),
            File = norneniaExtension.File?.FromWcfNorneniaFile(),
        };
        return output;
    }

    /// <summary>
    /// The reverse of FromWcfNorneniaExtension.
    /// </summary>
    private static cyroRel.API.Service.NorneniaExtension ToWcfNorneniaExtension(this NorneniaExtension norneniaExtension)
    {
        var output = new cyroRel.API.Service.NorneniaExtension
        {
            ExtId = norneniaExtension.ExtId,
            ExType = norneniaExtension.ExType.ToEnumOrError<cyroRel.API.Service.ExtensionType>(),
            File = norneniaExtension.File?.ToWcfNorneniaFile(),
        };
        return output;
    }

}
