/*
 * Defines two enumerations for the view layer: three jog velocity levels and a set of jog image
 * layouts.
 */
using System.Windows;
using System.Windows.Controls;

namespace AuroraMotor.Views
{
	public enum JogVelIndex { Low, Mid, High };

	public enum JogImageType
	{
		Default,
		LeftRight,
		UpDown,
		DownUp,
		CwCcw,
		CcwCw,
		Custom
	};
}
