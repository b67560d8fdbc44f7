// Stand-in for Microsoft.VisualStudio.Tools.Applications.Runtime (VSTO runtime): StartupObjectAttribute marks the add-in's entry class;
// ICachedDataHost is the document data cache (Outlook add-ins have none: DataHost stays null there); IEntryPoint is what the runtime
// calls on the add-in object it creates.
using System;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { Index = index; }
        public int Index { get; }
    }

    public interface ICachedDataHost
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostObject);
        void StartCaching(object hostObject, string memberName);
        void StopCaching(object hostObject, string memberName);
        bool IsCached(object hostObject, string memberName);
        bool NeedsFill(object hostObject, string memberName);
    }

    /// <summary>The calls the VSTO runtime makes on the add-in it created, in this order; Startup runs in FinishInitialization.</summary>
    public interface IEntryPoint
    {
        void Initialize(IServiceProvider hostContext);
        void InitializeDataBindings();
        void FinishInitialization();
        void OnShutdown();
    }
}
