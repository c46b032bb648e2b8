/*
 * Builds a tree of elements from JSON text using one position that every parse method shares by
 * ref: each method starts at its first character and leaves the index just past what it consumed.
 * Deserialize starts at zero and calls ParseValue, which skips whitespace and picks the object,
 * array, string, word or number parser by the first character. Objects and arrays call ParseValue
 * again for each member, so nesting is handled through the same calls. Every failure is built by
 * Error, which reports the message with the index and the text's length.
 */
using System;
using System.Globalization;
using System.Text;

namespace PelviVio.Internal {
    /// <summary>
    /// Parses JSON text into elements by recursive descent. Integers become Int32 primitives, or
    /// Int64 when they don't fit; numbers with a fraction or exponent become Double primitives.
    /// Malformed text, and any text after the value other than whitespace, throws FormatException;
    /// a repeated key in one object throws ArgumentException from JsonObject.Add.
    /// </summary>
    public static class Json {
        public static JsonElement Deserialize(String json) {
            if (json == null) {
                throw new ArgumentNullException("json");
            }

            Int32 index = 0;
            // For "  [1] " (length 6), ParseValue ends at index 5, just past the bracket; the last
            // space is skipped to 6, which equals the length, so nothing follows the value.
            JsonElement element = ParseValue(json, ref index);
            SkipWhitespace(json, ref index);
            if (index < json.Length) {
                throw Error(json, index, "Unexpected text after the value");
            }

            return element;
        }

        private static JsonElement ParseValue(String json, ref Int32 index) {
            SkipWhitespace(json, ref index);
            if (index >= json.Length) {
                // ParseValue also runs after every ',' and ':', so text such as "[1," ends up
                // here.
                throw Error(json, index, "Unexpected end of text");
            }

            Char character = json[index];
            switch (character) {
                case '{':
                    return ParseObject(json, ref index);
                case '[':
                    return ParseArray(json, ref index);
                case '"':
                    return new JsonPrimitive(ParseString(json, ref index));
                case 't':
                    ParseWord(json, ref index, "true");
                    return new JsonPrimitive(true);
                case 'f':
                    ParseWord(json, ref index, "false");
                    return new JsonPrimitive(false);
                case 'n':
                    ParseWord(json, ref index, JsonNull.NullString);
                    return JsonNull.Instance;
                default:
                    // A leading '+' or '.' reaches the error below, because a JSON number may
                    // start only with a minus or a digit.
                    if (character == '-' || IsDigit(json, index)) {
                        return ParseNumber(json, ref index);
                    }
                    throw Error(json, index, "Unexpected character '" + character + "'");
            }
        }

        private static JsonObject ParseObject(String json, ref Int32 index) {
            JsonObject obj = new JsonObject();
            // Steps past the '{' that ParseValue saw. The empty case is checked separately because
            // the loop below insists on a key first.
            index++;
            SkipWhitespace(json, ref index);
            if (index < json.Length && json[index] == '}') {
                index++;
                return obj;
            }

            while (true) {
                SkipWhitespace(json, ref index);
                if (index >= json.Length || json[index] != '"') {
                    throw Error(json, index, "Expected a key string");
                }

                String key = ParseString(json, ref index);
                SkipWhitespace(json, ref index);
                Expect(json, ref index, ':');
                // ParseValue skips its own leading whitespace, so none is skipped after the colon.
                // A repeated key throws from Add only after its value has been parsed.
                obj.Add(key, ParseValue(json, ref index));
                SkipWhitespace(json, ref index);
                if (index < json.Length && json[index] == '}') {
                    index++;
                    return obj;
                }
                // After a comma the loop demands another key, so a trailing comma, as in {"a":1,},
                // throws "Expected a key string".
                Expect(json, ref index, ',');
            }
        }

        private static JsonArray ParseArray(String json, ref Int32 index) {
            JsonArray array = new JsonArray();
            index++;
            SkipWhitespace(json, ref index);
            if (index < json.Length && json[index] == ']') {
                index++;
                return array;
            }

            while (true) {
                // A trailing comma reaches ParseValue at the ']': "[1,}" and "[1,]" both throw an
                // unexpected character at position 3.
                array.Add(ParseValue(json, ref index));
                SkipWhitespace(json, ref index);
                if (index < json.Length && json[index] == ']') {
                    index++;
                    return array;
                }
                Expect(json, ref index, ',');
            }
        }

