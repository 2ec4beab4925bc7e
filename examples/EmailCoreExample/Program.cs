// Runs each part of the QuaviLor.Email.Core library once and prints what it saved and read back.
// Start it with MONO_IOMAP=all, because the library builds its paths with backslashes.
using System;
using System.IO;
using System.Xml.Serialization;
using QuaviLor.Email.Core;
using QuaviLor.Email.Core.Folders;

class Program
{
    /// <summary>
    /// Base folders that the library paths used below are built on. They are read once, when the
    /// class is first used.
    /// </summary>
    static string Personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    static string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

    static void Main()
    {
        // The library writes into these folders without creating them.
        Directory.CreateDirectory(Path.Combine(Personal, "Prospect", "Calendar"));
        // Calendar and Attachments sit under the personal documents folder, while Folders sits
        // under roaming application data. The calendar, attachment and folder steps below need
        // each of them.
        Directory.CreateDirectory(Path.Combine(Personal, "Prospect", "Attachments"));
        // This also creates AppData\Prospect, which the Inbox.dat check near the end looks in.
        Directory.CreateDirectory(Path.Combine(AppData, "Prospect", "Folders"));
        // Private scratch folder in the temp path for the message copies, the attachment files and
        // the binary records. Creating it again on a later run does no harm.
        string work = Path.Combine(Path.GetTempPath(), "EmailCoreExample");
        Directory.CreateDirectory(work);

        Console.WriteLine("Accounts");
        Accounts accounts = new Accounts();
        AccountClass account = new AccountClass();
        account.Name = "Ann"; account.EmailAddress = "ann@example.org"; account.POP3 = "pop.example.org";
        accounts.Account = new AccountClass[] { account };
        AccountSerializer.Serialize(ref accounts);
        // Deserialize fills this through ref. If it leaves the value null, the WriteLine below
        // throws NullReferenceException.
        Accounts loaded = null;
        AccountSerializer.Deserialize(ref loaded);
        Console.WriteLine("  saved {0} <{1}>, loaded {2} <{3}> POP3 {4}", account.Name, account.EmailAddress,
            loaded.Account[0].Name, loaded.Account[0].EmailAddress, loaded.Account[0].POP3);

        Console.WriteLine("EmailMessage");
        EmailMessage message = new EmailMessage();
        message.From = "Ann <ann@example.org>";
        message.To = new string[] { "bob@example.org" };
        // Adds to the To list set just above and starts the Cc and Bcc lists. The To, Cc and Bcc
        // strings printed next show how each list is joined.
        message.AddRecipient(RecipientType.To, "carl@example.org");
        message.AddRecipient(RecipientType.Cc, "dora@example.org");
        message.AddRecipient(RecipientType.Bcc, "eve@example.org");
        // The ampersand and angle brackets are characters that XML must escape. The xml round trip
        // below shows whether they come back unchanged.
        message.Subject = "Plans & <dates>";
        message.Body = new string[] { "Hello Bob,", "see you at 5 & bring <cake>." };
        message.TimeSent = new DateTime(2024, 3, 7, 10, 30, 0);
        message.AddAttachmentIncoming("notes.txt");
        Console.WriteLine("  To {0} | Cc {1} | Bcc {2} | attachments {3}", message.ToList, message.CcList, message.BccList,
            string.Join(",", message.Attachments));
        // Each pass writes the same message in one format and reads it into a fresh null variable.
        // The printed fields therefore come only from that format's file.
        foreach (string kind in new string[] { "xml", "bin", "eml" })
        {
            string file = Path.Combine(work, "message." + kind);
            EmailMessage back = null;
            if (kind == "xml") { EmailMessageSerializer.SerializeXML(ref message, file); EmailMessageSerializer.DeserializeXML(ref back, file); }
            if (kind == "bin") { EmailMessageSerializer.SerializeBinary(ref message, file); EmailMessageSerializer.DeserializeBinary(ref back, file); }
            if (kind == "eml") { EmailMessageSerializer.SerializeEML(ref message, file); EmailMessageSerializer.DeserializeEML(ref back, file); }
            Console.WriteLine("  {0}: From {1} | To {2} | Subject {3} | Sent {4} | Body {5}", kind, back.From,
                string.Join(",", back.To), back.Subject, back.TimeSent, string.Join(" / ", back.Body));
        }

        Console.WriteLine("AttachmentCheck and XmlEncode");
        foreach (string name in new string[] { "setup.exe", "photo.jpg" })
        {
            // One executable and one image name, so the two printed results can be compared.
            AttachmentType type = AttachmentCheck.CheckAttachment(name);
            Console.WriteLine("  {0}: '{1}' {2}", name, type.Extension, type.FileType);
        }
        // Mangle and Unmangle are printed side by side. A matching second value means the encoding
        // round-trips.
        string mangled = XmlEncode.Mangle("a&b <c@d>");
        Console.WriteLine("  Mangle {0} -> Unmangle {1}", mangled, XmlEncode.Unmangle(mangled));

        Console.WriteLine("Contacts");
        Contact ann = new Contact();
        ann.FirstName = "Ann"; ann.LastName = "Lee"; ann.Email = "ann@example.org"; ann.Salutation = ContactSalutation.Dr;
        // The lower-case Canadian code and the US zip code are checked against their own postal
        // types in the next WriteLine.
        ann.Group = "Work"; ann.PersonalAddress.City = "Ottawa"; ann.PersonalAddress.PostalCode = "k1a 0b1";
        ann.BusinessAddress.City = "Boston"; ann.BusinessAddress.ZipCode = "02134";
        Contact bob = new Contact();
        bob.FirstName = "Bob"; bob.LastName = "Stone"; bob.Email = "bob@example.org";
        // Prints FormalName, CommaName and SemiFormalName together so the three name styles built
        // from the same fields can be compared.
        ann.AddAssociatedContact(bob);
        Console.WriteLine("  {0} / {1} / {2}; Canada code ok {3}, USA zip ok {4}, associated {5}", ann.FormalName, ann.CommaName,
            ann.SemiFormalName, ann.PersonalAddress.VerifyPostalCode(PostalTypes.Canada),
            ann.BusinessAddress.VerifyPostalCode(PostalTypes.USA), ann.AssociatedContacts[0].Name);
        ContactFolder folder = new ContactFolder("ExampleContacts");
        // Emptying the list first means a second run does not add to what the constructor found.
        // The folder then holds just these two contacts.
        folder.Contacts = null;
        folder.AddContact(ann);
        folder.AddContact(bob);
        folder.Serialize();
        // A second instance with the same name. Its contents show what Serialize saved, including
        // salutation, group and both addresses.
        ContactFolder folderBack = new ContactFolder("ExampleContacts");
        foreach (Contact c in folderBack.Contacts)
            Console.WriteLine("  loaded {0} {1} <{2}> group '{3}' {4} {5} / {6} {7}", c.Salutation, c.Name, c.Email, c.Group, c.PersonalAddress.City, c.PersonalAddress.PostalCode, c.BusinessAddress.City, c.BusinessAddress.PostalCode);
        Console.WriteLine("  FindContact(Bob, Stone) = {0}", folderBack.FindContact("Bob", "Stone"));
        // Removes whichever contact loaded first. The next line indexes Contacts[0], so it throws
        // if nothing is left.
        folderBack.RemoveContact(folderBack.Contacts[0]);
        Console.WriteLine("  after removing the first: {0} left, {1}", folderBack.Contacts.Length, folderBack.Contacts[0].Name);

        Console.WriteLine("CalendarDay");
        // The three numbers passed here are meant to name the same day that dayBack.DayTime is set
        // to below.
        CalendarDay day = new CalendarDay(3, 7, 2024);
        // Clears any events saved for this day by an earlier run, so only the two set below are
        // present.
        day.ClearThisDay();
        foreach (string slot in new string[] { "1200", "1500" })
        {
            DayEvent ev = new DayEvent();
            ev.Title = "Meeting " + slot; ev.Description = "About " + slot; ev.EventContact = slot == "1200" ? ann : bob;
            // Slots are keyed by four-digit time text, and each event gets a contact from the
            // contacts section.
            day.Events.SetEvent(slot, ev);
        }
        day.Serialize();
        CalendarDay dayBack = new CalendarDay();
        dayBack.DayTime = new DateTime(2024, 3, 7);
        // "1230" is never set, so GetEvent is expected to return null there. The conditional
        // prints "(empty)" instead of dereferencing it.
        foreach (string slot in new string[] { "1200", "1500", "1230" })
        {
            DayEvent ev = dayBack.Events.GetEvent(slot);
            Console.WriteLine("  {0}: {1}", slot, ev == null ? "(empty)" : ev.Title + " - " + ev.Description + " with " + ev.EventContact.Name);
        }

        Console.WriteLine("Task");
        Task task = new Task();
        task.Title = "Write report"; task.Priority = TaskPriority.High;
        task.AddCollaborator(ann); task.AddCollaborator(bob);
        Console.WriteLine("  {0} collaborators: {1}, {2}", task.Title, task.Collaborators[0].Name, task.Collaborators[1].Name);
        // After removing one of two collaborators, exactly one should remain. Any other count
        // prints "?".
        task.RemoveCollaborator(ann);
        Console.WriteLine("  after removing Ann: {0}", task.Collaborators.Length == 1 ? task.Collaborators[0].Name : "?");

        Console.WriteLine("HtmlEncode and Addresses");
        // One link has a path and a www host, and the other has neither. The full links and the
        // base links printed next differ on them.
        string text = "Read http://www.example.org/news/today and http://example.com now";
        Console.WriteLine("  links: {0}", string.Join(", ", HtmlEncode.GetHttpLinks(text)));
        Console.WriteLine("  bases: {0}", string.Join(", ", HtmlEncode.GetBaseHttpLinks(text)));
        Console.WriteLine("  html: {0}", HtmlEncode.ConvertURLsToLinks(text));
        // The same "Name <address>" text is split two ways, once into the display name and once
        // into the bare address.
        Console.WriteLine("  name '{0}' address '{1}'", Addresses.GetContactName("Ann Lee <ann@example.org>"),
            Addresses.GetEmailAddress("Ann Lee <ann@example.org>"));

        Console.WriteLine("Attachments and binary records");
        string source = Path.Combine(work, "source.bin");
        // A few raw bytes that are not text, so the comparison below tests an exact binary round
        // trip.
        File.WriteAllBytes(source, new byte[] { 1, 2, 3, 250, 0, 7 });
        AttachmentClass attachment = new AttachmentClass();
        attachment.Displayname = "source.bin"; attachment.Contentid = "id1";
        attachment.ReadFromFile(source);
        // SaveToFile returns the path it wrote. The base64 of that file's bytes must equal Data
        // for "same bytes" to print True.
        string copy = attachment.SaveToFile(Path.Combine(work, "copy.bin"));
        Console.WriteLine("  base64 {0}; saved to {1}, same bytes {2}", attachment.Data, Path.GetFileName(copy),
            Convert.ToBase64String(File.ReadAllBytes(copy)) == attachment.Data);
        AttachmentsClass attachments = new AttachmentsClass();
        attachments.AddAttachment(attachment);
        attachments.AddAttachment(new AttachmentClass("b.txt", "id2", "Yg=="));
        BodyClass body = new BodyClass();
        body.AddLine("first line"); body.AddLine("second line");
        string record = Path.Combine(work, "records.dat");
        using (FileStream fs = new FileStream(record, FileMode.Create))
        {
            // Both records are written back to back into one stream, with nothing between them.
            byte[] a = attachments.SerializeData(), b = body.SerializeData();
            fs.Write(a, 0, a.Length); fs.Write(b, 0, b.Length);
        }
        AttachmentsClass attachmentsBack = new AttachmentsClass();
        BodyClass bodyBack = new BodyClass();
        using (FileStream fs = new FileStream(record, FileMode.Open))
        {
            // Reading must follow the writing order on the same stream, so that the body starts
            // where the attachments record ended. The two numbers are passed as the writer's build
            // and revision.
            attachmentsBack.DeserializeData(fs, 1038, 0);
            bodyBack.DeserializeData(fs, 1038, 0);
        }
        Console.WriteLine("  read back {0} attachments: {1} ({2}) {3}, {4} ({5}) {6}; body: {7}", attachmentsBack.Count,
            attachmentsBack[0].Displayname, attachmentsBack[0].Contentid, attachmentsBack[0].Data,
            attachmentsBack[1].Displayname, attachmentsBack[1].Contentid, attachmentsBack[1].Data, bodyBack.ToString());

        Console.WriteLine("Folders");
        FolderList list = new FolderList();
        list.AddNewFolder("Inbox"); list.AddNewFolder("Sent"); list.AddNewFolder("Old");
        // Removes a folder just added, so the printed list and the two FolderExists results show
        // both the kept and the removed case.
        list.RemoveFolder("Old");
        Console.WriteLine("  folders {0}; Sent exists {1}, Old exists {2}", string.Join(",", list.Folder), list.FolderExists("Sent"), list.FolderExists("Old"));
        // Writes the list with XmlSerializer into the Folders directory made at the start.
        // FolderListSerializer.Deserialize is then expected to read that file.
        using (StreamWriter sw = new StreamWriter(Path.Combine(AppData, "Prospect", "Folders", "FolderList.xml")))
            new XmlSerializer(typeof(FolderList)).Serialize(sw, list);
        FolderList listBack = null;
        FolderListSerializer.Deserialize(ref listBack);
        Console.WriteLine("  FolderList.xml loaded: {0}", string.Join(",", listBack.Folder));
        // Fully qualified because both imported namespaces declare a MailFolder, which would make
        // the short name ambiguous.
        QuaviLor.Email.Core.Folders.MailFolder inbox = new QuaviLor.Email.Core.Folders.MailFolder("Inbox");
        inbox.AddMailMessage(message);
        QuaviLor.Email.Core.Folders.MailFolderSerializer.Serialize(ref inbox, "Inbox");
        QuaviLor.Email.Core.Folders.MailFolder inboxBack = null;
        QuaviLor.Email.Core.Folders.MailFolderSerializer.Deserialize(ref inboxBack, "Inbox");
        Console.WriteLine("  MailFolder {0} loaded with {1} message: {2}", inboxBack.Name, inboxBack.Messages.Length, inboxBack.Messages[0].Subject);
        // The handler reports whether Inbox.dat exists under AppData\Prospect once the threaded
        // save calls it.
        MailFolderThreadSerializer threaded = new MailFolderThreadSerializer("Inbox", inbox,
            delegate { Console.WriteLine("  MailFolderThreadSerializer handler called; Inbox.dat written: {0}",
                File.Exists(Path.Combine(AppData, "Prospect", "Inbox.dat"))); });
        System.Threading.Thread thread = new System.Threading.Thread(threaded.DoSerialize);
        // Join blocks until DoSerialize returns, so the handler's output comes before the core
        // folder lines.
        thread.Start(); thread.Join();
        QuaviLor.Email.Core.MailFolder core = new QuaviLor.Email.Core.MailFolder();
        foreach (string tag in new string[] { "m1", "m2", "m3" })
        {
            MailMessage mail = new MailMessage();
            // Every message starts in Inbox. AddFolder skips a name the message already has.
            mail.Tag = tag; mail.AddFolder("Inbox");
            core.AddMailMessage(mail);
        }
        // One message is deleted from a named folder and another removed by tag alone. The loop
        // prints each remaining message's folders and whether Parent points back at core, so the
        // two calls can be told apart.
        core.DeleteMailMessage("m2", "Inbox");
        core.RemoveMailMessage("m3");
        foreach (MailMessage mail in core.ToArray())
            Console.WriteLine("  core message {0} in {1}, parent set {2}", mail.Tag, string.Join(",", mail.Folders), mail.Parent == core);
    }
}
