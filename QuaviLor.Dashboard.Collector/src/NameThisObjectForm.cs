using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.Collector
{
	/// <summary>
	/// Asks for the name of a dropped item.
	/// </summary>
	public class NameThisObjectForm : Form
	{
		private TextBox NameEdit = new TextBox();

		public NameThisObjectForm()
		{
			this.Text = "Name this Object";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ClientSize = new Size(280, 84);

			Label Prompt = new Label();
			Prompt.Text = "Enter a name for this item:";
			Prompt.SetBounds(8, 8, 264, 16);
			NameEdit.SetBounds(8, 26, 264, 20);

			Button OKButton = new Button();
			OKButton.Text = "OK";
			OKButton.DialogResult = DialogResult.OK;
			OKButton.SetBounds(116, 54, 75, 24);
			Button CancelNameButton = new Button();
			CancelNameButton.Text = "Cancel";
			CancelNameButton.DialogResult = DialogResult.Cancel;
			CancelNameButton.SetBounds(197, 54, 75, 24);
			this.AcceptButton = OKButton;
			this.CancelButton = CancelNameButton;

			this.Controls.AddRange(new Control[] { Prompt, NameEdit, OKButton, CancelNameButton });
		}

		/// <summary>
		/// The name given; throws ArgumentNullException when the window was cancelled or left
		/// empty, so that nothing is added.
		/// </summary>
		public string ObjectName
		{
			get
			{
				if (this.DialogResult != DialogResult.OK || NameEdit.Text == "")
					throw new ArgumentNullException("ObjectName", "No name was given.");
				return NameEdit.Text;
			}
		}
	}
}
