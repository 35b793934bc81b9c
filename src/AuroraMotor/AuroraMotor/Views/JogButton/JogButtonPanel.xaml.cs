/*
 * Drives one motor from a minus button and a plus button, in one of two modes chosen by UseStep.
 * With UseStep false, pressing a button starts a continuous jog at JogVelocity in that direction,
 * and releasing it stops the motor. With UseStep true, a click moves the motor by JogStep relative
 * to where it is, through PerformCmdRelMove. The motor, speed, step and arrow style come in
 * through dependency properties, so a host sets or binds them. A JogImageType change swaps the two
 * arrow images.
 */
namespace AuroraMotor.Views
{
    using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Ink;
	using System.Windows.Input;
	using System.Windows.Media;
	using Aurora;
	using Aurora.Api;
	using Aurora.Api.Devices;
	using Aurora.Data;
	using Aurora.View;
    using System.Windows.Controls;

    public partial class JogButtonPanel : UserControl, INotifyPropertyChanged
    {
        #region > Propertys and Variables <
        /// <summary>
        /// PerformCmdRelMove writes its debug line and any caught exception message to this logger.
        /// </summary>
        protected readonly Logger Log = new Logger("JogButtonPanel");
        public JogButtonPanel()
        {
            InitializeComponent();
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Each handler reads the mode when its event fires. UseStep is a plain CLR property that
        /// raises PropertyChanged, so it can be a binding source but not a WPF binding target.
        /// </summary>
        private bool useStep = false;
        public bool UseStep
        {
            get => this.useStep;
            set
            {
                this.useStep = value;
                OnPropertyChanged("UseStep");
            }
        }

        /// <summary>
        /// LowVelocity, MidVelocity, HighVelocity, JogVelHMLIndex and UseMotorConfig are only
        /// stored here for bindings. The handlers in this class take their speed from JogVelocity
        /// alone.
        /// </summary>
        public double LowVelocity
        {
            get { return (double)GetValue(LowVelocityProperty); }
            set { SetValue(LowVelocityProperty, value); }
        }

        public double MidVelocity
        {
            get { return (double)GetValue(MidVelocityProperty); }
            set { SetValue(MidVelocityProperty, value); }
        }

        public double HighVelocity
        {
            get { return (double)GetValue(HighVelocityProperty); }
            set { SetValue(HighVelocityProperty, value); }
        }

        /// <summary>
        /// JogVelocity is the one speed used in both modes: it goes to Jog on a press and to
        /// SetTargetSPD before a step move.
        /// </summary>
        public double JogVelocity
        {
            get { return (double)GetValue(JogVelocityProperty); }
            set { SetValue(JogVelocityProperty, value); }
        }

        public JogVelIndex JogVelHMLIndex
        {
            get { return (JogVelIndex)GetValue(JogVelHMLIndexProperty); }
            set { SetValue(JogVelHMLIndexProperty, value); }
        }

        public bool UseMotorConfig
        {
            get { return (bool)(GetValue(UseMotorConfigProperty)); }
            set { SetValue(UseMotorConfigProperty, value); }
        }

        /// <summary>
        /// JogStep is the distance of one step move. The minus click negates it and the plus click
        /// uses it as is.
        /// </summary>
        public double JogStep
        {
            get
            {
                return (double)GetValue(JogStepProperty);
            }
            set
            {
                SetValue(JogStepProperty, value);
            }
        }



        public static readonly DependencyProperty LowVelocityProperty =
           DependencyProperty.Register("LowVelocity", typeof(double), typeof(JogButtonPanel),
           new UIPropertyMetadata(default(double)));

        public static readonly DependencyProperty MidVelocityProperty =
           DependencyProperty.Register("MidVelocity", typeof(double), typeof(JogButtonPanel),
           new UIPropertyMetadata(default(double)));

        public static readonly DependencyProperty HighVelocityProperty =
           DependencyProperty.Register("HighVelocity", typeof(double), typeof(JogButtonPanel),
           new UIPropertyMetadata(default(double)));

        /// <summary>
        /// The default is NaN, not 0, and this value reaches Jog and SetTargetSPD unchanged, so the
        /// host must supply a real speed.
        /// </summary>
        public static readonly DependencyProperty JogVelocityProperty =
           DependencyProperty.Register("JogVelocity", typeof(double), typeof(JogButtonPanel),
           new UIPropertyMetadata(double.NaN));

        public static readonly DependencyProperty JogVelHMLIndexProperty =
           DependencyProperty.Register("JogVelHMLIndex", typeof(JogVelIndex), typeof(JogButtonPanel),
           new UIPropertyMetadata(JogVelIndex.Low));

        public static readonly DependencyProperty UseMotorConfigProperty =
           DependencyProperty.Register("UseMotorConfig", typeof(bool), typeof(JogButtonPanel),
           new UIPropertyMetadata(false));

        public static readonly DependencyProperty JogStepProperty =
           DependencyProperty.Register("JogStep", typeof(double), typeof(JogButtonPanel),
           new UIPropertyMetadata(1.0));

        /// <summary>
        /// Every button handler returns at once while Motor is null, so the buttons do nothing
        /// until a motor is set.
        /// </summary>
        public AuroraMotorBase Motor
        {
            set { SetValue(MotorProperty, value); }
            get { return (AuroraMotorBase)GetValue(MotorProperty); }
        }
        public static readonly DependencyProperty MotorProperty = DependencyProperty.Register("Motor", typeof(AuroraMotorBase), typeof(JogButtonPanel), new UIPropertyMetadata());

        public JogImageType JogImageType
        {
            set { SetValue(JogImageTypeProperty, value); }
            get { return (JogImageType)GetValue(JogImageTypeProperty); }
        }

        /// <summary>
        /// WPF calls JogImageTypeChanged only when the value really changes. While the type stays
        /// at its default, Default, UpdateImage never runs and the images set in XAML remain.
        /// </summary>
        public static readonly DependencyProperty JogImageTypeProperty = DependencyProperty.Register("JogImageType", typeof(JogImageType), typeof(JogButtonPanel), new UIPropertyMetadata(JogImageType.Default, JogImageTypeChanged));

        /// <summary>
        /// Casts the sender back to its panel, because the registration needs a static method, then
        /// applies the new type to that instance.
        /// </summary>
        private static void JogImageTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            JogButtonPanel jogButtonPanel = (JogButtonPanel)d;
            jogButtonPanel.UpdateImage((JogImageType)e.NewValue);
        }

