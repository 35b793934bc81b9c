/*
 * Creates the motor panel's view model and relays the outside SelectedMotor and jog button presses
 * into it. The view model is built from the application's event observable before
 * InitializeComponent and becomes the DataContext afterwards. Loaded and Unloaded run its
 * view-loaded and view-unloaded commands each time the control enters or leaves the visual tree.
 */
namespace AuroraMotor.Views
{
    using Aurora;
    using Aurora.View;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// UCAuroraMotor.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCAuroraMotor : UserControl
    {
        #region Dependency Property  ==========
        /// <summary>
        /// The callback hands every new SelectedMotor value to the view model.
        /// </summary>
        public static readonly DependencyProperty SelectedMotorProperty = DependencyProperty.Register(nameof(SelectedMotor),
            typeof(AuroraMotorBase), typeof(UCAuroraMotor), new FrameworkPropertyMetadata((d, e) => (d as UCAuroraMotor).SelectedMotorChanged(e)));
        #endregion

        #region Properties -----------

        private UCAuroraMotorViewModel ViewModel { get; }

        public AuroraMotorBase SelectedMotor
        {
            get => GetValue(SelectedMotorProperty) as AuroraMotorBase;
            set => SetValue(SelectedMotorProperty, value);
        }

        #endregion

        #region constructor ----------

        public UCAuroraMotor()
        {
            ViewModel = new UCAuroraMotorViewModel(Application.Current.AuroraEnv().EventObservable);

            InitializeComponent();

            DataContext = ViewModel;
            Loaded += (s, e) => ViewModel.CMD_ViewLoaded.Execute(null);
            Unloaded += (s, e) => ViewModel.CMD_ViewUnloaded.Execute(null);
        }

        #endregion

        #region private method 

        private void SelectedMotorChanged(DependencyPropertyChangedEventArgs e)
        {
            ViewModel.SelectedMotor = this.SelectedMotor;
        }

        /// <summary>
        /// Focuses the button, then finds the command by property name through reflection on the
        /// runtime type of the DataContext. If the DataContext lacks that property, GetProperty
        /// returns null and the call throws. The nameof arguments keep the names tied to the view
        /// model.
        /// </summary>
        private void ExecuteJogCommand(object sender, string commandProperty, object param = null)
        {
            (sender as UIElement).Focus();
            ICommand command = DataContext.GetType().GetProperty(commandProperty).GetValue(DataContext) as ICommand;
            command.Execute(param);
        }

        #endregion

        #region UCAuroraMotor - Event Handler ----------
        /// <summary>
        /// Marks the press handled after the command runs, so the routed event stops there.
        /// </summary>
        private void OnJogPositivePressed(object sender, MouseButtonEventArgs e)
        {
            ExecuteJogCommand(sender, nameof(UCAuroraMotorViewModel.CMD_JogPositive));
            e.Handled = true;
        }
        private void OnJogNegativePressed(object sender, MouseButtonEventArgs e)
        {
            ExecuteJogCommand(sender, nameof(UCAuroraMotorViewModel.CMD_JogNegative));
            e.Handled = true;
        }
        private void OnJogStop(object sender, MouseButtonEventArgs e)
        {
            ExecuteJogCommand(sender, nameof(UCAuroraMotorViewModel.CMD_Stop));
            e.Handled = true;
        }
        #endregion
    }
}
