/*
 * Holds one row of display state per motor for a status table, and lets each row move, stop or
 * home its own motor. MotorStatus keeps the rows in MotorStatusList and maps each DeviceId to its
 * row position in _idx. Rows must therefore enter through AddMotor and are never removed or
 * reordered. Callers push hardware flags through UpdateStatus with a MotorStatusUpdateItem, and
 * position parts through SetTarget, SetAlignValue and SetCurrPos. Each row sums its Teaching,
 * Offset and Correction into Final.
 */
namespace AuroraMotor.Views
{
    using Aurora;
    using Aurora.Api;
    using Aurora.Api.Devices;
    using Aurora.Api.Modules;
    using Aurora.Common;
    using Aurora.View;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Security.Cryptography;
    using System.Windows;
    using System.Windows.Ink;
    using System.Windows.Input;


    public class MotorStatusItem : NotifyPropertyChangedBase
    {
        private bool use;
        private string deviceId;
        private double currPos;
        private double teaching;
        private double offset;
        private double correction;
        public bool Use { get => use; set => SetProperty(ref use, value); }
        public string DeviceId { get => deviceId; set => SetProperty(ref deviceId, value); }
        /// <summary>
        /// Final is computed and has no setter of its own, so the setters of its parts raise its
        /// change notice. For example, Teaching 100, Offset 2 and Correction -0.5 give a Final of
        /// 101.5.
        /// </summary>
        public double CurrPos { get => currPos; set { SetProperty(ref currPos, value); NotifyPropertyChanged("Final"); } }
        public double Teaching { get => teaching; set { SetProperty(ref teaching, value); NotifyPropertyChanged("Final"); } }
        public double Offset { get => offset; set { SetProperty(ref offset, value); NotifyPropertyChanged("Final"); } }
        public double Correction { get => correction; set { SetProperty(ref correction, value); NotifyPropertyChanged("Final"); } }
        public double Final => Teaching + Offset + Correction;

        private bool inPos;
        private bool homeState;
        private bool servoOn;
        private double target;
        private bool error;
        private bool lLimit;
        private bool rLimit;

        public bool InPos { get => inPos; set => SetProperty(ref inPos, value); }
        public bool HomeState { get => homeState; set => SetProperty(ref homeState, value); }
        public bool ServoOn { get => servoOn; set => SetProperty(ref servoOn, value); }
        /// <summary>
        /// Target is separate from Final: CMD_Move goes to Target as an absolute position, not to
        /// Final.
        /// </summary>
        public double Target { get => target; set { SetProperty(ref target, value); } }
        public bool Error { get => error; set => SetProperty(ref error, value); }

        public bool LLimit { get => lLimit; set => SetProperty(ref lLimit, value); }

        public bool RLimit { get => rLimit; set => SetProperty(ref rLimit, value); }

        /// <summary>
        /// _motor stays null after the parameterless constructor. Stop and Home then do nothing,
        /// and a move ends in the catch when _motor.DeviceId is read.
        /// </summary>
        private AuroraMotorBase _motor;
        public ICommand CMD_Move { get; }
        public ICommand CMD_Stop { get; }
        public ICommand CMD_Home { get; }



        private void PerformCmdMove(object commandParameter)
        {
            PerformCmdRelMove(this.Target, TargetPosType.Absolute);
        }
        /// <summary>
        /// Takes the speed from the DefaultVelocity of this motor's device config. A failed lookup
        /// or a failed cast to BaseConfig ends in the catch and is logged.
        /// </summary>
        private void PerformCmdRelMove(double target, TargetPosType type)
        {
            try
            {
                BaseConfig mCfg = (BaseConfig)Application.Current.AuroraEnv().DeviceManager.GetDeviceConfig(_motor.DeviceId);
                double vel = mCfg.DefaultVelocity;
                if (vel <= 0)
                {
                    // This only warns: the value, even zero or negative, is still passed to
                    // SetTargetSPD.
                    Logger.W($"Invalid Velocity({vel}). Check default velocity of the motor device config.");
                }

                // Same short-circuit as the jog panel: a nonzero code from either call returns
                // before Move.
                if (_motor?.SetTargetSPD(vel) != 0 || _motor?.SetTargetPos(target, type) != 0)
                    return;
                _motor?.Move();

                Logger.D($"{_motor.DeviceId} Move");
            }
            catch (Exception ex)
            {
                Logger.E(ex.Message);
            }
        }

        private void PerformCmdStop(object commandParameter)
        {
            _motor?.Stop();
        }
        private void PerformCmdHome(object commandParameter)
        {
            _motor?.Home();
        }

         


