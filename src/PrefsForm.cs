/*
 * A small fixed tool window with one number box limited to 0 to 255; closing only hides it, so the
 * one instance in Global.frmRP570_Prefs keeps the chosen value.
 */
using System;
using System.Windows.Forms;

namespace SerialMon
{
	/// <summary>
	/// The RP570 preferences: the RTU address that the polls and replies are sent to.
	/// </summary>
	public class PrefsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblRTU;
		public System.Windows.Forms.NumericUpDown nudRTU;

		public PrefsForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblRTU = new System.Windows.Forms.Label();
			this.nudRTU = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.nudRTU)).BeginInit();
			this.SuspendLayout();
			// 
			// lblRTU
			// 
			this.lblRTU.AutoSize = true;
			this.lblRTU.Location = new System.Drawing.Point(8, 10);
			this.lblRTU.Name = "lblRTU";
			this.lblRTU.TabIndex = 0;
			this.lblRTU.Text = "RTU address";
			// 
			// nudRTU
			// 
			this.nudRTU.Location = new System.Drawing.Point(90, 8);
			this.nudRTU.Maximum = new decimal(255);
			this.nudRTU.Minimum = new decimal(0);
			this.nudRTU.Name = "nudRTU";
			this.nudRTU.Size = new System.Drawing.Size(60, 20);
			this.nudRTU.TabIndex = 1;
			// 
			// PrefsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(200, 40);
			this.Controls.Add(this.nudRTU);
			this.Controls.Add(this.lblRTU);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "PrefsForm";
			this.Text = "RP570 Prefs";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmPrefs_Closing);
			((System.ComponentModel.ISupportInitialize)(this.nudRTU)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void frmPrefs_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}
	}
}
