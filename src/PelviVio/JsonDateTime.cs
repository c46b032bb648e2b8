/*
 * Holds a timestamp as text in a fixed year-month-day T time Z layout and exchanges it with JSON
 * as a string primitive. Conversions to and from DateTime format and parse that layout with
 * invariant culture, so the stored text is the only state.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace PelviVio
{
    [Serializable]
    public class JsonDateTime : IJsonSerializableNew
    {
        #region constants

        /// <summary>
        ///   Format is universal sortable (ISO 8601).
        ///   Example: 2007-06-15T20:56:30Z
        /// </summary>
        private const string _PARSE_FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";

        #endregion constants


        #region unity assigned fields

        [SerializeField]
        private string m_Value;

        #endregion unity assigned fields


        #region constructors

        /// <summary>
        /// Ticks of a default DateTime are 0, so this stores "0001-01-01T00:00:00Z".
        /// </summary>
        public JsonDateTime()
            : this((int) new DateTime().Ticks)
        {
        }


        /// <summary>
        /// Ticks count 100-nanosecond units from 0001-01-01, so an int reaches at most about 214.7
        /// seconds past that instant.
        /// </summary>
        public JsonDateTime(int ticks)
        {
            m_Value = new DateTime(ticks).ToString(_PARSE_FORMAT, CultureInfo.InvariantCulture);
        }

        #endregion constructors


        #region methods

        public void FromJsonElement(JsonElement element)
        {
            Assert.IsNotNull(element);
            Assert.IsTrue(element.IsJsonPrimitive);
            Assert.IsTrue(element.AsJsonPrimitive()
                                 .IsString);

            m_Value = element.AsString();
        }


        public JsonElement ToJsonElement()
        {
            return new JsonPrimitive(m_Value);
        }


        public static implicit operator DateTime(JsonDateTime dateTime)
        {
            // ParseExact throws FormatException when m_Value does not match the layout, for
            // example after reading a JSON string in another format.
            return DateTime.ParseExact(dateTime.m_Value, _PARSE_FORMAT, DateTimeFormatInfo.InvariantInfo);
        }


        /// <summary>
        /// No time-zone conversion happens because the trailing Z is literal text, so the caller
        /// must pass a UTC value for the stored text to be accurate.
        /// </summary>
        public static implicit operator JsonDateTime(DateTime dateTime)
        {
            return new JsonDateTime
                   {
                       m_Value = dateTime.ToString(_PARSE_FORMAT, CultureInfo.InvariantCulture)
                   };
        }

        #endregion methods


        #region properties

        public JsonDateTime Now
        {
            get
            {
                // DateTime => Implicit Conversion => JsonDateTime, in UTC as the format's 'Z' says
                JsonDateTime jsonDateTime = DateTime.UtcNow;

                return jsonDateTime;
            } // get
        }

        #endregion properties
    } // class JsonDateTime
}
