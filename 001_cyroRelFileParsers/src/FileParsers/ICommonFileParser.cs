/*
 * Declares reading common file properties into a result map, collecting errors and returning a
 * string.
 */
namespace cyroRel.FileParsers.FileParsers
{
    using System;
    using System.Collections.Generic;

    public interface ICommonFileParser
    {
        string ReadCommonFileProperties(string path, IDictionary<string, object> result, IList<Exception> errors);
    }
}
