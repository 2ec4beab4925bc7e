namespace QuaviLor.Dashboard.Components
{
	using System;
	using System.Threading;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using System.Runtime.InteropServices;
	using QuaviLor.Dashboard.Components.Controls;
	using QuaviLor.Dashboard.Components.Attributes;

	public class ComponentControl : System.Windows.Forms.UserControl, IComponentInterface
	{
		[DllImport("user32.dll")]
		public static extern uint FindWindow(string ClassName, string WindowName);

		[DllImport("user32.dll")]
		public static extern int GetWindowRect(int hwnd, ref RECT rc);

		[DllImport("user32.dll")]
		private static extern int SendMessage(int _WindowHandler, int _WM_USER, int _data, int _id);

		public bool Closed { get { return bClosed; } set { bClosed = value; } }

		public bool SuppressContainerCalls { set { bSuppressContainerCalls = value; } }

		public bool AllowPinning { set { bAllowPinning = value; } }

		/// <summary>
		/// The current pin location of the control (Top, Bottom, or None)
		/// </summary>
		public string PinLocation
		{
			set
			{
				strPinLocation = value;
			}
		}

		/// <summary>
		/// Gets this component's relative location in its container's components
		/// </summary>
		public int LocationInStack
		{
			get
			{
				// This requires Parent to implement IMainForm. Otherwise the cast throws.
				return ((IMainForm)this.Parent).GetMyLocation(this.Tag);
			}
		}

		/// <summary>
		/// Specifies whether or not this control has any preferences
		/// </summary>
		public bool HasPrefs
		{
			get { return bHasPrefs; }
			set { bHasPrefs = value; }
		}

		/// <summary>
		/// specifies whether or not this component needs a restart to uninstall and/or update.
		/// </summary>
		public bool RestartRequiredOnInstall
		{
			get { return bRestartRequiredOnInstall; }
			set { bRestartRequiredOnInstall= value; }
		}

		public bool IsDesigning
		{
			set
			{
				bIsDesigning = value;
				// Leaving design mode turns on AllowDrop, so panels become drop targets only after
				// that.
				if(value == false)
					this.AllowDrop = true;
			}
		}

		private string strPinLocation = "None";

		private System.Timers.Timer maxMinTimer = new System.Timers.Timer();
		private System.Timers.Timer resizeTimer = new System.Timers.Timer();
		private bool bAllowPinning = true;
		/// <summary>
		/// All drag handlers do nothing while this is true.
		/// </summary>
		private bool bIsDesigning = true; // make default true.. if we miss it, we don't get checked, but it gets set anyway

		private System.Drawing.Imaging.ImageFormat iconFormat;

		private MovingDirectionEnum MovingDirection = MovingDirectionEnum.None;
		private System.Collections.ArrayList alIcons = new System.Collections.ArrayList();

		private string strTitle;
		private System.Drawing.Point ptLastDown = System.Drawing.Point.Empty;
		private System.Windows.Forms.Panel maxMinPanel;
		private bool bRestartRequiredOnInstall = false;
		QuaviLor.Dashboard.Components.Controls.ComponentButton maxMinButton;
		/// <summary>
		/// -1 means no animated resize target is pending.
		/// </summary>
		private int ResizeHeight = -1;
		private bool bSuppressContainerCalls = false;
		protected PrefsClass mainPrefs = new PrefsClass();
		private InstalledFeature myFeature;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// gets the height of the control in its default,
		/// initial, expanded location or in prefs, if set
		/// you must use this property if you have a variable-height
		/// component
		/// </summary>
		private int nInitialHeight = 100;
		public virtual int InitialHeight
		{
			get { return nInitialHeight; }
			set { nInitialHeight = value; }
		}

		/// <summary>
		/// specifies whether or not your control needs preferences.
		/// </summary>
		private bool bHasPrefs = false;

		private int nTag = -1;
		public int Tag
		{
			get { return nTag; }
			set { nTag = value; }
		}

		protected string strClassName = "";

		/// <summary>
		/// gets the full class name of the component
		/// </summary>
		public string ClassName
		{
			get 
			{ 
				// This always returns an empty string. strClassName is not used.
				return "";
			}
		}

		/// <summary>
		/// gets or sets the component control title
		/// </summary>
		public string ComponentTitle
		{
			set
			{	
				strTitle = value;
			}
			get
			{
				return strTitle;
			}
		}

		/// <summary>
		/// Checks or sets whether your control is closed or open
		/// </summary>
		private bool bClosed = false;

		//+ V2
		protected System.Drawing.Bitmap v2bmpMainBackground;
		protected System.Drawing.Bitmap v2bmpComponentBackground;
		protected System.Drawing.Bitmap v2bmpComponentTitleBar;
		protected System.Drawing.Bitmap v2bmpMinimizeButton;
		protected System.Drawing.Bitmap v2bmpMaximizeButton;
		protected System.Drawing.Bitmap v2bmpMinimizeButtonDown;
		protected System.Drawing.Bitmap v2bmpMaximizeButtonDown;
		protected System.Drawing.Bitmap v2bmpMinimizeButtonHighlight;
		protected System.Drawing.Bitmap v2bmpMaximizeButtonHighlight;
		protected System.Drawing.Color v2colTextColor;
		protected System.Drawing.Color v2colTitleColor;
		protected System.Drawing.Color v2colHighlight;
		protected System.Drawing.Font v2fonComponentFont;

		public System.Drawing.Bitmap ComponentBackgroundImage
		{
			get { return v2bmpComponentBackground; }
		}

		public System.Drawing.Color ComponentTextColor
		{
			get { return v2colTextColor; }
			set { v2colTextColor = value; }
		}

		public System.Drawing.Color ComponentTitleColor
		{
			get { return v2colTitleColor; }
			set { v2colTitleColor = value; }
		}

		public System.Drawing.Color ComponentTextHighlight
		{
			get { return v2colHighlight; }
			set { v2colHighlight = value; }
		}

		public System.Drawing.Font ComponentFont
		{
			get { return v2fonComponentFont; }
			set { v2fonComponentFont = value; }
		}

		public bool V2BDrawSeparatorLines
		{
			set { v2bDrawSeparatorLines = value; }
		}

		public System.Drawing.Bitmap V2BmpMainBackground
		{
			set { v2bmpMainBackground = value; }
		}

		public System.Drawing.Bitmap V2BmpComponentBackground
		{
			set { v2bmpComponentBackground = value; }
		}

		public System.Drawing.Bitmap V2BmpComponentTitleBar
		{
			set { v2bmpComponentTitleBar = value; }
		}

		public System.Drawing.Bitmap V2BmpMinimizeButton
		{
			set { v2bmpMinimizeButton = value; }
		}

		public System.Drawing.Bitmap V2BmpMinimizeButtonDown
		{
			set { v2bmpMinimizeButtonDown = value; }
		}

		public System.Drawing.Bitmap V2BmpMinimizeButtonHighlight
		{
			set { v2bmpMinimizeButtonHighlight = value; }
		}

		public System.Drawing.Bitmap V2BmpMaximizeButton
		{
			set { v2bmpMaximizeButton = value; }
		}

		public System.Drawing.Bitmap V2BmpMaximizeButtonDown
		{
			set { v2bmpMaximizeButtonDown = value; }
		}

		public System.Drawing.Bitmap V2BmpMaximizeButtonHighlight
		{
			set { v2bmpMaximizeButtonHighlight = value; }
		}

		//+ v2 backwards-compat. functions
		protected bool bSuspend = false;
		
		protected bool v2bDrawSeparatorLines = true;
		
		/// <summary>
		/// Gets or sets what screen side this is attached to
		/// </summary>
		private string strSide = "Right";
		public string ScreenSide
		{
			get { return this.strSide; }
			set { this.strSide = value; }
		}

		private string strBrowserLocation = "";
		protected System.Windows.Forms.ContextMenu thisComponentMenu;

		/// <summary>
		/// The location of your browser, in case you're doing something that needs it.
		/// </summary>
		public string BrowserLocation
		{
			get { return strBrowserLocation; }
			set { strBrowserLocation = value; }
		}

		/// <summary>
		/// Contains the location of the feature this component is representing in the
		/// feature list
		/// </summary>
		public InstalledFeature MyFeature
		{
			get {return myFeature;}
			set {myFeature = value;}
		}

		//+ v3
		private int nLastHeight = 0;
		public int LastHeight
		{
			get { return nLastHeight; }
			set { nLastHeight = value; }
		}

		/// <summary>
		/// constructor, sets control visibility to invisible, sets double-buffering on to reduce redraw flicker
		/// </summary>
		public ComponentControl()
		{
			this.InitializeComponent();
			this.Visible = false;
			// All painting happens in the Paint handler with double buffering, which, together
			// with PaintControlV2's own buffer, reduces flicker during the 2-pixel animation
			// steps.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true); 
			this.SetStyle(ControlStyles.UserPaint, true);
			// Lime is the back colour, and DragOver also paints with it.
			this.BackColor = Color.Lime; // we use lime instead of transparent or else we have overlappy issues. No transparent controls.
		}

		/// <summary>
		/// disposes allocated objects
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
				// The animation timers stop with the control.
				maxMinTimer.Dispose();
				resizeTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// called when control is first initialized, good for allocating resources before handling OnFormLoaded
		/// </summary>
		public virtual void InitializeControl()
		{
			// The button takes the minimize images that exist at this point, so theme bitmaps
			// should be set before this call. CheckThemeElements can refresh them later.
			InitializeMaxMinButton();

//			Create tick timer; its ticks run on the UI thread through this control, as they resize it
			maxMinTimer.AutoReset = true;
			maxMinTimer.Interval = 20d; // 20ms delay between ticks
			maxMinTimer.SynchronizingObject = this;
			maxMinTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.maxMinTimer_Elapsed);

			resizeTimer.AutoReset = true;
			resizeTimer.Interval = 20d;
			resizeTimer.SynchronizingObject = this;
			resizeTimer.Elapsed +=new System.Timers.ElapsedEventHandler(this.resizeTimer_Elapsed);
		}

		/// <summary>
		/// called after the component is installed for the first time after being downloaded from the
		/// control library
		/// </summary>
		public virtual void ComponentInstalled()
		{
		}


		//- Maximize/minimize functions
		private void InitializeMaxMinButton()
		{
			this.maxMinPanel = new System.Windows.Forms.Panel();

			maxMinPanel.Parent = this;
			maxMinPanel.BackColor = System.Drawing.Color.Transparent;
			// The 13x13 button sits 2 pixels from the top and right edges. Its anchors keep it
			// aligned when the width changes.
			maxMinPanel.Left = this.Width - 15;
			maxMinPanel.Top = 2;
			maxMinPanel.Width = 13;
			maxMinPanel.Height = 13;
			maxMinPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			maxMinPanel.Show();

			this.maxMinButton = new ComponentButton();
			maxMinButton.Parent = maxMinPanel;
			maxMinButton.Left = 0;
			maxMinButton.Top = 0;
			maxMinButton.Images = new System.Drawing.Bitmap[3] { v2bmpMinimizeButton, v2bmpMinimizeButtonHighlight, v2bmpMinimizeButtonDown };
			maxMinButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			maxMinButton.BringToFront();
			maxMinButton.Click += new EventHandler(this.maxMinButton_Click);
			maxMinButton.Show();
		}


		//- Control customization/events
		/// <summary>
		/// called when form begins shutdown and wants all visible controls closed
		/// put your resource deallocation code here instead of dispose.
		/// </summary>
		public virtual void ClosingComponent()
		{
		}

		/// <summary>
		/// called when you're switching screen sides.
		/// </summary>
		public virtual void SwitchingSide()
		{
		}

		/// <summary>
		/// this sets up the basic context menu
		/// it sets up the following:
		///   preferences, if your component has any
		///   pin/unpin
		///   suspend, if your component is suspendable
		///   remove this component
		/// if you want to change what shows up in the menu,
		/// feel free to customize this.
		/// you can call menu.MenuItems.Add(MenuItem) to add an item to the menu you create on load
		/// </summary>
		public virtual void CreateComponentMenu()
		{
			thisComponentMenu = new ContextMenu();

			// For all custom attributes applied to this class:
			object[] attribs = this.GetType().GetCustomAttributes(false);
			if(attribs != null)
			{
				foreach(object o in attribs)
				{		
					if(o is QuaviLor.Dashboard.Components.Attributes.HasPrefsAttribute)
					{
						thisComponentMenu.MenuItems.Add(new MenuItem("Preferences", new System.EventHandler(this.ShowPrefsClick)));
						thisComponentMenu.MenuItems.Add(new MenuItem("-")); // last thing on top half of menu
					}
				}
			}
			// Pinned panels get an Unpin item unless they carry FixedLocationAttribute. Unpinned
			// panels get a Pin submenu with Top and Bottom.
			if(this.strPinLocation == "Top" | this.strPinLocation == "Bottom")
			{
				// Check if this is a "fixed location" component:

				bool bFixedLocation = false;

				object[] attribs2 = this.GetType().GetCustomAttributes(false);
				foreach(object o in attribs2)
				{		
					if(o is QuaviLor.Dashboard.Components.Attributes.FixedLocationAttribute)
					{
						bFixedLocation = true;
					}
				}
				if(!bFixedLocation)
					thisComponentMenu.MenuItems.Add(new MenuItem("Unpin Component", new System.EventHandler(this.Unpin)));
			}
			else
			{
				// This parent item has no handler of its own. Its two submenu items are added to
				// whichever item was added last.
				thisComponentMenu.MenuItems.Add(new MenuItem("Pin Component"));
				thisComponentMenu.MenuItems[thisComponentMenu.MenuItems.Count - 1].MenuItems.Add("Top", new System.EventHandler(this.PinToTop));
				thisComponentMenu.MenuItems[thisComponentMenu.MenuItems.Count - 1].MenuItems.Add("Bottom", new System.EventHandler(this.PinToBottom));
			}

			if(attribs != null)
			{
				foreach(object o in attribs)
				{		
					if(o is QuaviLor.Dashboard.Components.Attributes.CanSuspendAttribute)
						thisComponentMenu.MenuItems.Add(new MenuItem("Suspend this Component", new System.EventHandler(this.SuspendClick)));
				}
			}
			thisComponentMenu.MenuItems.Add(new MenuItem("Remove this Component", new System.EventHandler(this.ComponentControl_RemoveThisComponent)));
		}

		private void PinToTop(object sender, System.EventArgs e)
		{
			if(!this.bSuppressContainerCalls)
				((IMainForm)this.Parent).PinComponent(this, "Top");
		}
		private void PinToBottom(object sender, System.EventArgs e)
		{
			if(!this.bSuppressContainerCalls)
				((IMainForm)this.Parent).PinComponent(this, "Bottom");
		}
		private void Unpin(object sender, System.EventArgs e)
		{
			if(!this.bSuppressContainerCalls)
				((IMainForm)this.Parent).UnpinComponent(this);
		}

		/// <summary>
		/// this method is called when the user hits the "preferences"
		/// on the control, and your control has preferences associated
		/// with it.
		/// </summary>
		public virtual void ShowPreferences()
		{
		}

		/// <summary>
		/// called when the control is suspended and is unneeded
		/// </summary>
		public virtual void SuspendComponent()
		{
			this.bSuspend = true;

			// The menu is found by its visible text, so renaming these labels in
			// CreateComponentMenu also requires changing this method, ResumeComponent and
			// SuspendClick.
			for(int c = 0; c < this.thisComponentMenu.MenuItems.Count; c++)
				if(this.thisComponentMenu.MenuItems[c].Text == "Suspend this Component")
					this.thisComponentMenu.MenuItems[c].Text = "Resume this Component";
		}
		
		/// <summary>
		/// called when the control is resumed from suspension and is needed
		/// </summary>
		public virtual void ResumeComponent()
		{
			this.bSuspend = false;

			for(int c = 0; c < this.thisComponentMenu.MenuItems.Count; c++)
				if(this.thisComponentMenu.MenuItems[c].Text == "Resume this Component")
					this.thisComponentMenu.MenuItems[c].Text = "Suspend this Component";
		}


		public virtual ComponentMessageResult ReceiveMessage(string ComponentClass, ComponentMessage Message)
		{
			return ComponentMessageResult.Unsupported;
		}

		public virtual void CheckThemeElements()
		{
			if(this.bClosed)
			{
				this.maxMinButton.Images = new System.Drawing.Bitmap[3] { v2bmpMaximizeButton, v2bmpMaximizeButtonHighlight, v2bmpMaximizeButtonDown };
			}
			else
			{
				this.maxMinButton.Images = new System.Drawing.Bitmap[3] { v2bmpMinimizeButton, v2bmpMinimizeButtonHighlight, v2bmpMinimizeButtonDown };
			}
		}

		protected System.Drawing.Point CalculateFormLocation(int FormWidth, int FormHeight)
		{
			int y = -1;
			int	x = -1;
			RECT rcWin = new RECT();

			// The host window is found by its exact caption text, so if that caption changes, the
			// handle will not match and the rectangle stays zeroed.
			uint hWindow = FindWindow(null, "Codename: Dashboard");

			GetWindowRect(System.Convert.ToInt32(hWindow), ref rcWin);


			// A left edge of 0 is taken to mean the host window sits at the left screen edge, so
			// the popup opens at x = the sidebar width instead of to the left of the window.
			if(rcWin.left == 0)
				x = QuaviLor.Dashboard.UI.MainForm.SidebarWidth;
			else
				x = rcWin.left - FormWidth;

			// The popup's vertical position is this panel's Top plus its parent's and
			// grandparent's Top, so this assumes exactly two levels of nesting between the panel
			// and the screen.
			y = this.Top + this.Parent.Top + this.Parent.Parent.Top;

			// If the popup would run past the bottom of the primary screen's working area, it is
			// flipped upward. For example, with y = 900, FormHeight = 300, Height = 100 and the
			// bottom at 1040, y becomes 900 - 300 + 100 = 700, so the popup's bottom lines up with
			// the panel's bottom.
			if (y + FormHeight > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Bottom)
			{
				y -= FormHeight;
				y += this.Height;
			}		

			return new Point(x, y);
		}

		protected int FindComponent(string ComponentClass)
		{
			if(! this.bSuppressContainerCalls)
				return ((IMainForm)this.Parent).FindComponent(ComponentClass);
			else
				return -1;
		}

		protected ComponentMessageResult SendMessage(int TargetTag, ComponentMessage Message)
		{
			if(! this.bSuppressContainerCalls)
				return ((IMainForm)this.Parent).RelayMessage(this.Tag, TargetTag, Message);
			else
				return ComponentMessageResult.NotSent;
		}

		/// <summary>
		/// The timer is stopped before the equality check, so a call with the current height still
		/// cancels an animated resize that is in progress, and ends its direction.
		/// </summary>
		protected void ResizeComponentTo(int NewHeight)
		{
			// only start a resize if the height actually changes
			resizeTimer.Stop();
			if(this.Height == NewHeight)
			{
				if(this.ResizeHeight != -1)
				{
					this.ResizeHeight = -1;
					this.MovingDirection = MovingDirectionEnum.None;
				}
				return;
			}

			// While the panel is collapsed, the new height is only saved as LastHeight and is
			// applied the next time the panel expands.
			if(this.bClosed)
				this.LastHeight = NewHeight;
			else
			{
				this.ResizeHeight = NewHeight;

				if(this.Height < NewHeight)
				{
					this.MovingDirection = MovingDirectionEnum.Maximize;
					this.resizeTimer.Start();
				}
				else
				{
					this.MovingDirection = MovingDirectionEnum.Minimize;
					resizeTimer.Start();
				}
			}
		}

		/// <summary>
		/// This function is called if you want to resize your control without an animation transition
		/// </summary>
		/// <param name="NewHeight">height to resize to</param>
		protected void ResizeComponentToNoAnim(int NewHeight)
		{
			if(this.Height == NewHeight) return;

			if(this.bClosed)
				this.LastHeight = NewHeight;
			else
			{
				this.Height = NewHeight;
				this.ComponentResize();
			}
		}

		/// <summary>
		/// called when the control has finished minimizing.
		/// </summary>
		public virtual void ComponentMinimized()
		{
			this.bClosed = true;
		}

		/// <summary>
		/// called when the control has finished maximizing.
		/// </summary>
		public virtual void ComponentMaximized()
		{
			this.bClosed = false;
		}

		private void InitializeComponent()
		{
			// 
			// ComponentControl
			// 
			this.Name = "ComponentControl";
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.ComponentControl_DragEnter);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ComponentControl_Paint);
			this.DragLeave += new System.EventHandler(this.ComponentControl_DragLeave);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.ComponentControl_DragDrop);
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.ComponentControl_DragOver);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ComponentControl_MouseMove);
			this.MouseLeave += new System.EventHandler(this.ComponentControl_MouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ComponentControl_MouseDown);

		}

		protected void ComponentResize()
		{
			// When calls to the container are allowed, a null Parent, or a failure inside the
			// host, is swallowed here, because this is called on every animation tick.
			if(!this.bSuppressContainerCalls)
			try
			{
				((IMainForm)this.Parent).ComponentResize(this.Tag);
			}
			catch(System.NullReferenceException e)
			{
			}
		}

		protected void ComponentPrefs()
		{
			if(!this.bSuppressContainerCalls)
				((IMainForm)this.Parent).ComponentPrefs(this.Tag);
		}

		protected void HaltAutoHide()
		{
			if(! this.bSuppressContainerCalls)
				((IMainForm)this.Parent).HaltAutoHide();
		}

		protected void ResumeAutoHide()
		{
			if(! this.bSuppressContainerCalls)
				((IMainForm)this.Parent).ResumeAutoHide();
		}

		public virtual void ComponentControl_MouseDown(object sender
			, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
				this.ptLastDown = new Point(e.X, e.Y);

			// If Show throws NullReferenceException, it is tried once more. A second failure is
			// not caught.
			if(e.Button == MouseButtons.Right && thisComponentMenu != null)
			{
				try
				{
					thisComponentMenu.Show(this, new Point(e.X, e.Y));
				}
				catch(System.NullReferenceException exc)
				{
					// the menu may not have been correctly initialised yet, so try again.
					thisComponentMenu.Show(this, new Point(e.X, e.Y));
				}
			}
		}

		private void ComponentControl_RemoveThisComponent(object sender, System.EventArgs e)
		{
		
			if(! this.bSuppressContainerCalls)
			{
				// This throws if MyFeature was never set.
				string classname = myFeature.DLLName;
				((IMainForm)this.Parent).RemoveSingleComponent(this.nTag);
			}
		}

		private void PaintControlV2(object sender, PaintEventArgs e)
		{
			// Everything is drawn into an off-screen bitmap first and copied to the screen in one
			// DrawImage call at the end.
			System.Drawing.Bitmap newBuffer = new Bitmap(this.Width, this.Height);
			System.Drawing.Graphics bufferGraphics = System.Drawing.Graphics.FromImage(newBuffer);
			SolidBrush textBrush = new SolidBrush(v2colTextColor);
			SolidBrush titleBrush = new SolidBrush(v2colTitleColor);
			Pen sepPen = new Pen(v2colTextColor);
			// Preferences are deserialized again on every paint, which puts disk or parse work on
			// the paint path.
			PrefsSerializer.Deserialize(ref this.mainPrefs);

			try
			{
			// The title bar is drawn first. A missing bitmap (null) or a Graphics object in use
			// elsewhere (InvalidOperationException) ends the paint early, so nothing is copied to
			// the screen for this frame.
			bufferGraphics.DrawImage(this.v2bmpComponentTitleBar, 0, 0, this.Width, this.v2bmpComponentTitleBar.Height);
			}
			catch(System.NullReferenceException)
			{
				return;
			}
			catch(System.InvalidOperationException)
			{
				return;
			}
			int offset = 0;

			offset = this.v2bmpComponentTitleBar.Height;


			try
			{
				// The background is tiled downward from just under the title bar. The loop runs
				// one tile past Height, so the last partial strip is still covered.
				for (  offset = this.v2bmpComponentTitleBar.Height; 
					offset < (this.Height + this.v2bmpComponentBackground.Height); 
					offset += this.v2bmpComponentBackground.Height 
					)
				{		
					// Each tile is drawn at the background bitmap's own height, so the strips meet.
					bufferGraphics.DrawImage(this.v2bmpComponentBackground, 0, offset, this.Width, this.v2bmpComponentBackground.Height); // Draw background as well
				}

			}
			catch(System.InvalidOperationException exc)
			{
			}

			if(this.v2bDrawSeparatorLines)
			{
				if(this.Tag == 0) // only the first component draws a top line, so lines don't repeat
					bufferGraphics.DrawLine(sepPen, 0, 0, this.Width, 0);

				// No bottom separator is drawn while the panel is expanding, so the line does not
				// appear in the middle of the growing area.
				if(this.MovingDirection != MovingDirectionEnum.Maximize)
					bufferGraphics.DrawLine(sepPen, 0, this.Height - 1, this.Width, this.Height - 1);
			}

			// The title starts at x = 24 to leave room for the 16-pixel icon drawn at x = 4.
			bufferGraphics.DrawString(this.strTitle, this.ComponentFont, titleBrush, 24, 2);

			// Icons are read from the class attributes only once, on the first paint that finds
			// the list empty. The format saved is the one from the last icon attribute.
			if(this.alIcons.Count == 0)
			{
				object[] attribs = this.GetType().GetCustomAttributes(false);
				if(attribs != null)
				{
					foreach(object o in attribs)
					{		
						if(o is QuaviLor.Dashboard.Components.Attributes.ComponentIconAttribute)
						{
							alIcons.Add(((QuaviLor.Dashboard.Components.Attributes.ComponentIconAttribute)o).Value);
							iconFormat = ((QuaviLor.Dashboard.Components.Attributes.ComponentIconAttribute)o).Format;
						}
					}
				}
			}

			// transparent icons
			if(alIcons.Count > 0)
				if (alIcons[0] is System.Drawing.Bitmap)
					if (iconFormat == System.Drawing.Imaging.ImageFormat.Bmp)
					{
						System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
						ia.SetColorKey(Color.Fuchsia, Color.Fuchsia);
						bufferGraphics.DrawImage(alIcons[0] as Bitmap, new Rectangle(4, 2, 16, 16), 0, 0, 16, 16, System.Drawing.GraphicsUnit.Pixel, ia);
						ia.Dispose();
					}
					else
						bufferGraphics.DrawImage(alIcons[0] as Bitmap, 4, 2, 16, 16);
				else
					if(alIcons[0] is System.Drawing.Icon)
						bufferGraphics.DrawIcon(alIcons[0] as Icon, new Rectangle(4, 2, 16, 16));

			e.Graphics.DrawImage(newBuffer, 0, 0);
			// The buffer and the drawing objects made for this paint are released.
			bufferGraphics.Dispose();
			newBuffer.Dispose();
			textBrush.Dispose();
			titleBrush.Dispose();
			sepPen.Dispose();
		}

		public virtual void ComponentControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
				this.PaintControlV2(sender, e);
		}

		private void SuspendClick(object sender, System.EventArgs e)
		{
			if(((MenuItem)sender).Text == "Suspend this Component")
				SuspendComponent();
			else if(((MenuItem)sender).Text == "Resume this Component")
				ResumeComponent();
		}

		private void ShowPrefsClick(object sender, System.EventArgs e)
		{
			this.ShowPreferences();
		}

		private void ComponentControl_DragEnter(object sender
			, System.Windows.Forms.DragEventArgs e)
		{
			if(this.bIsDesigning)
				return;
			if(e.Data.GetDataPresent("QuaviLor.Dashboard.Components.ComponentDropItem"))
			{
				object data = e.Data.GetData("QuaviLor.Dashboard.Components.ComponentDropItem");
				// Move is allowed only between panels that share a pin location, so a panel cannot
				// be dragged between the pinned and unpinned groups this way.
				if(((ComponentDropItem)data).PinLocation == this.strPinLocation)
					e.Effect = DragDropEffects.Move;
			}
		}

		private void ComponentControl_DragDrop(object sender
			, System.Windows.Forms.DragEventArgs e)
		{
			if(this.bIsDesigning)
				return;
			if(this.bSuppressContainerCalls)
				return;
			// GetData is cast without a null check, so a drop of any other data type throws here.
			object data = e.Data.GetData("QuaviLor.Dashboard.Components.ComponentDropItem");
			int nSourceTag = ((ComponentDropItem)data).Tag;
			string strSourcePinLocation = ((ComponentDropItem)data).PinLocation;

			if(strSourcePinLocation == this.strPinLocation)
			{
				((IMainForm)this.Parent).ComponentDragged(this.Tag, nSourceTag);
				this.Invalidate();
			}
			// When a panel is dropped on itself, it is only repainted.
			if(Tag == ((ComponentDropItem)data).Tag)
				this.Invalidate();
		}

		private void ComponentControl_MouseMove(object sender
			, System.Windows.Forms.MouseEventArgs e)
		{
			// A drag starts when the mouse has moved more than 4 pixels from the press point on
			// either axis, so a panel can be dragged straight up or down.
			if(e.Button == MouseButtons.Left)
			if(e.X > (this.ptLastDown.X + 4) | e.X < (this.ptLastDown.X - 4) 
			   || e.Y > (this.ptLastDown.Y + 4) | e.Y < this.ptLastDown.Y - 4)
			{
				// The drag payload carries this panel's Tag and pin group. Drop targets accept it
				// only within the same pin group.
				ComponentDropItem dragPayload = new ComponentDropItem(this.Tag, this.strPinLocation);

				this.DoDragDrop(dragPayload, DragDropEffects.Move);
			}
		}

		private void ComponentControl_DragLeave(object sender, System.EventArgs e)
		{
			if(this.bIsDesigning)
				return;

			this.Invalidate();
		}

		private void ComponentControl_MouseLeave(object sender, System.EventArgs e)
		{
		}

		private void ComponentControl_DragOver(object sender
			, System.Windows.Forms.DragEventArgs e)
		{
			object data = e.Data.GetData("QuaviLor.Dashboard.Components.ComponentDropItem");
			if(data != null && this.strPinLocation == ((ComponentDropItem)data).PinLocation)
			{
				if(this.bIsDesigning)
					return;
				System.Drawing.Graphics g = this.CreateGraphics();
				// This draws a 2-pixel lime strip across the top of the panel as a drop-position
				// marker. Lime is the control's background colour.
				g.FillRectangle(Brushes.Lime, 0, 0, this.Width, 2);


				g.Dispose();
			}
		}

		/// <summary>
		/// A click is ignored while an animation is running, so a second click cannot start a
		/// second timer run.
		/// </summary>
		private void maxMinButton_Click(object sender, System.EventArgs e)
		{
			if(this.MovingDirection == MovingDirectionEnum.None)
			{
				if(this.bClosed)
				{
					MovingDirection = MovingDirectionEnum.Maximize;
					maxMinTimer.Start();
				}
				else
				{
					// Before collapsing, the current height is saved so that expanding can return
					// to it. The panel is also sent to the back of the z-order.
					this.SendToBack();
					this.LastHeight = this.Height;
					MovingDirection = MovingDirectionEnum.Minimize;
					maxMinTimer.Start();
				}
				this.Invalidate();
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if(! this.bSuppressContainerCalls)
				((IMainForm)this.Parent).ScrollWheelMoved(e.Delta);
		}

		/// <summary>
		/// This runs every 20 ms, on the UI thread through the timer's SynchronizingObject. Each
		/// tick moves the height by 2 pixels, so opening from 19 to 119 takes about 50 ticks, or
		/// roughly one second.
		/// </summary>
		private void maxMinTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if(this.MovingDirection == MovingDirectionEnum.Maximize)
			{
				// When expanding, the height stops at LastHeight, the height saved just before
				// collapsing. It is clamped in case the 2-pixel steps go past it.
				if(this.Height >= this.LastHeight)
				{

					this.Height = this.LastHeight;
					maxMinTimer.Stop();
					this.MovingDirection = MovingDirectionEnum.None;
					this.bClosed = false;
					this.ComponentResize();
					
					this.Invalidate();
					this.Refresh();

					// The host is told that the resize finished, and then that the panel expanded
					// or collapsed. After that the button images are swapped and the virtual hook
					// runs last, so overrides see the final state.
					if (!this.bSuppressContainerCalls)
					{
						((IMainForm)this.Parent).ComponentResizeDone();
						((IMainForm)this.Parent).ComponentMaximized(this.nTag);
					}

					this.maxMinButton.Images = new System.Drawing.Bitmap[3] { v2bmpMinimizeButton, v2bmpMinimizeButtonHighlight, v2bmpMinimizeButtonDown };

					this.ComponentMaximized();
				}
				else
				{
					this.Height += 2;
					this.ComponentResize();
				}
			}
			else if (this.MovingDirection == MovingDirectionEnum.Minimize)
			{
				// 19 pixels is the collapsed height, which leaves only the title bar visible.
				if(this.Height <= 19)
				{
					this.Height = 19;
					maxMinTimer.Stop();
					
					MovingDirection = MovingDirectionEnum.None;
					this.bClosed = true;
					this.ComponentResize();
					this.Invalidate();
					this.Refresh();

					if (!this.bSuppressContainerCalls)
					{
						((IMainForm)this.Parent).ComponentResizeDone();
						((IMainForm)this.Parent).ComponentMinimized(this.nTag);
					}

					this.maxMinButton.Images = new System.Drawing.Bitmap[3] { v2bmpMaximizeButton, v2bmpMaximizeButtonHighlight, v2bmpMaximizeButtonDown };

					this.ComponentMinimized();
				}
				else
				{
					this.Height -= 2;
					this.ComponentResize();
				}
			}
		}

		/// <summary>
		/// ResizeHeight of -1 is the "no target" marker. It is reset to -1 and LastHeight is
		/// updated when a resize finishes.
		/// </summary>
		private void resizeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// A tick with no target stops the timer and clears the direction.
			if(this.ResizeHeight == -1) // We have no resize height at all.
			{
				this.resizeTimer.Stop();
				this.MovingDirection = MovingDirectionEnum.None;
			}

			else if(this.MovingDirection == MovingDirectionEnum.Maximize)
			{
				if(this.Height >= this.ResizeHeight) // past it
				{
					this.ResizeHeight = -1;
					this.resizeTimer.Stop();
					this.MovingDirection = MovingDirectionEnum.None;
					this.LastHeight = this.Height;
					this.ComponentResize();
					this.Invalidate();
					this.Refresh();
					if (!this.bSuppressContainerCalls)
						((IMainForm)this.Parent).ComponentResizeDone();
				}
				else // not yet
				{
					this.Height += 2;
					this.ComponentResize();
				}
			}
			else // anim
			{
				if(this.Height <= this.ResizeHeight) // past it
				{
					this.ResizeHeight = -1;
					this.resizeTimer.Stop();
					this.MovingDirection = MovingDirectionEnum.None;
					this.LastHeight = this.Height;
					this.ComponentResize();
					this.Invalidate();
					this.Refresh();
					if (!this.bSuppressContainerCalls)
						((IMainForm)this.Parent).ComponentResizeDone();
				}
				else // not yet
				{
					this.Height -= 2;
					this.ComponentResize();

				}
				
			}
		}

		#region IComponentInterface Members

		void QuaviLor.Dashboard.IComponentInterface.Show()
		{
			this.Show();
		}

		void QuaviLor.Dashboard.IComponentInterface.Hide()
		{
			this.Hide();
		}

		void QuaviLor.Dashboard.IComponentInterface.Invalidate()
		{
			this.Invalidate();
		}

		Control QuaviLor.Dashboard.IComponentInterface.Parent
		{
			get
			{
				return this.Parent;
			}
			set
			{
				this.Parent = value;
			}
		}

		int QuaviLor.Dashboard.IComponentInterface.Top
		{
			get
			{
				return this.Top;
			}
			set
			{
				this.Top = value;
			}
		}

		int QuaviLor.Dashboard.IComponentInterface.Left
		{
			get
			{
				return this.Left;
			}
			set
			{
				this.Left = value;
			}
		}

		int QuaviLor.Dashboard.IComponentInterface.Height
		{
			get
			{
				return this.Height;
			}
			set
			{
				this.Height = value;
			}
		}

		int QuaviLor.Dashboard.IComponentInterface.Width
		{
			get
			{
				return this.Width;
			}
			set
			{
				this.Width = value;
			}
		}

		#endregion
	}
}
