using System;
using System.Windows;
using System.Windows.Markup;
using Infragistics.Themes;

namespace cyroRel.Forms.Controls
{
  /// <summary>
  /// Implementation of custom <see cref="ResourceDictionary"/> that could be used for Infragistics Theme (.xaml) files.
  /// </summary>
  public class CustomResourceDictionary : ResourceDictionary
  {
    #region Private members
    private Type _typeFromHostingAssembly = null;
    private string _location = null;
    private bool _targetRDLoaded = false;
    #endregion //Private members

    #region Public Properties

    #region TypeFromHostingAssembly

    /// <summary>
    /// Gets or sets the type from hosting assembly.
    /// </summary>
    /// <value>The type from hosting assembly.</value>
    public Type TypeFromHostingAssembly
    {
      get { return _typeFromHostingAssembly; }
      set
      {
        _typeFromHostingAssembly = value;
        LoadTargetResourceDictionary();
      }
    }

    #endregion //TypeFromHostingAssembly

    #region Location

    /// <summary>
    /// Gets or sets the relative location of the resource dictionary.
    /// </summary>
    /// <value>The relative location.</value>
    public string Location
    {
      get { return _location; }
      set
      {
        _location = value;
        LoadTargetResourceDictionary();
      }
    }

    #endregion //Location

    #endregion //Public Properties

    #region Private Methods

    /// <summary>
    /// Loads only once both properties are set, in either order. The first setter returns false.
    /// After loading, later changes to either property are ignored.
    /// </summary>
    private bool LoadTargetResourceDictionary()
    {
      if (_targetRDLoaded)
        return true;

      if (TypeFromHostingAssembly == null || string.IsNullOrEmpty(this.Location))
        return false;

      // Builds a URI into the assembly that holds TypeFromHostingAssembly, at the given relative
      // location.
      string uri = ThemeBase.BuildLocationString(this.TypeFromHostingAssembly.Assembly.FullName, this.Location);
      base.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(uri) });
      return _targetRDLoaded = true;
    }

    #endregion //Private Methods
  }
}
