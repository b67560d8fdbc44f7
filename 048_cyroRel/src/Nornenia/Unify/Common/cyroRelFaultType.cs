namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Fault kinds under the names 031 (ApiExceptionFilter) compares cyroRelFault.ErrorCode with.
    /// ErrorCode stays a cyroRelStatus (035 switches on its members), so these are its values.
    /// </summary>
    public static class cyroRelFaultType
    {
        public const cyroRelStatus AccessException = cyroRelStatus.NotAllowed;
    }
}
