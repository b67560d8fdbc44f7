/*
 * Saves and restores the positions of two grid splitters as percentage strings, and connects the
 * view to an ElementViewModel. OnSaveCustomSetting measures the actual sizes of LeftCol/RightCol
 * and TopCol/BotCol. It turns the right and bottom shares into percentages with toPercent and
 * packs them into a SplitterSettings JSON string. OnApplyCustomSetting reads such a string back
 * and parses each percentage with SplitterSettings.FromString. fixSplitter then redistributes the
 * current combined size of each pair. The view model is told once when the view unloads.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Configuration;
using cyroRel.Forms.ViewModel;
using Serilog;

namespace cyroRel.Forms.View
{
    /// <summary>
    /// Interaction logic for ElementView.xaml
    /// </summary>
    public partial class ElementView
    {
        /// <summary>
        /// Shared by all instances and used for parse warnings and splitter errors.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<ElementView>();

        public ElementView(MainViewModel mainViewModel, SharedRibbon.ISharedRibbon sharedRibbon, Controls.Classification.ISaveClassificationHelper saveClassificationHelper)
        {
            InitializeComponent();
            DataContext = new ElementViewModel(mainViewModel, sharedRibbon, saveClassificationHelper);
            // Removing before adding keeps the handler subscribed at most once.
            Unloaded -= ElementView_Unloaded;
            Unloaded += ElementView_Unloaded;
        }

        /// <summary>
        /// Null when DataContext holds something other than an ElementViewModel.
        /// </summary>
        public ElementViewModel Context => DataContext as ElementViewModel;

        private void ElementView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching first means a later Unloaded event on this instance does not notify the
            // view model again.
            Unloaded -= ElementView_Unloaded;
            Context?.Unloaded();
        }

        public string OnSaveCustomSetting()
        {
            var left = LeftCol?.ActualWidth;
            var right = RightCol?.ActualWidth;

            var top = TopCol?.ActualHeight;
            var bottom = BotCol?.ActualHeight;

            // ElementDetails is the right column's share of the width and DocList is the bottom's
            // share of the height. The setters store them as strings such as "75.00%".
            SplitterSettings setting = new SplitterSettings
            {
                ElementDetails = toPercent(right, left),
                DocList = toPercent(bottom, top)
            };

            // Null is returned when either share is NaN or outside 0..100, when the right share is
            // exactly 0.00%, or when the bottom share is exactly 100.00%.
            return setting.IsValid ? setting.PackCustomSettingJson() : null;
        }

        /// <summary>
        /// Returns relevantPart as a percentage of both parts: relevant 300 and other 100 give 300
        /// / 400 * 100 = 75. A null or negative part, or a zero total, yields NaN instead of
        /// dividing.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2737:\"catch\" clauses should do more than rethrow", Justification = "Value will be used.")]
        private static double toPercent(double? relevantPart, double? otherPart)
        {
            try
            {
                return (relevantPart != null && otherPart != null &&
                    relevantPart.Value >= 0 && otherPart.Value >= 0 && relevantPart.Value + otherPart.Value > 0)
                    ? (relevantPart.Value / (relevantPart.Value + otherPart.Value) * 100)
                    : double.NaN;
            }
            catch (Exception exc)
            {
                _log.Error(exc, "Error calculating part={RelevantPart} total={OtherPart}", relevantPart, otherPart);
                return double.NaN;
            }
        }

        public void OnApplyCustomSetting(string customSetting)
        {
            // Null or empty input leaves the current layout unchanged.
            if (string.IsNullOrEmpty(customSetting)) { return; }

            var setting = customSetting.ExtractCustomSettingJson<SplitterSettings>(_log);
            if (!setting.IsValid) { return; }

            // The right column receives the stored share and the left column the rest of the
            // combined width. The rows follow the same pattern with the bottom row.
            var left = SplitterSettings.FromString(setting?.ElementDetailsString, _log);
            fixSplitter(
                RightCol.Width,
                LeftCol.Width,
                left,
                a => { RightCol.Width = a; },
                a => { LeftCol.Width = a; });

            var top = SplitterSettings.FromString(setting?.DocListString, _log);
            fixSplitter(
                BotCol.Height,
                TopCol.Height,
                top,
                a => { BotCol.Height = a; },
                a => { TopCol.Height = a; });
        }

        /// <summary>
        /// Splits the combined size of two grid lengths by value percent while keeping the total.
        /// For example, relevant 3*, other 1* and value 25 give sum 4, so relevant becomes 1* and
        /// other 3*. A NaN value changes nothing.
        /// </summary>
        private static void fixSplitter(GridLength relevant, GridLength other, double value, Action<GridLength> newRelevant, Action<GridLength> newOther)
        {
            if (double.IsNaN(value)) { return; }

            // The two values are added together, so both lengths must use the same unit.
            if (relevant.GridUnitType != other.GridUnitType)
            {
                _log.Error("Cannot adjust grid splitter: Mixed grid unit types! relevant={Relevant}, other={Other}", relevant, other);
                return;
            }
            // Only Pixel and Star are redistributed. Any other unit is logged and left as it is.
            if (relevant.GridUnitType != GridUnitType.Pixel && relevant.GridUnitType != GridUnitType.Star)
            {
                _log.Error("Cannot adjust grid splitter: Invalid grid unit types! relevant={Relevant}, other={Other}", relevant, other);
                return;
            }

            // Clamping to 0..100 keeps both new lengths non-negative.
            value = Math.Max(Math.Min(value, 100), 0);
            var sum = relevant.Value + other.Value;
            var valueRelevant = sum * value / 100;
            var valueOther = sum - valueRelevant;

            if (newRelevant != null)
            {
                newRelevant(new GridLength(valueRelevant, relevant.GridUnitType));
            }

            if (newOther != null)
            {
                newOther(new GridLength(valueOther, relevant.GridUnitType));
            }
        }

        /// <summary>
        /// Serialized as JSON with optional string members. EmitDefaultValue=false omits a null
        /// string, which is what ToString produces for NaN.
        /// </summary>
        [DataContract]
        class SplitterSettings
        {
            [DataMember(Name = "elementDetails", IsRequired = false, EmitDefaultValue = false, Order = 1)]
            public string ElementDetailsString { get; set; }

            /// <summary>
            /// The getter is private and parses without logging, so inside this class only IsValid
            /// reads the number back.
            /// </summary>
            public double ElementDetails
            {
                private get { return FromString(ElementDetailsString); }
                set { ElementDetailsString = ToString(value); }
            }

            [DataMember(Name = "docList", IsRequired = false, EmitDefaultValue = false, Order = 2)]
            public string DocListString { get; set; }

            public double DocList
            {
                private get { return FromString(DocListString); }
                set { DocListString = ToString(value); }
            }

            public bool IsValid
            {
                get
                {
                    // Comparing against ToString(0) and ToString(100) rejects exactly 0.00% and
                    // 100.00%, while nearby values such as 0.01% still pass.
                    return IsValidPercent(ElementDetails) && ElementDetailsString != ToString(0) &&
                        IsValidPercent(DocList) && DocListString != ToString(100);
                }
            }

            public static bool IsValidPercent(double value)
            {
                return double.IsNaN(value) == false && value >= 0 && value <= 100;
            }

            public static string ToString(double value)
            {
                // Two decimals in invariant culture, so 75 becomes "75.00%".
                return double.IsNaN(value) == false ? (value.ToString("N2", CultureInfo.InvariantCulture) + "%") : null;
            }

            public static double FromString(string value, ILogger log = null)
            {
                // A null value and values without the trailing percent sign are rejected.
                if (value == null || value.EndsWith("%") == false)
                {
                    log?.Warning("Cannot adjust grid splitter: Invalid value {Value}", value);
                    return double.NaN;
                }

                // The text before the percent sign is parsed in invariant culture, so "75.00%"
                // yields 75. A parse failure returns NaN.
                if (double.TryParse(value.Substring(0, value.Length - 1),
                    NumberStyles.Any, CultureInfo.InvariantCulture, out var result) == false)
                {
                    log?.Warning("Cannot adjust grid splitter: Invalid value {Value}", value);
                    return double.NaN;
                }

                return result;
            }
        }
    }
}
