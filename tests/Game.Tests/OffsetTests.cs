/*
 * Tests the OffsetFloat, OffsetVector2 and OffsetVector3 types. With the None type the origin
 * comes back unchanged, Fixed adds FixedOffset to it, and RandomRadius returns a value whose
 * length lies between InnerRadius and OuterRadius. Each offset is built with Blank, so only the
 * fields a test sets carry values. Results are checked both with and without a RetroRandom
 * argument.
 */
namespace Game.Tests
{
    using System.Runtime.CompilerServices;
    using PelviVio;
    using UnityEngine;
    using Xunit;
    using Assert = Xunit.Assert;

    public class OffsetTests
    {
        // The offsets have only a copy constructor (Unity's serializer makes the first one).
        static T Blank<T>() { return (T)RuntimeHelpers.GetUninitializedObject(typeof(T)); }
        /// <summary>
        /// Magnitude worked out from the components; Vector2 results reach it through Unity's
        /// implicit conversion, with z = 0.
        /// </summary>
        static float Length(Vector3 v) { return Mathf.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z); }
        /// <summary>
        /// Allows 0.001 on either side of the range for float rounding in the length.
        /// </summary>
        static void Between(float inner, float outer, float value) { Assert.InRange(value, inner - 1e-3f, outer + 1e-3f); }

        [Fact]
        public void RetroRandomsWithOneSeedGiveTheSameOffsets()
        {
            var circle = Blank<OffsetVector2>();
            var sphere = Blank<OffsetVector3>();
            circle.Type = sphere.Type = OffsetType.RandomRadius;
            circle.InnerRadius = sphere.InnerRadius = 2;
            circle.OuterRadius = sphere.OuterRadius = 3;
            // Two generators share one seed. Each loop step draws from a and b in the same order,
            // circle then sphere, so their results must stay equal.
            RetroRandom a = new RetroRandom(7), b = new RetroRandom(7);

            for (int i = 0; i < 20; i++)
            {
                Vector2 p = circle.GetOffsetValue(Vector2.one, a);
                Vector3 q = sphere.GetOffsetValue(Vector3.one, a);
                Assert.Equal(p, circle.GetOffsetValue(Vector2.one, b));
                Assert.Equal(q, sphere.GetOffsetValue(Vector3.one, b));
                // Both lengths must fall in [2, 3], the radii set above.
                Between(2, 3, Length(p));
                Between(2, 3, Length(q));
            }
        }

        [Fact]
        public void EachOffsetTypeTreatsTheOriginAsTheCommentsSay()
        {
            var f = Blank<OffsetFloat>();
            var v2 = Blank<OffsetVector2>();
            var v3 = Blank<OffsetVector3>();
            f.FixedOffset = 2;
            v2.FixedOffset = new Vector2(1, 2);
            v3.FixedOffset = new Vector3(1, 2, 3);
            f.InnerRadius = v2.InnerRadius = v3.InnerRadius = 5;
            f.OuterRadius = v2.OuterRadius = v3.OuterRadius = 6;
            var random = new RetroRandom(1);
            Vector2 o2 = new Vector2(10, 10);
            Vector3 o3 = new Vector3(10, 10, 10);

            f.Type = v2.Type = v3.Type = OffsetType.None;
            Assert.Equal(10f, f.GetOffsetValue(10f));
            Assert.Equal(10f, f.GetOffsetValue(10f, random));
            Assert.Equal(o2, v2.GetOffsetValue(o2, random));
            Assert.Equal(o3, v3.GetOffsetValue(o3));

            f.Type = v2.Type = v3.Type = OffsetType.Fixed;
            // Fixed adds the offset: 10 + 2 = 12, and (10, 10) + (1, 2) = (11, 12).
            Assert.Equal(12f, f.GetOffsetValue(10f, random));
            Assert.Equal(new Vector2(11, 12), v2.GetOffsetValue(o2));
            Assert.Equal(new Vector3(11, 12, 13), v3.GetOffsetValue(o3, random));

            // RandomRadius ignores the origin.
            f.Type = v2.Type = v3.Type = OffsetType.RandomRadius;
            // For the float, the value itself must land in [5, 6], not 100 plus an offset.
            Between(5, 6, f.GetOffsetValue(100f));
            Between(5, 6, f.GetOffsetValue(100f, random));
            Between(5, 6, Length(v2.GetOffsetValue(o2)));
            Between(5, 6, Length(v2.GetOffsetValue(o2, random)));
            Between(5, 6, Length(v3.GetOffsetValue(o3, random)));
            Between(5, 6, Length(v3.GetOffsetValue(o3)));
        }
    }
}
