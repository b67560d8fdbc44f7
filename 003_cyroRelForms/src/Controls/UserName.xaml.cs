/*
 * Declares a user control with two bindable dependency properties, a display name and a numeric
 * user id, whose visual content is loaded from its XAML by InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls
{
    public partial class UserName : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is null and setting it runs no change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName", typeof(string), typeof(UserName));

        /// <summary>
        /// Without metadata the default is 0, and setting it triggers no callback.
        /// </summary>
        public static readonly DependencyProperty UserIdProperty = DependencyProperty.Register("UserId", typeof(int), typeof(UserName));

        [System.ComponentModel.Bindable(true)]
        public string DisplayName
        {
            get { return (string)GetValue(UserName.DisplayNameProperty); }
            set { SetValue(UserName.DisplayNameProperty, value); }
        }

        [System.ComponentModel.Bindable(true)]
        public int UserId
        {
            get { return (int)GetValue(UserName.UserIdProperty); }

            set { SetValue(UserName.UserIdProperty, value); }
        }

        public UserName()
        {
            InitializeComponent();
        }
    }
}
