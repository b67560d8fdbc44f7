/*
 * A geographic-area input for a search form that works like the point input but expects a shape.
 * ExtractAttributes returns an empty list until a shape has been parsed, and otherwise hands the
 * shape to the base class to build the parameter list. Prefill uses the first saved parameter with
 * this field's common name, value type and operator, and only if its Values is a GeoShape. The
 * shape is written back as invariant coordinate text. Validation tells a valid shape apart from
 * empty input and from text that could not be read as an area.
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
    public class DisplayGeoAreaValueViewModel : DisplayGeoValueViewModel
    {
        private static readonly ILogger _log = Log.ForContext<DisplayGeoAreaValueViewModel>();
        public DisplayGeoAreaValueViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType, Nornenia.Unify.Common.Search.ValueType valType) :
            base(attribute, fieldName, fieldCommonName, op, dsType, valType, _log)
        {
        }

        public override List<SearchParam> ExtractAttributes()
        {
            if (Shape == null)
            {
                return new List<SearchParam>();
            }
            else
            {
                return GetSearchParam(Shape);
            }
        }

        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            List<SearchParam> processedList = new List<SearchParam>();
            if (prefill != null)
            {
                // A matching parameter whose Values is not a GeoShape is ignored, and processed
                // stays empty.
                SearchParam result = prefill.FirstOrDefault(x => x.CommonName == _fieldCommonName && x.ValType == _valType && x.Operator == _op);
                if (result != null)
                {
                    if (result.Values is GeoShape geoShape)
                    {
                        Coordinates = geoShape.ToInvariantString();
                        processedList.Add(result);
                    }
                }
            }
            processed = processedList;
        }
        protected override string ValidateInputIfRequiredField(string columnName)
        {
            if (Shape != null)
            {
                return null;
            }
            else if (ShapeError == null)
            {
                return $"{ValidateNotEmptyMessage} {ExpectingAreaMessage}";
            }
            else
            {
                return $"{InvalidValue(null)} {ExpectingAreaMessage}";
            }
        }
    }
}
