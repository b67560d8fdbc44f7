namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    using System;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls; // Required.


    /// <summary>
    /// Interaction logic for <see cref="EmbeddedWeb"/>
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    public partial class EmbeddedWeb : UserControl
    {
        /// <summary>
        /// <seealso cref="URL"/> Dependency Property
        /// </summary>
        public static readonly DependencyProperty UrlProperty 
            = DependencyProperty.Register( "URL"
                                         , typeof(string)
                                         , typeof(EmbeddedWeb)
                                         , new PropertyMetadata(string.Empty, OnUrlPropertyChanged)
                                         , OnValidateUrlCallBack);


        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedWeb"/> class.
        /// </summary>
        public EmbeddedWeb() => InitializeComponent();


        /// <summary>
        /// Validates the value assigned to the <see cref="UrlProperty"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns> <code><para><strong>True</strong> (<inline lang="cs">true</inline><inline lang="vb">True</inline>)</para> when empty or properly parsed, otherwise <para><strong>False</strong> (<inline lang="cs">false</inline><inline lang="vb">False</inline>)</para></code></returns>
        private static bool OnValidateUrlCallBack(object value)
        {
            Uri result = null;
            // A null or empty value passes so the control can show a blank page; anything else
            // must parse as an absolute URI, so a relative address such as "page.html" is refused
            // before it is stored.
            return string.IsNullOrEmpty(Convert.ToString(value)) || Uri.TryCreate(Convert.ToString(value), UriKind.Absolute, out result);
        }

        /// <summary>
        /// Called when the property <see cref="UrlProperty"/> property has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnUrlPropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // The callback is registered for EmbeddedWeb only, but the sender is still
            // type-checked before its browser is used.
            if (sender is EmbeddedWeb that)
            {
                Uri result = null;
                string value = Convert.ToString(args.NewValue);
                // Without a template the named browser cannot be looked up, so the current value is
                // navigated to once the control has loaded.
                if (that.Template is { })
                {
                    // The browser is found by its name in the XAML, so renaming that element
                    // quietly turns off all navigation.
                    if (that.FindName("InternalBrowser") is WebBrowser internalBrowser)
                    {
                        // Validation has already refused non-empty values that are not absolute,
                        // so only two cases reach this point.
                        if (!string.IsNullOrEmpty(value) && Uri.TryCreate(value, UriKind.Absolute, out result))
                        {
                            internalBrowser.Navigate(result);
                        }
                        else if (string.IsNullOrEmpty(value))
                        {
                            // An empty stream gives a blank page, so clearing the address also
                            // removes the previous page from view.
                            internalBrowser.NavigateToStream(new MemoryStream(Encoding.ASCII.GetBytes(string.Empty)));
                        }
                    }
                }
                else
                {
                    that.Loaded -= that.OnLoadedNavigate;
                    that.Loaded += that.OnLoadedNavigate;
                }
            }
        }

        /// <summary>
        /// Navigates to the current <see cref="URL"/> once the control has loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoadedNavigate(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoadedNavigate;
            OnUrlPropertyChanged(this, new DependencyPropertyChangedEventArgs(UrlProperty, null, URL));
        }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string URL
        {
            // Convert.ToString turns a null value into an empty string, so the getter does not
            // return null.
            get => Convert.ToString(GetValue(UrlProperty));
            set => SetValue(UrlProperty, value);
        }
    }
}
