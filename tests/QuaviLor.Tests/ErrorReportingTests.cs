/*
 * Checks what happens to an error the dashboard leaves unhandled. A broken preferences file makes
 * a component removal throw, and the report goes through Program.ReportError to a service reached
 * via the default web proxy. An error raised inside a component's own code is instead shown in a
 * component error window. FromMessageLoop does the message loop's part by catching the error and
 * handing it to Program.ReportError, and StartService launches the stub server whose log file the
 * first test reads back. Harness closes each modal window and records its text, which the tests
 * compare against.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.UI;
using Xunit;

/// <summary>Unhandled errors in the window code, handed to the handler Program.Main registers for them.</summary>
public class ErrorReportingTests
{
    /// <summary>
    /// Shared by StartService, which passes it to the stub server as BUG_REPORT_LOG, and by the
    /// first test, which deletes it beforehand and reads the sent report from it.
    /// </summary>
    static string log = Path.Combine(Path.GetTempPath(), "bug_reports.log");

    /// <summary>
    /// Resets preferences with the given component files in the none group, so the started window
    /// hosts them in NoneContainer.
    /// </summary>
    static MainForm StartWithReporting(params string[] components)
    {
        Harness.Reset(components);
        return Harness.Start();
    }

    /// <summary>Runs a user's action; an error it leaves unhandled goes where the message loop sends it.</summary>
    static void FromMessageLoop(Control control, Action action)
    {
        try
        {
            action();
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            // An error raised through reflection, as by Harness.Raise's Invoke, arrives wrapped in
            // TargetInvocationException; unwrapping it hands the handler the component's own
            // exception, as the message loop would see it.
            Program.ReportError(control, new ThreadExceptionEventArgs(e.InnerException));
        }
        catch (Exception e)
        {
            // Any other exception goes to the handler as it is.
            Program.ReportError(control, new ThreadExceptionEventArgs(e));
        }
    }

    /// <summary>
    /// Starts the stub server on the given port with the shared log, and makes it the default proxy
    /// so web requests using that proxy reach it.
    /// </summary>
    static Process StartService(int port)
    {
        // The five parent steps climb from the test output folder to the folder that holds stubs/.
        string server = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "stub_server.py"));
        ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + server + "\" " + port) { UseShellExecute = false };
        start.EnvironmentVariables["BUG_REPORT_LOG"] = log;
        Process service = Process.Start(start);
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
        // Gives the server time to start listening before any request is made.
        Thread.Sleep(700);
        return service;
    }

    [Fact]
    public void AnErrorInTheProgramsOwnCodeIsSentWithTheVersion()
    {
        File.Delete(log);
        // Next(30001, 40000) gives 30001 to 39999, apart from the 20000 to 29999 range
        // GlobalWeatherTests picks from.
        Process service = StartService(new Random().Next(30001, 40000));
        try
        {
            MainForm main = StartWithReporting(Harness.NoteManager);
            Control notes = Harness.Hosted(main.NoneContainer).Single();
            // Overwriting the preferences file after start with text that is not valid preferences
            // makes the next read throw; the report is expected to name InvalidOperationException
            // from PrefsSerializer.Deserialize.
            File.WriteAllText(PrefsSerializer.PrefsFile, "not the preferences");
            // An empty handler leaves the sending window open, so Harness does not close it and
            // the wait below only passes once it closes by itself.
            Harness.OnDialog = form => { };
            FromMessageLoop(main, () => Harness.ClickMenu(notes, "Remove this Component"));
            // Passes once the log exists and no SubmissionForm is open, within the roughly six
            // seconds WaitFor polls.
            Assert.True(Harness.WaitFor(() => File.Exists(log) && !Application.OpenForms.OfType<SubmissionForm>().Any()));
            // The sending window is the only modal one recorded; its text is its title and its
            // controls' texts joined by " | ", the last of them empty.
            Assert.Equal("Sending Error Data: " + "Codename: Dashboard is sending information about the error you experienced to MELLANO Software. This may take a moment. Please wait. | ", Harness.Dialogs.Single());
            string report = File.ReadAllText(log);
            Assert.Contains("version 1.0.0.0", report);
            Assert.Contains("System.InvalidOperationException", report);
            Assert.Contains("QuaviLor.Dashboard.PrefsSerializer.Deserialize", report);
            main.Close();
        }
        finally
        {
            // Killed in finally so a failed assertion does not leave the server running on its
            // port.
            service.Kill();
        }
    }

    [Fact]
    public void WithTheServiceDownTheWindowStillCloses()
    {
        // No stub server is started in this test, so requests through this proxy get no answer and
        // the report cannot be sent.
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 9);
        MainForm main = StartWithReporting(Harness.NoteManager);
        Control notes = Harness.Hosted(main.NoneContainer).Single();
        File.WriteAllText(PrefsSerializer.PrefsFile, "not the preferences");
        Harness.OnDialog = form => { };
        FromMessageLoop(main, () => Harness.ClickMenu(notes, "Remove this Component"));
        // Only the sending window is expected, and it must close even though sending failed.
        Assert.True(Harness.WaitFor(() => Harness.Dialogs.Count == 1 && !Application.OpenForms.OfType<SubmissionForm>().Any()));
        main.Close();
    }

    [Fact]
    public void AnErrorInAComponentsCodeOpensTheComponentErrorWindow()
    {
        Harness.Reset("QuaviLor.Dashboard.NewsAggregator.dll");
        // The .extra file beside the DLL supplies the support e-mail and website that the
        // component error window lists.
        File.WriteAllText(Path.Combine(Harness.Components, "QuaviLor.Dashboard.NewsAggregator.dll.extra"),
            "<ExtraPimsXml><SupportEmail>news@example.org</SupportEmail><SupportURL>http://news.example.org/</SupportURL></ExtraPimsXml>");
        string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dashboard", "ComponentPrefs", "NewsAggregator.xml");
        // A one-feed preferences file, read from a local fixture, gives the tile headlines to
        // click.
        File.WriteAllText(prefs, "<NewsAggregatorPrefs><NewsFeed name=\"RSS feed\" type=\"rss\">file://" + Harness.Fixture("news.rss") + "</NewsFeed></NewsAggregatorPrefs>");
        MainForm main = Harness.Start();
        LinkLabel first = Harness.Hosted(main.NoneContainer).Single().Controls.OfType<LinkLabel>().OrderBy(l => l.Top).First();
        // Clicking the topmost headline runs the component's NewsLinkClicked; since OnDialog was
        // cleared by Reset, Harness records and closes the window that follows.
        FromMessageLoop(main, () => Harness.Raise(first, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(first.Links[0])));
        Assert.True(Harness.WaitFor(() => Harness.Dialogs.Count == 1));
        // The text starts with the window title and names the DLL, the failing method and both
        // support details.
        Assert.StartsWith("Component Error: The component QuaviLor.Dashboard.NewsAggregator.dll caused an error", Harness.Dialogs[0]);
        Assert.Contains("NewsLinkClicked", Harness.Dialogs[0]);
        Assert.Contains("Support e-mail: news@example.org\nWebsite: http://news.example.org/", Harness.Dialogs[0]);
        main.Close();
    }
}
