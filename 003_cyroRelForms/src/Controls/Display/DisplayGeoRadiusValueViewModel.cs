/*
 * A circle search input built from a point and an integer radius. A radius of 0 counts as not set.
 * The input emits a GeoCircle criterion only when a point exists and the radius is non-zero.
 * Changing the radius goes through the same delayed update trigger that the coordinate text uses.
 * Prefill restores both parts from a saved GeoCircle. Validation answers separately for the
 * Coordinates and Radius fields, plus a combined check for any other column name.
 */
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.Common.Search.Geo;
using Serilog;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Forms.Controls.Display
{
    public class DisplayGeoRadiusValueViewModel : DisplayGeoValueViewModel
    {
        private static readonly ILogger _log = Log.ForContext<DisplayGeoRadiusValueViewModel>();
        public DisplayGeoRadiusValueViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType, Nornenia.Unify.Common.Search.ValueType valType) :
            base(attribute, fieldName, fieldCommonName, op, dsType, valType, _log)
        {
        }
        /// <summary>
        /// 0 is both the starting value and the "empty" value that ExtractAttributes and validation
        /// treat as missing.
        /// </summary>
        private int _radius = 0;
        public int Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                // SetProperty reports whether the value actually changed. Setting the same radius
                // again raises no update.
                if (SetProperty(ref _radius, value, nameof(Radius)))
                {
                    _log.Debug("Radius invoking update delay with FieldCommonName {FieldCommonName}, FieldName {FieldName}, Op {Op}, DisplayType {DisplayType}" , _fieldCommonName, _fieldName, _op, _displayType);
                    _setValue.Trigger();
                }
            }
        }

        public override List<SearchParam> ExtractAttributes()
        {
            if (Point == null || Radius == 0)
            {
                return new List<SearchParam>();
            }
            else
            {
                // The circle takes latitude and longitude from the parsed point and the radius as
                // entered. For example, a point at 10, 20 with radius 500 gives GeoCircle
                // {Latitude 10, Longitude 20, Radius 500}.
                GeoCircle geoCircle = new GeoCircle() { Latitude = Point.Latitude, Longitude = Point.Longitude, Radius = Radius };
                return GetSearchParam(geoCircle);
            }
        }

        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            List<SearchParam> processedList = new List<SearchParam>();
            if (prefill != null)
            {
                SearchParam result = prefill.FirstOrDefault(x => x.CommonName == _fieldCommonName && x.ValType == _valType && x.Operator == _op);
                if (result != null)
                {
                    if (result.Values is GeoCircle geoCircle)
                    {
                        // The coordinates are set before the radius, and each setter may trigger
                        // an update. The final delayed update then sees both values.
                        Coordinates = geoCircle.ToInvariantStringCoordinates();
                        Radius = geoCircle.Radius;
                        processedList.Add(result);
                    }
                }
            }
            processed = processedList;
        }
        protected override string ValidateInputIfRequiredField(string columnName)
        {
            // The switch key is the name of the bound property being validated, so each field
            // shows only its own message.
            switch (columnName)
            {
                case "Coordinates":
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
                        return $"{InvalidValue("Coordinates")} {ExpectingPointMessage}";
                    }

                case "Radius":
                    if (Radius != 0)
                    {
                        return null;
                    }
                    else
                    {
                        return ValueNotZeroOrEmpty("Radius");
                    }

                default:
                    // Any other column name needs both parts. For example, a valid point with
                    // radius 0 gives "Values cannot be empty", because PointError is null.
                    if (Point == null || Radius == 0)
                    {
                        if (PointError == null)
                        {
                            return "Values cannot be empty";
                        }
                        else
                        {
                            return "Radius or Coordinates are invalid!";
                        }
                    }
                    else
                    {
                        return null;
                    }
            }
        }
    }
}
