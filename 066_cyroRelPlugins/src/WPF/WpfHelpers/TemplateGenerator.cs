using System;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.WpfHelpers
{
    /// <summary>
    /// A DataTemplate whose visual tree is built by a factory delegate: each instantiation of the template calls the
    /// delegate once and shows what it returns.
    /// </summary>
    public static class TemplateGenerator
    {
        private sealed class FactoryHost : ContentControl
        {
            internal static readonly DependencyProperty FactoryProperty = DependencyProperty.Register(
                "Factory", typeof(Func<object>), typeof(FactoryHost), new PropertyMetadata(null, OnFactoryChanged));

            private static void OnFactoryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
                => ((FactoryHost)d).Content = ((Func<object>)e.NewValue)?.Invoke();
        }

        public static DataTemplate CreateDataTemplate(Func<object> factory)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            var host = new FrameworkElementFactory(typeof(FactoryHost));
            host.SetValue(FactoryHost.FactoryProperty, factory);
            return new DataTemplate(typeof(DependencyObject)) { VisualTree = host };
        }
    }
}
