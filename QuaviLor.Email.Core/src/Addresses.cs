using System;
using System.Xml.Serialization;
using QuaviLor.API;

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for Addresses.
	/// </summary>
	public class Addresses
	{
		public string this[int nIndex]
		{
			set 
			{
				return;
			}
			get 
			{
                return "";
			}
		}
        /// <summary>
        /// Returns the text before the first '&lt;', including any trailing space, or the whole
        /// string when there is no '&lt;'. Null or empty input gives "".
        /// </summary>
        public static string GetContactName(string FullAddress)
        {
            if (FullAddress == null) return "";
            if (FullAddress == "") return "";
            int nIndex = FullAddress.IndexOf('<');
            string strTemp = FullAddress;
            if (nIndex != -1)
                strTemp = FullAddress.Substring(0, nIndex);
            return strTemp;
        }
        public static string GetEmailAddress(string FullAddress)
        {
            if (FullAddress == null) return "";
            if (FullAddress == "") return "";
            int nIndex1 = FullAddress.IndexOf('<');
            int nIndex2= FullAddress.IndexOf('>');
            string strTemp = FullAddress;
            // The address ends at the first '>' after the '<', or at the end of the text when there
            // is none.
            if (nIndex1 != -1)
                strTemp = nIndex2 > nIndex1 ? FullAddress.Substring(nIndex1 + 1, nIndex2 - nIndex1 - 1) : FullAddress.Substring(nIndex1 + 1);
            return strTemp;
        }
	}
}
