/*
 * Saves one mail folder to its own data file and then runs the update callback. The constructor
 * stores the name, folder and callback so that DoSerialize can take no arguments.
 */
using QuaviLor.Prospect.Data;

namespace QuaviLor.Email.Core.Folders
{
	public class MailFolderThreadSerializer
	{
		public string strFolder;
		public MailFolder serFolder;

		public delegate void UpdateFoldersHandler();
		public event UpdateFoldersHandler OnUpdateFolders;
		public MailFolderThreadSerializer(string FolderName, MailFolder Folder,
			UpdateFoldersHandler updateHandler)
		{
			strFolder = FolderName;
			serFolder = Folder;
			OnUpdateFolders = updateHandler;
		}

		public void DoSerialize()
		{
			Serializer ser = new Serializer();
			// Each folder has its own file, named after the folder, as Prospect\Inbox.dat.
			ser.Serialize(serFolder,"\\Prospect\\" + strFolder + ".dat");
			// The callback runs only after the write returns, and not if Serialize throws.
			OnUpdateFolders();
		}


	}
}
