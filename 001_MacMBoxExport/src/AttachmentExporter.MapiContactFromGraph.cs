/*
 * Copies a Microsoft Graph Contact onto an Aspose.Email MapiContact supplied by the caller, one
 * field at a time. The order is e-mail addresses, name parts, telephones, three postal addresses,
 * professional details, personal details and categories. Name, telephone, address and personal
 * values are first collected in newly created property-set objects, and each set is attached to
 * the contact only after its fields are filled. Professional fields are written straight onto
 * mapiContact.ProfessionalInfo, and categories straight onto mapiContact.Categories. Nearly every
 * copy step has its own try/catch that logs through LogDll.WriteErrorLog with a distinct bracketed
 * number, so a failing field is skipped and the remaining steps still run.
 */
using System;
using Microsoft.Graph.Models;
using Microsoft.Graph;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Fills mapiContact in place from contact: the object passed in has its properties set,
        /// and the variable itself is never reassigned. contact must be non-null, because the
        /// address, children, IM and category steps read its properties outside any try. With a
        /// null contact the earlier steps each log their own failure, and then the read of
        /// BusinessAddress throws out of the method.
        /// </summary>
        public void CreateMapiContactFromGraph(ref MapiContact mapiContact, Contact contact)
        {
            // Prefix for every log entry written here. Each entry is this text, then "DEBUG-MSG:"
            // followed by the exception's ToString output, then a bracketed number that differs
            // for each catch. That number shows which step failed, for example (6100) for reading
            // an e-mail display name.
            string method1_TraceInfo = "CreateMapiContactFromGraph";

            // Counter shared by several loops, and each section resets it before use. It is a
            // one-based position for the e-mail, home phone, business phone and IM loops, and a
            // zero-based array index for the children and categories loops.
            int count = 1;
            // Wraps the whole e-mail loop. A null EmailAddresses collection makes the foreach
            // throw, which is logged as (6181); the method then moves on to the name fields with
            // no e-mail slots set.
            try
            {
                // Only the first three entries are stored: count is 1, 2 and 3 for them, and no
                // branch handles 4 or more. For example, four entries fill Email1, Email2 and
                // Email3 in list order, and the fourth is read but changes nothing.
                foreach (EmailAddress v in contact.EmailAddresses)
                {
                    // Both parts start empty, so an entry with no name or no address still
                    // produces a slot holding an empty string rather than being skipped.
                    string displayName = string.Empty;
                    string address = string.Empty;
                    // Name and address are read in separate try blocks, so a failure on one leaves
                    // that part empty without losing the other. A null entry v throws in both
                    // blocks, is logged twice as (6100) and (6135), and still fills its slot with
                    // two empty strings.
                    try
                    {
                        if (v.Name != null)
                        {
                            if (v.Name.Length > 0)
                            {
                                displayName = v.Name;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed name read falls back to an empty display name, and the same
                        // entry goes on to its address read.
                        string ErrorLog = string.Format("DEBUG-MSG:{0}", ex);
                        bool result = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog + "(6100)");
                        displayName = string.Empty;
                    }
                    try
                    {
                        if (v.Address != null)
                        {
                            if (v.Address.Length > 0)
                            {
                                address = v.Address;
                            }
                        }
                    }
                    catch (Exception ex2)
                    {
                        string ErrorLog2 = string.Format("DEBUG-MSG:{0}", ex2);
                        bool result2 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog2 + "(6135)");
                        address = string.Empty;
                    }
                    try
                    {
                        // The three checks are independent ifs rather than else-if, but count can
                        // match at most one of them for a given entry.
                        if (count == 1)
                        {
                            // The address type is the literal "SMTP" in all three slots, whatever
                            // form the Graph address takes.
                            mapiContact.ElectronicAddresses.Email1 = new MapiContactElectronicAddress(displayName, "SMTP", address);
                        }
                        if (count == 2)
                        {
                            mapiContact.ElectronicAddresses.Email2 = new MapiContactElectronicAddress(displayName, "SMTP", address);
                        }
                        if (count == 3)
                        {
                            mapiContact.ElectronicAddresses.Email3 = new MapiContactElectronicAddress(displayName, "SMTP", address);
                        }
                    }
                    catch (Exception ex3)
                    {
                        string ErrorLog3 = string.Format("DEBUG-MSG:{0}", ex3);
                        bool result3 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog3 + "(6170)");
                    }
                    // Incremented outside the inner try blocks, so every entry uses up a slot
                    // position, including empty or failed ones.
                    count += 1;
                }
            }
            catch (Exception ex4)
            {
                string ErrorLog4 = string.Format("DEBUG-MSG:{0}", ex4);
                bool result4 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog4 + "(6181)");
            }
            // Name parts are gathered in a fresh set that is assigned whole to NameInfo further
            // down, so that set carries only the parts copied here.
            MapiContactNamePropertySet mapiContactNamePropertySet = new MapiContactNamePropertySet();
            try
            {
                // Each of the eight name parts follows the same rule: it is copied only when
                // non-null and non-empty, and otherwise the set's property keeps whatever the new
                // set started with. Each part has its own catch, so one failure does not stop the
                // rest.
                if (contact.GivenName != null)
                {
                    if (contact.GivenName.Length > 0)
                    {
                        mapiContactNamePropertySet.GivenName = contact.GivenName;
                    }
                }
            }
            catch (Exception ex5)
            {
                string ErrorLog5 = string.Format("DEBUG-MSG:{0}", ex5);
                bool result5 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog5 + "(6206)");
            }
            try
            {
                if (contact.MiddleName != null)
                {
                    if (contact.MiddleName.Length > 0)
                    {
                        mapiContactNamePropertySet.MiddleName = contact.MiddleName;
                    }
                }
            }
            catch (Exception ex6)
            {
                string ErrorLog6 = string.Format("DEBUG-MSG:{0}", ex6);
                bool result6 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog6 + "(6231)");
            }
            try
            {
                if (contact.Surname != null)
                {
                    if (contact.Surname.Length > 0)
                    {
                        mapiContactNamePropertySet.Surname = contact.Surname;
                    }
                }
            }
            catch (Exception ex7)
            {
                string ErrorLog7 = string.Format("DEBUG-MSG:{0}", ex7);
                bool result7 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog7 + "(6251)");
            }
            try
            {
                if (contact.Generation != null)
                {
                    if (contact.Generation.Length > 0)
                    {
                        mapiContactNamePropertySet.Generation = contact.Generation;
                    }
                }
            }
            catch (Exception ex8)
            {
                string ErrorLog8 = string.Format("DEBUG-MSG:{0}", ex8);
                bool result8 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog8 + "(6271)");
            }
            try
            {
                if (contact.DisplayName != null)
                {
                    if (contact.DisplayName.Length > 0)
                    {
                        mapiContactNamePropertySet.DisplayName = contact.DisplayName;
                    }
                }
            }
            catch (Exception ex9)
            {
                string ErrorLog9 = string.Format("DEBUG-MSG:{0}", ex9);
                bool result9 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog9 + "(6291)");
            }
            try
            {
                if (contact.FileAs != null)
                {
                    if (contact.FileAs.Length > 0)
                    {
                        // Graph's FileAs maps to the MAPI property FileUnder; the two models use
                        // different names here.
                        mapiContactNamePropertySet.FileUnder = contact.FileAs;
                    }
                }
            }
            catch (Exception ex10)
            {
                string ErrorLog10 = string.Format("DEBUG-MSG:{0}", ex10);
                bool result10 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog10 + "(6311)");
            }
            try
            {
                if (contact.Initials != null)
                {
                    if (contact.Initials.Length > 0)
                    {
                        mapiContactNamePropertySet.Initials = contact.Initials;
                    }
                }
            }
            catch (Exception ex11)
            {
                string ErrorLog11 = string.Format("DEBUG-MSG:{0}", ex11);
                bool result11 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog11 + "(6330)");
            }
            try
            {
                if (contact.NickName != null)
                {
                    if (contact.NickName.Length > 0)
                    {
                        mapiContactNamePropertySet.Nickname = contact.NickName;
                    }
                }
            }
            catch (Exception ex12)
            {
                string ErrorLog12 = string.Format("DEBUG-MSG:{0}", ex12);
                bool result12 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog12 + "(6349)");
            }
            try
            {
                // Attached after all eight name parts are set. If this assignment throws, it is
                // logged as (6368) and the method continues with telephones.
                mapiContact.NameInfo = mapiContactNamePropertySet;
            }
            catch (Exception ex13)
            {
                string ErrorLog13 = string.Format("DEBUG-MSG:{0}", ex13);
                bool result13 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog13 + "(6368)");
            }
            // Telephone numbers collect in their own set, which is attached to
            // mapiContact.Telephones after the home, business and mobile numbers are filled.
            MapiContactTelephonePropertySet mapiContactTelephonePropertySet = new MapiContactTelephonePropertySet();
            try
            {
                {
                    // For home phones, count advances once per entry after the try/catch, so a
                    // null or empty entry still uses up a position. For example, HomePhones ["",
                    // "555"] leaves HomeTelephoneNumber unset and puts 555 in
                    // Home2TelephoneNumber; a third or later entry is ignored.
                    count = 1;
                    foreach (string v in contact.HomePhones)
                    {
                        try
                        {
                            if (v != null)
                            {
                                if (v.Length > 0)
                                {
                                    if (count == 1)
                                    {
                                        mapiContactTelephonePropertySet.HomeTelephoneNumber = v;
                                    }
                                    if (count == 2)
                                    {
                                        mapiContactTelephonePropertySet.Home2TelephoneNumber = v;
                                    }
                                }
                            }
                        }
                        catch (Exception ex14)
                        {
                            string ErrorLog14 = string.Format("DEBUG-MSG:{0}", ex14);
                            bool result14 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog14 + "(6404)");
                            // On failure, the slot for the current position is set to an empty
                            // string rather than left as it was.
                            if (count == 1)
                            {
                                mapiContactTelephonePropertySet.HomeTelephoneNumber = "";
                            }
                            if (count == 2)
                            {
                                mapiContactTelephonePropertySet.Home2TelephoneNumber = "";
                            }
                        }
                        count += 1;
                    }
                }
            }
            catch (Exception ex15)
            {
                // Catches a failure of the loop itself, such as a null HomePhones collection
                // making the foreach throw. Any slots set before that point are kept.
                string ErrorLog15 = string.Format("DEBUG-MSG:{0}", ex15);
                bool result15 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog15 + "(6420)");
            }
            try
            {
                {
                    // Business phones count differently: count advances only inside the non-empty
                    // check or in the catch, so empty entries are skipped without using a
                    // position. For example, BusinessPhones ["", "555"] puts 555 in
                    // BusinessTelephoneNumber, not in Business2TelephoneNumber.
                    count = 1;
                    foreach (string v2 in contact.BusinessPhones)
                    {
                        try
                        {
                            if (v2 != null)
                            {
                                if (v2.Length > 0)
                                {
                                    if (count == 1)
                                    {
                                        mapiContactTelephonePropertySet.BusinessTelephoneNumber = v2;
                                    }
                                    if (count == 2)
                                    {
                                        mapiContactTelephonePropertySet.Business2TelephoneNumber = v2;
                                    }
                                    count += 1;
                                }
                            }
                        }
                        catch (Exception ex16)
                        {
                            string ErrorLog16 = string.Format("DEBUG-MSG:{0}", ex16);
                            bool result16 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog16 + "(6457)");
                            if (count == 1)
                            {
                                mapiContactTelephonePropertySet.BusinessTelephoneNumber = "";
                            }
                            if (count == 2)
                            {
                                mapiContactTelephonePropertySet.Business2TelephoneNumber = "";
                            }
                            // The catch advances count as well, so a failing entry still uses its
                            // position and the next entry goes to the following slot.
                            count += 1;
                        }
                    }
                }
            }
            catch (Exception ex17)
            {
                string ErrorLog17 = string.Format("DEBUG-MSG:{0}", ex17);
                bool result17 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog17 + "(6473)");
            }
            try
            {
                // The mobile number is a single string on the Graph contact, so it maps straight
                // to MobileTelephoneNumber without the counter.
                if (contact.MobilePhone != null)
                {
                    if (contact.MobilePhone.Length > 0)
                    {
                        mapiContactTelephonePropertySet.MobileTelephoneNumber = contact.MobilePhone;
                    }
                }
            }
            catch (Exception ex18)
            {
                string ErrorLog18 = string.Format("DEBUG-MSG:{0}", ex18);
                bool result18 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog18 + "(6514)");
            }
            try
            {
                // Attached only after all three phone sources are copied. If this assignment
                // throws, it is logged as (6551) and the numbers do not reach the contact.
                mapiContact.Telephones = mapiContactTelephonePropertySet;
            }
            catch (Exception ex19)
            {
                string ErrorLog19 = string.Format("DEBUG-MSG:{0}", ex19);
                bool result19 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog19 + "(6551)");
            }
            // The three postal addresses share one property set whose WorkAddress, HomeAddress and
            // OtherAddress members are written field by field. The set is attached to
            // mapiContact.PhysicalAddresses only after all three are filled.
            MapiContactPhysicalAddressPropertySet mapiContactPhysicalAddressPropertySet = new MapiContactPhysicalAddressPropertySet();
            {
                // This read sits outside any try, so contact itself must be non-null here. If
                // BusinessAddress is null, each of the five field reads below throws and is logged
                // under its own number, from (6588) to (6717), and WorkAddress stays as the new
                // set left it.
                PhysicalAddress businessAddress = contact.BusinessAddress;
                try
                {
                    if (businessAddress.Street != null)
                    {
                        if (businessAddress.Street.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.WorkAddress.Street = businessAddress.Street;
                        }
                    }
                }
                catch (Exception ex20)
                {
                    string ErrorLog20 = string.Format("DEBUG-MSG:{0}", ex20);
                    bool result20 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog20 + "(6588)");
                }
                try
                {
                    if (businessAddress.City != null)
                    {
                        if (businessAddress.City.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.WorkAddress.City = businessAddress.City;
                        }
                    }
                }
                catch (Exception ex21)
                {
                    string ErrorLog21 = string.Format("DEBUG-MSG:{0}", ex21);
                    bool result21 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog21 + "(6616)");
                }
                try
                {
                    if (businessAddress.CountryOrRegion != null)
                    {
                        if (businessAddress.CountryOrRegion.Length > 0)
                        {
                            // Graph's CountryOrRegion maps to Country, and State maps to
                            // StateOrProvince further down; Street, City and PostalCode keep the
                            // same names on both sides.
                            mapiContactPhysicalAddressPropertySet.WorkAddress.Country = businessAddress.CountryOrRegion;
                        }
                    }
                }
                catch (Exception ex22)
                {
                    string ErrorLog22 = string.Format("DEBUG-MSG:{0}", ex22);
                    bool result22 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog22 + "(6652)");
                }
                try
                {
                    // Same non-null, non-empty test as the other fields, written as a single
                    // condition. The && stops before reading Length when State is null.
                    if (businessAddress.State != null && businessAddress.State.Length > 0)
                    {
                        mapiContactPhysicalAddressPropertySet.WorkAddress.StateOrProvince = businessAddress.State;
                    }
                }
                catch (Exception ex23)
                {
                    string ErrorLog23 = string.Format("DEBUG-MSG:{0}", ex23);
                    bool result23 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog23 + "(6686)");
                }
                try
                {
                    if (businessAddress.PostalCode != null)
                    {
                        if (businessAddress.PostalCode.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.WorkAddress.PostalCode = businessAddress.PostalCode;
                        }
                    }
                }
                catch (Exception ex24)
                {
                    string ErrorLog24 = string.Format("DEBUG-MSG:{0}", ex24);
                    bool result24 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog24 + "(6717)");
                }
            }
            {
                // The home address follows the business pattern: five guarded fields copied into
                // HomeAddress. A null HomeAddress gives five log entries, (6748) to (6874), and no
                // values.
                PhysicalAddress homeAddress = contact.HomeAddress;
                try
                {
                    if (homeAddress.Street != null)
                    {
                        if (homeAddress.Street.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.HomeAddress.Street = homeAddress.Street;
                        }
                    }
                }
                catch (Exception ex25)
                {
                    string ErrorLog25 = string.Format("DEBUG-MSG:{0}", ex25);
                    bool result25 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog25 + "(6748)");
                }
                try
                {
                    if (homeAddress.City != null)
                    {
                        if (homeAddress.City.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.HomeAddress.City = homeAddress.City;
                        }
                    }
                }
                catch (Exception ex26)
                {
                    string ErrorLog26 = string.Format("DEBUG-MSG:{0}", ex26);
                    bool result26 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog26 + "(6776)");
                }
                try
                {
                    if (homeAddress.CountryOrRegion != null)
                    {
                        if (homeAddress.CountryOrRegion.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.HomeAddress.Country = homeAddress.CountryOrRegion;
                        }
                    }
                }
                catch (Exception ex27)
                {
                    string ErrorLog27 = string.Format("DEBUG-MSG:{0}", ex27);
                    bool result27 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog27 + "(6809)");
                }
                try
                {
                    if (homeAddress.State != null)
                    {
                        if (homeAddress.State.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.HomeAddress.StateOrProvince = homeAddress.State;
                        }
                    }
                }
                catch (Exception ex28)
                {
                    string ErrorLog28 = string.Format("DEBUG-MSG:{0}", ex28);
                    bool result28 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog28 + "(6843)");
                }
                try
                {
                    if (homeAddress.PostalCode != null)
                    {
                        if (homeAddress.PostalCode.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.HomeAddress.PostalCode = homeAddress.PostalCode;
                        }
                    }
                }
                catch (Exception ex29)
                {
                    string ErrorLog29 = string.Format("DEBUG-MSG:{0}", ex29);
                    bool result29 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog29 + "(6874)");
                }
            }
            {
                // The other address follows the same pattern into OtherAddress. These braces only
                // scope the local variable; everything from here through the categories is nested
                // inside them, but runs in the same top-to-bottom order.
                PhysicalAddress otherAddress = contact.OtherAddress;
                try
                {
                    if (otherAddress.Street != null)
                    {
                        if (otherAddress.Street.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.OtherAddress.Street = otherAddress.Street;
                        }
                    }
                }
                catch (Exception ex30)
                {
                    string ErrorLog30 = string.Format("DEBUG-MSG:{0}", ex30);
                    bool result30 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog30 + "(6905)");
                }
                try
                {
                    if (otherAddress.City != null)
                    {
                        if (otherAddress.City.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.OtherAddress.City = otherAddress.City;
                        }
                    }
                }
                catch (Exception ex31)
                {
                    string ErrorLog31 = string.Format("DEBUG-MSG:{0}", ex31);
                    bool result31 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog31 + "(6933)");
                }
                try
                {
                    if (otherAddress.CountryOrRegion != null)
                    {
                        if (otherAddress.CountryOrRegion.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.OtherAddress.Country = otherAddress.CountryOrRegion;
                        }
                    }
                }
                catch (Exception ex32)
                {
                    string ErrorLog32 = string.Format("DEBUG-MSG:{0}", ex32);
                    bool result32 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog32 + "(6966)");
                }
                try
                {
                    if (otherAddress.State != null)
                    {
                        if (otherAddress.State.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.OtherAddress.StateOrProvince = otherAddress.State;
                        }
                    }
                }
                catch (Exception ex33)
                {
                    string ErrorLog33 = string.Format("DEBUG-MSG:{0}", ex33);
                    bool result33 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog33 + "(7000)");
                }
                try
                {
                    if (otherAddress.PostalCode != null)
                    {
                        if (otherAddress.PostalCode.Length > 0)
                        {
                            mapiContactPhysicalAddressPropertySet.OtherAddress.PostalCode = otherAddress.PostalCode;
                        }
                    }
                }
                catch (Exception ex34)
                {
                    string ErrorLog34 = string.Format("DEBUG-MSG:{0}", ex34);
                    bool result34 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog34 + "(7031)");
                }
                try
                {
                    // Attached here, after the other address, so all three addresses go in
                    // together. A failure is logged as (7062), and the professional fields below
                    // still run.
                    mapiContact.PhysicalAddresses = mapiContactPhysicalAddressPropertySet;
                }
                catch (Exception ex35)
                {
                    string ErrorLog35 = string.Format("DEBUG-MSG:{0}", ex35);
                    bool result35 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog35 + "(7062)");
                }
                try
                {
                    // Professional fields are written directly onto mapiContact.ProfessionalInfo
                    // instead of a new set. Each assignment has its own catch, so if reading or
                    // writing that object throws, every field logs separately, from (7096) to
                    // (7297).
                    if (contact.AssistantName != null)
                    {
                        if (contact.AssistantName.Length > 0)
                        {
                            mapiContact.ProfessionalInfo.Assistant = contact.AssistantName;
                        }
                    }
                }
                catch (Exception ex36)
                {
                    string ErrorLog36 = string.Format("DEBUG-MSG:{0}", ex36);
                    bool result36 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog36 + "(7096)");
                }
                try
                {
                    if (contact.CompanyName != null)
                    {
                        if (contact.CompanyName.Length > 0)
                        {
                            mapiContact.ProfessionalInfo.CompanyName = contact.CompanyName;
                        }
                    }
                }
                catch (Exception ex37)
                {
                    string ErrorLog37 = string.Format("DEBUG-MSG:{0}", ex37);
                    bool result37 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog37 + "(7131)");
                }
                try
                {
                    if (contact.Department != null)
                    {
                        if (contact.Department.Length > 0)
                        {
                            mapiContact.ProfessionalInfo.DepartmentName = contact.Department;
                        }
                    }
                }
                catch (Exception ex38)
                {
                    string ErrorLog38 = string.Format("DEBUG-MSG:{0}", ex38);
                    bool result38 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog38 + "(7165)");
                }
                try
                {
                    if (contact.Manager != null)
                    {
                        if (contact.Manager.Length > 0)
                        {
                            mapiContact.ProfessionalInfo.ManagerName = contact.Manager;
                        }
                    }
                }
                catch (Exception ex39)
                {
                    string ErrorLog39 = string.Format("DEBUG-MSG:{0}", ex39);
                    bool result39 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog39 + "(7198)");
                }
                try
                {
                    if (contact.OfficeLocation != null)
                    {
                        if (contact.OfficeLocation.Length > 0)
                        {
                            mapiContact.ProfessionalInfo.OfficeLocation = contact.OfficeLocation;
                        }
                    }
                }
                catch (Exception ex40)
                {
                    string ErrorLog40 = string.Format("DEBUG-MSG:{0}", ex40);
                    bool result40 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog40 + "(7232)");
                }
                try
                {
                    if (contact.Profession != null && contact.Profession.Length > 0)
                    {
                        mapiContact.ProfessionalInfo.Profession = contact.Profession;
                    }
                }
                catch (Exception ex41)
                {
                    string ErrorLog41 = string.Format("DEBUG-MSG:{0}", ex41);
                    bool result41 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog41 + "(7262)");
                }
                try
                {
                    if (contact.JobTitle != null)
                    {
                        if (contact.JobTitle.Length > 0)
                        {
                            // JobTitle maps to Title. In the same way, Department maps to
                            // DepartmentName and Manager to ManagerName above, so the Graph and
                            // MAPI names differ for these three.
                            mapiContact.ProfessionalInfo.Title = contact.JobTitle;
                        }
                    }
                }
                catch (Exception ex42)
                {
                    string ErrorLog42 = string.Format("DEBUG-MSG:{0}", ex42);
                    bool result42 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog42 + "(7297)");
                }
                // Personal details gather in a new set. It is attached to PersonalInfo after
                // children, spouse, business home page, IM addresses and notes are filled.
                MapiContactPersonalInfoPropertySet mapiContactPersonalInfoPropertySet = new MapiContactPersonalInfoPropertySet();
                {
                    // The array is sized to the full Children count, or 0 when Children is null.
                    // count is a zero-based index that advances for every entry, so array
                    // positions match the source list. A null or empty child leaves a null slot:
                    // ["A", "", "B"] becomes {"A", null, "B"}.
                    string[] array = new string[contact.Children?.Count ?? 0];
                    count = 0;
                    // The fallback to an empty list makes a null Children list iterate zero times
                    // instead of throwing. This matters because the loop itself sits outside any
                    // try.
                    foreach (string text in contact.Children ?? new System.Collections.Generic.List<string>())
                    {
                        try
                        {
                            if (text != null && text.Length > 0)
                            {
                                array[count] = text;
                            }
                        }
                        catch (Exception ex43)
                        {
                            string ErrorLog43 = string.Format("DEBUG-MSG:{0}", ex43);
                            bool result43 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog43 + "(7332)");
                        }
                        count++;
                    }
                    try
                    {
                        // Assigned whenever the source had entries, even if every entry was empty
                        // and the array holds only nulls. With no entries, Children is left unset.
                        if (array.Length != 0)
                        {
                            mapiContactPersonalInfoPropertySet.Children = array;
                        }
                    }
                    catch (Exception ex44)
                    {
                        string ErrorLog44 = string.Format("DEBUG-MSG:{0}", ex44);
                        bool result44 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog44 + "(7362)");
                    }
                    try
                    {
                        if (contact.SpouseName != null)
                        {
                            if (contact.SpouseName.Length > 0)
                            {
                                mapiContactPersonalInfoPropertySet.SpouseName = contact.SpouseName;
                            }
                        }
                    }
                    catch (Exception ex45)
                    {
                        string ErrorLog45 = string.Format("DEBUG-MSG:{0}", ex45);
                        bool result45 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog45 + "(7397)");
                    }
                    try
                    {
                        if (contact.BusinessHomePage != null)
                        {
                            if (contact.BusinessHomePage.Length > 0)
                            {
                                // The business home page goes into this personal-info set, not
                                // into ProfessionalInfo.
                                mapiContactPersonalInfoPropertySet.BusinessHomePage = contact.BusinessHomePage;
                            }
                        }
                    }
                    catch (Exception ex46)
                    {
                        string ErrorLog46 = string.Format("DEBUG-MSG:{0}", ex46);
                        bool result46 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog46 + "(7427)");
                    }
                    {
                        // IM addresses are joined into a single semicolon-separated string for
                        // InstantMessagingAddress. count is one-based and advances for every
                        // entry, and the separator is added whenever count is above 1, so an empty
                        // first entry produces a leading separator. For example, ["", "a@x"] gives
                        // ";a@x", while ["a@x", "b@y"] gives "a@x;b@y".
                        string text2 = string.Empty;
                        count = 1;
                        foreach (string text3 in contact.ImAddresses ?? new System.Collections.Generic.List<string>())
                        {
                            try
                            {
                                if (text3 != null)
                                {
                                    if (text3.Length > 0)
                                    {
                                        if (count == 1)
                                        {
                                            text2 = text3;
                                        }
                                        else
                                        {
                                            text2 = text2 + ";" + text3;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex47)
                            {
                                string ErrorLog47 = string.Format("DEBUG-MSG:{0}", ex47);
                                bool result47 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog47 + "(7459)");
                            }
                            count++;
                        }
                        try
                        {
                            // Only a non-empty result is stored; with no usable entries,
                            // InstantMessagingAddress is left unset.
                            if (text2.Length > 0)
                            {
                                mapiContactPersonalInfoPropertySet.InstantMessagingAddress = text2;
                            }
                        }
                        catch (Exception ex48)
                        {
                            string ErrorLog48 = string.Format("DEBUG-MSG:{0}", ex48);
                            bool result48 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog48 + "(7497)");
                        }
                        try
                        {
                            // Unlike the other fields, Notes is copied with no null or empty
                            // check, so a null or empty PersonalNotes is written as it is.
                            mapiContactPersonalInfoPropertySet.Notes = contact.PersonalNotes;
                        }
                        catch (Exception ex49)
                        {
                            string ErrorLog49 = string.Format("DEBUG-MSG:{0}", ex49);
                            bool result49 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog49 + "(7531)");
                        }
                        try
                        {
                            // Attached after Notes so the set carries every personal field. The
                            // categories below are written to mapiContact directly and do not
                            // depend on this assignment succeeding.
                            mapiContact.PersonalInfo = mapiContactPersonalInfoPropertySet;
                        }
                        catch (Exception ex50)
                        {
                            string ErrorLog50 = string.Format("DEBUG-MSG:{0}", ex50);
                            bool result50 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog50 + "(7562)");
                        }
                        {
                            // Categories use the same pattern as children. The array is sized to
                            // the source count (0 for null), the zero-based index advances for
                            // every entry, and null or empty names leave null slots. For example,
                            // ["Work", "", "VIP"] becomes {"Work", null, "VIP"}.
                            string[] array2 = new string[contact.Categories?.Count ?? 0];
                            count = 0;
                            foreach (string v3 in contact.Categories ?? new System.Collections.Generic.List<string>())
                            {
                                try
                                {
                                    if (v3 != null)
                                    {
                                        if (v3.Length > 0)
                                        {
                                            array2[count] = v3;
                                        }
                                    }
                                }
                                catch (Exception ex51)
                                {
                                    string ErrorLog51 = string.Format("DEBUG-MSG:{0}", ex51);
                                    bool result51 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog51 + "(7597)");
                                }
                                count++;
                            }
                            try
                            {
                                // Set only when the source had at least one entry. This is the
                                // last step, so nothing after it depends on whether it succeeds.
                                if (array2.Length != 0)
                                {
                                    mapiContact.Categories = array2;
                                }
                            }
                            catch (Exception ex52)
                            {
                                string ErrorLog52 = string.Format("DEBUG-MSG:{0}", ex52);
                                bool result52 = LogDll.WriteErrorLog(method1_TraceInfo + ErrorLog52 + "(7632)");
                            }
                        }
                    }
                }
            }
        }
    }
}
