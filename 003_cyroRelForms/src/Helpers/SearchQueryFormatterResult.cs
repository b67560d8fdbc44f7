namespace cyroRel.Forms.Helpers
{

    public class SearchQueryFormatterResult
    {
        /// <summary> Display text max length </summary>
        public static int DisplayTextMaxLength => 40;

        /// <summary> Display text </summary>
        public string DisplayText { get; }

        /// <summary> Display text clipped to the max length </summary>
        public string DisplayTextClipped { get; }

        /// <summary> Tooltip text </summary>
        public string ToolTipTitle { get; }

        /// <summary> Tooltip details </summary>
        public string ToolTipDetails { get; }

        public SearchQueryFormatterResult(string displayText = null, string toolTipTitle = null, string toolTipDetails = null)
        {
            DisplayText = displayText;
            ToolTipTitle = toolTipTitle;
            ToolTipDetails = toolTipDetails;

            // l is null for null text, and the lifted comparison below is then false, so the
            // clipped text stays null.
            var l = displayText?.Length;
            var m = DisplayTextMaxLength;

            // Text longer than 40 characters keeps its first 40 plus " ...", 44 in all. Exactly 40
            // is kept whole.
            if (l > m)
            {
                DisplayTextClipped = displayText.Substring(0, DisplayTextMaxLength) + " ...";
            }
            else
            {
                DisplayTextClipped = displayText;
            }
        }

    }
}
