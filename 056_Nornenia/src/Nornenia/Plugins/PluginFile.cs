using System;

namespace Nornenia.Plugins
{
    /// <summary>One file of a plug-in: an assembly, a config or another file, with its content.</summary>
    [Serializable]
    public class PluginFile
    {
        /// <summary>Row id; -1 until the file is stored.</summary>
        public int Id { get; set; } = -1;
        [NonSerialized]
        private Plugin plugin;
        public Plugin Plugin { get => plugin; set => plugin = value; }
        public string AssemblyFQN { get; set; }
        public string FileName { get; set; }
        /// <summary>Full path of the file on disk (content is read from here when FileContent is null).</summary>
        public string FileFullname { get; set; }
        public DateTime FileLastModified { get; set; }
        public byte[] FileContent { get; set; }
        public FileType FileType { get; set; } = FileType.Assembly;

        public override string ToString() => FileName + " (" + FileType + ")";
    }
}
