/*
 * Converts between JsonElement trees, plain .NET objects, IJsonSerializable types and JSON text,
 * and re-indents JSON strings. ObjectFromElement and ElementFromObject recurse through nested
 * arrays and objects, mapping them to and from List<object> and Dictionary<string, object>.
 * Parsing text is handed to PelviVio.Internal.Json, while Format works on raw characters without
 * parsing them.
 */
namespace PelviVio {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;

	using Ionic.Zip;

	using PelviVio.Internal;

	public static class Json {
		/// <summary>
		/// Deserializes the JSON string to element.
		/// </summary>
		public static JsonElement DeserializeToElement(string json) {
			return PelviVio.Internal.Json.Deserialize(json);
		}

		/// <summary>
		/// Serializes the element to a JSON string. Format.
		/// </summary>
		/// <param name="elt">Element.</param>
		public static string SerializeFromElement(JsonElement elt) {
			return elt.ToString();
		}

		/// <summary>
		/// Parse the elt into an object of the given type.
		/// </summary>
		/// <param name="elt">Element.</param>
		/// <typeparam name="T">Type of the object.</typeparam>
		public static T ParseFromElement<T>(JsonElement elt) where T : IJsonSerializable, new() {
			T obj = new T();
			// elt is read through AsJsonObject, so it is expected to be a JSON object rather than
			// an array or a primitive.
			obj.FromJsonObject(elt.AsJsonObject());
			return obj;
		}

		/// <summary>
		/// Converts an object to an equivalient JsonElement.
		/// </summary>
		/// <returns>The element.</returns>
		/// <param name="obj">Object.</param>
		/// <typeparam name="T">Type of the given object.</typeparam>
		public static JsonElement ParseToElement<T>(T obj) where T : IJsonSerializable {
			return obj.ToJsonObject();
		}

		/// <summary>
		/// Any element that is not a primitive, array or object yields null. For example,
		/// {"a":[1,true]} gives a dictionary whose "a" entry maps to a two-item List&lt;object&gt;.
		/// </summary>
		public static object ObjectFromElement(JsonElement elt) {
			if(elt is JsonPrimitive) {
				return elt.AsJsonPrimitive().Value;
			}
			else if(elt is JsonArray) {
				JsonArray array = elt.AsJsonArray();

				List<object> objList = new List<object>(array.Count);
				foreach(JsonElement innerElt in array) {
					objList.Add(ObjectFromElement(innerElt));
				}

				return objList;
			}
			else if(elt is JsonObject) {
				JsonObject obj = elt.AsJsonObject();

				Dictionary<string, object> dict = new Dictionary<string, object>(obj.Count);
				foreach(KeyValuePair<string, JsonElement> pair in obj) {
					dict.Add(pair.Key, ObjectFromElement(pair.Value));
				}

				return dict;
			}

			return null;
		}

		public static JsonElement ElementFromObject(object obj) {
			if(obj is IDictionary) {
				JsonObject jsonObj = new JsonObject();
				foreach(DictionaryEntry kvp in (obj as IDictionary)) {
					if(!(kvp.Key is string)) {
						throw new NotSupportedException("Dictionary keys must be of type string.");
					}

					jsonObj.Add((string)kvp.Key, ElementFromObject(kvp.Value));
				}
				return jsonObj;
			}
			else if(obj is IEnumerable<KeyValuePair<string, object>>) {
				JsonObject jsonObj = new JsonObject();
				foreach(KeyValuePair<string, object> kvp in (obj as IEnumerable<KeyValuePair<string, object>>)) {
					jsonObj.Add(kvp.Key, ElementFromObject(kvp.Value));
				}
				return jsonObj;
			}
			else if(obj is int
			|| obj is long
			|| obj is short
			|| obj is float
			|| obj is double
			|| obj is byte
			|| obj is bool
			|| obj is char
			|| obj is string) {
				return new JsonPrimitive(obj);
			}
			else if(obj is IEnumerable) {
				JsonArray jsonArray = new JsonArray();
				foreach(object o in (obj as IEnumerable)) {
					jsonArray.Add(ElementFromObject(o));
				}

				return jsonArray;
			}

			// Reached for null and for values of unlisted types that are not enumerable, such as
			// decimal or uint.
			return new JsonNull();
		}

		/// <summary>
		/// Adds a line break after '{', '[' and ',' and before '}' and ']', indents five spaces per
		/// level, and puts a space after ':', except inside string literals. Existing whitespace is
		/// kept. For example, {"a":1} becomes {, then a line of five spaces followed by "a": 1,
		/// then }.
		/// </summary>
		public static string Format(string json) {
			int indent = 0;
			bool quoted = false;
			StringBuilder str = new StringBuilder();
			for (int i = 0; i < json.Length; i++) {
				char ch = json[i];
				switch (ch) {
					case '{':
					case '[':
						str.Append(ch);
						if (!quoted) {
							str.AppendLine();
							indent++;
							for (int j = 0; j < indent; j++) {
								str.Append("     ");
							}
						}
						break;
					case '}':
					case ']':
						if (!quoted) {
							str.AppendLine();
							indent--;
							for (int j = 0; j < indent; j++) {
								str.Append("     ");
							}
						}
						str.Append(ch);
						break;
					case '"':
						str.Append(ch);
						// A quote is escaped only when an odd number of backslashes directly
						// precede it. In "a\"b" the middle quote has one backslash and stays
						// inside the string, while in "a\\" the last quote has two and closes it.
						bool escaped = false;
						int index = i;
						while (index > 0 && json[--index] == '\\') {
							escaped = !escaped;
						}
						
						if (!escaped) {
							quoted = !quoted;
						}
						break;
					case ',':
						str.Append(ch);
						if (!quoted) {
							str.AppendLine();
							for (int j = 0; j < indent; j++) {
								str.Append("     ");
							}
						}
						break;
					case ':':
						str.Append(ch);
						if (!quoted) {
							str.Append(" ");
						}
						break;
					default:
						str.Append(ch);
						break;
				}
			}
			
			return str.ToString();
		}
	}
}
