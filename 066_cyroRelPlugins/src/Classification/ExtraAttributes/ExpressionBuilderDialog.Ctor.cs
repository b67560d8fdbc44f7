// The constructor of the expression builder dialog, which ConfigBooleanExpression/ConfigStringExpression call
// (neither ExpressionBuilderDialog.xaml.cs nor .2.xaml.cs declares one); as in 046's copy of the same dialog.
using System.Collections.Generic;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public partial class ExpressionBuilderDialog
    {
        public ExpressionBuilderDialog(string expressionText, ElementFormat elementFormat, IList<ExtraAttributeDefinition> attributes)
        {
            InitializeComponent();
            DataContext = this;
            ExpressionText = expressionText ?? string.Empty;
            // The tree is built on Loaded, so the caret and focus set at its end apply to a loaded text box.
            Loaded += (s, e) => { initBuilder(elementFormat, attributes); };
        }
    }
}
