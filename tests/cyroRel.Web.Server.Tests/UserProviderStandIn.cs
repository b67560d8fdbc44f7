using System.Reflection;
using cyroRel.API;
using cyroRel.Web.EnterpriseServices;

namespace cyroRel.Web.Server.Tests;

/// <summary>
/// Base of the tests' stand-ins for the signed-in user's client API: IProvider.U gives the hierarchy stand-in, every other
/// call goes to <see cref="Answer"/>.
/// </summary>
public abstract class UserProviderStandIn : DispatchProxy
{
    public object Hierarchy;

    protected override object Invoke(MethodInfo targetMethod, object[] args) => targetMethod.Name == "get_U" ? Hierarchy : Answer(targetMethod, args);

    protected abstract object Answer(MethodInfo targetMethod, object[] args);

    /// <summary>The user's IProvider and the IHierarchyProvider its U gives, both stand-ins of type T.</summary>
    public static (IProvider provider, T hierarchy) Create<T>() where T : UserProviderStandIn
    {
        var hierarchy = DispatchProxy.Create<IHierarchyProvider, T>();
        var provider = DispatchProxy.Create<IProvider, T>();
        ((T)(object)provider).Hierarchy = hierarchy;
        return (provider, (T)(object)hierarchy);
    }
}
