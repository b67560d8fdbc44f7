namespace cyroRel.Forms.Controls.Display
{
    using cyroRel.Common.WPF;
    using cyroRel.Resources;
    using cyroRel.Utils;
    using Nornenia.Unify.Common;
    using Nornenia.Unify.Common.Search;
    using Nornenia.Unify.Common.Search.Geo;
    using Prism.Mvvm;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;
    using ValueType = Nornenia.Unify.Common.Search.ValueType;

    /// <summary>
    /// Display data type used to display fields such as coordinates. Entered
    /// coordinates are parsed into a point or a shape.
    /// </summary>
    public abstract class DisplayGeoValueViewModel : ValidatingDisplayViewModelBase<List<SearchParam>>
    {
        private readonly ILogger _log;
        protected readonly SearchOperator _op;
        protected readonly string _fieldName, _fieldCommonName;
        protected readonly DelayedAction _setValue;
        protected readonly SearchFormAttribute _sfAttribute;
        protected readonly SearchFormFieldDisplayTypeEnum _displayType;
        protected readonly ValueType _valType;

        private string _coordinates;
        private GeoPointValue _point;
        private GeoShape _shape;

        /// <summary>
        /// Get a list of search params converted so can submit criteria.
        /// </summary>
        /// <returns></returns>
        public abstract List<SearchParam> ExtractAttributes();

        /// <summary>
        /// Initializes a new instance of <see cref="DisplayGeoValueViewModel"/>.
        /// </summary>
        /// <param name="attribute">The search form attribute.</param>
        /// <param name="fieldName">Field name.</param>
        /// <param name="fieldCommonName">Field common name.</param>
        /// <param name="op">The search operator.</param>
        /// <param name="dsType">The display type.</param>
        /// <param name="valType">Value type.</param>
        /// <param name="log">The serilog context.</param>
        /// <exception cref="ArgumentNullException"><paramref name="log"/> must be provided.</exception>
        public DisplayGeoValueViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType, ValueType valType, ILogger log)
            : base(attribute)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));

            Value = new List<SearchParam>();

            // Typing restarts a 250 ms delay, so Value is rebuilt from ExtractAttributes only once
            // input pauses, not on every keystroke.
            _setValue = new DelayedAction(() => Value = ExtractAttributes(), 250);
            _sfAttribute = attribute;
            _fieldName = fieldName;
            _fieldCommonName = fieldCommonName;
            _op = op;
            _displayType = dsType;
            _valType = valType;
        }

        /// <summary>
        /// Coordinate string entered by the user.
        /// </summary>
        public string Coordinates
        {
            get => _coordinates;
            set
            {
                // Cached parse results and errors are dropped before the new text is stored, so
                // Point and Shape parse the new text on next access. A change only in letter case
                // keeps them.
                if (!string.Equals(_coordinates, value, StringComparison.OrdinalIgnoreCase))
                    ClearCalculatedValues();
                // The delayed rebuild is triggered only when SetProperty reports a real change, so
                // an identical assignment does not reschedule it.
                if (SetProperty(ref _coordinates, value))
                {
                    _log.Debug("Coordinates invoking update delay with FieldCommonName {FieldCommonName}, FieldName {FieldName}, Op {Op}, DisplayType {DisplayType}",
                        _fieldCommonName, _fieldName, _op, _displayType);
                    _setValue.Trigger();
                }
            }
        }

        private void ClearCalculatedValues()
        {
            PointError = null;
            _point = null;
            ShapeError = null;
            _shape = null;
        }

        /// <summary>
        /// Point parsed from entered <see cref="Coordinates"/>.
        /// </summary>
        protected GeoPointValue Point
        {
            // Once parsing fails, PointError stays set and Point keeps returning null until
            // Coordinates changes and ClearCalculatedValues resets it.
            get
            {
                // prevent re-trying if failed once
                if (null != PointError)
                    return null;

                // return cached value after parsed once
                if (null != _point)
                    return _point;

                try
                {
                    // Empty or null Coordinates yield null without an error, so an empty field is
                    // not reported as unparsable. A null result is not cached and is recomputed on
                    // each access.
                    return _point = string.IsNullOrEmpty(Coordinates) ? null : GeoPointValue.FromInvariantString(Coordinates);
                }
                catch (Exception e)
                {
                    _log.Error(e, $"{_fieldCommonName}: Failed to parse {nameof(Coordinates)}={{Coordinates}}", Coordinates);
                    // Storing the exception both blocks re-parsing and exposes the failure to
                    // subclasses for their validation message.
                    PointError = e;
                    return null;
                }
            }
        }

        /// <summary>
        /// Exception resulting from parsing <see cref="Coordinates"/> into <see cref="_point"/>.
        /// </summary>
        protected Exception PointError { get; private set; }

        /// <summary>
        /// Shape parsed from entered <see cref="Coordinates"/>.
        /// </summary>
        protected GeoShape Shape
        {
            // Failure caching works like Point: after ShapeError is set, null is returned until
            // Coordinates changes.
            get
            {
                // prevent re-trying if failed once
                if (ShapeError != null)
                    return null;

                // return cached value after parsed once
                if (null != _shape)
                    return _shape;

                try
                {
                    return _shape = string.IsNullOrEmpty(Coordinates) ? null : GeoShape.FromInvariantString(Coordinates);
                }
                catch (Exception e)
                {
                    _log.Error(e, "Failed to parse Coordinates={Coordinates}", Coordinates);
                    ShapeError = e;
                    return null;
                }
            }
        }

        /// <summary>
        /// Exception resulting from parsing <see cref="Coordinates"/> into <see cref="_shape"/>.
        /// </summary>
        protected Exception ShapeError { get; private set; }

        /// <summary>
        /// Simple wrap to build a newly populated <see cref="SearchParam"/> from
        /// given parameters.
        /// </summary>
        /// <param name="geoValue"></param>
        /// <returns></returns>
        protected List<SearchParam> GetSearchParam(object geoValue)
        {
            // The list always holds exactly one parameter with Must occurrence. The node type
            // falls back to None when there is no attribute or it gives no node type.
            var sps = new List<SearchParam>
            {
                new SearchParam
                {
                    CommonName =_fieldCommonName,
                    Values = geoValue,
                    ValType = _valType,
                    Occurance = SearchOccurance.Must,
                    Operator = _op,
                    BoostLeafNode = _sfAttribute?.BoostLeafNode,
                    NodeType = (SearchNodeType)((int?)_sfAttribute?.NodeType ?? (int)SearchNodeType.None)
                }
            };
            return sps;
        }

        protected string ExpectingPointMessage => Localization.SearchForm_ExpectingPoint;
        protected string ExpectingAreaMessage => Localization.SearchForm_ExpectingArea;

        /// <summary>
        /// With no validating field name and no fieldName the generic message is used. Otherwise
        /// the non-empty names are joined with ", " into the formatted message.
        /// </summary>
        protected string InvalidValue(string fieldName = null)
        {
            var builtName = BuildName(ValidatingFieldName, fieldName);
            if (string.IsNullOrEmpty(builtName))
                return Localization.SearchForm_InvalidValue;
            return string.Format(Localization.SearchForm_InvalidValueFormat, builtName);
        }

        protected string ValueNotZeroOrEmpty(string fieldName = null)
        {
            var builtName = BuildName(ValidatingFieldName, fieldName);
            if (string.IsNullOrEmpty(builtName))
                return Localization.SearchForm_CannotBeZeroOrEmpty;
            return string.Format(Localization.SearchForm_CannotBeZeroOrEmptyFormat, builtName);
        }

        /// <summary>
        /// A null names array is treated as empty and yields an empty name.
        /// </summary>
        private static string BuildName(params string[] names) =>
            (names ?? Array.Empty<string>()).JoinNotNullOrEmpty(", ");
    }
}
