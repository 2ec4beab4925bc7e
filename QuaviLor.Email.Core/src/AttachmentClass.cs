/*
 * Holds one attachment as a display name, a content id and a data string. ReadFromFile fills the
 * data with a file's bytes as Base64, and SaveToFile decodes that Base64 back into a file.
 * SerializeData writes a length-prefixed binary record. DeserializeData reads the record back from
 * a stream that is already past the record's leading total length; AttachmentsClass reads those
 * four bytes before it calls it.
 */
using System;
using System.IO;
using QuaviLor.API;

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for AttachmentClass.
	/// </summary>
	public class AttachmentClass : ISerializableObject2
	{
		private string _displayname = "";
		private string _contentid = "";
        /// <summary>
        /// Attachment content as Base64 text when filled by ReadFromFile or by DeserializeData;
        /// SaveToFile decodes it as Base64.
        /// </summary>
        private string _data = "";
        public string Displayname
        {
            set
            {
                _displayname = value;
            }
            get
            {
                return _displayname;
            }
        }
        public string Contentid
        {
            set
            {
                _contentid = value;
            }
            get
            {
                return _contentid;
            }
        }
        public string Data
        {
            set
            {
                _data = value;
            }
            get
            {
                return _data;
            }
        }

        public AttachmentClass()
        {
        }

        /// <summary>
        /// The data is stored as given, so it must already be Base64 for SaveToFile to write it
        /// out.
        /// </summary>
        public AttachmentClass(string displayName, string contentId, string data)
        {
            _displayname = displayName;
            _contentid = contentId;
            _data = data;
        }

        /// <summary>
        /// Replaces any current data with the whole file's content. A missing file throws
        /// FileNotFoundException with the name in the message, and the fields are left unchanged.
        /// </summary>
        public void ReadFromFile(string Filename)
        {
            if (!File.Exists(Filename))
                throw (new FileNotFoundException(Filename + " cannot be found."));
            FileInfo fileinfo = new FileInfo(Filename);
            // The buffer is sized from the file length, so the whole file is read in one call.
            byte[] tempdata = new byte[fileinfo.Length];
            FileStream fs = new FileStream(Filename, FileMode.Open, FileAccess.Read);
            fs.Read(tempdata, 0, tempdata.Length);
            fs.Close();
            // Base64 takes 4 characters for each 3 bytes, so a 3-byte file becomes 4 characters.
            _data = Convert.ToBase64String(tempdata);
        }

        /// <summary>
        /// Returns SavePath after writing, or "" when there is no data. When the data is not valid
        /// Base64 it returns the text "FormatException" and writes no file. FileMode.Create
        /// overwrites any existing file at SavePath.
        /// </summary>
        public string SaveToFile(string SavePath)
        {
            if (_data != "")
            {
                byte[] tempdata;
                try
                {
                    tempdata = Convert.FromBase64String(Data);
                }
                catch (FormatException)
                {
					return "FormatException";
                }
                FileStream fs = new FileStream(SavePath, FileMode.Create, FileAccess.Write);
                fs.Write(tempdata, 0, tempdata.Length);
                fs.Close();
                return SavePath;
            }
            else
                return "";
        }

        #region ISerializableObject2 Members

        /// <summary>
        /// Layout: total length, then the name, id and data byte lengths, each as a 4-byte int,
        /// then the UTF-8 bytes of the name, id and data in that order.
        /// </summary>
        public byte[] SerializeData()
        {
            byte[] DisplaynameData;
            if (_displayname == null)
                DisplaynameData = new byte[0];
            else
                DisplaynameData = System.Text.Encoding.UTF8.GetBytes(_displayname);
            byte[] ContentIdData;
            if (_contentid == null)
                ContentIdData = new byte[0];
            else
                ContentIdData = System.Text.Encoding.UTF8.GetBytes(_contentid);
            byte[] Bin;
            // A null field is written with length zero, so it reads back as "".
            if (Data == null)
                Bin = new byte[0];
            else
                Bin = System.Text.Encoding.UTF8.GetBytes(_data);
            byte[] data1Length = BitConverter.GetBytes(DisplaynameData.Length);
            byte[] data2Length = BitConverter.GetBytes(ContentIdData.Length);
            byte[] data3Length = BitConverter.GetBytes(Bin.Length);
            // The total counts the three payloads plus 12 bytes for the three length fields, but
            // not its own 4 bytes. For example, name "a.txt" (5 bytes), id "" (0) and data "QUJD"
            // (4) give a total of 21, in a 25-byte record.
            byte[] messageLength = BitConverter.GetBytes(DisplaynameData.Length + ContentIdData.Length + Bin.Length + 12);
            MemoryStream msData = new MemoryStream();
            msData.Write(messageLength, 0, messageLength.Length);
            msData.Write(data1Length, 0, data1Length.Length);
            msData.Write(data2Length, 0, data2Length.Length);
            msData.Write(data3Length, 0, data3Length.Length);
            msData.Write(DisplaynameData, 0, DisplaynameData.Length);
            msData.Write(ContentIdData, 0, ContentIdData.Length);
            msData.Write(Bin, 0, Bin.Length);
            byte[] retval = msData.ToArray();
            msData.Close();
            return retval;
        }

        public void DeserializeData(FileStream ms, int nBuild, int nRev)
        {
            // A null or zero-length stream leaves every field as it was.
            if (ms == null) return;
            if (ms.Length == 0) return;
            byte[] data1Length = new byte[4];
            byte[] data2Length = new byte[4];
            byte[] data3Length = new byte[4];
            ms.Read(data1Length, 0, 4);
            ms.Read(data2Length, 0, 4);
            ms.Read(data3Length, 0, 4);
            int nDataLen1 = BitConverter.ToInt32(data1Length, 0);
            int nDataLen2 = BitConverter.ToInt32(data2Length, 0);
            int nDataLen3 = BitConverter.ToInt32(data3Length, 0);
            byte[] data1 = new byte[nDataLen1];
            ms.Read(data1, 0, nDataLen1);
            _displayname = System.Text.Encoding.UTF8.GetString(data1);
            byte[] data2 = new byte[nDataLen2];
            byte[] data3 = new byte[nDataLen3];
            ms.Read(data2, 0, nDataLen2);
            ms.Read(data3, 0, nDataLen3);
            _contentid = System.Text.Encoding.UTF8.GetString(data2);
            // From build 1038 on, the data bytes are the UTF-8 of the stored text. Earlier builds
            // hold raw bytes, which are turned into Base64 here, so _data ends up as Base64 text
            // either way.
            if (nBuild >= 1038)
                _data = System.Text.Encoding.UTF8.GetString(data3);
            else
                _data = Convert.ToBase64String(data3);
        }

        #endregion
    }
}
