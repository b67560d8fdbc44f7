using System;

namespace Nornenia.Plugins
{
    /// <summary>The assembly view of a plug-in file (obsolete API kept for callers).</summary>
    [Serializable]
    public class PluginAssembly
    {
        public int Id { get; set; } = -1;
        [NonSerialized]
        private Plugin plugin;
        public Plugin Plugin { get => plugin; set => plugin = value; }
        public string AssemblyFQN { get; set; }
        public string AssemblyName { get; set; }
        public string AssemblyFullname { get; set; }
        public DateTime AssemblyLastModified { get; set; }
        public byte[] AssemblyContent { get; set; }
    }
}
