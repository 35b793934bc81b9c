/*
 * Simulates a motion axis in memory: no hardware is driven, and the position is worked out from
 * elapsed wall-clock time whenever it is read. Move, JogIncrement, Jog and Home each record a
 * start position, direction, velocity and start time, then set a mode flag. Stop, and reads
 * through GetActualPos and IsHomeCompleted, pass through CalculateCurrentPos, which advances the
 * position and clears the flags once the motion ends. DoActivate must run before any call that
 * reads the config, since limits and jog speeds come from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Aurora.Api;
using Aurora.Api.Devices;
using PropertyTools.DataAnnotations;

namespace AuroraMotor
{

    /// <summary>
    /// Nested config adds homing mode, working velocity/acceleration, overload and in-position
    /// tolerance to the shared motor settings; AXIS_VEL_RANGE is what SetTargetSPD checks against.
    /// </summary>
    [Obsolete("고정부 Motor 클래스 사용중단. AuroraMotor 상속해서 쓰세요")]
    public class MotorMock : AuroraMotorBase
    {
        protected Logger LOG = new Logger("MotorMock");

        public class Config : BaseConfig
        {
            public const double AXIS_VEL_RANGE_FROM = 1.0;
            public const double AXIS_VEL_RANGE_TO = 1000.0;

            [SelectorStyle(SelectorStyle.ComboBox)]
            [Category("Homing mode")]
            public eHomingType HomingMode { get; set; } = eHomingType.mode37;

            [Category("Working Move Velocity")]
            public double AXIS_MOVE_VEL { get; set; } = 300.0;
            public double AXIS_MOVE_ACC { get; set; } = 200.0;

            [Category("Jog Speed")]
            public double JOG_HIGH_VEL { get; set; } = 100.0;
            public double JOG_MID_VEL { get; set; } = 50.0;
            public double JOG_LOW_VEL { get; set; } = 5.0;

            [Category("Axis Overload")]
            public double AXIS_OVERLOAD { get; set; } = 100.0;

            /// <summary>
            /// Tolerance that widens both position limits in CheckInsidePos.
            /// </summary>
            public double INPOS_GAP { get; set; } = 0.01;
            public Range<double> AXIS_VEL_RANGE { get; set; } = (-1000.0, 1000.0);
            public Range<double> AXIS_ACC_RANGE { get; set; } = (-500.0, 500.0);
        }

        /// <summary>
        /// Builds a config with limits of -1000..1000 and velocity 0..10000; the tuple becomes a
        /// Range2 through its implicit conversion.
        /// </summary>
        public static Config GetMotorConfig()
        {
            var config = new Config();
            config.PosLimit = (-1000.0, 1000.0);
            config.VelLimit = (0.0, 10000.0);
            return config;
        }

        /// <summary>
        /// Simulated position; it only changes inside CalculateCurrentPos, and GetActualPos reads
        /// it.
        /// </summary>
        private double mCurrentPos;
        private bool mServo = false;
        private List<string> mAlarmList = new List<string>();
        public Config _Config;

        /// <summary>
        /// Signed speed used for every distance calculation; Move and Home keep the value last set,
        /// while Jog and JogIncrement overwrite it.
        /// </summary>
        protected double Velocity;

        public double CurPosition;
        public eHomingType HomingMode { get; private set; }

        internal bool mIsHomeCompleted = false;
        private bool mIsHoming;
        private bool mIsMoving;
        private bool mIsJogging;

        /// <summary>
        /// Signed distance of the current Move or JogIncrement; the move ends once the travelled
        /// distance reaches its magnitude.
        /// </summary>
        private double mMoveIncrement;

        /// <summary>
        /// Held only while CalculateCurrentPos updates the position and flags.
        /// </summary>
        private object LockObj = new object();

        /// <summary>
        /// Position at which the current motion began; moves and jogs add travelled distance to it.
        /// </summary>
        double mStartPos;

        private DateTime mMoveStartTime;

        /// <summary>
        /// +1 or -1 (Jog stores the caller's value as is), and it multiplies Velocity in every
        /// distance and velocity result.
        /// </summary>
        public int MotorDirection = 1;
        public double CurrentAccel = 0;

        public double TargetPos = 0;

        // Status signal
        public bool IsAxisMoving = false;

        public bool IsInit = false;

        public double Overload = 0;

        public MotorMock(string deviceId, bool isSimul)
            : base(deviceId)
        {
            this.CommType = CommunicationType.Mock;
            this.IsSimul = isSimul;
            mIsHomeCompleted = false;

            // Start position is random.Next(100) / 1.2342, so it lies between 0 and about 80.2,
            // and the axis is not homed.
            Random random = new Random();
            mCurrentPos = random.Next(100) / 1.2342;
        }

        protected override int DoActivate(IDeviceConfig config)
        {
            // Requires a MotorMock.Config; any other type leaves _Config null and the next line
            // throws.
            _Config = config as Config;

            Velocity = _Config.AXIS_MOVE_VEL;
            CurrentAccel = _Config.AXIS_MOVE_ACC;
            HomingMode = _Config.HomingMode;

            return 0;
        }

        protected override int DoDeactivate()
        {

            IsInit = false;
            IsAxisMoving = false;

            return 0;
        }

        private bool IsReversed()
        {
            return MotorDirection < 0;
        }

        /// <summary>
        /// Only refreshes while IsAxisMoving is set, so a stopped axis returns the stored position
        /// unchanged.
        /// </summary>
        public override double GetActualPos()
        {
            if (IsMoving())
                CalculateCurrentPos();

            return mCurrentPos;
        }

        public void UpdateCurrentPosition()
        {
            CurPosition = GetActualPos();
        }

        public void UpdateMovingStatus()
        {
            IsAxisMoving = (mIsHoming || mIsMoving) || mIsJogging;
        }

        public void UpdateInitComp()
        {
            IsInit = IsHomeCompleted();
        }

        /// <summary>
        /// Sets speed, then acceleration, then target, and stops at the first non-OK code without
        /// starting motion; the acceleration is stored but plays no part in the simulated position.
        /// </summary>
        public int Move(double pos, double velocity, double acceleration, TargetPosType targetPosType = TargetPosType.Absolute)
        {

            int res = SetTargetSPD(velocity);
            if (res != (int)eErrorCode.OK)
                return res;
            SetAcceleration(acceleration);
            res = SetTargetPos(pos, targetPosType);
            if (res != (int)eErrorCode.OK)
                return res;

            return Move();
        }

        /// <summary>
        /// A relative target is turned into an absolute one from the current position and checked
        /// again, e.g. position 10 with relative 5 checks and stores 15; out-of-limit targets
        /// return -3000000 and leave TargetPos unchanged.
        /// </summary>
        public override int SetTargetPos(double targetPos, TargetPosType targetPosType = TargetPosType.Absolute)
        {
            if (targetPosType == TargetPosType.Absolute)
            {
                if (!CheckInsidePos(targetPos))
                {
                    LOG.E($"[{DeviceId}] 축 설정 위치가 상하한 범위를 벗어납니다.");
                    return -3000000;
                }

                TargetPos = targetPos;
            }
            else
            {
                var cur = GetActualPos();
                return SetTargetPos(cur + targetPos, TargetPosType.Absolute);
            }

            return (int)eErrorCode.OK;
        }
        /// <summary>
        /// Strict comparison against limits widened by INPOS_GAP: with -1000..1000 and gap 0.01,
        /// -1000.005 passes but -1000.01 fails.
        /// </summary>
        protected bool CheckInsidePos(double value)
        {
            return ((_Config.PosLimit.Min - _Config.INPOS_GAP < value) && (value < _Config.PosLimit.Max + _Config.INPOS_GAP));
        }

        /// <summary>
        /// Rejects speeds outside AXIS_VEL_RANGE with -3000000; the default range lets negative
        /// speeds through, which reverse the sign of the distance.
        /// </summary>
        public override int SetTargetSPD(double level)
        {
            if (level < _Config.AXIS_VEL_RANGE.Min || level > _Config.AXIS_VEL_RANGE.Max)
            {
                LOG.E($"[{DeviceId}] 축 속도설정 범위를 벗어납니다.");
                return -3000000;
            }

            Velocity = level;


            return 0;
        }

        public int SetAcceleration(double value)
        {
            CurrentAccel = value;
            return 0;
        }
        /// <summary>
        /// Starts an absolute move to the stored TargetPos; e.g. from 10 to 50 the increment is 40
        /// and the direction is +1, and a zero increment gives direction -1 but ends on the first
        /// position update.
        /// </summary>
        public override int Move()
        {

            mStartPos = mCurrentPos;
            mMoveIncrement = TargetPos - mCurrentPos;

            MotorDirection = mMoveIncrement > 0 ? 1 : -1;

            Velocity = GetTargetSPD();

            mIsMoving = true;

            mMoveStartTime = DateTime.Now;

            IsAxisMoving = true;
            NotifyMoved(this);
            return 0;
        }

        public bool IsInposition()
        {
            return !IsMoving();
        }

        public bool CheckAbsMoveComp()
        {
            return !IsMoving();
        }

        /// <summary>
        /// Fills Overload with a random whole number from 0 to 29.
        /// </summary>
        public void UpdateMotorOverload()
        {
            Overload = new Random().Next(30);
        }

        public override int ServoOn(bool onOff)
        {
            mServo = onOff;

            return 0;
        }

        public override bool IsServoOn()
        {
            return mServo;
        }

        public bool SetDBOff()
        {
            return true;
        }

        public int JogStop()
        {
            return Stop();
        }

        public override int StopJog()
        {
            return JogStop();
        }

        /// <summary>
        /// Brings the position up to date first, so the axis freezes where the simulated motion had
        /// reached; a homing in progress is cancelled without that update.
        /// </summary>
        public override int Stop()
        {
            if (mIsMoving || mIsJogging)
                CalculateCurrentPos();

            mIsHoming = false;
            mIsMoving = false;
            mIsJogging = false;

            IsAxisMoving = false;
            return 0;
        }

        public override bool IsAlarm()
        {
            return mAlarmList.Count != 0;
        }

        public override int ClearAlarm()
        {
            mAlarmList.Clear();
            return 0;
        }

        /// <summary>
        /// Returns the live list, so the caller sees alarms added later and the effect of
        /// ClearAlarm.
        /// </summary>
        public override IList<string> GetAlarm()
        {
            return mAlarmList;
        }

        public override Range2<double> GetPosLimit()
        {
            return _Config.PosLimit;
        }

        public override Range<double> GetVelLimit()
        {
            return _Config.VelLimit;
        }

        public override double GetTargetSPD()
        {
            return Velocity;
        }

        public override double GetActualVel()
        {
            // Signed speed while moving, e.g. direction -1 at 300 gives -300; otherwise 0.
            return IsMoving() ? MotorDirection * Velocity : 0;
        }

        public override bool IsTargetPosLimit()
        {
            return !CheckInsidePos(GetActualPos());
        }

        public override Double GetTargetPos()
        {

            return TargetPos;
        }
        /// <summary>
        /// Reads IsAxisMoving, which Home never sets, so homing alone reports not moving.
        /// </summary>
        public override bool IsMoving()
        {
            return IsAxisMoving;
        }

        /// <summary>
        /// Homing only advances when this is polled, which is where CalculateCurrentPos can finish
        /// it.
        /// </summary>
        public override bool IsHomeCompleted()
        {
            if (mIsHoming)
                CalculateCurrentPos();

            return mIsHomeCompleted;
        }

        /// <summary>
        /// Clears the home flag and heads in the negative direction at the current speed;
        /// completion is decided in CalculateCurrentPos.
        /// </summary>
        public override int Home()
        {
            mStartPos = mCurrentPos;

            mIsHomeCompleted = false;
            MotorDirection = -1;

            Velocity = GetTargetSPD();

            mIsHoming = true;
            mMoveStartTime = DateTime.Now;
            NotifyMoved(this);
            return 0;
        }

        public override int Jog(int direction, double velocity)
        {
            mStartPos = mCurrentPos;

            MotorDirection = direction;
            Velocity = velocity;

            mIsJogging = true;
            IsAxisMoving = true;
            mMoveStartTime = DateTime.Now;
            NotifyMoved(this);

            return 0;
        }

        public override int SetJogSPD(eJogSpeed jogSPD)
        {
            _Config.JogSPD = (int)jogSPD;
            return 0;
        }

        /// <summary>
        /// Chooses the velocity from the base config's JogSPD: H uses JogHighVel, M uses JogMidVel,
        /// and any other value uses JogLowVel.
        /// </summary>
        public override int Jog(int direction)
        {
            switch ((eJogSpeed)_Config.JogSPD)
            {
                case eJogSpeed.H: return Jog(direction, _Config.JogHighVel);
                case eJogSpeed.M: return Jog(direction, _Config.JogMidVel);
                default: return Jog(direction, _Config.JogLowVel);
            }
        }

        /// <summary>
        /// Relative move that reuses the Move path in CalculateCurrentPos, e.g. increment -20 at
        /// speed 100 ends 0.2 s after it starts.
        /// </summary>
        public override int JogIncrement(double increment, double velocity)
        {
            mStartPos = mCurrentPos;

            mMoveIncrement = increment;

            MotorDirection = mMoveIncrement > 0 ? 1 : -1;

            Velocity = velocity;
            mIsMoving = true;
            IsAxisMoving = true;
            mMoveStartTime = DateTime.Now;
            NotifyMoved(this);

            return 0;
        }

        /// <summary>
        /// Advances the position by signed velocity multiplied by the seconds since the motion
        /// started, then applies the rules for whichever mode is set (homing, then jogging, then
        /// moving), clearing flags when that mode finishes.
        /// </summary>
        private void CalculateCurrentPos()
        {
            Monitor.Enter(LockObj);

            double elapsedTime = (DateTime.Now - mMoveStartTime).TotalSeconds;
            double distance = MotorDirection * Velocity * elapsedTime;

            // Motion is measured from mStartPos; when the axis is not flagged as moving, the
            // distance is added to the stored position.
            double startPos = IsMoving() ? mStartPos : mCurrentPos;


            // homing      
            if (mIsHoming)
            {
                // A simulated axis in mode37 homes instantly to 0 on the first update.
                if (IsSimul && HomingMode == eHomingType.mode37)
                {
                    startPos = 0;
                    mIsHomeCompleted = true;
                    mIsHoming = false;
                }
                else if (elapsedTime > 3.0)
                {
                    mIsHoming = false;
                    mIsHomeCompleted = true;
                    startPos = 0;
                }
                else if (elapsedTime > 1.0)
                {
                    // Between 1 and 3 seconds the position follows this formula; e.g. start 50,
                    // direction -1, speed 300 and 1.5 s give 50 - 600 + 150 = -400.
                    startPos = mStartPos + MotorDirection * Velocity * 2 - MotorDirection * (elapsedTime - 2.0) * Velocity;
                }
                else
                {
                    startPos += distance;
                }

            }
            // jog
            else if (mIsJogging)
            {
                startPos += distance;

                // An unhomed axis jogging past 10 seconds raises an over-travel alarm for its
                // direction and stops jogging, which makes IsAlarm true until ClearAlarm.
                if (!mIsHomeCompleted && elapsedTime > 10.0)
                {
                    if (MotorDirection > 0)
                        mAlarmList.Add("POT: (+) over travel");
                    else
                        mAlarmList.Add("NOT: (-) over travel");

                    mIsJogging = false;
                    IsAxisMoving = false;
                }

            }
            // move
            else if (mIsMoving)
            {
                // While travel is less than the increment the axis keeps going; e.g. increment 40
                // at 300: 0.1 s gives +30, and 0.2 s gives 60, which clamps to +40 and ends the
                // move.
                if (Math.Abs(mMoveIncrement) > Math.Abs(distance))
                {
                    startPos += distance;
                }
                else
                {
                    startPos += mMoveIncrement;

                    mIsMoving = false;

                    IsAxisMoving = false;
                }
            }

            mCurrentPos = startPos;

            Monitor.Exit(LockObj);
        }
    }
}
