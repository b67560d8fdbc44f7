namespace Microsoft.Office.Interop.Outlook
{
    public static class OutlookAddInUserPropertyMembers
    {
        extension(UserProperty userProperty)
        {
            public void Delete() => ((dynamic)userProperty).Delete();
        }
    }
}
