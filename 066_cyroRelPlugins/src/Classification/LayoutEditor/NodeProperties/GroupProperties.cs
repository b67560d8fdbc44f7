/*
 * Extends the shared node properties with a group's title, open state and type, and derives border
 * color and thickness from the type. The static keys name these settings, and the Default fields
 * hold their starting values next to the live ones.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using Infragistics.Controls.Charts;

    internal class GroupProperties : NodeProperties
    {
        public static string IsOpenKey = "IsOpen";
        public static string TitleKey = "Title";
        public static string TypeKey = "Type";
        private GroupTypes _grouptype;

        #region DefaultValues

        [Browsable(false)]
        public bool AutoFill;

        [Browsable(false)]
        public GroupTypes TypeDefault;

        #endregion

        /// <summary>
        /// The node is passed to the base, which keeps it for Node, Location and Size.
        /// </summary>
        public GroupProperties(DiagramNode node)
            : base(node)
        {
        }

        [Category("Group properties")]
        [DisplayName("Title")]
        [Description("Title of the group.")]
        [DefaultValue("")]
        public string Title { get; set; }

        [Category("Group properties")]
        [DisplayName("IsOpen")]
        [Description("Group should be open or closed as default.")]
        [DefaultValue("true")]
        public bool IsOpen { get; set; }

        /// <summary>
        /// A clear group draws no border (0), and every other type gets 1.
        /// </summary>
        public int BorderThickness => _grouptype == GroupTypes.clear ? 0 : 1;

        [Category("Group properties")]
        [DisplayName("Type")]
        [Description("Group type")]
        [DefaultValue("")]
        public GroupTypes Type
        {
            get => _grouptype;
            set
            {
                // Border color is set before the type is stored: white for clear, black otherwise,
                // so each reassignment re-derives it.
                BorderColor = value == GroupTypes.clear ? Brushes.White : Brushes.Black;
                _grouptype = value;
            }
        }

        [Browsable(false)]
        public Brush BorderColor = Brushes.Black;

        [Browsable(false)]
        public string TitleDefault = string.Empty;

        [Browsable(false)]
        public bool IsOpenDefault = true;
    }
}
