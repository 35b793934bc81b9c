/*
 * Abstract contract for a motor device, covering limits, speed and target settings, servo, alarms,
 * homing, moves and jogs, mostly as int result codes. Construction marks the device as a motor and
 * stores its id and index. A static MotorMoved event, shared by all motors, is raised through
 * NotifyMoved with the motor as sender whenever a subclass starts motion.
 */
using System;
using Aurora.Api;
using Aurora.Api.Devices;

namespace AuroraMotor
{
    public abstract class AuroraMotorBase : Device
    {
        public int MotorIdx { get; protected set; }

        /// <summary>
        /// An index of -1 is the default when none is given.
        /// </summary>
        public AuroraMotorBase(string deviceId, int motorIdx = -1)
        {
            this.DeviceId = deviceId;
            this.Type = DeviceType.Motor;
            MotorIdx = motorIdx;
        }

        /// <summary>
        /// Reports false unless a subclass overrides it.
        /// </summary>
        public virtual bool IsInpos()
        {
            return false;
        }

        public abstract Range2<double> GetPosLimit();
        public abstract Range<double> GetVelLimit();
        public abstract int SetTargetSPD(double tarVel);
        public abstract double GetTargetSPD();

        public abstract int SetJogSPD(eJogSpeed jogSPD);


        public abstract int SetTargetPos(double targetPos, TargetPosType type = TargetPosType.Absolute);
        public abstract double GetTargetPos();
        public abstract int ServoOn(bool onOff);
        public abstract bool IsServoOn();
        public abstract double GetActualPos();
        public abstract double GetActualVel();
        public abstract bool IsAlarm();
        public abstract int ClearAlarm();
        public abstract System.Collections.Generic.IList<string> GetAlarm();
        public abstract bool IsMoving();
        public abstract bool IsTargetPosLimit();
        public abstract int Home();
        public abstract bool IsHomeCompleted();


        public abstract int Move();
        public abstract int Jog(int direction, double velocity);
        public abstract int Jog(int direction);
        public abstract int JogIncrement(double increment, double velocity);
        public abstract int Stop();
        public abstract int StopJog();

        /// <summary>
        /// Static, so one subscription receives motion notices from every motor instance.
        /// </summary>
        internal static event EventHandler MotorMoved;
        protected static void NotifyMoved(AuroraMotorBase motor)
        {
            MotorMoved?.Invoke(motor, EventArgs.Empty);
        }
    }
}
