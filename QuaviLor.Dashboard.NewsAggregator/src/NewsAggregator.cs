/*
 * Downloads the configured RSS and RDF news feeds, gathers their items into one list, and shows
 * them nine at a time as links that open in the browser. Two Windows Forms timers drive it. The
 * paging timer moves on to the next nine items. The refresh timer clears the list, downloads every
 * feed again and restarts paging from the first item. Preferences come from an XML file under the
 * common application data folder, which is created empty on first run and read again on each
 * fetch.
 */
using System;
using System.IO;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Components.Attributes;

namespace QuaviLor.Dashboard.NewsAggregator
{
	[InitialHeight(150)]
	[ComponentIcon("news.bmp")]
	[ComponentTitle("News Aggregator")]
	[CanSuspend()]
	[InstallCategory("Internet Newsfeeds")]
	[HasPrefs()]
	public class NewsAggregatorControl : ComponentControl
	{
		private System.Windows.Forms.Timer pagingTimer;
		private System.Windows.Forms.Timer refreshTimer;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Holds NewsFeedLink objects from every feed, in the order the feeds were fetched.
		/// </summary>
		private System.Collections.ArrayList alNewsItems = new System.Collections.ArrayList();
		/// <summary>
		/// Index in alNewsItems of the first item the next ShowNextSet call will display.
		/// </summary>
		private int nNextLink = 0;
		private NewsPrefs pcPrefs = new NewsPrefs();

        /// <summary>
        /// Both arrays have nine slots, matching the fixed nine-row loops elsewhere.
        /// </summary>
        private System.Windows.Forms.LinkLabel[] Links = new System.Windows.Forms.LinkLabel[9];
        private ToolTip[] Tooltips = new System.Windows.Forms.ToolTip[9];

		public NewsAggregatorControl()
		{
			this.InitializeComponent();
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				pagingTimer.Stop();
				refreshTimer.Stop();
				pagingTimer.Dispose();
				refreshTimer.Dispose();

				if(components != null)
					components.Dispose();

			}
			base.Dispose( disposing );
		}

        public override void InitializeControl()
		{
			base.InitializeControl ();

			string FilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			FilePath		+= "\\Dashboard\\ComponentPrefs\\NewsAggregator.xml";

			// The prefs file gets only a root element, so later deserialization has a file to
			// read. StreamWriter does not create missing folders, so the ComponentPrefs directory
			// must already exist.
			if (!File.Exists(FilePath))
			{
				StreamWriter sw = new System.IO.StreamWriter(FilePath);

				sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				sw.WriteLine("<NewsAggregatorPrefs />");
				sw.Close();
			}
			LastHeight = 150;

            //Initialize Links
            InitializeLinks();
            
            //Initialize News
            InitializeNews();
            // ShowNextSet writes into the labels made by InitializeLinks and reads the list filled
            // by InitializeNews. The timer intervals set next come from the prefs that
            // InitializeNews loaded.
            ShowNextSet();

            //Initialize Timers
            pagingTimer.Interval	= pcPrefs.Interval1;
			refreshTimer.Interval = pcPrefs.Interval;
			pagingTimer.Start();
			refreshTimer.Start();

		}

		public override void CreateComponentMenu()
		{
			base.CreateComponentMenu ();

            // Both items are inserted at index 0, so "Resume Feed" ends up above "Pause Feed" at
            // the top of the menu.
            thisComponentMenu.MenuItems.Add(0, new MenuItem("Pause Feed", new System.EventHandler(PauseFeed)));
            thisComponentMenu.MenuItems.Add(0, new MenuItem("Resume Feed", new System.EventHandler(ResumeFeed)));
		}

