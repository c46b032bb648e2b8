/*
 * Tests the PelviVio JSON layer from end to end. It covers parsing text into JsonElement trees,
 * writing them back compact or indented, deep copies, conversion to plain dictionaries and lists,
 * typed arrays, string escaping, errors, and the IJsonSerializable round trip of the game value
 * types. Most assertions compare exact text, so they pin down key order, number format and
 * escaping, not only values. The constants are fixture documents in the key order each type
 * writes, and they are joined into larger fixtures for nested types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using PelviVio;
using Xunit;

namespace Game.Tests
{
    public class JsonTests
    {
        /// <summary>
        /// Two keyframes in the key order JsonAnimationCurve writes; reused as the curve of every
        /// Interpolation* fixture.
        /// </summary>
        private const string Curve = "{\"keys\":[{\"time\":0,\"value\":1,\"in_tangent\":0,\"out_tangent\":0},"
                                     + "{\"time\":1,\"value\":3,\"in_tangent\":0.5,\"out_tangent\":-0.25}]}";
        private const string Red = "{\"r\":1,\"g\":0.1,\"b\":0,\"a\":0.5}";
        private const string Blue = "{\"r\":0,\"g\":0.2,\"b\":1,\"a\":1}";
        private const string V2 = "{\"x\":1.5,\"y\":-2}";
        private const string V3 = "{\"x\":1.5,\"y\":-2,\"z\":3.25}";
        private const string V4 = "{\"x\":1.5,\"y\":-2,\"z\":3.25,\"w\":4}";
        private const string Q = "{\"x\":0.5,\"y\":-0.5,\"z\":0.25,\"w\":0.75}";

        /// <summary>
        /// Every parse in these tests goes through this call, so it is where the malformed-text
        /// cases expect their exceptions.
        /// </summary>
        private static JsonElement Parse(string json)
        {
            return Json.DeserializeToElement(json);
        }

        [Fact]
        public void ParsesAndSerialisesText()
        {
            // Expected compact form: whitespace dropped, -2.5e3 written as -2500, the long
            // 12345678901 kept, keys in source order.
            string compact = "{\"a\":[1,-2500,12345678901,true,false,null,{},[]],\"b\":{\"c\":\"d\"}}";

            JsonElement element = Parse(" { \"a\" : [1, -2.5e3, 12345678901, true, false, null, {}, []],\n\t\"b\": {\"c\": \"d\"} } ");

            Assert.Equal(compact, Json.SerializeFromElement(element));
            Assert.Equal(compact, Parse(compact).ToString());
            Assert.Equal(compact, element.DeepCopy().ToString());
            // The inner array of the original is changed after copying and the copy still reads
            // [[1]], so DeepCopy copies nested containers as well.
            JsonElement nested = Parse("[[1]]"), copy = nested.DeepCopy();
            nested.AsJsonArray()[0].AsJsonArray().Add(9);
            Assert.Equal("[[1]]", copy.ToString());
            nested.AsJsonArray()[0] = null;
            Assert.Equal("[null]", nested.ToString());
            // Enumerating the object yields its keys in insertion order, a and then b.
            var pairs = new List<KeyValuePair<string, JsonElement>>(element.AsJsonObject());
            Assert.Equal(new[] { "a", "b" }, pairs.ConvertAll(p => p.Key));
            Assert.Equal(12345678901L, pairs[0].Value.AsJsonArray()[2].AsLong());
        }

        [Fact]
        public void BuildsElementsAndTypedObjects()
        {
            // 0.1f is written as 0.1, the shortest text that reads back as the same float, and
            // JsonVector2 nests as the V2 fixture.
            var obj = new JsonObject { { "f", 0.1f }, { "i", 3 }, { "v", new JsonVector2(1.5f, -2) }, { "l", new JsonArray(new[] { "x" }) } };

            Assert.Equal("{\"f\":0.1,\"i\":3,\"v\":" + V2 + ",\"l\":[\"x\"]}", obj.ToString());
            // ParseToElement turns a typed value into an element and ParseFromElement does the
            // reverse; JsonVector3 then converts implicitly to Vector3.
            Assert.Equal(V3, Json.ParseToElement(new JsonVector3(1.5f, -2, 3.25f)).ToString());
            UnityEngine.Vector3 vector = Json.ParseFromElement<JsonVector3>(Parse(V3));
            Assert.Equal(3.25f, vector.z);
        }

        [Fact]
        public void FormatsTextWithIndentOutsideStrings()
        {
            // Each level indents five spaces, lines end with Environment.NewLine, and a space
            // follows each colon; the brace, comma and escaped quote inside the string value get
            // no line breaks.
            string expected = string.Join(Environment.NewLine,
                "{", "     \"a\": [", "          1,", "          2", "     ],", "     \"b\": \"x\\\",{y}\"", "}");

            Assert.Equal(expected, Json.Format("{\"a\":[1,2],\"b\":\"x\\\",{y}\"}"));
        }

        [Fact]
        public void ConvertsBetweenElementsAndPlainObjects()
        {
            string json = "{\"n\":5,\"f\":1.5,\"s\":\"t\",\"l\":[true,null]}";

            // Whole numbers come back as int (5 equals only a boxed int), fractions as double,
            // arrays as List<object> and objects as Dictionary<string, object>; ElementFromObject
            // writes the same text back.
            var obj = (Dictionary<string, object>) Json.ObjectFromElement(Parse(json));

            Assert.Equal(5, obj["n"]);
            Assert.Equal(1.5, obj["f"]);
            Assert.Equal("t", obj["s"]);
            Assert.Equal(new List<object> { true, null }, obj["l"]);
            Assert.Equal(json, Json.ElementFromObject(obj).ToString());
        }

        /// <summary>
        /// Each row pairs a type with text in the exact key order and number format that type
        /// writes, so reading and then writing must reproduce it character for character.
        /// </summary>
        [Theory]
        [InlineData(typeof(ColorHSV), "{\"h\":120.5,\"s\":0.25,\"v\":0.5,\"a\":0.75}")]
        [InlineData(typeof(JsonColor), Red)]
        [InlineData(typeof(JsonVector2), V2)]
        [InlineData(typeof(JsonVector3), V3)]
        [InlineData(typeof(JsonVector4), V4)]
        [InlineData(typeof(JsonQuaternion), Q)]
        [InlineData(typeof(JsonRect), "{\"x\":1,\"y\":2,\"width\":30.5,\"height\":40}")]
        [InlineData(typeof(JsonRay), "{\"origin\":" + V3 + ",\"direction\":{\"x\":0,\"y\":0,\"z\":-1}}")]
        [InlineData(typeof(JsonRay2D), "{\"origin\":" + V2 + ",\"direction\":{\"x\":0,\"y\":-1}}")]
        [InlineData(typeof(JsonKeyframe), "{\"time\":0.5,\"value\":2,\"in_tangent\":0.1,\"out_tangent\":-0.1}")]
        [InlineData(typeof(JsonAnimationCurve), Curve)]
        [InlineData(typeof(JsonGradientAlphaKey), "{\"alpha\":0.5,\"time\":0.25}")]
        [InlineData(typeof(JsonGradientColorKey), "{\"color\":" + Red + ",\"time\":0.75}")]
        [InlineData(typeof(JsonGradient), "{\"color_keys\":[{\"color\":" + Red + ",\"time\":0},{\"color\":" + Blue + ",\"time\":1}],"
                                          + "\"alpha_keys\":[{\"alpha\":1,\"time\":0},{\"alpha\":0.5,\"time\":1}]}")]
        [InlineData(typeof(InterpolationFloat), "{\"value_a\":2,\"value_b\":5.5,\"time\":3,\"curve\":" + Curve + "}")]
        [InlineData(typeof(InterpolationColor), "{\"value_a\":" + Red + ",\"value_b\":" + Blue + ",\"time\":3,\"curve\":" + Curve + "}")]
        [InlineData(typeof(InterpolationQuaternion), "{\"value_a\":" + Q + ",\"value_b\":" + Q + ",\"time\":3,\"curve\":" + Curve + "}")]
        [InlineData(typeof(InterpolationVector2), "{\"value_a\":" + V2 + ",\"value_b\":" + V2 + ",\"time\":3,\"curve\":" + Curve + "}")]
        [InlineData(typeof(InterpolationVector3), "{\"value_a\":" + V3 + ",\"value_b\":" + V3 + ",\"time\":3,\"curve\":" + Curve + "}")]
        [InlineData(typeof(InterpolationVector4), "{\"value_a\":" + V4 + ",\"value_b\":" + V4 + ",\"time\":3,\"curve\":" + Curve + "}")]
        [InlineData(typeof(OffsetFloat), "{\"fixed_offset\":1.5,\"inner_radius\":0.5,\"outer_radius\":2,\"offset_type\":1}")]
        [InlineData(typeof(OffsetVector2), "{\"fixed_offset\":" + V2 + ",\"inner_radius\":0.5,\"outer_radius\":2,\"offset_type\":1}")]
        [InlineData(typeof(OffsetVector3), "{\"fixed_offset\":" + V3 + ",\"inner_radius\":0.5,\"outer_radius\":2,\"offset_type\":1}")]
        [InlineData(typeof(RangeFloat), "{\"min\":-1,\"max\":2.5}")]
        public void SerialisableTypeRoundTripsThroughText(Type type, string json)
        {
            // The Offset* classes have only a copy constructor; FromJsonObject sets every field.
            object instance = type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null
                ? Activator.CreateInstance(type)
                : RuntimeHelpers.GetUninitializedObject(type);
            var value = (IJsonSerializable) instance;

            value.FromJsonObject(Parse(json).AsJsonObject());

            Assert.Equal(json, value.ToJsonObject().ToString());
        }

        [Fact]
        public void ContextAndDateTimeRoundTripThroughText()
        {
            // A name with embedded quotes tests escaping through element text and back; the final
            // check compares the two Context values.
            IJsonSerializableNew context = new Context("hero \"one\"");
            IJsonSerializableNew contextBack = new Context();
            contextBack.FromJsonElement(Parse(context.ToJsonElement().ToString()));
            Assert.Equal("hero \"one\"", ((Context) contextBack).Name);
            Assert.Equal((Context) context, (Context) contextBack);

            // None has a null name, written as JSON null, and reads back equal to None.
            Assert.Equal("null", ((IJsonSerializableNew) Context.None).ToJsonElement().ToString());
            contextBack.FromJsonElement(Parse("null"));
            Assert.Equal(Context.None, (Context) contextBack);

            var date = new DateTime(2007, 6, 15, 20, 56, 30);
            JsonDateTime jsonDate = date;
            // The date is written as an ISO 8601 string with a Z suffix and reads back equal; a
            // number in place of the string throws ArgumentException or a subclass.
            string text = jsonDate.ToJsonElement().ToString();
            var dateBack = new JsonDateTime();
            dateBack.FromJsonElement(Parse(text));
            Assert.Equal("\"2007-06-15T20:56:30Z\"", text);
            Assert.Equal(date, (DateTime) dateBack);
            Assert.ThrowsAny<ArgumentException>(() => dateBack.FromJsonElement(Parse("5")));

            // Written in the Gregorian calendar whatever the culture, and Now in UTC as the Z says.
            CultureInfo culture = CultureInfo.CurrentCulture;
            string zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                // th-TH uses the Thai Buddhist calendar by default, whose year differs from the
                // Gregorian one, yet the conversion must give back the same date.
                CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                JsonDateTime thai = date;
                Assert.Equal(date, (DateTime) thai);
                Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
                TimeZoneInfo.ClearCachedData();
                // Tokyo is nine hours ahead of UTC, so a Now in local time would fall outside this
                // one-minute window around UtcNow.
                Assert.InRange((DateTime) dateBack.Now, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void MissingKeyReadsAsCallersDefault()
        {
            var empty = new JsonObject();

            // For a missing key Get returns the caller's default; for reference values it is that
            // same instance, not a copy.
            Assert.Equal(2.5f, empty.Get("f", 2.5f));
            Assert.Equal(7, empty.Get("i", 7));
            Assert.Same(JsonVector3.Forward, empty.Get("v", JsonVector3.Forward));
            Assert.Same(JsonKeyframe.DefaultArray, empty.Get("k", JsonKeyframe.DefaultArray));
            // With only h present, ColorHSV fills the missing s, v and a with 1.
            ColorHSV color = Json.ParseFromElement<ColorHSV>(Parse("{\"h\":10}"));
            Assert.Equal(new[] { 10f, 1f, 1f, 1f }, new[] { color.H, color.S, color.V, color.A });
        }

        [Fact]
        public void MalformedTextThrows()
        {
            // Each case breaks one rule: empty input, an unclosed object, trailing commas, a
            // missing colon, single quotes, a leading zero, no digits after '.', 'e' or '-',
            // unknown or short escapes, a raw newline in a string, an unclosed string, truncated
            // literals, or text after the value.
            string[] malformed = { "", "{", "[1,]", "{\"a\":1,}", "{\"a\" 1}", "{'a':1}", "01", "1.", "-", "1e",
                                   "\"\\x\"", "\"\\u12\"", "\"a\nb\"", "\"open", "tru", "nul", "[1] x", "{} {}" };

            foreach (string json in malformed)
            {
                Assert.Throws<FormatException>(() => Parse(json));
            }
            // A duplicate key is well-formed text but is rejected with ArgumentException, not
            // FormatException.
            Assert.Throws<ArgumentException>(() => Parse("{\"a\":1,\"a\":2}"));
        }

        [Fact]
        public void StringEscapesSurviveRoundTrip()
        {
            string text = "q\" b\\ s/ \b\f\n\r\t \u0001 é \U0001F600";

            string json = new JsonObject { { text, 1 } }.ToString();

            Assert.Equal("{\"q\\\" b\\\\ s/ \\b\\f\\n\\r\\t \\u0001 é \U0001F600\":1}", json);
            var pair = Assert.Single(new List<KeyValuePair<string, JsonElement>>(Parse(json).AsJsonObject()));
            Assert.Equal(text, pair.Key);
            Assert.Equal(text, Parse(new JsonPrimitive(text).ToString()).AsString());
            Assert.Equal("/é\U0001F600", Parse("\"\\/\\u00e9\\uD83D\\uDE00\"").AsString());
        }

        [Fact]
        public void JsonArraysWithEqualElementsInOrderAreEqual()
        {
            var one = new JsonPrimitive(1);
            // Two arrays are equal when their elements are equal in order: the shared primitive
            // and two [null] arrays parsed apart count as equal with equal hashes, and swapped
            // order does not.
            JsonElement a = new JsonArray { one, Parse("[null]") }, b = new JsonArray { one, Parse("[null]") };

            Assert.True(a.Equals(b));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.False(a.Equals(new JsonArray { Parse("[null]"), one }));
        }

        [Fact]
        public void JsonArrayConvertsToTypedArrays()
        {
            Assert.Equal(new[] { 1f, 2.5f, -3f }, Parse("[1,2.5,-3]").AsJsonArray().AsFloatArray());
            Assert.Equal(new[] { 12345678901L, 2L }, Parse("[12345678901,2]").AsJsonArray().AsLongArray());
            // Each one-element inner array reads as its single int, giving 1 and 2.
            Assert.Equal(new[] { 1, 2 }, Parse("[[1],[2]]").AsJsonArray().AsIntArray());
            Assert.Equal(new[] { true, false }, Parse("[true,false]").AsJsonArray().AsBoolArray());
            // A one-character string becomes a char, and JSON null stays null in a string array.
            Assert.Equal(new[] { 'c' }, Parse("[\"c\"]").AsJsonArray().AsCharArray());
            Assert.Equal(new[] { "a", null }, Parse("[\"a\",null]").AsJsonArray().AsStringArray());
            JsonVector2[] vectors = Parse("[" + V2 + "]").AsJsonArray().AsTypeArray<JsonVector2>();
            Assert.Equal(-2f, ((UnityEngine.Vector2) vectors[0]).y);
        }
    }
}
