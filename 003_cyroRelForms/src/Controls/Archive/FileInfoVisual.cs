/*
 * Bindable row for a file or nested attachment, holding an untyped reference, a name, an icon and
 * a nesting depth. Both public constructors go through the private one; the first makes a
 * top-level item at depth 0 with no parent. Depth is clamped at zero and announces the indent and
 * IsAttachment values derived from it. The check, enabled and processing flags notify bindings
 * only when their value changes.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Imaging;
using Prism.Mvvm;

namespace cyroRel.Forms.Controls.Archive
{
    [DebuggerDisplay("{Name} {Depth} {Parent} [IsChecked={IsChecked}, IsEnabled={IsEnabled}]")]
    public class FileInfoVisual : BindableBase
    {
        public FileInfoVisual(object @ref, string name, BitmapSource icon) : this(@ref, name, icon, 0, null)
        {
        }

        public FileInfoVisual(int depth, FileInfoVisual parent, object @ref, string name, BitmapSource icon) : this(@ref, name, icon, depth, parent)
        {
        }

        /// <summary>
        /// Depth is assigned through its setter, so a negative depth passed in is clamped;
        /// IsChecked and IsEnabled start true.
        /// </summary>
        private FileInfoVisual(object @ref, string name, BitmapSource icon, int depth, FileInfoVisual parent)
        {
            Ref = @ref;
            Name = name;
            Icon = icon;
            Depth = depth;
            Parent = parent;
            IsChecked = true;
            IsEnabled = true;
        }

        public object Ref { get; }

        public string Name { get; }

        public BitmapSource Icon { get; }

        public FileInfoVisual Parent { get; set; }

        /// <summary>
        /// Not set by any constructor, so it stays null until a caller assigns it.
        /// </summary>
        public string Path { get; set; }

        public bool IsAttachment => Depth > 0;

        private int _depth;

        /// <summary>
        /// 0=>Conversion file;  1=>Attachment 1; 2- => Attachment 1 -> Subattachment 1 -> ...
        /// </summary>
        public int Depth
        {
            get => _depth;
            set
            {
                // Negative values become 0, e.g. -2 stores 0; the derived notices are raised only
                // when the stored value actually changed.
                if (SetProperty(ref _depth, Math.Max(0, value)))
                {
                    RaisePropertyChanged(nameof(AttachmentIndent));
                    RaisePropertyChanged(nameof(IsAttachment));
                }
            }
        }

        /// <summary>
        /// Indents 18 pixels per level, e.g. depth 2 gives a left margin of 36.
        /// </summary>
        public Thickness AttachmentIndent => new Thickness
            { Left = 18 * Depth };

        private bool _isChecked = true;

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        private bool _isProcessing;

        public bool IsProcessing
        {
            get => _isProcessing;
            set => SetProperty(ref _isProcessing, value);
        }
    }
}
