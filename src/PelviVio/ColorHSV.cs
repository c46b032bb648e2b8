/*
 * Stores a color as hue in degrees in [0, 360) and saturation, value and alpha in [0, 1], and
 * every write goes through setters that enforce those ranges. FromColor and ToColor convert to and
 * from Unity's RGB Color with the six-sector HSV formulas, and the implicit Color operators route
 * through them. The Vector4 operators differ: they copy the four HSV components directly and do no
 * RGB conversion. JSON reading and writing use the keys "h", "s", "v" and "a".
 */
using System;
using UnityEngine;
using CoreColor = UnityEngine.Color;
using CoreVector4 = UnityEngine.Vector4;

namespace PelviVio
{
    [Serializable]
    public struct ColorHSV
        : IJsonSerializable
    {
        #region constructors

        public ColorHSV(float h, float s, float v)
            : this(h, s, v, 1.0f)
        {
        }


        public ColorHSV(float h, float s, float v, float a)
        {
            // Hue wraps rather than clamps, so 370 becomes 10 and -30 becomes 330. Saturation,
            // value and alpha are clamped to [0, 1].
            m_H = Mathf.Repeat(h, 360.0f);
            m_S = Mathf.Clamp01(s);
            m_V = Mathf.Clamp01(v);
            m_A = Mathf.Clamp01(a);
        }

        #endregion constructors


        #region unity assigned fields

        [SerializeField]
        private float m_H;

        [SerializeField]
        private float m_S;

        [SerializeField]
        private float m_V;

        [SerializeField]
        private float m_A;

        #endregion unity assigned fields


        #region methods

        /// <summary>
        /// Value is the largest RGB channel, and saturation is the spread between the largest and
        /// smallest channels divided by that value. Hue depends on which channel is largest.
        /// Example: (1, 0.5, 0) gives max 1 and delta 1, so S is 1, and the red branch yields (0.5
        /// - 0) / 1 = 0.5, which times 60 gives H 30.
        /// </summary>
        public void FromColor(CoreColor color)
        {
            float min = Mathf.Min(
                Mathf.Min(color.r, color.g),
                color.b
                );

            float max = Mathf.Max(
                Mathf.Max(color.r, color.g),
                color.b
                );

            float delta = max - min;

            float v = max;

            // Black and gray have no defined hue. The -1 passes through the H setter and is stored
            // as 359, but ToColor never reads it because S is 0 and sends the color down the gray
            // path.
            if (Mathf.Approximately(max, 0.0f)
                || Mathf.Approximately(min, max))
            {
                H = -1.0f;
                S = 0.0f;
                V = v;
                A = color.a;

                return;
            }

            float s = delta / max;
            float h;

            // Exact float equality works here because max is a copy of one of the channels. The
            // red branch can go negative: (1, 0, 0.5) gives -0.5, times 60 is -30, which the H
            // setter wraps to 330.
            if (color.r == max)
            {
                h = (color.g - color.b) / delta;
            }
            else if (color.g == max)
            {
                h = 2.0f + (color.b - color.r) / delta;
            }
            else
            {
                h = 4.0f + (color.r - color.g) / delta;
            }

            h *= 60;

            H = h;
            S = s;
            V = v;
            A = color.a;
        }


        public CoreColor ToColor()
        {
            // Zero saturation means gray, so all three channels equal V and hue is ignored.
            if (S == 0.0f)
            {
                return new CoreColor(
                    V,
                    V,
                    V,
                    A
                    );
            }

            // i is the 60-degree sector, from 0 to 5 because H is never negative and always below
            // 360, and f is the position inside that sector. Example: H 30, S 1, V 1 gives i 0 and
            // f 0.5, so case 0 yields (1, 0.5, 0), which reverses the FromColor example.
            float tmpHue = H / 60.0f;
            int i = (int) (tmpHue);
            float f = tmpHue - i;

            var result = new CoreColor(
                0.0f,
                0.0f,
                0.0f,
                A
                );

            switch (i)
            {
                case 0:
                    result.r = V;
                    result.g = V * (1.0f - (S * (1.0f - f)));
                    result.b = V * (1.0f - S);
                    break;
                case 1:
                    result.r = V * (1.0f - (S * f));
                    result.g = V;
                    result.b = V * (1.0f - S);
                    break;
                case 2:
                    result.r = V * (1.0f - S);
                    result.g = V;
                    result.b = V * (1.0f - (S * (1.0f - f)));
                    break;
                case 3:
                    result.r = V * (1.0f - S);
                    result.g = V * (1.0f - (S * f));
                    result.b = V;
                    break;
                case 4:
                    result.r = V * (1.0f - (S * (1.0f - f)));
                    result.g = V * (1.0f - S);
                    result.b = V;
                    break;
                // Covers sector 5, hues from 300 up to 360.
                default:
                    result.r = V;
                    result.g = V * (1.0f - S);
                    result.b = V * (1.0f - (S * f));
                    break;
            }

            return result;
        }


        /// <summary>
        /// Missing keys fall back to h 0, s 1, v 1 and a 1, which ToColor turns into opaque pure
        /// red. The values read pass through the setters, so they are wrapped or clamped.
        /// </summary>
        public void FromJsonObject(JsonObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            H = obj.Get("h", 0.0f);
            S = obj.Get("s", 1.0f);
            V = obj.Get("v", 1.0f);
            A = obj.Get("a", 1.0f);
        }


        public JsonObject ToJsonObject()
        {
            return new JsonObject
                   {
                       {"h", H},
                       {"s", S},
                       {"v", V},
                       {"a", A}
                   };
        }


        public static implicit operator ColorHSV(CoreColor color)
        {
            // Starts from an all-zero instance, and FromColor then overwrites all four components.
            var result = new ColorHSV();
            result.FromColor(color);
            return result;
        }


        public static implicit operator CoreColor(ColorHSV color)
        {
            return color.ToColor();
        }


        public static implicit operator ColorHSV(CoreVector4 vector)
        {
            // Treats x, y, z and w as h, s, v and a, not as RGBA, and the constructor wraps and
            // clamps them.
            return new ColorHSV(vector.x, vector.y, vector.z, vector.w);
        }


        public static implicit operator CoreVector4(ColorHSV color)
        {
            return new CoreVector4(color.H, color.S, color.V, color.A);
        }

        #endregion methods


        #region properties

        public float H
        {
            get { return m_H; }
            set { m_H = Mathf.Repeat(value, 360.0f); }
        } // Hue


        public float S
        {
            get { return m_S; }
            set { m_S = Mathf.Clamp01(value); }
        } // Saturation


        public float V
        {
            get { return m_V; }
            set { m_V = Mathf.Clamp01(value); }
        } // Value


        public float A
        {
            get { return m_A; }
            set { m_A = Mathf.Clamp01(value); }
        } // Alpha


        /// <summary>
        /// Read-only indexed access in H, S, V, A order. Any other index throws.
        /// </summary>
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return H;
                    case 1:
                        return S;
                    case 2:
                        return V;
                    case 3:
                        return A;
                    default:
                        throw new ArgumentOutOfRangeException("index");
                }
            }
        }

        #endregion properties
    } // struct ColorHSV
}
