/*
 * A modal editor for a note's text: the caller sets Note, shows the window, then reads Note, which
 * gives the edited text after OK and otherwise the text it was given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaviLor.Dashboard.Components;

namespace QuaviLor.Dashboard.NoteManager
{
	/// <summary>
	/// Shows a note's whole text and lets it be edited; OK keeps the edit, Cancel the old text.
	/// </summary>
	public class NoteForm : ComponentForm
	{
		private TextBox NoteEdit = new TextBox();
		private string strNote = "";

		public NoteForm()
		{
			this.Title = "Note";
			this.ClientSize = new Size(260, 180);

			NoteEdit.Multiline = true;
			NoteEdit.ScrollBars = ScrollBars.Vertical;
			NoteEdit.AcceptsReturn = true;
			NoteEdit.SetBounds(6, 6, 248, 136);

			Button OKButton = new Button();
			OKButton.Text = "OK";
			OKButton.DialogResult = DialogResult.OK;
			OKButton.SetBounds(98, 150, 75, 24);

			Button CancelEditButton = new Button();
			CancelEditButton.Text = "Cancel";
			CancelEditButton.DialogResult = DialogResult.Cancel;
			CancelEditButton.SetBounds(179, 150, 75, 24);
			this.CancelButton = CancelEditButton;

			this.Controls.AddRange(new Control[] { NoteEdit, OKButton, CancelEditButton });
		}

		public string Note
		{
			// Before the window closes, and after Cancel, Escape or the title bar's close,
			// DialogResult is not OK, so the last value set is returned.
			get { return this.DialogResult == DialogResult.OK ? NoteEdit.Text : strNote; }
			set
			{
				strNote = value;
				NoteEdit.Text = value;
			}
		}
	}
}
