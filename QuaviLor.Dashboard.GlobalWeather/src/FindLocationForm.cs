/*
 * Modal dialog that searches weather stations by city name through StationInfo and hands back the
 * chosen station's code. The Search button replaces the list with CityObject items built from the
 * service's answer. The Use Selected button closes the dialog with OK only when an item is
 * selected. Callers show the dialog and then read ReturnValue after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using QuaviLor.Dashboard.GlobalWeather.com.capescience.live;

namespace QuaviLor.Dashboard.GlobalWeather
{
	/// <summary>
	/// Summary description for FindLocationForm.
	/// </summary>
	public class FindLocationForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button button2;

		/// <summary>
		/// Gives an empty string when nothing is selected, otherwise the Code of the selected item;
		/// the cast holds because button1_Click adds only CityObject items to listBox1.
		/// </summary>
		public string ReturnValue
		{
			get
			{
				if(listBox1.SelectedItems.Count == 0)
					return "";
				else
					return ((CityObject)listBox1.SelectedItem).Code;
			}
		}

		private System.ComponentModel.Container components = null;

		public FindLocationForm()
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
			this.button1 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button2 = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(168, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Enter a city name to search for:";
			this.textBox1.Location = new System.Drawing.Point(176, 14);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(160, 20);
			this.textBox1.TabIndex = 1;
			this.textBox1.Text = "";
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(344, 14);
			this.button1.Name = "button1";
			this.button1.TabIndex = 2;
			this.button1.Text = "Search";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.listBox1);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(8, 48);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(416, 192);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Search Results";
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(304, 160);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = "Use Selected";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			this.listBox1.Location = new System.Drawing.Point(16, 24);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(384, 121);
			this.listBox1.TabIndex = 0;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(432, 252);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FindLocationForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Find a Location";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal dialog, so OK comes back only with a
			// selection, and ReturnValue then yields that item's code.
			if(listBox1.SelectedItems.Count > 0)
				this.DialogResult = DialogResult.OK;
			else
				MessageBox.Show("You haven't selected anything.", "Nothing Selected", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Runs the station search synchronously on the UI thread, so the dialog does not respond
		/// until the service answers or fails. The list then holds this search's results only.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			StationInfo si = new StationInfo();
			Station[] stations;
			// Clearing first means a failed or empty search shows an empty list rather than the
			// previous results.
			listBox1.Items.Clear();

			try
			{
				stations = si.searchByName(textBox1.Text);
			}
			catch(System.Net.WebException)
			{
				MessageBox.Show("An error occurred connecting to the web service to search for your city. The " +
					"webservice may be down, or there may be a problem connecting to the Internet from your computer.", 
					"Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			catch(Exception)
			{
				// This general catch shows the same message as the WebException catch, so any
				// other failure, such as a service fault, also ends the search with an empty list.
				MessageBox.Show("An error occurred connecting to the web service to search for your city. The " +
					"webservice may be down, or there may be a problem connecting to the Internet from your computer.", 
					"Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			
			// A null array counts as no results; an empty array passes this check and leaves the
			// list empty without a message.
			if(stations == null)
			{
				MessageBox.Show("No results were returned from the search.", "No results", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			foreach(Station s in stations)
			{
				// The list shows the station name through CityObject.ToString, while the iata
				// value becomes the code that ReturnValue gives back.
				CityObject co = new CityObject(s.name, s.iata);
				listBox1.Items.Add(co);
			}
			
		}
	}

	/// <summary>
	/// Pairs a display name with a station code so the ListBox can show one and give back the
	/// other.
	/// </summary>
	internal class CityObject
	{
		private string strCode;
		private string strName;
		
		public string Code
		{
			get{return strCode;}
		}

		public CityObject(string Name, string Code)
		{
			strName = Name;
			strCode = Code;
		}

		public override string ToString()
		{
			return strName;
		}
	}
}
