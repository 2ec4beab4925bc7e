using System;
using System.Collections;
using System.IO;
using QuaviLor.API;

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for AttachmentsClass.
	/// </summary>
	public class AttachmentsClass : ISerializableObject2
	{
        /// <summary>
        /// Return the number of Attachments that the build has
        /// </summary>
        public int Count
        {
            get
            {
                return alAttachments.Count;
            }
        }

        /// <summary>
        /// You can check to see if an Attachment exists at the provided Index.
        /// </summary>
        public AttachmentClass this[int Index]
        {
            get
            {
                return (AttachmentClass)alAttachments[Index];
            }
        }

        private ArrayList alAttachments = new ArrayList();
		
        public AttachmentsClass()
        {
        }

        /// <summary>
        /// If you create your own Attachment, you can add it here
        /// </summary>
        /// <param name="add">The Attachment you want to add</param>
        public void AddAttachment(AttachmentClass add)
        {
            alAttachments.Add(add);
        }

        /// <summary>
        /// This removes an Attachment that is looked up by the provided DisplayName
        /// If there is more than one Attachment with the same DisplayName, they will be ignored.
        /// </summary>
        /// <param name="DisplayName">The DisplayName for the Attachment</param>
        public void RemoveAttachment(string DisplayName)
        {
            // Only the first attachment whose Displayname matches is removed. Later duplicates
            // stay.
            for (int i = 0; i < alAttachments.Count; i++)
                if (((AttachmentClass)alAttachments[i]).Displayname == DisplayName)
                {
                    alAttachments.RemoveAt(i);
                    break;
                }
        }

        /// <summary>
        /// This removes an Attachment that is looked up by the provided Index in the attachment list.
        /// </summary>
        /// <param name="Index">The Index you wish to remove.</param>
        public void RemoveAttachment(int Index)
        {
            alAttachments.RemoveAt(Index);

        }

        /// <summary>
        /// This will remove All Attachments from the creator, but all the other data stays intact.
        /// </summary>
        public void ClearAttachments()
        {
            alAttachments.Clear();
        }

        #region ISerializableObject2 Members

        public byte[] SerializeData()
        {
            int nMessageLen = 0;
            int nLenOfCells = 0;
            byte[][] baCells = new byte[alAttachments.Count][];
            MemoryStream msCells = new MemoryStream();
            for (int x = 0; x < alAttachments.Count; x++)
            {
                baCells[x] = ((AttachmentClass)alAttachments[x]).SerializeData();
                nLenOfCells++;
                nMessageLen += baCells[x].Length;
                msCells.Write(baCells[x], 0, baCells[x].Length);
            }
            // The total counts the 4-byte count field and every attachment record, but not its own
            // 4 bytes.
            nMessageLen += 4; //Length of Length Values
            byte[] baCellsData = msCells.ToArray();
            msCells.Close();
            byte[] messageLength = BitConverter.GetBytes(nMessageLen);
            byte[] cellCount = BitConverter.GetBytes(nLenOfCells);
            MemoryStream msData = new MemoryStream();
            // Layout: total length, attachment count, then each attachment record in list order.
            msData.Write(messageLength, 0, messageLength.Length);
            msData.Write(cellCount, 0, cellCount.Length);
            msData.Write(baCellsData, 0, baCellsData.Length);
            byte[] retval = msData.ToArray();
            msData.Close();
            return retval;

        }

        public void DeserializeData(FileStream ms, int nBuild, int nRev)
        {
            byte[] DataInt = new byte[4];
            byte[] DataMessageLen = new byte[4];
            // The first 4 bytes are the total length and are skipped. The count comes from the
            // next 4 bytes.
            ms.Read(DataMessageLen, 0, 4);
            ms.Read(DataInt, 0, 4);
            int nLenOfCells = BitConverter.ToInt32(DataInt, 0);
            for (int x = 0; x < nLenOfCells; x++)
            {
                byte[] DataLengthCell = new byte[4];
                // Consumes each attachment's leading total-length field, because
                // AttachmentClass.DeserializeData starts at the name length.
                ms.Read(DataLengthCell, 0, 4);
                AttachmentClass cell = new AttachmentClass();
                cell.DeserializeData(ms, nBuild, nRev);				
                alAttachments.Add(cell);
            }
        }

        #endregion
	}
}
