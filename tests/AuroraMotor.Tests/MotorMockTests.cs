/*
 * Unit tests drive MotorMock, mostly through the AuroraMotorBase surface. They cover activation
 * with the mock's config, servo, homing, absolute and relative moves, limit and speed checks,
 * jogging, the status helpers, the static MotorMoved event and an over-travel alarm. Ready builds
 * a motor in the state most tests start from, and WaitStopped polls until motion ends;
 * SeqMoverTests reuses both. Motion runs in real time, so several tests sleep before reading
 * positions, and their timing bounds are loose.
 */
using System.Collections.Generic;
using System.Threading;
using Aurora.Api;
using AuroraMotor;
using Xunit;

namespace AuroraMotor.Tests
{
    public class MotorMockTests
    {
        // Activated, servo on and homed, as the example does it.
        internal static MotorMock Ready(string id)
        {
            var motor = new MotorMock(id, true);
            Assert.Equal(0, motor.Activate(MotorMock.GetMotorConfig()));
            Assert.True(motor.IsActivated);
            motor.ServoOn(true);
            motor.Home();
            Assert.True(motor.IsHomeCompleted());
            return motor;
        }

        /// <summary>
        /// Polls at most 100 times at 20 ms, so a move must end within about two seconds before the
        /// final assertion. Each pass also reads the position, as the other tests do before
        /// checking status after a sleep.
        /// </summary>
        internal static void WaitStopped(AuroraMotorBase motor)
        {
            for (int i = 0; i < 100 && motor.IsMoving(); i++)
            {
                Thread.Sleep(20);
                motor.GetActualPos();
            }
            Assert.False(motor.IsMoving());
        }

        [Fact]
        public void ActivatesHomesAndSwitchesServo()
        {
            var motor = Ready("X");
            Assert.True(motor.IsServoOn());
            // Homing is expected to leave the actual position at zero.
            Assert.Equal(0, motor.GetActualPos());
            motor.ServoOn(false);
            Assert.False(motor.IsServoOn());
        }

        [Fact]
        public void MovesToAbsoluteAndRelativeTargetsAtTargetSpeed()
        {
            AuroraMotorBase motor = Ready("X");
            // The accepted speed of 500 is reported as the actual velocity as soon as Move
            // returns, before any sleep.
            Assert.Equal(0, motor.SetTargetSPD(500));
            Assert.Equal(0, motor.SetTargetPos(20));
            Assert.Equal(0, motor.Move());
            Assert.Equal(500, motor.GetActualVel());
            WaitStopped(motor);
            Assert.Equal(20, motor.GetActualPos());

            // A relative step of -5 from the reached 20 gives target 15. The velocity becomes
            // -500, so its sign follows the direction while the speed stays 500.
            Assert.Equal(0, motor.SetTargetPos(-5, TargetPosType.Relative));
            Assert.Equal(15, motor.GetTargetPos());
            motor.Move();
            Assert.Equal(-500, motor.GetActualVel());
            WaitStopped(motor);
            Assert.Equal(15, motor.GetActualPos());
        }

        [Fact]
        public void RefusesTargetsOutsideLimitsAndSpeedsOutsideRange()
        {
            AuroraMotorBase motor = Ready("X");
            // Target 100 is set first so that the later refusals can be seen to leave it
            // unchanged.
            motor.SetTargetPos(100);
            // The test expects a position limit of ±1000. Both 1000.5 and -1000.5 are refused with
            // -3000000, and a relative 1001 from 100 gives 1101, which is refused too. Exactly
            // 1000 is accepted, so the bound is inclusive.
            Assert.Equal(-3000000, motor.SetTargetPos(1000.5));
            Assert.Equal(-3000000, motor.SetTargetPos(-1000.5));
            Assert.Equal(-3000000, motor.SetTargetPos(1001, TargetPosType.Relative));
            Assert.Equal(100, motor.GetTargetPos());
            Assert.Equal(0, motor.SetTargetPos(1000));

            // A speed of 1001 is refused the same way. The target speed stays 300, the speed the
            // motor holds after Ready, since none was set here.
            Assert.Equal(-3000000, motor.SetTargetSPD(1001));
            Assert.Equal(300, motor.GetTargetSPD());

            // The mock's three-argument Move checks position and speed as well, and a refused call
            // must not start motion.
            var mock = (MotorMock)motor;
            Assert.Equal(-3000000, mock.Move(1000.5, 300, 200));
            Assert.Equal(-3000000, mock.Move(10, 1001, 200));
            Assert.False(motor.IsMoving());
        }

        [Fact]
        public void HomesByTimedSequenceWhenNotSimulated()
        {
            // With the simulated flag false, homing is not complete right after Home. It is
            // complete a little over three seconds later, and it ends at position zero.
            var motor = new MotorMock("X", false);
            motor.Activate(MotorMock.GetMotorConfig());
            motor.Home();
            Assert.False(motor.IsHomeCompleted());
            Thread.Sleep(3100);
            Assert.True(motor.IsHomeCompleted());
            Assert.Equal(0, motor.GetActualPos());
        }

