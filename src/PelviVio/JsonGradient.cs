/*
 * Wraps a Unity Gradient so it can move through JSON as two arrays, "color_keys" and "alpha_keys",
 * whose elements are converted by the JsonGradientColorKey and JsonGradientAlphaKey wrappers.
 * Reading replaces both key sets, and writing builds the arrays from the current keys. The
 * implicit operators copy the key arrays into a new Gradient in both directions, so a wrapper and
 * a Gradient converted to or from it are separate objects.
 */
using System;
using UnityEngine;
using CoreGradient = UnityEngine.Gradient;
using CoreGradientColorKey = UnityEngine.GradientColorKey;
using CoreGradientAlphaKey = UnityEngine.GradientAlphaKey;

namespace PelviVio
{
    [Serializable]
    public class JsonGradient : IJsonSerializable
    {
        #region constructors

        public JsonGradient()
        {
            m_Value = new CoreGradient();
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private CoreGradient m_Value;

        #endregion unity assigned fields


        #region methods

        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // A missing key yields the empty DefaultArray. ConvertAll turns each element back into
            // a Unity key through that wrapper's implicit operator.
            m_Value.colorKeys = Array.ConvertAll(obj.Get("color_keys", JsonGradientColorKey.DefaultArray),
                                                 ck => (CoreGradientColorKey) ck);

            m_Value.alphaKeys = Array.ConvertAll(obj.Get("alpha_keys", JsonGradientAlphaKey.DefaultArray),
                                                 ak => (CoreGradientAlphaKey) ak);
        }


        public JsonObject ToJsonObject()
        {
            var colorKeys = new JsonArray(m_Value.colorKeys.Length);
            var alphaKeys = new JsonArray(m_Value.alphaKeys.Length);

            // Using an iterator pattern eliminates the need for an intermediate
            // object to be allocated. This avoids unnecessary garbage collection.
            foreach (CoreGradientColorKey colorKey in m_Value.colorKeys)
            {
                colorKeys.Add((JsonGradientColorKey) colorKey);
            }

            foreach (CoreGradientAlphaKey alphaKey in m_Value.alphaKeys)
            {
                alphaKeys.Add((JsonGradientAlphaKey) alphaKey);
            }

            return new JsonObject
                   {
                       {"color_keys", colorKeys},
                       {"alpha_keys", alphaKeys}
                   };
        }


        /// <summary>
        /// Returns a new Gradient rather than m_Value, so later changes made through the result's
        /// key setters leave this wrapper unchanged.
        /// </summary>
        public static implicit operator CoreGradient(JsonGradient gradient)
        {
            var tmpGradient = new CoreGradient
                              {
                                  alphaKeys = gradient.m_Value.alphaKeys,
                                  colorKeys = gradient.m_Value.colorKeys
                              };

            return tmpGradient;
        }


        public static implicit operator JsonGradient(CoreGradient gradient)
        {
            // Only the two key arrays are carried into a new Gradient held by a new wrapper, and
            // the source Gradient object itself is not kept.
            var apiGradient = new JsonGradient
                              {
                                  m_Value = new CoreGradient
                                            {
                                                alphaKeys = gradient.alphaKeys,
                                                colorKeys = gradient.colorKeys
                                            }
                              };

            return apiGradient;
        }

        #endregion methods


        #region properties

        /// <summary>
        /// Built by the implicit conversion from a freshly constructed Gradient, so it carries
        /// whatever keys a new Gradient starts with.
        /// </summary>
        public static readonly JsonGradient Default = new CoreGradient();
        #endregion properties
    } // class JsonGradient
}
