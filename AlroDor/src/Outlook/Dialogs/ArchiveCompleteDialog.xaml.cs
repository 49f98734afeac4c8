/*
 * Shows a window that closes itself three seconds after it loads. Window_Loaded starts a
 * DispatcherTimer, and its first tick stops the timer, unhooks the handler and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Outlook.Dialogs
{
	public partial class ArchiveCompleteDialog : System.Windows.Window
	{
		private DispatcherTimer _closetimer;

		public ArchiveCompleteDialog()
		{
			InitializeComponent();
		}

		private void StartCloseTimer()
		{
			_closetimer = new DispatcherTimer
			{
				Interval = TimeSpan.FromSeconds(3.0)
			};
			_closetimer.Tick += TimerTick;
			_closetimer.Start();
		}

		private void TimerTick(object sender, EventArgs e)
		{
			// The timer is stopped and unhooked before Close, so the handler runs only once.
			_closetimer.Stop();
			_closetimer.Tick -= TimerTick;
			Close();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			StartCloseTimer();
		}
	}
}
