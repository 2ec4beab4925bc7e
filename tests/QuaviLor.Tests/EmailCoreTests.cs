/*
 * Checks the email library's data types and how they are stored. It covers accounts, messages in
 * three file formats, attachment checks and name mangling, contacts and contact folders, and
 * calendar days. It also covers tasks, link and address parsing, binary records, and both
 * mail-folder types. The constructor runs before every test and creates the folders under the
 * user's Personal and ApplicationData paths that the saving code writes into, plus a scratch
 * folder in the temp path. The class belongs to the "files" collection, so xUnit does not run it
 * in parallel with other classes of that collection.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using QuaviLor.Email.Core;
using QuaviLor.Email.Core.Folders;
using Xunit;

[Collection("files")]
public class EmailCoreTests
{
    static readonly string Personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    /// <summary>
    /// Scratch folder for files the tests create themselves rather than through the library.
    /// </summary>
    static readonly string Work = Path.Combine(Path.GetTempPath(), "EmailCoreTests");

    public EmailCoreTests()
    {
        Directory.CreateDirectory(Path.Combine(Personal, "Prospect", "Calendar"));
        Directory.CreateDirectory(Path.Combine(Personal, "Prospect", "Attachments"));
        Directory.CreateDirectory(Path.Combine(AppData, "Prospect", "Folders"));
        Directory.CreateDirectory(Work);
    }

    static EmailMessage NewMessage()
    {
        EmailMessage message = new EmailMessage();
        message.From = "Ann <ann@example.org>";
        message.To = new string[] { "bob@example.org" };
        message.AddRecipient(RecipientType.To, "carl@example.org");
        message.AddRecipient(RecipientType.Cc, "dora@example.org");
        message.AddRecipient(RecipientType.Bcc, "eve@example.org");
        message.Subject = "Plans & <dates>";
        message.Body = new string[] { "Hello,", "bring <cake> & tea" };
        message.TimeSent = new DateTime(2024, 3, 7, 10, 30, 0);
        message.AddAttachmentIncoming("notes.txt");
        return message;
    }

    [Fact]
    public void AccountsKeepTheirAddressesThroughSaveAndLoad()
    {
        Accounts accounts = new Accounts();
        AccountClass account = new AccountClass();
        account.Name = "Ann"; account.EmailAddress = "ann@example.org";
        accounts.Account = new AccountClass[] { account };
        // Serialize and Deserialize take their argument by ref; loaded starts null and is filled
        // from the saved file.
        AccountSerializer.Serialize(ref accounts);
        Accounts loaded = null;
        AccountSerializer.Deserialize(ref loaded);
        // The caller's account keeps its plain address after saving, the reread one has it too,
        // and no at sign appears in the saved file.
        Assert.Equal("ann@example.org", account.EmailAddress);
        Assert.Equal("ann@example.org", loaded.Account[0].EmailAddress);
        Assert.DoesNotContain("@", File.ReadAllText(Path.Combine(Personal, "Prospect", "accounts.xml")));
    }

    [Fact]
    public void MessageRecipientListsAndAttachments()
    {
        EmailMessage message = NewMessage();
        // Each AddRecipient call goes to the list its type names.
        Assert.Equal(new[] { "bob@example.org", "carl@example.org" }, message.To);
        Assert.Equal(new[] { "dora@example.org" }, message.Cc);
        Assert.Equal(new[] { "eve@example.org" }, message.Bcc);
        Assert.Equal(new[] { "notes.txt" }, message.Attachments);
        message.RemoveAttachment("notes.txt");
        Assert.Empty(message.Attachments);

        // The body is stored as a copy: neither the caller's array nor a read one changes it.
        string[] lines = { "a@b & c" };
        message.Body = lines;
        // Body returns a copy, so writing into the returned array leaves the stored lines
        // unchanged.
        message.Body[0] = "changed";
        Assert.Equal(new[] { "a@b & c" }, lines);
        Assert.Equal(lines, message.Body);

        // Two messages attach files of the same name: each keeps its own saved copy.
        string attachments = Path.Combine(Personal, "Prospect", "Attachments");
        // Clears copies left by an earlier run, so the names given to the new copies do not depend
        // on them.
        foreach (string old in Directory.GetFiles(attachments, "report*")) File.Delete(old);
        EmailMessage other = new EmailMessage();
        foreach (EmailMessage sender in new[] { message, other })
        {
            // Each report.txt lives in its own folder and holds that folder's path, so a saved
            // copy's content shows which source it came from.
            string folder = Directory.CreateDirectory(Path.Combine(Work, sender == message ? "first" : "second")).FullName;
            File.WriteAllText(Path.Combine(folder, "report.txt"), folder);
            sender.AddAttachmentOutgoing(Path.Combine(folder, "report.txt"));
            // Attachments[0] is the name of the copy saved in the shared attachments folder.
            Assert.Equal(folder, File.ReadAllText(Path.Combine(attachments, sender.Attachments[0])));
        }
        // After the second message saved a file of the same name, the first message's copy still
        // holds the first content, so the two copies were kept apart.
        Assert.Equal(Path.Combine(Work, "first"), File.ReadAllText(Path.Combine(attachments, message.Attachments[0])));
    }

    [Theory]
    [InlineData("xml")]
    [InlineData("bin")]
    [InlineData("eml")]
    public void MessageSavesAndLoads(string kind)
    {
        string file = Path.Combine(Work, "message." + kind);
        // Saves and rereads the message with the method pair for the format under test; loaded is
        // filled through its ref argument.
        Func<EmailMessage, EmailMessage> saveAndLoad = message =>
        {
            EmailMessage loaded = null;
            if (kind == "xml") { EmailMessageSerializer.SerializeXML(ref message, file); EmailMessageSerializer.DeserializeXML(ref loaded, file); }
            if (kind == "bin") { EmailMessageSerializer.SerializeBinary(ref message, file); EmailMessageSerializer.DeserializeBinary(ref loaded, file); }
            if (kind == "eml") { EmailMessageSerializer.SerializeEML(ref message, file); EmailMessageSerializer.DeserializeEML(ref loaded, file); }
            return loaded;
        };
        EmailMessage back = saveAndLoad(NewMessage());
        Assert.Equal("Ann <ann@example.org>", back.From);
        Assert.Equal(new[] { "bob@example.org", "carl@example.org" }, back.To);
        // Cc and Bcc come back as their single addresses through the CcList and BccList strings.
        Assert.Equal("dora@example.org", back.CcList);
        Assert.Equal("eve@example.org", back.BccList);
        Assert.Equal("Plans & <dates>", back.Subject);
        Assert.Equal(new DateTime(2024, 3, 7, 10, 30, 0), back.TimeSent);
        Assert.Equal(new[] { "Hello,", "bring <cake> & tea" }, back.Body);
        // The eml file carries the subject unescaped, on a line ended by carriage return and line
        // feed.
        if (kind == "eml")
            Assert.Contains("Subject: Plans & <dates>\r\n", File.ReadAllText(file));

        // A message whose Cc and Bcc were never set.
        EmailMessage plain = new EmailMessage();
        plain.From = "Ann <ann@example.org>"; plain.To = new string[] { "bob@example.org" }; plain.Subject = "No copies";
        back = saveAndLoad(plain);
        Assert.Equal(new[] { "bob@example.org" }, back.To);
        // Copy lists that were never set come back as empty collections, which Assert.Empty needs,
        // since it rejects null.
        Assert.Empty(back.Cc);
        Assert.Empty(back.Bcc);
    }

    [Fact]
    public void AttachmentCheckAndMangling()
    {
        // CheckAttachment reports the extension of a listed type and names the type of an
        // executable whatever its case. A type that is not listed gets an empty extension.
        Assert.Equal(".vbs", AttachmentCheck.CheckAttachment("run.vbs").Extension);
        Assert.Equal("Application", AttachmentCheck.CheckAttachment("setup.EXE").FileType);
        Assert.Equal("", AttachmentCheck.CheckAttachment("photo.jpg").Extension);
        // Mangle swaps each of the four characters for an upper-case word, and Unmangle restores
        // the original text.
        Assert.Equal("aAMPERSANDbLESSTHANcATSYMBOLdGREATERTHAN", XmlEncode.Mangle("a&b<c@d>"));
        Assert.Equal("a&b<c@d>", XmlEncode.Unmangle(XmlEncode.Mangle("a&b<c@d>")));
    }

    [Fact]
    public void ContactNamesAndPostalCodes()
    {
        Contact ann = new Contact();
        ann.FirstName = "Ann"; ann.LastName = "Lee"; ann.Salutation = ContactSalutation.Dr;
        // FormalName joins salutation, first and last names; CommaName puts the last name first.
        Assert.Equal("Dr Ann Lee", ann.FormalName);
        Assert.Equal("Lee, Ann", ann.CommaName);
        // Canadian codes are accepted in lower case with the space and refused without it. US
        // checks read ZipCode, which takes five digits and refuses a letter.
        ann.PersonalAddress.PostalCode = "k1a 0b1";
        Assert.True(ann.PersonalAddress.VerifyPostalCode(PostalTypes.Canada));
        ann.PersonalAddress.PostalCode = "K1A0B1";
        Assert.False(ann.PersonalAddress.VerifyPostalCode(PostalTypes.Canada));
        ann.BusinessAddress.ZipCode = "02134";
        Assert.True(ann.BusinessAddress.VerifyPostalCode(PostalTypes.USA));
        ann.BusinessAddress.ZipCode = "0213x";
        Assert.False(ann.BusinessAddress.VerifyPostalCode(PostalTypes.USA));
        Contact bob = new Contact();
        // Adding and then removing the same contact leaves the associated list empty.
        ann.AddAssociatedContact(bob);
        ann.RemoveAssociatedContact(bob);
        Assert.Empty(ann.AssociatedContacts);
    }

    [Fact]
    public void ContactFolderSavesLoadsFindsAndRemoves()
    {
        Contact ann = new Contact();
        ann.FirstName = "Ann"; ann.LastName = "Lee"; ann.Email = "ann@example.org"; ann.Salutation = ContactSalutation.Dr;
        ann.Group = "Work"; ann.PersonalAddress.City = "Ottawa"; ann.BusinessAddress.City = "Boston";
        Contact bob = new Contact();
        // Bob has no business address and Carl has only names, to check how missing values are
        // saved.
        bob.FirstName = "Bob"; bob.LastName = "Stone"; bob.Email = "bob@example.org"; bob.BusinessAddress = null;
        Contact carl = new Contact();
        carl.FirstName = "Carl"; carl.LastName = "Moss";
        ann.AddAssociatedContact(bob); ann.AddAssociatedContact(carl);
        ContactFolder folder = new ContactFolder("TestContacts");
        // Setting Contacts to null checks that AddContact can start from no list.
        folder.Contacts = null;
        folder.AddContact(ann); folder.AddContact(bob); folder.AddContact(carl);
        folder.Serialize();

        // A new folder of the same name loads the saved contacts when constructed.
        ContactFolder back = new ContactFolder("TestContacts");
        Assert.Equal(3, back.Contacts.Length);
        Contact a = back.Contacts[back.FindContact("Ann", "Lee")], b = back.Contacts[back.FindContact("Bob", "Stone")];
        Assert.Equal(new object[] { "ann@example.org", ContactSalutation.Dr, "Work", "Ottawa", "Boston" },
            new object[] { a.Email, a.Salutation, a.Group, a.PersonalAddress.City, a.BusinessAddress.City });
        // Bob's unset values come back as empty strings and the None salutation. His null business
        // address comes back as an object with an empty Address.
        Assert.Equal(new object[] { "bob@example.org", ContactSalutation.None, "", "", "" },
            new object[] { b.Email, b.Salutation, b.Group, b.PersonalAddress.City, b.BusinessAddress.Address });
        // FindContact with only a last name returns an array of indexes; Bob was added second, so
        // he is at 1.
        Assert.Equal(new[] { 1 }, back.FindContact("Stone"));
        back.RemoveContact(a);
        // A name no longer in the folder gives -1.
        Assert.Equal(-1, back.FindContact("Ann", "Lee"));
    }

    [Fact]
    public void CalendarDayKeepsEachSlotsEvent()
    {
        // The arguments run month, day, year, matching the DateTime set on the reread day;
        // ClearThisDay removes events saved by an earlier run.
        CalendarDay day = new CalendarDay(3, 7, 2024);
        day.ClearThisDay();
        // Time, title, description: an empty one comes back empty.
        string[][] slots = { new[] { "1200", "Title 1200", "" }, new[] { "1500", "", "About 1500" } };
        foreach (string[] slot in slots)
        {
            DayEvent ev = new DayEvent();
            ev.Title = slot[1]; ev.Description = slot[2]; ev.EventContact.FirstName = "C" + slot[0];
            // Events are keyed by their time string.
            day.Events.SetEvent(slot[0], ev);
        }
        day.Serialize();
        // Setting DayTime on a blank day loads the events saved for that date.
        CalendarDay back = new CalendarDay();
        back.DayTime = new DateTime(2024, 3, 7);
        foreach (string[] slot in slots)
        {
            DayEvent ev = back.Events.GetEvent(slot[0]);
            Assert.Equal(new[] { slot[1], slot[2], "C" + slot[0] }, new[] { ev.Title, ev.Description, ev.EventContact.FirstName });
        }
        // A time with no event gives null.
        Assert.Null(back.Events.GetEvent("1230"));

        // A day with no saved file has no events, not the ones of the day before.
        File.Delete(Path.Combine(Personal, "Prospect", "Calendar", "3-8-2024.xml"));
        back.DayTime = new DateTime(2024, 3, 8);
        Assert.Null(back.Events.GetEvent("1200"));
    }

    [Fact]
    public void TaskCollaboratorsAddedAndRemoved()
    {
        Task task = new Task();
        Contact ann = new Contact(), bob = new Contact();
        task.AddCollaborator(ann); task.AddCollaborator(bob);
        task.RemoveCollaborator(ann);
        // Removing Ann leaves Bob as the only collaborator.
        Assert.Equal(new[] { bob }, task.Collaborators);
    }

    [Fact]
    public void HtmlLinksAndAddresses()
    {
        string text = "See http://www.example.org/a/b and <a href=\"http://old.example.org\">x</a>";
        // The link inside the anchor is not listed, only the bare one, and GetBaseHttpLinks cuts
        // that one down to its scheme and host.
        Assert.Equal(new[] { "http://www.example.org/a/b" }, HtmlEncode.GetHttpLinks(text));
        Assert.Equal(new[] { "http://www.example.org" }, HtmlEncode.GetBaseHttpLinks(text));
        Assert.StartsWith("See <a href=\"http://www.example.org/a/b\">http://www.example.org/a/b</a> and", HtmlEncode.ConvertURLsToLinks(text));
        // The address is taken from between the angle brackets, and any text after them is
        // ignored.
        Assert.Equal("ann@example.org", Addresses.GetEmailAddress("Ann Lee <ann@example.org>"));
        Assert.Equal("ann@example.org", Addresses.GetEmailAddress("Ann Lee <ann@example.org> (work)"));

        // A link twice, a link that begins another, and links in capitals or over https.
        Assert.Equal("<a href=\"http://x.org/p\">http://x.org/p</a> or <a href=\"http://x.org/p\">http://x.org/p</a> or <a href=\"http://x.org\">http://x.org</a>",
            HtmlEncode.ConvertURLsToLinks("http://x.org/p or http://x.org/p or http://x.org"));
        // Capitals are kept as written, and https links are wrapped as well.
        Assert.Equal("<a href=\"http://X.org/A\">http://X.org/A</a> <a href=\"https://y.org\">https://y.org</a>", HtmlEncode.ConvertURLsToLinks("http://X.org/A https://y.org"));
        // The name is the text before the angle bracket, trailing space included.
        Assert.Equal("Ann Lee ", Addresses.GetContactName("Ann Lee <ann@example.org>"));
    }

    [Fact]
    public void AttachmentFilesAndBinaryRecords()
    {
        string source = Path.Combine(Work, "source.bin"), copy = Path.Combine(Work, "copy.bin");
        // The bytes include a zero and a value above 127, so the round trip shows that binary
        // content is kept.
        File.WriteAllBytes(source, new byte[] { 1, 2, 250, 0 });
        // The third argument is the data, empty here until ReadFromFile fills it.
        AttachmentClass attachment = new AttachmentClass("source.bin", "id1", "");
        attachment.ReadFromFile(source);
        // SaveToFile returns the path it wrote.
        Assert.Equal(copy, attachment.SaveToFile(copy));
        Assert.Equal(new byte[] { 1, 2, 250, 0 }, File.ReadAllBytes(copy));

        AttachmentsClass attachments = new AttachmentsClass();
        attachments.AddAttachment(attachment);
        attachments.AddAttachment(new AttachmentClass("b.txt", "id2", "Yg=="));
        BodyClass body = new BodyClass();
        body.AddLine("one"); body.AddLine("two");
        string record = Path.Combine(Work, "record.dat");
        // Both records go back to back into one file. Reading them in the same order from one
        // stream works only if each DeserializeData reads exactly its own record.
        using (FileStream fs = new FileStream(record, FileMode.Create))
            foreach (byte[] data in new[] { attachments.SerializeData(), body.SerializeData() })
                fs.Write(data, 0, data.Length);
        AttachmentsClass attachmentsBack = new AttachmentsClass();
        BodyClass bodyBack = new BodyClass();
        using (FileStream fs = new FileStream(record, FileMode.Open))
        {
            // Both readers get the same extra arguments.
            attachmentsBack.DeserializeData(fs, 1038, 0);
            bodyBack.DeserializeData(fs, 1038, 0);
        }
        // The first attachment's data, filled by ReadFromFile, comes back unchanged along with the
        // names and ids.
        Assert.Equal(new[] { "source.bin", "id1", attachment.Data, "b.txt", "id2", "Yg==" }, new[] {
            attachmentsBack[0].Displayname, attachmentsBack[0].Contentid, attachmentsBack[0].Data,
            attachmentsBack[1].Displayname, attachmentsBack[1].Contentid, attachmentsBack[1].Data });
        Assert.Equal(new[] { "one", "two" }, new[] { bodyBack[0], bodyBack[1] });
    }

    [Fact]
    public void FoldersListsAndMailFolders()
    {
        FolderList list = new FolderList();
        // Removing a folder by name drops it from the list.
        list.AddNewFolder("Inbox"); list.AddNewFolder("Old"); list.RemoveFolder("Old");
        Assert.False(list.FolderExists("Old"));
        // Writes the list with XmlSerializer to the file FolderListSerializer.Deserialize reads,
        // so only the reading side is under test here.
        using (StreamWriter sw = new StreamWriter(Path.Combine(AppData, "Prospect", "Folders", "FolderList.xml")))
            new XmlSerializer(typeof(FolderList)).Serialize(sw, list);
        FolderList listBack = null;
        FolderListSerializer.Deserialize(ref listBack);
        Assert.Equal(new[] { "Inbox" }, listBack.Folder);

        // This Folders MailFolder and the QuaviLor.Email.Core one further down are different
        // types, so both are named in full.
        QuaviLor.Email.Core.Folders.MailFolder inbox = new QuaviLor.Email.Core.Folders.MailFolder("Inbox");
        inbox.AddMailMessage(NewMessage());
        MailFolderSerializer.Serialize(ref inbox, "TestInbox");
        QuaviLor.Email.Core.Folders.MailFolder inboxBack = null;
        MailFolderSerializer.Deserialize(ref inboxBack, "TestInbox");
        Assert.Equal("Plans & <dates>", inboxBack.Messages[0].Subject);
        // Deletes earlier saved folder files, so the next checks see only what the thread
        // serializer writes.
        foreach (string saved in Directory.GetFiles(Path.Combine(AppData, "Prospect"), "*.dat")) File.Delete(saved);
        bool called = false;
        // DoSerialize is called directly and has called the delegate by the time it returns; each
        // folder is written under its name with a .dat extension.
        new MailFolderThreadSerializer("Inbox", inbox, delegate { called = true; }).DoSerialize();
        new MailFolderThreadSerializer("TestSent", new QuaviLor.Email.Core.Folders.MailFolder("TestSent"), delegate { }).DoSerialize();
        Assert.True(called);
        Assert.Contains("Plans", File.ReadAllText(Path.Combine(AppData, "Prospect", "Inbox.dat")));
        // The empty folder's file holds no message text.
        Assert.DoesNotContain("Plans", File.ReadAllText(Path.Combine(AppData, "Prospect", "TestSent.dat")));

        QuaviLor.Email.Core.MailFolder core = new QuaviLor.Email.Core.MailFolder();
        foreach (string tag in new[] { "m1", "m2", "m3" })
        {
            MailMessage mail = new MailMessage();
            mail.Tag = tag; mail.AddFolder("Inbox");
            core.AddMailMessage(mail);
        }
        // Deleting m2 from Inbox moves it to Deleted Items and keeps it, while RemoveMailMessage
        // takes m3 out entirely.
        core.DeleteMailMessage("m2", "Inbox");
        core.RemoveMailMessage("m3");
        MailMessage[] all = core.ToArray();
        Assert.Equal(new[] { "m1", "m2" }, new[] { all[0].Tag, all[1].Tag });
        Assert.Equal(new[] { "Deleted Items" }, all[1].Folders);
        // AddMailMessage sets each message's Parent to the folder.
        Assert.Same(core, all[0].Parent);
    }
}
