using System;
using System.Collections.Specialized;

namespace QuaviLor.Email.Core
{
    /// <summary>
    /// A message held by a MailFolder. It belongs to folders by name, such as "Inbox" or
    /// "Deleted Items".
    /// </summary>
    [Serializable]
    public class MailMessage
    {
        private StringCollection _folders = new StringCollection();

        /// <summary>
        /// The MailFolder that holds this message.
        /// </summary>
        public MailFolder Parent;

        /// <summary>
        /// The key that the MailFolder finds the message by.
        /// </summary>
        public string Tag = "";

        public string[] Folders
        {
            get
            {
                string[] retFolders = new string[_folders.Count];
                _folders.CopyTo(retFolders, 0);
                return retFolders;
            }
        }

        public void AddFolder(string Folder)
        {
            if (!_folders.Contains(Folder))
                _folders.Add(Folder);
        }

        public void RemoveFolder(string Folder)
        {
            _folders.Remove(Folder);
        }
    }
}
