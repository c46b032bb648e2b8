using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PelviVio {
    /// <summary>
    /// String-keyed elements kept in the order they were added. Add throws ArgumentException on a
    /// repeated key, like Dictionary.Add, and turns a null value into JsonNull.Instance. Each Get
    /// returns the caller's default when the key is missing.
    /// </summary>
    public sealed class JsonObject : JsonElement, IEnumerable<KeyValuePair<String, JsonElement>> {
        private readonly List<KeyValuePair<String, JsonElement>> _pairs;
        private readonly Dictionary<String, JsonElement> _elements;

        public JsonObject() {
            _pairs = new List<KeyValuePair<String, JsonElement>>();
            _elements = new Dictionary<String, JsonElement>();
        }

        public Int32 Count {
            get {
                return _pairs.Count;
            }
        }

        public void Add(String key, JsonElement value) {
            JsonElement element = value ?? JsonNull.Instance;
            // The dictionary goes first, so a repeated key throws before the order list changes.
            _elements.Add(key, element);
            _pairs.Add(new KeyValuePair<String, JsonElement>(key, element));
        }

        /// <summary>
        /// Stores the result of the value's ToJsonObject.
        /// </summary>
        public void Add(String key, IJsonSerializable value) {
            Add(key, value == null ? null : value.ToJsonObject());
        }

        public void Add(String key, Single value) {
            Add(key, new JsonPrimitive(value));
        }

        public void Add(String key, Int32 value) {
            Add(key, new JsonPrimitive(value));
        }

        public Single Get(String key, Single defaultValue) {
            JsonElement element;
            return _elements.TryGetValue(key, out element) ? element.AsFloat() : defaultValue;
        }

        public Int32 Get(String key, Int32 defaultValue) {
            JsonElement element;
            return _elements.TryGetValue(key, out element) ? element.AsInt() : defaultValue;
        }

        /// <summary>
        /// A present key gives a new T read with FromJsonObject; the element must be a JsonObject.
        /// A missing key gives defaultValue itself, not a copy.
        /// </summary>
        public T Get<T>(String key, T defaultValue) where T : IJsonSerializable, new() {
            JsonElement element;
            if (!_elements.TryGetValue(key, out element)) {
                return defaultValue;
            }

            T result = new T();
            result.FromJsonObject(element.AsJsonObject());
            return result;
        }

        /// <summary>
        /// A present key gives a new array read with JsonArray.AsTypeArray; the element must be a
        /// JsonArray of JsonObjects.
        /// </summary>
        public T[] Get<T>(String key, T[] defaultValue) where T : IJsonSerializable, new() {
            JsonElement element;
            return _elements.TryGetValue(key, out element) ? element.AsJsonArray().AsTypeArray<T>() : defaultValue;
        }

        public IEnumerator<KeyValuePair<String, JsonElement>> GetEnumerator() {
            return _pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public override JsonElement DeepCopy() {
            JsonObject copy = new JsonObject();
            foreach (KeyValuePair<String, JsonElement> pair in _pairs) {
                copy.Add(pair.Key, pair.Value.DeepCopy());
            }

            return copy;
        }

        public override String ToString() {
            StringBuilder builder = new StringBuilder();
            Append(builder);
            return builder.ToString();
        }

        /// <summary>
        /// Writes compact JSON in insertion order, for example {"x":1,"y":2}.
        /// </summary>
        internal override void Append(StringBuilder builder) {
            builder.Append("{");
            for (Int32 index = 0; index < _pairs.Count; index++) {
                if (index > 0) {
                    builder.Append(",");
                }

                JsonPrimitive.AppendString(builder, _pairs[index].Key);
                builder.Append(":");
                _pairs[index].Value.Append(builder);
            }
            builder.Append("}");
        }
    }
}
