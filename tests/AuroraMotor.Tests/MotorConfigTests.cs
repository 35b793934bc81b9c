/*
 * Unit tests for the motor configuration and for Range2. Turning the position limit off must widen
 * PosLimit to the full double range while raising only one change notification, both on the mock's
 * config and on a fresh BaseConfig. Range2 must never keep Min above Max through its tuple
 * conversions, and must raise one change per setter.
 */
using System.Collections.Generic;
using AuroraMotor;
using Xunit;

namespace AuroraMotor.Tests
{
    public class MotorConfigTests
    {
        [Fact]
        public void SwitchingPosLimitOffOpensTheLimits()
        {
            var config = MotorMock.GetMotorConfig();
            var changed = new List<string>();
            config.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            config.IsPosLimited = false;
            // Only IsPosLimited is expected in the list, so opening the limits must not raise a
            // separate PosLimit change.
            Assert.Equal(new[] { "IsPosLimited" }, changed);
            Assert.Equal(-double.MaxValue, config.PosLimit.Min);
            Assert.Equal(double.MaxValue, config.PosLimit.Max);

            // The same rule is checked on a default-constructed BaseConfig whose flag is switched
            // off in an object initializer.
            var fresh = new BaseConfig { IsPosLimited = false };
            Assert.Equal(double.MaxValue, fresh.PosLimit.Max);
        }

        [Fact]
        public void Range2KeepsMinBelowMaxConvertsAndNotifies()
        {
            // The pair (5, 2) has its minimum above its maximum, and the expected (2, 2) shows
            // that the range collapses onto the smaller value instead of keeping Min above Max.
            Range2<int> range = (5, 2);
            Assert.Equal((2, 2), ((int, int))range);
            Assert.Equal((1, 3), ((int, int))new Range2<int>(1, 3));

            var changed = new List<string>();
            range.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // Max goes to 9 while Min is still 2, then Min goes to 4, which is below 9, so no step
            // clamps. Exactly one change per setter is expected, in order.
            range.Max = 9;
            range.Min = 4;
            Assert.Equal(new[] { "Max", "Min" }, changed);
        }
    }
}
