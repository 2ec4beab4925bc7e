/*
 * Builds a collected item's preview image. A bitmap is shrunk to 32 by 32, a file path becomes its
 * shell icon, and four known formats load a fixed GIF from the Images folder under the startup
 * path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.Collector
{
	public class ObjectImageClass
	{
		Bitmap bmpImage;

		public Bitmap Image
		{
			get
			{
				return bmpImage;
			}
		}

		public ObjectImageClass(string ObjectType, Bitmap bmpNewImage)
		{
			bmpImage = (Bitmap)bmpNewImage.GetThumbnailImage(32, 32, null, IntPtr.Zero);
		}

		public ObjectImageClass(string ObjectType, string FilePath)
		{
			bmpImage = QuaviLor.Classes.Shell32.ExtractLargeIcon(FilePath).ToBitmap();
		}

		public ObjectImageClass(string ObjectType)
		{
			switch(ObjectType)
			{
				case "HTML Format":
					// The GIF is read from disk on every construction, and a missing file makes
					// the Bitmap constructor throw.
					bmpImage = new Bitmap(System.IO.Path.Combine(System.IO.Path.Combine(Application.StartupPath, "Images"), "Collector_HTML.gif"));
					break;
				case "Rich Text Format":
					bmpImage = new Bitmap(System.IO.Path.Combine(System.IO.Path.Combine(Application.StartupPath, "Images"), "Collector_RichText.gif"));
					break;
				case "System.String":
					bmpImage = new Bitmap(System.IO.Path.Combine(System.IO.Path.Combine(Application.StartupPath, "Images"), "Collector_Text.gif"));
					break;
				case "UniformResourceLocator":
					bmpImage = new Bitmap(System.IO.Path.Combine(System.IO.Path.Combine(Application.StartupPath, "Images"), "Collector_URL.gif"));
					break;
				// Any other format leaves bmpImage null, so Image returns null for it.
				default:
					break;
			}

		}
	}
}