		public override void ShowPreferences()
		{
			HaltAutoHide ();
			pagingTimer.Stop();
			refreshTimer.Stop();

			MainPrefsForm mf		= new MainPrefsForm ();
			mf.Location				= CalculateFormLocation (mf.Width, mf.Height);
			mf.FormPrefs			= pcPrefs;
			mf.Title				= "News Aggregator Preferences";
			
			mf.InitializeForm ();
			mf.ShowDialog (this);

			pcPrefs					= mf.FormPrefs;
			NewsPrefsSerializer.Serialize(ref pcPrefs);			

			pagingTimer.Interval			= pcPrefs.Interval1;
			refreshTimer.Interval			= pcPrefs.Interval;
			// Resetting the page index and clearing the list makes the refetch start fresh instead
			// of appending to the old items.
			nNextLink				= 0;
			alNewsItems.Clear();

            InitializeNews();
            ShowNextSet();

			pagingTimer.Start();
			refreshTimer.Start();
			ResumeAutoHide ();
		}
		
		
		
		public override void CheckThemeElements()
		{
			base.CheckThemeElements ();
			for (int i =0; i < 9;i++)
				Links[i].LinkColor	= ComponentTextColor;
		}

		public override void SuspendComponent()
		{
			pagingTimer.Stop();
			refreshTimer.Stop();

			base.SuspendComponent ();
		}

		public override void ResumeComponent()
		{
			pagingTimer.Start();
			refreshTimer.Start();

			base.ResumeComponent ();
		}

		public override void ClosingComponent()
		{
			base.ClosingComponent ();
			pagingTimer.Stop();
			refreshTimer.Stop();
		}

		#region Component Designer generated code
		/// <summary>
		/// These defaults (30 seconds for paging, 5 minutes for refresh) are replaced by the
		/// preference intervals in InitializeControl.
		/// </summary>
		private void InitializeComponent()
		{
			this.components			 = new System.ComponentModel.Container();
			this.pagingTimer				 = new System.Windows.Forms.Timer(this.components);
			this.refreshTimer				 = new System.Windows.Forms.Timer(this.components);

			//Set Timer Defaults
			pagingTimer.Interval = 30000;
			pagingTimer.Tick += new System.EventHandler(this.pagingTimer_Tick);
			refreshTimer.Enabled = true;
			refreshTimer.Interval = 300000;
			refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
		
			this.Name		= "NewsAggregatorControl";
			this.Size		= new System.Drawing.Size(156, 150);
		}
		#endregion

