using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;


namespace Infragistics.Documents.Excel
{
	#region WpfTextMetricsProvider Class

	/// <summary>
	/// Measures cell text with WPF text formatting for one workbook. It scales results by the
	/// workbook's screen DPI relative to 96.
	/// </summary>
	internal class WpfTextMetricsProvider : TextMetricsProviderBase
	{
		#region Private Members

		/// <summary>
		/// Run properties are cached per format and never cleared. The font scale factor and DPI
		/// are fixed for the instance, so a provider is tied to one scale and one DPI.
		/// </summary>
		private Dictionary<WorksheetCellFormatData, Infragistics.Controls.IGTextRunProperties> _cachedRunProps;
		private readonly double DpiX;
		private readonly double DpiY;
		private readonly bool _isDisplayProvider;

		private readonly System.Windows.Media.TextFormatting.TextFormatter Formatter;

		// Factor applied to the font height of each format before measuring.
		private readonly double _fontScaleFactor = 1;

		#endregion //Private Members

		#region Constructor

		internal WpfTextMetricsProvider(Workbook workbook, bool isForDisplay, System.Windows.Media.TextFormatting.TextFormatter formatter, double fontScaleFactor = 1)
			: base(workbook)
		{
			this.Formatter = formatter;
			this._isDisplayProvider = isForDisplay;
			this._cachedRunProps = new Dictionary<WorksheetCellFormatData, Controls.IGTextRunProperties>();

			this._fontScaleFactor = fontScaleFactor;

			// Stores DPI as a factor of 96; for example, 144 DPI gives 1.5. Measurements in
			// device-independent units are multiplied by these factors.
			this.DpiX = Workbook.GetScreenDpi(workbook, false) / 96.0;
			this.DpiY = Workbook.GetScreenDpi(workbook, true) / 96.0;
		}

		#endregion //Constructor

		#region Base class overrides

		public override double GetDefaultRowHeight(WorksheetCellFormatData format)
		{

			Controls.IGTextRunProperties runProperties = this.GetTextRunProperties(format);

            // LineSpacing is in ems, so multiplying by the em size gives logical pixels. For
            // example, 1.15 × 14.67 is about 16.9.
            double pixelsWithoutPadding = runProperties.Typeface.FontFamily.LineSpacing * runProperties.FontRenderingEmSize;

			// Necesitamos multplicar los pixeles sin padding por pixelsPerDip
			double heightInPixelsWithoutPadding = pixelsWithoutPadding * this.DpiY;

			return heightInPixelsWithoutPadding;
		}

		/// <summary>
		/// Returns a boolean indicating whether the dpi stored in the context is for the screen or for the printer
		/// </summary>
		public override bool IsDisplayProvider
		{
			get { return this._isDisplayProvider; }
		}

