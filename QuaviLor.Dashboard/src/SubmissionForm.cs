/*
 * Shows a small topmost window while exception text is sent to a bug-submission web service.
 * Loading the form starts a one-second timer. The first tick stops it, reads the file version of
 * dashboard.exe in the startup folder, submits the text given through ExceptionSource together
 * with that version, and closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;

namespace QuaviLor.Dashboard
{
	public class SubmissionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;

		public string ExceptionSource
		{
			// Write-only; if it is never set, an empty string is submitted.
			set{strException = value;}
		}

		private string strException = "";
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		public SubmissionForm()
		{
			InitializeComponent();
        }

		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ResourceManager res = new ResourceManager(typeof(SubmissionForm));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(res.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(48, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(352, 32);
			this.label1.TabIndex = 1;
			this.label1.Text = "Codename: Dashboard is sending information about the error you experienced to MELLANO" +
				" Software. This may take a moment. Please wait.";
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// SubmissionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 42);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SubmissionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Sending Error Data";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.SubmissionForm_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Stopped first so the send runs once, even if the call outlasts the interval.
			timer1.Stop();
			FileVersionInfo  fileVer = FileVersionInfo.GetVersionInfo (Application.StartupPath + "\\dashboard.exe");
			try
			{
				BugSubmissionService.BugSubmissionService BugHandler = new BugSubmissionService.BugSubmissionService();
				BugHandler.SubmitException_B3Up(strException, fileVer.FileVersion);
			}
			catch(Exception)
			{
			}
			this.Close();
		}

		private void SubmissionForm_Load(object sender, System.EventArgs e)
		{
			timer1.Start();
		}
	}
}
