/*
 * A dialog that edits one start or stop time held as text. The constructor splits the incoming
 * string with ParseTimeString and loads the pieces into the spinners and the AM/PM list. If any
 * piece fails to parse or is out of range, "Never" is checked instead. OK formats the controls
 * back into the same text shape, or uses AppInfo.DEF_TIME when "Never" is checked. It raises
 * OnChange with that text and the start/stop flag, then closes. Cancel closes without raising
 * anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace AppController
{
	public class EditTime : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown HourUpDown;
		private System.Windows.Forms.NumericUpDown MinUpDown;
		private System.Windows.Forms.NumericUpDown SecUpDown;
		private System.Windows.Forms.ComboBox AmPmComboBox;
		private System.Windows.Forms.CheckBox NeverCheckBox;
		private System.Windows.Forms.Button OkButtonTime;
		private System.Windows.Forms.Button CancelButtonTime;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// True when the dialog edits a start time. It is handed back through OnChange so one
		/// handler can tell which time changed.
		/// </summary>
		private bool m_FlagStartTime;

		public delegate void OnChangeEventHandler(object sender, System.EventArgs e, string StrTime, bool FlagStartTime);
		public event OnChangeEventHandler OnChange;

		/// <summary>
		/// The four text pieces of a split time string. All four stay null unless the split gives
		/// exactly four parts.
		/// </summary>
		public class TimeInfo
		{
			public string m_Hour;
			public string m_Min;
			public string m_Sec;
			public string m_AmPm;
		}

		public EditTime(string StrTime, bool FlagStartTime)
		{
			InitializeComponent();
			m_FlagStartTime = FlagStartTime;
			label1.Text = FlagStartTime ? "Start Time:" : "Stop Time:";
			TimeInfo TimeInput = ParseTimeString(StrTime);
			try
			{
				// int.Parse throws on a null piece, and a Value outside a spinner's range (hour 1
				// to 12, minutes and seconds 0 to 59) throws too. Either one lands in the catch
				// below.
				HourUpDown.Value = int.Parse(TimeInput.m_Hour);
				MinUpDown.Value = int.Parse(TimeInput.m_Min);
				SecUpDown.Value = int.Parse(TimeInput.m_Sec);
				AmPmComboBox.SelectedItem = TimeInput.m_AmPm;
			}
			catch (Exception)
			{
				// no time, such as AppInfo.DEF_TIME
				NeverCheckBox.Checked = true;
			}
		}

		public static TimeInfo ParseTimeString(string StrTime)
		{
			// reads "h:mm:ss AM" or "h:mm:ss PM", as EditTime_OK writes it
			TimeInfo TimeOutput = new TimeInfo();
			// "8:05:00 PM" splits into "8", "05", "00" and "PM". A string with no colon or space
			// gives one part, so the fields stay null.
			string[] Parts = StrTime.Split(new char[] {':', ' '});
			if (Parts.Length == 4)
			{
				TimeOutput.m_Hour = Parts[0];
				TimeOutput.m_Min = Parts[1];
				TimeOutput.m_Sec = Parts[2];
				TimeOutput.m_AmPm = Parts[3];
			}
			return TimeOutput;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.HourUpDown = new System.Windows.Forms.NumericUpDown();
			this.MinUpDown = new System.Windows.Forms.NumericUpDown();
			this.SecUpDown = new System.Windows.Forms.NumericUpDown();
			this.AmPmComboBox = new System.Windows.Forms.ComboBox();
			this.NeverCheckBox = new System.Windows.Forms.CheckBox();
			this.OkButtonTime = new System.Windows.Forms.Button();
			this.CancelButtonTime = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.HourUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.MinUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SecUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			// 
			// HourUpDown
			// 
			this.HourUpDown.Location = new System.Drawing.Point(16, 32);
			this.HourUpDown.Maximum = new decimal(new int[] {12, 0, 0, 0});
			this.HourUpDown.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.HourUpDown.Name = "HourUpDown";
			this.HourUpDown.Size = new System.Drawing.Size(40, 20);
			this.HourUpDown.TabIndex = 1;
			this.HourUpDown.Value = new decimal(new int[] {12, 0, 0, 0});
			// 
			// MinUpDown
			// 
			this.MinUpDown.Location = new System.Drawing.Point(64, 32);
			this.MinUpDown.Maximum = new decimal(new int[] {59, 0, 0, 0});
			this.MinUpDown.Name = "MinUpDown";
			this.MinUpDown.Size = new System.Drawing.Size(40, 20);
			this.MinUpDown.TabIndex = 2;
			// 
			// SecUpDown
			// 
			this.SecUpDown.Location = new System.Drawing.Point(112, 32);
			this.SecUpDown.Maximum = new decimal(new int[] {59, 0, 0, 0});
			this.SecUpDown.Name = "SecUpDown";
			this.SecUpDown.Size = new System.Drawing.Size(40, 20);
			this.SecUpDown.TabIndex = 3;
			// 
			// AmPmComboBox
			// 
			this.AmPmComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AmPmComboBox.Items.AddRange(new object[] {
															  "AM",
															  "PM"});
			this.AmPmComboBox.Location = new System.Drawing.Point(160, 32);
			this.AmPmComboBox.Name = "AmPmComboBox";
			this.AmPmComboBox.Size = new System.Drawing.Size(56, 21);
			this.AmPmComboBox.TabIndex = 4;
			this.AmPmComboBox.SelectedIndex = 0;
			// 
			// NeverCheckBox
			// 
			this.NeverCheckBox.Location = new System.Drawing.Point(16, 64);
			this.NeverCheckBox.Name = "NeverCheckBox";
			this.NeverCheckBox.Size = new System.Drawing.Size(200, 16);
			this.NeverCheckBox.TabIndex = 5;
			this.NeverCheckBox.Text = "Never";
			// 
			// OkButtonTime
			// 
			this.OkButtonTime.Location = new System.Drawing.Point(16, 96);
			this.OkButtonTime.Name = "OkButtonTime";
			this.OkButtonTime.Size = new System.Drawing.Size(88, 23);
			this.OkButtonTime.TabIndex = 6;
			this.OkButtonTime.Text = "OK";
			this.OkButtonTime.Click += new System.EventHandler(this.EditTime_OK);
			// 
			// CancelButtonTime
			// 
			this.CancelButtonTime.Location = new System.Drawing.Point(128, 96);
			this.CancelButtonTime.Name = "CancelButtonTime";
			this.CancelButtonTime.Size = new System.Drawing.Size(88, 23);
			this.CancelButtonTime.TabIndex = 7;
			this.CancelButtonTime.Text = "Cancel";
			this.CancelButtonTime.Click += new System.EventHandler(this.EditTime_Cancel);
			// 
			// EditTime
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(232, 134);
			this.Controls.Add(this.CancelButtonTime);
			this.Controls.Add(this.OkButtonTime);
			this.Controls.Add(this.NeverCheckBox);
			this.Controls.Add(this.AmPmComboBox);
			this.Controls.Add(this.SecUpDown);
			this.Controls.Add(this.MinUpDown);
			this.Controls.Add(this.HourUpDown);
			this.Controls.Add(this.label1);
			this.MaximumSize = new System.Drawing.Size(240, 168);
			this.MinimumSize = new System.Drawing.Size(240, 168);
			this.Name = "EditTime";
			this.Text = "EditTime";
			((System.ComponentModel.ISupportInitialize)(this.HourUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.MinUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SecUpDown)).EndInit();
			this.ResumeLayout(false);

		}

		private void EditTime_OK(object sender, System.EventArgs e)
		{
			string StrTime = AppInfo.DEF_TIME;
			if (!NeverCheckBox.Checked)
				StrTime = String.Format("{0}:{1:00}:{2:00} {3}", HourUpDown.Value, MinUpDown.Value, SecUpDown.Value, AmPmComboBox.SelectedItem);
			// Raised before Close. The handler receives the flag and decides whether the text is a
			// start or a stop time.
			OnChange(this, new System.EventArgs(), StrTime, m_FlagStartTime);
			this.Close();
		}

		private void EditTime_Cancel(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
