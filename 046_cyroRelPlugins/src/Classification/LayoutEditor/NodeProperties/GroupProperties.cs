/*
 * Property-grid object for a group-box node. Title, IsOpen and Type can be edited in the grid,
 * while public fields hidden from it hold defaults and appearance. Setting Type also updates
 * BorderColor, and BorderThickness is derived from the type.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Infragistics.Controls.Charts;

namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties
{
    class GroupProperties : NodeProperties
    {
        public static String IsOpenKey = "IsOpen";
        public static String TitleKey = "Title";
        public static String TypeKey = "Type";

        // iguana-1216 edit group type

        [Browsable(false)]
        public bool AutoFill = false;

        [Browsable(false)]
        public Brush BorderColor = Brushes.Black;

        [Browsable(false)]
        public GroupTypes TypeDefault;

        /// <summary>
        /// Backing field for Type. It starts at the enum's zero value, and BorderColor stays black
        /// until the setter runs.
        /// </summary>
        private GroupTypes _grouptype;
        [Browsable(false)]
        public String TitleDefault = "";
        [Browsable(false)]
        public Boolean IsOpenDefault = true;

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
        /// Computed from the type with no setter: 0 for clear and 1 for any other type.
        /// </summary>
        public int BorderThickness
        {
            get
            {
                return _grouptype == GroupTypes.clear ? 0 : 1;
            }
        }

        [Category("Group properties")]
        [DisplayName("Type")]
        [Description("Group type")]
        [DefaultValue("")]
        public GroupTypes Type
        {
            get
            {
                return _grouptype;
            }
            set
            {
                // Clear gives a white border, and any other type a black one. Setting clear
                // therefore yields a white border of thickness 0.
                BorderColor = value == GroupTypes.clear ? Brushes.White : Brushes.Black;
                _grouptype = value;
            }
        }

        public GroupProperties(DiagramNode node)
            : base(node)
        {
        }
    }
}
