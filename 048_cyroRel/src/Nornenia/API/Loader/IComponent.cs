namespace Nornenia.API.Loader
{
    /// <summary>A loadable component that other components can depend on (see DependentObjectList).</summary>
    public interface IComponent
    {
        int ID { get; set; }
        string ComponentID { get; set; }
        string InternalID { get; set; }
        bool RemoveDependency(IComponent component);
    }
}
