using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Components.Attributes;

namespace QuaviLor.Dashboard.NoteManager
{
	/// <summary>
	/// Dashboard component that manages a list of notes
	/// </summary>
	[ComponentTitle("Note Manager")]
	[ComponentIcon("note.bmp")]
	public class NoteManagerControl : ComponentControl
	{
		// Declare our control objects
		private Label AddLabel;
		private TextBox AddEdit;

		// Our component's preferences
		private NoteManagerPrefs pcPrefs = new NoteManagerPrefs();


		/// <summary>
		/// Loaded once for the control's lifetime and shared by every note's PictureBox, so it is
		/// never disposed per note.
		/// </summary>
		private Bitmap NoteBmp = new Bitmap(System.IO.Path.Combine(System.IO.Path.Combine(Application.StartupPath, "Images"), "noteicon.gif"));

		/// <summary>
		/// These four arrays are parallel: index i in each belongs to the note pcPrefs.Note[i], and
		/// they are rebuilt together by InitializeNotes.
		/// </summary>
		private STContextMenu[] NoteMenu = new STContextMenu[] {};

		/// <summary>
		/// Start empty rather than null so the Length checks in InitializeNotes and Dispose work
		/// before any notes are loaded.
		/// </summary>
		private PictureBox[] NoteImage = new PictureBox[] {};
		private Label[] NoteLabel = new Label[] {};
		private ToolTip[] NoteTip = new ToolTip[] {};

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructor/Dispose

		public NoteManagerControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( NoteMenu != null )
				{
					for (int i = 0; i < NoteMenu.Length; i++)
					{
						// Unhook before disposing so a popup raised during teardown cannot reach a
						// disposed label or tooltip.
						NoteMenu[i].Popup -= new EventHandler(NoteMenu_Popup);

						NoteMenu[i].Dispose();
					}
				}
				if ( NoteImage != null )
				{
					for (int i = 0; i < NoteImage.Length; i++)
						NoteImage[i].Dispose();
				}
				if ( NoteLabel != null )
				{
					for (int i = 0; i < NoteLabel.Length; i++)
					{
						NoteLabel[i].DoubleClick -= new EventHandler(this.NoteLabelClick);

						NoteLabel[i].Dispose();
					}
				}
				if ( NoteTip != null )
				{
					for (int i = 0; i < NoteTip.Length; i++)
						NoteTip[i].Dispose();
				}

				// unhook eventhandlers
				AddLabel.Click -= new EventHandler(AddLabelClick);
				AddEdit.KeyDown -= new System.Windows.Forms.KeyEventHandler(AddEditKeyDown);

				if( components != null )
					components.Dispose();

