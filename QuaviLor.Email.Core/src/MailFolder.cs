using System;
using System.Collections;

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for MailFolder.
	/// </summary>
	public class MailFolder
	{
		public MailFolder()
		{

		}
        /// <summary>
        /// You can check to see if a MailMessage exists at the provided Index.
        /// </summary>
        public MailMessage this[int Index]
        {
            get
            {
                return (MailMessage)_messages[Index];
            }
        }

        /// <summary>
        /// Returns the number of mail messages currently in the folder.
        /// </summary>
        public int Count
        {
            get
            {
                return _messages.Count;
            }
        }
        #region MAIL STORAGE

        /// <summary>
        /// This is the full path the storage location from save/load functions
        /// </summary>
        static public string StoreLocation
        {
            get
            {
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Dashboard\\ComponentPrefs\\Email Checker\\Mail.dat";
            }
        }

        #endregion

        #region FUNCTIONS

        /// <summary>
        /// Adds an already existing MailMessage to the list with the MailMessage's
        /// parent set as this instance of the Message List.
        /// </summary>
        /// <param name="message">The MailMessage</param>
        public void AddMailMessage(MailMessage message)
        {
            // Sets the message's Parent to this folder as it is added.
            _messages.Add(message);
            ((MailMessage)_messages[_messages.Count - 1]).Parent = this;
        }

        /// <summary>
        /// This will remove a mail message that is looked up complete removal.  It is gone.
        /// </summary>
        /// <param name="Tag">The Tag that the MailMessage references</param>
        public void RemoveMailMessage(string Tag)
        {
            // Removes only the first message with the given Tag.
            for (int i = 0; i < _messages.Count; i++)
                if (((MailMessage)_messages[i]).Tag == Tag)
                {
                    _messages.RemoveAt(i);
                    break;
                }
        }

        /// <summary>
        /// This will remove the folder from the MailMessage (if it has it)
        /// </summary>
        /// <param name="Tag">The Tag that the MailMessage references</param>
        /// <param name="Folder">The Folder you want to delete from</param>
        public void DeleteMailMessage(string Tag, string Folder)
        {
            // A matching message loses both the given folder and "Deleted Items". It then gains
            // "Deleted Items" again unless that was the given folder, in which case it is left in
            // neither.
            for (int i = 0; i < _messages.Count; i++)
                if (((MailMessage)_messages[i]).Tag == Tag)
                {
                    ((MailMessage)_messages[i]).RemoveFolder("Deleted Items");
                    ((MailMessage)_messages[i]).RemoveFolder(Folder);
                    if (Folder != "Deleted Items")
                        ((MailMessage)_messages[i]).AddFolder("Deleted Items");
                    break;
                }
        }

        /// <summary>
        /// Only sleeps for 100 ms and takes no lock.
        /// </summary>
        public void AcquireWriterLock()
        {
            System.Threading.Thread.Sleep(100);
        }

        #endregion

        public MailMessage[] ToArray()
        {
            return (MailMessage[])_messages.ToArray(typeof(MailMessage));
        }

		#region VARIABLES

		ArrayList _messages = new ArrayList();

		#endregion
	}
}
