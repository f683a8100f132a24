// Stand-in for Yarn.Value of Yarn Spinner 1.x (the library is not available here).
using System;
using System.Globalization;

namespace Yarn
{
    /// <summary>
    /// A value in a Yarn script: a number, a string, a bool or null. Each kind converts to the
    /// others as Yarn 1 does (null is 0, false and "null"; a string is true when not empty).
    /// </summary>
    public class Value
    {
        public enum Type
        {
            Number,
            String,
            Bool,
            Null
        }

        public static readonly Value NULL = new Value();

        public Type type { get; private set; }

        private readonly float numberValue;
        private readonly string stringValue;
        private readonly bool boolValue;

        public Value() : this(null)
        {
        }

        /// <summary>
        /// Numbers of any C# kind become Number, strings String, bools Bool, null Null; another
        /// Value is copied.
        /// </summary>
        public Value(object value)
        {
            switch (value)
            {
                case null:
                    type = Type.Null;
                    break;
                case Value other:
                    type = other.type;
                    numberValue = other.numberValue;
                    stringValue = other.stringValue;
                    boolValue = other.boolValue;
                    break;
                case string s:
                    type = Type.String;
                    stringValue = s;
                    break;
                case bool b:
                    type = Type.Bool;
                    boolValue = b;
                    break;
                case IConvertible c:
                    type = Type.Number;
                    numberValue = Convert.ToSingle(c, CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new ArgumentException("Yarn.Value cannot hold a " + value.GetType().Name);
            }
        }

        public float AsNumber
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return numberValue;
                    case Type.String:
                        float parsed;
                        return float.TryParse(stringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed) ? parsed : 0f;
                    case Type.Bool: return boolValue ? 1f : 0f;
                    default: return 0f;
                }
            }
        }

        public bool AsBool
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return !float.IsNaN(numberValue) && numberValue != 0f;
                    case Type.String: return !string.IsNullOrEmpty(stringValue);
                    case Type.Bool: return boolValue;
                    default: return false;
                }
            }
        }

        public string AsString
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return numberValue.ToString(CultureInfo.InvariantCulture);
                    case Type.String: return stringValue;
                    case Type.Bool: return boolValue.ToString();
                    default: return "null";
                }
            }
        }

        /// <summary>
        /// Equality as the script's "is" sees it: the other value is converted to this value's kind.
        /// Null equals null, 0, false and "".
        /// </summary>
        public override bool Equals(object obj)
        {
            Value other = obj as Value;
            if (other == null)
            {
                return false;
            }
            switch (type)
            {
                case Type.Number: return AsNumber == other.AsNumber;
                case Type.String: return AsString == other.AsString;
                case Type.Bool: return AsBool == other.AsBool;
                default: return other.type == Type.Null || !other.AsBool;
            }
        }

        public override int GetHashCode()
        {
            return AsString.GetHashCode();
        }
    }
}
