/*
 * Drives the dashboard's component containers through Harness. Each test lists component files
 * with Harness.Reset and starts a MainForm. It then acts on the hosted controls, either by raising
 * their protected handlers or by clicking their context-menu items. Afterwards it checks their
 * order and positions and the preferences reread with Harness.Prefs. Probe compiles a small
 * component at run time, so its counters and methods are reached by reflection through Count and
 * Invoke. Several tests close the window and start it again to check that the saved preferences
 * rebuild the same layout.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.UI;
using Xunit;

public class ContainerTests
{
    /// <summary>A test component that counts its preference, suspend and resume calls.</summary>
    static string Probe(string name, int height)
    {
        // The generated class uses the same name for its title and its type, so Order can compare
        // type names with the names passed in. The suspend and resume overrides count first and
        // then call the base methods, so the default handling still runs. The return value goes to
        // Harness.Reset and is compared with entries such as "ProbeA.dll", so it serves as the
        // component's file name.
        return Harness.BuildComponent(name, "[ComponentTitle(\"" + name + "\"), CanSuspend, HasPrefs, InitialHeight(" + height + ")]\n" +
            "public class " + name + " : ComponentControl { public int Prefs, Suspends, Resumes;\n" +
            "public override void ShowPreferences() { Prefs++; }\n" +
            "public override void SuspendComponent() { Suspends++; base.SuspendComponent(); }\n" +
            "public override void ResumeComponent() { Resumes++; base.ResumeComponent(); } }");
    }

    /// <summary>
    /// Reads a public int field by name through reflection, since the probe type exists only after
    /// compilation; an unknown name makes GetField return null, and GetValue then throws.
    /// </summary>
    static int Count(Control probe, string field) { return (int)probe.GetType().GetField(field).GetValue(probe); }

    /// <summary>
    /// Lists the hosted controls' type names in the order Harness.Hosted gives them, which the
    /// tests treat as top-to-bottom order.
    /// </summary>
    static string[] Order(ComponentContainer container) { return Harness.Hosted(container).Select(c => c.GetType().Name).ToArray(); }

    [Fact]
    public void DraggingATitleOntoAnotherMovesItThereAndSavesTheOrder()
    {
        Harness.Reset(Probe("ProbeA", 60), Probe("ProbeB", 60), Probe("ProbeC", 60));
        MainForm main = Harness.Start();
        Control[] hosted = Harness.Hosted(main.NoneContainer).ToArray();
        // The drop item carries the dragged component's Tag and the group it comes from. Dropping
        // ProbeC on ProbeA is expected to put ProbeC in ProbeA's place and push the others down.
        DataObject drag = new DataObject(new ComponentDropItem(((IComponentInterface)hosted[2]).Tag, "None"));
        Harness.Raise(hosted[0], "OnDragDrop", new DragEventArgs(drag, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
        Assert.Equal(new[] { "ProbeC", "ProbeA", "ProbeB" }, Order(main.NoneContainer));
        // Three 60-pixel components restacked from the top have tops of 0, 60 and 120.
        Assert.Equal(new[] { 0, 60, 120 }, Harness.Hosted(main.NoneContainer).Select(c => c.Top));
        // The saved list follows the new order, so a restart would restore it.
        Assert.Equal(new[] { "ProbeC.dll", "ProbeA.dll", "ProbeB.dll" }, Harness.Names(Harness.Prefs().igNonePin));

        // hosted still holds the snapshot from before the move, so hosted[1] is ProbeB. Its drop
        // item names the Top group while it sits in the unpinned group, and the order is expected
        // to stay unchanged.
        DataObject fromTop = new DataObject(new ComponentDropItem(((IComponentInterface)hosted[1]).Tag, "Top"));
        Harness.Raise(hosted[0], "OnDragDrop", new DragEventArgs(fromTop, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
        Assert.Equal(new[] { "ProbeC", "ProbeA", "ProbeB" }, Order(main.NoneContainer));
        main.Close();
    }

    [Fact]
    public void PinningAndUnpinningMoveTheComponentAndItsSavedEntry()
    {
        Harness.Reset(Probe("ProbeA", 60), Probe("ProbeB", 60));
        MainForm main = Harness.Start();
        // Marks the first saved entry minimised, so the last check of this block can see the flag
        // travel with the entry into igTopPin.
        Harness.EditPrefs(p => p.igNonePin.ifFeature[0].Minimized = true);
        Control probe = Harness.Hosted(main.NoneContainer)[0];
        Harness.ClickMenu(probe, "Pin Component", "Top");
        Assert.Equal(new[] { "ProbeA" }, Order(main.TopContainer));
        Assert.Equal(new[] { "ProbeB" }, Order(main.NoneContainer));
        // ProbeA is 60 pixels tall, so once it fills the top container, the unpinned group's room
        // starts 60 pixels down.
        Assert.Equal(60, main.NoneContainer.Parent.Top);
        // A pinned component's menu offers unpinning instead.
        Assert.Contains("Unpin Component", Harness.MenuTexts(probe));
        Assert.True(Harness.Prefs().igTopPin.ifFeature.Single().Minimized);

        // Index 0 is now ProbeB, the only component left unpinned.
        Harness.ClickMenu(Harness.Hosted(main.NoneContainer)[0], "Pin Component", "Bottom");
        Assert.Equal(new[] { "ProbeB" }, Order(main.BottomContainer));
        // The bottom container sits against the bottom of the client area, so its top is the
        // client height minus ProbeB's 60 pixels.
        Assert.Equal(main.ClientSize.Height - 60, main.BottomContainer.Top);
        main.Close();

        // A fresh start reads the pins back from the saved preferences.
        main = Harness.Start();
        Assert.Equal(new[] { "ProbeA" }, Order(main.TopContainer));
        Assert.Equal(new[] { "ProbeB" }, Order(main.BottomContainer));
        // Unpinning has no submenu, so only one menu text is given; the entry returns to igNonePin
        // and leaves igBottomPin empty.
        Harness.ClickMenu(Harness.Hosted(main.BottomContainer)[0], "Unpin Component");
        Assert.Equal(new[] { "ProbeB" }, Order(main.NoneContainer));
        Assert.Equal(new[] { "ProbeB.dll" }, Harness.Names(Harness.Prefs().igNonePin));
        Assert.Empty(Harness.Names(Harness.Prefs().igBottomPin));
        main.Close();
    }

    [Fact]
    public void RemovingAComponentTakesItOutOfThePreferences()
    {
        // GoneComponent.dll is never built, so it is listed but not hosted, and index 1 of the
        // hosted controls is ProbeB.
        Harness.Reset("GoneComponent.dll", Probe("ProbeA", 60), Probe("ProbeB", 60));
        MainForm main = Harness.Start();
        Harness.ClickMenu(Harness.Hosted(main.NoneContainer)[1], "Remove this Component");
        Assert.Equal(new[] { "ProbeA" }, Order(main.NoneContainer));
        main.Close();
        main = Harness.Start();
        Assert.Equal(new[] { "ProbeA" }, Order(main.NoneContainer));
        // After the restart only the removed component's entry is gone; the entry for the file
        // that could not load is kept.
        Assert.Equal(new[] { "GoneComponent.dll", "ProbeA.dll" }, Harness.Names(Harness.Prefs().igNonePin));
        main.Close();
    }

    [Fact]
    public void SuspendToggleAndPreferencesFromTheMenu()
    {
        Harness.Reset(Probe("ProbeA", 60));
        MainForm main = Harness.Start();
        Control probe = Harness.Hosted(main.NoneContainer).Single();
        // A component marked CanSuspend and HasPrefs gets this menu in this order, with a
        // separator after Preferences.
        Assert.Equal(new[] { "Preferences", "-", "Pin Component", "Suspend this Component", "Remove this Component" }, Harness.MenuTexts(probe));
        // The suspend item swaps its text to Resume and back, so each click toggles the state.
        Harness.ClickMenu(probe, "Suspend this Component");
        Assert.Contains("Resume this Component", Harness.MenuTexts(probe));
        Harness.ClickMenu(probe, "Resume this Component");
        Assert.Contains("Suspend this Component", Harness.MenuTexts(probe));
        Harness.ClickMenu(probe, "Preferences");
        // One suspend click, one resume click and one preferences click give exactly one call of
        // each override.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Count(probe, "Suspends"), Count(probe, "Resumes"), Count(probe, "Prefs") });
        main.Close();
    }

    [Fact]
    public void LoadFailuresAreReportedOnceAndBrokenComponentsDropped()
    {
        string throwing = Harness.BuildComponent("ThrowingComponent", File.ReadAllText(Harness.Fixture("ThrowingComponent.cs")));
        // Overwriting lets the test run again on a components folder left from an earlier run.
        foreach (string fixture in new[] { "NotAnAssembly.dll", "MissingBinary.dul", "ThrowingComponent.dll.extra" })
            File.Copy(Harness.Fixture(fixture), Path.Combine(Harness.Components, fixture), true);
        // The list mixes a file that does not exist, a package whose binary is missing, a file
        // that is not an assembly, a component whose creation throws, and the note manager. Only
        // the note manager is expected to load.
        Harness.Reset("GoneComponent.dll", "MissingBinary.dul", "NotAnAssembly.dll", throwing, Harness.NoteManager);
        MainForm main = Harness.Start();
        // Two dialogs are expected. The first reports the exception thrown while creating the
        // component, with its message and the support details. The second lists, in list order,
        // each file that failed to load with its reason.
        Assert.Equal(2, Harness.Dialogs.Count);
        Assert.Contains("ThrowingComponent.dll caused an error", Harness.Dialogs[0]);
        Assert.Contains("The test component cannot be created.", Harness.Dialogs[0]);
        Assert.Contains("Support e-mail: support@example.org\nWebsite: http://www.example.org/support", Harness.Dialogs[0]);
        // The Replace lets the check pass whichever capitalisation the reason text uses.
        Assert.EndsWith("The following components could not be loaded:\n\nGoneComponent.dll: File Was Not Found\nMissingBinary.dul: File Was Not Found\nNotAnAssembly.dll: Invalid Image", Harness.Dialogs[1].Replace("File was not found", "File Was Not Found"));
        Assert.Equal(new[] { "NoteManagerControl" }, Order(main.NoneContainer));
        // The saved list keeps the missing file and the non-assembly, but drops the package
        // without a binary and the throwing component.
        Assert.Equal(new[] { "GoneComponent.dll", "NotAnAssembly.dll", Harness.NoteManager }, Harness.Names(Harness.Prefs().igNonePin));
        main.Close();
    }

    [Fact]
    public void APackageNamesItsBinaryAndAnInstalledPackageLoadsIt()
    {
        Harness.Reset();
        // A package whose named binary is absent yields an empty string rather than a path.
        Assert.Equal("", new DulComponents().GetComponentBinary(Harness.Fixture("MissingBinary.dul")));
        // Writes a package whose Binary element holds ProbeA's file name; resolving it is expected
        // to give that file's full path in the components folder.
        File.WriteAllText(Path.Combine(Harness.Components, "Probe.dul"), "<DulComponent><Binary>" + Probe("ProbeA", 60) + "</Binary></DulComponent>");
        Assert.Equal(Path.Combine(Harness.Components, "ProbeA.dll"), new DulComponents().GetComponentBinary(Path.Combine(Harness.Components, "Probe.dul")));
        // Starting with the package path installs it, and the preferences record the package's
        // name, not the binary it names.
        MainForm main = Harness.Start(Path.Combine(Harness.Components, "Probe.dul"));
        Assert.Equal(new[] { "ProbeA" }, Order(main.NoneContainer));
        Assert.Equal(new[] { "Probe.dul" }, Harness.Names(Harness.Prefs().igNonePin));
        main.Close();
    }

    [Fact]
    public void TheMouseWheelScrollsTheUnpinnedGroupWhenItIsTallerThanItsRoom()
    {
        // Two 700-pixel components make the unpinned group 1400 pixels tall, more than its room.
        Harness.Reset(Probe("TallA", 700), Probe("TallB", 700));
        MainForm main = Harness.Start();
        Control first = Harness.Hosted(main.NoneContainer)[0];
        // A delta of -12000 scrolls far past the end. The top is expected to stop where the
        // group's bottom meets the room's bottom, which is the room height minus 1400.
        Harness.Raise(first, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120 * 100));
        Assert.Equal(main.NoneContainer.Parent.Height - 1400, main.NoneContainer.Top);
        // One notch up, a delta of 120, moves the group down by 30 pixels.
        Harness.Raise(first, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120));
        Assert.Equal(main.NoneContainer.Parent.Height - 1400 + 30, main.NoneContainer.Top);
        main.Close();

        // A single 60-pixel component fits its room, so scrolling leaves the top at 0.
        Harness.Reset(Probe("ProbeA", 60));
        main = Harness.Start();
        Harness.Raise(Harness.Hosted(main.NoneContainer)[0], "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
        Assert.Equal(0, main.NoneContainer.Top);
        main.Close();
    }

    [Fact]
    public void ContainerCallsWithoutAMenu()
    {
        // The generated control uses the namespace and class name the messages are sent from, and
        // its Send wraps the protected FindComponent and SendMessage so the test can call them.
        string clipboard = Harness.BuildComponent("ClipboardFixture",
            "namespace QuaviLor.Dashboard.Components.Clipboard { public class ClipboardControl : ComponentControl {\n" +
            "public ComponentMessageResult Send(string className, object payload) { return SendMessage(FindComponent(className), new ComponentMessage { Payload = payload }); } } }");
        // Installed by argument, so the components are re-tagged and their tags are not list indexes.
        Harness.Reset(Probe("ProbeA", 60));
        MainForm main = Harness.Start(Path.Combine(Harness.Components, Harness.NoteManager), Path.Combine(Harness.Components, clipboard));
        ComponentContainer none = main.NoneContainer;
        // Hosted order is ProbeA from the saved list, then the note manager and the clipboard
        // fixture in argument order, so index 2 is the sender.
        Control sender = Harness.Hosted(none)[2];
        // Send is called by reflection because the fixture type exists only after compilation.
        Func<string, object, ComponentMessageResult> send = (target, payload) =>
            (ComponentMessageResult)sender.GetType().GetMethod("Send").Invoke(sender, new[] { target, payload });

        // Text sent to the note manager is processed, and a number is refused as an unknown
        // format. A probe that handles no messages answers Unsupported, and a class name with no
        // component gives ReceivingComponentInvalid.
        Assert.Equal(ComponentMessageResult.Processed, send("QuaviLor.Dashboard.NoteManager.NoteManagerControl", "Clipped text"));
        Assert.Equal(ComponentMessageResult.UnknownFormat, send("QuaviLor.Dashboard.NoteManager.NoteManagerControl", 42));
        Assert.Equal(ComponentMessageResult.Unsupported, send("ProbeA", "text"));
        Assert.Equal(ComponentMessageResult.ReceivingComponentInvalid, send("No.Such.Component", "text"));
        // The processed text ends up as a Note element in the note manager's preferences file
        // under My Documents.
        Assert.Contains("<Note>Clipped text</Note>", File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Dashboard", "ComponentPrefs", "NoteManager.xml")));

        string themeXml = Path.Combine(Harness.CopyTheme("Plain"), "theme.xml");
        // Changes the font in a copy of the Plain theme, so the check can tell that ChangeTheme
        // reloaded the theme for the hosted components.
        File.WriteAllText(themeXml, File.ReadAllText(themeXml).Replace(">Verdana</ThemeFont>", ">DejaVu Serif</ThemeFont>"));
        none.ChangeTheme("Plain");
        Assert.Equal("DejaVu Serif", ((IComponentInterface)sender).ComponentFont.Name);
        Assert.Equal("Plain", Harness.Prefs().pnPrefs.strCurrentTheme);
        // A theme that cannot be loaded shows the theme error and saves V12 as the current theme.
        none.ChangeTheme("Missing");
        Assert.Contains("Theme Error: An error occurred loading the Dashboard theme. The default theme will be applied.", Harness.Dialogs);
        Assert.Equal("V12", Harness.Prefs().pnPrefs.strCurrentTheme);

        // SwitchSide sets ScreenSide on every hosted component.
        none.SwitchSide("Left");
        Assert.All(Harness.Hosted(none), c => Assert.Equal("Left", ((IComponentInterface)c).ScreenSide));

        Control probe = Harness.Hosted(none)[0];
        // Each of the two calls reaches the probe once.
        none.SuspendAllComponents();
        none.ResumeAllComponents();
        Assert.Equal(new[] { 1, 1 }, new[] { Count(probe, "Suspends"), Count(probe, "Resumes") });

        // The upper-cased file name still matches, so removal ignores case, and the entry also
        // leaves the saved list.
        none.RemoveSingleComponent(clipboard.ToUpper());
        Assert.Equal(new[] { "ProbeA", "NoteManagerControl" }, Order(none));
        Assert.Equal(new[] { "ProbeA.dll", Harness.NoteManager }, Harness.Names(Harness.Prefs().igNonePin));
        main.Close();
    }
}
