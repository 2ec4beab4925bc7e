/*
 * Wraps one collected item with its format name, a type worked out from that name and a small
 * preview image. The constructor picks how the preview is made from the format string, and the
 * typed getters simply cast the held object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentInterface;

namespace QuaviLor.Dashboard.Collector
{
	public class CollectedObject
	{
		private ObjectTypeClass otType;
		private Object objHeldObject;
		private ObjectImageClass imgObjectImage;

		private int nTag = -1;	//for displaying how many times were found
		private string strName;

		public int Tag
		{
			get
			{
				return nTag;
			}
			set
			{
				nTag = value;
			}
		}
		
		

		public string Name
		{
			get
			{
				return strName;
			}
			set
			{
				strName = value;
			}
		}
		


		public CollectedObject(string ObjectName, string ObjectType, Object HeldObject)
		{
			otType = new ObjectTypeClass(ObjectType);
			objHeldObject = HeldObject;
			// Format strings are compared exactly and case-sensitively, so any other string falls
			// through to the type-only image constructor.
			if(ObjectType == "DeviceIndependentBitmap")
				imgObjectImage = new ObjectImageClass(ObjectType, (Bitmap)objHeldObject);
			else if(ObjectType == "FileNameW")
				imgObjectImage = new ObjectImageClass(ObjectType, HeldObject.ToString());
			else
				imgObjectImage = new ObjectImageClass(ObjectType);

			strName = ObjectName;
		}

		public ObjectTypeEnum GetObjectType()
		{
			return otType.ObjectType;
		}

		/// <summary>
		/// This is a direct cast, so it throws InvalidCastException unless the held object is a
		/// Bitmap; check GetObjectType first.
		/// </summary>
		public Bitmap GetBitmap()
		{
			return (Bitmap)objHeldObject;
		}

		public string GetString()
		{
			return (string)objHeldObject;
		}

		public Object GetObject()
		{
			return objHeldObject;
		}

		public Bitmap GetObjectImage()
		{
			return imgObjectImage.Image;
		}

	}
}
