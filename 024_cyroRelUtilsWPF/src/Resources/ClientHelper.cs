using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace cyroRel.Utils.WPF.Resources;

/// <summary>
/// Class which is covering versity of common methods in order to use resources in WPF or Prism
/// </summary>
public static class ClientHelper
{
    /// <summary>
    /// Set after the first metadata override. WPF accepts only one metadata override per property
    /// and type, so later culture changes must not repeat it.
    /// </summary>
    private static bool _frameworkLanguageOverridden;

    /// <summary>
    /// Determines whether [is in design mode].
    /// </summary>
    /// <returns><c>true</c> if [is in design mode]; otherwise, <c>false</c>.</returns>
    public static bool IsInDesignMode()
        => DesignerProperties.GetIsInDesignMode(new DependencyObject());

    /// <summary>
    /// Determines whether [is in runtime mode].
    /// </summary>
    /// <returns><c>true</c> if [is in runtime mode]; otherwise, <c>false</c>.</returns>
    public static bool IsInRuntimeMode() =>
        !IsInDesignMode();

    /// <summary>
    /// Provides common dispatcher
    /// </summary>
    /// <remarks>
    /// It ensures that the dispatcher is initialized in design mode, because the designer is missing this initialization.
    /// </remarks>
    public static void FixDispatcherForDesigner()
    {
        // The designer has no UI dispatcher set up, so one is built from the application's
        // dispatcher, and only once. At runtime this does nothing.
        if (IsInDesignMode() && !DispatcherHelper.HasDispatcher)
        {
            DispatcherHelper.InitializeUIDispatcher(
                WpfDispatcher.Create(
                    Application.Current.Dispatcher));
        }
    }

    /// <summary>
    /// Gets the UI dispatcher.
    /// </summary>
    /// <value>The UI dispatcher.</value>
    public static IDispatcher UIDispatcher =>
        IsInDesignMode() ?
            WpfDispatcher.Create(Application.Current.Dispatcher) :
            DispatcherHelper.UIDispatcher;

    /// <summary>
    /// Invokes the <see cref="Action" /> on UI dispatcher
    /// </summary>
    /// <param name="callback">The action to perform.</param>
    public static void InvokeUi(
        Action callback)
    {
        // Runs the callback directly when already on the UI thread instead of dispatching to
        // itself.
        if (UIDispatcher.CheckAccess())
        {
            callback();
        }
        else
        {
            UIDispatcher.Invoke(callback);
        }
    }

    /// <summary>
    /// Invokes the <see cref="Func{T}" /> on UI dispatcher
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <param name="callback">The function to perform.</param>
    /// <returns>
    /// The result of the function
    /// </returns>
    public static TResult InvokeUi<TResult>(
        Func<TResult> callback) =>
        UIDispatcher.CheckAccess() ? callback() : UIDispatcher.Invoke(callback);

    /// <summary>
    /// Gets the culture.
    /// </summary>
    /// <returns>CultureInfo.</returns>
    public static CultureInfo GetCulture() =>
        CommonHelper.GetCulture();

    /// <summary>
    /// Gets the cultures.
    /// </summary>
    /// <returns>CultureSetting.</returns>
    public static CultureSetting GetCultures() =>
        CommonHelper.GetCultures();

    /// <summary>
    /// Sets the culture.
    /// </summary>
    /// <param name="newCultureInfo">The new culture information.</param>
    /// <returns>CultureInfo.</returns>
    public static CultureInfo SetCulture(
        CultureInfo newCultureInfo)
    {
        // The shared culture is stored first because OverrideFrameworkLanguage reads it back
        // through GetCultures.
        var output = CommonHelper.SetCulture(newCultureInfo);

        OverrideFrameworkLanguage();

        return output;
    }

    /// <summary>
    /// Sets the cultures.
    /// </summary>
    /// <param name="newCulture">The new culture.</param>
    /// <returns>CultureSetting.</returns>
    public static CultureSetting SetCultures(
        CultureSetting newCulture)
    {
        var output = CommonHelper.SetCultures(newCulture);

        OverrideFrameworkLanguage();

        return output;
    }

    /// <summary>
    /// Overrides the language of all relevant WPF elements.
    /// </summary>
    private static void OverrideFrameworkLanguage()
    {
        // Only the first SetCulture or SetCultures call takes effect here. The culture captured
        // then stays in the default value and in the coercion for the rest of the process.
        if (_frameworkLanguageOverridden)
        {
            return;
        }

        var culture = GetCultures().Culture;
        FrameworkElement.LanguageProperty.OverrideMetadata(
            typeof(FrameworkElement),
            new FrameworkPropertyMetadata(
                XmlLanguage.GetLanguage(culture.IetfLanguageTag),
                null,
                (d, b) => CoerceCurrentXmlLang(d, b, culture)));
        _frameworkLanguageOverridden = true;
    }

    /// <summary>
    /// Coerces the language of any bindings to the matching culture identifier.
    /// </summary>
    /// <param name="d">Depending on where this is applied when overriding metadata.</param>
    /// <param name="baseValue">The value being coerced.</param>
    /// <param name="culture">The culture to use</param>
    /// <returns>
    /// The element language.
    /// </returns>
    private static object CoerceCurrentXmlLang(DependencyObject d, object baseValue, CultureInfo culture)
    {
        // An element keeps its language only when the tag equals the culture name, ignoring case.
        // For example, "en-us" against culture "en-US" is kept, while "de-DE" or a null value is
        // replaced by the culture's language.
        if (baseValue is XmlLanguage xmlLanguage &&
            xmlLanguage.IetfLanguageTag.Equals(culture.Name, StringComparison.InvariantCultureIgnoreCase))
        {
            return xmlLanguage;
        }

        return XmlLanguage.GetLanguage(culture.Name);
    }
}
