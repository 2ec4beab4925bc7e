using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// The room between the Top and Bottom containers; it holds the None container, which
	/// scrolls inside it when it is taller.
	/// </summary>
	public class OuterComponentContainer : UserControl
	{
		private ComponentContainer ccNone;

		public OuterComponentContainer(ComponentContainer NoneContainer)
		{
			ccNone = NoneContainer;
			ccNone.Left = 0;
			ccNone.Top = 0;
			this.Controls.Add(ccNone);
		}

		/// <summary>
		/// Moves an unpinned component into the main window's Top or Bottom container, and its
		/// entry in the preferences from the None group to that group.
		/// </summary>
		public void PinComponent(object objComponent, string strLocation)
		{
			MainForm mfMain = (MainForm)this.Parent;
			PrefsClass myPrefs = new PrefsClass();
			PrefsSerializer.Deserialize(ref myPrefs);
			MainForm.MoveFeature(myPrefs.igNonePin, strLocation == "Top" ? myPrefs.igTopPin : myPrefs.igBottomPin, ((IComponentInterface)objComponent).MyFeature);
			PrefsSerializer.Serialize(ref myPrefs);

			(strLocation == "Top" ? mfMain.TopContainer : mfMain.BottomContainer).AddComponent(objComponent, true);
		}

		/// <summary>
		/// Keeps the None container inside the room it has: at the top when it fits, otherwise
		/// scrolled no further than its last component.
		/// </summary>
		public void CheckControlHeight()
		{
			ScrollNone(0);
		}

		public void ScrollNone(int nDelta)
		{
			int nTop = ccNone.Top + nDelta;
			if (nTop < this.Height - ccNone.Height)
				nTop = this.Height - ccNone.Height;
			if (nTop > 0)
				nTop = 0;
			ccNone.Top = nTop;
		}
	}
}
