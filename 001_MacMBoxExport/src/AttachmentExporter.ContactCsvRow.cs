/*
 * Builds one comma-separated text row from a MAPI contact. Each filled value is wrapped in double
 * quotes and followed by a comma, in a fixed column order: name parts, company details, work and
 * home addresses, phones, events, email, gender and notes. Runs of bare commas between these
 * fields stand for columns that stay blank. Each group of reads sits in its own try block, so when
 * reading a group throws, its catch appends the group's count of empty quoted fields instead. The
 * outer try with an empty catch returns whatever part of the row was built before any other
 * failure.
 */
using System;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Starts from an empty string and appends field after field, so the returned row ends with
        /// a comma and carries no line break. A null string property inside an existing sub-object
        /// concatenates as nothing and yields "", without reaching a catch; only a throw, such as a
        /// null NameInfo or WorkAddress, switches a group to its fallback.
        /// </summary>
        public string GetCSVString(Aspose.Email.Mapi.MapiContact mapiMessageItem)
        {
            string str = string.Empty;
            try
            {
                char separator = Convert.ToChar(34);
                // Character 34 is the double quote placed around each value, and character 44, a
                // comma, ends every field, so a given name of Ann is written as "Ann"
                // followed by a comma.
                char delimiter = Convert.ToChar(44);
                // The five name parts share one try, so reading them from a null NameInfo fails on
                // the first access, before anything from this group has been appended.
                try
                {
                    //Name Prefix
                    str = str + separator + mapiMessageItem.NameInfo.DisplayNamePrefix + separator + delimiter;

                    // First name
                    str = str + separator + mapiMessageItem.NameInfo.GivenName + separator + delimiter;

                    // Second name
                    str = str + separator + mapiMessageItem.NameInfo.MiddleName + separator + delimiter;

                    //Sir name
                    str = str + separator + mapiMessageItem.NameInfo.Surname + separator + delimiter;

                    //Suffix
                    str = str + separator + mapiMessageItem.NameInfo.Generation + separator + delimiter;
                }
                catch
                {
                    // Five empty quoted fields, one for each name column in the try above, so a
                    // contact without name info starts its row with "","","","","",.
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                }

                // Company, department and title form one group of three; the catch below writes
                // exactly three empty fields so the street column keeps its place.
                try
                {
                    //Company
                    str = str + separator + mapiMessageItem.ProfessionalInfo.CompanyName + separator + delimiter;

                    //Department
                    str = str + separator + mapiMessageItem.ProfessionalInfo.DepartmentName + separator + delimiter;

                    //Job Title
                    str = str + separator + mapiMessageItem.ProfessionalInfo.Title + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                }

                //Business Street
                try
                {
                    // The work street has its own try, apart from the city, state, zip and country
                    // group that follows the two blank columns.
                    str = str + separator + mapiMessageItem.PhysicalAddresses.WorkAddress.Street + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                }

                // Each bare comma is an empty, unquoted column that this export leaves
                // blank; the count between filled fields fixes every later column position and
                // must stay as it is.
                str += delimiter;
                str += delimiter;

                // These four work address parts are read through the same WorkAddress object, so a
                // failure replaces all four with empty fields.
                try
                {
                    //Business City
                    str = str + separator + mapiMessageItem.PhysicalAddresses.WorkAddress.City + separator + delimiter;

                    //Business State
                    str = str + separator + mapiMessageItem.PhysicalAddresses.WorkAddress.StateOrProvince + separator + delimiter;

                    //Business Zip
                    str = str + separator + mapiMessageItem.PhysicalAddresses.WorkAddress.PostalCode + separator + delimiter;

                    //Business Country
                    str = str + separator + mapiMessageItem.PhysicalAddresses.WorkAddress.Country + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                }

                //Home Street
                try
                {
                    str = str + separator + mapiMessageItem.PhysicalAddresses.HomeAddress.Street + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                }

                // Two blank columns again separate street from city, in the same layout the work
                // address uses.
                str += delimiter;
                str += delimiter;

                // The home city, state, zip and country mirror the work block, and the catch below
                // supplies four empty fields to match.
                try
                {
                    //Home City
                    str = str + separator + mapiMessageItem.PhysicalAddresses.HomeAddress.City + separator + delimiter;

                    //Home State
                    str = str + separator + mapiMessageItem.PhysicalAddresses.HomeAddress.StateOrProvince + separator + delimiter;

                    //Home Zip
                    str = str + separator + mapiMessageItem.PhysicalAddresses.HomeAddress.PostalCode + separator + delimiter;

                    //Home Country
                    str = str + separator + mapiMessageItem.PhysicalAddresses.HomeAddress.Country + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                }

                // Eight blank columns sit between the home country and the business fax.
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;

                // Fax and business phone share one try, so a throw while reading the fax also
                // leaves the business phone column empty, because the catch writes two empty
                // fields.
                try
                {
                    //Business Fax
                    str = str + separator + mapiMessageItem.ElectronicAddresses.BusinessFax.FaxNumber + separator + delimiter;

                    //Business Phone
                    str = str + separator + mapiMessageItem.Telephones.BusinessTelephoneNumber + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                    str = str + separator + separator + delimiter;
                }

                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;

                //Home Phone
                try
                {
                    // The home phone has its own try, so it is still written when the fax and
                    // business phone group fails.
                    str = str + separator + mapiMessageItem.Telephones.HomeTelephoneNumber + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                }

                str += delimiter;
                str += delimiter;

                //Mobile Phone
                try
                {
                    // If reading the mobile number throws, only this one column becomes empty.
                    str = str + separator + mapiMessageItem.Telephones.MobileTelephoneNumber + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                }

                str += delimiter;

                //Pager
                try
                {
                    // The pager column is filled from OtherTelephoneNumber.
                    str = str + separator + mapiMessageItem.Telephones.OtherTelephoneNumber + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                }

                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;

                //Categories
                str = str + separator + "" + separator + delimiter;

                //Anniversary
                try
                {
                    // The anniversary value is appended through its default string conversion
                    // inside quotes.
                    str = str + separator + mapiMessageItem.Events.WeddingAnniversary + separator + delimiter;
                }
                catch
                {
                    // Unlike the groups above, a failed event read writes the visible text Export
                    // Error rather than an empty field, so the gap shows in the output.
                    str = str + separator + "Export Error" + separator + delimiter;
                }

                str += delimiter;
                str += delimiter;

                //Birthday
                try
                {
                    // The birthday follows the same pattern as the anniversary, with its own
                    // Export Error fallback.
                    str = str + separator + mapiMessageItem.Events.Birthday + separator + delimiter;
                }
                catch
                {
                    str = str + separator + "Export Error" + separator + delimiter;
                }

                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;

                //Email
                try
                {
                    // Only Email1 is exported; its address goes in the first email column.
                    str = str + separator + mapiMessageItem.ElectronicAddresses.Email1.EmailAddress + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                }

                // A constant empty quoted field follows the email and is written without a try,
                // because it reads nothing from the contact.
                str = str + separator + "" + separator + delimiter;

                //Web Page
                str = str + separator + "" + separator + delimiter;

                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;

                //Gender
                try
                {
                    // Gender is written through the default string conversion of the stored value.
                    str = str + separator + mapiMessageItem.PersonalInfo.Gender + separator + delimiter;
                }
                catch
                {
                    str = str + separator + separator + delimiter;
                }

                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;
                str += delimiter;

                //Notes
                try
                {
                    // Notes are the last column. Unlike every other field, they are not wrapped in
                    // the separator by default.
                    string content = mapiMessageItem.PersonalInfo.Notes;
                    // A note containing a line feed (10) or, failing that, a carriage return (13)
                    // is wrapped in double quotes, so its line breaks stay inside one CSV field.
                    // For example, Call then a line feed then later becomes "Call", a line feed,
                    // and later", while Call later is written bare as Call later,.
                    if (content.IndexOf(Convert.ToChar(10).ToString()) != -1)
                    {
                        if (content.Length > 0)
                        {
                            content = Convert.ToChar(34) + content + Convert.ToChar(34);
                        }
                    }
                    else if (content.IndexOf(Convert.ToChar(13).ToString()) != -1)
                    {
                        if (content.Length > 0)
                        {
                            content = Convert.ToChar(34) + content + Convert.ToChar(34);
                        }
                    }
                    // The possibly quoted note is appended with a closing comma, like every other
                    // field.
                    str = str + content + delimiter;
                }
                catch
                {
                    // A null Notes value makes IndexOf throw, which lands here and writes an empty
                    // quoted field instead.
                    str = str + separator + separator + delimiter;
                }
            }
            catch
            {
            }

            // Returns the row as built so far, which is the partial row if the outer catch was
            // reached.
            return str;
        }
    }
}
