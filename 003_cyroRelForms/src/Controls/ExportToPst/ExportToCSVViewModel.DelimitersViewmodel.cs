/*
 * Radio-button model for the CSV field delimiter. Five boolean properties are views of one
 * selected enum value, and Delimiter translates that value to and from the actual separator
 * string. The defaults are semicolon as the selection and a pipe kept ready as the custom
 * delimiter. Changing the selection raises change notifications for all five booleans, so the
 * bound radio buttons stay in step.
 */
namespace cyroRel.Forms.Controls.ExportToPst
{
  using System.Diagnostics;

  using Prism.Mvvm;

  [DebuggerDisplay("Delimiters(SelectedType: {SelectedType}, Delimiter {Delimiter})")]
  public class DelimitersViewmodel : BindableBase
  {
    public enum Types
    {
      Tab,
      Semicolon,
      Comma,
      Space,
      Other
    }

    Types _selectedType;
    string _otherDelimiter;

    public DelimitersViewmodel()
    {
      _selectedType = Types.Semicolon;
      _otherDelimiter = "|";
    }

    Types SelectedType
    {
      get { return _selectedType; }
      set
      {
        if (SetProperty(ref _selectedType, value))
        {
          RaisePropertyChanged(nameof(Tab));
          RaisePropertyChanged(nameof(Semicolon));
          RaisePropertyChanged(nameof(Comma));
          RaisePropertyChanged(nameof(Space));
          RaisePropertyChanged(nameof(Other));
        }
      }
    }

    public bool Tab
    {
      get { return SelectedType == Types.Tab; }
      // Only a true assignment changes the selection; false is ignored, so a flag clears only when
      // another option is chosen.
      set
      {
        if (value)
        {
          SelectedType = Types.Tab;
        }
      }
    }

    public bool Semicolon
    {
      get { return SelectedType == Types.Semicolon; }
      set
      {
        if (value)
        {
          SelectedType = Types.Semicolon;
        }
      }
    }

    public bool Comma
    {
      get { return SelectedType == Types.Comma; }
      set
      {
        if (value)
        {
          SelectedType = Types.Comma;
        }
      }
    }

    public bool Space
    {
      get { return SelectedType == Types.Space; }
      set
      {
        if (value)
        {
          SelectedType = Types.Space;
        }
      }
    }

    public bool Other
    {
      get { return SelectedType == Types.Other; }
      set
      {
        if (value)
        {
          SelectedType = Types.Other;
        }
      }
    }

    public string OtherDelimiter
    {
      get => _otherDelimiter;
      set
      {
        // Typing a standard separator here switches the selection: entering ';' runs Delimiter's
        // setter, which selects Semicolon instead of Other. Any other text, such as '|', lands
        // back in OtherDelimiter unchanged and selects Other; SetProperty then reports no change,
        // which ends the loop.
        if (SetProperty(ref _otherDelimiter, value))
        {
          Delimiter = value;
        }
      }
    }

    /// <summary>
    /// Other, and any unexpected enum value, yields the custom text.
    /// </summary>
    public string Delimiter
    {
      get
      {
        return SelectedType switch
        {
          Types.Tab => "\t",
          Types.Semicolon => ";",
          Types.Comma => ",",
          Types.Space => " ",
          _ => OtherDelimiter,
        };
      }
      set
      {
        switch (value)
        {
          case "\t":
            SelectedType = Types.Tab;
            break;
          case ";":
            SelectedType = Types.Semicolon;
            break;
          case ",":
            SelectedType = Types.Comma;
            break;
          case " ":
            SelectedType = Types.Space;
            break;
          default:
            OtherDelimiter = value;
            SelectedType = Types.Other;
            break;
        }
      }
    }
  }
}
