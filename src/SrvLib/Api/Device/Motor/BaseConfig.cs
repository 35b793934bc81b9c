/*
 * Holds the settings every motor shares: axis type, direction, position and velocity limits,
 * default speed and jog speeds. PosLimit and IsPosLimited raise change notifications through
 * SetProperty, and switching IsPosLimited off widens the existing limits to the full double range.
 */
using System;
using Aurora.Api;
using Aurora.Api.Devices;
using Aurora.View;
using PropertyTools.DataAnnotations;

namespace AuroraMotor
{
    public class BaseConfig : NotifyPropertyChangedBase, IDeviceConfig
    {
        [Browsable(false)]
        public IConnConfig ConnConfig { get; set; } = null;

        [Category("Common")]
        [SelectorStyle(SelectorStyle.ComboBox)]
        public eAxisType AxisType { get; set; } = eAxisType.Revolute;

        public bool ReverseDirection { get; set; } = false;


        private Range2<double> _PosLimit = new Range2<double>();

        [Category("Position limits")]
        public Range2<double> PosLimit
        {
            get => _PosLimit;
            set => SetProperty(ref _PosLimit, value);
        }

        private bool _IsPosLimited = true;

        public bool IsPosLimited
        {
            get => _IsPosLimited;
            set
            {
                // Acts only on a real change, so setting the same value neither notifies nor
                // touches the limits.
                if (_IsPosLimited != value)
                {
                    SetProperty(ref _IsPosLimited, value);
                    if (!value)
                    {
                        // Writes into the existing Range2 object, so holders of that object see
                        // the widened limits; turning the flag back on leaves them widened.
                        this.PosLimit.Min = -Double.MaxValue;
                        this.PosLimit.Max = Double.MaxValue;
                    }
                }
            }
        }

        public double PosLimitThreshold { get; set; } = 100000.0;

        [Category("Dynamic Motion limits")]
        public Range<double> VelLimit { get; set; }

        public double DefaultVelocity { get; set; } = 100.0;

        [Category("Jog Speed")]
        public int JogSPD { get; set; } = 0;

        public double JogHighVel { get; set; } = 100.0;
        public double JogMidVel { get; set; } = 60.0;
        public double JogLowVel { get; set; } = 20.0;

    }
}
