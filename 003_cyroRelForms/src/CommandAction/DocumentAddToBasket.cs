/*
 * Adds the selected documents to the basket in one synchronous call, keyed by ItemUri with
 * WebDavName as the value, and then publishes RefreshDocumentBasket. If the call fails, its
 * message is shown instead of refreshing.
 */
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using cyroRel.API.Events;
namespace cyroRel.Forms.CommandAction;

[Export(typeof(ICommandAction))]
[ExportMetadata(name: "Name", value: "DocumentAddToBasketCommandAction")]
[ExportMetadata(name: "Description", value: "Add a Document to the Basket.")]
public class DocumentAddToBasket : BaseCommand
{
    public override void Execute()
    {
        if (!CanExecute())
        {
            return;
        }

        Dictionary<string, string> documents = new();

        // Each selected document must have a distinct, non-null ItemUri, because Dictionary.Add
        // throws on a repeated or null key.
        foreach (var doc in UIStateInstance.SelectedDocuments)
        {
            documents.Add(doc.ItemUri, doc.WebDavName);
        }

        try
        {
            AsyncHelpers.RunSync(() =>
                HierarchyProvider.Document_AddToBasketAsync(documents)
            );

            EventAggregator.GetEvent<RefreshDocumentBasket>().Publish(null);
        }
        catch (Exception ex)
        {
            CommonService.MessageBoxHelper.ShowFailure(ex.Message);
        }
    }

    public override bool CanExecute()
    {
        return UIStateInstance.SelectedDocuments != null && UIStateInstance.SelectedDocuments.Count > 0;
    }
}
