/*
 * A single geographic-point input for a search form. It emits a criterion only when a point has
 * been parsed; otherwise it returns an empty list. Prefill picks the first saved parameter that
 * matches this field's common name, value type and operator. It accepts only a GeoPointValue,
 * which it writes back as invariant coordinate text. Validation tells three cases apart: a valid
 * point, no input, and input that could not be read as a point.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.Common.Search.Geo;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using cyroRel.Common.WPF;

namespace cyroRel.Forms.Controls.Display
{
    public class DisplayGeoAreaPointValueViewModel : DisplayGeoValueViewModel
    {
        private static readonly ILogger _log = Log.ForContext<DisplayGeoAreaPointValueViewModel>();
        public DisplayGeoAreaPointValueViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType, Nornenia.Unify.Common.Search.ValueType valType) :
            base(attribute, fieldName, fieldCommonName, op, dsType, valType, _log)
        {
        }

        /// <summary>
        /// With no parsed point there is no criterion. Once a point exists, the base class turns it
        /// into the search parameter list.
        /// </summary>
        public override List<SearchParam> ExtractAttributes()
        {
            if (Point == null)
            {
                return new List<SearchParam>();
            }
            else
            {
                return GetSearchParam(Point);
            }
        }

        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            List<SearchParam> processedList = new List<SearchParam>();
            if (prefill != null)
            {
                // Only the first parameter that matches all three keys is considered, so later
                // duplicates are ignored.
                SearchParam result = prefill.FirstOrDefault(x => x.CommonName == _fieldCommonName && x.ValType == _valType && x.Operator == _op);
                if (result != null)
                {
                    // A match whose Values is not a point, such as a shape, is left unprocessed
                    // and the input stays unchanged.
                    if (result.Values is GeoPointValue geoPoint)
                    {
                        Coordinates = geoPoint.ToInvariantString();
                        processedList.Add(result);
                    }
                }
            }
            processed = processedList;
        }

        protected override string ValidateInputIfRequiredField(string columnName)
        {
            if (Point != null)
            {
                return null;
            }
            else if (PointError == null)
            {
                return $"{ValidateNotEmptyMessage} {ExpectingPointMessage}";
            }
            else
            {
                return $"{InvalidValue(null)} {ExpectingPointMessage}";
            }
        }
    }
}
