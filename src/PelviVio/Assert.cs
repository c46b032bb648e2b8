using System;

namespace PelviVio {
    /// <summary>
    /// Argument checks of the PelviVio code. A failed check throws; nothing is only logged. Internal,
    /// so it never clashes with a test framework's Assert in code that imports PelviVio.
    /// </summary>
    internal static class Assert {
        /// <exception cref="ArgumentNullException" />
        public static void IsNotNull(Object value) {
            IsNotNull(value, "Value is null.");
        }

        /// <exception cref="ArgumentNullException" />
        public static void IsNotNull(Object value, String message) {
            if (value == null) {
                throw new ArgumentNullException(null, message);
            }
        }

        /// <exception cref="ArgumentException" />
        public static void IsTrue(Boolean condition) {
            if (!condition) {
                throw new ArgumentException("Condition is false.");
            }
        }
    }
}
