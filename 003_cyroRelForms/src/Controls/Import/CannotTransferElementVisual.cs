/*
 * Holds one row for an item that cannot be transferred: an optional message, an optional tooltip
 * and an optional breadcrumb, each raising change notifications through ViewModelBase so bound WPF
 * views update. Instances come only from the two static Create methods. Each Create also stores a
 * Json delegate that builds a JObject from the arguments it was given. MessageVisibility and
 * BreadcrumbVisibility are worked out from the backing fields, so the matching setters announce
 * them again whenever the value changes.
 */
using cyroRel.Common;
using cyroRel.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;

namespace cyroRel.Forms.Controls.Import
{
    public class CannotTransferElementVisual : ViewModelBase
    {
        private string _message;
        private string _messageToolTip;
        private BreadcrumbData _breadcrumb;

        /// <summary>
        /// The JSON is built only when the delegate is invoked. It closes over the Create
        /// arguments, so a later change to Message or Breadcrumb does not alter its output.
        /// </summary>
        public Func<JObject> Json { get; private set; }

        public static CannotTransferElementVisual Create(string message, string messageToolTip = null)
        {
            return new CannotTransferElementVisual
            {
                Message = message,
                MessageToolTip = messageToolTip,
                Json = () => ToJson(message)
            };
        }

        public static CannotTransferElementVisual Create(BreadcrumbData breadcrumb, string message = null, string messageToolTip = null)
        {
            return new CannotTransferElementVisual
            {
                Breadcrumb = breadcrumb,
                Message = message,
                MessageToolTip = messageToolTip,
                Json = () => ToJson(message, breadcrumb)
            };
        }

        /// <summary>
        /// Only keys with content are written: a null or empty message adds no "message" key. A
        /// non-null breadcrumb always adds a "breadcrumb" object, which stays empty if none of its
        /// Has flags is set. Example: message "x" and no breadcrumb give {"message":"x"}.
        /// </summary>
        private static JObject ToJson(string message = null, BreadcrumbData breadcrumb = null)
        {
            var result = new JObject();
            if (!string.IsNullOrEmpty(message))
            {
                result.Add("message", message);
            }
            if (breadcrumb != null)
            {
                var breadcrumbObject = new JObject();
                if (breadcrumb.HasBreadcrumb)
                {
                    breadcrumbObject.Add("text", breadcrumb.Text);
                }
                if (breadcrumb.HasItemUri)
                {
                    breadcrumbObject.Add("itemUri", breadcrumb.ItemUri);
                }
                if (breadcrumb.HasError)
                {
                    breadcrumbObject.Add("error", breadcrumb.Error);
                }
                result.Add("breadcrumb", breadcrumbObject);
            }
            return result;
        }

        /// <summary>
        /// Private, so every instance is made through Create and always has Json set.
        /// </summary>
        private CannotTransferElementVisual()
        {
        }

        public Visibility MessageVisibility => string.IsNullOrEmpty(_message) ? Visibility.Collapsed : Visibility.Visible;

        public string Message
        {
            get => _message;
            set
            {
                // MessageVisibility depends on _message, so when the message changes its
                // visibility must be announced as well or the view keeps the old state.
                if (SetProperty(ref _message, value))
                {
                    RaisePropertyChanged(nameof(MessageVisibility));
                }
            }
        }

        public string MessageToolTip
        {
            get => _messageToolTip;
            set => SetProperty(ref _messageToolTip, value);
        }

        public Visibility BreadcrumbVisibility => _breadcrumb == null ? Visibility.Collapsed : Visibility.Visible;
        public BreadcrumbData Breadcrumb
        {
            get => _breadcrumb;
            set
            {
                // A null breadcrumb makes BreadcrumbVisibility Collapsed, so the breadcrumb area
                // is hidden for message-only rows.
                if (SetProperty(ref _breadcrumb, value))
                {
                    RaisePropertyChanged(nameof(BreadcrumbVisibility));
                }
            }
        }
    }
}
