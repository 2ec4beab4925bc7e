/*
 * Builds a fixed-size, centred dialog that reports a failed component. It shows a message naming
 * the component, a read-only scrolling box for the exception text, a label with the support e-mail
 * and website, and an OK button. Setting DLL, SupportEmail or Website stores the value and
 * rebuilds both labels, so these can be set in any order. ExceptionText goes straight into the
 * text box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// Tells the user that a component failed, with the error and the component's support
	/// details.
	/// </summary>
	public class ComponentExceptionForm : Form
	{
		private Label lblMessage = new Label();
		private TextBox txtException = new TextBox();
		private Label lblSupport = new Label();
		/// <summary>
		/// These start empty rather than null because ShowText runs after every single setter, and
		/// the values not set yet must show as blanks.
		/// </summary>
		private string strDLL = "", strEmail = "", strWebsite = "";

		public string DLL { set { strDLL = value; ShowText(); } }
		public string ExceptionText { set { txtException.Text = value; } }
		public string SupportEmail { set { strEmail = value; ShowText(); } }
		public string Website { set { strWebsite = value; ShowText(); } }

		public ComponentExceptionForm()
		{
			this.Text = "Component Error";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ClientSize = new Size(420, 260);

			lblMessage.SetBounds(8, 8, 404, 32);
			txtException.SetBounds(8, 44, 404, 140);
			txtException.Multiline = true;
			txtException.ReadOnly = true;
			txtException.ScrollBars = ScrollBars.Vertical;
			lblSupport.SetBounds(8, 190, 404, 32);

			Button btnOK = new Button();
			btnOK.Text = "OK";
			// With this DialogResult, clicking OK closes the form when it is shown with
			// ShowDialog. As AcceptButton, it also answers Enter.
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(337, 228, 75, 24);
			this.AcceptButton = btnOK;

			this.Controls.AddRange(new Control[] { lblMessage, txtException, lblSupport, btnOK });
		}

		private void ShowText()
		{
			lblMessage.Text = "The component " + strDLL + " caused an error.";
			lblSupport.Text = "Support e-mail: " + strEmail + "\nWebsite: " + strWebsite;
		}
	}
}
