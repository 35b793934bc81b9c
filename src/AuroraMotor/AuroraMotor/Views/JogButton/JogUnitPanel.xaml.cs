/*
 * Lets the user pick one of three preset jog speeds and publishes the choice through JogVelocity.
 * Each radio-button handler stores an index of 0, 1 or 2 in JogVelIndex and copies LowVelocity,
 * MidVelocity or HighVelocity into JogVelocity. A host binds JogVelocity to wherever it is used. A
 * change to LowVelocity re-applies the current index through VelUpdate.
 */
namespace AuroraMotor.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Aurora.Api;
    public partial class JogUnitPanel : UserControl
    {
        #region > Propertys and Variables <
        protected readonly Logger Log = new Logger("JogUnitPanel");
        public JogUnitPanel()
        {
            // InitializeComponent runs first. The low speed is then selected, and LowVelocity
            // holds its default of 0 here unless the control's own XAML set it.
            InitializeComponent();
            JogVelIndex = 0;
            JogVelocity = LowVelocity;
        }

        public double JogStep
        {
            get { return (double)GetValue(JogStepProperty); }
            set { SetValue(JogStepProperty, value); }
        }

        public bool UseIndex
        {
            get { return (bool)GetValue(UseIndexProperty); }
            set { SetValue(UseIndexProperty, value); }
        }
        /// <summary>
        /// 0 means low, 1 mid and 2 high. This property has no change callback, so setting the
        /// index alone does not change JogVelocity, and each radio handler assigns both values.
        /// </summary>
        public int JogVelIndex
        {
            get { return (int)GetValue(JogVelIndexProperty); }
            set { SetValue(JogVelIndexProperty, value); }
        }

        public double JogVelocity
        {
            get { return (double)GetValue(JogVelocityProperty); }
            set { SetValue(JogVelocityProperty, value); }
        }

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

        public static readonly DependencyProperty JogStepProperty =
           DependencyProperty.Register("JogStep", typeof(double), typeof(JogUnitPanel),
           new UIPropertyMetadata(default(double), JogStepChanged));

        public static readonly DependencyProperty UseIndexProperty =
           DependencyProperty.Register("UseIndex", typeof(bool), typeof(JogUnitPanel),
           new UIPropertyMetadata(default(bool)));

        public static readonly DependencyProperty JogVelIndexProperty =
           DependencyProperty.Register("JogVelIndex", typeof(int), typeof(JogUnitPanel),
           new UIPropertyMetadata(default(int)));

        public static readonly DependencyProperty JogVelocityProperty =
           DependencyProperty.Register("JogVelocity", typeof(double), typeof(JogUnitPanel),
           new UIPropertyMetadata(default(double)));

        /// <summary>
        /// Only LowVelocity has a change callback. A later change to MidVelocity or HighVelocity
        /// does not reach JogVelocity until a radio handler runs again.
        /// </summary>
        public static readonly DependencyProperty LowVelocityProperty =
           DependencyProperty.Register("LowVelocity", typeof(double), typeof(JogUnitPanel),
           new UIPropertyMetadata(default(double), VelChanged));

        public static readonly DependencyProperty MidVelocityProperty =
           DependencyProperty.Register("MidVelocity", typeof(double), typeof(JogUnitPanel),
           new UIPropertyMetadata(default(double)));

        public static readonly DependencyProperty HighVelocityProperty =
           DependencyProperty.Register("HighVelocity", typeof(double), typeof(JogUnitPanel),
           new UIPropertyMetadata(default(double)));




        #endregion

        #region > Event Handlers <
        private static void JogStepChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        private static void VelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            JogUnitPanel jogUnitPanel = (JogUnitPanel)d;
            jogUnitPanel.VelUpdate();
        }

        /// <summary>
        /// Copies the preset that matches the current index. For example, with index 1 and
        /// LowVelocity changed from 10 to 20, JogVelocity is set to MidVelocity and stays
        /// unaffected by the new low value. An index outside 0 to 2 leaves JogVelocity as it was.
        /// </summary>
        private void VelUpdate()
        {
            switch (this.JogVelIndex)
            {
                case 0:
                    JogVelocity = LowVelocity ;
                    break;
                case 1:
                    JogVelocity = MidVelocity;
                    break;
                case 2:
                    JogVelocity = HighVelocity;
                    break;
            }

        }

        /// <summary>
        /// Stores the index before copying the speed, so the two values agree for any VelUpdate
        /// that follows.
        /// </summary>
        private void OnRbJogUnitLowClicked(object sender, RoutedEventArgs e)
        {
            JogVelIndex = 0;
            this.JogVelocity = this.LowVelocity;
        }

        private void OnRbJogUnitMiddleClicked(object sender, RoutedEventArgs e)
        {
            JogVelIndex = 1;
            this.JogVelocity = this.MidVelocity;
        }

        private void OnRbJogUnitHighClicked(object sender, RoutedEventArgs e)
        {
            JogVelIndex = 2;
            this.JogVelocity = this.HighVelocity;
        }

        #endregion
    }
}
