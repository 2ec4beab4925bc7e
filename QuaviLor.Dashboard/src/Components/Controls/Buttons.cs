/*
 * Hosts an owner-drawn inner control inside a panel. The inner control paints one of three images
 * or icons (normal, hover, pressed), with optional text to the right. It sizes itself from the
 * normal image or icon plus the measured text, and the panel copies that size whenever it resizes.
 * Mouse down, mouse up and click on the inner control are raised again as the panel's own events,
 * so handlers attach to the panel. When both are set, bitmaps are drawn instead of icons.
 */
namespace QuaviLor.Dashboard.Components.Controls {
	using System;
	using System.Windows.Forms;
	
	using System.Drawing;
	using System.Drawing.Imaging;
	
	public class ComponentButton : Panel {
		/// <summary>
		/// Reads always give Color.Empty, and any assigned colour is replaced by Color.Transparent
		/// on the base panel.
		/// </summary>
		public override Color BackColor { get { return Color.Empty; } set { base.BackColor = Color.Transparent; } }
		/// <summary>
		/// Setting the inner width raises its Resize, and button_Resize then copies the same width
		/// back, so the two stay equal.
		/// </summary>
		public int PanelWidth { get { return Width; } set { Width = value; button.Width = value; } }
		public int PanelHeight { get { return Height; } set { Height = value; button.Height = value; } }
		
		/// <summary>
		/// Assigning text makes the inner control remeasure, and its Resize then resizes this
		/// panel.
		/// </summary>
		public string Text { get { return button.Text; } set { button.Text = value; } }
		
		InnerComponentButton button;
		
		public ComponentButton() {
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			button = new InnerComponentButton();
			// The inner control sits at the panel's origin, and the Resize subscription below
			// keeps the panel exactly its size.
			button.Top = 0; button.Left = 0; button.Parent = this;
			button.Resize += new EventHandler(button_Resize);
			button.Show();
		}
		
		/// <summary>
		/// After remeasuring, the size is copied here as well, because button_Resize only runs when
		/// the inner size actually changes.
		/// </summary>
		public Bitmap[] Images {
			get { return button.Images; }
			set {
				button.Images = value;
				button.MeasureButton();
				Width = button.Width;
				Height = button.Height;
			}
		}
		public Icon[] Icons {
			get { return button.Icons; }
			set {
				button.Icons = value;
				button.MeasureButton();
				Width = button.Width;
				Height = button.Height;
			}
		}
		/// <summary>
		/// This does not remeasure, so the margin only affects the size after a later Images, Icons
		/// or Text assignment.
		/// </summary>
		public bool DisplaceImage {
			set { button.DisplaceImage = value; }
		}
		
		public new Color ForeColor { get { return button.ForeColor; } set { button.ForeColor = value; } }
		public Color ExtraBackColor { get { return button.ExtraBackColor; } set { button.ExtraBackColor = value; } }
		public Color HighlightTextColor { get { return button.HighlightTextColor; } set { button.HighlightTextColor = value; } }
		
		/// <summary>
		/// These let the inner control raise this panel's protected event methods.
		/// </summary>
		public void InvokeClick() { OnClick(new EventArgs()); }
		public void InvokeMouseDown(MouseEventArgs e) { OnMouseDown(e); }
		public void InvokeMouseUp(MouseEventArgs e) { OnMouseUp(e); }
		
		void button_Resize(object sender, EventArgs e) {
			Width = button.Width;
			Height = button.Height;
		}
	}
	
	class InnerComponentButton : Control {
		/// <summary>
		/// True sets a 2-pixel margin on every side. False leaves the current value unchanged, so
		/// the margin cannot be turned off again.
		/// </summary>
		public bool DisplaceImage { set { if(value) nDisplace = 2; } }
		public string Text { get { return strText; } set { strText = value; MeasureButton(); } }
		
		public Color ForeColor { get { return colForeColor; } set { colForeColor = value; } }
		public Color ExtraBackColor { get { return colBackColor; } set { colBackColor = value; } }
		public Color HighlightTextColor { get { return colHighText; } set { colHighText = value; } }
		
