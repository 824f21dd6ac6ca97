/*
 * Checks that the control thread starts and stops a real program given by path, plus two
 * ProcessHandler calls made directly. Each test creates a Form1Tests, which clears the registry
 * key, and disposes it to close the forms. xclock instances are found by process name and compared
 * against a snapshot taken before the test, so copies already running are not counted. Times are
 * set two seconds ahead and then polled or waited on. Finally blocks kill whatever the test
 * started.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AppController;
using Xunit;
using static AppController.Tests.Form1Tests;

namespace AppController.Tests
{
	// The control thread starting and stopping a real program, xclock from Debian's x11-apps, given by a '/' path.
	public class ProcessTests : IDisposable
	{
		const string XClock = "/usr/bin/xclock";
		/// <summary>
		/// Created with each test instance, so its constructor clears the registry key before every
		/// test.
		/// </summary>
		private Form1Tests m_Setup = new Form1Tests();

		public void Dispose()
		{
			m_Setup.Dispose();
		}

		/// <summary>
		/// StopType is the StopTypeComboBox item that chooses how the entry is stopped when its
		/// stop time comes.
		/// </summary>
		static Form1 StartWithXClock(string StopType)
		{
			Form1 MainForm = Start();
			Press(MainForm, "NewButton");
			Open<EditPath>().Controls["PathTextBox"].Text = XClock;
			((ComboBox)Open<EditPath>().Controls["StopTypeComboBox"]).SelectedItem = StopType;
			Press(Open<EditPath>(), "OkButtonPath");
			Assert.Equal(new[] { "xclock" }, Rows(MainForm, "AppNameListBox"));
			return MainForm;
		}

		static int[] XClockIds()
		{
			return Process.GetProcessesByName("xclock").Select(p => p.Id).ToArray();
		}

		[Fact]
		public void StartTimeStartsOneCopy()
		{
			int[] Before = XClockIds();
			Form1 MainForm = StartWithXClock("Close Window");
			try
			{
				SetTimeOf(MainForm, "StartTimeListBox", 0, DateTime.Now.AddSeconds(2));
				// Polls for up to 30 × 200 ms, six seconds, until a new xclock appears.
				for (int i = 0; i < 30 && XClockIds().Except(Before).Count() == 0; i++)
					Thread.Sleep(200);
				Assert.Single(XClockIds().Except(Before));

				// The same start time is set again with AllowMult untouched. Four seconds later
				// there must still be one new copy, so a running program is not started twice.
				SetTimeOf(MainForm, "StartTimeListBox", 0, DateTime.Now.AddSeconds(2));
				Thread.Sleep(4000);
				Assert.Single(XClockIds().Except(Before));
			}
			finally
			{
				foreach (int Id in XClockIds().Except(Before))
					Process.GetProcessById(Id).Kill();
			}
		}

		[Theory]
		[InlineData("Close Window")]
		[InlineData("Kill")]
		public void StopTimeEndsIt(string StopType)
		{
			// Started by the test rather than the controller, so the stop must find it by its
			// process name.
			Process Running = Process.Start(XClock);
			try
			{
				Form1 MainForm = StartWithXClock(StopType);
				SetTimeOf(MainForm, "StopTimeListBox", 0, DateTime.Now.AddSeconds(2));
				Assert.True(Running.WaitForExit(6000));
			}
			finally
			{
				if (!Running.HasExited)
					Running.Kill();
			}
		}

		[Fact]
		public void AMissingProgramIsNotStarted()
		{
			// A path to a program that does not exist must make StartProcess return false.
			Assert.False(new ProcessHandler().StartProcess("/usr/bin/no-such-program", false));
		}

		[Fact]
		public void ProcNameIsTheBareProgramName()
		{
			ProcessHandler PH = new ProcessHandler();
			Assert.Equal("notepad", PH.GetProcName("notepad.exe"));
			// The folder and extension are both stripped. The dot in "x.11" belongs to a folder,
			// so it is not treated as an extension.
			Assert.Equal("xclock", PH.GetProcName("/opt/x.11/xclock"));
		}
	}
}
