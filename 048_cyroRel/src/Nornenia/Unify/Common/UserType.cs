namespace Nornenia.Unify.Common
{
    /// <summary>
    /// NotSet is 0, so an unassigned user type reads as NotSet.
    /// </summary>
    public enum UserType
    {
        NotSet = 0,
        NORNENIA = 1,  //Login based of Database
        AD = 2,    //Login based on Active Directory
        External = 3, //Login managed by external login (eg by a portal)
    }
}
