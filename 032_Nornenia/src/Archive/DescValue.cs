/*
 * Holds one named value together with the type it is expected to have and a flag that marks
 * whether it was changed. Values passed through the constructors, SetValue(object, bool) and the
 * Value setter go through SetValueWCheck, which admits a matching type, turns DBNull into null,
 * converts between the listed number types and throws DescValueInvalidTypeException otherwise. The
 * three-argument SetValue skips that check and replaces the type. _type is left out of both binary
 * and data contract serialization, while TypeName carries it as a string.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Nornenia.DB;

namespace Nornenia.Archive
{
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class DescValue : IDescValue
    {
        [NonSerialized]
        private Type _type;
        [DataMember(Order = 1)]
        private object _value;
        [DataMember(Order = 2)]
        private bool _changed;
        [DataMember(Order = 3)]
        private string _name;

        public DescValue(string name)
        {
            _name = name;
            _type = null;
            _value = null;
            _changed = false;
        }

        public DescValue(string name, Type type)
        {
            _name = name;
            _type = type;
            _value = null;
            _changed = false;
        }

        /// <summary>
        /// The value is checked against type, and _changed is cleared afterwards, so a freshly
        /// built instance does not report a change.
        /// </summary>
        public DescValue(string name, object value, Type type)
        {
            _name = name;
            _type = type;
            SetValueWCheck(value);
            _changed = false;
        }

        /// <summary>
        /// The type is taken from the value itself, which is why null is rejected; the check in
        /// SetValueWCheck then finds matching types.
        /// </summary>
        public DescValue(string name, object value)
        {
            if (value == null)
            {
                throw new ArgumentException("Type can not be null");
            }

            _name = name;
            _type = value.GetType();
            SetValueWCheck(value);
            _changed = false;
        }

        public override string ToString()
        {
            string fs = "Name[{0}], Value[{1}], Type[{2}], Chahged[{3}]";
            object[] par = new object[4];
            par[0] = (_name != null) ? _name.ToString() : "null";
            par[1] = (_value != null) ? _value.ToString() : "null";
            par[2] = (_type != null) ? _type.FullName : "null";
            par[3] = (_changed) ? "true" : "false";
            return string.Format(fs, par);
        }

        [Serializable]
        public class DescValueInvalidTypeException : NorneniaException
        {
            /// <summary>
            /// ValueName and ValueType read the first and second entries of args, in the order the
            /// internal constructor passes them to MakeArgs.
            /// </summary>
            public string ValueName
            {
                get { return args[0].ToString(); }
            }

            public string ValueType
            {
                get { return args[1].ToString(); }
            }

            protected DescValueInvalidTypeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }

            internal DescValueInvalidTypeException(object thrower, string valueName, string valueType)
                : base(thrower, MakeArgs(valueName, valueType))
            {
            }

            protected override string ResourcePath()
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Only these seven types count as numbers; other integral types such as UInt32 or SByte
        /// are handled like any other mismatched type.
        /// </summary>
        public static bool IsNumber(Type type)
        {
            if (type == typeof(decimal) ||
                type == typeof(Int16) ||
                type == typeof(Int32) ||
                type == typeof(Int64) ||
                type == typeof(byte) ||
                type == typeof(double) ||
                type == typeof(float))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores newValue unchanged when no type is set, the value is null or its type matches
        /// exactly. Otherwise an Int64 5 for an Int32 type is stored as 5, and a double 2.5 becomes
        /// 2 through Convert's round-to-even; a number out of range makes Convert throw
        /// OverflowException.
        /// </summary>
        private void SetValueWCheck(object newValue)
        {
            if (_type != null && newValue != null && _type != newValue.GetType())
            {
                // DBNull is only turned into null when a type is set; with _type null it is stored
                // as given and HasValue then reports true.
                if (newValue.GetType() == typeof(System.DBNull))
                {
                    _value = null;
                    return;
                }

                if (IsNumber(_type))
                {
                    if (IsNumber(newValue.GetType()))
                    {
                        _value = Convert.ChangeType(newValue, _type);
                        return;
                    }
                }

                throw new DescValueInvalidTypeException(this, _name, _type.Name);
            }

            _value = newValue;
        }

        public void SetValue(object value, bool changed)
        {
            SetValueWCheck(value);
            _changed = changed;
        }

        /// <summary>
        /// Skips the type check, so the value is stored and the type replaced whether or not they
        /// agree.
        /// </summary>
        public void SetValue(object value, bool changed, Type type)
        {
            _value = value;
            _changed = changed;
            _type = type;
        }

        /// <summary>
        /// A null value returns def without calling ChangeTypeEx.
        /// </summary>
        public T GetValue<T>(T def)
        {
            if ( !this.HasValue )
            {
                return def; 
            }
            return DBAccess.ChangeTypeEx<T>(_value);
        }

        public object Value
        {
            get { return _value; }
            // Setting a value that object.Equals finds equal to the current one leaves both the
            // value and Changed untouched.
            set 
            {
                if (!object.Equals(_value, value))
                {
                    SetValueWCheck(value);
                    _changed = true;
                }
            }
        }

        public bool HasValue
        {
            get { return _value != null; }
        }

        [XmlIgnore]
        public Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool Changed
        {
            get { return _changed; }
            set { _changed = value; }
        }

        public string TypeName
        {
            get { return (_type != null) ? _type.FullName : null; }
            // Type.GetType needs an assembly-qualified name for types outside the calling assembly
            // and mscorlib, and gives null when it cannot resolve the name.
            set { _type = (value != null) ? Type.GetType(value) : null; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
