/*
 * Tests the Collector component inside a running dashboard through the test Harness. Each test
 * resets the harness for the Collector DLL, starts a MainForm and takes the one control hosted in
 * its None container. Drops are made by raising OnDragDrop on the "Drop Here" label with a
 * DataObject, while Harness.OnDialog answers the dialog that a drop or double click opens. The
 * tests then check the listed rows, their order, positions and pictures, the clipboard, written
 * files and the collector's height. Each test closes the main form at the end.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuaviLor.Dashboard.UI;
using Xunit;

public class CollectorTests
{
    const string Collector = "QuaviLor.Dashboard.Collector.dll";

    static Control Start(out MainForm main)
    {
        Harness.Reset(Collector);
        main = Harness.Start();
        // Single throws unless the None container hosts exactly one control, so any other
        // component loading fails the test here.
        return Harness.Hosted(main.NoneContainer).Single();
    }

    /// <summary>Drops data on "Drop Here" and answers the name window with the given name.</summary>
    static void Drop(Control collector, DataObject data, string name)
    {
        Harness.OnDialog = form =>
        {
            // The name window is found by its only TextBox. An empty name is answered with Cancel,
            // which the unnamed drop in the first test relies on.
            form.Controls.OfType<TextBox>().Single().Text = name;
            form.DialogResult = name == "" ? DialogResult.Cancel : DialogResult.OK;
        };
        Label dropHere = collector.Controls.OfType<Label>().Single(l => l.Text == "Drop Here");
        // Key state, x and y are all zero. Every effect is allowed and Copy is the one chosen.
        Harness.Raise(dropHere, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy));
    }

    static Control[] Rows(Control collector)
    {
        // Only visible row controls count, sorted by Top, so index 0 is the top row on screen.
        return collector.Controls.Cast<Control>().Where(c => c.GetType().Name == "CollectorObjectControl" && c.Visible).OrderBy(c => c.Top).ToArray();
    }

    static DataObject Data(string format, object value)
    {
        DataObject data = new DataObject();
        // Passing false for autoConvert offers only the given format, so each drop tests one kind
        // of data alone.
        data.SetData(format, false, value);
        return data;
    }

    static string TempFile(string name, string text)
    {
        string path = Path.Combine(Path.GetTempPath(), name);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void EachKindOfDropIsNamedAndListedWithItsPicture()
    {
        MainForm main;
        Control collector = Start(out main);
        string image = Path.Combine(Path.GetTempPath(), "collected.png");
        // A blank 64 by 48 image. Its size differs from the 32 by 32 pictures the rows are
        // expected to show.
        new Bitmap(64, 48).Save(image, System.Drawing.Imaging.ImageFormat.Png);
        DataObject imageDrop = Data("FileNameW", new[] { image });
        // The picture drop carries the file name and a bitmap made from the same file together.
        imageDrop.SetData("DeviceIndependentBitmap", false, new Bitmap(image));

        Drop(collector, Data("System.String", "plain words"), "Text");
        Drop(collector, Data("HTML Format", "<b>bold</b>"), "Html");
        Drop(collector, Data("Rich Text Format", @"{\rtf1 rich}"), "Rtf");
        Drop(collector, Data("UniformResourceLocator", "http://www.example.org/"), "Link");
        Drop(collector, Data("FileNameW", new[] { TempFile("collected.txt", "file text") }), "File");
        Drop(collector, imageDrop, "Picture");
        // This drop is cancelled at the name window and must add no row, so six rows are expected,
        // not seven.
        Drop(collector, Data("System.String", "not named"), "");

        Control[] rows = Rows(collector);
        Assert.Equal(new[] { "Text", "Html", "Rtf", "Link", "File", "Picture" }, rows.Select(r => r.Controls.OfType<Label>().First().Text));
        // Rows start at 19 and step by 40, giving tops 19, 59, 99, 139, 179 and 219.
        Assert.Equal(Enumerable.Range(0, 6).Select(i => 19 + 40 * i), rows.Select(r => r.Top));
        Assert.All(rows, r => Assert.Equal(new Size(32, 32), r.Controls.OfType<PictureBox>().Single().Image.Size));
        // Waited for because the height may change after the drops. With six rows it is 45 + 240 =
        // 285.
        Assert.True(Harness.WaitFor(() => collector.Height == 45 + 40 * 6));
        main.Close();
    }

    [Fact]
    public void DoubleClickingAnItemOffersItsActionsAndRunsTheChosenOne()
    {
        MainForm main;
        Control collector = Start(out main);
        Drop(collector, Data("System.String", "plain words"), "Text");
        Drop(collector, Data("UniformResourceLocator", "http://www.example.org/"), "Link");
        Drop(collector, Data("FileNameW", new[] { TempFile("collected.txt", "file text") }), "File");
        Control[] rows = Rows(collector);
        // Three rows give 45 + 120 = 165.
        Assert.True(Harness.WaitFor(() => collector.Height == 45 + 40 * 3));

        string[] choices = null;
        Harness.OnDialog = form =>
        {
            // Records every button label before clicking, so the next assertions check both the
            // offered actions and their order.
            choices = form.Controls.OfType<Button>().Select(b => b.Text).ToArray();
            form.Controls.OfType<Button>().Single(b => b.Text.StartsWith("Copy")).PerformClick();
        };
        Harness.Raise(rows[0], "OnDoubleClick", EventArgs.Empty);
        Assert.Equal(new[] { "Edit the text", "Copy to clipboard" }, choices);
        Assert.Equal("plain words", Clipboard.GetText());

        Harness.OnDialog = form => form.Controls.OfType<Button>().Single(b => b.Text == "Copy filename to clipboard").PerformClick();
        Harness.Raise(rows[2], "OnDoubleClick", EventArgs.Empty);
        // For a file row, the full path of the dropped file is what gets copied.
        Assert.Equal(Path.Combine(Path.GetTempPath(), "collected.txt"), Clipboard.GetText());

        Harness.OnDialog = form => form.Controls.OfType<Button>().Single(b => b.Text == "Edit the text").PerformClick();
        Harness.Raise(rows[0], "OnDoubleClick", EventArgs.Empty);
        // Editing a text row writes its text to collectedobject.txt in the temp folder, then
        // reports that no editor is set up. The last recorded dialog must end with that message.
        Assert.True(Harness.WaitFor(() => Harness.Dialogs.Last().EndsWith("No application is set up to edit plain text files. Codename: Dashboard cannot launch any application for this file.")));
        Assert.Equal("plain words", File.ReadAllText(Path.Combine(Path.GetTempPath(), "collectedobject.txt")));
        main.Close();
    }

    [Fact]
    public void ItemsAreDeletedOneAtATimeOrAllTogether()
    {
        MainForm main;
        Control collector = Start(out main);
        foreach (string name in new[] { "One", "Two", "Three" })
            Drop(collector, Data("System.String", name), name);
        // Clicks the "x" label of the middle row, which holds "Two".
        Harness.Raise(Rows(collector)[1].Controls.OfType<Label>().Single(l => l.Text == "x"), "OnClick", EventArgs.Empty);
        Assert.Equal(new[] { "One", "Three" }, Rows(collector).Select(r => r.Controls.OfType<Label>().First().Text));
        Harness.ClickMenu(collector, "Delete all Items");
        Assert.Empty(Rows(collector));
        // With no rows left, the height must return to the 45 that the row formula gives for zero
        // items.
        Assert.True(Harness.WaitFor(() => collector.Height == 45));
        main.Close();
    }
}
