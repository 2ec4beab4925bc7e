/*
 * Tests the NoteManager component in the none group: adding notes through the add label and its
 * edit box, refusing an empty note, editing a note in its own window, deleting notes, and keeping
 * notes across closing and restarting the window. Events are raised through Harness.Raise as a
 * user's click or key would, and note labels are listed from top to bottom.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuaviLor.Dashboard.UI;
using Xunit;

public class NoteManagerTests
{
    static Control Notes(MainForm main) { return Harness.Hosted(main.NoneContainer).Single(); }

    static Label[] NoteLabels(Control notes)
    {
        // Hidden labels and the add label are left out, so only shown notes count.
        return notes.Controls.OfType<Label>().Where(l => l.Visible && l.Text != "Add a New Note").OrderBy(l => l.Top).ToArray();
    }

    static void AddNote(Control notes, string text)
    {
        // Clicking the add label shows the one edit box; Enter commits its text.
        Harness.Raise(notes.Controls.OfType<Label>().First(l => l.Text == "Add a New Note"), "OnClick", EventArgs.Empty);
        TextBox edit = notes.Controls.OfType<TextBox>().Single();
        edit.Text = text;
        Harness.Raise(edit, "OnKeyDown", new KeyEventArgs(Keys.Enter));
    }

    [Fact]
    public void AddingNotesListsAndSavesThemAndAnEmptyNoteIsRefused()
    {
        Harness.Reset(Harness.NoteManager);
        MainForm main = Harness.Start();
        Control notes = Notes(main);
        AddNote(notes, "Buy milk");
        AddNote(notes, "Call Bob");
        // The empty note is refused with a message box, the only dialog this test expects.
        AddNote(notes, "");
        Assert.True(Harness.WaitFor(() => Harness.Dialogs.Count == 1));
        Assert.EndsWith("This field cannot be empty. You must enter something.", Harness.Dialogs[0]);
        TextBox edit = notes.Controls.OfType<TextBox>().Single();
        // Escape hides the edit box without adding a note, leaving the two notes.
        Harness.Raise(edit, "OnKeyDown", new KeyEventArgs(Keys.Escape));
        Assert.False(edit.Visible);
        Assert.Equal(new[] { "Buy milk", "Call Bob" }, NoteLabels(notes).Select(l => l.Text));
        main.Close();

        // A new window reads the notes saved by the first.
        main = Harness.Start();
        Assert.Equal(new[] { "Buy milk", "Call Bob" }, NoteLabels(Notes(main)).Select(l => l.Text));
        main.Close();
    }

    [Fact]
    public void NotesAreEditedInTheNoteWindowAndDeleted()
    {
        Harness.Reset(Harness.NoteManager);
        MainForm main = Harness.Start();
        Control notes = Notes(main);
        AddNote(notes, "Buy milk");
        AddNote(notes, "Call Bob");
        string shown = null;
        // OnDialog is set before the double click because the note window is modal and opens
        // within it; the handler records the text shown, sets the new text and accepts.
        Action<int, string> edit = (row, note) =>
        {
            Harness.OnDialog = form =>
            {
                TextBox text = form.Controls.OfType<TextBox>().Single();
                shown = text.Text;
                text.Text = note;
                form.DialogResult = DialogResult.OK;
            };
            Harness.Raise(NoteLabels(notes)[row], "OnDoubleClick", EventArgs.Empty);
        };
        // The newline is kept in the label's text.
        edit(0, "Buy oat milk\nand bread");
        Assert.Equal("Buy milk", shown);
        Assert.Equal("Buy oat milk\nand bread", NoteLabels(notes)[0].Text);

        // The note just edited into two lines is the one deleted.
        NoteLabels(notes)[0].ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Delete This Item").PerformClick();
        Assert.Equal(new[] { "Call Bob" }, NoteLabels(notes).Select(l => l.Text));
        edit(0, "Call Bob\nat noon");
        main.Close();

        main = Harness.Start();
        notes = Notes(main);
        Assert.Equal(new[] { "Call Bob\nat noon" }, NoteLabels(notes).Select(l => l.Text));
        // Deleting the last note shrinks the component to the add label.
        NoteLabels(notes)[0].ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Delete This Item").PerformClick();
        Assert.True(Harness.WaitFor(() => notes.Height <= 41));
        main.Close();
    }
}
