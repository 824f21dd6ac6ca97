/*
 * Shows a fixed-size dialog asking whether to delete the named entry. OK raises OnOk and then
 * closes, while Cancel only closes. The caller therefore performs the deletion in its OnOk
 * handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace AppController
{
	public class ConfirmDelete : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button OkButtonDelete;
		private System.Windows.Forms.Button CancelButtonDelete;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.Container components = null;

		public delegate void OnOkEventHandler(object sender, System.EventArgs e);
		/// <summary>
		/// Raised only by the OK button, before the form closes.
		/// </summary>
		public event OnOkEventHandler OnOk;

		public ConfirmDelete(string AppName)
		{			
			InitializeComponent();
			// The entry name appears beneath the fixed question text.
			label2.Text = AppName;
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
			this.OkButtonDelete = new System.Windows.Forms.Button();
			this.CancelButtonDelete = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// OkButtonDelete
			// 
			this.OkButtonDelete.Location = new System.Drawing.Point(16, 72);
			this.OkButtonDelete.Name = "OkButtonDelete";
			this.OkButtonDelete.Size = new System.Drawing.Size(88, 23);
			this.OkButtonDelete.TabIndex = 0;
			this.OkButtonDelete.Text = "OK";
			this.OkButtonDelete.Click += new System.EventHandler(this.ConfirmDelete_OK);
			// 
			// CancelButtonDelete
			// 
			this.CancelButtonDelete.Location = new System.Drawing.Point(128, 72);
			this.CancelButtonDelete.Name = "CancelButtonDelete";
			this.CancelButtonDelete.Size = new System.Drawing.Size(88, 23);
			this.CancelButtonDelete.TabIndex = 1;
			this.CancelButtonDelete.Text = "Cancel";
			this.CancelButtonDelete.Click += new System.EventHandler(this.ConfirmDelete_Cancel);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Are you sure you want to delete entry:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(200, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "label2";
			// 
			// ConfirmDelete
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(232, 110);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.CancelButtonDelete);
			this.Controls.Add(this.OkButtonDelete);
			this.MaximumSize = new System.Drawing.Size(240, 144);
			this.MinimumSize = new System.Drawing.Size(240, 144);
			this.Name = "ConfirmDelete";
			this.Text = "ConfirmDelete";
			this.ResumeLayout(false);

		}

		private void ConfirmDelete_OK(object sender, System.EventArgs e)
		{
			OnOk(this, new System.EventArgs());
			this.Close();
		}

		private void ConfirmDelete_Cancel(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