		/// <summary>
		/// Returns the size of the passed in string when rendered with the specified format.
		/// </summary>
		/// <param name="format">The format to use.</param>
		/// <param name="text">The text to measure.</param>
		/// <param name="proposedSize">An optional size to use to layout text.</param>
		/// <param name="scaleForDpi">Whether the metric should be scaled for DPI or not.</param>
		/// <param name="forceSingleLine">Whether the text shoud be measured as being written on a single line, or multiline.</param>
		/// <returns></returns>
		public override System.Windows.Size MeasureText(WorksheetCellFormatData format, string text, System.Windows.Size? proposedSize = null, bool scaleForDpi = true, bool forceSingleLine = false)
		{
            Controls.IGTextRunProperties runProperties = this.GetTextRunProperties(format);
            // The text must not be null, because its Length is read here.
            Controls.StringTextSource textSource = new Controls.StringTextSource(text, 0, text.Length, runProperties);

			// Determine if we need to wrap the text before we do our single-line-string measuring
			TextWrapping proposedTextWrapping = TextWrapping.NoWrap;
			// Text wraps only when a proposed size is given and the format wraps. Otherwise it is
			// measured as one line whatever the width.
			if (proposedSize != null && format.ComputedWrapText)
				proposedTextWrapping = TextWrapping.Wrap;

            Controls.IGTextParagraphProperties paragraphProperties = new Controls.IGTextParagraphProperties(FlowDirection.LeftToRight, runProperties, proposedTextWrapping, Controls.IGTextAlignment.Left);

			// A missing width, or one at or above int.MaxValue, is passed on as 0.
			double proposedWidth =
				proposedSize != null && proposedSize.Value.Width < int.MaxValue ? proposedSize.Value.Width : 0;

			Controls.MultilineFormattedText formattedText = new Controls.MultilineFormattedText(
				textSource, 
				runProperties, 
				paragraphProperties, 
				proposedWidth, 
				textSource.Length, 
				this.Formatter);

			double widthInPixels = formattedText.WidthIncludingTrailingWhitespace;
			double heightInPixels = formattedText.Height;

			// The underline allowance is added after the DPI multiply because GetUnderlineHeight
			// already includes DpiY. Adding it earlier would scale it twice.
			Size size = new Size(widthInPixels * this.DpiX, heightInPixels * this.DpiY);

			if (TextMetricsProviderBase.ShouldAddUnderlineHeight(format.FontUnderlineStyleResolved))
			{
				size.Height += this.GetUnderlineHeight(runProperties, this.DpiY);
			}

			if (scaleForDpi)
			{
				this.ScaleForDpi(ref size);
			}

			return size;
		}

		/// <summary>
		/// Returns the amount the bounds should be extended to account for underline decorations.
		/// </summary>
		/// <param name="format">The format to measure the underline height for.</param>
		/// <returns>The distance the bounds should be adjusted in pixels.</returns>
		public override double GetUnderlineHeight(WorksheetCellFormatData format)
		{
			Controls.IGTextRunProperties runProps = this.GetTextRunProperties(format);

			return GetUnderlineHeight(runProps, this.DpiY);
		}

		internal static double GetUnderlineHeight(Controls.IGTextRunProperties props, double dpiYFactor)
		{
			// Takes the underline thickness in logical pixels, at least 1, scales it by DPI,
			// rounds it, and reserves three times that. For example, 0.05 × 20 = 1, × 1.5 = 1.5,
			// rounds to 2, giving 6.
			return MathUtilities.MidpointRoundingAwayFromZero(Math.Max(1, props.Typeface.UnderlineThickness * props.FontRenderingEmSize) * dpiYFactor) * 3;
		}

		#endregion

		#region Private Methods

		private Controls.IGTextRunProperties GetTextRunProperties(WorksheetCellFormatData format)
		{
            Controls.IGTextRunProperties props;
			if (!this._cachedRunProps.TryGetValue(format, out props))
			{
				// scale relevant fonts during the fit pass
				int fontHeight = this._fontScaleFactor == 1
					? format.FontHeightResolved
					: (int)MathUtilities.MidpointRoundingAwayFromZero(format.FontHeightResolved * this._fontScaleFactor);

				// The foreground is null and the underline thickness comes from the font, because
				// these properties are used only for measuring.
				this._cachedRunProps[format] = props = WpfTextUtilities.CreateTextRunProperties(format.FontNameResolved,
					fontHeight,
					format.FontItalicResolved == ExcelDefaultableBoolean.True,
					format.FontBoldResolved == ExcelDefaultableBoolean.True,
					format.FontStrikeoutResolved == ExcelDefaultableBoolean.True,
					format.FontSuperscriptSubscriptStyleResolved,
					null,
					format.FontUnderlineStyleResolved,
					null,
					false);
			}

			return props;
		}
		#endregion //Private Methods
	}

	#endregion //WpfTextMetricsProvider Class

	#region WpfTextUtilities Class

	/// <summary>
	/// Text-related helper methods
	/// </summary>
	internal static class WpfTextUtilities
	{
		#region Private Members

		/// <summary>
		/// Has no brush and is frozen. Because it is a shared static, freezing makes it immutable
		/// and usable from any thread.
		/// </summary>
		internal static readonly Pen AccountingPen = CreateAccountingPen();

