/*
 * Turns a stored column width into an Infragistics FieldLength. With zeroIsInitialAuto set, 0
 * gives Auto; any other width is used in the given unit, so 120 becomes 120 pixels.
 */
using Infragistics.Windows.DataPresenter;

namespace cyroRel.Common.WPF
{
    public static class DataPresenterExtensions
    {
        public static FieldLength ToFieldLength(
            this int columnWidth,
            bool zeroIsInitialAuto = true,
            FieldLengthUnitType fieldLengthUnitType = FieldLengthUnitType.Pixel
            )
        {
            if (zeroIsInitialAuto && columnWidth == 0)
            {
                return FieldLength.Auto;
            }

            return new FieldLength(columnWidth, fieldLengthUnitType);
        }
    }
}
