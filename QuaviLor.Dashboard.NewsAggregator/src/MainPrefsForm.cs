/*
 * Edits a NewsPrefs object. The feed list is changed in place as feeds are added or removed, while
 * the two times stay in the NumericUpDown controls until FormPrefs is read. The caller sets
 * FormPrefs, calls InitializeForm to fill the controls, shows the window, and reads FormPrefs back
 * after it closes. InitializeForm is also the refresh step after each add or remove, rebuilding
 * the list from the prefs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaviLor.Dashboard.Components;

namespace QuaviLor.Dashboard.NewsAggregator
{
	/// <summary>
	/// The News Aggregator's preferences: its RSS and RDF feeds, and the paging (Interval1) and
	/// refresh (Interval) times in milliseconds.
	/// </summary>
	public class MainPrefsForm : ComponentForm
	{
		private NewsPrefs pcFormPrefs = new NewsPrefs();
		private ListBox FeedList = new ListBox();
		private TextBox NameEdit = new TextBox();
		private TextBox URLEdit = new TextBox();
		private ComboBox TypeCombo = new ComboBox();
		private NumericUpDown PagingEdit = new NumericUpDown();
		private NumericUpDown RefreshEdit = new NumericUpDown();

		/// <summary>
		/// The preferences shown, with the changes made here once the window has closed.
		/// </summary>
		public NewsPrefs FormPrefs
		{
			get
			{
				// Copying the spinner values on read is what moves the edited times into the
				// prefs; feed changes are already in the object.
				pcFormPrefs.Interval1 = (int)PagingEdit.Value;
				pcFormPrefs.Interval = (int)RefreshEdit.Value;
				return pcFormPrefs;
			}
			// Replaces only the reference; the controls show nothing of it until InitializeForm
			// runs.
			set { pcFormPrefs = value; }
		}

		public MainPrefsForm()
		{
			this.ClientSize = new Size(360, 290);

			FeedList.SetBounds(8, 8, 344, 108);
			AddLabel("Name:", 124, 60);
			NameEdit.SetBounds(70, 122, 200, 20);
			AddLabel("URL:", 150, 60);
			URLEdit.SetBounds(70, 148, 282, 20);
			AddLabel("Type:", 176, 60);
			TypeCombo.SetBounds(70, 174, 80, 20);
			TypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			TypeCombo.Items.AddRange(new object[] { "rss", "rdf" });
			TypeCombo.SelectedIndex = 0;

			Button AddButton = new Button();
			AddButton.Text = "Add Feed";
			AddButton.SetBounds(196, 172, 75, 24);
			AddButton.Click += new EventHandler(AddFeedClick);
			Button RemoveButton = new Button();
			RemoveButton.Text = "Remove";
			RemoveButton.SetBounds(277, 172, 75, 24);
			RemoveButton.Click += new EventHandler(RemoveFeedClick);

			AddLabel("Next headlines every (ms):", 208, 190);
			PagingEdit.SetBounds(200, 206, 100, 20);
			AddLabel("Reload feeds every (ms):", 234, 190);
			RefreshEdit.SetBounds(200, 232, 100, 20);
			foreach (NumericUpDown Edit in new NumericUpDown[] { PagingEdit, RefreshEdit })
			{
				// The limits run from 1000 ms to 86400000 ms, one second to 24 hours, and each
				// step is one second.
				Edit.Minimum = 1000;
				Edit.Maximum = 86400000;
				Edit.Increment = 1000;
			}

			Button OKButton = new Button();
			OKButton.Text = "OK";
			OKButton.DialogResult = DialogResult.OK;
			OKButton.SetBounds(277, 260, 75, 24);

			this.Controls.AddRange(new Control[] { FeedList, NameEdit, URLEdit, TypeCombo, AddButton, RemoveButton, PagingEdit, RefreshEdit, OKButton });
		}

		private void AddLabel(string Text, int Y, int Width)
		{
			Label NewLabel = new Label();
			NewLabel.Text = Text;
			NewLabel.SetBounds(8, Y + 2, Width, 16);
			this.Controls.Add(NewLabel);
		}

		/// <summary>
		/// Fills the window from FormPrefs.
		/// </summary>
		public void InitializeForm()
		{
			FeedList.Items.Clear();
			if (pcFormPrefs.NewsFeed != null)
				foreach (NewsFeedClass Feed in pcFormPrefs.NewsFeed)
					FeedList.Items.Add(Feed.FeedName + " (" + Feed.Type + "): " + Feed.FeedLocation);
			// Clamped because NumericUpDown.Value throws outside Minimum to Maximum: a saved 0 or
			// 500 shows as 1000.
			PagingEdit.Value = Math.Max(PagingEdit.Minimum, Math.Min(PagingEdit.Maximum, pcFormPrefs.Interval1));
			RefreshEdit.Value = Math.Max(RefreshEdit.Minimum, Math.Min(RefreshEdit.Maximum, pcFormPrefs.Interval));
		}

		private void AddFeedClick(object sender, EventArgs e)
		{
			// Both a name and a URL are required; the DropDownList style limits the type to "rss"
			// or "rdf".
			if (NameEdit.Text == "" || URLEdit.Text == "")
				return;
			pcFormPrefs.AddFeed(NameEdit.Text, URLEdit.Text, TypeCombo.Text);
			NameEdit.Text = "";
			URLEdit.Text = "";
			InitializeForm();
		}

		private void RemoveFeedClick(object sender, EventArgs e)
		{
			if (FeedList.SelectedIndex == -1)
				return;
			pcFormPrefs.RemoveFeed(FeedList.SelectedIndex);
			InitializeForm();
		}
	}
}
