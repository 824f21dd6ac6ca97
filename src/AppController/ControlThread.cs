/*
 * Runs a background loop that checks every app in a copy of the main form's list about once a
 * second. It starts or stops each app through ProcessHandler when its scheduled time falls inside
 * the interval since the previous pass. The form's OnAppListChanged event only sets a flag, and
 * the worker fetches a fresh copy at the top of its next pass. StartController must be called
 * after construction to begin the loop.
 */
using System;
using System.Threading;
using System.Collections;

namespace AppController
{
	public class ControlThread
	{
		private static int CYCLETIME_SEC = 1;
		private Thread m_Thread;
		private Form1  m_MainForm;
		private ArrayList m_AppList;
		/// <summary>
		/// Set by the form's event and cleared by the worker once it has reloaded the list.
		/// </summary>
		private bool m_ReloadAppList;
		public ControlThread(Form1 MainForm)
		{
			m_MainForm = MainForm;
			m_MainForm.OnAppListChanged += new Form1.OnAppListChangedEventHandler(AppListChanged);
			m_AppList = m_MainForm.GetAppListCopy();
			m_ReloadAppList = false;
			m_Thread = new Thread(new ThreadStart(Worker));
		}

		public void StartController()
		{
			m_Thread.Start();
		}

		public void StopController()
		{
			m_Thread.Abort();
		}

		private void Worker()
		{
			ProcessHandler PH = new ProcessHandler();

			// Starting from now means times that already passed before startup do not fire.
			DateTime LastCheckedTime = DateTime.Now;
			while(true)
			{
				if (m_ReloadAppList)
				{
					m_AppList = m_MainForm.GetAppListCopy();
					m_ReloadAppList = false;
				}

				DateTime CurrentTime = DateTime.Now;

				// check if any apps should be started or stopped
				for (int AppIdx = 0; AppIdx < m_AppList.Count; AppIdx++)
				{
					AppInfo SearchApp = (AppInfo) m_AppList[AppIdx];
					if (CheckTimeRange(LastCheckedTime, CurrentTime, SearchApp.m_StartTime))
					{
						// start app
						PH.StartProcess(SearchApp.m_Path, SearchApp.m_MultiStart);
					}
					if (CheckTimeRange(LastCheckedTime, CurrentTime, SearchApp.m_StopTime))
					{
						// stop app
						PH.StopProcess(SearchApp.m_Path, SearchApp.m_UseKill);
					}
				}
				// Each pass covers the interval after the previous check up to and including now,
				// so consecutive intervals meet without overlapping.
				LastCheckedTime = CurrentTime;
				


				Thread.Sleep(CYCLETIME_SEC*1000);
			}
		}

		/// <summary>
		/// True when the clock time lies after LastCheckTime and at or before CurrentTime; "Never"
		/// or unparsable parts give false. Example: last check 09:59:59, now 10:00:00, input
		/// "10:00:00 AM" gives true; on the next pass the last check is 10:00:00, so the same input
		/// gives false.
		/// </summary>
		private bool CheckTimeRange(DateTime LastCheckTime, DateTime CurrentTime, string StrInputTime)
		{
			// check if input time is passed
			if (StrInputTime.CompareTo(AppInfo.DEF_TIME) == 0)
				return false;

			// check rollover, or if the scheduled time would even be after the last check time
			EditTime.TimeInfo TimeInput = EditTime.ParseTimeString(StrInputTime);
			int Hour, Min, Sec;
			try
			{
				Hour = int.Parse(TimeInput.m_Hour);
				Min = int.Parse(TimeInput.m_Min);
				Sec = int.Parse(TimeInput.m_Sec);
			}
			catch (Exception)
			{
				return false;
			}

			// Converts to 24-hour form: 12 AM becomes 0, 3 PM becomes 15, 12 PM stays 12.
			if (Hour == 12 && TimeInput.m_AmPm.CompareTo("AM") == 0)
				Hour = 0;
			else if (Hour != 12 && TimeInput.m_AmPm.CompareTo("PM") == 0)
				Hour += 12;

			if (LastCheckTime.Day == CurrentTime.Day)
			{
				if (Hour < LastCheckTime.Hour)
					return false;
				else if ((Hour == LastCheckTime.Hour)&&(Min < LastCheckTime.Minute))
					return false;
				else if ((Hour == LastCheckTime.Hour)&&(Min == LastCheckTime.Minute)&&(Sec <= LastCheckTime.Second))
					return false;
			}
			else
			{
				// After a day change, a time later than the previous day's last check fires
				// immediately; otherwise the check falls through to the comparison with the
				// current time.
				if (Hour > LastCheckTime.Hour)
					return true;
				else if ((Hour == LastCheckTime.Hour)&&(Min > LastCheckTime.Minute))
					return true;
				else if ((Hour == LastCheckTime.Hour)&&(Min == LastCheckTime.Minute)&&(Sec > LastCheckTime.Second))
					return true;
			}

			// On the same day, this point is reached only for times after the last check.
			if (Hour < CurrentTime.Hour)
				return true;
			else if ((Hour == CurrentTime.Hour)&&(Min < CurrentTime.Minute))
				return true;
			else if ((Hour == CurrentTime.Hour)&&(Min == CurrentTime.Minute)&&(Sec <= CurrentTime.Second))
				return true;

			return false;
		}

		private void AppListChanged(object sender, System.EventArgs e)
		{
			m_ReloadAppList = true;
		}
	}
}
