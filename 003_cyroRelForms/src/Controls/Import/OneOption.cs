/*
 * One entry in the name-conflict option list. It holds the displayed label, the option value, and
 * an icon path looked up from that value when the entry is created.
 */
using System.Diagnostics;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Controls.Import;
using cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.Controls.Import;

[DebuggerDisplay("{Option}: {ButtonLabel}")]
public class OneOption : ViewModelBase
{
    private string _buttonLabel;
    private string _imagePath;
    private OptionsEnum _option;

    public OneOption( string text, OptionsEnum option)
    {
        _buttonLabel = text;
        _option = option;
        // The icon path is computed only here, so assigning Option later does not change
        // ImagePath.
        _imagePath = IconPaths.IconPathFromOptionsEnum(option);
    }

    public string ButtonLabel
    {
        get => _buttonLabel;
        set => SetProperty(ref _buttonLabel, value);
    }

    public string ImagePath
    {
        get => _imagePath;
        set => SetProperty(ref _imagePath, value);
    }

    public OptionsEnum Option
    {
        get => _option;
        set => SetProperty(ref _option, value);
    }
}
