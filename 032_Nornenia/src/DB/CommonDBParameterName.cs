namespace Nornenia.DB
{
    /// <summary>Parameter names shared by the logging statements.</summary>
    internal static class CommonDBParameterName
    {
        public const string STATEMENT_STATUS = "STATEMENT_STATUS";
    }
}
