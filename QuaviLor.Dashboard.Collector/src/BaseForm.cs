/*
 * Shows a fixed modal dialog with an item's picture and name above a column of buttons, one per
 * choice, and records which button was clicked. A caller sets ObjectImage, calls a public ShowForm
 * overload, which blocks in ShowDialog until the dialog closes, and then reads Result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentInterface;

namespace QuaviLor.Dashboard.Collector
{
	/// <summary>
	/// The choice window of a Collector item: its picture and name, and one button per action.
	/// </summary>
	public class BaseForm : Form
	{
		private PictureBox ObjectPicture = new PictureBox();
		private Label ObjectName = new Label();
		/// <summary>
		/// Stays None when the dialog is closed without a button, such as from its title bar.
		/// </summary>
		private SelectionEnum seResult = SelectionEnum.None;

		public Bitmap ObjectImage
		{
			set { ObjectPicture.Image = value; }
		}

		public SelectionEnum Result
		{
			get { return seResult; }
		}

		public BaseForm()
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			ObjectPicture.SetBounds(8, 8, 32, 32);
			ObjectName.SetBounds(48, 8, 200, 32);
			ObjectName.TextAlign = ContentAlignment.MiddleLeft;
			this.Controls.AddRange(new Control[] { ObjectPicture, ObjectName });
		}

		public void ShowForm(string Title, string Name, string First, string Second, ObjectTypeEnum ObjectType)
		{
			ShowForm(Title, Name, new string[] { First, Second });
		}

		public void ShowForm(string Title, string Name, string First, string Second, string Third, ObjectTypeEnum ObjectType)
		{
			ShowForm(Title, Name, new string[] { First, Second, Third });
		}

		private void ShowForm(string Title, string Name, string[] Choices)
		{
			this.Text = Title;
			ObjectName.Text = Name;
			for (int i = 0; i < Choices.Length; i++)
			{
				Button Choice = new Button();
				Choice.Text = Choices[i];
				// Index 0 maps to First, 1 to Second and 2 to Third, so the order the choices are
				// passed in decides the result.
				Choice.Tag = (SelectionEnum)(i + 1);
				Choice.SetBounds(8, 48 + i * 30, 240, 24);
				Choice.Click += new EventHandler(ChoiceClicked);
				this.Controls.Add(Choice);
			}
			// With three choices the buttons sit at 48, 78 and 108, and the client area is 56 + 3
			// * 30 = 146 pixels tall.
			this.ClientSize = new Size(256, 56 + Choices.Length * 30);
			this.ShowDialog();
		}

		private void ChoiceClicked(object sender, EventArgs e)
		{
			seResult = (SelectionEnum)((Button)sender).Tag;
			this.Close();
		}
	}
}
