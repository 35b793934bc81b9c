namespace AuroraMotor.Views
{
    using Aurora.Api;
    using Aurora.Data;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// MotorStatusTableView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MotorStatusTableView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML and adds no logic.
        /// </summary>
        public MotorStatusTableView()
        {
            InitializeComponent();
        }
    }
}
