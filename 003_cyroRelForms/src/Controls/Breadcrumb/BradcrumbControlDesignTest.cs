/*
 * A WPF user control meant only for design time. Its constructor just loads its XAML, and because
 * the Obsolete attribute has its error flag set, any code that references the type fails to
 * compile.
 */
using cyroRel.Forms.Services;
using System;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Breadcrumb
{
    /// <summary>
    /// Interaction logic for BradcrumbControlDesignTest.xaml
    /// </summary>
    [Obsolete("Design-Time only control", true)]
    public partial class BradcrumbControlDesignTest : UserControl
    {
        public BradcrumbControlDesignTest()
        {
            InitializeComponent();
        }
    }
}
