/*
 * Maps a format name to an ObjectTypeEnum value once, in the constructor, and keeps the original
 * string for ToString.
 */
using System;
using ComponentInterface;

namespace QuaviLor.Dashboard.Collector
{
	public class ObjectTypeClass
	{
		private ObjectTypeEnum otType;
		private string strType;

		public ObjectTypeEnum ObjectType
		{
			get
			{
				return otType;
			}
			set
			{
				otType = value;
			}
		}

		/// <summary>
		/// Declared with new, so it only hides object.ToString; calls made through an object
		/// reference get the default text, not strType.
		/// </summary>
		public new string ToString()
		{
			return strType;
		}

		public ObjectTypeClass(string ObjectType)
		{
			strType = ObjectType;
			switch(strType)
			{
				case "FileNameW":
					otType = ObjectTypeEnum.File;
					break;
				case "DeviceIndependentBitmap":
					otType = ObjectTypeEnum.Image;
					break;
				case "HTML Format":
					otType = ObjectTypeEnum.HTML;
					break;
				case "Rich Text Format":
					otType = ObjectTypeEnum.RichText;
					break;
				case "System.String":
					otType = ObjectTypeEnum.Text;
					break;
				case "UniformResourceLocator":
					otType = ObjectTypeEnum.URL;
					break;
				// Unlisted names leave otType at the enum's default value.
				default:
					break;
			}
		}


	}
}
