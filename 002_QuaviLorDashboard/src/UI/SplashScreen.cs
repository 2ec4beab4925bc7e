using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// Shown while the components load; each component's icon is added as it loads.
	/// </summary>
	public class SplashScreen : Form
	{
		private FlowLayoutPanel flpIcons = new FlowLayoutPanel();

		public SplashScreen()
		{
			this.Text = "Dashboard";
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.BackColor = Color.FromArgb(30, 50, 90);
			this.ClientSize = new Size(300, 90);

			Label lblLoading = new Label();
			lblLoading.Text = "Loading components...";
			lblLoading.ForeColor = Color.White;
			lblLoading.SetBounds(10, 10, 280, 20);
			this.Controls.Add(lblLoading);

			flpIcons.SetBounds(10, 36, 280, 44);
			this.Controls.Add(flpIcons);
		}

		public void AddIcon(Icon icoComponent)
		{
			AddIcon(icoComponent.ToBitmap());
		}

		public void AddIcon(Bitmap bmpComponent)
		{
			PictureBox pbIcon = new PictureBox();
			pbIcon.Size = new Size(32, 32);
			pbIcon.SizeMode = PictureBoxSizeMode.StretchImage;
			pbIcon.Image = bmpComponent;
			flpIcons.Controls.Add(pbIcon);
			this.Refresh();
		}
	}
}
