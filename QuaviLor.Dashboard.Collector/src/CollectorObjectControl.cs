/*
 * Shows one collected item as a 140x36 row of picture, name and a small "x" label, and turns
 * clicks into two events that carry the item. A double-click on the picture, the name or the row's
 * background raises ObjectDoubleClick, and a click on the "x" raises ObjectDeleteClick. The owner
 * assigns ThisObject to fill or clear the row and subscribes to the events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.Collector
{
	/// <summary>
	/// One row of the Collector: the item's 32x32 picture and name, and a control that deletes it.
	/// </summary>
	public class CollectorObjectControl : UserControl
	{
		public delegate void ObjectDoubleClickEventHandler(CollectedObject HeldObject);
		public delegate void ObjectDeleteClickEventHandler(CollectedObject HeldObject);
		public event ObjectDoubleClickEventHandler ObjectDoubleClick;
		public event ObjectDeleteClickEventHandler ObjectDeleteClick;

		private PictureBox ObjectPicture = new PictureBox();
		private Label ObjectName = new Label();
		private Label DeleteLabel = new Label();
		private CollectedObject objThis;

		public CollectorObjectControl()
		{
			this.Size = new Size(140, 36);
			this.BackColor = Color.Transparent;

			ObjectPicture.SetBounds(0, 2, 32, 32);
			ObjectPicture.BackColor = Color.Transparent;
			ObjectName.SetBounds(36, 2, 88, 32);
			ObjectName.BackColor = Color.Transparent;
			ObjectName.TextAlign = ContentAlignment.MiddleLeft;
			DeleteLabel.SetBounds(126, 2, 14, 14);
			DeleteLabel.BackColor = Color.Transparent;
			DeleteLabel.Text = "x";
			DeleteLabel.Click += new EventHandler(DeleteClicked);

			ObjectPicture.DoubleClick += new EventHandler(ObjectDoubleClicked);
			ObjectName.DoubleClick += new EventHandler(ObjectDoubleClicked);
			this.DoubleClick += new EventHandler(ObjectDoubleClicked);
			this.Controls.AddRange(new Control[] { ObjectPicture, ObjectName, DeleteLabel });
		}

		/// <summary>
		/// The item this row shows, or null for an unused row.
		/// </summary>
		public CollectedObject ThisObject
		{
			get { return objThis; }
			set
			{
				objThis = value;
				// Setting null blanks the picture and name but keeps the row; GetObjectImage is
				// called only for a non-null item.
				ObjectPicture.Image = value == null ? null : value.GetObjectImage();
				ObjectName.Text = value == null ? "" : value.Name;
			}
		}

		public Font ComponentFont
		{
			get { return ObjectName.Font; }
			// The "x" follows the name's font and colour, and the getters read from the name label
			// only.
			set { ObjectName.Font = value; DeleteLabel.Font = value; }
		}

		public Color ComponentTextColor
		{
			get { return ObjectName.ForeColor; }
			set { ObjectName.ForeColor = value; DeleteLabel.ForeColor = value; }
		}

		private void ObjectDoubleClicked(object sender, EventArgs e)
		{
			// Nothing is raised for an empty row or when no handler is subscribed.
			if (objThis != null && ObjectDoubleClick != null)
				ObjectDoubleClick(objThis);
		}

		private void DeleteClicked(object sender, EventArgs e)
		{
			if (objThis != null && ObjectDeleteClick != null)
				ObjectDeleteClick(objThis);
		}
	}
}
