/*
 * Drives Form1 end to end through its real controls. Each test starts from an empty registry key
 * and seeds entries through AppInfo.SaveAppInfo. It shows a Form1, finds controls by their Name,
 * and works them by PerformClick, property setters, or protected Control handlers invoked by
 * reflection. Dialogs opened by Form1 are fetched from Application.OpenForms, so exactly one of
 * each type may be open when looked up. Parallel test runs are turned off because all tests share
 * that key and OpenForms. ProcessTests reuses the static helpers.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using AppController;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppController.Tests
{
	// Drives the real Form1 as Main creates it, with the registry under the fresh HOME that tests/run.sh sets.
	public class Form1Tests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test starts with the key removed.
		/// The false argument means no exception is thrown when the key is already absent.
		/// </summary>
		public Form1Tests()
		{
			Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\AppController", false);
		}

		public void Dispose()
		{
			// The ToArray snapshot is needed because Close takes forms out of OpenForms during the
			// loop.
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				f.Close();
		}

		internal static void Seed(params string[] Names)
		{
			for (int i = 0; i < Names.Length; i++)
			{
				// Each name is saved in slot i with a path under /usr/bin. Its times are left as
				// AppInfo sets them, and the tests expect those to show as "Never".
				AppInfo ai = new AppInfo(Names[i], i);
				ai.m_Path = "/usr/bin/" + Names[i];
				ai.SaveAppInfo();
			}
		}

		internal static Form1 Start()
		{
			Form1 MainForm = new Form1();
			// Show rather than ShowDialog, so the test keeps control of the thread and drives the
			// form directly.
			MainForm.Show();
			return MainForm;
		}

		internal static T Open<T>() where T : Form
		{
			// Single throws when there is no open form of that type or more than one, so this call
			// also checks that the dialog opened.
			return Application.OpenForms.OfType<T>().Single();
		}

		internal static ListBox List(Form f, string Name)
		{
			return (ListBox)f.Controls[Name];
		}

		internal static string[] Rows(Form f, string Name)
		{
			return List(f, Name).Items.Cast<string>().ToArray();
		}

		internal static void Press(Form f, string Name)
		{
			((Button)f.Controls[Name]).PerformClick();
		}

		internal static void DoubleClick(Control c)
		{
			// OnDoubleClick is protected. Invoking it raises the DoubleClick event as a user's
			// double click would, with no mouse input.
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Clears "Never", then maps a 24-hour clock to 12-hour spinners. The hour becomes (Hour +
		/// 11) % 12 + 1, so 0 gives 12, 12 gives 12 and 20 gives 8.
		/// </summary>
		internal static void SetTime(EditTime et, DateTime t)
		{
			((CheckBox)et.Controls["NeverCheckBox"]).Checked = false;
			((NumericUpDown)et.Controls["HourUpDown"]).Value = (t.Hour + 11) % 12 + 1;
			((NumericUpDown)et.Controls["MinUpDown"]).Value = t.Minute;
			((NumericUpDown)et.Controls["SecUpDown"]).Value = t.Second;
			((ComboBox)et.Controls["AmPmComboBox"]).SelectedItem = t.Hour < 12 ? "AM" : "PM";
		}

		internal static T DoubleClickRow<T>(Form1 MainForm, string Name, int Idx) where T : Form
		{
			// The row is selected first because a double click with nothing selected opens no
			// dialog, as the selection test shows.
			List(MainForm, Name).SelectedIndex = Idx;
			DoubleClick(List(MainForm, Name));
			return Open<T>();
		}

		internal static void SetTimeOf(Form1 MainForm, string Name, int Idx, DateTime t)
		{
			EditTime et = DoubleClickRow<EditTime>(MainForm, Name, Idx);
			SetTime(et, t);
			Press(et, "OkButtonTime");
		}

		internal static AppInfo Entry(Form1 MainForm, int Idx)
		{
			return (AppInfo)MainForm.GetAppListCopy()[Idx];
		}

		[Fact]
		public void StartShowsTheRegistryEntries()
		{
			Seed("xclock", "xeyes");
			Form1 MainForm = Start();
			Assert.Equal("AppController", MainForm.Text);
			Assert.Equal(new[] { "xclock", "xeyes" }, Rows(MainForm, "AppNameListBox"));
			Assert.Equal(new[] { "Never", "Never" }, Rows(MainForm, "StartTimeListBox"));
			Assert.Equal(new[] { "Never", "Never" }, Rows(MainForm, "StopTimeListBox"));
		}

		[Fact]
		public void NewAddsAnEntryAndEditPathStoresIt()
		{
			Form1 MainForm = Start();
			Press(MainForm, "NewButton");
			Assert.Equal(new[] { "New App" }, Rows(MainForm, "AppNameListBox"));
			Assert.Equal(new[] { "Never" }, Rows(MainForm, "StopTimeListBox"));
			Assert.Equal(0, List(MainForm, "StartTimeListBox").SelectedIndex);

			EditPath ep = Open<EditPath>();
			ComboBox StopType = (ComboBox)ep.Controls["StopTypeComboBox"];
			// typed, not picked: the keys arrive as WM_CHAR
			StopType.SelectAll();
			// Sending each character as a message through WndProc makes the combo box treat it as
			// typed text. Reading Handle creates the native control. The test then expects "Kill"
			// typed this way to set m_UseKill.
			foreach (char c in "Kill")
				typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(StopType, new object[] { Message.Create(StopType.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
			((ComboBox)ep.Controls["AllowMultComboBox"]).SelectedItem = "Yes";
			TextBox PathTextBox = (TextBox)ep.Controls["PathTextBox"];
			PathTextBox.Text = "C:\\Tools\\calc.exe";
			// Enter in the path box is expected to confirm EditPath like OK. The name shown is the
			// file name without its folder or extension, "calc".
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(PathTextBox, new object[] { new KeyEventArgs(Keys.Enter) });

			Assert.Empty(Application.OpenForms.OfType<EditPath>());
			Assert.Equal(new[] { "calc" }, Rows(MainForm, "AppNameListBox"));
			AppInfo ai = Entry(MainForm, 0);
			Assert.Equal("C:\\Tools\\calc.exe", ai.m_Path);
			Assert.Equal("calc", ai.m_ProcName);
			Assert.True(ai.m_UseKill);
			Assert.True(ai.m_MultiStart);
		}

		[Fact]
		public void NewRefusesAnEleventhEntry()
		{
			Seed("a", "b", "c", "d", "e", "f", "g", "h", "i", "j");
			Form1 MainForm = Start();
			Form Message = null;
			// The message box shown by New blocks Press until it closes. A timer started
			// beforehand ticks inside that modal loop, takes the one form other than MainForm,
			// closes it, and records it so the assert can prove a message appeared.
			Timer CloseMessage = new Timer();
			CloseMessage.Interval = 200;
			CloseMessage.Tick += delegate
			{
				CloseMessage.Stop();
				Message = Application.OpenForms.Cast<Form>().Single(f => f != MainForm);
				Message.Close();
			};
			CloseMessage.Start();
			Press(MainForm, "NewButton");
			Assert.NotNull(Message);
			Assert.Equal(10, List(MainForm, "AppNameListBox").Items.Count);
			Assert.Empty(Application.OpenForms.OfType<EditPath>());
		}

		[Fact]
		public void StartTimeIsSetThroughEditTime()
		{
			Seed("xclock", "xeyes", "xlogo");
			Form1 MainForm = Start();
			EditTime et = DoubleClickRow<EditTime>(MainForm, "StartTimeListBox", 0);
			Assert.True(((CheckBox)et.Controls["NeverCheckBox"]).Checked);
			SetTime(et, new DateTime(2026, 1, 1, 20, 5, 0));
			// The selection moves to row 1 before OK, yet the time lands on row 0. The result goes
			// to the row that was selected when the dialog opened.
			List(MainForm, "AppNameListBox").SelectedIndex = 1;
			Press(et, "OkButtonTime");

			Assert.Equal(new[] { "8:05:00 PM", "Never", "Never" }, Rows(MainForm, "StartTimeListBox"));
			Assert.Equal("8:05:00 PM", Entry(MainForm, 0).m_StartTime);
			Assert.Equal("Never", Entry(MainForm, 0).m_StopTime);
			Assert.Equal("Never", Entry(MainForm, 1).m_StartTime);

			// an entry deleted while a time is edited: the list stays free for the control thread
			et = DoubleClickRow<EditTime>(MainForm, "StartTimeListBox", 2);
			Press(MainForm, "DeleteButton");
			Press(Open<ConfirmDelete>(), "OkButtonDelete");
			// OK on the deleted row may throw ArgumentOutOfRangeException. The test tolerates that
			// and only checks that the list can still be read afterwards.
			try { Press(et, "OkButtonTime"); } catch (ArgumentOutOfRangeException) { }
			// A background thread, so a blocked GetAppListCopy cannot keep the test process alive.
			// Join returning false within one second would mean the list stayed locked.
			System.Threading.Thread ListReader = new System.Threading.Thread(() => MainForm.GetAppListCopy());
			ListReader.IsBackground = true;
			ListReader.Start();
			Assert.True(ListReader.Join(1000));
		}

		[Fact]
		public void StopTimeEditTimeShowsTheTimeAndGivesBackNever()
		{
			AppInfo ai = new AppInfo("xclock", 0);
			// 12:30:15 AM must load as hour 12 with AM, which checks the round trip through
			// ParseTimeString.
			ai.m_StopTime = "12:30:15 AM";
			ai.SaveAppInfo();
			Form1 MainForm = Start();
			EditTime et = DoubleClickRow<EditTime>(MainForm, "StopTimeListBox", 0);
			Assert.False(((CheckBox)et.Controls["NeverCheckBox"]).Checked);
			Assert.Equal(12, ((NumericUpDown)et.Controls["HourUpDown"]).Value);
			Assert.Equal(30, ((NumericUpDown)et.Controls["MinUpDown"]).Value);
			Assert.Equal(15, ((NumericUpDown)et.Controls["SecUpDown"]).Value);
			Assert.Equal("AM", ((ComboBox)et.Controls["AmPmComboBox"]).SelectedItem);
			((CheckBox)et.Controls["NeverCheckBox"]).Checked = true;
			Press(et, "OkButtonTime");

			Assert.Equal(new[] { "Never" }, Rows(MainForm, "StopTimeListBox"));
			Assert.Equal("Never", Entry(MainForm, 0).m_StopTime);
		}

		[Fact]
		public void CancelChangesNothing()
		{
			Seed("xclock");
			Form1 MainForm = Start();
			EditPath ep = DoubleClickRow<EditPath>(MainForm, "AppNameListBox", 0);
			ep.Controls["PathTextBox"].Text = "/usr/bin/xeyes";
			Press(ep, "CancelButtonPath");
			EditTime et = DoubleClickRow<EditTime>(MainForm, "StartTimeListBox", 0);
			SetTime(et, new DateTime(2026, 1, 1, 9, 0, 0));
			Press(et, "CancelButtonTime");

			// Only MainForm is left open, so both Cancel buttons closed their dialogs.
			Assert.Single(Application.OpenForms);
			Assert.Equal(new[] { "xclock" }, Rows(MainForm, "AppNameListBox"));
			Assert.Equal(new[] { "Never" }, Rows(MainForm, "StartTimeListBox"));
			Assert.Equal("/usr/bin/xclock", Entry(MainForm, 0).m_Path);
			Assert.Equal("Never", Entry(MainForm, 0).m_StartTime);
		}

		[Fact]
		public void SelectionFollowsAcrossListsAndNoSelectionOpensNothing()
		{
			Seed("xclock", "xeyes");
			Form1 MainForm = Start();
			foreach (string Name in new[] { "AppNameListBox", "StartTimeListBox", "StopTimeListBox" })
				DoubleClick(List(MainForm, Name));
			Press(MainForm, "DeleteButton");
			Assert.Single(Application.OpenForms);

			// Selecting a row in any of the three lists is expected to select the same row in the
			// other two.
			List(MainForm, "StopTimeListBox").SelectedIndex = 1;
			Assert.Equal(1, List(MainForm, "AppNameListBox").SelectedIndex);
			Assert.Equal(1, List(MainForm, "StartTimeListBox").SelectedIndex);
			List(MainForm, "AppNameListBox").SelectedIndex = 0;
			Assert.Equal(0, List(MainForm, "StopTimeListBox").SelectedIndex);
		}

		[Fact]
		public void DeleteRemovesTheEntryAndRenumbers()
		{
			Seed("xclock", "xeyes", "xlogo");
			Form1 MainForm = Start();
			List(MainForm, "AppNameListBox").SelectedIndex = 1;
			Press(MainForm, "DeleteButton");
			ConfirmDelete cd = Open<ConfirmDelete>();
			Assert.Equal("xeyes", cd.Controls["label2"].Text);
			// The selection moves to row 0 before confirming, yet xeyes is removed. ConfirmDelete
			// acts on the row chosen when it opened.
			List(MainForm, "AppNameListBox").SelectedIndex = 0;
			Press(cd, "OkButtonDelete");

			Assert.Equal(new[] { "xclock", "xlogo" }, Rows(MainForm, "AppNameListBox"));
			// After the delete, xlogo moves to index 1 both in memory and in registry slot 1, and
			// slot 2 no longer loads.
			Assert.Equal(1, Entry(MainForm, 1).m_Index);
			Assert.Equal("xlogo", new AppInfo("none", 1).m_ProcName);
			Assert.False(new AppInfo("none", 0).LoadAppInfo(2));
		}

		[Fact]
		public void DeleteCancelKeepsTheEntry()
		{
			Seed("xclock");
			Form1 MainForm = Start();
			List(MainForm, "AppNameListBox").SelectedIndex = 0;
			Press(MainForm, "DeleteButton");
			Press(Open<ConfirmDelete>(), "CancelButtonDelete");
			Assert.Equal(new[] { "xclock" }, Rows(MainForm, "AppNameListBox"));
		}

		[Fact]
		public void ExitSavesEntriesForTheNextStart()
		{
			Seed("xclock");
			// A stray entry in slot 5, beyond the list. After Exit the test expects that slot to
			// be gone, along with the new entry and its time being saved.
			new AppInfo("left over", 5).SaveAppInfo();
			Form1 MainForm = Start();
			Press(MainForm, "NewButton");
			Open<EditPath>().Controls["PathTextBox"].Text = "/usr/bin/xeyes";
			Press(Open<EditPath>(), "OkButtonPath");
			// Row 1 is the xeyes entry just added through New.
			SetTimeOf(MainForm, "StartTimeListBox", 1, new DateTime(2026, 1, 1, 7, 0, 0));
			Press(MainForm, "ExitButton");
			Assert.Empty(Application.OpenForms);

			Assert.False(new AppInfo("none", 0).LoadAppInfo(5));
			Form1 NextForm = Start();
			Assert.Equal(new[] { "xclock", "xeyes" }, Rows(NextForm, "AppNameListBox"));
			Assert.Equal(new[] { "Never", "7:00:00 AM" }, Rows(NextForm, "StartTimeListBox"));
		}
	}
}
