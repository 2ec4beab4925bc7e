using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// The dashboard's window: a sidebar at the screen side in the preferences holding the Top
	/// container, the None container (inside an OuterComponentContainer, where it scrolls) and
	/// the Bottom container.
	/// </summary>
	public class MainForm : Form
	{
		public const int SidebarWidth = 156;

		private ComponentContainer ccTop, ccNone, ccBottom;
		private OuterComponentContainer occNone;
		private SplashScreen mainSplash;
		private string[] strInstallFiles;
		private ArrayList alNotReported = new ArrayList();
		private int nContainersLoaded = 0;

		public ComponentContainer TopContainer { get { return ccTop; } }
		public ComponentContainer NoneContainer { get { return ccNone; } }
		public ComponentContainer BottomContainer { get { return ccBottom; } }

		/// <param name="InstallFiles">Component files in Downloaded Components to install after
		/// the listed components have loaded.</param>
		public MainForm(SplashScreen Splash, string[] InstallFiles)
		{
			mainSplash = Splash;
			strInstallFiles = InstallFiles;

			this.Text = "Dashboard";
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.Manual;
			this.BackColor = Color.FromArgb(30, 50, 90);

			PrefsClass myPrefs = new PrefsClass();
			PrefsSerializer.Deserialize(ref myPrefs);
			PlaceWindow(myPrefs.pnPrefs.strSide);

			ccTop = NewContainer("Top");
			ccNone = NewContainer("None");
			ccBottom = NewContainer("Bottom");
			occNone = new OuterComponentContainer(ccNone);
			occNone.Width = SidebarWidth;
			this.Controls.AddRange(new Control[] { ccTop, occNone, ccBottom });
			LayoutContainers();
		}

		private void PlaceWindow(string strSide)
		{
			Rectangle rcWork = Screen.PrimaryScreen.WorkingArea;
			this.Bounds = new Rectangle(strSide == "Left" ? rcWork.Left : rcWork.Right - SidebarWidth, rcWork.Top, SidebarWidth, rcWork.Height);
		}

		private ComponentContainer NewContainer(string strPinLocation)
		{
			ComponentContainer ccNew = new ComponentContainer();
			ccNew.Width = SidebarWidth;
			ccNew.Height = 0;
			ccNew.PinLocation = strPinLocation;
			ccNew.MainSplash = mainSplash;
			ccNew.ComponentSetChanged += new ComponentContainer.ComponentSetChangedHandler(LayoutContainers);
			ccNew.ScrollWheel += new ComponentContainer.ScrollWheelHandler(ScrollComponents);
			// Added after the container's own Load handler, which reads the theme first.
			ccNew.Load += new EventHandler(ContainerLoad);
			return ccNew;
		}

		private void ContainerLoad(object sender, EventArgs e)
		{
			ComponentContainer ccLoaded = (ComponentContainer)sender;
			AddNotReported(ccLoaded.LoadApp());
			if (ccLoaded == ccNone)
				InstallComponents();

			if (++nContainersLoaded < 3)
				return;
			if (mainSplash != null)
				mainSplash.Close();
			LayoutContainers();
			if (alNotReported.Count > 0)
			{
				string strMessage = "The following components could not be loaded:\n";
				foreach (AssemblyIgnoreLoad ignored in alNotReported)
					strMessage += "\n" + ignored.DLL + ": " + ignored.Message;
				MessageBox.Show(strMessage, "Dashboard", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void AddNotReported(ICollection Ignored)
		{
			foreach (AssemblyIgnoreLoad ignored in Ignored)
				if (ignored != null && !ignored.Reported)
					alNotReported.Add(ignored);
		}

		/// <summary>
		/// Each file not listed yet is added to the None group and loaded, which runs its
		/// ComponentInstalled.
		/// </summary>
		private void InstallComponents()
		{
			foreach (string strFile in strInstallFiles)
			{
				PrefsClass myPrefs = new PrefsClass();
				PrefsSerializer.Deserialize(ref myPrefs);
				string strName = Path.GetFileName(strFile);
				if (myPrefs.igTopPin.FindComponent(strName) != -1 || myPrefs.igNonePin.FindComponent(strName) != -1 || myPrefs.igBottomPin.FindComponent(strName) != -1)
					continue;
				myPrefs.igNonePin.AddFeature(new InstalledFeature(strName, false, 100, ""));
				PrefsSerializer.Serialize(ref myPrefs);
				AddNotReported(new AssemblyIgnoreLoad[] { ccNone.LoadSingleComponent(strFile) });
			}
		}

		private void LayoutContainers()
		{
			ccTop.Top = 0;
			ccBottom.Top = this.ClientSize.Height - ccBottom.Height;
			occNone.Top = ccTop.Height;
			occNone.Height = Math.Max(0, ccBottom.Top - ccTop.Height);
			occNone.CheckControlHeight();
			// The room the components leave shows the theme's background, tiled as the containers draw it.
			if (ccNone.CurrentTheme != null)
				occNone.BackgroundImage = ccNone.CurrentTheme.V2MainBackground;
		}

		private void ScrollComponents(int nDelta)
		{
			occNone.ScrollNone(nDelta / 4);
		}

		/// <summary>
		/// Moves a pinned component into the None container, and its entry in the preferences
		/// back to the None group.
		/// </summary>
		public void UnpinComponent(object objComponent)
		{
			PrefsClass myPrefs = new PrefsClass();
			PrefsSerializer.Deserialize(ref myPrefs);
			InstalledFeature myFeature = ((IComponentInterface)objComponent).MyFeature;
			MoveFeature(myPrefs.igTopPin.FindComponent(myFeature.DLLName) != -1 ? myPrefs.igTopPin : myPrefs.igBottomPin, myPrefs.igNonePin, myFeature);
			PrefsSerializer.Serialize(ref myPrefs);

			ccNone.AddComponent(objComponent, true);
			LayoutContainers();
		}

		/// <summary>
		/// Moves a component's saved entry, with its minimised state, to the end of another group.
		/// </summary>
		public static void MoveFeature(InstalledGroup From, InstalledGroup To, InstalledFeature Feature)
		{
			int nIndex = From.FindComponent(Feature.DLLName);
			if (nIndex != -1)
				Feature = From.ifFeature[nIndex];
			From.RemoveFeature(Feature.DLLName);
			To.AddFeature(Feature);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			ccTop.ClosingAllComponents();
			ccNone.ClosingAllComponents();
			ccBottom.ClosingAllComponents();
			base.OnClosing(e);
		}
	}
}
