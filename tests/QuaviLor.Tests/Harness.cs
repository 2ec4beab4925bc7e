/*
 * Drives the dashboard's forms in-process for the tests. Reset prepares preference folders, the
 * theme and the component list before each test; Start shows MainForm and pumps its messages;
 * WaitFor polls a condition while pumping. A WinForms timer created on the first Reset checks open
 * forms every 100 ms, records each new modal window's text in Dialogs and either closes it or
 * hands it to OnDialog; since a modal window runs its own message loop, this is how tests get past
 * one. Reflection reaches non-public members such as the component menu and event raisers, and
 * BuildComponent compiles test components from source into Downloaded Components.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.CSharp;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the dashboard's own classes beside a copy of its folder (the test output holds Images,
/// Downloaded Components and libuser32.so), with fresh preferences for each test.
/// </summary>
static class Harness
{
    /// <summary>
    /// Where the dashboard looks for component DLLs, under the test output folder.
    /// </summary>
    public static string Components { get { return Path.Combine(Application.StartupPath, "Downloaded Components"); } }
    public static string NoteManager = "QuaviLor.Dashboard.NoteManager.dll";

    /// <summary>Text of each modal window closed by the dialog closer, in order.</summary>
    public static List<string> Dialogs = new List<string>();
    /// <summary>What to do with the next modal window; by default it is closed.</summary>
    public static Action<Form> OnDialog;
    /// <summary>
    /// Created once and left running for every later test; Reset only clears Dialogs and OnDialog.
    /// </summary>
    static Timer dialogCloser;
    /// <summary>
    /// HashSet.Add returning false keeps a still-open window from being recorded or handled twice.
    /// </summary>
    static HashSet<Form> seen = new HashSet<Form>();

    public static void Reset(params string[] noneGroup)
    {
        // Creates ComponentPrefs under each of the three folders that the components in these
        // tests keep preferences in.
        foreach (Environment.SpecialFolder folder in new[] { Environment.SpecialFolder.ApplicationData, Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolder.MyDocuments })
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(folder), "Dashboard", "ComponentPrefs"));
        // Deleting the main preferences first means EditPrefs below reads no earlier test's
        // settings.
        File.Delete(PrefsSerializer.PrefsFile);
        File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Dashboard", "ComponentPrefs", "NoteManager.xml"));
        // The V12 theme file must exist before a window starts; only when it is missing is the
        // dashboard's own theme handler called.
        if (!File.Exists(Path.Combine(Application.StartupPath, "Themes", "V12", "theme.xml")))
            ThemeExceptionHandler.HandleThemeException();
        EditPrefs(p => { foreach (string dll in noneGroup) p.igNonePin.AddFeature(new InstalledFeature(dll, false, 100, "")); });
        Dialogs.Clear();
        // With OnDialog null, the next modal window is simply closed unless the test sets a
        // handler.
        OnDialog = null;
        if (dialogCloser == null)
        {
            dialogCloser = new Timer();
            dialogCloser.Interval = 100;
            dialogCloser.Tick += delegate { CloseDialogs(); };
            dialogCloser.Start();
        }
    }

    static void CloseDialogs()
    {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
        {
            // Skips non-modal and hidden forms, and any already seen.
            if (!form.Modal || !form.Visible || !seen.Add(form)) continue;
            // A window with a msgbox_text field gives that text; any other gives the texts of all
            // its controls joined by " | ".
            FieldInfo messageText = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            Dialogs.Add(form.Text + ": " + (messageText != null ? messageText.GetValue(form) : string.Join(" | ", AllText(form))));
            // The handler is taken and cleared so it serves one window only; windows after it are
            // closed unless a new handler is set.
            Action<Form> handler = OnDialog;
            OnDialog = null;
            // Run outside the timer's tick, so that the timer can close a window the handler opens.
            form.BeginInvoke((Action)delegate
            {
                if (handler != null) handler(form);
                else form.Close();
            });
        }
    }

    /// <summary>
    /// Depth-first: each child's text comes before its own children's texts.
    /// </summary>
    public static IEnumerable<string> AllText(Control control)
    {
        foreach (Control child in control.Controls)
        {
            yield return child.Text;
            foreach (string text in AllText(child)) yield return text;
        }
    }

    /// <summary>
    /// Reads the preferences file into a new PrefsClass.
    /// </summary>
    public static PrefsClass Prefs()
    {
        PrefsClass prefs = new PrefsClass();
        PrefsSerializer.Deserialize(ref prefs);
        return prefs;
    }

    /// <summary>
    /// Read, change, write back: the change reaches the file the next Start reads.
    /// </summary>
    public static void EditPrefs(Action<PrefsClass> edit)
    {
        PrefsClass prefs = Prefs();
        edit(prefs);
        PrefsSerializer.Serialize(ref prefs);
    }

    public static string[] Names(InstalledGroup group)
    {
        // A group with no feature array gives an empty array, not null.
        return group.ifFeature == null ? new string[0] : group.ifFeature.Select(f => f.DLLName).ToArray();
    }

    /// <summary>Starts the main window as Program.Main does, with the files to install.</summary>
    public static MainForm Start(params string[] installFiles)
    {
        MainForm main = new MainForm(new SplashScreen(), installFiles);
        main.Show();
        // 300 ms of pumping lets the window load its components before the test looks at them.
        Pump(300);
        return main;
    }

    public static void Pump(int milliseconds)
    {
        // Handles pending messages every 10 ms until the time is up, so timers such as the dialog
        // closer fire meanwhile.
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
    }

    public static bool WaitFor(Func<bool> condition)
    {
        // Checks up to 300 times with 20 ms of pumping between, about six seconds, then returns
        // the condition's final value for the caller to assert on.
        for (int i = 0; i < 300 && !condition(); i++)
            Pump(20);
        return condition();
    }

    public static List<Control> Hosted(ComponentContainer container)
    {
        // Ordered by Top, so index 0 is the topmost hosted component.
        return container.Controls.Cast<Control>().OrderBy(c => c.Top).ToList();
    }

    /// <summary>Raises a control's event as the user's action would (OnClick, OnKeyDown, ...).</summary>
    public static void Raise(Control control, string method, EventArgs e)
    {
        // An error thrown by the invoked method comes back wrapped in TargetInvocationException,
        // which ErrorReportingTests unwraps.
        control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
    }

    /// <summary>Writes a theme of one's own, a copy of V12, and gives its folder.</summary>
    public static string CopyTheme(string name)
    {
        // Overwrites files of the same names left by an earlier copy.
        string folder = Path.Combine(Application.StartupPath, "Themes", name);
        Directory.CreateDirectory(folder);
        foreach (string file in Directory.GetFiles(Path.Combine(Application.StartupPath, "Themes", "V12")))
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        return folder;
    }

    public static string Fixture(string name) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fixtures", name); }

    /// <summary>Runs a menu item of a component's context menu, as the user's click does.</summary>
    public static void ClickMenu(Control component, params string[] path)
    {
        // Each text picks one item a level deeper, e.g. ("Preferences") the top-level item; Single
        // fails if a text is missing or repeated.
        Menu menu = ComponentMenu(component);
        foreach (string text in path)
            menu = menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == text);
        ((MenuItem)menu).PerformClick();
    }

    public static string[] MenuTexts(Control component)
    {
        return ComponentMenu(component).MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray();
    }

    static Menu ComponentMenu(Control component)
    {
        // Read from ComponentControl's field, so it works for any component type derived from it.
        return (Menu)typeof(QuaviLor.Dashboard.Components.ComponentControl).GetField("thisComponentMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(component);
    }

    /// <summary>
    /// Maps a component name to its DLL file name for components compiled in this run.
    /// </summary>
    static Dictionary<string, string> built = new Dictionary<string, string>();

    /// <summary>Compiles a test component into Downloaded Components (once) and gives its file name.</summary>
    public static string BuildComponent(string name, string source)
    {
        // Reuses a build only while its DLL is still on disk.
        if (built.ContainsKey(name) && File.Exists(Path.Combine(Components, name + ".dll")))
            return built[name];
        // References the framework assemblies and the one holding PrefsClass, so test sources can
        // use the dashboard's component types.
        CompilerParameters options = new CompilerParameters(new[] { "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll", typeof(PrefsClass).Assembly.Location });
        options.OutputAssembly = Path.Combine(Components, name + ".dll");
        CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options,
            "using System; using System.Windows.Forms; using QuaviLor.Dashboard.Components; using QuaviLor.Dashboard.Components.Attributes;\n" + source);
        // All compiler errors are joined into one exception message.
        if (results.Errors.HasErrors)
            throw new Exception(string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ToString())));
        return built[name] = name + ".dll";
    }
}
