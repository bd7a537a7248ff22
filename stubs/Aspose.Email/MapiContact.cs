// Stand-in for Aspose.Email's MapiContact and its property sets (not served here): vCard text
// written and read here, .msg written with MsgKit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Aspose.Email.Mapi
{
    public enum ContactSaveFormat
    {
        VCard,
        Msg
    }

    public enum MapiContactGender
    {
        Unspecified,
        Female,
        Male
    }

    public class MapiContactNamePropertySet
    {
        public string DisplayName { get; set; }
        public string DisplayNamePrefix { get; set; }
        public string FileUnder { get; set; }
        public string Generation { get; set; }
        public string GivenName { get; set; }
        public string Initials { get; set; }
        public string MiddleName { get; set; }
        public string Nickname { get; set; }
        public string Surname { get; set; }
    }

    public class MapiContactTelephonePropertySet
    {
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
    }

    public class MapiContactPhysicalAddress
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string StateOrProvince { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddress WorkAddress { get; set; } = new MapiContactPhysicalAddress();
        public MapiContactPhysicalAddress HomeAddress { get; set; } = new MapiContactPhysicalAddress();
        public MapiContactPhysicalAddress OtherAddress { get; set; } = new MapiContactPhysicalAddress();
    }

    public class MapiContactElectronicAddress
    {
        public MapiContactElectronicAddress() { }

        public MapiContactElectronicAddress(string displayName, string addressType, string emailAddress)
        {
            DisplayName = displayName;
            AddressType = addressType;
            EmailAddress = emailAddress;
        }

        public string DisplayName { get; set; }
        public string AddressType { get; set; }
        public string EmailAddress { get; set; }
        public string FaxNumber { get; set; }
    }

    public class MapiContactElectronicAddressPropertySet
    {
        public MapiContactElectronicAddress Email1 { get; set; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress Email2 { get; set; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress Email3 { get; set; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress BusinessFax { get; set; } = new MapiContactElectronicAddress();
    }

    public class MapiContactEventPropertySet
    {
        public DateTime Birthday { get; set; }
        public DateTime WeddingAnniversary { get; set; }
    }

    public class MapiContactProfessionalPropertySet
    {
        public string Assistant { get; set; }
        public string CompanyName { get; set; }
        public string DepartmentName { get; set; }
        public string ManagerName { get; set; }
        public string OfficeLocation { get; set; }
        public string Profession { get; set; }
        public string Title { get; set; }
    }

    public class MapiContactPersonalInfoPropertySet
    {
        public string BusinessHomePage { get; set; }
        public string[] Children { get; set; }
        public MapiContactGender Gender { get; set; }
        public string InstantMessagingAddress { get; set; }
        public string Notes { get; set; }
        public string SpouseName { get; set; }
    }

    public class MapiContact : MapiMessageItemBase
    {
        public MapiContactNamePropertySet NameInfo { get; set; } = new MapiContactNamePropertySet();
        public MapiContactTelephonePropertySet Telephones { get; set; } = new MapiContactTelephonePropertySet();
        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; set; } = new MapiContactPhysicalAddressPropertySet();
        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; set; } = new MapiContactElectronicAddressPropertySet();
        public MapiContactEventPropertySet Events { get; set; } = new MapiContactEventPropertySet();
        public MapiContactProfessionalPropertySet ProfessionalInfo { get; set; } = new MapiContactProfessionalPropertySet();
        public MapiContactPersonalInfoPropertySet PersonalInfo { get; set; } = new MapiContactPersonalInfoPropertySet();

        public override string Subject
        {
            get { return base.Subject ?? NameInfo.DisplayName; }
            set { base.Subject = value; }
        }

        public void Save(string path)
        {
            Save(path, ContactSaveFormat.VCard);
        }

        public void Save(string path, ContactSaveFormat format)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                Save(fs, format);
        }

        public void Save(Stream stream, ContactSaveFormat format)
        {
            if (format == ContactSaveFormat.Msg)
                WriteMsg(stream);
            else
                ToVCard(stream);
        }

        private string Display()
        {
            if (!string.IsNullOrEmpty(NameInfo.DisplayName))
                return NameInfo.DisplayName;
            string name = string.Join(" ", new[] { NameInfo.GivenName, NameInfo.MiddleName, NameInfo.Surname }.Where(s => !string.IsNullOrEmpty(s)));
            return name.Length > 0 ? name : ElectronicAddresses.Email1?.EmailAddress ?? string.Empty;
        }

        private void WriteMsg(Stream stream)
        {
            MapiContactElectronicAddress e1 = ElectronicAddresses.Email1;
            using (MsgKit.Contact c = new MsgKit.Contact(new MsgKit.Sender(e1?.EmailAddress ?? string.Empty, Display()), Display()))
            {
                c.GivenName = NameInfo.GivenName;
                c.MiddleName = NameInfo.MiddleName;
                c.SurName = NameInfo.Surname;
                c.Generation = NameInfo.Generation;
                c.Initials = NameInfo.Initials;
                c.NickName = NameInfo.Nickname;
                c.FileUnder = NameInfo.FileUnder ?? Display();
                c.Title = ProfessionalInfo.Title;
                c.DepartmentName = ProfessionalInfo.DepartmentName;
                c.ManagerName = ProfessionalInfo.ManagerName;
                c.OfficeLocation = ProfessionalInfo.OfficeLocation;
                c.Profession = ProfessionalInfo.Profession;
                c.SpouseName = PersonalInfo.SpouseName;
                c.InstantMessagingAddress = PersonalInfo.InstantMessagingAddress;
                c.PersonalHomePage = PersonalInfo.BusinessHomePage;
                c.MobileTelephoneNumber = Telephones.MobileTelephoneNumber;
                c.OfficeTelephoneNumber = Telephones.BusinessTelephoneNumber;
                if (Events.Birthday != DateTime.MinValue)
                    c.BirthDay = Events.Birthday;
                if (Events.WeddingAnniversary != DateTime.MinValue)
                    c.WeddingAnniversary = Events.WeddingAnniversary;
                if (!string.IsNullOrEmpty(e1?.EmailAddress))
                    c.Email1 = new MsgKit.Address(e1.EmailAddress, e1.DisplayName ?? Display());
                if (!string.IsNullOrEmpty(ElectronicAddresses.Email2?.EmailAddress))
                    c.Email2 = new MsgKit.Address(ElectronicAddresses.Email2.EmailAddress, ElectronicAddresses.Email2.DisplayName ?? Display());
                if (!string.IsNullOrEmpty(ElectronicAddresses.Email3?.EmailAddress))
                    c.Email3 = new MsgKit.Address(ElectronicAddresses.Email3.EmailAddress, ElectronicAddresses.Email3.DisplayName ?? Display());
                c.BodyText = PersonalInfo.Notes;
                c.Save(stream);
            }
        }

        // vCard 3.0 text of the contact.
        internal void ToVCard(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            void Line(string name, params string[] parts)
            {
                if (parts.All(string.IsNullOrEmpty))
                    return;
                sb.Append(name).Append(':').Append(string.Join(";", parts.Select(Escape))).Append("\r\n");
            }
            void Adr(string type, MapiContactPhysicalAddress a)
            {
                if (a != null)
                    Line("ADR;TYPE=" + type, "", "", a.Street, a.City, a.StateOrProvince, a.PostalCode, a.Country);
            }
            sb.Append("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            sb.Append("N:").Append(string.Join(";", new[] { NameInfo.Surname, NameInfo.GivenName, NameInfo.MiddleName, NameInfo.DisplayNamePrefix, NameInfo.Generation }.Select(Escape))).Append("\r\n");
            sb.Append("FN:").Append(Escape(Display())).Append("\r\n");
            Line("NICKNAME", NameInfo.Nickname);
            Line("X-MS-FILE-UNDER", NameInfo.FileUnder);
            Line("X-MS-INITIALS", NameInfo.Initials);
            Line("ORG", ProfessionalInfo.CompanyName, ProfessionalInfo.DepartmentName);
            Line("TITLE", ProfessionalInfo.Title);
            Line("ROLE", ProfessionalInfo.Profession);
            Line("X-MS-OFFICE", ProfessionalInfo.OfficeLocation);
            Line("X-MS-MANAGER", ProfessionalInfo.ManagerName);
            Line("X-MS-ASSISTANT", ProfessionalInfo.Assistant);
            foreach (MapiContactElectronicAddress e in new[] { ElectronicAddresses.Email1, ElectronicAddresses.Email2, ElectronicAddresses.Email3 })
                if (e != null)
                    Line("EMAIL;TYPE=INTERNET", e.EmailAddress);
            Line("TEL;TYPE=WORK,FAX", ElectronicAddresses.BusinessFax?.FaxNumber);
            Line("TEL;TYPE=WORK,VOICE", Telephones.BusinessTelephoneNumber);
            Line("TEL;TYPE=WORK", Telephones.Business2TelephoneNumber);
            Line("TEL;TYPE=HOME,VOICE", Telephones.HomeTelephoneNumber);
            Line("TEL;TYPE=HOME", Telephones.Home2TelephoneNumber);
            Line("TEL;TYPE=CELL", Telephones.MobileTelephoneNumber);
            Line("TEL;TYPE=VOICE", Telephones.OtherTelephoneNumber);
            Adr("WORK", PhysicalAddresses.WorkAddress);
            Adr("HOME", PhysicalAddresses.HomeAddress);
            Adr("POSTAL", PhysicalAddresses.OtherAddress);
            if (Events.Birthday != DateTime.MinValue)
                Line("BDAY", Events.Birthday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            if (Events.WeddingAnniversary != DateTime.MinValue)
                Line("X-ANNIVERSARY", Events.WeddingAnniversary.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Line("URL", PersonalInfo.BusinessHomePage);
            Line("X-MS-IMADDRESS", PersonalInfo.InstantMessagingAddress);
            Line("X-MS-SPOUSE", PersonalInfo.SpouseName);
            foreach (string child in PersonalInfo.Children ?? new string[0])
                Line("X-MS-CHILD", child);
            if (PersonalInfo.Gender != MapiContactGender.Unspecified)
                Line("X-GENDER", PersonalInfo.Gender.ToString());
            Line("NOTE", PersonalInfo.Notes);
            if (Categories != null && Categories.Length > 0)
                sb.Append("CATEGORIES:").Append(string.Join(",", Categories.Select(Escape))).Append("\r\n");
            sb.Append("END:VCARD\r\n");
            byte[] bytes = Encoding.UTF8.GetBytes(sb.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        internal static MapiContact FromVCard(Stream stream)
        {
            MapiContact c = new MapiContact();
            List<string> children = new List<string>();
            int email = 0;
            string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            text = text.Replace("\r\n ", "").Replace("\r\n\t", "").Replace("\n ", "").Replace("\n\t", "");
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int colon = line.IndexOf(':');
                if (colon <= 0)
                    continue;
                string[] head = line.Substring(0, colon).Split(';');
                string name = head[0].ToUpperInvariant();
                int dot = name.IndexOf('.');
                if (dot >= 0)
                    name = name.Substring(dot + 1);
                string param = string.Join(";", head.Skip(1)).ToUpperInvariant();
                string value = line.Substring(colon + 1);
                string[] parts = SplitParts(value, ';');
                string one = Unescape(value);
                switch (name)
                {
                    case "N":
                        c.NameInfo.Surname = Part(parts, 0);
                        c.NameInfo.GivenName = Part(parts, 1);
                        c.NameInfo.MiddleName = Part(parts, 2);
                        c.NameInfo.DisplayNamePrefix = Part(parts, 3);
                        c.NameInfo.Generation = Part(parts, 4);
                        break;
                    case "FN": c.NameInfo.DisplayName = one; break;
                    case "NICKNAME": c.NameInfo.Nickname = one; break;
                    case "X-MS-FILE-UNDER": c.NameInfo.FileUnder = one; break;
                    case "X-MS-INITIALS": c.NameInfo.Initials = one; break;
                    case "ORG":
                        c.ProfessionalInfo.CompanyName = Part(parts, 0);
                        c.ProfessionalInfo.DepartmentName = Part(parts, 1);
                        break;
                    case "TITLE": c.ProfessionalInfo.Title = one; break;
                    case "ROLE": c.ProfessionalInfo.Profession = one; break;
                    case "X-MS-OFFICE": c.ProfessionalInfo.OfficeLocation = one; break;
                    case "X-MS-MANAGER": c.ProfessionalInfo.ManagerName = one; break;
                    case "X-MS-ASSISTANT": c.ProfessionalInfo.Assistant = one; break;
                    case "EMAIL":
                        MapiContactElectronicAddress e = new MapiContactElectronicAddress(c.NameInfo.DisplayName, "SMTP", one);
                        email++;
                        if (email == 1) c.ElectronicAddresses.Email1 = e;
                        else if (email == 2) c.ElectronicAddresses.Email2 = e;
                        else if (email == 3) c.ElectronicAddresses.Email3 = e;
                        break;
                    case "TEL":
                        if (param.Contains("FAX")) c.ElectronicAddresses.BusinessFax.FaxNumber = one;
                        else if (param.Contains("CELL")) c.Telephones.MobileTelephoneNumber = one;
                        else if (param.Contains("WORK") && param.Contains("VOICE")) c.Telephones.BusinessTelephoneNumber = one;
                        else if (param.Contains("WORK")) c.Telephones.Business2TelephoneNumber = one;
                        else if (param.Contains("HOME") && param.Contains("VOICE")) c.Telephones.HomeTelephoneNumber = one;
                        else if (param.Contains("HOME")) c.Telephones.Home2TelephoneNumber = one;
                        else c.Telephones.OtherTelephoneNumber = one;
                        break;
                    case "ADR":
                        MapiContactPhysicalAddress a = new MapiContactPhysicalAddress
                        {
                            Street = Part(parts, 2), City = Part(parts, 3), StateOrProvince = Part(parts, 4),
                            PostalCode = Part(parts, 5), Country = Part(parts, 6)
                        };
                        if (param.Contains("WORK")) c.PhysicalAddresses.WorkAddress = a;
                        else if (param.Contains("HOME")) c.PhysicalAddresses.HomeAddress = a;
                        else c.PhysicalAddresses.OtherAddress = a;
                        break;
                    case "BDAY": c.Events.Birthday = ParseDate(one); break;
                    case "X-ANNIVERSARY": c.Events.WeddingAnniversary = ParseDate(one); break;
                    case "URL": c.PersonalInfo.BusinessHomePage = one; break;
                    case "X-MS-IMADDRESS": c.PersonalInfo.InstantMessagingAddress = one; break;
                    case "X-MS-SPOUSE": c.PersonalInfo.SpouseName = one; break;
                    case "X-MS-CHILD": children.Add(one); break;
                    case "X-GENDER":
                        if (Enum.TryParse(one, true, out MapiContactGender g)) c.PersonalInfo.Gender = g;
                        break;
                    case "NOTE": c.PersonalInfo.Notes = one; break;
                    case "CATEGORIES": c.Categories = SplitParts(value, ','); break;
                }
            }
            if (children.Count > 0)
                c.PersonalInfo.Children = children.ToArray();
            foreach (MapiContactElectronicAddress e in new[] { c.ElectronicAddresses.Email1, c.ElectronicAddresses.Email2, c.ElectronicAddresses.Email3 })
                if (e.EmailAddress != null && e.DisplayName == null)
                    e.DisplayName = c.NameInfo.DisplayName;
            return c;
        }

        private static DateTime ParseDate(string s)
        {
            string[] forms = { "yyyy-MM-dd", "yyyyMMdd", "yyyy-MM-ddTHH:mm:ssZ", "yyyyMMddTHHmmssZ" };
            return DateTime.TryParseExact(s, forms, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : DateTime.MinValue;
        }

        private static string Part(string[] parts, int i)
        {
            return i < parts.Length && parts[i].Length > 0 ? parts[i] : null;
        }

        private static string[] SplitParts(string value, char sep)
        {
            List<string> list = new List<string>();
            StringBuilder cur = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    cur.Append(value[i]).Append(value[++i]);
                }
                else if (value[i] == sep)
                {
                    list.Add(Unescape(cur.ToString()));
                    cur.Clear();
                }
                else
                {
                    cur.Append(value[i]);
                }
            }
            list.Add(Unescape(cur.ToString()));
            return list.ToArray();
        }

        private static string Escape(string s)
        {
            return (s ?? string.Empty).Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' || n == 'N' ? '\n' : n);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }
}
