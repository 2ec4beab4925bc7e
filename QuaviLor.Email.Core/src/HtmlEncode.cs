/*
 * Scans text for "http:" and "https:" links, skipping any that begin just after an "href=". It can
 * then reduce those links to their leading part up to the path or wrap each one in an anchor tag.
 * GetHttpLinks is the scanner that the other two public methods build on. Original must not be
 * null, since it is lowercased first.
 */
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
            // Matching runs on a lowercased copy, and the links are taken from the original text at
            // the same places, so they keep their case. "http:" and "https:" are both found.
            string OriginalLower = Original.ToLower();
            StringCollection retColl = new StringCollection();
            int nIndex = IndexOfLink(OriginalLower, 0);
            while (nIndex != -1)
            {
                int nPreHttpOfIndex = OriginalLower.LastIndexOf("href=", nIndex);
                if ((nPreHttpOfIndex > (nIndex - 10)) && (nPreHttpOfIndex != -1))
                {
                    nIndex = IndexOfLink(OriginalLower, nIndex + 1);
                    continue;
                }
                int nEndingOfIndex = OriginalLower.IndexOf(' ', nIndex + 1);
                int nEndingOfIndex2 = OriginalLower.IndexOf('<', nIndex + 1);
                int nEndingOfIndex3 = OriginalLower.IndexOf('"', nIndex + 1);
                int nEndingOfIndex4 = OriginalLower.IndexOf('\'', nIndex + 1);
                int nTempLowerIndex = nEndingOfIndex;
                if (((nEndingOfIndex2 < nTempLowerIndex) && (nEndingOfIndex2 != -1)) || (nTempLowerIndex == -1))
                    nTempLowerIndex = nEndingOfIndex2;
                if (((nEndingOfIndex3 < nTempLowerIndex) && (nEndingOfIndex3 != -1)) || (nTempLowerIndex == -1))
                    nTempLowerIndex = nEndingOfIndex3;
                if (((nEndingOfIndex4 < nTempLowerIndex) && (nEndingOfIndex4 != -1)) || (nTempLowerIndex == -1))
                    nTempLowerIndex = nEndingOfIndex4;
                string sTemp = "";
                if (nTempLowerIndex != -1)
                    sTemp = Original.Substring(nIndex, nTempLowerIndex - nIndex);
                else
                    sTemp = Original.Substring(nIndex);
                retColl.Add(sTemp);
                nIndex = IndexOfLink(OriginalLower, nIndex + 1);
            }
            string[] retString = new string[retColl.Count];
            for (int x = 0; x < retColl.Count; x++)
                retString[x] = retColl[x];
            return retString;
        }
        // The first "http:" or "https:" at or after nStart, or -1.
        private static int IndexOfLink(string Text, int nStart)
        {
            int nHttp = Text.IndexOf("http:", nStart);
            int nHttps = Text.IndexOf("https:", nStart);
            // "http:" can never match inside "https:" because of the 's', so an https link is
            // found only by the second search. When both are found, the earlier one wins.
            if (nHttp == -1 || (nHttps != -1 && nHttps < nHttp))
                return nHttps;
            return nHttp;
        }
        public static string[] GetBaseHttpLinks(string Original)
        {
            StringCollection retColl = new StringCollection();
            string[] Links = GetHttpLinks(Original);
            if ((Links != null) && (Links.Length != 0))
            {
                foreach (string Url in Links)
                {
                    
                    // Links of 9 characters or fewer are skipped, which also keeps the search
                    // start at 9 inside the string.
                    if (9 > Url.Length - 1)
                    {
                        continue;
                    }
                    int nNextSlash = Url.IndexOf('/', 9);
                    if (nNextSlash != -1)
                    {
                        string FinalAdd = Url.Substring(0, nNextSlash);
                        // The same prefix is added only once, and the order of first appearance is
                        // kept.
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
                int nStart = 0;
                foreach (string Link in Links)
                {
                    ConvertLink = "<a href=\"" + Link + "\">" + Link + "</a>";
                    // The links come in the order they appear, so each one is wrapped at its next
                    // place after the anchor made before it, and no anchor is wrapped again. A link
                    // found inside the one before it is already in that anchor.
                    int nAt = retString.IndexOf(Link, nStart, StringComparison.Ordinal);
                    if (nAt == -1)
                        continue;
                    retString = retString.Substring(0, nAt) + ConvertLink + retString.Substring(nAt + Link.Length);
                    // The next search starts just past the inserted anchor, so its href and inner
                    // text are never matched again.
                    nStart = nAt + ConvertLink.Length;
                }
            }
            return retString;
        }
    }
}