        public string Title
        {
            set { SetValue(TitleProperty, value); }
            get { return (string)GetValue(TitleProperty); }
        }
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(JogButtonPanel), new UIPropertyMetadata(""));

        public string DirectionMinus
        {
            set { SetValue(DirectionMinusProperty, value); }
            get { return (string)GetValue(DirectionMinusProperty); }
        }
        public static readonly DependencyProperty DirectionMinusProperty = DependencyProperty.Register("DirectionMinus", typeof(string), typeof(JogButtonPanel), new UIPropertyMetadata(""));


        public string DirectionPlus
        {
            set { SetValue(DirectionPlusProperty, value); }
            get { return (string)GetValue(DirectionPlusProperty); }
        }
        public static readonly DependencyProperty DirectionPlusProperty = DependencyProperty.Register("DirectionPlus", typeof(string), typeof(JogButtonPanel), new UIPropertyMetadata(""));



        #endregion

        #region > Event Handlers <
        /// <summary>
        /// In jog mode, starts a motion in direction -1 and captures the mouse, so the release
        /// still reaches Button_MouseUp if the pointer has left the button. In step mode, the press
        /// is left unhandled and the Click handler does the work.
        /// </summary>
        private void DirectionMinusButton_Down(object sender, MouseButtonEventArgs e)
        {
            if (Motor == null) return;
            if (!UseStep)
            {
                Motor?.Jog(-1, this.JogVelocity);

                ((Button)sender).CaptureMouse();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Mirrors the minus press with direction +1. The same release handler ends either jog.
        /// </summary>
        private void DirectionPlusButton_Down(object sender, MouseButtonEventArgs e)
        {
            if (Motor == null) return;
            if (!UseStep)
            {
                Motor?.Jog(1, this.JogVelocity);

                ((Button)sender).CaptureMouse();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles the release of both buttons. In jog mode it stops the motor and drops the
        /// capture taken at the press. In step mode it does nothing, so a step move started by
        /// Click is not stopped here.
        /// </summary>
        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Motor == null) return;
            if (!UseStep)
            {
                Motor?.Stop();

                ((Button)sender).ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only acts in step mode. For example, JogStep 2.5 gives a relative move of -2.5.
        /// </summary>
        private void DirectionMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (Motor == null) return;
            if (UseStep)
            {
                PerformCmdRelMove(this.JogStep * -1);
            }
        }

        private void DirectionPlusButton_Click(object sender, RoutedEventArgs e)
        {
            if (Motor == null) return;
            if (UseStep)
            {
                PerformCmdRelMove(JogStep);
            }
        }



        /// <summary>
        /// Maps each arrow style to a pair of resource keys: the first image goes to imgLeft and
        /// the second to imgRight. Default and Custom leave both images unchanged. FindResource
        /// throws if a key is not found in the resource lookup chain.
        /// </summary>
        private void UpdateImage(JogImageType jogImageType)
        {
            switch (jogImageType)
            {
                case JogImageType.LeftRight:
                    imgLeft.Source = (ImageSource)FindResource("img_arrow_leftDrawingImage");
                    imgRight.Source = (ImageSource)FindResource("img_arrow_rightDrawingImage");
                    break;
                case JogImageType.UpDown:
                    imgLeft.Source = (ImageSource)FindResource("img_arrow_upDrawingImage");
                    imgRight.Source = (ImageSource)FindResource("img_arrow_downDrawingImage");
                    break;

                case JogImageType.DownUp:
                    imgLeft.Source = (ImageSource)FindResource("img_arrow_downDrawingImage");
                    imgRight.Source = (ImageSource)FindResource("img_arrow_upDrawingImage");
                    break;

                case JogImageType.CwCcw:
                    imgLeft.Source = (ImageSource)FindResource("img_arrow_clockwiseDrawingImage");
                    imgRight.Source = (ImageSource)FindResource("img_arrow_counterclockwiseDrawingImage");
                    break;
                case JogImageType.CcwCw:
                    imgLeft.Source = (ImageSource)FindResource("img_arrow_counterclockwiseDrawingImage");
                    imgRight.Source = (ImageSource)FindResource("img_arrow_clockwiseDrawingImage");
                    break;
                case JogImageType.Default:
                    break;
                case JogImageType.Custom:
                    break;

            }

        }
        #endregion

        #region > private method <
        /// <summary>
        /// Sets the speed, then the relative target, then calls Move. Because || short-circuits, a
        /// nonzero code from SetTargetSPD skips SetTargetPos, and any nonzero code from either call
        /// returns before Move. For example, a step of -2.5 becomes SetTargetPos(-2.5, Relative).
        /// </summary>
        private void PerformCmdRelMove(double step)
        {
            try
            {
                if (Motor?.SetTargetSPD(this.JogVelocity) != 0 || Motor?.SetTargetPos(step, TargetPosType.Relative) != 0)
                    return;
                Motor?.Move();


                this.Log.D($"{Motor.DeviceId}|{Motor.DeviceId} RelMove");
            }
            catch (Exception ex)
            {
                // Only the exception message is logged and nothing is rethrown, so a failed motor
                // call does not escape the Click event.
                this.Log.E(ex.Message);
            }



        }
        #endregion
    }
}
