/*
 * Defines the shared base of the JSON tree. Its type tests and As casts check the concrete
 * subclass, its scalar As methods throw unless a subclass overrides them, and its Append hook lets
 * container types write their children into one StringBuilder.
 */
using System;
using System.Text;

namespace PelviVio {
    public abstract class JsonElement {        
        public Boolean IsJsonPrimitive {
            get {
                return this is JsonPrimitive;
            }
        }

        public Boolean IsJsonNull {
            get {
                return this is JsonNull;
            }
        }

        public Boolean IsJsonArray {
            get {
                return this is JsonArray;
            }
        }

        public Boolean IsJsonObject {
            get {
                return this is JsonObject;
            }
        }

        /// <summary>
        /// Each subclass returns its own copy, and JsonArray relies on it to copy children
        /// recursively.
        /// </summary>
        public abstract JsonElement DeepCopy();

        /// <exception cref="NotSupportedException" />
        public virtual Boolean AsBool() {
            // The default for every scalar As method; a subclass overrides only the conversions it
            // supports, and the message is the runtime type name, such as JsonNull.
            throw new NotSupportedException(GetType().Name);
        }

        /// <exception cref="NotSupportedException" />
        public virtual Byte AsByte() {
            throw new NotSupportedException(GetType().Name);
        }

        /// <exception cref="NotSupportedException" />
        public virtual Char AsChar() {
            throw new NotSupportedException(GetType().Name);
        }

        /// <exception cref="NotSupportedException" />
        public virtual Single AsFloat() {
            throw new NotSupportedException(GetType().Name);
        }

        /// <exception cref="NotSupportedException" />
        public virtual Double AsDouble() {
            throw new NotSupportedException(GetType().Name);
        }

        /// <exception cref="NotSupportedException" />
        public virtual Int16 AsShort() {
            throw new NotSupportedException(GetType().Name);
        }

        /// <exception cref="NotSupportedException" />
        public virtual Int32 AsInt() {
            throw new NotSupportedException(GetType().Name);
        }

        /// <exception cref="NotSupportedException" />
        public virtual Int64 AsLong() {
            throw new NotSupportedException(GetType().Name);
        }

        /// <exception cref="NotSupportedException" />
        public virtual String AsString() {
            throw new NotSupportedException(GetType().Name);
        }

        /// <exception cref="InvalidCastException" />
        public JsonArray AsJsonArray() {
            // The Is test chooses between returning the cast instance and throwing
            // InvalidCastException with the full type name; the three casts below work the same
            // way.
            return IsJsonArray ? this as JsonArray : throw new InvalidCastException($"{GetType()} is not a JsonArray.");
        }

        /// <exception cref="InvalidCastException" />
        public JsonNull AsJsonNull() {
            return IsJsonNull ? this as JsonNull : throw new InvalidCastException($"{GetType()} is not a JsonNull.");
        }

        /// <exception cref="InvalidCastException" />
        public JsonObject AsJsonObject() {
            return IsJsonObject ? this as JsonObject : throw new InvalidCastException($"{GetType()} is not a JsonObject.");
        }

        /// <exception cref="InvalidCastException" />
        public JsonPrimitive AsJsonPrimitive() {
            return IsJsonPrimitive ? this as JsonPrimitive : throw new InvalidCastException($"{GetType()} is not a JsonPrimitive.");
        }

        public override String ToString() {
            // Goes through Json.SerializeFromElement; JsonArray and JsonNull override this method
            // with their own text.
            return Json.SerializeFromElement(this);
        }
        
        /// <summary>
        /// Writes nothing by default, so a subclass that doesn't override it adds no text where
        /// JsonArray.Append writes its children.
        /// </summary>
        internal virtual void Append(StringBuilder builder) {

        }
    }
}
