using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using cyroRel.Utils.WPF.Messages;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF.Resources;

/// <summary>
/// Partial part of class created for strongly typed accessing elements from XAML without try-catch.
/// </summary>
/// <remarks>In fact, it is just wrapper around this class.</remarks>
public partial class UtilsWpfCommonResources
{
    /// <summary>
    /// Gets the location.
    /// </summary>
    public static readonly Uri Location = new(@"pack://application:,,,/cyroRel.Utils.WPF;Component/Resources/UtilsWpfCommonResources.xaml");
    /// <summary>
    /// Created on the UI thread on first access and then cached. A null result throws before it is
    /// stored, so the next access tries to load again.
    /// </summary>
    private static UtilsWpfCommonResources _instance;

    /// <summary>
    /// Gets the singleton instance).
    /// </summary>
    public static UtilsWpfCommonResources Instance =>
        _instance ??= ClientHelper.InvokeUi(() => new UtilsWpfCommonResources { Source = Location }) ??
                      throw new System.Exception($"Could not load UtilsWpfCommonResources from {Location}");

    /// <summary>
    /// Gets the default button minimum height.
    /// </summary>
    /// <value>The default button minimum height.</value>
    public double defaultButtonMinHeight =>
        (double)this[nameof(defaultButtonMinHeight)];

    // =============================================================================================
    // canvases
    // =============================================================================================
    /// <summary>
    /// Gets the abort.
    /// </summary>
    /// <value>The abort.</value>
    public Canvas abort => this.find<Canvas>();

    /// <summary>
    /// Gets the add.
    /// </summary>
    /// <value>The add.</value>
    public Canvas add => this.find<Canvas>();

    /// <summary>
    /// Gets the add2.
    /// </summary>
    /// <value>The add2.</value>
    public Canvas add2 => this.find<Canvas>();

    /// <summary>
    /// Gets the remove.
    /// </summary>
    /// <value>The remove.</value>
    public Canvas remove => this.find<Canvas>();

    /// <summary>
    /// Gets the remove2.
    /// </summary>
    /// <value>The remove2.</value>
    public Canvas remove2 => this.find<Canvas>();

    /// <summary>
    /// Gets the pause.
    /// </summary>
    /// <value>The pause.</value>
    public Canvas pause => this.find<Canvas>();

    /// <summary>
    /// Gets the stop.
    /// </summary>
    /// <value>The stop.</value>
    public Canvas stop => this.find<Canvas>();

    /// <summary>
    /// Gets the run.
    /// </summary>
    /// <value>The run.</value>
    public Canvas run => this.find<Canvas>();

    /// <summary>
    /// Gets the restart.
    /// </summary>
    /// <value>The restart.</value>
    public Canvas restart => this.find<Canvas>();

    /// <summary>
    /// Gets the up.
    /// </summary>
    /// <value>The up.</value>
    public Canvas up => this.find<Canvas>();

    /// <summary>
    /// Gets the down.
    /// </summary>
    /// <value>The down.</value>
    public Canvas down => this.find<Canvas>();

    /// <summary>
    /// Gets the first.
    /// </summary>
    /// <value>The first.</value>
    public Canvas first => this.find<Canvas>();

    /// <summary>
    /// Gets the left.
    /// </summary>
    /// <value>The left.</value>
    public Canvas left => this.find<Canvas>();

    /// <summary>
    /// Gets the right.
    /// </summary>
    /// <value>The right.</value>
    public Canvas right => this.find<Canvas>();

    /// <summary>
    /// Gets the last.
    /// </summary>
    /// <value>The last.</value>
    public Canvas last => this.find<Canvas>();

    /// <summary>
    /// Gets the edit.
    /// </summary>
    /// <value>The edit.</value>
    public Canvas edit => this.find<Canvas>();

    /// <summary>
    /// Gets the check.
    /// </summary>
    /// <value>The check.</value>
    public Canvas check => this.find<Canvas>();

    /// <summary>
    /// Gets the refresh.
    /// </summary>
    /// <param name="big"><c>true</c> for 32px, otherwise <c>false</c> for 16px.</param>
    /// <value>The refresh.</value>
    public Canvas refresh(bool big) =>
        this.find<Canvas>($"refresh{(big ? "Big" : "")}");

    /// <summary>
    /// Gets the save.
    /// </summary>
    /// <param name="big"><c>true</c> for 32px, otherwise <c>false</c> for 16px.</param>
    /// <value>The save.</value>
    public Canvas save(bool big) =>
        this.find<Canvas>($"save{(big ? "Big" : "")}");

    /// <summary>
    /// Gets the remove and save.
    /// </summary>
    /// <value>The remove and save.</value>
    public Canvas removeAndSave => this.find<Canvas>();

    /// <summary>
    /// Gets the back.
    /// </summary>
    /// <value>The back icon.</value>
    public Canvas back => this.find<Canvas>();

    /// <summary>
    /// Gets the next.
    /// </summary>
    /// <value>The next icon.</value>
    public Canvas next => this.find<Canvas>();

    /// <summary>
    /// Gets the settings.
    /// </summary>
    /// <value>The settings.</value>
    public Canvas settings => this.find<Canvas>();

    /// <summary>
    /// Finds the specified resource by its name. If not found then <c>NULL</c> returns. Exception will be logged.
    /// </summary>
    /// <typeparam name="T">The type of the return value.</typeparam>
    /// <param name="resourceName">Name of the resource.</param>
    /// <param name="log">The log.</param>
    /// <returns>Searched value if this exists, otherwise <c>NULL</c></returns>
    private T find<T>(
        [CallerMemberName] string resourceName = null,
        ILogger log = null) where T : class
    {
        // The resource key defaults to the calling member's name through CallerMemberName. Each
        // parameterless icon property therefore looks up a key equal to its own name, and renaming
        // a property changes the key. refresh and save pass the key explicitly, for example
        // "refresh" or "refreshBig".
        try
        {
            // The dictionary is read on the UI thread because its entries are WPF objects. Any
            // failure, including a resource that is not of type T, is logged and turned into null,
            // so callers must handle null.
            return (T)ClientHelper.InvokeUi(() => this[resourceName]);
        }
        catch (Exception e)
        {
            log.WithError($"Error retrieving resource {resourceName.FormatValue()}").
                Exception(e).
                Log();
            return null;
        }
    }
}
