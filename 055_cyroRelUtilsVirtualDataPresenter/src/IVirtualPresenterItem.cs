namespace cyroRel.Utils.VirtualDataPresenter;

// Its callers use only the name of ITEMURI, the key of a row
// (see DataProviderUtility.ToDictionary and DtoDataProviderBase.GetSchema, which makes it the primary key).
/// <summary>
/// An item shown by a virtual presenter: identified by its item uri.
/// </summary>
public interface IVirtualPresenterItem
{
	string ITEMURI { get; }
}
