/*
 * Checks that the Interpolation* types blend from value A to value B over a set time by mapping
 * elapsed time through an AnimationCurve. The tests cover the default curve, linear curves for
 * each value type, holding at B past the time, returning A when the time is not positive, and
 * clamping curve output that leaves 0 to 1.
 */
using System;
using PelviVio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InterpolationTests
    {
        [Fact]
        public void FloatEasesFromAToBOverItsTime()
        {
            // With no curve, Evaluate(1) out of 4 is t=0.25, and 1.5625 = 10 × (3t² − 2t³) = 10 ×
            // 0.15625; at t=0.5 the same formula gives exactly 5.
            var ease = new InterpolationFloat(4, 0, 10);
            Assert.Equal(0f, ease.Evaluate(0), 4);
            Assert.Equal(1.5625f, ease.Evaluate(1), 4); // ease-in: slower than linear at first
            Assert.Equal(5f, ease.Evaluate(2), 4);
            Assert.Equal(10f, ease.Evaluate(4), 4);

            var linear = new InterpolationFloat(4, AnimationCurve.Linear(0, 0, 1, 1), 0, 10);
            Assert.Equal(2.5f, linear.Evaluate(1), 4);
        }

        [Fact]
        public void VectorColorAndRotationBlendThroughTheCurve()
        {
            var linear = AnimationCurve.Linear(0, 0, 1, 1);
            Vector2 v2 = new InterpolationVector2(1, linear, Vector2.zero, new Vector2(4, 2)).Evaluate(0.5f);
            Assert.Equal((2f, 1f), (v2.x, v2.y));

            // Elapsed 1 of time 2 is halfway, so (2,4,6) halves to (1,2,3).
            Vector3 v3 = new InterpolationVector3(2, linear, Vector3.zero, new Vector3(2, 4, 6)).Evaluate(1);
            Assert.Equal((1f, 2f, 3f), (v3.x, v3.y, v3.z));

            // Evaluate(3) with time 2 holds at B's w of 4 instead of extrapolating to 6.
            Vector4 v4 = new InterpolationVector4(2, linear, Vector4.zero, new Vector4(4, 4, 4, 4)).Evaluate(3); // past the end
            Assert.Equal(4f, v4.w);

            // Halfway from black to white gives r 0.5, and a stays 1 because both ends have alpha
            // 1.
            Color c = new InterpolationColor(2, linear, Color.black, Color.white).Evaluate(1);
            Assert.Equal((0.5f, 1f), (c.r, c.a));

            // Halfway from no turn to a quarter turn about z is an eighth turn.
            float h = (float)Math.Sqrt(0.5);
            var turn = new InterpolationQuaternion(1, linear, Quaternion.identity, new Quaternion(0, 0, h, h));
            // Turning the x axis by an eighth turn about z lands at (√0.5, √0.5).
            Vector3 right = turn.Evaluate(0.5f) * Vector3.right;
            Assert.Equal(h, right.x, 4);
            Assert.Equal(h, right.y, 4);
        }

        [Fact]
        public void NonPositiveTimeReturnsValueAWithoutReadingTheCurve()
        {
            // Each of the six types is checked with B unlike A, so returning B by mistake would
            // fail.
            Assert.Equal(3f, new InterpolationFloat(0, null, 3, 9).Evaluate(1));
            Assert.Equal(Color.black, new InterpolationColor(-1, null, Color.black, Color.white).Evaluate(1));
            Assert.Equal(Vector2.one, new InterpolationVector2(0, null, Vector2.one, Vector2.zero).Evaluate(1));
            Assert.Equal(Vector3.one, new InterpolationVector3(0, null, Vector3.one, Vector3.zero).Evaluate(1));
            Assert.Equal(new Vector4(1, 2, 3, 4), new InterpolationVector4(0, null, new Vector4(1, 2, 3, 4), Vector4.zero).Evaluate(1));
            Assert.Equal(Quaternion.identity, new InterpolationQuaternion(0, null, Quaternion.identity, new Quaternion(1, 0, 0, 0)).Evaluate(1));

            // With a positive time the null curve is read and fails.
            Assert.Throws<NullReferenceException>(() => new InterpolationFloat(1, null, 3, 9).Evaluate(0.5f));
        }

        [Fact]
        public void CurveOvershootIsClampedToTheEnds()
        {
            // The curve reads -1 at the start and 2 at the end; the results stay 0 and 10, not -10
            // and 20.
            var overshoot = new AnimationCurve(
                new Keyframe { time = 0, value = -1 },
                new Keyframe { time = 1, value = 2 });

            var f = new InterpolationFloat(1, overshoot, 0, 10);
            Assert.Equal(0f, f.Evaluate(0));
            Assert.Equal(10f, f.Evaluate(1));

            Color c = new InterpolationColor(1, overshoot, Color.black, Color.white).Evaluate(1);
            Assert.Equal(1f, c.g);
        }
    }
}
