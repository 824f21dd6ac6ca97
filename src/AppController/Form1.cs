/*
 * A Windows Forms window that lists configured applications with their start and stop times in
 * three parallel list boxes. The entries are loaded from storage through AppInfo when the form is
 * built and saved when it closes. m_AppList holds the AppInfo records and is locked with Monitor
 * whenever it is read or changed. Child windows (EditPath, EditTime, ConfirmDelete) send edits
 * back through callbacks or the public setters; these update both the list boxes and m_AppList and
 * then raise OnAppListChanged. A ControlThread is created with this form, started once the entries
 * are loaded, and stopped before they are saved. Outside callers only ever receive copies of the
 * records.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace AppController
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox AppNameListBox;
		private System.Windows.Forms.ListBox StartTimeListBox;
		private System.Windows.Forms.ListBox StopTimeListBox;
		private System.Windows.Forms.Button NewButton;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.Button ExitButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;

		/// <summary>
		/// Records in row order: row i of each list box matches m_AppList[i], and OnDeleteOk
		/// renumbers each record's m_Index to its position. It is read or changed only while
		/// holding a Monitor lock on the list itself.
		/// </summary>
		private ArrayList m_AppList;
		private ControlThread m_ControlThread;

		public delegate void OnAppListChangedEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Raised after a row is added, a time is edited, UpdateAppInfo runs, or a reload is asked
		/// to fire it.
		/// </summary>
		public event OnAppListChangedEventHandler OnAppListChanged;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.Closing+=new CancelEventHandler(WindowClosing);
			m_AppList = new ArrayList();
			// Passing false raises no change event while the form is being built, and the entries
			// are in place before the controller starts.
			LoadAllAppInfo(false);
			
			//Create The Control Thread..
			m_ControlThread = new ControlThread(this);
			m_ControlThread.StartController();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AppNameListBox = new System.Windows.Forms.ListBox();
			this.StartTimeListBox = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.StopTimeListBox = new System.Windows.Forms.ListBox();
			this.label3 = new System.Windows.Forms.Label();
			this.NewButton = new System.Windows.Forms.Button();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.ExitButton = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// AppNameListBox
			// 
			this.AppNameListBox.Location = new System.Drawing.Point(8, 24);
			this.AppNameListBox.Name = "AppNameListBox";
			this.AppNameListBox.Size = new System.Drawing.Size(88, 134);
			this.AppNameListBox.TabIndex = 0;
			this.AppNameListBox.DoubleClick += new System.EventHandler(this.AppName_DoubleClick);
			this.AppNameListBox.SelectedIndexChanged += new System.EventHandler(this.AppName_Change);
			// 
			// StartTimeListBox
			// 
			this.StartTimeListBox.Location = new System.Drawing.Point(96, 24);
			this.StartTimeListBox.Name = "StartTimeListBox";
			this.StartTimeListBox.Size = new System.Drawing.Size(88, 134);
			this.StartTimeListBox.TabIndex = 1;
			this.StartTimeListBox.DoubleClick += new System.EventHandler(this.StartTime_DoubleClick);
			this.StartTimeListBox.SelectedIndexChanged += new System.EventHandler(this.StartTime_Change);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(96, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Start Time";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(184, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Stop Time";
			// 
			// StopTimeListBox
			// 
			this.StopTimeListBox.Location = new System.Drawing.Point(184, 24);
			this.StopTimeListBox.Name = "StopTimeListBox";
			this.StopTimeListBox.Size = new System.Drawing.Size(88, 134);
			this.StopTimeListBox.TabIndex = 4;
			this.StopTimeListBox.DoubleClick += new System.EventHandler(this.EndTime_DoubleClick);
			this.StopTimeListBox.SelectedIndexChanged += new System.EventHandler(this.StopTime_Change);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "App Name";
			// 
			// NewButton
			// 
			this.NewButton.Location = new System.Drawing.Point(8, 168);
			this.NewButton.Name = "NewButton";
			this.NewButton.Size = new System.Drawing.Size(80, 23);
			this.NewButton.TabIndex = 6;
			this.NewButton.Text = "New";
			this.NewButton.Click += new System.EventHandler(this.New_Click);
			// 
			// DeleteButton
			// 
			this.DeleteButton.Location = new System.Drawing.Point(96, 168);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.Size = new System.Drawing.Size(80, 23);
			this.DeleteButton.TabIndex = 7;
			this.DeleteButton.Text = "Delete";
			this.DeleteButton.Click += new System.EventHandler(this.Delete_Click);
			// 
			// ExitButton
			// 
			this.ExitButton.Location = new System.Drawing.Point(184, 168);
			this.ExitButton.Name = "ExitButton";
			this.ExitButton.Size = new System.Drawing.Size(88, 23);
			this.ExitButton.TabIndex = 8;
			this.ExitButton.Text = "Exit";
			this.ExitButton.Click += new System.EventHandler(this.Exit_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 200);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(264, 16);
			this.label4.TabIndex = 9;
			this.label4.Text = "Warning: This app must be left running to function.";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(280, 222);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.ExitButton);
			this.Controls.Add(this.DeleteButton);
			this.Controls.Add(this.NewButton);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.StopTimeListBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.StartTimeListBox);
			this.Controls.Add(this.AppNameListBox);
			this.MaximumSize = new System.Drawing.Size(288, 256);
			this.MinimumSize = new System.Drawing.Size(288, 256);
			this.Name = "Form1";
			this.Text = "AppController";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}
		
		/// <summary>
		/// Changes only the displayed name, not the AppInfo record. A negative index is ignored.
		/// </summary>
		public void SetAppNameListEntry(int idx, string appname)
		{
			if(idx < 0) return;
			this.AppNameListBox.BeginUpdate();
			this.AppNameListBox.Items[idx] = appname;
			this.AppNameListBox.EndUpdate();
		}
		
		public string GetAppNameListEntry(int idx)
		{
			if(idx < 0) return "";
			return (string)this.AppNameListBox.Items[idx];
		}
		
		/// <summary>
		/// Matches on m_Index, not on list position, and returns a copy so callers cannot alter the
		/// shared record. If no record matches, it returns a new default AppInfo carrying the
		/// requested index.
		/// </summary>
		public AppInfo GetAppInfoCopy(int idx)
		{
			Monitor.Enter(m_AppList);
			for(int i=0; i<m_AppList.Count; i++)
			{
				AppInfo ai = (AppInfo)m_AppList[i];
				if(ai.m_Index == idx)
				{
					Monitor.Exit(m_AppList);
					return ai.Copy();
				}
			}
			Monitor.Exit(m_AppList);
			return new AppInfo(AppInfo.DEF_PROCNAME, idx);
		}
		
		/// <summary>
		/// An index outside 0..MAX_NUMENTRIES-1 is ignored and no event fires. Otherwise each
		/// record with the same m_Index is replaced by a copy. The event fires even when nothing
		/// matched.
		/// </summary>
		public void UpdateAppInfo(AppInfo newai)
		{
			if(	(newai.m_Index < 0) ||
				(newai.m_Index >= AppInfo.MAX_NUMENTRIES) )
			{
				return;
			}
			Monitor.Enter(m_AppList);
			for(int i=0; i<m_AppList.Count; i++)
			{
				AppInfo ai = (AppInfo)m_AppList[i];
				if(ai.m_Index == newai.m_Index)
				{
					m_AppList[i] = newai.Copy();
				}
			}
			Monitor.Exit(m_AppList);
			OnAppListChanged(this, new System.EventArgs());
		}
		
		public ArrayList GetAppListCopy()
		{
			return CopyAppList();
		}

		/// <summary>
		/// Rebuilds everything from storage, starting at slot 0 and stopping at the first slot
		/// LoadAppInfo reports as missing. For example, if slots 0, 1 and 3 are stored, only two
		/// rows load. The three list boxes and m_AppList are filled at the same index on each pass
		/// so the rows stay aligned.
		/// </summary>
		public void LoadAllAppInfo(bool FireOnAppListChanged)
		{
			Monitor.Enter(m_AppList);
			this.m_AppList.Clear();
			this.AppNameListBox.BeginUpdate();
			this.StartTimeListBox.BeginUpdate();
			this.StopTimeListBox.BeginUpdate();
			this.AppNameListBox.Items.Clear();
			this.StartTimeListBox.Items.Clear();
			this.StopTimeListBox.Items.Clear();
			for(int i=0; i<AppInfo.MAX_NUMENTRIES; i++)
			{
				AppInfo ai = new AppInfo(AppInfo.DEF_PROCNAME, 0);
				if(ai.LoadAppInfo(i) == false)
				{
					//No more entries available
					break;
				}
				this.m_AppList.Insert(i, ai);
				this.AppNameListBox.Items.Insert(i , ai.m_ProcName);
				this.StartTimeListBox.Items.Insert(i, ai.m_StartTime);
				this.StopTimeListBox.Items.Insert(i, ai.m_StopTime);
			}
			this.AppNameListBox.EndUpdate();
			this.StartTimeListBox.EndUpdate();
			this.StopTimeListBox.EndUpdate();
			Monitor.Exit(m_AppList);
			if(FireOnAppListChanged)
			{
				OnAppListChanged(this, new System.EventArgs());
			}
		}
		
		/// <summary>
		/// Saves every record, then removes the stored slots from Count up to MAX_NUMENTRIES-1 so
		/// deleted rows do not come back on the next load. For example, with 3 entries and a
		/// maximum of 5, slots 3 and 4 are removed.
		/// </summary>
		public void SaveAllAppInfo()
		{
			int i=0;
			Monitor.Enter(m_AppList);
			for(i=0; i<m_AppList.Count; i++)
			{
				AppInfo ai = (AppInfo)m_AppList[i];
				ai.SaveAppInfo();
			}
			Monitor.Exit(m_AppList);
			while(i < AppInfo.MAX_NUMENTRIES)
			{
				AppInfo.RemoveAppInfo(i++);
			}
		}
		
		/// <summary>
		/// Builds a new list of per-record copies taken under the lock, so callers can go through
		/// it without holding the lock.
		/// </summary>
		private ArrayList CopyAppList()
		{
			ArrayList ret = new ArrayList();
			Monitor.Enter(m_AppList);
			for(int i=0; i<m_AppList.Count; i++)
			{
				AppInfo ai = ((AppInfo)m_AppList[i]).Copy();
				ret.Insert(i, ai);
			}
			Monitor.Exit(m_AppList);
			return ret;
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Opens a path editor for the selected row, placed over this form and shown without
		/// blocking it.
		/// </summary>
		private void AppName_DoubleClick(object sender, System.EventArgs e)
		{
			if(this.AppNameListBox.SelectedIndex < 0) return;
			int index = this.AppNameListBox.SelectedIndex;
			EditPath ep = new EditPath(this, index);
			ep.Location = this.Location;
			ep.StartPosition = FormStartPosition.Manual;
			ep.Show();
		}

		private void StartTime_DoubleClick(object sender, System.EventArgs e)
		{
			if(this.StartTimeListBox.SelectedIndex < 0) return;
			// Tag carries the row index so OnTimeChange knows which row to update. The true
			// argument marks this as a start-time edit.
			EditTime et = new EditTime((string)StartTimeListBox.Items[this.StartTimeListBox.SelectedIndex], true);
			et.Tag = this.StartTimeListBox.SelectedIndex;
			et.Location = this.Location;
			et.StartPosition = FormStartPosition.Manual;
			et.OnChange+=new EditTime.OnChangeEventHandler(OnTimeChange);
			et.Show();
		}

		private void EndTime_DoubleClick(object sender, System.EventArgs e)
		{
			if(this.StopTimeListBox.SelectedIndex < 0) return;
			EditTime et = new EditTime((string)StopTimeListBox.Items[this.StopTimeListBox.SelectedIndex], false);
			et.Tag = this.StopTimeListBox.SelectedIndex;
			et.Location = this.Location;
			et.StartPosition = FormStartPosition.Manual;
			et.OnChange+=new EditTime.OnChangeEventHandler(OnTimeChange);
			et.Show();
		}

		/// <summary>
		/// EditTime calls this back to update both the list box and the record at the row stored in
		/// Tag. The finally block releases the lock even if the index is bad, and the event fires
		/// only after the lock is released.
		/// </summary>
		private void OnTimeChange(object sender, EventArgs e, string StrTime, bool FlagStartTime)
		{
			int index = (int)((EditTime)sender).Tag;
			Monitor.Enter(m_AppList);
			try
			{
				AppInfo ai;
				if(FlagStartTime)
				{
					this.StartTimeListBox.BeginUpdate();
					this.StartTimeListBox.Items[index] = StrTime;
					this.StartTimeListBox.EndUpdate();
			
					ai = (AppInfo)m_AppList[index];
					ai.m_StartTime = StrTime;
				
				}
				else
				{
					this.StopTimeListBox.BeginUpdate();
					this.StopTimeListBox.Items[index] = StrTime;
					this.StopTimeListBox.EndUpdate();
			
					ai = (AppInfo)m_AppList[index];
					ai.m_StopTime = StrTime;
				}
			}
			finally
			{
				Monitor.Exit(m_AppList);
			}
			OnAppListChanged(this, new System.EventArgs());
		}

		/// <summary>
		/// These three handlers copy a selection to the other two list boxes so one row stays
		/// highlighted across all the columns.
		/// </summary>
		private void AppName_Change(object sender, System.EventArgs e)
		{
			if(this.AppNameListBox.SelectedIndex < 0) return;
			this.StartTimeListBox.SelectedIndex = this.AppNameListBox.SelectedIndex;
			this.StopTimeListBox.SelectedIndex = this.AppNameListBox.SelectedIndex;
		}

		private void StartTime_Change(object sender, System.EventArgs e)
		{
			if(this.StartTimeListBox.SelectedIndex < 0) return;
			this.AppNameListBox.SelectedIndex = this.StartTimeListBox.SelectedIndex;
			this.StopTimeListBox.SelectedIndex = this.StartTimeListBox.SelectedIndex;
		}

		private void StopTime_Change(object sender, System.EventArgs e)
		{
			if(this.StopTimeListBox.SelectedIndex < 0) return;
			this.AppNameListBox.SelectedIndex = this.StopTimeListBox.SelectedIndex;
			this.StartTimeListBox.SelectedIndex = this.StopTimeListBox.SelectedIndex;
		}

		private void New_Click(object sender, System.EventArgs e)
		{
			if(this.AppNameListBox.Items.Count >= AppInfo.MAX_NUMENTRIES)
			{
				MessageBox.Show("Only " + AppInfo.MAX_NUMENTRIES.ToString()
					+ " entries are allowed");
				return;
			}
			this.AppNameListBox.BeginUpdate();
			this.StartTimeListBox.BeginUpdate();
			this.StopTimeListBox.BeginUpdate();
			// Add returns the new row's index. The same position is used in the other two boxes
			// and in m_AppList so all four stay aligned.
			int newindex = this.AppNameListBox.Items.Add(AppInfo.DEF_PROCNAME);
			this.StartTimeListBox.Items.Insert(newindex, AppInfo.DEF_TIME);
			this.StopTimeListBox.Items.Insert(newindex, AppInfo.DEF_TIME);
			this.AppNameListBox.SelectedIndex = newindex;
			this.StartTimeListBox.SelectedIndex = newindex;
			this.StopTimeListBox.SelectedIndex = newindex;
			this.AppNameListBox.EndUpdate();
			this.StartTimeListBox.EndUpdate();
			this.StopTimeListBox.EndUpdate();
			Monitor.Enter(m_AppList);
			m_AppList.Insert(newindex, new AppInfo(AppInfo.DEF_PROCNAME, newindex));
			Monitor.Exit(m_AppList);
			OnAppListChanged(this, new System.EventArgs());
			// Opens the path editor at once for the new row, which has just been selected.
			AppName_DoubleClick(sender, e);
		}

		/// <summary>
		/// Tag carries the selected row. Nothing is removed until the confirmation window raises
		/// OnOk.
		/// </summary>
		private void Delete_Click(object sender, System.EventArgs e)
		{
			if(this.AppNameListBox.SelectedIndex < 0) return;
			ConfirmDelete cd = new ConfirmDelete((string)this.AppNameListBox.Items[this.AppNameListBox.SelectedIndex]);
			cd.Tag = this.AppNameListBox.SelectedIndex;
			cd.Location = this.Location;
			cd.StartPosition = FormStartPosition.Manual;
			cd.OnOk+=new ConfirmDelete.OnOkEventHandler(OnDeleteOk);
			cd.Show();
		}

		/// <summary>
		/// Removes the record whose m_Index equals the row in Tag and renumbers the rest to their
		/// new positions. For example, deleting index 1 from 0,1,2 leaves 0 and a former 2
		/// renumbered to 1. Saving and then reloading rewrites storage without gaps and rebuilds
		/// the list boxes, firing the change event.
		/// </summary>
		private void OnDeleteOk(object sender, EventArgs e)
		{
			int index=0;
			Monitor.Enter(m_AppList);
			while(index < m_AppList.Count)
			{
				AppInfo ai = (AppInfo)m_AppList[index];
				if(ai.m_Index == (int)((ConfirmDelete)sender).Tag)
				{
					m_AppList.RemoveAt(index);
				}
				else
				{
					ai.m_Index = index;
					index++;
				}
			}
			Monitor.Exit(m_AppList);
			SaveAllAppInfo();
			LoadAllAppInfo(true);
		}

		private void Exit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Stops the controller before saving the entries. The close is never cancelled.
		/// </summary>
		private void WindowClosing(object sender, CancelEventArgs e)
		{
			m_ControlThread.StopController();
			this.SaveAllAppInfo();
		}
	}
}
