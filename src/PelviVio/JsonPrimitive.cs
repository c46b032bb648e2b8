using System;
using System.Globalization;
using System.Text;

namespace PelviVio {
    /// <summary>
    /// A bool, number, char or string value. Chars and strings are written as JSON strings, so a
    /// char reads back as a one-character string. The As* conversions go through
    /// System.Convert with the invariant culture, so "1.5" reads as a number and a value that
    /// doesn't fit throws OverflowException.
    /// </summary>
    public sealed class JsonPrimitive : JsonElement {
        private readonly Object _value;

        public JsonPrimitive(Boolean value) {
            _value = value;
        }

        public JsonPrimitive(Byte value) {
            _value = value;
        }

        public JsonPrimitive(Char value) {
            _value = value;
        }

        public JsonPrimitive(Single value) {
            _value = value;
        }

        public JsonPrimitive(Double value) {
            _value = value;
        }

        public JsonPrimitive(Int16 value) {
            _value = value;
        }

        public JsonPrimitive(Int32 value) {
            _value = value;
        }

        public JsonPrimitive(Int64 value) {
            _value = value;
        }

        /// <summary>
        /// A null string is written as JSON null.
        /// </summary>
        public JsonPrimitive(String value) {
            _value = value;
        }

        /// <summary>
        /// Stores the value as it is; callers pass one of the types the other constructors take.
        /// </summary>
        public JsonPrimitive(Object value) {
            _value = value;
        }

        public Object Value {
            get {
                return _value;
            }
        }

        public Boolean IsString {
            get {
                return _value is String || _value is Char;
            }
        }

        public override JsonElement DeepCopy() {
            return new JsonPrimitive(_value);
        }

        public override Boolean AsBool() {
            return Convert.ToBoolean(_value, CultureInfo.InvariantCulture);
        }

        public override Byte AsByte() {
            return Convert.ToByte(_value, CultureInfo.InvariantCulture);
        }

        public override Char AsChar() {
            return Convert.ToChar(_value, CultureInfo.InvariantCulture);
        }

        public override Single AsFloat() {
            return Convert.ToSingle(_value, CultureInfo.InvariantCulture);
        }

        public override Double AsDouble() {
            return Convert.ToDouble(_value, CultureInfo.InvariantCulture);
        }

        public override Int16 AsShort() {
            return Convert.ToInt16(_value, CultureInfo.InvariantCulture);
        }

        public override Int32 AsInt() {
            return Convert.ToInt32(_value, CultureInfo.InvariantCulture);
        }

        public override Int64 AsLong() {
            return Convert.ToInt64(_value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Strings and chars give their text, a null string gives null, and numbers and bools give
        /// their JSON text, for example 1.5 or true.
        /// </summary>
        public override String AsString() {
            if (_value == null || _value is String) {
                return (String) _value;
            }

            return _value is Char ? _value.ToString() : ToString();
        }

        public override String ToString() {
            StringBuilder builder = new StringBuilder();
            Append(builder);
            return builder.ToString();
        }

        /// <summary>
        /// Numbers use the invariant culture and the round-trip format, so parsing the text gives
        /// the same value back.
        /// </summary>
        internal override void Append(StringBuilder builder) {
            switch (_value) {
                case null:
                    builder.Append(JsonNull.NullString);
                    break;
                case String text:
                    AppendString(builder, text);
                    break;
                case Char character:
                    AppendString(builder, character.ToString());
                    break;
                case Boolean flag:
                    builder.Append(flag ? "true" : "false");
                    break;
                case Single single:
                    builder.Append(single.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case Double number:
                    builder.Append(number.ToString("R", CultureInfo.InvariantCulture));
                    break;
                default:
                    builder.Append(Convert.ToString(_value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        /// <summary>
        /// Writes the text quoted, escaping quote, backslash and every control character. Also
        /// used by JsonObject for its keys.
        /// </summary>
        internal static void AppendString(StringBuilder builder, String text) {
            builder.Append('"');
            foreach (Char character in text) {
                switch (character) {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\b':
                        builder.Append("\\b");
                        break;
                    case '\f':
                        builder.Append("\\f");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        if (character < ' ') {
                            builder.Append("\\u").Append(((Int32) character).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else {
                            builder.Append(character);
                        }
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
