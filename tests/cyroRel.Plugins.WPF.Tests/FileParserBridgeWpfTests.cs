using System.Collections;
using System.Reflection;
using cyroRel.Plugins.WPF.ArchiveSuggestion.Sys;

namespace cyroRel.Plugins.WPF.Tests;

// An unsent draft has no conversation index yet: parsing it still fills the mail keys and stores the index as null.
public class FileParserBridgeWpfTests
{
    [Fact]
    public void DraftWithoutConversationIndexIsParsed()
    {
        var mail = OutlookObject.Create("MailItem", new() { ["get_ConversationIndex"] = "", ["get_Subject"] = "Draft" });
        var properties = new Dictionary<string, object>();

        Assert.True(new FileParserBridgeWpf().tryParseMailItem(properties, mail));
        Assert.Equal("Draft", properties["Mail.Subject"]);
        Assert.Null(properties["Mail.ConversationIndex"]);
    }

    // Stands in for an Outlook object: members return the given values, collections are empty, the rest default.
    public class OutlookObject : DispatchProxy
    {
        private Dictionary<string, object> _values = new();

        public static object Create(string name, Dictionary<string, object> values = null)
        {
            var type = typeof(FileParserBridgeWpf).Assembly.GetType("Microsoft.Office.Interop.Outlook." + name, true);
            var proxy = DispatchProxy.Create(type, typeof(OutlookObject));
            ((OutlookObject)proxy)._values = values ?? new();
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (_values.TryGetValue(targetMethod.Name, out var value))
                return value;
            if (targetMethod.Name == "GetEnumerator")
                return Array.Empty<object>().GetEnumerator();
            var returnType = targetMethod.ReturnType;
            if (returnType == typeof(void) || !returnType.IsValueType)
                return returnType.IsInterface && typeof(IEnumerable).IsAssignableFrom(returnType) ? Create(returnType.Name) : null;
            return Activator.CreateInstance(returnType);
        }
    }
}
