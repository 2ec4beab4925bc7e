/*
 * Preferences dialog for the tile's airport code. The caller sets FormPrefs before showing it, and
 * Load copies the stored code into the text box. The Find a Location link runs FindLocationForm
 * and writes the chosen code to both the prefs and the box. Closing copies the box back into the
 * prefs, so the text box content is what is kept, however the dialog is closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using QuaviLor.Dashboard.Components;

namespace QuaviLor.Dashboard.GlobalWeather
{
	/// <summary>
	/// Summary description for PrefsForm.
	/// </summary>
	public class PrefsForm : ComponentForm
	{
		private GlobalWeatherPrefs pcPrefs;

		/// <summary>
		/// Must be set before ShowDialog, since PrefsForm_Load reads pcPrefs.Data; the caller gets
		/// back the same object it passed in.
		/// </summary>
		public GlobalWeatherPrefs FormPrefs
		{
			get{return pcPrefs;}
			set{pcPrefs = value;}
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.ComponentModel.Container components = null;

		public PrefsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(16, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Airport Code:";
			this.textBox1.Location = new System.Drawing.Point(88, 46);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(64, 20);
			this.textBox1.TabIndex = 1;
			this.textBox1.Text = "";
			this.linkLabel1.Location = new System.Drawing.Point(160, 48);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(128, 16);
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Find a Location";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 112);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Name = "PrefsForm";
			this.Text = "PrefsForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PrefsForm_Closing);
			this.Load += new System.EventHandler(this.PrefsForm_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void PrefsForm_Load(object sender, System.EventArgs e)
		{
			this.Title = "GlobalWeather.com Preferences";
			this.textBox1.Text = pcPrefs.Data.Code;
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			FindLocationForm f = new FindLocationForm();
			DialogResult res = f.ShowDialog();

			// FindLocationForm sets OK only when a station is selected, so a cancelled search
			// leaves both the box and the prefs unchanged.
			if(res == DialogResult.OK)
			{
				if(f.ReturnValue != null)
				{
					pcPrefs.Data.Code = f.ReturnValue;
					textBox1.Text = f.ReturnValue;
				}
			}
		}

		private void PrefsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Runs on every close, so a code typed into the box, including an empty one,
			// overwrites any value chosen through the link.
			pcPrefs.Data.Code = textBox1.Text;
		}

		

	}
}
