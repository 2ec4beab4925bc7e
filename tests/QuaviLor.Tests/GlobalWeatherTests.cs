/*
 * Runs the GlobalWeather component against the stub server started for each test, checking station
 * search on install, the tile's name, temperature and picture, the fallback when the service
 * fails, and the preferences window. The constructor starts the server on a random port and makes
 * it the default web proxy; Dispose kills it unless a test already has. Private fields of the tile
 * are read through reflection: Label gives a label's text and Picture the colour of one pixel of
 * the current image. Harness.OnDialog scripts each modal window the component opens.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using QuaviLor.Dashboard.UI;
using Xunit;

/// <summary>Runs GlobalWeather against the weather service stand-in in stubs/.</summary>
public class GlobalWeatherTests : IDisposable
{
    const string Weather = "QuaviLor.Dashboard.GlobalWeather.dll";
    /// <summary>
    /// GlobalWeather's preferences are under the user's ApplicationData, unlike NewsAggregator's
    /// under CommonApplicationData, and the tests write and read this path themselves.
    /// </summary>
    static readonly string PrefsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dashboard", "ComponentPrefs", "GlobalWeather.xml");
    Process service;

    public GlobalWeatherTests()
    {
        // Next(20000, 30000) gives 20000 to 29999, apart from ErrorReportingTests' range.
        int port = new Random().Next(20000, 30000);
        string server = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "stub_server.py"));
        service = Process.Start(new ProcessStartInfo("python3", "\"" + server + "\" " + port) { UseShellExecute = false });
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
        // Gives the server time to start listening before the first request.
        System.Threading.Thread.Sleep(700);
    }

    public void Dispose()
    {
        // Skips the kill when a test has already killed the server.
        if (!service.HasExited) service.Kill();
    }

    static string Label(Control weather, string name)
    {
        return ((Label)weather.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(weather)).Text;
    }

    static Color Picture(Control weather)
    {
        // The tests tell the day, night, rain and fallback images apart by the colour of pixel (1,
        // 1) alone.
        return ((Bitmap)weather.GetType().GetField("currentImage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(weather)).GetPixel(1, 1);
    }

    /// <summary>
    /// Writes the station code into the preferences before start, so the tile fetches that
    /// station's report as it loads.
    /// </summary>
    static Control StartWithCode(string code, out MainForm main)
    {
        Harness.Reset(Weather);
        File.WriteAllText(PrefsFile, "<GlobalWeatherPrefs><Code>" + code + "</Code></GlobalWeatherPrefs>");
        main = Harness.Start();
        return Harness.Hosted(main.NoneContainer).Single();
    }

    /// <summary>
    /// Searches the form's controls and their direct children, so a button one level inside a group
    /// box is found too; Single fails unless exactly one button has that text.
    /// </summary>
    static Button Find(Form form, string text) { return form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Concat(new[] { c })).OfType<Button>().Single(b => b.Text == text); }

    [Fact]
    public void InstallingFindsAStationByCityNameAndKeepsItsCode()
    {
        // With no GlobalWeather preferences and an empty none group, the file passed to Start
        // below is installed and its first modal window is the station search, handled here.
        File.Delete(PrefsFile);
        Harness.Reset();
        string[] found = null;
        // OnDialog is cleared before this handler runs, so each message box the steps raise is
        // recorded and closed by Harness: Dialogs[0] is the search window, Dialogs[1] and
        // Dialogs[2] the messages checked below.
        Harness.OnDialog = form =>
        {
            // Using nothing selected gives Dialogs[1]; searching zzzz gives Dialogs[2], with no
            // results.
            Find(form, "Use Selected").PerformClick();
            TextBox city = form.Controls.OfType<TextBox>().Single();
            city.Text = "zzzz";
            Find(form, "Search").PerformClick();
            city.Text = "PARIS";
            Find(form, "Search").PerformClick();
            // Searching twice must not repeat entries: the two Paris stations are expected once
            // each.
            Find(form, "Search").PerformClick();
            ListBox stations = form.Controls.OfType<GroupBox>().Single().Controls.OfType<ListBox>().Single();
            found = stations.Items.Cast<object>().Select(o => o.ToString()).ToArray();
            // Index 1 is Paris Orly, whose code ORY is expected in the saved preferences.
            stations.SelectedIndex = 1;
            Find(form, "Use Selected").PerformClick();
        };
        MainForm main = Harness.Start(Path.Combine(Harness.Components, Weather));
        Assert.Equal(new[] { "Paris Charles de Gaulle", "Paris Orly" }, found);
        Assert.EndsWith("You haven't selected anything.", Harness.Dialogs[1]);
        Assert.EndsWith("No results were returned from the search.", Harness.Dialogs[2]);
        Assert.Contains("<Code>ORY</Code>", File.ReadAllText(PrefsFile));
        main.Close();
    }

    [Fact]
    public void TheTileShowsTheReportAndFallsBackWhenTheServiceIsDown()
    {
        MainForm main;
        Control weather = StartWithCode("YYZ", out main);
        Assert.True(Harness.WaitFor(() => Label(weather, "nameLabel") == "Toronto Pearson"));
        Assert.Equal("-3 C (27 F)", Label(weather, "tempLabel"));
        // Night by this check is hour 0 to 4 or 21 to 23: hour 4 or 21 expects the night colour,
        // hour 5 or 20 the day one.
        int hour = DateTime.Now.Hour;
        Assert.Equal(hour < 5 || hour > 20 ? Color.FromArgb(20, 30, 70) : Color.FromArgb(255, 220, 90), Picture(weather));

        service.Kill();
        // Waiting for exit makes sure the next fetch finds nothing listening.
        service.WaitForExit();
        // Calls the refresh timer's handler directly rather than waiting for its interval.
        weather.GetType().GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(weather, new object[] { null, EventArgs.Empty });
        Assert.True(Harness.WaitFor(() => Label(weather, "nameLabel") == ""));
        Assert.Equal("", Label(weather, "tempLabel"));
        Assert.Equal(Color.FromArgb(128, 128, 128), Picture(weather));
        main.Close();
    }

    [Fact]
    public void PreferencesTakeATypedCodeAndFetchAtOnce()
    {
        MainForm main;
        Control weather = StartWithCode("YYZ", out main);
        string shown = null;
        string typed = "LHR";
        // Shared by both menu clicks; typed is read when the handler runs, so changing it before
        // the second click changes the code entered.
        Action<Form> type = form =>
        {
            TextBox code = form.Controls.OfType<TextBox>().Single();
            shown = code.Text;
            code.Text = typed;
            form.Close();
        };
        Harness.OnDialog = type;
        Harness.ClickMenu(weather, "Preferences");
        // The window is shown the saved code before it is replaced.
        Assert.Equal("YYZ", shown);
        Assert.Contains("<Code>LHR</Code>", File.ReadAllText(PrefsFile));
        Assert.True(Harness.WaitFor(() => Label(weather, "nameLabel") == "London Heathrow"));
        // The station reports rain: its picture, not the plain day or night one.
        Assert.Equal(Color.FromArgb(190, 190, 190), Picture(weather));

        // A code the service does not know: it answers with a fault, and the tile falls back.
        typed = "ZZZ";
        Harness.OnDialog = type;
        Harness.ClickMenu(weather, "Preferences");
        Assert.True(Harness.WaitFor(() => Label(weather, "nameLabel") == ""));
        Assert.Equal(Color.FromArgb(128, 128, 128), Picture(weather));
        main.Close();
    }
}