        [Fact]
        public void JogsAtLowJogSpeedBeforeAnyChoice()
        {
            AuroraMotorBase motor = Ready("X");
            // With no jog speed chosen, Jog(-1) runs at -20, and StopJog returns 0 with the motor
            // already stopped.
            motor.Jog(-1);
            Assert.Equal(-20, motor.GetActualVel());
            Assert.Equal(0, motor.StopJog());
            Assert.False(motor.IsMoving());
        }

        [Fact]
        public void JogsAtGivenSpeedUntilStopped()
        {
            AuroraMotorBase motor = Ready("X");
            // At speed 200 for about 200 ms the motor covers roughly 40, and the range 30 to 80
            // allows for timer drift.
            motor.Jog(1, 200);
            Thread.Sleep(200);
            motor.Stop();
            double stopped = motor.GetActualPos();
            Assert.InRange(stopped, 30, 80);
            // A second read 50 ms after Stop must give the same value, so no motion continues once
            // Stop returns.
            Thread.Sleep(50);
            Assert.Equal(stopped, motor.GetActualPos());
        }

        [Fact]
        public void JogIncrementMovesByTheIncrement()
        {
            AuroraMotorBase motor = Ready("X");
            // The increment is taken from the homed position 0, so -7.5 ends at -7.5 with the
            // fraction kept.
            motor.JogIncrement(-7.5, 300);
            WaitStopped(motor);
            Assert.Equal(-7.5, motor.GetActualPos());
        }

        [Fact]
        public void StatusHelpersFollowTheMove()
        {
            // The test calls the matching Update method before each read of IsInit, IsAxisMoving
            // or CurPosition. IsInit is false after activation alone and true once Home has run
            // and UpdateInitComp is called again.
            var motor = new MotorMock("X", true);
            motor.Activate(MotorMock.GetMotorConfig());
            motor.UpdateInitComp();
            Assert.False(motor.IsInit);
            motor.Home();
            motor.UpdateInitComp();
            Assert.True(motor.IsInit);

            // Right after a move to 12 starts, the axis reports moving, not in position and not
            // done. About 100 ms later, after both updates, it must be at 12 and report the
            // opposite, so the move must finish within that time at the speed left by Ready.
            motor.SetTargetPos(12);
            motor.Move();
            motor.UpdateMovingStatus();
            Assert.True(motor.IsAxisMoving);
            Assert.False(motor.IsInposition());
            Assert.False(motor.CheckAbsMoveComp());
            Thread.Sleep(100);
            motor.UpdateCurrentPosition();
            motor.UpdateMovingStatus();
            Assert.Equal(12, motor.CurPosition);
            Assert.False(motor.IsAxisMoving);
            Assert.True(motor.IsInposition());
            Assert.True(motor.CheckAbsMoveComp());
        }

        [Fact]
        public void RaisesMotorMovedWhenMotionStarts()
        {
            // MotorMoved is static, and motors in other test classes may raise it at the same
            // time. A distinct id and the sender filter keep those motors out of the count.
            var motor = Ready("MovedProbe");
            var starts = new List<object>();
            System.EventHandler onMoved = (s, e) => { if (s == motor) starts.Add(s); };
            AuroraMotorBase.MotorMoved += onMoved;
            try
            {
                motor.Home();
                motor.Jog(1, 10);
                motor.Stop();
                motor.JogIncrement(1, 10);
                motor.Stop();
                motor.Move();
            }
            finally
            {
                // Removing the handler in finally keeps it from outliving the test even when a
                // call throws.
                AuroraMotorBase.MotorMoved -= onMoved;
            }
            // Home, Jog, JogIncrement and Move each count once and the Stop calls do not, so four
            // starts are expected.
            Assert.Equal(4, starts.Count);
        }
    }

    /// <summary>
    /// As its own class this test falls in a separate xUnit collection, so by xUnit's default it
    /// may run alongside the other classes during its ten-second wait.
    /// </summary>
    public class MotorAlarmTests
    {
        [Fact]
        public void OverTravelAlarmAfterTenSecondsOfJoggingUnhomed()
        {
            var unhomed = new MotorMock("X", true);
            unhomed.Activate(MotorMock.GetMotorConfig());
            var homed = MotorMockTests.Ready("Y");
            // Both motors jog at speed 1 for just over ten seconds, which covers only about 10
            // units, far inside the ±1000 limit. The alarm on the unhomed motor therefore comes
            // from being unhomed while jogging that long, not from distance, and the homed motor
            // must keep moving without an alarm.
            unhomed.Jog(1, 1);
            homed.Jog(-1, 1);
            Thread.Sleep(10200);

            double stopped = unhomed.GetActualPos();
            Assert.True(unhomed.IsAlarm());
            Assert.Equal(new[] { "POT: (+) over travel" }, unhomed.GetAlarm());
            Assert.False(unhomed.IsMoving());
            // The position read just before must not change, so the alarm has stopped the motor.
            Assert.Equal(stopped, unhomed.GetActualPos());

            homed.GetActualPos();
            Assert.False(homed.IsAlarm());
            Assert.True(homed.IsMoving());

            // ClearAlarm returns 0 and leaves the alarm list empty.
            Assert.Equal(0, unhomed.ClearAlarm());
            Assert.False(unhomed.IsAlarm());
            Assert.Empty(unhomed.GetAlarm());
        }
    }
}
