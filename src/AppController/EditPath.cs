/*
 * Edits one list entry's program path, stop type and multi-start setting on a copy taken from the
 * parent Form1. Only OK, or Enter in the path box, writes anything back. That step sets the
 * parent's displayed name to the process name derived from the path and hands the updated copy to
 * UpdateAppInfo. Cancel closes without changing the parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppController
{
	public class EditPath : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox PathTextBox;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button BrowseButtonPath;
		private System.Windows.Forms.Button OkButtonPath;
		private System.Windows.Forms.Button CancelButtonPath;
		private System.Windows.Forms.ComboBox StopTypeComboBox;
		private System.Windows.Forms.ComboBox AllowMultComboBox;
		private Form1 m_Parent;
		private int m_AppNameIdx;
		private AppInfo m_AppInfo;

		private System.ComponentModel.Container components = null;

		public EditPath(Form1 Parent, int AppNameIdx)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_Parent = Parent;
			m_AppNameIdx = AppNameIdx;
			// Working on a copy means closing without OK leaves the parent's entry untouched.
			m_AppInfo = m_Parent.GetAppInfoCopy(m_AppNameIdx);
			PathTextBox.Text = m_AppInfo.m_Path;
			// These strings must match the combo box items exactly for the selection to show.
			StopTypeComboBox.SelectedItem = m_AppInfo.m_UseKill?"Kill":"Close Window";
			AllowMultComboBox.SelectedItem = m_AppInfo.m_MultiStart?"Yes":"No";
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
			this.label1 = new System.Windows.Forms.Label();
			this.PathTextBox = new System.Windows.Forms.TextBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.BrowseButtonPath = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.StopTypeComboBox = new System.Windows.Forms.ComboBox();
			this.AllowMultComboBox = new System.Windows.Forms.ComboBox();
			this.OkButtonPath = new System.Windows.Forms.Button();
			this.CancelButtonPath = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(152, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Enter the program path (.exe)";
			// 
			// PathTextBox
			// 
			this.PathTextBox.Location = new System.Drawing.Point(8, 24);
			this.PathTextBox.Name = "PathTextBox";
			this.PathTextBox.Size = new System.Drawing.Size(240, 20);
			this.PathTextBox.TabIndex = 1;
			this.PathTextBox.Text = "";
			this.PathTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PathTextBox_KeyDown);
			// 
			// BrowseButtonPath
			// 
			this.BrowseButtonPath.Location = new System.Drawing.Point(256, 24);
			this.BrowseButtonPath.Name = "BrowseButtonPath";
			this.BrowseButtonPath.Size = new System.Drawing.Size(56, 23);
			this.BrowseButtonPath.TabIndex = 2;
			this.BrowseButtonPath.Text = "browse";
			this.BrowseButtonPath.Click += new System.EventHandler(this.Browse_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Stop Type:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(184, 64);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Allow Mult Start:";
			// 
			// StopTypeComboBox
			// 
			this.StopTypeComboBox.Items.AddRange(new object[] {
																  "Close Window",
																  "Kill"});
			this.StopTypeComboBox.Location = new System.Drawing.Point(64, 64);
			this.StopTypeComboBox.Name = "StopTypeComboBox";
			this.StopTypeComboBox.Size = new System.Drawing.Size(96, 21);
			this.StopTypeComboBox.TabIndex = 5;
			this.StopTypeComboBox.Text = "Close Window";
			// 
			// AllowMultComboBox
			// 
			this.AllowMultComboBox.Items.AddRange(new object[] {
																   "No",
																   "Yes"});
			this.AllowMultComboBox.Location = new System.Drawing.Point(264, 64);
			this.AllowMultComboBox.Name = "AllowMultComboBox";
			this.AllowMultComboBox.Size = new System.Drawing.Size(48, 21);
			this.AllowMultComboBox.TabIndex = 6;
			this.AllowMultComboBox.Text = "No";
			// 
			// OkButtonPath
			// 
			this.OkButtonPath.Location = new System.Drawing.Point(8, 104);
			this.OkButtonPath.Name = "OkButtonPath";
			this.OkButtonPath.Size = new System.Drawing.Size(144, 23);
			this.OkButtonPath.TabIndex = 7;
			this.OkButtonPath.Text = "OK";
			this.OkButtonPath.Click += new System.EventHandler(this.EditPath_OK);
			// 
			// CancelButtonPath
			// 
			this.CancelButtonPath.Location = new System.Drawing.Point(168, 104);
			this.CancelButtonPath.Name = "CancelButtonPath";
			this.CancelButtonPath.Size = new System.Drawing.Size(144, 23);
			this.CancelButtonPath.TabIndex = 8;
			this.CancelButtonPath.Text = "Cancel";
			this.CancelButtonPath.Click += new System.EventHandler(this.EditPath_Cancel);
			// 
			// EditPath
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(320, 134);
			this.Controls.Add(this.CancelButtonPath);
			this.Controls.Add(this.OkButtonPath);
			this.Controls.Add(this.AllowMultComboBox);
			this.Controls.Add(this.StopTypeComboBox);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.BrowseButtonPath);
			this.Controls.Add(this.PathTextBox);
			this.Controls.Add(this.label1);
			this.MaximumSize = new System.Drawing.Size(328, 168);
			this.MinimumSize = new System.Drawing.Size(328, 168);
			this.Name = "EditPath";
			this.Text = "EditPath";
			this.ResumeLayout(false);

		}
		#endregion

		private void Browse_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.CheckFileExists = true;
			openFileDialog1.Multiselect = false;
            openFileDialog1.Title = "Select Application";
			openFileDialog1.Filter = "Programs|*.exe;*.bat;*.com|All files (*.*)|*.*";
			openFileDialog1.FilterIndex = 1;
			// When a file is accepted, its path goes into the text box; the user must still press
			// OK to apply it.
			openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.FileOkHandler);
			openFileDialog1.ShowDialog();
		}

		private void FileOkHandler(object sender, System.ComponentModel.CancelEventArgs e)
		{
			PathTextBox.Text = openFileDialog1.FileName;
			PathTextBox.Refresh();
		}

		private void EditPath_OK(object sender, System.EventArgs e)
		{
			ProcessHandler PH = new ProcessHandler();
			// ProcessHandler derives the process name from the path, and the result is used both
			// for the displayed list entry and for the stored ProcName.
			m_Parent.SetAppNameListEntry(m_AppNameIdx, PH.GetProcName(PathTextBox.Text));
			m_AppInfo.m_Path = PathTextBox.Text;
			m_AppInfo.m_ProcName = PH.GetProcName(PathTextBox.Text);
			// Only the exact text "Kill" sets UseKill and only "Yes" sets MultiStart; any other
			// text, including typed text, gives false.
			m_AppInfo.m_UseKill = StopTypeComboBox.Text.CompareTo("Kill") == 0;
			m_AppInfo.m_MultiStart = AllowMultComboBox.Text.CompareTo("Yes") == 0;
			m_Parent.UpdateAppInfo(m_AppInfo);
			this.Close();
		}

		private void EditPath_Cancel(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void PathTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				// Enter applies the changes exactly as the OK button does.
				EditPath_OK(this, new System.EventArgs());
			}
		}
	}
}
