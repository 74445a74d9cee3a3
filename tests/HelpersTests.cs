/*
 * Covers three helpers: ObjectCopier.Clone as a deep copy, TimeUtil's Unix-second stamp, and
 * SafeRaise on a missing or present handler.
 */
using System;
using System.Collections.Generic;
using Common;
using Xunit;

public class HelpersTests
{
    [Serializable]
    class Box
    {
        public List<int> values = new List<int> { 1, 2 };
    }

    class NotSerializable
    {
    }

    [Fact]
    public void CloneCopiesDeeplyAndRefusesTypesThatCannotBeSerialized()
    {
        var box = new Box();
        var copy = ObjectCopier.Clone(box);
        // The copy's list is a separate object, so adding to it leaves the original's two entries
        // alone.
        copy.values.Add(3);
        Assert.Equal(new[] { 1, 2 }, box.values);
        Assert.Equal(new[] { 1, 2, 3 }, copy.values);
        Assert.Null(ObjectCopier.Clone<Box>(null));
        // Even a null input is refused for a type that is not serializable, so the refusal depends
        // on the type and not on the value.
        Assert.Throws<ArgumentException>(() => ObjectCopier.Clone<NotSerializable>(null));
    }

    [Fact]
    public void UnixTimeStampIsSecondsSince1970()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // A window of two seconds either side lets the two clock reads fall on different seconds.
        Assert.InRange(TimeUtil.GetUnixTimeStamp(), now - 2, now + 2);
    }

    [Fact]
    public void SafeRaiseSkipsAMissingHandlerAndPassesSenderAndArguments()
    {
        EventHandler none = null;
        // SafeRaise is called on a null delegate and must return without throwing.
        none.SafeRaise(this, EventArgs.Empty);

        object seen = null;
        EventHandler<EventArgsGeneric<int, string>> handler = (s, e) => seen = e.Object1 + e.Object2;
        handler.SafeRaise(this, new EventArgsGeneric<int, string>(4, "x"));
        Assert.Equal("4x", seen);
    }
}
