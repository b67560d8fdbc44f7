/*
 * Contract for a row type that fills itself from an IDataReader; colPos defaults to -1.
 */
using System.Data;

namespace Nornenia.DB
{
    public interface NorneniaDBTableRow
    {
        int Read(IDataReader reader, int colPos = -1);
    }
}