				NoteBmp.Dispose();

			}
			base.Dispose( disposing );
		}
		#endregion

		#region Initialize/Reinitialize
		/// <summary>
		/// Controls are built here rather than in the constructor, and the add label and edit box
		/// share one spot so only one is ever shown.
		/// </summary>
		public override void InitializeControl()
		{
			base.InitializeControl();

			AddLabel = new Label();
			AddLabel.Parent = this;
			AddLabel.BackColor = Color.Transparent;
			AddLabel.ForeColor = ComponentTextColor;
			AddLabel.Left = 3;
			AddLabel.Top = 20;
			AddLabel.Width = Width - 6;
			AddLabel.Height = 16;
			AddLabel.Font = ComponentFont;
			AddLabel.Text = "Add a New Note";
			AddLabel.BorderStyle = BorderStyle.FixedSingle;
			AddLabel.TextAlign = ContentAlignment.MiddleCenter;
			AddLabel.Click += new EventHandler(AddLabelClick);
			AddLabel.Show();

			// Hidden until the add label is clicked; Enter or Escape swaps it back.
			AddEdit = new TextBox();
			AddEdit.Parent = this;
			AddEdit.ForeColor = Color.Black;
			AddEdit.Left = 3;
			AddEdit.Top = 20;
			AddEdit.Width = Width - 6;
			AddEdit.Height = 16;
			AddEdit.Font = ComponentFont;
			AddEdit.KeyDown += new KeyEventHandler(AddEditKeyDown);
			AddEdit.Hide();

				// No animation on first load, so the component simply opens at the height its
				// notes need.
				InitializeNotes( false );

		}
		public override void CheckThemeElements()
		{
			base.CheckThemeElements ();

			AddLabel.ForeColor = ComponentTextColor;
			// Reapplies the theme colour and font to every note label after a theme change.
			if ( NoteLabel != null && NoteLabel.Length > 0 )
			{
				for ( int i = 0; i < NoteLabel.Length; i++ )
				{
					NoteLabel[i].ForeColor = ComponentTextColor;
					NoteLabel[i].Font = ComponentFont;
				}
			}

		}
		public override void ComponentMinimized()
		{
			base.ComponentMinimized ();

			AddLabel.Hide ();
			AddEdit.Hide ();
		}
		public override void ComponentMaximized()
		{
			base.ComponentMaximized ();

			AddLabel.Show ();
		}
		#endregion


		#region Component Interaction

		/// <summary>
		/// Receive a message to the dashboard
		/// </summary>
		/// <param name="ComponentClass">The name of the component</param>
		/// <param name="message">The message object containing possible payload</param>
		/// <returns>The result of receiving the message</returns>
		public override ComponentMessageResult ReceiveMessage(string ComponentClass, ComponentMessage message)
		{
			// Only plain text from the clipboard component becomes a note; any other sender gets
			// NoPayload.
			if ( ComponentClass == "QuaviLor.Dashboard.Components.Clipboard.ClipboardControl")
			{
				if (message.Payload is string)
				{
					pcPrefs.AddNote ( message.Payload.ToString() );
					// Saved before InitializeNotes, because that method reloads the notes from the
					// file and would otherwise lose the new one.
					NoteManagerSerializer.Serialize(ref pcPrefs);
					InitializeNotes( true );

					return ComponentMessageResult.Processed;
				}
				else { return ComponentMessageResult.UnknownFormat; }

			}
			else { return ComponentMessageResult.NoPayload; }
		}
		#endregion

		#region Initialize Component
		private void InitializeComponent()
		{
			this.Name = "NoteManagerControl";
			this.Size = new System.Drawing.Size(156, 150);

		}
		#endregion

		#region Helper

		/// <summary>
		/// Reloads the notes from disk and rebuilds one icon, label, menu and tooltip per note.
		/// Anim picks an animated or instant resize.
		/// </summary>
		private void InitializeNotes( bool Anim )
		{
			try 
			{ 
				NoteManagerSerializer.Deserialize(ref pcPrefs);
			}
			catch (System.IO.FileNotFoundException)
			{
				// With no file yet the existing controls stay as they are and the size is left
				// unchanged.
				return;
			}
			//figure out if notemenu has previous initialized values
			//if so, loop through and hide them, then dispose
			if ( NoteLabel.Length > 0 )
			{
				for ( int i = 0; i < NoteLabel.Length; i++ )
				{
					NoteImage[i].Hide();
					NoteLabel[i].Hide();
					NoteImage[i].Dispose();
					NoteLabel[i].Dispose();
					NoteMenu[i].Dispose();
					NoteTip[i].Dispose();
				}
				System.GC.Collect();
			}

			// With no notes left the arrays are emptied, and the height below falls back to 41.
			if (pcPrefs.Note == null) pcPrefs.Note = new string[0];

			NoteImage = new PictureBox[pcPrefs.Note.Length];
			NoteLabel = new Label[pcPrefs.Note.Length];
			NoteMenu = new STContextMenu[pcPrefs.Note.Length];
			NoteTip = new ToolTip[pcPrefs.Note.Length];

			for (int i = 0; i < pcPrefs.Note.Length; i++)
			{
				NoteImage[i] = new PictureBox();
				NoteImage[i].Parent = this;
				// Rows are 16 pixels apart starting below the add label, so for example note 2
				// sits at 41 + 32 = 73.
				NoteImage[i].Top = 41 + (i * 16);
				NoteImage[i].Left = 3;
				NoteImage[i].BackColor = Color.Transparent;
				NoteImage[i].Width = 16;
				NoteImage[i].Height = 16;
				// The Tag holds the row index; handlers use it to find the matching entries in the
				// parallel arrays.
				NoteImage[i].Tag = i;
				NoteImage[i].Image = NoteBmp;
				NoteImage[i].Show();

				NoteMenu[i] = new STContextMenu();
				NoteMenu[i].Tag = i;
				// Both items go in at index 0, so "Edit" ends up above "Delete".
				NoteMenu[i].MenuItems.Add( 0, new MenuItem("Delete This Item", new EventHandler(DeleteNoteMenuItemClick)) );
				NoteMenu[i].MenuItems.Add( 0, new MenuItem("Edit This Item", new EventHandler(EditNoteMenuItemClick)) );
				NoteMenu[i].Popup += new EventHandler(NoteMenu_Popup);

				NoteLabel[i] = new Label();
				NoteLabel[i].Parent = this;
				NoteLabel[i].Text = pcPrefs.Note[i];
				NoteLabel[i].BackColor = Color.Transparent;
				NoteLabel[i].ForeColor = ComponentTextColor;
				NoteLabel[i].Top = 41 + (i * 16);
				NoteLabel[i].Left = 19;
				NoteLabel[i].Width = Width - 22;
				NoteLabel[i].Height = 14;
				NoteLabel[i].Font = ComponentFont;
				NoteLabel[i].Tag = i;
				NoteLabel[i].ContextMenu = NoteMenu[i];
				NoteLabel[i].DoubleClick += new EventHandler(NoteLabelClick);
				NoteLabel[i].Show();

				// tooltip to display the entire note when hovering over it
				NoteTip[i] = new ToolTip();
				NoteTip[i].ShowAlways = true;
				NoteTip[i].SetToolTip( NoteLabel[i], NoteLabel[i].Text );
			}

			if (Anim)
			{
				// Grows to the last label's bottom plus 3 pixels; the catch drops back to 41, the
				// height with no notes.
				try { this.ResizeComponentTo ( NoteLabel[NoteLabel.Length-1].Bottom + 3 ); }
				catch (Exception) { this.ResizeComponentTo ( 41 ); }
			}
			else
			{
				try { this.ResizeComponentToNoAnim ( NoteLabel[NoteLabel.Length-1].Bottom + 3 ); }
				catch (Exception) { this.ResizeComponentToNoAnim ( 41 ); }
			}
		}

		/// <summary>
		/// Launches a new note form that displays the note fully, and allows the note to
		/// be edited if so
		/// </summary>
		/// <param name="sender">The label that was clicked</param>
		/// <param name="e">An empty EventArgs object</param>
		private void NoteLabelClick(object sender, EventArgs e)
		{
			// The Tag set in InitializeNotes gives the row of the label that was double-clicked.
			int nIndex = Convert.ToInt32( ((Label)sender).Tag );

			NoteForm nf = new NoteForm();
			Point p = CalculateFormLocation ( nf.Width, nf.Height );
			nf.Top = p.Y;
			nf.Left = p.X;
			nf.Note = NoteLabel[nIndex].Text;
			nf.ShowDialog( this );
			NoteLabel[nIndex].Text = nf.Note;
			// Copies every visible label back into pcPrefs so the saved file matches what is on
			// screen.
			for (int i = 0; i < NoteLabel.Length; i++)
				if (NoteLabel[i].Visible) pcPrefs.Note[i] = NoteLabel[i].Text;
			NoteManagerSerializer.Serialize(ref pcPrefs);
			NoteTip[nIndex].SetToolTip( NoteLabel[nIndex], NoteLabel[nIndex].Text );
		}

		/// <summary>
		/// This method will swap the add label for the add edit when 
		/// the label is clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AddLabelClick(object sender, EventArgs e)
		{
			// swap add label to edit
			AddLabel.Hide();
			AddEdit.Show();

			// initialize to what was there
			AddEdit.Text = AddLabel.Text;
			AddEdit.Focus();
			AddEdit.SelectAll();
		}

		/// <summary>
		/// This method handles the keypress inside the edit box
		/// if the key pressed is the ENTER key, it will add the item
		/// if the key pressed is the ESC key, it will cancel
		/// </summary>
		/// <param name="sender">A TextBox object throwing the event</param>
		/// <param name="e">A KeyEventArgs object</param>
		private void AddEditKeyDown(object sender, KeyEventArgs e)
		{
			// Enter adds the note and Escape cancels; all other keys fall through to normal text
			// entry.
			if ( e.KeyValue == Convert.ToInt32( Keys.Enter ) )
			{
				// is it blank?
				if ( AddEdit.Text == "" | AddEdit.Text == null )
					MessageBox.Show ( "This field cannot be empty. You must enter something.", "Codename: Dashboard", MessageBoxButtons.OK, MessageBoxIcon.Information );
				else
				{
					// add to array
					pcPrefs.AddNote ( AddEdit.Text );
					NoteManagerSerializer.Serialize(ref pcPrefs);
					AddEdit.Hide();
					AddLabel.Show ();
					InitializeNotes ( true );
				}
			}
			else if ( e.KeyValue == Convert.ToInt32( Keys.Escape ) )
			{
				// show the label
				AddEdit.Hide();
				AddLabel.Show ();
				// Escape also reloads, which restores the list and height from the saved file.
				InitializeNotes ( true );
			}
		}

		private void EditNoteMenuItemClick(object sender, EventArgs e)
		{
			// The row index comes from the menu's int Tag, because a MenuItem carries no link back
			// to its label.
			int nIndex = ((STContextMenu)((MenuItem)sender).Parent).Tag;
			NoteLabelClick( NoteLabel[nIndex], null );
		}

		private void DeleteNoteMenuItemClick(object sender, EventArgs e)
		{
			int nIndex = ((STContextMenu)((MenuItem)sender).Parent).Tag;
			// Removal is by text, so when two notes are identical the first one is deleted, not
			// necessarily the one clicked.
			pcPrefs.RemoveNote(NoteLabel[nIndex].Text);
			NoteManagerSerializer.Serialize(ref pcPrefs);
			InitializeNotes( true );
		}
		/// <summary>
		/// Refreshes the tooltip when the menu opens so it shows the label's current text.
		/// </summary>
		private void NoteMenu_Popup(object sender, EventArgs e)
		{
			int nIndex = ((STContextMenu)sender).Tag;
			NoteTip[nIndex].SetToolTip ( NoteLabel[nIndex], NoteLabel[nIndex].Text );
		}

		#endregion
	}
}
