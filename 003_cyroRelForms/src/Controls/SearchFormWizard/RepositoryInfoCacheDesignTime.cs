/*
 * Supplies fixed sample data for the designer: three named repositories and, for any repository
 * id, five field names, the last of which contains the id.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    public class RepositoryInfoCacheDesignTime : IRepositoryInfoCache
    {
        public List<KeyValuePair<int, string>> GetRepositories()
        {
            var repositories = new List<KeyValuePair<int, string>>(3);
            // SetCount sets Count to 3 without adding items, so AsSpan exposes three slots that
            // are written directly into the list's backing array; the index i must stay below that
            // count.
            CollectionsMarshal.SetCount(repositories, 3);
            var span = CollectionsMarshal.AsSpan(repositories);

            var i = 0;
            span[i] = new KeyValuePair<int, string>(1, "Repository A");
            i++;
            span[i] = new KeyValuePair<int, string>(2, "Repository B");
            i++;
            span[i] = new KeyValuePair<int, string>(3, "Repository C");

            return repositories;
        }

        public List<string> GetRepositoryFields(int repositoryId)
        {
            var fieldsValues = new List<string>(5);
            // Five slots are opened here, matching the five writes below.
            CollectionsMarshal.SetCount(fieldsValues, 5);
            var span = CollectionsMarshal.AsSpan(fieldsValues);
            var i = 0;
            span[i] = "SEQID";
            i++;
            span[i] = "PARENTSEQID";
            i++;
            span[i] = "LCID";
            i++;
            span[i] = "VALUE";
            i++;
            // For repositoryId 7 this gives FIELD_7, so the sample list differs for each
            // repository.
            span[i] = $"FIELD_{repositoryId}";

            return fieldsValues;
        }
    }
}
