namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Members ThisAddIn calls that the shared NoPIA copies (046/066, also compiled into 003) do not declare. Application and
    /// UserProperties are vtable (dual) interfaces there, so no member can be added to them without shifting slots: these
    /// members are bound by name through IDispatch (dynamic), as the declarations without DispId above are.
    /// </summary>
    public static class OutlookAddInMembers
    {
        extension(Application application)
        {
            public Explorers Explorers => (Explorers)((dynamic)application).Explorers;
            public Inspectors Inspectors => (Inspectors)((dynamic)application).Inspectors;
            public object ActiveWindow() => (object)((dynamic)application).ActiveWindow();
            public void Quit() => ((dynamic)application).Quit();
        }

        extension(Inspector inspector)
        {
            public object CurrentItem => (object)((dynamic)inspector).CurrentItem;
            public void Close(OlInspectorClose saveMode) => ((dynamic)inspector).Close((int)saveMode);
        }

        extension(MailItem mailItem)
        {
            public string MessageClass => (string)((dynamic)mailItem).MessageClass;
            public void Save() => ((dynamic)mailItem).Save();
        }

        extension(UserProperties userProperties)
        {
            public UserProperty Find(string name, object custom) => (UserProperty)((dynamic)userProperties).Find(name, custom);
        }
    }
}
