using System.Windows.Forms;

namespace QuaviLor.Dashboard.NoteManager
{
	/// <summary>
	/// This is a normal ContextMenu class, but just
	/// with a Tag added for storing ints
	/// </summary>
	public class STContextMenu : ContextMenu
	{

		/// <summary>
		/// Unlike Control, ContextMenu has no Tag of its own, so an int holds the row index for the
		/// note.
		/// </summary>
		private int nTag;

		// Dispose the menu items
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// The items are disposed along with the menu because each menu owns its items.
				for (int i = 0; i < MenuItems.Count; i++)
				{
					MenuItems[i].Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public int Tag
		{
			get { return this.nTag; }
			set { this.nTag = value; }
		}
	}
}
