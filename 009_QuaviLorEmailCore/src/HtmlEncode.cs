using System;
using System.Collections.Specialized;

namespace QuaviLor.Email.Core
{
	public class HtmlEncode
	{
		public HtmlEncode()
		{
		}
        public static string[] GetHttpLinks(string Original)
        {
            // Matching runs on a lowercased copy, so the returned links are lowercase and only
            // "http:" is found, not "https:".
            string Original1 = Original.ToLower();
            StringCollection retColl = new StringCollection();
            int nIndex = Original1.IndexOf("http:");
            while (nIndex != -1)
            {
                int nPreHttpOfIndex = Original1.LastIndexOf("href=", nIndex);
                // Skips a link whose "href=" starts fewer than 10 characters before it, so links
                // already inside an anchor are not returned.
                if ((nPreHttpOfIndex > (nIndex - 10)) && (nPreHttpOfIndex != -1))
                {
                    nIndex = Original1.IndexOf("http:", nIndex + 1);
                    continue;
                }
                int nEndingOfIndex = Original1.IndexOf(' ', nIndex + 1);
                int nEndingOfIndex2 = Original1.IndexOf('<', nIndex + 1);
                int nEndingOfIndex3 = Original1.IndexOf('"', nIndex + 1);
                int nEndingOfIndex4 = Original1.IndexOf('\'', nIndex + 1);
                // The link ends at the nearest space, '<', '"' or apostrophe. If none follows, it
                // runs to the end of the text.
                int nTempLowerIndex = nEndingOfIndex;
                if (((nEndingOfIndex2 < nTempLowerIndex) && (nEndingOfIndex2 != -1)) || (nTempLowerIndex == -1))
                    nTempLowerIndex = nEndingOfIndex2;
                if (((nEndingOfIndex3 < nTempLowerIndex) && (nEndingOfIndex3 != -1)) || (nTempLowerIndex == -1))
                    nTempLowerIndex = nEndingOfIndex3;
                if (((nEndingOfIndex4 < nTempLowerIndex) && (nEndingOfIndex4 != -1)) || (nTempLowerIndex == -1))
                    nTempLowerIndex = nEndingOfIndex4;
                string sTemp = "";
                if (nTempLowerIndex != -1)
                    sTemp = Original1.Substring(nIndex, nTempLowerIndex - nIndex);
                else
                    sTemp = Original1.Substring(nIndex);
                retColl.Add(sTemp);
                nIndex = Original1.IndexOf("http:", nIndex + 1);
            }
            string[] retString = new string[retColl.Count];
            for (int x = 0; x < retColl.Count; x++)
                retString[x] = retColl[x];
            return retString;
        }
        public static string[] GetBaseHttpLinks(string Original)
        {
            StringCollection retColl = new StringCollection();
            string[] Links = GetHttpLinks(Original);
            if ((Links != null) && (Links.Length != 0))
            {
                foreach (string Url in Links)
                {
                    
                    // URLs of 10 characters or fewer are skipped. Searching for '/' from index 9
                    // looks past the "//" after the scheme, so only scheme and host are kept.
                    if (9 > Url.Length - 1)
                    {
                        continue;
                    }
                    int nNextSlash = Url.IndexOf('/', 9);
                    if (nNextSlash != -1)
                    {
                        string FinalAdd = Url.Substring(0, nNextSlash);
                        // Duplicate base URLs are added only once.
                        if (retColl.IndexOf(FinalAdd) == -1)
                            retColl.Add(FinalAdd);
                    }
                    else
                    {
                        if (retColl.IndexOf(Url) == -1)
                            retColl.Add(Url);
                    }
                }
            }
            string[] retString = new string[retColl.Count];
            for (int x = 0; x < retColl.Count; x++)
                retString[x] = retColl[x];
            return retString;
        }
        public static string ConvertURLsToLinks(string Original)
        {
            string retString = Original;
            string[] Links = GetHttpLinks(Original);
            if ((Links != null) && (Links.Length!=0))
            {
                string ConvertLink = "";
                foreach (string Link in Links)
                {
                    ConvertLink = "<a href=\"" + Link + "\">" + Link + "</a>";
                    // Replace works on the original text, so links found in lowercase only match
                    // where the source was already lowercase. A link that appears twice, or one
                    // that is a prefix of another, is wrapped more than once.
                    retString = retString.Replace(Link, ConvertLink);
                }
            }
            return retString;
        }
    }
}
