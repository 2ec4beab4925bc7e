/*
 * Keeps a message body as an ordered list of lines. Callers add and remove lines, strip or
 * normalize line endings, and flatten the lines into one string joined by spaces or by "<br>".
 * SerializeData stores all lines as one UTF-8 string after a 4-byte length, with each line
 * followed by '|'. DeserializeData splits that string on '|' to append the lines again.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Serialization;
using System.IO;
using QuaviLor.API;
using System.Text;

namespace QuaviLor.Email.Core
{
    /// <summary>
    /// Summary description for bodyClass.
    /// </summary>
    public class BodyClass : ISerializableObject2
    {
        /// <summary>
        /// The lines as XmlSerializer writes and reads them for EmailMessage.
        /// </summary>
        [XmlElement("Line")]
        public string[] XmlMessageLine;

        System.Collections.Specialized.StringCollection slBodyLines = new StringCollection();
        public string this[int nIndex]
        {
            get
            {
                return slBodyLines[nIndex];
            }
        }
        /// <summary>
        /// Returns the number of lines in the body.
        /// </summary>
        public int Count
        {
            get 
            {
                return slBodyLines.Count;
            }
        }
        public BodyClass()
        {
        }

        public void AddLine(string strLine)
        {
            slBodyLines.Add(strLine);
        }

        public void RemoveLine(string strLine)
        {
            // Removes only the first line equal to strLine. Nothing happens when there is none.
            slBodyLines.Remove(strLine);
        }

        public void RemoveLine(int Index)
        {
            slBodyLines.RemoveAt(Index);
        }

        public void Clear()
        {
            slBodyLines.Clear();
        }
        /// <summary>
        /// Strips every '\n' and '\r' anywhere in a line, not only at its end.
        /// </summary>
        public void RemoveEndlines()
        {
            for (int x = 0; x < slBodyLines.Count; x++)
            {
                slBodyLines[x] = slBodyLines[x].Replace("\n", "").Replace("\r", "");
            }
        }
        /// <summary>
        /// Gives every line exactly one trailing '\n' unless it already ends with one. For example,
        /// "Hi" becomes "Hi\n", and a null or empty line becomes "\n".
        /// </summary>
        public void NormalizeEndlines()
        {
            for (int x = 0; x < slBodyLines.Count; x++)
            {
                if ((slBodyLines[x] == null) || (slBodyLines[x] == ""))
                    slBodyLines[x] = "\n";
                else if ((slBodyLines[x].Length > 0) && (slBodyLines[x][slBodyLines[x].Length - 1] != '\n'))
                    slBodyLines[x] += "\n";
            }
        }
        /// <summary>
        /// Joins the lines, adding a space after each non-empty line that doesn't already end with
        /// one. For example, ["Hi", "there "] gives "Hi there ". An empty line adds nothing.
        /// </summary>
        public override string ToString()
        {
            string sRet = "";
            for (int x = 0;x<slBodyLines.Count;x++)
            {
                sRet += slBodyLines[x];
                if ((slBodyLines[x].Length > 0) && (slBodyLines[x][slBodyLines[x].Length - 1] != ' '))
                    sRet += ' ';
            }
            return sRet;
        }

        /// <summary>
        /// The space test looks at the line itself, not at the added "&lt;br&gt;". For example,
        /// ["Hi", ""] gives "Hi&lt;br&gt; &lt;br&gt;".
        /// </summary>
        public string ToString(bool AddEndlines)
        {
            if (!AddEndlines)
                return ToString();
            string sRet = "";
            for (int x = 0; x < slBodyLines.Count; x++)
            {
                sRet += slBodyLines[x] + "<br>";
                if ((slBodyLines[x].Length > 0) && (slBodyLines[x][slBodyLines[x].Length - 1] != ' '))
                    sRet += ' ';
            }
            return sRet;

        }
        #region ISerializableObject2 Members

        /// <summary>
        /// For example, lines "a" and "b" become "a|b|", written after its byte length 4. An empty
        /// body writes only a zero length.
        /// </summary>
        public byte[] SerializeData()
        {
            string dataString = "";
            foreach (string data in slBodyLines)
                dataString += data + "|";
            byte[] dataMessage = System.Text.Encoding.UTF8.GetBytes(dataString);
            byte[] dataMessageLength = BitConverter.GetBytes(dataMessage.Length);
            MemoryStream msData = new MemoryStream();
            msData.Write(dataMessageLength, 0, dataMessageLength.Length);
            msData.Write(dataMessage, 0, dataMessage.Length);
            byte[] retval = msData.ToArray();
            msData.Close();
            return retval;
        }

        /// <summary>
        /// Expects the stream to be at the 4-byte length that SerializeData writes. The lines are
        /// appended to any lines already held.
        /// </summary>
        public void DeserializeData(FileStream ms, int nBuild, int nRev)
        {
            byte[] dataInt = new byte[4];
            ms.Read(dataInt, 0, 4);
            int nMessageLength = BitConverter.ToInt32(dataInt, 0);
            // A zero length means the body was empty, and no more bytes are read.
            if (nMessageLength == 0)
                return;
            byte[] messageData = new byte[nMessageLength];
            ms.Read(messageData, 0, messageData.Length);
            string stringData = System.Text.Encoding.UTF8.GetString(messageData);
            string[] strLines = stringData.Split('|');
            if (strLines == null)
                return;
            if (strLines.Length == 0)
                return;
            for (int x = 0; x<strLines.Length;x++)
            {
                // The text ends with '|', so the last piece from Split is the empty text after it
                // and is dropped. For example, "a|b|" splits into "a", "b" and "", and only "a"
                // and "b" are added.
                if (x == (strLines.Length - 1))
                    return;
                slBodyLines.Add(strLines[x]);
            }
        }

        #endregion
    }
}
