/*
 * Binds a WPF view to one selected motor, but routes state reads and commands through
 * mActivatedMotor, which holds that motor only while it is activated. Loading the view subscribes
 * to the static MotorMoved event and to device activated and deactivated events, and starts two
 * dispatcher timers; unloading removes the handler, disposes the subscription and stops both
 * timers. The monitor timer refreshes servo, home, alarm and brush state every second. The
 * position timer raises the ActualPos change every second, or every 300 ms after the activated
 * motor moves. Each command calls the motor and logs a warning when the result is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Reactive.Linq;
using Aurora;
using Aurora.Api;
using Aurora.Api.Devices;
using Aurora.View;

namespace AuroraMotor.Views
{
	public class UCAuroraMotorViewModel : NotifyPropertyChangedBase
	{
		private readonly IEventObservable mEventObservable;
		private readonly DispatcherTimer mMonitorTimer;
		private readonly DispatcherTimer mCurrentPosUpdateTimer;

		private IDisposable mDevActiveObserveDisposer;

		/// <summary>
		/// Either mSelectedMotor, when it is activated, or null. Every getter and command goes
		/// through it, so an inactive selection shows defaults: a (0, 0) range, a NaN position and
		/// servo off.
		/// </summary>
		private AuroraMotorBase mActivatedMotor;
		public AuroraMotorBase mSelectedMotor;
		public AuroraMotorBase SelectedMotor
		{
			get => mSelectedMotor;
			// The setter recomputes the activated motor and refreshes every binding. It then runs
			// one monitor pass at once, rather than waiting up to a second for the next tick.
			set
			{
				if (mSelectedMotor == value) return;
				mSelectedMotor = value;
				OnMotorActiveChanged();
				NotifyPropertyChanged(null);
				OnMonitorTime();
			}
		}

		public Range2<double> PosLimit
		{
			get => new Range2<double>(mActivatedMotor?.GetPosLimit() ?? (0, 0));
		}

		public Range<double> VelLimit
		{
			get => new Range<double>(mActivatedMotor?.GetVelLimit() ?? (0, 0));
		}

		public bool IsServoOn
		{
			get => mActivatedMotor?.IsServoOn() ?? false;
			// With no activated motor the call is skipped, but the change is still raised, so the
			// binding re-reads the getter and shows false.
			set
			{
				mActivatedMotor?.ServoOn(value);
				NotifyPropertyChanged();
			}
		}

		public IList<string> Alarms { get; private set; }
		public double ActualPos => mActivatedMotor?.GetActualPos() ?? double.NaN;

		private Brush mCurrentPosBrush;
		public Brush CurrentPosBrush { get => mCurrentPosBrush; private set => SetProperty(ref mCurrentPosBrush, value); }
		public string HomeStatus => Application.Current.FindStrToken(mActivatedMotor == null ? "NA" : mActivatedMotor.IsHomeCompleted() ? "Completed" : "NotCompleted", true, "뭔가 잘못했어!");

		public double TargetJogVel { get; set; }
		public double TargetJogIncrement { get; set; }
		public bool IsAbsTarget { get; set; }
		public bool IsRelTarget { get; set; }
		public double TargetPos { get; set; }
		public double TargetVel { get; set; }

		public ICommand CMD_ViewLoaded { get; }
		public ICommand CMD_ViewUnloaded { get; }
		public ICommand CMD_ClearAlarm { get; }
		public ICommand CMD_Home { get; }
		public ICommand CMD_Move { get; }
		public ICommand CMD_JogPositive { get; }
		public ICommand CMD_JogNegative { get; }
		public ICommand CMD_JogGo { get; }
		public ICommand CMD_Stop { get; }


		private static readonly Logger Log = new Logger(nameof(UCAuroraMotorViewModel));
		private static readonly SolidColorBrush ColorMoving = new SolidColorBrush(Color.FromRgb(0, 200, 0));
		/// <summary>
		/// Falls back to GhostWhite when the theme resource is missing or is not a SolidColorBrush.
		/// </summary>
		private static readonly SolidColorBrush ColorStopped = Application.Current.Resources["MahApps.Brushes.Text"] as SolidColorBrush ?? new SolidColorBrush(Colors.GhostWhite);
		private static readonly SolidColorBrush ColorAlarm = new SolidColorBrush(Colors.DarkRed);
		private static readonly TimeSpan TIMESPAN_NORMAL = TimeSpan.FromSeconds(1);
		private static readonly TimeSpan TIMESPAN_FREQUENT = TimeSpan.FromMilliseconds(300);


		public UCAuroraMotorViewModel(IEventObservable eventObservable)
		{
			mEventObservable = eventObservable;

			mActivatedMotor = null;
			// HandleMove sends an absolute target when this is true and a relative target
			// otherwise.
			this.IsAbsTarget = true;

			CMD_ViewLoaded = new DelegateCommand(OnViewLoaded);
			CMD_ViewUnloaded = new DelegateCommand(OnViewUnloaded);
			CMD_ClearAlarm = new DelegateCommand(HandleClearAlarm);
			CMD_Home = new DelegateCommand(HandleHome);
			CMD_Move = new DelegateCommand(HandleMove);
			// Both jog commands ignore the command parameter and pass only the direction, +1 or
			// -1.
			CMD_JogPositive = new DelegateCommand(_ => HandleJog(1));
			CMD_JogNegative = new DelegateCommand(_ => HandleJog(-1));
			CMD_JogGo = new DelegateCommand(HandleJogGo);
			CMD_Stop = new DelegateCommand(HandleStop);

			// Both timers start at one second but do not run until the view is loaded.
			mMonitorTimer = CreateTimer(TIMESPAN_NORMAL, OnMonitorTime);
			mCurrentPosUpdateTimer = CreateTimer(TIMESPAN_NORMAL, OnActualPosUpdateTime);
		}

		private static DispatcherTimer CreateTimer(TimeSpan interval, Action onTime)
		{
			var timer = new DispatcherTimer();
			timer.Tick += (s, e) => onTime();
			timer.Interval = interval;

			return timer;
		}

		private void OnViewLoaded(object obj)
		{
			AuroraMotorBase.MotorMoved += OnMotorMoved;

			// The filter reads mSelectedMotor at the time of each event, so a later change of
			// selection is honoured without resubscribing. ObserveOn moves the recomputation onto
			// the UI dispatcher.
			mDevActiveObserveDisposer = mEventObservable
										.AsObservable("AURORA_SYS_DEVICE_ACTIVATED")
										.Merge(mEventObservable.AsObservable("AURORA_SYS_DEVICE_DEACTIVATED"))
										.Where(x => x.Param as string == mSelectedMotor?.DeviceId)
										.ObserveOn(Application.Current.Dispatcher)
										.Subscribe(x => OnMotorActiveChanged());

			// Re-evaluates activation in case it changed while the view was unloaded.
			OnMotorActiveChanged();
			mMonitorTimer.Start();

			// Resets the interval, because it may have been left at the 300 ms rate when the view
			// unloaded.
			mCurrentPosUpdateTimer.Interval = TIMESPAN_NORMAL;
			mCurrentPosUpdateTimer.Start();
		}

		private void OnViewUnloaded(object obj)
		{
			AuroraMotorBase.MotorMoved -= OnMotorMoved;
			mDevActiveObserveDisposer?.Dispose();
			mMonitorTimer.Stop();
			mCurrentPosUpdateTimer.Stop();
		}

		private void OnMonitorTime()
		{
			// With no active motor nothing is refreshed, so Alarms and the brush keep their last
			// values.
			if (mActivatedMotor == null || !mActivatedMotor.IsActivated) return;

			NotifyPropertyChanged(nameof(IsServoOn));
			NotifyPropertyChanged(nameof(HomeStatus));

			// SetMoving runs first so that, in the same tick, the alarm colour overrides the
			// moving or stopped colour.
			SetMoving(mActivatedMotor?.IsMoving() ?? false);
			if (mActivatedMotor?.IsAlarm() ?? false)
			{
				Alarms = mActivatedMotor.GetAlarm();
				CurrentPosBrush = ColorAlarm;
			}
			else Alarms = null;
			NotifyPropertyChanged(nameof(Alarms));
		}

		private void OnActualPosUpdateTime()
		{
			NotifyPropertyChanged(nameof(ActualPos));

			// The comparison is on a nullable bool. With no activated motor, null does not equal
			// false, so the interval stays unchanged; it only drops back to one second once an
			// active motor reports it is not moving.
			if (mActivatedMotor?.IsMoving() == false) mCurrentPosUpdateTimer.Interval = TIMESPAN_NORMAL;
		}

		private void OnMotorMoved(object sender, EventArgs e)
		{
			var motor = sender as AuroraMotorBase;
			// Moves of other motors are ignored, so only the shown motor speeds up position
			// polling.
			if (motor != null && mActivatedMotor != null && motor.DeviceId == mActivatedMotor.DeviceId) mCurrentPosUpdateTimer.Interval = TIMESPAN_FREQUENT;
		}
		private void OnMotorActiveChanged()
		{
			mActivatedMotor = (mSelectedMotor?.IsActivated ?? false) ? mSelectedMotor : null;
			NotifyPropertyChanged(null);
		}

		private void SetMoving(bool moving) => CurrentPosBrush = moving ? ColorMoving : ColorStopped;

		private void HandleClearAlarm(object obj)
		{
			mActivatedMotor?.ClearAlarm();
		}

		private void HandleHome(object obj)
		{
			// With no activated motor the result is -100, which is nonzero, so only the warning is
			// logged.
			int result = mActivatedMotor?.Home() ?? -100;
			if (result == 0) SetMoving(true);
			else Log.W("ERROR: fail to home");
		}

		private void HandleMove(object obj)
		{
			// Speed, target and move are sent in that order, and the sequence stops at the first
			// nonzero result. For example, TargetPos 12.5 with IsAbsTarget true logs "(Absolute
			// 12.500)" if the target step fails.
			int result = mActivatedMotor?.SetTargetSPD(TargetVel) ?? -100;
			if (result != 0)
			{
				Log.W($"ERROR: fail to move velocity: {TargetVel}");
				return;
			}

			var movetype = IsAbsTarget ? TargetPosType.Absolute : TargetPosType.Relative;
			result = mActivatedMotor?.SetTargetPos(TargetPos, movetype) ?? -200;
			if (result != 0)
			{
				Log.W($"ERROR: fail to move target: ({movetype} {TargetPos:f3})");
				return;
			}

			result = mActivatedMotor?.Move() ?? -300;
			if (result == 0) SetMoving(true);
			else Log.W("ERROR: fail to move");
		}

		private void HandleJog(int sign)
		{
			// The result is null when no motor is activated; null == 0 is false, so the warning is
			// logged.
			int? result = mActivatedMotor?.Jog(sign, TargetJogVel);
			if (result == 0) SetMoving(true);
			else Log.W("ERROR: fail to jog");
		}

		private void HandleJogGo(object obj)
		{
			int? result = mActivatedMotor?.JogIncrement(TargetJogIncrement, TargetJogVel);
			if (result == 0) SetMoving(true);
			else Log.W("ERROR: fail to jog increment");
		}

		private void HandleStop(object obj)
		{
			// The result is ignored, and the brush stays as it is until the next monitor tick
			// reads IsMoving.
			mActivatedMotor?.Stop();
		}
	}
}
