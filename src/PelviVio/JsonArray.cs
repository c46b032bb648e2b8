/*
 * Wraps a list of JsonElement as a mutable JSON array that fits into the JsonElement tree. The
 * sequence constructors, Add, Insert and the indexer setter all normalise what they take in: a
 * null becomes the shared JsonNull.Instance and a scalar becomes a JsonPrimitive. Reading relies
 * on each element's own As methods. The scalar As overrides unwrap a one-element array, and the
 * As...Array methods convert every element in order. Equals, GetHashCode and Append all walk the
 * list in order, so element order matters for equality, hashing and the written text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PelviVio {
    public sealed class JsonArray : JsonElement, IList<JsonElement> {
        /// <summary>
        /// Holds no null entries, because every path that writes here swaps null for
        /// JsonNull.Instance, and AddAll only copies entries from another JsonArray that keeps the
        /// same rule.
        /// </summary>
        private readonly List<JsonElement> _elements;

        public JsonArray() {
            _elements = new List<JsonElement>();
        }

        /// <summary>
        /// Only presizes the list, so Count is still 0; a negative capacity makes List throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public JsonArray(Int32 capacity) {
            _elements = new List<JsonElement>(capacity);
        }

        /// <summary>
        /// Each item goes through Add(JsonElement), so null items are stored as JsonNull; a null
        /// sequence makes the foreach throw NullReferenceException.
        /// </summary>
        public JsonArray(IEnumerable<JsonElement> values) {
            _elements = new List<JsonElement>();
            foreach (JsonElement value in values) {
                Add(value);
            }
        }

        /// <summary>
        /// Each item is converted by its own ToJsonObject, and a null item becomes JsonNull instead
        /// of throwing.
        /// </summary>
        public JsonArray(IEnumerable<IJsonSerializable> values) {
            _elements = new List<JsonElement>();
            foreach (IJsonSerializable value in values) {
                Add(value);
            }
        }

        public JsonArray(IEnumerable<IJsonSerializableNew> values) {
            _elements = new List<JsonElement>();
            foreach (IJsonSerializableNew value in values) {
                Add(value);
            }
        }

        /// <summary>
        /// The compiler picks a typed constructor from the sequence's static element type; new
        /// JsonArray(new[] { true, false }) calls Add(Boolean) twice and yields two JsonPrimitive
        /// entries.
        /// </summary>
        public JsonArray(IEnumerable<Boolean> values) {
            _elements = new List<JsonElement>();
            foreach (Boolean value in values) {
                Add(value);
            }
        }

        public JsonArray(IEnumerable<Byte> values) {
            _elements = new List<JsonElement>();
            foreach (Byte value in values) {
                Add(value);
            }
        }

        public JsonArray(IEnumerable<Char> values) {
            _elements = new List<JsonElement>();
            foreach (Char value in values) {
                Add(value);
            }
        }

        public JsonArray(IEnumerable<Single> values) {
            _elements = new List<JsonElement>();
            foreach (Single value in values) {
                Add(value);
            }
        }

        public JsonArray(IEnumerable<Double> values) {
            _elements = new List<JsonElement>();
            foreach (Double value in values) {
                Add(value);
            }
        }

        public JsonArray(IEnumerable<Int16> values) {
            _elements = new List<JsonElement>();
            foreach (Int16 value in values) {
                Add(value);
            }
        }

        public JsonArray(IEnumerable<Int32> values) {
            _elements = new List<JsonElement>();
            foreach (Int32 value in values) {
                Add(value);
            }
        }

        public JsonArray(IEnumerable<Int64> values) {
            _elements = new List<JsonElement>();
            foreach (Int64 value in values) {
                Add(value);
            }
        }

        /// <summary>
        /// Null strings become JsonNull, so { "a", null } gives a JsonPrimitive followed by
        /// JsonNull.Instance.
        /// </summary>
        public JsonArray(IEnumerable<String> values) {
            _elements = new List<JsonElement>();
            foreach (String value in values) {
                Add(value);
            }
        }

        #region IList<JsonElement>
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public JsonElement this[Int32 index] {
            get {
                // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from List.
                return _elements[index];
            }
            set {
                // Assigning null stores JsonNull.Instance, so reading the slot back gives a
                // JsonNull, not null.
                _elements[index] = value ?? JsonNull.Instance;
            }
        }

        public Int32 Count {
            get {
                return _elements.Count;
            }
        }

        /// <summary>
        /// Returns false because every IList member edits the list in place.
        /// </summary>
        public Boolean IsReadOnly {
            get {
                return false;
            }
        }

        /// <summary>
        /// Matching uses element Equals. Every JsonNull counts as equal, so
        /// IndexOf(JsonNull.Instance) finds the first null entry, while IndexOf(null) returns -1
        /// because the list stores no nulls.
        /// </summary>
        public Int32 IndexOf(JsonElement item) {
            return _elements.IndexOf(item);
        }

        /// <summary>
        /// An index equal to Count appends; a larger index throws ArgumentOutOfRangeException.
        /// </summary>
        public void Insert(Int32 index, JsonElement value) {
            _elements.Insert(index, value ?? JsonNull.Instance);
        }

        public void Insert(Int32 index, IJsonSerializable value) {
            _elements.Insert(index, value == null ? JsonNull.Instance : value.ToJsonObject());
        }

        /// <summary>
        /// IJsonSerializableNew values go through ToJsonElement, while IJsonSerializable values go
        /// through ToJsonObject.
        /// </summary>
        public void Insert(Int32 index, IJsonSerializableNew value) {
            _elements.Insert(index, value == null ? JsonNull.Instance : value.ToJsonElement());
        }

        public void Insert(Int32 index, Boolean value) {
            _elements.Insert(index, new JsonPrimitive(value));
        }

        public void Insert(Int32 index, Byte value) {
            _elements.Insert(index, new JsonPrimitive(value));
        }

        public void Insert(Int32 index, Char value) {
            _elements.Insert(index, new JsonPrimitive(value));
        }

        public void Insert(Int32 index, Single value) {
            _elements.Insert(index, new JsonPrimitive(value));
        }

        public void Insert(Int32 index, Double value) {
            _elements.Insert(index, new JsonPrimitive(value));
        }

        public void Insert(Int32 index, Int16 value) {
            _elements.Insert(index, new JsonPrimitive(value));
        }

        public void Insert(Int32 index, Int32 value) {
            _elements.Insert(index, new JsonPrimitive(value));
        }

        public void Insert(Int32 index, Int64 value) {
            _elements.Insert(index, new JsonPrimitive(value));
        }

        public void Insert(Int32 index, String value) {
            _elements.Insert(index, value == null ? JsonNull.Instance : new JsonPrimitive(value));
        }

        public void RemoveAt(Int32 index) {
            _elements.RemoveAt(index);
        }

        public void Add(JsonElement value) {
            _elements.Add(value ?? JsonNull.Instance);
        }

        public void Add(IJsonSerializable value) {
            _elements.Add(value == null ? JsonNull.Instance : value.ToJsonObject());
        }

        public void Add(IJsonSerializableNew value) {
            _elements.Add(value == null ? JsonNull.Instance : value.ToJsonElement());
        }

        public void Add(Boolean value) {
            _elements.Add(new JsonPrimitive(value));
        }

        public void Add(Byte value) {
            _elements.Add(new JsonPrimitive(value));
        }

        public void Add(Char value) {
            _elements.Add(new JsonPrimitive(value));
        }

        public void Add(Single value) {
            _elements.Add(new JsonPrimitive(value));
        }

        public void Add(Double value) {
            _elements.Add(new JsonPrimitive(value));
        }

        public void Add(Int16 value) {
            _elements.Add(new JsonPrimitive(value));
        }

        public void Add(Int32 value) {
            _elements.Add(new JsonPrimitive(value));
        }

        public void Add(Int64 value) {
            _elements.Add(new JsonPrimitive(value));
        }

        public void Add(String value) {
            _elements.Add(value == null ? JsonNull.Instance : new JsonPrimitive(value));
        }

        public void Clear() {
            _elements.Clear();
        }

        /// <summary>
        /// Uses the same element Equals as IndexOf; Remove takes out only the first match.
        /// </summary>
        public Boolean Contains(JsonElement item) {
            return _elements.Contains(item);
        }

        /// <summary>
        /// Copies element references into the target array, so both the target and this array point
        /// at the same elements.
        /// </summary>
        public void CopyTo(JsonElement[] array, Int32 arrayIndex) {
            _elements.CopyTo(array, arrayIndex);
        }

        public Boolean Remove(JsonElement item) {
            return _elements.Remove(item);
        }

        /// <summary>
        /// Appends the other array's element references, not copies, so a later change to a shared
        /// element shows in both arrays; call DeepCopy on the source first to keep them apart.
        /// </summary>
        public void AddAll(JsonArray array) {
            _elements.AddRange(array);
        }

        public IEnumerator<JsonElement> GetEnumerator() {
            return _elements.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// The copy is presized, and each child is copied through its own DeepCopy, so nested
        /// arrays come out independent; copy.Add still turns a null result into JsonNull.
        /// </summary>
        public override JsonElement DeepCopy() {
            JsonArray copy = new JsonArray(_elements.Count);
            foreach (JsonElement element in _elements) {
                copy.Add(element.DeepCopy());
            }

            return copy;
        }

        /// <summary>
        /// Treats a one-element array as its only value, so [true] gives true and [[true]] recurses
        /// into the inner array and also gives true. An empty array, or one with two or more
        /// elements, throws InvalidOperationException, and the scalar overrides below follow the
        /// same rule.
        /// </summary>
        public override Boolean AsBool() {
            if (_elements.Count == 1) {
                return _elements[0].AsBool();
            }

            throw new InvalidOperationException();
        }

        public override Byte AsByte() {
            if (_elements.Count == 1) {
                return _elements[0].AsByte();
            }

            throw new InvalidOperationException();
        }

        public override Char AsChar() {
            if (_elements.Count == 1) {
                return _elements[0].AsChar();
            }

            throw new InvalidOperationException();
        }

        public override Single AsFloat() {
            if (_elements.Count == 1) {
                return _elements[0].AsFloat();
            }

            throw new InvalidOperationException();
        }

        public override Double AsDouble() {
            if (_elements.Count == 1) {
                return _elements[0].AsDouble();
            }

            throw new InvalidOperationException();
        }

        public override Int16 AsShort() {
            if (_elements.Count == 1) {
                return _elements[0].AsShort();
            }

            throw new InvalidOperationException();
        }

        public override Int32 AsInt() {
            if (_elements.Count == 1) {
                return _elements[0].AsInt();
            }

            throw new InvalidOperationException();
        }

        public override Int64 AsLong() {
            if (_elements.Count == 1) {
                return _elements[0].AsLong();
            }

            throw new InvalidOperationException();
        }

        public override String AsString() {
            if (_elements.Count == 1) {
                // A lone JsonNull element yields null here, because JsonNull.AsString returns
                // null.
                return _elements[0].AsString();
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Converts slot by slot through each element's own AsBool. An element that can't convert
        /// throws partway through, so no array is returned, and an empty array gives an empty
        /// result.
        /// </summary>
        public Boolean[] AsBoolArray() {
            Boolean[] result = new Boolean[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                result[index] = _elements[index].AsBool();
            }

            return result;
        }

        public Byte[] AsByteArray() {
            Byte[] result = new Byte[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                result[index] = _elements[index].AsByte();
            }

            return result;
        }

        public Char[] AsCharArray() {
            Char[] result = new Char[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                result[index] = _elements[index].AsChar();
            }

            return result;
        }

        public Single[] AsFloatArray() {
            Single[] result = new Single[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                result[index] = _elements[index].AsFloat();
            }

            return result;
        }

        public Double[] AsDoubleArray() {
            Double[] result = new Double[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                result[index] = _elements[index].AsDouble();
            }

            return result;
        }

        public Int16[] AsShortArray() {
            Int16[] result = new Int16[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                result[index] = _elements[index].AsShort();
            }

            return result;
        }

        /// <summary>
        /// For [1, null] this fails at index 1, because JsonNull keeps the base AsInt, which throws
        /// NotSupportedException naming JsonNull.
        /// </summary>
        public Int32[] AsIntArray() {
            Int32[] result = new Int32[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                result[index] = _elements[index].AsInt();
            }

            return result;
        }

        public Int64[] AsLongArray() {
            Int64[] result = new Int64[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                result[index] = _elements[index].AsLong();
            }

            return result;
        }

        /// <summary>
        /// Unlike the numeric versions, a JsonNull element gives a null entry here, because
        /// JsonNull.AsString returns null.
        /// </summary>
        public String[] AsStringArray() {
            String[] result = new String[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                result[index] = _elements[index].AsString();
            }

            return result;
        }

        public T[] AsTypeArray<T>() where T : IJsonSerializable, new() {
            T[] result = new T[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                // For a reference type default(T) is null, so a fresh instance is built; for a
                // value type default(T) is not null and is used as the starting value.
                T item = default(T) == null ? new T() : default(T);
                // Every element must be a JsonObject; a JsonNull or primitive element makes
                // AsJsonObject throw InvalidCastException.
                item.FromJsonObject(_elements[index].AsJsonObject());
                result[index] = item;
            }

            return result;
        }

        public T[] AsScriptableObjectArray<T>() where T : UnityEngine.ScriptableObject, IJsonSerializable {
            T[] result = new T[_elements.Count];
            for (Int32 index = 0; index < _elements.Count; index++) {
                // A ScriptableObject is created through CreateInstance, as Unity requires, rather
                // than a constructor; each element gets its own new instance, which the caller
                // then owns.
                T item = UnityEngine.ScriptableObject.CreateInstance<T>();
                item.FromJsonObject(_elements[index].AsJsonObject());
                result[index] = item;
            }

            return result;
        }
        
        /// <summary>
        /// Equal when both hold equal elements in the same order.
        /// </summary>
        public override Boolean Equals(Object obj) {
            // True for the same instance, or for another JsonArray whose lists match element by
            // element in order under the elements' Equals, so [1,2] and [2,1] differ.
            return this == obj || obj is JsonArray && System.Linq.Enumerable.SequenceEqual(_elements, ((JsonArray) obj)._elements);
        }

        public override Int32 GetHashCode() {
            // Folds each element's hash in order as hash * 31 + elementHash, so an empty array
            // hashes to 17 and one element with hash h gives 527 + h. Large values wrap in the
            // default unchecked context, and the hash changes whenever the contents change.
            Int32 hash = 17;
            foreach (JsonElement element in _elements) {
                hash = hash * 31 + element.GetHashCode();
            }

            return hash;
        }

        public override String ToString() {
            StringBuilder builder = new StringBuilder();
            // Builds the text directly through Append instead of the base ToString route.
            Append(builder);
            return builder.ToString();
        }

        internal override void Append(StringBuilder builder) {
            builder.Append("[");
            // Writes the first element bare and puts a comma before each later one, with no
            // spaces, so an empty array gives [] and two nulls give [null,null].
            if (_elements.Count > 0) {
                _elements[0].Append(builder);
                for (Int32 index = 1; index < _elements.Count; index++) {
                    builder.Append(",");
                    _elements[index].Append(builder);
                }
            }
            builder.Append("]");
        }
    }

}
