using Nornenia.Unify.Common;
using static cyroRel.API.Tests.SoapEndpoint;

namespace cyroRel.API.Tests;

/// <summary>Search/Reminder members of HierarchyProvider against an in-test SOAP endpoint on 127.0.0.1 (WCF path).</summary>
public class SearchTemplateTests
{
    [Fact]
    public async Task Search_CreateFormAsync_sends_the_form_as_BasicForm_and_returns_the_new_form_id()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var serve = Serve(listener, $"<CreateFormResponse xmlns=\"{Ns}\"><CreateFormResult>17</CreateFormResult></CreateFormResponse>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var form = new SearchForm { ID = -1, Header = "Invoices 2026", ItemURI = "nornenia-item://hierarchy=3" };
        var result = await provider.Search_CreateFormAsync(form);
        var (action, request) = (await serve).Single();

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.Equal(17, result.Result);
        Assert.Equal($"\"{Ns}INorneniaWCF/CreateForm\"", action);
        Assert.Contains(">Invoices 2026</", request);                 // BasicForm.Name
        Assert.Contains("&lt;Header&gt;Invoices 2026&lt;/Header&gt;", request); // the SearchForm inside XmlDefinition
    }

    [Fact]
    public async Task Reminder_DeleteAsync_deletes_by_id_with_dependent_objects_and_fails_without_an_id()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var serve = Serve(listener, $"<DeleteReminderResponse xmlns=\"{Ns}\"/>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var noId = await provider.Reminder_DeleteAsync(new Reminder());
        var result = await provider.Reminder_DeleteAsync(new Reminder { ReminderID = 4711 });
        var (action, request) = (await serve).Single();

        Assert.True(noId.IsFailure);
        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.Equal($"\"{Ns}IUnifyWcf/DeleteReminder\"", action);
        Assert.Contains(">4711</", request);
        Assert.Contains("deleteDependentObjects>true<", request);
    }

    private static readonly AllFormFieldsCache Fields = new(new List<FormField>
    {
        new("Betrag", "Amount") { FieldDescriptions = { new ElementFormatFieldDescription { FieldType = TypeEnum.Decimal } } },
    });

    [Fact]
    public async Task Search_ConvertUri_builds_a_one_hit_query_from_text_and_field_keys()
    {
        using var provider = new HierarchyProvider(Config(FreePort()), allowFactoryCache: false);
        var result = await provider.Search_ConvertUri(new List<KeyValuePair<string, string>>
        {
            new(" SearchText ", "invoice"), new("DOC.amount", " 12 "),
        }, Fields);

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.Equal(1, result.Result.PageSize);
        Assert.Equal("invoice", result.Result.SearchText);
        var amount = Assert.Single(result.Result.Parameters, p => p.CommonName == "amount");
        Assert.Equal(12m, amount.Values);                                  // typed from the field's own type
        Assert.Contains(result.Result.Parameters, p => p.CommonName == "ItemType"); // DOC restricts to documents
    }

    [Fact]
    public async Task Search_ConvertUri_fails_on_an_unknown_field_or_a_value_of_the_wrong_type()
    {
        using var provider = new HierarchyProvider(Config(FreePort()), allowFactoryCache: false);
        var unknown = await provider.Search_ConvertUri(new List<KeyValuePair<string, string>> { new("DOC.Nope", "1") }, Fields);
        var notANumber = await provider.Search_ConvertUri(new List<KeyValuePair<string, string>> { new("DOC.Amount", "abc") }, Fields);

        Assert.True(unknown.IsFailure);
        Assert.Contains("Nope", unknown.Exception.Message);
        Assert.True(notANumber.IsFailure);
    }
}
