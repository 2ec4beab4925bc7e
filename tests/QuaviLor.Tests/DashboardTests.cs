/*
 * Exercises the dashboard window as a whole: start-up with a splash screen, the bundled theme and
 * its fallback, installing a component file, the title button's minimise and restore, and closing.
 * Each test sets up components and saved preferences through Harness before starting the window.
 * It then checks live controls, files on disk and the preferences reread with Harness.Prefs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.UI;
using Xunit;

public class DashboardTests
{
    [Fact]
    public void StartShowsTheListedComponentsInTheirGroupsAndState()
    {
        Harness.Reset(Harness.NoteManager);
        Harness.EditPrefs(p => p.igNonePin.ifFeature[0].Minimized = true);
        // The test creates and shows the splash itself, since the form's constructor takes it;
        // Pump lets queued window messages run.
        SplashScreen splash = new SplashScreen();
        splash.Show();
        MainForm main = new MainForm(splash, new string[0]);
        main.Show();
        Harness.Pump(300);
        // alIcons is private, so it is read by reflection. One listed component is expected to
        // leave one icon, and the splash should be disposed once start-up ends.
        Assert.Single((System.Collections.ArrayList)typeof(SplashScreen).GetField("alIcons", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(splash));
        Assert.True(splash.IsDisposed);
        Control notes = Harness.Hosted(main.NoneContainer).Single();
        Assert.Equal("QuaviLor.Dashboard.NoteManager.NoteManagerControl", notes.GetType().FullName);
        // The entry was marked minimised, so the component starts at the 19-pixel height of a
        // minimised component.
        Assert.Equal(19, notes.Height);
        Assert.Equal("Note Manager", ((IComponentInterface)notes).ComponentTitle);
        // The window is 156 pixels wide and placed against the right edge of the primary screen's
        // working area.
        Assert.Equal(new[] { 156, Screen.PrimaryScreen.WorkingArea.Right - 156 }, new[] { main.Width, main.Left });
        Assert.Empty(Harness.Hosted(main.TopContainer));
        main.Close();
    }

    [Fact]
    public void FirstRunWritesTheBundledThemeAndABadThemeFallsBackToIt()
    {
        Harness.Reset();
        // Without the Themes folder V12 cannot load. HandleThemeException writes the bundled theme
        // back, after which it loads with its 13 by 13 button image and Verdana font.
        Directory.Delete(Path.Combine(Application.StartupPath, "Themes"), true);
        Assert.Throws<QuaviLor.Dashboard.Themer.CannotLoadThemeException>(() => new QuaviLor.Dashboard.Themer.ThemeClass("V12", true));
        ThemeExceptionHandler.HandleThemeException();
        QuaviLor.Dashboard.Themer.ThemeClass theme = new QuaviLor.Dashboard.Themer.ThemeClass("V12", true);
        Assert.Equal(new[] { 13, 13 }, new[] { theme.V2ComponentMaximizeButtonDown.Width, theme.V2ComponentMaximizeButtonDown.Height });
        Assert.Equal("Verdana", theme.V2FontName);

        // A theme name that cannot be loaded at start-up shows the theme error and saves V12
        // instead; the container still gets its title-bar images.
        Harness.EditPrefs(p => p.pnPrefs.strCurrentTheme = "Missing");
        MainForm main = Harness.Start();
        Assert.Contains("Theme Error: An error occurred loading the Dashboard theme. The default theme will be applied.", Harness.Dialogs);
        Assert.Equal("V12", Harness.Prefs().pnPrefs.strCurrentTheme);
        Assert.NotNull(main.NoneContainer.CurrentTheme.V2ComponentTitleBar);
        main.Close();

        // A theme of one's own: the room below the components shows its background.
        Bitmap background = new Bitmap(156, 3);
        using (Graphics graphics = Graphics.FromImage(background))
            graphics.Clear(Color.Red);
        background.Save(Path.Combine(Harness.CopyTheme("Red"), "Background.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
        Harness.EditPrefs(p => p.pnPrefs.strCurrentTheme = "Red");
        main = Harness.Start();
        Control room = main.NoneContainer.Parent;
        Bitmap shot = new Bitmap(room.Width, room.Height);
        room.DrawToBitmap(shot, new Rectangle(0, 0, room.Width, room.Height));
        // Samples a point 10 pixels above the room's bottom edge, in its empty part, and expects
        // the theme's red background there.
        Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(10, room.Height - 10).ToArgb());
        main.Close();
    }

    [Fact]
    public void InstallingAComponentFileAddsLoadsAndKeepsIt()
    {
        Harness.Reset();
        string built = Path.Combine(Harness.Components, Harness.BuildComponent("InstalledProbe",
            "public class InstalledProbe : ComponentControl { public static int Installs; public override void ComponentInstalled() { Installs++; } }"));
        string outside = Path.Combine(Path.GetTempPath(), "InstalledProbe.dll");
        // The built file is moved out to the temp folder, so CopyToComponents has to copy it back
        // in.
        File.Copy(built, outside, true);
        File.Delete(built);

        string installed = QuaviLor.Dashboard.Program.CopyToComponents(outside);
        Assert.True(File.Exists(built));
        // Starting with the returned path adds the component, calls ComponentInstalled once and
        // saves its entry.
        MainForm main = Harness.Start(installed);
        Control probe = Harness.Hosted(main.NoneContainer).Single();
        Assert.Equal(1, probe.GetType().GetField("Installs").GetValue(null));
        Assert.Equal(new[] { "InstalledProbe.dll" }, Harness.Names(Harness.Prefs().igNonePin));
        main.Close();

        // A start without arguments loads the component from the saved list. Reading the counter
        // through the first run's type shows ComponentInstalled is not called again.
        main = Harness.Start();
        Assert.Equal("InstalledProbe", Harness.Hosted(main.NoneContainer).Single().GetType().Name);
        Assert.Equal(1, probe.GetType().GetField("Installs").GetValue(null));
        main.Close();
    }

    [Fact]
    public void TitleButtonMinimisesAndMaximisesAndTheStateIsSaved()
    {
        Harness.Reset(Harness.NoteManager);
        MainForm main = Harness.Start();
        Control notes = Harness.Hosted(main.NoneContainer).Single();
        // The title button sits two levels below the component among its child controls.
        QuaviLor.Dashboard.Components.Controls.ComponentButton button = notes.Controls.Cast<Control>()
            .SelectMany(c => c.Controls.Cast<Control>()).OfType<QuaviLor.Dashboard.Components.Controls.ComponentButton>().Single();
        int height = notes.Height;
        button.InvokeClick();
        // WaitFor polls because the height changes over time. The first click shrinks the
        // component to 19 pixels and saves Minimized; the second restores the earlier height and
        // clears the flag.
        Assert.True(Harness.WaitFor(() => notes.Height == 19 && Harness.Prefs().igNonePin.ifFeature[0].Minimized));
        button.InvokeClick();
        Assert.True(Harness.WaitFor(() => notes.Height == height && !Harness.Prefs().igNonePin.ifFeature[0].Minimized));
        main.Close();

        // A resize cancelled by one to the current height leaves the button working, and the
        // animation runs on the window's thread.
        Harness.Reset(Harness.BuildComponent("ResizeProbe", "[InitialHeight(100)] public class ResizeProbe : ComponentControl { public int TickThread;\n" +
            "public void ResizeTo(int height) { ResizeComponentTo(height); }\n" +
            "public override void ComponentMinimized() { TickThread = System.Threading.Thread.CurrentThread.ManagedThreadId; base.ComponentMinimized(); } }"));
        main = Harness.Start();
        Control probe = Harness.Hosted(main.NoneContainer).Single();
        probe.GetType().GetMethod("ResizeTo").Invoke(probe, new object[] { 150 });
        // The second resize, back to the current height, interrupts the first.
        probe.GetType().GetMethod("ResizeTo").Invoke(probe, new object[] { 100 });
        probe.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<QuaviLor.Dashboard.Components.Controls.ComponentButton>().Single().InvokeClick();
        Assert.True(Harness.WaitFor(() => probe.Height == 19));
        // ComponentMinimized runs on the thread that created the window, here the test's own
        // thread.
        Assert.Equal(System.Threading.Thread.CurrentThread.ManagedThreadId, probe.GetType().GetField("TickThread").GetValue(probe));
        main.Close();
    }

    [Fact]
    public void ClosingTheWindowRunsEveryComponentsClosingComponent()
    {
        string marker = Path.Combine(Path.GetTempPath(), "closed.txt");
        // Deleting first keeps text from an earlier run out of the count.
        File.Delete(marker);
        Harness.Reset(Harness.BuildComponent("ClosingProbe",
            "public class ClosingProbe : ComponentControl { public override void ClosingComponent() { System.IO.File.AppendAllText(@\"" + marker + "\", \"closed\"); } }"));
        // Adding the same entry to igTopPin lists the component twice. Two instances are therefore
        // created, and each writes the marker once when the window closes.
        Harness.EditPrefs(p => p.igTopPin.AddFeature(p.igNonePin.ifFeature[0]));
        Harness.Start().Close();
        Assert.Equal("closedclosed", File.ReadAllText(marker));
    }
}
