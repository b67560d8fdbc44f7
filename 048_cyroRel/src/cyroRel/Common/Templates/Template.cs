/*
 * Defines protobuf-net contracts for templates, render requests and render results, plus a UI
 * token type built from a delimited string. Members protobuf cannot serialize directly are exposed
 * through Grpc-prefixed surrogate properties: AvailableCultures through a list, and the
 * object-valued Values dictionary through MapValue and AnyType conversions. CancellationToken and
 * TemplateUiToken have no ProtoMember attributes, so they are not part of the serialized data.
 */
using System.Threading;

using cyroRel.Common.GRPC;

using ProtoBuf;

namespace cyroRel.Common.Templates {

    [ProtoContract]
    public class Template {
        public const string UiDescriptionArgumentKey = "description";

        [ProtoMember(1)] public IDictionary<string, string> Arguments { get; set; }

        [ProtoMember(2)] public bool IsDefault { get; set; }
        [ProtoMember(3)] public string Id { get; set; }
        [ProtoMember(4)] public string Culture { get; set; }
        [ProtoMember(5)] public string Data { get; set; }

        /// <summary>
        /// Available cultures for this template.
        /// </summary>
        public IEnumerable<string> AvailableCultures { get; set; }

        /// <summary>
        /// The getter returns null when AvailableCultures is null, and the setter turns an incoming
        /// null into an empty sequence.
        /// </summary>
        [ProtoMember(6)]
        public List<string> GrpcAvailableCultures {
            get => AvailableCultures?.ToList();
            set => AvailableCultures = value ?? Enumerable.Empty<string>();
        }

        public Template() {
        }
    }
    [ProtoContract]
    public class TemplateContext {
        [ProtoMember(1)]
        public string TemplateId { get; set; }
        [ProtoMember(2)]
        public string TemplateData { get; set; }
        [ProtoMember(3)]
        public string Culture { get; set; }

        public IDictionary<string, object> Values {
            get;
            set;
        }

        [ProtoMember(4)]
        public MapValue<string, AnyType> GrpcValues {
            // Each value is converted individually with ToAnyType and converted back with
            // FromAnyType; a null dictionary maps to null in both directions.
            get => Values?.ToMapValue((a) => a.ToAnyType());
            set => Values = value?.FromMapValue((a) => a.FromAnyType());
        }

        /// <summary>
        /// Has no ProtoMember attribute, so it is never serialized and must be set on the receiving
        /// side.
        /// </summary>
        public CancellationToken CancellationToken {
            get;
            set;
        }

        public TemplateContext() {

        }
    }
    [ProtoContract]
    public class TemplateRenderResult {
        [ProtoMember(1)]
        public string Content {
            get;
            set;
        }
        [ProtoMember(2)]
        public string Culture {
            get;
            set;
        }
        [ProtoMember(3)]
        public IDictionary<string, string> Arguments {
            get;
            set;
        }
        [ProtoMember(4)]
        public bool IsDefault {
            get;
            set;
        }


        public TemplateRenderResult() {

        }
    }
    public class TemplateUiToken {
        public const char StringDelimiter = '|';

        public string Name {
            get;
            set;
        }
        public string Description {
            get;
            set;
        }
        public object ExampleValue {
            get;
            set;
        }
        public string ExampleView {
            get;
            set;
        }

        public TemplateUiToken(string name, string description, object exampleValue, string exampleView = null) {
            Name = name;
            Description = description;
            ExampleValue = exampleValue;
            // When exampleView is null, the string form of the example value is used instead.
            ExampleView = exampleView ?? exampleValue.ToString();
        }
        /// <summary>
        /// Parses name|description|example; for example, Count|Item count|42 gives Name Count,
        /// Description Item count and ExampleValue and ExampleView both the string 42. Fields after
        /// the third are ignored, fewer than three throw InvalidOperationException, and null or
        /// empty input throws ArgumentNullException.
        /// </summary>
        public static implicit operator TemplateUiToken(string src) {
            if (String.IsNullOrEmpty(src)) {
                throw new ArgumentNullException(nameof(src));
            }
            var vals = src.Split(StringDelimiter);
            if (vals.Length >= 3) {
                return new(vals[0], vals[1], vals[2], vals[2].ToString());
            } else {
                throw new InvalidOperationException("Source string needs to have at least 3 variables in it.");
            }
        }

    }
}