		/// <summary>
		/// This is a process-wide switch. When false, super/subscript is drawn with a translate
		/// effect rather than baseline alignment.
		/// </summary>
		internal static bool UseBaselineAlignmentForSuperSubscript = false;

		#endregion //Private Members

		#region Methods

		#region CreateAccountingPen

		private static Pen CreateAccountingPen()
		{
			Pen pen = new Pen();
			pen.Freeze();
			return pen;
		}

		#endregion //CreateAccountingPen

		#region CreateSuperSubscriptEffects

		internal static System.Windows.Media.TextEffectCollection CreateSuperSubscriptEffects(System.Windows.Media.Typeface typeface, ref double emSize, FontSuperscriptSubscriptStyle superSubStyle, out double adjustment)
		{
			System.Windows.Media.TextEffectCollection effects;

			if (superSubStyle != FontSuperscriptSubscriptStyle.None)
			{
				// The factor 0.66 matches SubscriptSuperscriptFontFactor. The caller's em size is
				// shrunk through ref.
				emSize = emSize * 0.66;
				effects = new System.Windows.Media.TextEffectCollection(1);

				// Subscript moves down (positive) and superscript moves up (negative), both based
				// on the already-shrunk em size. For example, with XHeight 0.5 and em 6.6,
				// subscript is 1.98 and superscript is -5.94.
				double offset = (superSubStyle == FontSuperscriptSubscriptStyle.Subscript)
						? typeface.XHeight * emSize * 0.6
						: typeface.XHeight * 1.8 * -emSize;

				offset = Controls.IGFormattedTextUtilities.GetHeight(offset, typeface.FontFamily.Baseline);

				System.Windows.Media.TranslateTransform translate = new System.Windows.Media.TranslateTransform(0, offset);
				// PositionCount of int.MaxValue makes the effect cover the whole run.
				System.Windows.Media.TextEffect translateEffect = new System.Windows.Media.TextEffect { Transform = translate, PositionStart = 0, PositionCount = int.MaxValue };

				effects.Add(translateEffect);

				// The offset is returned so callers can move the strikethrough along with the
				// shifted glyphs.
				adjustment = offset;
			}
			else
			{
				adjustment = 0;
				effects = null;
			}

			return effects;
		}

		#endregion //CreateSuperSubscriptEffects

		#region CreateEditTextDecorations

