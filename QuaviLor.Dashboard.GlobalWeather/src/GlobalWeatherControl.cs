/*
 * Dashboard tile that shows a weather picture, station name and temperature for one stored station
 * code, refreshing on worker threads. The code lives in pcPrefs: it is chosen through
 * FindLocationForm at install and edited through PrefsForm, and is written to disk after each
 * change. InitializeControl, ShowPreferences and each timer tick start a new thread running
 * GetWeatherReport. That method calls the service, converts the report with WeatherClass, stores
 * the bitmap in currentImage and passes the label text to the UI thread through Invoke. OnPaint
 * then draws currentImage.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Components.Attributes;
using QuaviLor.Dashboard.GlobalWeather.com.capescience.live;

namespace QuaviLor.Dashboard.GlobalWeather
{
	/// <summary>
	/// InitialHeight 96 matches the height of the Size set in InitializeComponent.
	/// </summary>
	[InitialHeight(96),
	CanSuspend,
	ComponentTitle("GlobalWeather"),
	HasPrefs,
	ComponentIcon("weather.bmp"),
	InstallCategory("News and Weather")]
	public class GlobalWeatherControl : Components.ComponentControl
	{
		/// <summary>
		/// Starts as the unknown picture so OnPaint has something to draw before the first report
		/// arrives; worker threads replace it later.
		/// </summary>
		private System.Drawing.Bitmap currentImage = 
			new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.GlobalWeather.Images.unknown.gif"));
		private GlobalWeatherPrefs pcPrefs = new GlobalWeatherPrefs();
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Label tempLabel;
		private System.ComponentModel.IContainer components;

		public GlobalWeatherControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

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

		public override void CheckThemeElements()
		{
			base.CheckThemeElements();

			nameLabel.ForeColor = this.ComponentTextColor;
			tempLabel.ForeColor = this.ComponentTextColor;
		}

		public override void ComponentInstalled()
		{
			// Removing the control box takes away the title-bar close button; the dialog result is
			// not checked, so closing without a choice stores an empty code.
			FindLocationForm f = new FindLocationForm();
			f.ControlBox = false;
			f.ShowDialog();
			// A new prefs object writes a default file if none exists yet, and the chosen code is
			// then set and saved over it.
			pcPrefs = new GlobalWeatherPrefs();
			if(f.ReturnValue != null)
				pcPrefs.Data.Code = f.ReturnValue;
			else
				pcPrefs.Data.Code = "";
			pcPrefs.Serialize();
		}

		public override void InitializeControl()
		{
			base.InitializeControl ();
			// The saved code has to be loaded before the thread starts, because GetWeatherReport
			// reads pcPrefs.Data.Code.
			pcPrefs.Deserialize();
			Thread tr = new Thread(new ThreadStart(GetWeatherReport));
			tr.Start();
		}

		public override void ShowPreferences()
		{
			base.ShowPreferences ();
			PrefsForm pf = new PrefsForm();
			pf.FormPrefs = pcPrefs;
			pf.Location = CalculateFormLocation(pf.Width, pf.Height);
			pf.ShowDialog();
			// PrefsForm copies its text box into these prefs when it closes, however it is closed,
			// so the saved code is whatever the box held; a fresh fetch then follows.
			pcPrefs = pf.FormPrefs;
			pcPrefs.Serialize();
			Thread tr = new Thread(new ThreadStart(GetWeatherReport));
			tr.Start();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.nameLabel = new System.Windows.Forms.Label();
			this.tempLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.timer1.Enabled = true;
			this.timer1.Interval = 600000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			this.nameLabel.BackColor = System.Drawing.Color.Transparent;
			this.nameLabel.Location = new System.Drawing.Point(8, 20);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(144, 16);
			this.nameLabel.TabIndex = 1;
			this.tempLabel.BackColor = System.Drawing.Color.Transparent;
			this.tempLabel.Location = new System.Drawing.Point(64, 40);
			this.tempLabel.Name = "tempLabel";
			this.tempLabel.Size = new System.Drawing.Size(80, 48);
			this.tempLabel.TabIndex = 2;
			this.Controls.Add(this.tempLabel);
			this.Controls.Add(this.nameLabel);
			this.Name = "GlobalWeatherControl";
			this.Size = new System.Drawing.Size(156, 96);
			this.ResumeLayout(false);
		}
		#endregion

		private void GetWeatherReport()
		{
			com.capescience.live.GlobalWeather gw;
			WeatherReport wr;
			try
			{
				gw = new com.capescience.live.GlobalWeather();
				// Runs on a worker thread, so this blocking service call does not freeze the tile.
				wr = gw.getWeatherReport(pcPrefs.Data.Code);
			}
			catch(Exception)
			{
				// After a network failure, or a fault from the service for a code it does not
				// know, the tile falls back to the unknown picture and blank labels.
				this.currentImage = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.GlobalWeather.Images.unknown.gif"));
				
				// Labels belong to the UI thread, so the update goes through Invoke, which waits
				// until SetLabels has run.
				SetLabelsDelegate sld = new SetLabelsDelegate(SetLabels);
				object[] args = new object[]{"", "", ""};
				this.Invoke(sld, args);
				return;
			}
			
			Bitmap bmp;
			string temp, phen;
			// WeatherClass picks the picture and builds the temperature text and condition key
			// from the report.
			WeatherClass.RetrieveWeatherInfo(wr, out bmp, out temp, out phen);
			this.currentImage = bmp;

			SetLabelsDelegate sld2 = new SetLabelsDelegate(SetLabels);
			// The name comes from the report's station rather than from the stored code.
			object[] args2 = new object[]{wr.station.name, temp, phen};
			this.Invoke(sld2, args2);
		}

		private delegate void SetLabelsDelegate(string Name, string Temp, string Phen);
		
		/// <summary>
		/// Called through Invoke, so it runs on the UI thread.
		/// </summary>
		private void SetLabels(string Name, string Temp, string Phen)
		{
			this.nameLabel.Text = Name;
			this.tempLabel.Text = Temp;
			// Forces a repaint so OnPaint draws the new currentImage.
			this.Invalidate();
		}
		
		/// <summary>
		/// The timer interval is 600000 ms, so a fresh fetch thread starts every ten minutes.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			Thread tr = new Thread(new ThreadStart(GetWeatherReport));
			tr.Start();
		}

		/// <summary>
		/// The picture is drawn over the themed tile at (8,40), left of tempLabel at x=64. Both
		/// labels are transparent so it stays visible.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pevent)
		{
			// The base paint runs first, so the picture is drawn on top of the tile background.
			base.OnPaint (pevent);
			pevent.Graphics.DrawImage(currentImage, 8, 40);
		}
	}
}
