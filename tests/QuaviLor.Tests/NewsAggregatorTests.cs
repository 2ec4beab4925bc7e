/*
 * Tests the NewsAggregator component: its preferences window, paging of headlines from several
 * feeds, opening a headline in the configured browser, and the menu items that stop and start its
 * two timers. Start resets the none group to this component and writes its preferences, or none,
 * before the window opens. Private timers, handlers and tooltips are reached by reflection, and
 * Headlines lists link texts from top to bottom.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuaviLor.Dashboard.UI;
using Xunit;

public class NewsAggregatorTests
{
    const string News = "QuaviLor.Dashboard.NewsAggregator.dll";
    /// <summary>
    /// This component's preferences are under CommonApplicationData.
    /// </summary>
    static readonly string PrefsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dashboard", "ComponentPrefs", "NewsAggregator.xml");

    static Control Start(out MainForm main, string prefs)
    {
        Harness.Reset(News);
        // Deleted each time so that a null prefs starts the component with no preferences file at
        // all.
        File.Delete(PrefsFile);
        if (prefs != null)
            File.WriteAllText(PrefsFile, "<NewsAggregatorPrefs>" + prefs + "</NewsAggregatorPrefs>");
        main = Harness.Start();
        return Harness.Hosted(main.NoneContainer).Single();
    }

    static Timer Timer(Control news, string name)
    {
        return (Timer)news.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(news);
    }

    static string[] Headlines(Control news)
    {
        return news.Controls.OfType<LinkLabel>().OrderBy(l => l.Top).Select(l => l.Text).ToArray();
    }

    /// <summary>
    /// Three feeds in order: a local RSS fixture, one that cannot be fetched, and a local RDF
    /// fixture; the paging test expects the middle one to add no headlines.
    /// </summary>
    static string Feeds()
    {
        return "<NewsFeed name=\"RSS feed\" type=\"rss\">file://" + Harness.Fixture("news.rss") + "</NewsFeed>" +
            "<NewsFeed name=\"Down feed\" type=\"rss\">http://127.0.0.1:9/down.rss</NewsFeed>" +
            "<NewsFeed name=\"RDF feed\" type=\"rdf\">file://" + Harness.Fixture("news.rdf") + "</NewsFeed>";
    }

    [Fact]
    public void PreferencesAddAndRemoveFeedsAndSetBothIntervals()
    {
        MainForm main;
        Control news = Start(out main, null);
        Harness.OnDialog = form =>
        {
            // Ordered by Top, the first box takes the feed name and the second its address.
            TextBox[] edits = form.Controls.OfType<TextBox>().OrderBy(t => t.Top).ToArray();
            ComboBox type = form.Controls.OfType<ComboBox>().Single();
            Button add = form.Controls.OfType<Button>().Single(b => b.Text == "Add Feed");
            // Adds two feeds, then the second is removed by selecting index 1, so only Kept may be
            // saved.
            foreach (string[] feed in new[] { new[] { "Kept", "http://a.example/rss", "rss" }, new[] { "Dropped", "http://b.example/rdf?a=1&b=2", "rdf" } })
            {
                edits[0].Text = feed[0]; edits[1].Text = feed[1]; type.Text = feed[2];
                add.PerformClick();
            }
            ListBox list = form.Controls.OfType<ListBox>().Single();
            list.SelectedIndex = 1;
            form.Controls.OfType<Button>().Single(b => b.Text == "Remove").PerformClick();
            // Ordered by Top, the first box sets pagingTimer and the second refreshTimer, as the
            // assertion on both timers checks.
            NumericUpDown[] intervals = form.Controls.OfType<NumericUpDown>().OrderBy(n => n.Top).ToArray();
            intervals[0].Value = 5000;
            intervals[1].Value = 60000;
            // Closes the modal window as accepted, as an OK click would.
            form.DialogResult = DialogResult.OK;
        };
        Harness.ClickMenu(news, "Preferences");
        string saved = File.ReadAllText(PrefsFile);
        Assert.Contains("<NewsFeed name=\"Kept\" type=\"rss\">http://a.example/rss</NewsFeed>", saved);
        Assert.DoesNotContain("Dropped", saved);
        Assert.Contains("<Interval1>5000</Interval1>", saved);
        Assert.Contains("<Interval2>60000</Interval2>", saved);
        Assert.Equal(new[] { 5000, 60000 }, new[] { Timer(news, "pagingTimer").Interval, Timer(news, "refreshTimer").Interval });

        string[] shown = null;
        // Reopening the window lists the saved feed as "name (type): address".
        Harness.OnDialog = form => { shown = form.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray(); form.Close(); };
        Harness.ClickMenu(news, "Preferences");
        Assert.Equal(new[] { "Kept (rss): http://a.example/rss" }, shown);
        main.Close();
    }

    [Fact]
    public void HeadlinesOfEveryFeedArePagedNineAtATimeAndOpenInTheBrowser()
    {
        string log = Path.Combine(Path.GetTempPath(), "browser.log");
        File.Delete(log);
        // Read by the browser script set in the preferences below; the opened address is read back
        // from this file.
        Environment.SetEnvironmentVariable("BROWSER_LOG", log);
        MainForm main;
        Control news = Start(out main, Feeds());
        // Nine link labels make a page; the first page takes RSS headlines 1 to 9.
        Assert.Equal(Enumerable.Range(1, 9).Select(i => "RSS headline " + i), Headlines(news));
        MethodInfo tick = news.GetType().GetMethod("pagingTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
        // With 12 RSS and 3 RDF headlines, 15 in all, the second page holds RSS 10 to 12 and RDF 1
        // to 3, leaving the last three labels empty.
        tick.Invoke(news, new object[] { null, EventArgs.Empty });
        Assert.Equal(new[] { "RSS headline 10", "RSS headline 11", "RSS headline 12", "RDF headline 1", "RDF headline 2", "RDF headline 3", "", "", "" }, Headlines(news));
        // One tip per label; index 3 is the fourth label, whose tip puts the feed name before the
        // headline.
        ToolTip tip = ((ToolTip[])news.GetType().GetField("Tooltips", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(news))[3];
        Assert.Equal("RDF feed: RDF headline 1", tip.GetToolTip(news.Controls.OfType<LinkLabel>().OrderBy(l => l.Top).ElementAt(3)));
        // After the last page the next tick wraps to the first.
        tick.Invoke(news, new object[] { null, EventArgs.Empty });
        Assert.Equal("RSS headline 1", Headlines(news)[0]);

        // The browser path is in the main preferences, read when a window starts, so the window is
        // closed and started again.
        Harness.EditPrefs(p => p.pnPrefs.BrowserLocation = Harness.Fixture("record-browser.sh"));
        main.Close();
        main = Harness.Start();
        news = Harness.Hosted(main.NoneContainer).Single();
        LinkLabel first = news.Controls.OfType<LinkLabel>().OrderBy(l => l.Top).First();
        Harness.Raise(first, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(first.Links[0]));
        Assert.True(Harness.WaitFor(() => File.Exists(log)));
        Assert.Equal("http://news.example.org/rss/1", File.ReadAllText(log).Trim());
        main.Close();
    }

    [Fact]
    public void PauseResumeAndSuspendControlTheTimers()
    {
        MainForm main;
        Control news = Start(out main, Feeds());
        Harness.ClickMenu(news, "Pause Feed");
        // Pausing the feed stops only paging; refreshing continues.
        Assert.Equal(new[] { false, true }, new[] { Timer(news, "pagingTimer").Enabled, Timer(news, "refreshTimer").Enabled });
        Harness.ClickMenu(news, "Resume Feed");
        Assert.True(Timer(news, "pagingTimer").Enabled);
        Harness.ClickMenu(news, "Suspend this Component");
        // Suspending stops both timers, and resuming the component restarts both.
        Assert.Equal(new[] { false, false }, new[] { Timer(news, "pagingTimer").Enabled, Timer(news, "refreshTimer").Enabled });
        Harness.ClickMenu(news, "Resume this Component");
        Assert.Equal(new[] { true, true }, new[] { Timer(news, "pagingTimer").Enabled, Timer(news, "refreshTimer").Enabled });
        main.Close();
    }
}
