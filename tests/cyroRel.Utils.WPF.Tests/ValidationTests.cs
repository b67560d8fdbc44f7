using System.ComponentModel;
using System.Runtime.CompilerServices;
using cyroRel.Utils;
using cyroRel.Utils.WPF;

namespace cyroRel.Utils.WPF.Tests;

public class ValidationTests
{
    private sealed class InlineDispatcher : IDispatcher
    {
        public bool CheckAccess() => true;
        public void Invoke(Action callback) => callback();
        public TResult Invoke<TResult>(Func<TResult> callback) => callback();
        public object Dispatcher => this;
        public Thread Thread => Thread.CurrentThread;
    }

    public sealed class NameModel : ValidatingViewModelBase
    {
        private string _name;
        public string Name { get => _name; set { _name = value; OnChanged(); } }
        private void OnChanged([CallerMemberName] string p = null) => RaisePropertyChanged(p);
    }

    // A validator as the view models write them: one method per property, chosen by attribute.
    private sealed class NameValidator : ValidationBase<NameModel>
    {
        public NameValidator(NameModel model) : base(model) { }

        [ValidationMethod(nameof(NameModel.Name))]
        private void ValidateName(string propertyName) =>
            ValidateAndSetErrors(propertyName, Model.Name, NotNullOrWhiteSpace, LetterOrDigit);

        protected override void LogError(Func<string> message, Exception exception = null) { }
    }

    public sealed class CodeModel : ValidatingViewModelBase
    {
        private string _code;
        public string Code { get => _code; set { _code = value; RaisePropertyChanged(nameof(Code)); } }
    }

    // A validator bound by a name pattern instead of an exact name.
    private sealed class CodeValidator : ValidationBase<CodeModel>
    {
        public CodeValidator(CodeModel model) : base(model) { }

        [ValidationMethodMatch("^Code$")]
        private void ValidateCode(string propertyName) =>
            ValidateAndSetErrors(propertyName, Model.Code, NotNullOrWhiteSpace);

        protected override void LogError(Func<string> message, Exception exception = null) { }
    }

    public sealed class TitleModel : ValidatingViewModelBase
    {
        private string _title;
        public string Title { get => _title; set { _title = value; RaisePropertyChanged(nameof(Title)); } }
    }

    // Two validators of one view-model type, each with its own rule for the same property.
    private sealed class RequiredTitleValidator : ValidationBase<TitleModel>
    {
        public RequiredTitleValidator(TitleModel model) : base(model) { }

        [ValidationMethod(nameof(TitleModel.Title))]
        private void ValidateTitle(string propertyName) =>
            ValidateAndSetErrors(propertyName, Model.Title, NotNullOrWhiteSpace);

        protected override void LogError(Func<string> message, Exception exception = null) { }
    }

    private sealed class PlainTitleValidator : ValidationBase<TitleModel>
    {
        public PlainTitleValidator(TitleModel model) : base(model) { }

        [ValidationMethod(nameof(TitleModel.Title))]
        private void ValidateTitle(string propertyName) =>
            ValidateAndSetErrors(propertyName, Model.Title, LetterOrDigit);

        protected override void LogError(Func<string> message, Exception exception = null) { }
    }

    public ValidationTests() => DispatcherHelper.UpdateUIDispatcher(new InlineDispatcher());

    [Fact]
    public void Each_validator_of_one_view_model_type_runs_its_own_rules()
    {
        using var required = new RequiredTitleValidator(new TitleModel());
        var model = new TitleModel();
        using var plain = new PlainTitleValidator(model);

        model.Title = "";
        Assert.False(plain.HasErrors);

        model.Title = "a b";
        Assert.True(plain.HasErrors);
    }

    [Fact]
    public void Validate_of_all_properties_gives_pattern_validators_the_property_name()
    {
        var model = new CodeModel();
        using var validator = new CodeValidator(model);

        validator.Validate();

        Assert.True(validator.HasErrors);
        Assert.NotEmpty(model.GetErrors(nameof(CodeModel.Code)).Cast<string>());
    }

    [Fact]
    public void Property_change_runs_the_attributed_validator_and_sets_the_model_errors()
    {
        var model = new NameModel();
        using var validator = new NameValidator(model);

        model.Name = "a b";
        Assert.True(validator.HasErrors);
        Assert.Contains("letters", string.Join(" ", model.GetErrors(nameof(NameModel.Name)).Cast<string>()));

        model.Name = "ab1";
        Assert.False(validator.HasErrors);
    }

    [Fact]
    public void Collector_has_errors_when_any_validator_has_and_relays_their_events()
    {
        var bad = new NameModel();
        var good = new NameModel { Name = "ok" };
        using var collector = new ValidationCollector(new NameValidator(good), null, new NameValidator(bad));
        var changed = new List<string>();
        collector.ErrorsChanged += (s, e) => changed.Add(e.PropertyName);

        collector.Validate();

        Assert.True(collector.HasErrors);
        Assert.Contains(nameof(NameModel.Name), changed);
        Assert.Equal(2, collector.Validators.Length);
    }
}
