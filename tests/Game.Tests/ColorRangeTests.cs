using System;
using PelviVio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ColorRangeTests
    {
        // ---- ColorHSV ----

        [Theory]
        [InlineData(1f, 0.5f, 0f, 30f)]   // red max, sector 0
        [InlineData(0.5f, 1f, 0f, 90f)]   // green max, sector 1
        [InlineData(0f, 1f, 0.5f, 150f)]  // green max, sector 2
        [InlineData(0f, 0.5f, 1f, 210f)]  // blue max, sector 3
        [InlineData(0.5f, 0f, 1f, 270f)]  // blue max, sector 4
        [InlineData(1f, 0f, 0.5f, 330f)]  // red max with blue over green: -30 wraps to 330, sector 5
        public void ColorToHsvAndBackKeepsTheColor(float r, float g, float b, float hue)
        {
            // Each case is fully saturated: one channel at 1 and one at 0, so S and V are 1. The
            // hues follow the standard HSV formula. For (1, 0.5, 0), red is the maximum, so H = 60
            // × (g − b) / (max − min) = 30. Alpha 0.25 passes through unchanged in both
            // directions.
            ColorHSV hsv = new Color(r, g, b, 0.25f);
            Assert.Equal(hue, hsv.H, 3);
            Assert.Equal((1f, 1f, 0.25f), (hsv.S, hsv.V, hsv.A));

            Color back = hsv;
            Assert.Equal(r, back.r, 4);
            Assert.Equal(g, back.g, 4);
            Assert.Equal(b, back.b, 4);
            Assert.Equal(0.25f, back.a);
        }

        [Fact]
        public void HueWrapsAndTheOtherChannelsClamp()
        {
            // 370 wraps to 10, S 2 clamps to 1 and V −1 clamps to 0. A is already within 0 to 1.
            var hsv = new ColorHSV(370, 2, -1, 0.5f);
            Assert.Equal((10f, 1f, 0f, 0.5f), (hsv.H, hsv.S, hsv.V, hsv.A));

            // The setters apply the same rules as the constructor: −30 wraps to 330 and an alpha
            // of 3 clamps to 1.
            hsv.H = -30;
            hsv.A = 3;
            Assert.Equal((330f, 1f), (hsv.H, hsv.A));

            // The Vector4 fields map in order to H, S, V and A. 720 wraps to 0, V 2 clamps to 1
            // and A −1 clamps to 0. The indexer accepts only 0 to 3.
            ColorHSV fromVector = new Vector4(720, 0.5f, 2, -1);
            Assert.Equal((0f, 0.5f, 1f, 0f), (fromVector[0], fromVector[1], fromVector[2], fromVector[3]));
            Assert.Throws<ArgumentOutOfRangeException>(() => fromVector[4]);
        }

        [Fact]
        public void GreyHasNoHueAndComesBackGrey()
        {
            ColorHSV grey = new Color(0.4f, 0.4f, 0.4f, 0.8f);
            // With max equal to min there is no saturation, and the reported hue is 359. Going
            // back, S 0 gives V in every channel whatever the hue, so the grey returns unchanged.
            Assert.Equal((359f, 0f, 0.4f, 0.8f), (grey.H, grey.S, grey.V, grey.A));
            Color back = grey;
            Assert.Equal((0.4f, 0.4f, 0.4f, 0.8f), (back.r, back.g, back.b, back.a));

            ColorHSV black = new Color(0, 0, 0);
            // Black has V 0, and S is expected to be 0 rather than NaN.
            Assert.Equal((0f, 0f), (black.S, black.V));
        }

        // ---- RangeFloat ----

        [Fact]
        public void RangeMapsValuesIntoItself()
        {
            var range = new RangeFloat(2, 5);
            // The range has width 3. Repeat wraps 6 to 6 − 3 = 3 and 1 to 1 + 3 = 4. PingPong
            // reflects 6, one past the maximum 5, back to 4.
            Assert.Equal(3f, range.Repeat(6), 4);
            Assert.Equal(4f, range.Repeat(1), 4);
            Assert.Equal(4f, range.PingPong(6), 4);
            Assert.Equal(5f, range.Clamp(6));
            Assert.Equal(2f, range.Clamp(1));
            // ValueAtTime(0.5) is 2 + 0.5 × 3 = 3.5, and TimeAtValue is its inverse.
            Assert.Equal(3.5f, range.ValueAtTime(0.5f));
            Assert.Equal(0.5f, range.TimeAtValue(3.5f));
            // Contains includes the maximum itself.
            Assert.True(range.Contains(5));
            Assert.False(range.Contains(5.01f));
        }

        [Fact]
        public void SettingOneEndPastTheOtherDragsItAlong()
        {
            var reversed = new RangeFloat(5, 2);
            // A reversed pair is not swapped. It collapses to the second value, (2, 2).
            Assert.Equal((2f, 2f), (reversed.Minimum, reversed.Maximum));

            // Raising Minimum above the default Maximum lifts Maximum with it. Lowering Maximum
            // below the default Minimum pulls Minimum down.
            var up = new RangeFloat { Minimum = 3 };
            Assert.Equal((3f, 3f), (up.Minimum, up.Maximum));

            var down = new RangeFloat { Maximum = -1 };
            Assert.Equal((-1f, -1f), (down.Minimum, down.Maximum));
        }

        [Fact]
        public void TimesStepsAndValuesAreClampedToTheRange()
        {
            var range = new RangeFloat(0, 10);
            // Times are clamped to 0 to 1, so time 2 gives the maximum and value 15 gives time 1.
            Assert.Equal(10f, range.ValueAtTime(2));
            Assert.Equal(0f, range.ValueAtTime(-1));
            Assert.Equal(1f, range.TimeAtValue(15));
            Assert.Equal(0f, range.TimeAtValue(-5));

            // With 3 steps the points are 0, 5 and 10, that is min + i / (n − 1) × width. Indices
            // below 0 or above n − 1 are clamped to the ends.
            Assert.Equal(new[] { 0f, 0f, 5f, 10f, 10f },
                new[] { range.ValueAtStep(-1, 3), range.ValueAtStep(0, 3), range.ValueAtStep(1, 3), range.ValueAtStep(2, 3), range.ValueAtStep(3, 3) });
            Assert.Equal(5f, range.ValueAtStep(7, 1)); // one step or fewer: the midpoint
        }

        [Fact]
        public void EmptyRangeRepeatsToItsMinimumAndHasNoTime()
        {
            var point = new RangeFloat(4, 4);
            // A zero-width range repeats everything to its minimum. It has no time for any value,
            // reported as NaN.
            Assert.Equal(4f, point.Repeat(9));
            Assert.True(float.IsNaN(point.TimeAtValue(4)));
        }

        // ---- ObjectLink ----

        private class SpriteLink : ObjectLink<Sprite>
        {
            /// <summary>
            /// Exists only so that the same path under a different runtime type can be compared.
            /// </summary>
            public SpriteLink(string path) : base(path) { }
        }

        [Fact]
        public void LinkLoadsTheResourceAtItsPath()
        {
            Host.Reset();
            var goblin = new Sprite { name = "Goblin" };
            Host.RegisterResource("icons/goblin", goblin);
            Host.RegisterResource("sounds/roar", new AudioClip { name = "Roar" });

            // The implicit conversion from string makes a link from its path.
            ObjectLink<Sprite> link = "icons/goblin";
            Assert.Same(goblin, link.LoadResource());

            ObjectLink<Sprite> wrongType = "sounds/roar";
            ObjectLink<Sprite> missing = "icons/none";
            // A resource of another type at the path, and a path with nothing registered, both
            // give null rather than throwing.
            Assert.Null(wrongType.LoadResource());
            Assert.Null(missing.LoadResource());
            Host.Reset();
        }

        [Fact]
        public void LinksAreEqualByPathAndExactType()
        {
            // A null path is stored as "", so the null and empty links are equal and hash alike.
            ObjectLink<Sprite> fromNull = (string)null;
            ObjectLink<Sprite> fromEmpty = "";
            Assert.Equal("", fromNull.Path);
            Assert.Equal(fromEmpty, fromNull);
            Assert.Equal(fromEmpty.GetHashCode(), fromNull.GetHashCode());

            ObjectLink<Sprite> a = "icons/a";
            Assert.Equal<ObjectLink<Sprite>>("icons/a", a);
            Assert.NotEqual<ObjectLink<Sprite>>("icons/b", a);
            // The path is the same but the runtime type differs, so the links are unequal.
            Assert.False(a.Equals(new SpriteLink("icons/a")));
            Assert.False(a.Equals(null));

            Assert.False(a.PointsToLoadedAsset(null));
            ObjectLink<Sprite> none = null;
            // Converting a null link back to string throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => { string s = none; });
        }
    }
}
