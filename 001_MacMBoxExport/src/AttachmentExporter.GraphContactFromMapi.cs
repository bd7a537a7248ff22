/*
 * Converts one Aspose MAPI contact into a Microsoft Graph Contact and posts it to the target
 * mailbox through ConstantsDll.graphClientTar. Each source field is read inside its own try block,
 * so a failing read keeps that field's default instead of aborting the conversion. Many string
 * fields also pass a length filter before they are copied. The contact is then posted either to
 * the default contacts collection or to the contact folder named by folderID. On an authorization
 * failure it calls RefreshOTar and retries once, and the method returns the service's copy of the
 * created contact, or null when posting did not succeed.
 */
using System;
using System.Collections.Generic;
using Aspose.Email.Mapi;
using Microsoft.Graph.Models;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Builds and posts the contact, then returns the object the Graph call gives back, not the
        /// locally built contact. folderID is used only when isRoot is false. A null result means
        /// the post failed or the retry after RefreshOTar failed, so callers must check for null
        /// before using the result.
        /// </summary>
        public Contact CreateSingleContact(MapiContact mapiContact, string folderID, bool isRoot)
        {
            // The list is built in slot order Email1, Email2, Email3. A slot that is null adds no
            // entry, so the list can hold zero to three entries.
            List<EmailAddress> emailAddressList = new List<EmailAddress>();
            if (mapiContact.ElectronicAddresses.Email1 != null)
            {
                EmailAddress emailAddress = new EmailAddress();
                try
                {
                    // The address is kept only when the slot's AddressType is longer than three
                    // characters; the address text itself is not length-checked. For example, an
                    // AddressType of "SMTP" (4 characters) keeps the address, while a
                    // two-character type stores "" as the Address.
                    if (mapiContact.ElectronicAddresses.Email1.AddressType != null && mapiContact.ElectronicAddresses.Email1.AddressType.Length > 3)
                        emailAddress.Address = mapiContact.ElectronicAddresses.Email1.EmailAddress;
                    else
                        emailAddress.Address = "";
                } catch (Exception)
                {
                    emailAddress.Address = "";
                }

                try
                {
                    // A display name must be longer than three characters to survive, so "Ann"
                    // becomes "" while "Anna" is kept.
                    if (mapiContact.ElectronicAddresses.Email1.DisplayName != null && mapiContact.ElectronicAddresses.Email1.DisplayName.Length > 3)
                        emailAddress.Name = mapiContact.ElectronicAddresses.Email1.DisplayName;
                    else
                        emailAddress.Name = "";
                } catch (Exception)
                {
                    emailAddress.Name = "";
                }
                // The entry is added whenever the slot is non-null, even if both Address and Name
                // ended up "". An exported contact can therefore carry blank email entries.
                emailAddressList.Add(emailAddress);
            }

            // Same rules as Email1, applied to the second slot.
            if (mapiContact.ElectronicAddresses.Email2 != null)
            {
                EmailAddress emailAddress = new EmailAddress();
                try
                {
                    if (mapiContact.ElectronicAddresses.Email2.AddressType != null && mapiContact.ElectronicAddresses.Email2.AddressType.Length > 3)
                        emailAddress.Address = mapiContact.ElectronicAddresses.Email2.EmailAddress;
                    else
                        emailAddress.Address = "";
                } catch (Exception)
                {
                    emailAddress.Address = "";
                }

                try
                {
                    if (mapiContact.ElectronicAddresses.Email2.DisplayName != null && mapiContact.ElectronicAddresses.Email2.DisplayName.Length > 3)
                        emailAddress.Name = mapiContact.ElectronicAddresses.Email2.DisplayName;
                    else
                        emailAddress.Name = "";
                } catch (Exception)
                {
                    emailAddress.Name = "";
                }
                emailAddressList.Add(emailAddress);
            }

            // Same rules as Email1, applied to the third slot.
            if (mapiContact.ElectronicAddresses.Email3 != null)
            {
                EmailAddress emailAddress = new EmailAddress();
                try
                {
                    if (mapiContact.ElectronicAddresses.Email3.AddressType != null && mapiContact.ElectronicAddresses.Email3.AddressType.Length > 3)
                        emailAddress.Address = mapiContact.ElectronicAddresses.Email3.EmailAddress;
                    else
                        emailAddress.Address = "";
                } catch (Exception)
                {
                    emailAddress.Address = "";
                }

                try
                {
                    if (mapiContact.ElectronicAddresses.Email3.DisplayName != null && mapiContact.ElectronicAddresses.Email3.DisplayName.Length > 3)
                        emailAddress.Name = mapiContact.ElectronicAddresses.Email3.DisplayName;
                    else
                        emailAddress.Name = "";
                } catch (Exception)
                {
                    emailAddress.Name = "";
                }
                emailAddressList.Add(emailAddress);
            }

            string surname, middleName, givenName;

            // These defaults are "" rather than null. A name part that is missing, empty or throws
            // on read is therefore sent to Graph as an empty string.
            surname = "";
            middleName = "";
            givenName = "";
            try
            {
                // Name parts, states and countries are kept whenever non-empty. Phone numbers and
                // the other address fields of three characters or fewer are treated as absent.
                if (mapiContact.NameInfo.GivenName != null)
                    if (mapiContact.NameInfo.GivenName.Length > 0) givenName = mapiContact.NameInfo.GivenName;
            } catch (Exception)
            {
            }
            try
            {
                if (mapiContact.NameInfo.MiddleName != null)
                    if (mapiContact.NameInfo.MiddleName.Length > 0) middleName = mapiContact.NameInfo.MiddleName;
            } catch (Exception)
            {
            }
            try
            {
                if (mapiContact.NameInfo.Surname != null)
                    if (mapiContact.NameInfo.Surname.Length > 0) surname = mapiContact.NameInfo.Surname;
            } catch (Exception)
            {
            }
            // Generation, display name, file-as and nickname below follow the same pattern:
            // default "", replaced only by a non-null, non-empty value, with any exception leaving
            // "".
            string generation;

            generation = "";
            try
            {
                if (mapiContact.NameInfo.Generation != null)
                    if (mapiContact.NameInfo.Generation.Length > 0) generation = mapiContact.NameInfo.Generation;
            } catch (Exception)
            {
            }
            string displayName;

            displayName = "";
            try
            {
                if (mapiContact.NameInfo.DisplayName != null)
                    if (mapiContact.NameInfo.DisplayName.Length > 0) displayName = mapiContact.NameInfo.DisplayName;
            } catch (Exception)
            {
            }
            string fileAs;

            fileAs = "";
            try
            {
                if (mapiContact.NameInfo.FileUnder != null)
                    if (mapiContact.NameInfo.FileUnder.Length > 0) fileAs = mapiContact.NameInfo.FileUnder;
            } catch (Exception)
            {
            }
            string initials;

            initials = "";
            try
            {
                // Any non-empty value, such as "JK", is kept; an empty value leaves initials as "".
                if (mapiContact.NameInfo.Initials != null)
                    if (mapiContact.NameInfo.Initials.Length > 0) initials = mapiContact.NameInfo.Initials;
            } catch (Exception)
            {
            }
            string nickName;

            nickName = "";
            try
            {
                if (mapiContact.NameInfo.Nickname != null)
                    if (mapiContact.NameInfo.Nickname.Length > 0) nickName = mapiContact.NameInfo.Nickname;
            } catch (Exception)
            {
            }
            // Home numbers are appended in the order HomeTelephoneNumber, then
            // Home2TelephoneNumber. A number such as "555" (3 characters) is skipped, while "5551"
            // is added. The list may end up empty.
            List<string> homePhones = new List<string>();
            try
            {
                if (mapiContact.Telephones.HomeTelephoneNumber != null)
                    if (mapiContact.Telephones.HomeTelephoneNumber.Length > 3)
                        homePhones.Add(mapiContact.Telephones.HomeTelephoneNumber);
            } catch (Exception)
            {
            }

            try
            {
                // Each phone read has its own try, so a failure here does not undo the home number
                // already added.
                if (mapiContact.Telephones.Home2TelephoneNumber != null)
                    if (mapiContact.Telephones.Home2TelephoneNumber.Length > 3)
                        homePhones.Add(mapiContact.Telephones.Home2TelephoneNumber);
            } catch (Exception)
            {
            }
            // Business numbers follow the same rules and order as the home list: primary first,
            // then the second number.
            List<string> businessPhones = new List<string>();
            try
            {
                if (mapiContact.Telephones.BusinessTelephoneNumber != null)
                    if (mapiContact.Telephones.BusinessTelephoneNumber.Length > 3)
                        businessPhones.Add(mapiContact.Telephones.BusinessTelephoneNumber);
            } catch (Exception)
            {
            }

            try
            {
                if (mapiContact.Telephones.Business2TelephoneNumber != null)
                    if (mapiContact.Telephones.Business2TelephoneNumber.Length > 3)
                        businessPhones.Add(mapiContact.Telephones.Business2TelephoneNumber);
            } catch (Exception)
            {
            }
            // Unlike the two phone lists, the mobile number is a single string, and it stays ""
            // when absent or too short.
            string mobilePhone;

            mobilePhone = "";
            try
            {
                if (mapiContact.Telephones.MobileTelephoneNumber != null)
                    if (mapiContact.Telephones.MobileTelephoneNumber.Length > 3)
                        mobilePhone = mapiContact.Telephones.MobileTelephoneNumber;
            } catch (Exception)
            {
            }
            // The PhysicalAddress object is always created and assigned to the contact, even when
            // the source work address is null, so Graph receives an address object whose fields
            // may all be unset.
            PhysicalAddress businessAddress = new PhysicalAddress();
            if (mapiContact.PhysicalAddresses.WorkAddress != null)
            {
                // One try covers all five fields, so an exception on a later field leaves the
                // earlier ones already copied and the rest unset.
                try
                {
                    // Street, city and postal code need more than three characters; country and
                    // state need only one. For example, a city of "Rom" is dropped, while a state
                    // of "NY" is kept.
                    if (mapiContact.PhysicalAddresses.WorkAddress.Street != null)
                        if (mapiContact.PhysicalAddresses.WorkAddress.Street.Length > 3)
                            businessAddress.Street = mapiContact.PhysicalAddresses.WorkAddress.Street;
                    if (mapiContact.PhysicalAddresses.WorkAddress.City != null)
                        if (mapiContact.PhysicalAddresses.WorkAddress.City.Length > 3)
                            businessAddress.City = mapiContact.PhysicalAddresses.WorkAddress.City;
                    // Country is written to CountryOrRegion and StateOrProvince to State, because
                    // the Graph property names differ from the MAPI ones.
                    if (mapiContact.PhysicalAddresses.WorkAddress.Country != null)
                        if (mapiContact.PhysicalAddresses.WorkAddress.Country.Length > 0)
                            businessAddress.CountryOrRegion = mapiContact.PhysicalAddresses.WorkAddress.Country;
                    if (mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince != null)
                        if (mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince.Length > 0)
                            businessAddress.State = mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince;
                    if (mapiContact.PhysicalAddresses.WorkAddress.PostalCode != null)
                        if (mapiContact.PhysicalAddresses.WorkAddress.PostalCode.Length > 3)
                            businessAddress.PostalCode = mapiContact.PhysicalAddresses.WorkAddress.PostalCode;
                } catch (Exception)
                {
                }
            }

            // Home address uses the same per-field rules and single shared try as the work
            // address.
            PhysicalAddress homeAddress = new PhysicalAddress();
            if (mapiContact.PhysicalAddresses.HomeAddress != null)
            {
                try
                {
                    if (mapiContact.PhysicalAddresses.HomeAddress.Street != null)
                        if (mapiContact.PhysicalAddresses.HomeAddress.Street.Length > 3)
                            homeAddress.Street = mapiContact.PhysicalAddresses.HomeAddress.Street;
                    if (mapiContact.PhysicalAddresses.HomeAddress.City != null)
                        if (mapiContact.PhysicalAddresses.HomeAddress.City.Length > 3)
                            homeAddress.City = mapiContact.PhysicalAddresses.HomeAddress.City;
                    if (mapiContact.PhysicalAddresses.HomeAddress.Country != null)
                        if (mapiContact.PhysicalAddresses.HomeAddress.Country.Length > 0)
                            homeAddress.CountryOrRegion = mapiContact.PhysicalAddresses.HomeAddress.Country;
                    if (mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince != null)
                        if (mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince.Length > 0)
                            homeAddress.State = mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince;
                    if (mapiContact.PhysicalAddresses.HomeAddress.PostalCode != null)
                        if (mapiContact.PhysicalAddresses.HomeAddress.PostalCode.Length > 3)
                            homeAddress.PostalCode = mapiContact.PhysicalAddresses.HomeAddress.PostalCode;
                } catch (Exception)
                {
                }
            }

            // Other address uses the same per-field rules and single shared try as the work
            // address.
            PhysicalAddress otherAddress = new PhysicalAddress();
            if (mapiContact.PhysicalAddresses.OtherAddress != null)
            {
                try
                {
                    if (mapiContact.PhysicalAddresses.OtherAddress.Street != null)
                        if (mapiContact.PhysicalAddresses.OtherAddress.Street.Length > 3)
                            otherAddress.Street = mapiContact.PhysicalAddresses.OtherAddress.Street;
                    if (mapiContact.PhysicalAddresses.OtherAddress.City != null)
                        if (mapiContact.PhysicalAddresses.OtherAddress.City.Length > 3)
                            otherAddress.City = mapiContact.PhysicalAddresses.OtherAddress.City;
                    if (mapiContact.PhysicalAddresses.OtherAddress.Country != null)
                        if (mapiContact.PhysicalAddresses.OtherAddress.Country.Length > 0)
                            otherAddress.CountryOrRegion = mapiContact.PhysicalAddresses.OtherAddress.Country;
                    if (mapiContact.PhysicalAddresses.OtherAddress.StateOrProvince != null)
                        if (mapiContact.PhysicalAddresses.OtherAddress.StateOrProvince.Length > 0)
                            otherAddress.State = mapiContact.PhysicalAddresses.OtherAddress.StateOrProvince;
                    if (mapiContact.PhysicalAddresses.OtherAddress.PostalCode != null)
                        if (mapiContact.PhysicalAddresses.OtherAddress.PostalCode.Length > 3)
                            otherAddress.PostalCode = mapiContact.PhysicalAddresses.OtherAddress.PostalCode;
                } catch (Exception)
                {
                }
            }
            // The professional fields below are copied as read, with no null or length check. A
            // null source value replaces the "" default, and only an exception keeps "".
            string assistantName;

            assistantName = "";
            try
            {
                assistantName = mapiContact.ProfessionalInfo.Assistant;
            } catch (Exception)
            {
            }
            string companyName;

            companyName = "";
            try
            {
                companyName = mapiContact.ProfessionalInfo.CompanyName;
            } catch (Exception)
            {
            }
            string department;

            department = "";
            try
            {
                department = mapiContact.ProfessionalInfo.DepartmentName;
            } catch (Exception)
            {
            }
            string manager;

            manager = "";
            try
            {
                manager = mapiContact.ProfessionalInfo.ManagerName;
            } catch (Exception)
            {
            }
            string officeLocation;

            officeLocation = "";
            try
            {
                officeLocation = mapiContact.ProfessionalInfo.OfficeLocation;
            } catch (Exception)
            {
            }
            string profession;

            profession = "";
            try
            {
                profession = mapiContact.ProfessionalInfo.Profession;
            } catch (Exception)
            {
            }
            string title;

            title = "";
            try
            {
                title = mapiContact.ProfessionalInfo.Title;
            } catch (Exception)
            {
            }
            // Children are copied one by one when the source array is non-null and non-empty;
            // otherwise the list stays empty.
            List<string> childrens = new List<string>();
            try
            {
                if (mapiContact.PersonalInfo.Children != null)
                    if (mapiContact.PersonalInfo.Children.Length > 0)
                        foreach (string children in mapiContact.PersonalInfo.Children)
                            childrens.Add(children);
            } catch (Exception) {
            }
            // Spouse name, business home page and notes are assigned directly like the
            // professional fields, so null values pass through.
            string spouseName;

            spouseName = "";
            try {
                spouseName = mapiContact.PersonalInfo.SpouseName;
            } catch (Exception)
            {
            }
            string businessHomePage;

            businessHomePage = "";
            try {
                businessHomePage = mapiContact.PersonalInfo.BusinessHomePage;
            } catch (Exception) {
            }
            // Only the single IM address property is used.
            List<string> imAddressList = new List<string>();
            try {
                // The value is added without a null or empty check, so the list holds one entry,
                // possibly null or empty, whenever the read succeeds.
                imAddressList.Add(mapiContact.PersonalInfo.InstantMessagingAddress);
            } catch (Exception)
            {
            }
            string personalNotes;

            personalNotes = "";
            try {
                personalNotes = mapiContact.PersonalInfo.Notes;
            } catch (Exception) {
            }

            // Categories are copied in source order; a null or empty array leaves an empty list.
            List<string> categoryList = new List<string>();
            try{

                if (mapiContact.Categories != null && mapiContact.Categories.Length != 0)
                    foreach (String category in mapiContact.Categories)
                        categoryList.Add(category);
            } catch (Exception)
            {
            }

            // Every collected value is placed on one Graph contact. Lists and address objects are
            // never null here, though some string fields can be null where they were assigned
            // directly.
            Microsoft.Graph.Models.Contact contact = new Microsoft.Graph.Models.Contact
            {
                EmailAddresses = emailAddressList,
                Surname = surname,
                MiddleName = middleName,
                GivenName = givenName,
                Generation = generation,
                DisplayName = displayName,
                FileAs = fileAs,
                Initials = initials,
                NickName = nickName,
                HomePhones = homePhones,
                BusinessPhones = businessPhones,
                MobilePhone = mobilePhone,
                BusinessAddress = businessAddress,
                HomeAddress = homeAddress,
                OtherAddress = otherAddress,
                AssistantName = assistantName,
                CompanyName = companyName,
                Department = department,
                Manager = manager,
                OfficeLocation = officeLocation,
                Profession = profession,
                Title = title,
                Children = childrens,
                SpouseName = spouseName,
                BusinessHomePage = businessHomePage,
                ImAddresses = imAddressList,
                Categories = categoryList,
                PersonalNotes = personalNotes
            };

            // postedContact starts as null, and it stays null on any path where no post succeeds.
            Microsoft.Graph.Models.Contact returningContact;
            Microsoft.Graph.Models.Contact postedContact = null;
            // When isRoot is true the contact goes to the mailbox's default contacts collection
            // and folderID is ignored; otherwise it goes into the folder with that ID.
            if (isRoot)
            {
                try
                {
                    // GetAwaiter().GetResult() blocks until the post completes and rethrows the
                    // original exception rather than an AggregateException, so the catch below
                    // sees the service error directly.
                    postedContact = ConstantsDll.graphClientTar.Me.Contacts.PostAsync(contact).GetAwaiter().GetResult();
                } catch (Exception ex35)
                {
                    // The exception is formatted through ConstantsDll.TWELVE, and that text is
                    // both logged and searched for status codes.
                    string errorMessage = string.Format(ConstantsDll.TWELVE, ex35);
                    LogDll.WriteErrorLog("CtoM7_1: " + errorMessage + "\n\n\n");
                    // Detection is a plain substring search for "403" or "401" anywhere in the
                    // formatted message. Any other failure is only logged, and the method falls
                    // through and returns null.
                    if (errorMessage.IndexOf("403") != -1 || errorMessage.IndexOf("401") != -1)
                    {
                        // If RefreshOTar returns false, the method logs the failure and returns
                        // null at once without a retry.
                        if (!RefreshOTar())
                        {
                            LogDll.WriteErrorLog("CtoM7_3: Unable to Post Contact.");
                            return null;
                        }
                        // There is exactly one retry. Its exception is swallowed without logging,
                        // leaving postedContact null.
                        try
                        {
                            postedContact = ConstantsDll.graphClientTar.Me.Contacts.PostAsync(contact).GetAwaiter().GetResult();
                        }
                        catch { }
                    }
                }
            }
            else
            {
                // The folder branch uses the same log prefix, status check and single retry as the
                // root branch, but targets ContactFolders[folderID].
                try
                {
                    // The folder is addressed by ID, so the contact lands in that child folder of
                    // the target mailbox.
                    postedContact = ConstantsDll.graphClientTar.Me.ContactFolders[folderID].Contacts.PostAsync(contact).GetAwaiter().GetResult();
                } catch (Exception ex36)
                {
                    string errorMessage = string.Format(ConstantsDll.TWELVE, ex36);
                    LogDll.WriteErrorLog("CtoM7_1: " + errorMessage + "\n\n\n");
                    if (errorMessage.IndexOf("403") != -1 || errorMessage.IndexOf("401") != -1)
                    {
                        if (!RefreshOTar())
                        {
                            LogDll.WriteErrorLog("CtoM53_3: Unable to Update or Post destination contact folder.");
                            // This early return mirrors the root branch; only the log text
                            // differs.
                            return null;
                        }
                        try
                        {
                            postedContact = ConstantsDll.graphClientTar.Me.ContactFolders[folderID].Contacts.PostAsync(contact).GetAwaiter().GetResult();
                        }
                        catch { }
                    }
                }
            }
            // The result is whatever the successful post returned, or null when neither the first
            // attempt nor the retry produced a contact.
            returningContact = postedContact;
            return returningContact;
        }
    }
}
