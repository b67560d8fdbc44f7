/*
 * Reads common file properties for a path into a result dictionary, collecting errors, and returns
 * a string.
 */
using System;
using System.Collections.Generic;
using cyroRel.FileParsers.BarcodeScanning;
using cyroRel.FileParsers.ImageMetadata;
using log4net;
using MetadataExtractor;

namespace cyroRel.FileParsers.FileParsers
{
    public interface ICommonFileParser
    {
        string ReadCommonFileProperties(string path, IDictionary<string, object> result, IList<Exception> errors);
    }
}
