/*
 * Identifies a file by two hash strings: UniqueHash for one exact file and VersionIndependentHash
 * shared across its versions. Equals and CompareTo compare both values with string.Compare, while
 * Similar and SimilarBaseVersion each test one value with ordinal string.Equals.
 */
using System;
namespace Nornenia.Match;

public struct FileMatchInfo : IComparable<FileMatchInfo>
{
    public string UniqueHash { get; set; }

    public string VersionIndependentHash { get; set; }

    public override string ToString()
    {
        return string.Format("Unique:{0}, VersionIndependent:{1}", UniqueHash, VersionIndependentHash);
    }

    public bool SimilarBaseVersion(FileMatchInfo other)
    {
        return string.Equals(VersionIndependentHash, other.VersionIndependentHash);
    }

    public bool Similar(FileMatchInfo other)
    {
        return string.Equals(UniqueHash, other.UniqueHash);
    }

    public override bool Equals(object obj)
    {
        return (obj is FileMatchInfo) && (0 == CompareTo((FileMatchInfo)obj));
    }

    public override int GetHashCode()
    {
        // A null hash contributes 0, and XOR makes swapped values give the same code.
        return (UniqueHash == null ? 0 : UniqueHash.GetHashCode()) ^ (VersionIndependentHash == null ? 0 : VersionIndependentHash.GetHashCode());
    }

    /// <summary>
    /// Orders by VersionIndependentHash first, so versions of one base sort together.
    /// </summary>
    public int CompareTo(FileMatchInfo other)
    {
        int vi = string.Compare(VersionIndependentHash, other.VersionIndependentHash);

        if (vi != 0)
            return vi;

        return string.Compare(UniqueHash, other.UniqueHash);
    }
}