        /// <summary>
        /// Reads from the opening quote to the closing one. Raw control characters are refused, as
        /// JSON requires them escaped.
        /// </summary>
        private static String ParseString(String json, ref Int32 index) {
            StringBuilder builder = new StringBuilder();
            index++;
            while (true) {
                if (index >= json.Length) {
                    throw Error(json, index, "Unterminated string");
                }

                // The index moves past each character as it is read, so errors about this
                // character report index - 1.
                Char character = json[index++];
                if (character == '"') {
                    return builder.ToString();
                }

                if (character < ' ') {
                    throw Error(json, index - 1, "Unescaped control character in string");
                }

                if (character != '\\') {
                    builder.Append(character);
                    continue;
                }

                // A backslash at the very end of the text gives '\0', which falls to the
                // invalid-escape error instead of reading past the end.
                Char escape = index < json.Length ? json[index++] : '\0';
                switch (escape) {
                    case '"':
                    case '\\':
                    case '/':
                        builder.Append(escape);
                        break;
                    case 'b':
                        builder.Append('\b');
                        break;
                    case 'f':
                        builder.Append('\f');
                        break;
                    case 'n':
                        builder.Append('\n');
                        break;
                    case 'r':
                        builder.Append('\r');
                        break;
                    case 't':
                        builder.Append('\t');
                        break;
                    case 'u':
                        Int32 code;
                        if (index + 4 > json.Length
                            || !Int32.TryParse(json.Substring(index, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code)) {
                            throw Error(json, index, "Expected four hex digits");
                        }
                        builder.Append((Char) code);
                        index += 4;
                        break;
                    default:
                        throw Error(json, index - 1, "Invalid escape");
                }
            }
        }

        /// <summary>
        /// Follows the JSON number grammar: an optional minus, no leading zeros, at least one digit
        /// after a point and in an exponent.
        /// </summary>
        private static JsonPrimitive ParseNumber(String json, ref Int32 index) {
            Int32 start = index;
            if (json[index] == '-') {
                index++;
            }

            // A zero ends the integer part. In "012" the number stops after the "0", and
            // Deserialize then rejects "12" as text after the value.
            if (index < json.Length && json[index] == '0') {
                index++;
            }
            else {
                // Without a leading zero, at least one digit is required, so a lone "-" throws
                // here.
                SkipDigits(json, ref index);
            }

            Boolean integral = true;
            if (index < json.Length && json[index] == '.') {
                integral = false;
                index++;
                SkipDigits(json, ref index);
            }

            if (index < json.Length && (json[index] == 'e' || json[index] == 'E')) {
                integral = false;
                index++;
                if (index < json.Length && (json[index] == '+' || json[index] == '-')) {
                    index++;
                }
                SkipDigits(json, ref index);
            }

            String text = json.Substring(start, index - start);
            Int32 small;
            Int64 large;
            // Example: "2147483648" fails Int32 and becomes an Int64. "1e2" is not integral and
            // becomes the Double 100 even though its value is whole. An integer too large for
            // Int64 also falls through to Double.
            if (integral && Int32.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out small)) {
                return new JsonPrimitive(small);
            }

            if (integral && Int64.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out large)) {
                return new JsonPrimitive(large);
            }

            return new JsonPrimitive(Double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Skips one or more digits; none at all is an error.
        /// </summary>
        private static void SkipDigits(String json, ref Int32 index) {
            // Skipping zero digits would let "1." or "1e" pass as numbers.
            if (!IsDigit(json, index)) {
                throw Error(json, index, "Expected a digit");
            }

            while (IsDigit(json, index)) {
                index++;
            }
        }

        private static Boolean IsDigit(String json, Int32 index) {
            return index < json.Length && json[index] >= '0' && json[index] <= '9';
        }

        private static void ParseWord(String json, ref Int32 index, String word) {
            // Only the exact spelling passes, so "tRue" throws. The index moves only on success,
            // so the error points at where the word began.
            if (String.CompareOrdinal(json, index, word, 0, word.Length) != 0) {
                throw Error(json, index, "Expected " + word);
            }

            index += word.Length;
        }

        private static void Expect(String json, ref Int32 index, Char expected) {
            if (index >= json.Length || json[index] != expected) {
                throw Error(json, index, "Expected '" + expected + "'");
            }

            index++;
        }

        private static void SkipWhitespace(String json, ref Int32 index) {
            // Only the four whitespace characters JSON allows are skipped. Any other space
            // character is left to fail as an unexpected character.
            while (index < json.Length && (json[index] == ' ' || json[index] == '\t' || json[index] == '\n' || json[index] == '\r')) {
                index++;
            }
        }

        private static FormatException Error(String json, Int32 index, String message) {
            // The position is a zero-based character index into the text, and it may equal the
            // length when the text ended too early.
            return new FormatException(message + " at position " + index + " of " + json.Length + ".");
        }
    }
}