		string strText = "";
		int nDisplace = 0;
		bool bMouseDown = false;
		bool bMouseOver = false;
		Color colBackColor = Color.Empty;
		Color colForeColor = SystemColors.ControlText;
		Color colHighText = SystemColors.HighlightText;
		
		public Bitmap[] Images {
			// Builds a new array on every read, in the order normal, hover, pressed.
			get { Bitmap[] i = new Bitmap[3]; i[0] = bmpNormalImage; i[1] = bmpHoverImage; i[2] = bmpDownImage; return i; }
			set {
				// At least three entries are needed, and all three must be non-null. Entries past
				// index 2 are ignored.
				if(value == null) throw new DashboardThemeException("No images were passed to the ComponentButton.");
				if(value.Length < 3) throw new DashboardThemeException("Not enough images were passed to the ComponentButton.");
				if(value[0] == null || value[1] == null || value[2] == null) throw new ArgumentNullException("One of the images passed to the ComponentButton is null.");
				bmpNormalImage = value[0];
				bmpHoverImage = value[1];
				bmpDownImage = value[2];
				MeasureButton();
				Invalidate();
			}
		}
		public Icon[] Icons {
			get { Icon[] i = new Icon[3]; i[0] = icoNormalIcon; i[1] = icoHoverIcon; i[2] = icoDownIcon; return i; }
			set {
				if(value == null) throw new DashboardThemeException("No icons were passed to the ComponentButton.");
				if(value.Length < 3) throw new DashboardThemeException("Not enough icons were passed to the ComponentButton.");
				if(value[0] == null || value[1] == null || value[2] == null) throw new ArgumentNullException("One of the images passed to the ComponentButton is null.");
				icoNormalIcon = value[0];
				icoHoverIcon = value[1];
				icoDownIcon = value[2];
				MeasureButton();
				Invalidate();
			}
		}
		Bitmap bmpNormalImage = null;
		Bitmap bmpHoverImage = null;
		Bitmap bmpDownImage = null;
		Icon icoNormalIcon = null;
		Icon icoHoverIcon = null;
		Icon icoDownIcon = null;
		
		public InnerComponentButton () {
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
		}
		
		/// <summary>
		/// Returns without changing the size until a normal bitmap or icon exists. The width is
		/// image width, twice the margin, a 5-pixel gap and the text width. For example, a 16x16
		/// bitmap with margin 2 and text 40.3 wide gives 16+4+5+40 = 65 by 20. The height never
		/// includes the text.
		/// </summary>
		public void MeasureButton() {
			if(bmpNormalImage == null && icoNormalIcon == null) return;
			if(strText != "") {
				// Requires a window handle; the Graphics object is created for each measurement
				// and released after it.
				Graphics g = CreateGraphics();
				SizeF sizF = g.MeasureString(strText, Font);
				g.Dispose();
				if(bmpNormalImage == null) {
					// Convert.ToInt32 rounds the measured float to the nearest integer rather than
					// truncating it.
					Width = icoNormalIcon.Width + nDisplace * 2 + 5 + Convert.ToInt32(sizF.Width);
					Height = icoNormalIcon.Height + nDisplace * 2;
				} else {
					Width = bmpNormalImage.Width + nDisplace * 2 + 5 + Convert.ToInt32(sizF.Width);
					Height = bmpNormalImage.Height + nDisplace * 2;
				}
			} else {
				if(bmpNormalImage == null) {
					Width = icoNormalIcon.Width + nDisplace * 2;
					Height = icoNormalIcon.Height + nDisplace * 2;
				} else {
					Width = bmpNormalImage.Width + nDisplace * 2;
					Height = bmpNormalImage.Height + nDisplace * 2;
				}
			}
		}
		
		/// <summary>
		/// The pressed state wins over hover. Both pressed and hover draw the text in
		/// HighlightTextColor. The text starts 4 pixels past the image and is centred with integer
		/// halves: height 20 and font height 13 give y = 10 - 6 = 4.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			if(bmpNormalImage == null && icoNormalIcon == null) return;
			
			int imgWidth;
			if(bmpNormalImage == null) imgWidth = icoNormalIcon.Width;
			else imgWidth = bmpNormalImage.Width;
			
