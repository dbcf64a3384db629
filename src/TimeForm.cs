using System;
using System.Windows.Forms;

namespace SerialMon
{
	/// <summary>
	/// The Time protocol's window, shown from View > Time. Its telegrams are shown in the packet
	/// grid.
	/// </summary>
	public class TimeForm : System.Windows.Forms.Form
	{
		public TimeForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TimeForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(300, 120);
			this.Name = "TimeForm";
			this.Text = "Time";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmTime_Closing);
			this.ResumeLayout(false);
		}

		private void frmTime_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}
	}
}