		private void InitializeLinks()
		{
			for (int i = 0; i < 9; i++)
			{
				Links[i] = new LinkLabel();
				Links[i].Parent = this;
				// Rows sit 14 pixels apart starting at 19, so the ninth row ends at 19 + 8*14 + 14
				// = 145, inside the 150-pixel height.
				Links[i].Top = 19 + i*14;
				Links[i].Height = 14;
				Links[i].Font = new Font(ComponentFont.Name, Convert.ToSingle(7));
				Links[i].LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
				Links[i].LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.NewsLinkClicked);
				Links[i].LinkColor = ComponentTextColor;
				Links[i].Width = Width - 10;
				Links[i].Left = 5;
				Links[i].BackColor = Color.Transparent;
				Links[i].Show();

				// One tooltip per row, reused on every page through SetToolTip.
				Tooltips[i] = new ToolTip();
			}
		}

		/// <summary>
		/// Fills the nine rows with items starting at nNextLink and then advances by nine. With 20
		/// items, successive calls show items 0–8, then 9–17, then 18–19 with the last seven rows
		/// blanked, then 0–8 again. With no items, all nine rows are blanked.
		/// </summary>
		private void ShowNextSet()
		{
            int k = 0;
			if(nNextLink >= alNewsItems.Count) nNextLink = 0;
			for(int i = nNextLink; i < nNextLink + 9 ; i++)
			{
				if(i >= alNewsItems.Count)
				{
					for(int j = i - nNextLink; j < 9; j++)
					{
						Links[j].Text = "";
					}
					nNextLink = 0;
					return;
				}
				Links[k].Text	= ((NewsFeedLink)alNewsItems[i]).Title;
				Links[k].Tag	= ((NewsFeedLink)alNewsItems[i]).URL;

				Tooltips[k].ShowAlways = true;
				// The tooltip shows the feed name, a colon, then the title.
				Tooltips[k].SetToolTip(Links[k],((NewsFeedLink)alNewsItems[i]).Feed +": " + Links[k].Text);

				k++;

			}

			nNextLink += 9;
		}

		private void InitializeNews()
		{
			//Create WebClient
			WebClient wcClient = new WebClient();
			// These two objects are reused for every feed and refilled by reference from each
			// downloaded file.
			RSSNewsFeed RSS = new RSSNewsFeed();
			RDFNewsFeed RDF = new RDFNewsFeed();

			//Deserialize Preferences
			NewsPrefsSerializer.Deserialize(ref pcPrefs);
			try
			{
				// If the prefs hold no NewsFeed array, reading Length throws here and the outer
				// catch leaves the list empty.
				for (int i = 0; i < pcPrefs.NewsFeed.Length; i++)
				{
					// Failures other than a download error, such as a parse error, are swallowed
					// for this feed only, so the remaining feeds still load.
					try
					{
						try
						{
							// Every feed is saved to the same temp file, which is overwritten and
							// parsed before the next download.
							wcClient.DownloadFile(pcPrefs.NewsFeed[i].FeedLocation, Path.GetTempPath() + "nextfeed.xml");
						}
						catch (System.Net.WebException)
						{
							continue;
						}
						
						// Type is matched case-sensitively. Any other value is still downloaded
						// but adds no items.
						if(pcPrefs.NewsFeed[i].Type == "rss")
						{
							RSSFeedSerializer.Deserialize(ref RSS, Path.GetTempPath() +
								"nextfeed.xml");

							for (int j = 0; j < RSS.ccChannel.niItem.Length;j++)
							{
								NewsFeedLink nflTemp	= new NewsFeedLink();

								nflTemp.Title	= RSS.ccChannel.niItem[j].strTitle;
								nflTemp.URL		= RSS.ccChannel.niItem[j].strLink;
								nflTemp.Feed	= pcPrefs.NewsFeed[i].FeedName;

								alNewsItems.Add(nflTemp);
							}
						}
						else if(pcPrefs.NewsFeed[i].Type == "rdf")
						{
							RDFFeedSerializer.Deserialize(ref RDF, Path.GetTempPath() +
								"nextfeed.xml");
							for(int j = 0; j < RDF.Items.Length; j++)
							{
								NewsFeedLink nflTemp = new NewsFeedLink();
								nflTemp.Title	= RDF.Items[j].Title;
								nflTemp.URL	= RDF.Items[j].URL;
								nflTemp.Feed	= pcPrefs.NewsFeed[i].FeedName;

								alNewsItems.Add(nflTemp);
							}
						}
					}
					catch(System.Exception)
					{
					}

				}
			}
			catch(System.NullReferenceException)
			{
			}
		}

		private void NewsLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string url				= ((LinkLabel)sender).Tag.ToString();
			// Quote marks in the URL become %22 and the whole URL is wrapped in quotes, so it
			// reaches the browser as one argument.
			Process.Start(this.BrowserLocation, "\"" + url.Replace("\"", "%22") + "\"");
		}

		private void pagingTimer_Tick(object sender, System.EventArgs e)
		{
			try
			{
				ShowNextSet();
			}
			catch(NullReferenceException)
			{
				// After a NullReferenceException, paging stays stopped until something starts the
				// timer again.
				pagingTimer.Stop();
			}
		}

		private void PauseFeed(object sender, System.EventArgs e)
		{
			pagingTimer.Stop();
		}

		private void ResumeFeed(object sender, System.EventArgs e)
		{
			pagingTimer.Start();
		}

		private void refreshTimer_Tick(object sender, System.EventArgs e)
		{
			// Paging stays stopped during the refetch. It restarts only if the first page shows
			// without error. Otherwise the refresh timer stops as well, leaving both timers
			// stopped.
			pagingTimer.Stop();
			nNextLink = 0;
			alNewsItems.Clear();
			InitializeNews();
			try
			{
				ShowNextSet();
			}
			catch(NullReferenceException)
			{
				refreshTimer.Stop();
				return;
			}
			pagingTimer.Start();
		}
	}

	/// <summary>
	/// One displayed item: Title becomes the link text, URL is stored in the link's Tag, and Feed
	/// prefixes the tooltip.
	/// </summary>
	public class NewsFeedLink
	{
		public string Title;
		public string URL;
		public string Feed;
	}
}
