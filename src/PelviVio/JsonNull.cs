/*
 * Represents JSON null through one shared instance, whose text is null and whose only supported
 * conversion is AsString returning null.
 */
using System;
using System.Text;

namespace PelviVio {
    public sealed class JsonNull : JsonElement {
        public static readonly String NullString = "null";
        public static readonly JsonNull Instance = new JsonNull();

        public override Boolean Equals(Object obj) {
            // Any JsonNull equals any other, and hashing by type keeps that consistent with
            // Equals.
            return this == obj || obj is JsonNull;
        }

        public override Int32 GetHashCode() {
            return GetType().GetHashCode();
        }

        /// <returns>null</returns>
        public override String AsString() {
            return null;
        }

        public override JsonElement DeepCopy() {
            // JsonNull holds no state, so returning the shared instance is enough for a copy.
            return Instance;
        }

        public override String ToString() {
            return NullString;
        }

        internal override void Append(StringBuilder builder) {
            builder.Append(NullString);
        }
    }
}
