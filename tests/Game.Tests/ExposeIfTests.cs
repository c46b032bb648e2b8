/*
 * Tests ExposeIfAttribute.EvaluateCondition as a drawer calls it. A field is shown while the named
 * member, which may be a field or a private property, holds the given value, or is true when no
 * value is given.
 */
using System.Reflection;
using Xunit;

namespace Game.Tests;

public class ExposeIfTests
{
#pragma warning disable CS0649
    class Settings
    {
        public int mode = 2;
        public bool flying = true;
        bool Hidden { get { return false; } }
        [ExposeIf("mode", 2)] public float altitude;
        [ExposeIf("mode", 1)] public float stride;
        [ExposeIf("flying")] public float wings;
        /// <summary>
        /// The private property Hidden returns false, so secret stays hidden. The name "missing"
        /// matches no member, and always stays shown.
        /// </summary>
        [ExposeIf("Hidden")] public float secret;
        [ExposeIf("missing")] public float always;
    }

    // As an inspector drawer asks it.
    static bool Shown(Settings target, string field)
    {
        return typeof(Settings).GetField(field).GetCustomAttribute<ExposeIfAttribute>().EvaluateCondition(target);
    }

    [Fact]
    public void ShowsAFieldWhileTheNamedMemberHoldsTheValue()
    {
        var s = new Settings();
        Assert.True(Shown(s, "altitude") && Shown(s, "wings"));
        Assert.False(Shown(s, "stride") || Shown(s, "secret"));
        s.flying = false;
        Assert.False(Shown(s, "wings"));
        Assert.True(Shown(s, "always"));
    }
}
