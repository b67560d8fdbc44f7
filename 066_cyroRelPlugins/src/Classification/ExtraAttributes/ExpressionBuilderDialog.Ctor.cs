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