		internal static TextDecorationCollection CreateEditTextDecorations(bool strikeThrough, FontUnderlineStyle underlineStyle)
		{
			TextDecorationCollection collection = null;

			// Only Default skips underlines here. Any style not in the switch leaves an empty
			// collection, which the strikethrough branch then treats as none.
			if (underlineStyle != FontUnderlineStyle.Default)
			{
				collection = new TextDecorationCollection();
				switch (underlineStyle)
				{
					case FontUnderlineStyle.Double:
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, null, 0, TextDecorationUnit.FontRecommended, TextDecorationUnit.FontRecommended));
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, null, 2.0d, TextDecorationUnit.FontRecommended, TextDecorationUnit.FontRecommended));
						break;
					case FontUnderlineStyle.DoubleAccounting:
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, AccountingPen, 0, TextDecorationUnit.FontRecommended, TextDecorationUnit.FontRecommended));
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, AccountingPen, 2.0d, TextDecorationUnit.FontRecommended, TextDecorationUnit.FontRecommended));
						break;
					case FontUnderlineStyle.Single:
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, null, 0, TextDecorationUnit.FontRecommended, TextDecorationUnit.FontRecommended));
						break;
					case FontUnderlineStyle.SingleAccounting:
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, AccountingPen, 0, TextDecorationUnit.FontRecommended, TextDecorationUnit.FontRecommended));
						break;
				}
			}

			if (strikeThrough)
			{
				// An empty or missing collection is replaced by the shared built-in Strikethrough
				// rather than being added to.
				if (collection == null || collection.Count == 0)
				{
					collection = TextDecorations.Strikethrough;
				}
				else
				{
					collection.Add(new TextDecoration { Location = TextDecorationLocation.Strikethrough });
				}
			}

			if (collection != null)
				collection.Freeze();

			return collection;
		}

		#endregion //CreateEditTextDecorations

		#region CreateTextDecorations

		/// <summary>
		/// Creates a set of TextDecorations based on underline and strike through settings.
		/// </summary>
		/// <param name="strikeThrough">Whether the text should be strike through</param>
		/// <param name="underlineStyle">The <see cref="FontUnderlineStyle"/></param>
		/// <param name="foreground">The <see cref="Brush"/> used to draw the text</param>
		/// <param name="underlineThicknessInPixels">The thickness to use for the underline when drawing</param>
		/// <param name="useDoubleLineOffset">Indicates whether a larger offset should be applied to lines when there are multiple</param>
		/// <param name="superSubAdjustment">The offset applied to the strike through for superscript or subscript text</param>
		internal static TextDecorationCollection CreateTextDecorations(bool strikeThrough, FontUnderlineStyle underlineStyle, Brush foreground, double underlineThicknessInPixels, bool useDoubleLineOffset, double superSubAdjustment = 0)
		{
			TextDecorationCollection collection = null;

			if (underlineStyle != FontUnderlineStyle.None)
			{
				collection = new TextDecorationCollection();

				// Thickness is rounded to whole pixels so the second line's offset (2 × thickness)
				// is also whole. For example, 1.4 becomes 1 and the second line sits at 2.
				underlineThicknessInPixels = MathUtilities.MidpointRoundingAwayFromZero(underlineThicknessInPixels);

				switch (underlineStyle)
				{
					case FontUnderlineStyle.Double:
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, new Pen(foreground, underlineThicknessInPixels), 0.0d, TextDecorationUnit.Pixel, TextDecorationUnit.Pixel));
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, new Pen(foreground, underlineThicknessInPixels), 2.0d * underlineThicknessInPixels, TextDecorationUnit.Pixel, TextDecorationUnit.Pixel));
						break;
					case FontUnderlineStyle.DoubleAccounting:
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, new Pen(null, underlineThicknessInPixels), 0.0d, TextDecorationUnit.Pixel, TextDecorationUnit.Pixel));
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, new Pen(null, underlineThicknessInPixels), 2.0d * underlineThicknessInPixels, TextDecorationUnit.Pixel, TextDecorationUnit.Pixel));
						break;
					case FontUnderlineStyle.Single:
						// The ternary gives an offset of 0 when useDoubleLineOffset is true, and
						// one thickness otherwise.
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, new Pen(foreground, underlineThicknessInPixels), useDoubleLineOffset ? 0.0d : 1.0d * underlineThicknessInPixels, TextDecorationUnit.Pixel, TextDecorationUnit.Pixel));
						break;
					case FontUnderlineStyle.SingleAccounting:
						collection.Add(new TextDecoration(TextDecorationLocation.Underline, new Pen(null, underlineThicknessInPixels), useDoubleLineOffset ? 0.0d : 1.0d * underlineThicknessInPixels, TextDecorationUnit.Pixel, TextDecorationUnit.Pixel));
						break;
				}
			}

			// We apply an adjustment to the strike through.
			if (strikeThrough)
			{
				if (superSubAdjustment != 0)
				{
					if (collection == null)
						collection = new TextDecorationCollection(1);

					// The strikethrough is shifted in pixels by the super/subscript offset, while
					// its thickness stays font-recommended.
					collection.Add(new TextDecoration(TextDecorationLocation.Strikethrough, null, superSubAdjustment, TextDecorationUnit.Pixel, TextDecorationUnit.FontRecommended));
				}
				else
				{
					if (collection == null)
					{
						collection = TextDecorations.Strikethrough;
					}
					else
					{
						collection.Add(new TextDecoration { Location = TextDecorationLocation.Strikethrough });
					}
				}
			}

			if (collection != null)
				collection.Freeze();

			return collection;
		}

		#endregion CreateTextDecorations

		#region CreateTextRunProperties

		/// <summary>
		/// Returns the character run properties to use for text with the specified font settings.
		/// </summary>
		/// <param name="fontName">Font name</param>
		/// <param name="fontHeightInTwips">Font height in twips</param>
		/// <param name="italic">Italic flag</param>
		/// <param name="bold">Bold flag</param>
		/// <param name="strikeThrough">Strike through flag</param>
		/// <param name="superSubStyle">Super/sub styles</param>
		/// <param name="foreground">Brush or null</param>
		/// <param name="underlineStyle">Underline style</param>
		/// <param name="underlineThickness">Underline thickness, or null to use the thickness of the font</param>
		/// <param name="useDoubleLineOffset">True if a larger offset should be applied to lines when there are multiple</param>
		internal static Controls.IGTextRunProperties CreateTextRunProperties(string fontName, int fontHeightInTwips, bool italic, bool bold, bool strikeThrough, FontSuperscriptSubscriptStyle superSubStyle, Brush foreground, FontUnderlineStyle underlineStyle, double? underlineThickness, bool useDoubleLineOffset)
		{
			// convert the height in twips to logical pixels
			double height = fontHeightInTwips / WpfTextUtilities.TwipsPerLogicalPixel;

			// The underline thickness below is taken from the unshrunk height. The super/subscript
			// step that follows shrinks height through ref, so this order keeps underlines at
			// full-size thickness.
			Typeface typeface = new Typeface(GetFontFamily(fontName), italic ? FontStyles.Italic : FontStyles.Normal, bold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);

			// Initialize the underline thickness from the font itself. 
			if (null == underlineThickness)
				underlineThickness = typeface.UnderlineThickness * height;

			// populate the effects and alignment based on the super/sub
			BaselineAlignment alignment = BaselineAlignment.Baseline;
			TextEffectCollection effects = null;
			double superSubAdjustment = 0;

			if (superSubStyle != FontSuperscriptSubscriptStyle.None)
			{
				if (UseBaselineAlignmentForSuperSubscript)
					alignment = WpfTextUtilities.GetBaselineAlignment(superSubStyle, ref height);
				else
					effects = WpfTextUtilities.CreateSuperSubscriptEffects(typeface, ref height, superSubStyle, out superSubAdjustment);
			}

			// create the text decorations
			TextDecorationCollection decorations = WpfTextUtilities.CreateTextDecorations(
				strikeThrough,
				underlineStyle,
				foreground,
				underlineThickness.Value,
				useDoubleLineOffset,
				superSubAdjustment);

			// The culture is the calling thread's CurrentCulture at the moment of creation.
			return new Controls.IGTextRunProperties(typeface, height, foreground, System.Globalization.CultureInfo.CurrentCulture, null, alignment, decorations, effects);
		}

		internal static BaselineAlignment GetBaselineAlignment(FontSuperscriptSubscriptStyle style, ref double emSize)
		{
			switch (style)
			{
				case FontSuperscriptSubscriptStyle.Superscript:
					emSize = emSize * 0.66;
					return BaselineAlignment.Superscript;
				case FontSuperscriptSubscriptStyle.Subscript:
					emSize = emSize * 0.66;
					return BaselineAlignment.Subscript;
			}

			return BaselineAlignment.Baseline;
		}

		#endregion //CreateTextRunProperties

		#region GetFontFamily

		internal static FontFamily GetFontFamily(string fontName)
		{
			return new FontFamily(fontName);
		}

		#endregion //GetFontFamily

		#endregion //Methods

		#region Constants

		/// <summary>
		/// Converts twips to logical pixels at 15 per pixel; for example, 240 twips gives 16.
		/// </summary>
		internal const double TwipsPerLogicalPixel = 15.0;

		internal const double SubscriptSuperscriptFontFactor = 0.66;
		#endregion //Constants
	}

	#endregion WpfTextUtilities Class
}
