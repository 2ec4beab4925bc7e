using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// Shown while the components load; each component's icon is added as it loads. It paints
	/// itself, because the components load on the window thread.
	/// </summary>
	public class SplashScreen : Form
	{
		private ArrayList alIcons = new ArrayList();

		public SplashScreen()
		{
			this.Text = "Loading";
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.BackColor = Color.FromArgb(30, 50, 90);
			this.ClientSize = new Size(300, 90);
		}

		public void AddIcon(Icon icoComponent)
		{
			AddIcon(icoComponent.ToBitmap());
		}

		public void AddIcon(Bitmap bmpComponent)
		{
			alIcons.Add(bmpComponent);
			this.Refresh();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawString("Loading components...", this.Font, Brushes.White, 10, 10);
			for (int i = 0; i < alIcons.Count; i++)
				e.Graphics.DrawImage((Bitmap)alIcons[i], 10 + i * 36, 40, 32, 32);
		}
	}
}
