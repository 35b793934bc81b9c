/*
 * Unit tests for SeqMover over two ready mock motors, X at index 0 and Y at index 1. They cover
 * setting move parameters for all motors or for one, the refusals the mover adds, the motor errors
 * it passes on, and jogging the first motor. xUnit creates a new instance for each test, so every
 * test gets fresh motors and a mover freshly activated in the constructor.
 */
using System.Collections.Generic;
using AuroraMotor;
using Xunit;

namespace AuroraMotor.Tests
{
    public class SeqMoverTests
    {
        private readonly List<AuroraMotorBase> mMotors = new List<AuroraMotorBase> { MotorMockTests.Ready("X"), MotorMockTests.Ready("Y") };
        private readonly SeqMover mMover;

        public SeqMoverTests()
        {
            mMover = new SeqMover(mMotors);
            // Activation with a default SeqMover config must return 0 before any test body runs.
            Assert.Equal(0, mMover.Activate(new SeqMover.BaseConfig()));
            Assert.True(mMover.IsActivated);
        }

        [Fact]
        public void SetMoveParamSetsEveryMotorAndTheyMoveThere()
        {
            // Position 30 and speed 600 are set on every motor, and each motor then moves there on
            // its own Move.
            Assert.Equal(0, mMover.SetMoveParam(30.0, 600.0));
            foreach (var motor in mMotors)
            {
                Assert.Equal(600, motor.GetTargetSPD());
                motor.Move();
                MotorMockTests.WaitStopped(motor);
                Assert.Equal(30, motor.GetActualPos());
            }
        }

        [Fact]
        public void SetMoveParamRefusesSpeedAndPassesOnMotorErrors()
        {
            // A speed of 0 or below is refused by the mover itself with 30300. A position over
            // 1000 or a speed over 1000 comes back as the motor's -3000000, in the all-motor form
            // and in the index forms with and without a speed.
            Assert.Equal(30300, mMover.SetMoveParam(30.0, 0.0));
            Assert.Equal(30300, mMover.SetMoveParam(1, 30.0, -1.0));
            Assert.Equal(-3000000, mMover.SetMoveParam(2000.0, 100.0));
            Assert.Equal(-3000000, mMover.SetMoveParam(1, 2000.0));
            Assert.Equal(-3000000, mMover.SetMoveParam(1, 2000.0, 100.0));
            Assert.Equal(-3000000, mMover.SetMoveParam(1, 30.0, 5000.0));
        }

        [Fact]
        public void SetMoveParamForOneMotor()
        {
            // The index form changes only motor 1, first to 40 at 700 and then to 50 without a
            // speed. Motor 0 keeps its target 0 and the speed 300 it had after Ready.
            Assert.Equal(0, mMover.SetMoveParam(1, 40.0, 700.0));
            Assert.Equal(700, mMover.GetTargetSPD(1));
            Assert.Equal(40, mMotors[1].GetTargetPos());
            Assert.Equal(0, mMover.SetMoveParam(1, 50.0));
            Assert.Equal(50, mMotors[1].GetTargetPos());
            Assert.Equal(0, mMotors[0].GetTargetPos());
            Assert.Equal(300, mMover.GetTargetSPD(0));
        }

        [Fact]
        public void JogsAndStopsTheFirstMotorAtTheJogSpeed()
        {
            // The H jog speed makes motor 0 jog at -100 in the negative direction. SetJogSpeed
            // with index 1 and M gives motor 1 a jog speed of 60, which motor 1's own Jog uses
            // when called without a speed.
            mMover.SetJogSpeed(eJogSpeed.H);
            mMover.SetJogSpeed(1, eJogSpeed.M);
            Assert.Equal(0, mMover.Jog(-1));
            Assert.Equal(SeqMover.eMoverState.Moving, mMover.moverState);
            Assert.Equal(-100, mMotors[0].GetActualVel());
            mMover.StopJog();
            // StopJog returns the mover state to Stopped and halts motor 0.
            Assert.Equal(SeqMover.eMoverState.Stopped, mMover.moverState);
            Assert.False(mMotors[0].IsMoving());

            mMotors[1].Jog(1);
            Assert.Equal(60, mMotors[1].GetActualVel());
        }
    }
}