			if(bmpNormalImage == null) {
				if(bMouseDown) {
					e.Graphics.DrawIcon(icoDownIcon, nDisplace, nDisplace);
					e.Graphics.DrawString(strText, Font, new SolidBrush(colHighText), imgWidth + 4, (Height / 2) - (Font.Height / 2));
				} else if(bMouseOver) {
					// The hover background is filled only when ExtraBackColor has been set to
					// something other than Color.Empty.
					if(colBackColor != Color.Empty) e.Graphics.FillRectangle(new SolidBrush(colBackColor), 0, 0, Width, Height);
					e.Graphics.DrawIcon(icoHoverIcon, nDisplace, nDisplace);
					e.Graphics.DrawString(strText, Font, new SolidBrush(colHighText), imgWidth + 4, (Height / 2) - (Font.Height / 2));
				} else {
					e.Graphics.DrawIcon(icoNormalIcon, nDisplace, nDisplace);
					e.Graphics.DrawString(strText, Font, new SolidBrush(colForeColor), imgWidth + 4, (Height / 2) - (Font.Height / 2));
				}
			} else {
				ImageAttributes imgAttrib = new ImageAttributes();
				// A key range from fuchsia to fuchsia makes exactly that colour transparent in the
				// drawn bitmaps.
				imgAttrib.SetColorKey(System.Drawing.Color.Fuchsia, System.Drawing.Color.Fuchsia);
				if(bMouseDown) {
					e.Graphics.DrawImage(bmpDownImage, new Rectangle(nDisplace, nDisplace, bmpDownImage.Width, bmpDownImage.Height), 0, 0, bmpDownImage.Width, bmpDownImage.Height, GraphicsUnit.Pixel, imgAttrib);
					e.Graphics.DrawString(strText, Font, new SolidBrush(colHighText), imgWidth + 4, (Height / 2) - (Font.Height / 2));
				} else if(bMouseOver) {
					if(colBackColor != Color.Empty) e.Graphics.FillRectangle(new SolidBrush(colBackColor), 0, 0, Width, Height);
					e.Graphics.DrawImage(bmpHoverImage, new Rectangle(nDisplace, nDisplace, bmpHoverImage.Width, bmpHoverImage.Height), 0, 0, bmpHoverImage.Width, bmpHoverImage.Height, GraphicsUnit.Pixel, imgAttrib);
					e.Graphics.DrawString(strText, Font, new SolidBrush(colHighText), imgWidth + 4, (Height / 2) - (Font.Height / 2));
				} else {
					e.Graphics.DrawImage(bmpNormalImage, new Rectangle(nDisplace, nDisplace, bmpNormalImage.Width, bmpNormalImage.Height), 0, 0, bmpNormalImage.Width, bmpNormalImage.Height, GraphicsUnit.Pixel, imgAttrib);
					e.Graphics.DrawString(strText, Font, new SolidBrush(colForeColor), imgWidth + 4, (Height / 2) - (Font.Height / 2));
				}
				imgAttrib.Dispose();
			}
		}
		
		protected override void OnMouseDown(MouseEventArgs e) {
			bMouseDown = true;
			base.OnMouseDown(e);
			((ComponentButton)Parent).InvokeMouseDown(e);
			Invalidate();
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			bMouseDown = false;
			base.OnMouseUp(e);
			// A NullReferenceException from this call, such as when Parent is null, is ignored so
			// the pressed state still clears and repaints.
			try { ((ComponentButton)Parent).InvokeMouseUp(e); } catch(NullReferenceException) {};
			Invalidate();
		}
		protected override void OnMouseEnter(EventArgs e) {
			bMouseOver = true;
			base.OnMouseEnter(e);
			Invalidate();
		}
		protected override void OnMouseLeave(EventArgs e) {
			bMouseOver = false;
			base.OnMouseLeave(e);
			Invalidate();
		}
		/// <summary>
		/// The base method is not called, so only the panel's Click is raised, not this control's
		/// own.
		/// </summary>
		protected override void OnClick(EventArgs e) {
			((ComponentButton)Parent).InvokeClick();
		}
	}
}
