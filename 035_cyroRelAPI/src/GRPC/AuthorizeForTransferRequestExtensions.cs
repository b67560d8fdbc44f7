/*
 * Converts a list of JSON Patch operations into gRPC strings, one per operation: the Base64
 * protobuf encoding of the operation's value (after ToAnyType), a colon, then the System.Text.Json
 * text of the whole operation. A null list gives null.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.JsonPatch.Operations;
using cyroRel.Common;
using ProtoBuf;

namespace cyroRel.API.GRPC
{
    public static class AuthorizeForTransferRequestExtensions
    {
        public static List<string> ToGrpcPatch(this List<Operation> patch)
        {
            return patch?.ConvertAll(SerializeOperation);
        }

        /// <summary>
        /// Shared, unindented options keep each JSON part on a single line.
        /// </summary>
        private static readonly System.Text.Json.JsonSerializerOptions jso =
            new System.Text.Json.JsonSerializerOptions()
            {
                WriteIndented = false
            };

        private static string SerializeOperation(Operation input) => $"{Serialize(input?.value?.ToAnyType())}:{System.Text.Json.JsonSerializer.Serialize<Operation>(input, jso)}";
        private static string Serialize<T>(T obj)
        {
            using var ms = new System.IO.MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, obj);
            ms.Position = 0;
            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
