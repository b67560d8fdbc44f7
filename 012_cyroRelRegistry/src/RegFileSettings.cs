/*
 * Immutable description of where to look for reg files: a folder, a file pattern and whether to
 * search subfolders. The second constructor replaces the folder and copies pattern and search
 * option from a template, rejecting a null template.
 */
using System;

namespace cyroRel.Registry
{
    using System.IO;

    public class RegFileSettings
    {
        public RegFileSettings(string folder, string searchPattern = "*.reg", SearchOption searchOption = SearchOption.AllDirectories)
        {
            this.Folder = folder;
            this.SearchPattern = searchPattern;
            this.SearchOption = searchOption;
        }

        public RegFileSettings(string folder, RegFileSettings template)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }

            this.Folder = folder;
            this.SearchPattern = template.SearchPattern;
            this.SearchOption = template.SearchOption;
        }

        public string Folder { get; }
        public string SearchPattern { get; }
        public SearchOption SearchOption { get; }
    }
}
