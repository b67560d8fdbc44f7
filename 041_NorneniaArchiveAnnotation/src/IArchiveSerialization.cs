/*
 * Contract for types that read or write themselves through an Archive.
 */
namespace Nornenia.Archive.Annotation
{
    public interface IArchiveSerialization
    {
        void Serialize(Archive ar);
    }
}