        private Visibility moveVisible = Visibility.Visible;
        private Visibility homeVisible = Visibility.Visible;
        public MotorStatusItem()
        {
            CMD_Move = new DelegateCommand(PerformCmdMove);
            CMD_Stop = new DelegateCommand(PerformCmdStop);
            CMD_Home = new DelegateCommand(PerformCmdHome);
        }
        /// <summary>
        /// Chains to the parameterless constructor, so the three commands exist before the motor is
        /// stored.
        /// </summary>
        public MotorStatusItem(AuroraMotorBase motor) : this()
        {
            _motor = motor;

        }

        public Visibility MoveVisible { get => moveVisible; set => SetProperty(ref moveVisible, value); }
        public Visibility HomeVisible { get => homeVisible; set => SetProperty(ref homeVisible, value); }
    }


    public class MotorStatus
    {
        /// <summary>
        /// A row's position here must match the index stored in _idx. Replacing this list or
        /// changing its order breaks every lookup.
        /// </summary>
        public List<MotorStatusItem> MotorStatusList { get; set; } = new List<MotorStatusItem>();

        private Dictionary<string, int> _idx = new Dictionary<string, int>();
        public MotorStatus()
        {
        }

        public void AddMotor(AuroraMotorBase motor,bool useMove=true, bool useHome=true) {
            // The index is recorded before the row is added, so the current Count is the new row's
            // position; for example, the third motor gets 2. A duplicate DeviceId makes
            // Dictionary.Add throw before the row is added, which keeps the map and the list in
            // step.
            _idx.Add(motor.DeviceId, MotorStatusList.Count);
            MotorStatusList.Add(new MotorStatusItem(motor) { DeviceId = motor.DeviceId, Use = false, MoveVisible = useMove?Visibility.Visible:Visibility.Collapsed, HomeVisible = useHome? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed });
        }

        public void UpdateStatus(MotorStatusUpdateItem statusItem)
        {
            // The indexer throws KeyNotFoundException for an unknown devId, whereas the setters
            // below return false. IsChanged is not copied.
            int i = _idx[statusItem.devId];
            MotorStatusList[i].InPos = statusItem.IsInPos;
            MotorStatusList[i].ServoOn = statusItem.IsServoOn;
            MotorStatusList[i].HomeState = statusItem.IsHomeState;
            MotorStatusList[i].LLimit = statusItem.IsLLimit;
            MotorStatusList[i].RLimit = statusItem.IsRLimit;
        }




        public void ClearUse()
        {
            foreach (var item in MotorStatusList)
            {
                item.Use = false;
            }
        }

        /// <summary>
        /// With Correction at zero, each row's Final falls back to Teaching plus Offset.
        /// </summary>
        public void ClearAlign()
        {
            foreach (var item in MotorStatusList)
            {
                item.Correction= 0.0;
            }
        }

        /// <summary>
        /// Marks the row as used, which ClearUse undoes. Returns false and changes nothing for an
        /// unknown id.
        /// </summary>
        public bool SetTarget(string devId, double teaching, double offset)
        {
            if (_idx.ContainsKey(devId))
            {
                MotorStatusList[_idx[devId]].Use = true;
                MotorStatusList[_idx[devId]].Teaching = teaching;
                MotorStatusList[_idx[devId]].Offset = offset;
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Folds the carrier position into the teaching value; for example, teaching 50 and carrier
        /// 10 give a Teaching of 60.
        /// </summary>
        public bool SetTarget(string devId, double teaching, double offset, double TeachingCarrierPos)
        {
            return SetTarget(devId, teaching + TeachingCarrierPos, offset);
        }

        /// <summary>
        /// Teaching 50, carrier 10 and distance 5 give a Teaching of 65.
        /// </summary>
        public bool SetTarget(string devId, double teaching, double offset, double TeachingCarrierPos, double TeachingDisToCam)
        {
            return SetTarget(devId, teaching + TeachingCarrierPos + TeachingDisToCam, offset);
        }


        public bool SetAlignValue(string devId, double alignValue)
        {
            if (_idx.ContainsKey(devId))
            {
                MotorStatusList[_idx[devId]].Correction = alignValue;
                return true;
            }
            else return false;

        }
        public bool SetCurrPos(string devId, double currPos)
        {
            if (_idx.ContainsKey(devId))
            {
                MotorStatusList[_idx[devId]].CurrPos = currPos;
                return true;
            }
            else return false;
        }
    }

    /// <summary>
    /// UpdateStatus uses devId to find the row and copies the five flags after IsChanged.
    /// </summary>
    public class MotorStatusUpdateItem
    {
        public string devId;
        public bool IsChanged;
        public bool IsServoOn;
        public bool IsInPos;
        public bool IsHomeState;
        public  bool IsLLimit;
        public  bool IsRLimit;

    }
}
