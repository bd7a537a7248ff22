// Stand-in for Aspose.Email's MapiContact and its property sets (not served here): vCard 3.0 read and
// written with FolkerKinzel.VCards, .msg written with MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FolkerKinzel.VCards;
using FolkerKinzel.VCards.Enums;
using FolkerKinzel.VCards.Extensions;
using FolkerKinzel.VCards.Models;
using FolkerKinzel.VCards.Models.Properties;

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
            {
                if (format == ContactSaveFormat.Msg)
                    WriteMsg(fs);
                else
                    ToVCard(fs);
            }
        }

        private string Display()
        {
            if (!string.IsNullOrEmpty(NameInfo.DisplayName))
                return NameInfo.DisplayName;
            string name = string.Join(" ", new[] { NameInfo.GivenName, NameInfo.MiddleName, NameInfo.Surname }.Where(s => !string.IsNullOrEmpty(s)));
            return name.Length > 0 ? name : ElectronicAddresses.Email1?.EmailAddress ?? string.Empty;
        }

        /// <summary>
        /// This stub writes to .msg only the fields set below, so company name, prefix, the second
        /// business phone, the home and other phones, the fax, all postal addresses, gender,
        /// children, assistant and categories are left out, whereas Aspose saves the contact's
        /// whole property set to .msg.
        /// </summary>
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
            VCardBuilder b = VCardBuilder.Create(false, false)
                .NameViews.Add(NameBuilder.Create().AddSurname(NameInfo.Surname).AddGiven(NameInfo.GivenName).AddGiven2(NameInfo.MiddleName)
                    .AddPrefix(NameInfo.DisplayNamePrefix).AddSuffix(NameInfo.Generation).Build())
                .DisplayNames.Add(Display())
                .NickNames.Add(NameInfo.Nickname)
                .Organizations.Add(ProfessionalInfo.CompanyName, new[] { ProfessionalInfo.DepartmentName })
                .Titles.Add(ProfessionalInfo.Title)
                .Roles.Add(ProfessionalInfo.Profession)
                .Urls.Add(PersonalInfo.BusinessHomePage)
                .Messengers.Add(PersonalInfo.InstantMessagingAddress)
                .Notes.Add(PersonalInfo.Notes)
                .Categories.Add(Categories);
            foreach (MapiContactElectronicAddress e in new[] { ElectronicAddresses.Email1, ElectronicAddresses.Email2, ElectronicAddresses.Email3 })
                b.EMails.Add(e?.EmailAddress);
            void Phone(string number, Tel? type, PCl? cls) => b.Phones.Add(number, p => { p.PhoneType = type; p.PropertyClass = cls; });
            Phone(ElectronicAddresses.BusinessFax?.FaxNumber, Tel.Fax, PCl.Work);
            Phone(Telephones.BusinessTelephoneNumber, Tel.Voice, PCl.Work);
            Phone(Telephones.Business2TelephoneNumber, null, PCl.Work);
            Phone(Telephones.HomeTelephoneNumber, Tel.Voice, PCl.Home);
            Phone(Telephones.Home2TelephoneNumber, null, PCl.Home);
            Phone(Telephones.MobileTelephoneNumber, Tel.Cell, null);
            Phone(Telephones.OtherTelephoneNumber, Tel.Voice, null);
            void Place(MapiContactPhysicalAddress a, PCl? cls, Adr? type)
            {
                if (a != null)
                    b.Addresses.Add(AddressBuilder.Create().AddStreet(a.Street).AddLocality(a.City).AddRegion(a.StateOrProvince)
                        .AddPostalCode(a.PostalCode).AddCountry(a.Country).Build(), p => { p.PropertyClass = cls; p.AddressType = type; });
            }
            Place(PhysicalAddresses.WorkAddress, PCl.Work, null);
            Place(PhysicalAddresses.HomeAddress, PCl.Home, null);
            Place(PhysicalAddresses.OtherAddress, null, Adr.Postal);
            if (Events.Birthday != DateTime.MinValue)
                b.BirthDayViews.Add(DateOnly.FromDateTime(Events.Birthday));
            if (Events.WeddingAnniversary != DateTime.MinValue)
                b.AnniversaryViews.Add(DateOnly.FromDateTime(Events.WeddingAnniversary));
            if (PersonalInfo.Gender != MapiContactGender.Unspecified)
                b.GenderViews.Add(PersonalInfo.Gender == MapiContactGender.Female ? Sex.Female : Sex.Male);
            b.NonStandards.Add("X-MS-FILE-UNDER", NameInfo.FileUnder).NonStandards.Add("X-MS-INITIALS", NameInfo.Initials)
                .NonStandards.Add("X-MS-OFFICE", ProfessionalInfo.OfficeLocation).NonStandards.Add("X-MS-MANAGER", ProfessionalInfo.ManagerName)
                .NonStandards.Add("X-MS-ASSISTANT", ProfessionalInfo.Assistant).NonStandards.Add("X-MS-SPOUSE", PersonalInfo.SpouseName);
            foreach (string child in PersonalInfo.Children ?? new string[0])
                b.NonStandards.Add("X-MS-CHILD", child);
            Vcf.Serialize(b.VCard, stream, VCdVersion.V3_0, null, VcfOpts.Default.Unset(VcfOpts.UpdateTimeStamp).Set(VcfOpts.WriteNonStandardProperties), true);
        }

        /// <summary>
        /// Internal in this stub, so code outside the assembly cannot call it, while Aspose exposes
        /// FromVCard publicly; here only the first card in the stream is read, and an empty stream
        /// gives a blank contact.
        /// </summary>
        internal static MapiContact FromVCard(Stream stream)
        {
            VCard card = Vcf.Deserialize(stream).FirstOrDefault() ?? new VCard(false, false);
            MapiContact c = new MapiContact();
            string Text(IEnumerable<TextProperty> props) => props?.FirstOrDefault(p => !p.IsEmpty)?.Value;
            string Join(IEnumerable<string> parts) => parts != null && parts.Any() ? string.Join(",", parts) : null;
            IEnumerable<string> X(string key) => card.NonStandards?.Where(p => p.Key == key && !p.IsEmpty).Select(p => p.Value) ?? new string[0];
            Name n = card.NameViews?.FirstOrDefault()?.Value;
            c.NameInfo.Surname = Join(n?.Surnames);
            c.NameInfo.GivenName = Join(n?.Given);
            c.NameInfo.MiddleName = Join(n?.Given2);
            c.NameInfo.DisplayNamePrefix = Join(n?.Prefixes);
            c.NameInfo.Generation = Join(n?.Suffixes);
            c.NameInfo.DisplayName = Text(card.DisplayNames);
            c.NameInfo.Nickname = Join(card.NickNames?.FirstOrDefault()?.Value);
            c.NameInfo.FileUnder = X("X-MS-FILE-UNDER").FirstOrDefault();
            c.NameInfo.Initials = X("X-MS-INITIALS").FirstOrDefault();
            Organization org = card.Organizations?.FirstOrDefault()?.Value;
            c.ProfessionalInfo.CompanyName = org?.Name;
            c.ProfessionalInfo.DepartmentName = org?.Units?.FirstOrDefault();
            c.ProfessionalInfo.Title = Text(card.Titles);
            c.ProfessionalInfo.Profession = Text(card.Roles);
            c.ProfessionalInfo.OfficeLocation = X("X-MS-OFFICE").FirstOrDefault();
            c.ProfessionalInfo.ManagerName = X("X-MS-MANAGER").FirstOrDefault();
            c.ProfessionalInfo.Assistant = X("X-MS-ASSISTANT").FirstOrDefault();
            MapiContactElectronicAddress[] emails = (card.EMails ?? new TextProperty[0]).Where(p => !p.IsEmpty)
                .Select(p => new MapiContactElectronicAddress(c.NameInfo.DisplayName, "SMTP", p.Value)).ToArray();
            if (emails.Length > 0) c.ElectronicAddresses.Email1 = emails[0];
            if (emails.Length > 1) c.ElectronicAddresses.Email2 = emails[1];
            if (emails.Length > 2) c.ElectronicAddresses.Email3 = emails[2];
            foreach (TextProperty p in card.Phones ?? new TextProperty[0])
            {
                Tel? type = p.Parameters.PhoneType;
                PCl? cls = p.Parameters.PropertyClass;
                if (type.IsSet(Tel.Fax)) c.ElectronicAddresses.BusinessFax.FaxNumber = p.Value;
                else if (type.IsSet(Tel.Cell)) c.Telephones.MobileTelephoneNumber = p.Value;
                else if (cls.IsSet(PCl.Work) && type.IsSet(Tel.Voice)) c.Telephones.BusinessTelephoneNumber = p.Value;
                else if (cls.IsSet(PCl.Work)) c.Telephones.Business2TelephoneNumber = p.Value;
                else if (cls.IsSet(PCl.Home) && type.IsSet(Tel.Voice)) c.Telephones.HomeTelephoneNumber = p.Value;
                else if (cls.IsSet(PCl.Home)) c.Telephones.Home2TelephoneNumber = p.Value;
                else c.Telephones.OtherTelephoneNumber = p.Value;
            }
            foreach (AddressProperty p in card.Addresses ?? new AddressProperty[0])
            {
                MapiContactPhysicalAddress a = new MapiContactPhysicalAddress
                {
                    Street = Join(p.Value.Street), City = Join(p.Value.Locality), StateOrProvince = Join(p.Value.Region),
                    PostalCode = Join(p.Value.PostalCode), Country = Join(p.Value.Country)
                };
                PCl? cls = p.Parameters.PropertyClass;
                if (cls.IsSet(PCl.Work)) c.PhysicalAddresses.WorkAddress = a;
                else if (cls.IsSet(PCl.Home)) c.PhysicalAddresses.HomeAddress = a;
                else c.PhysicalAddresses.OtherAddress = a;
            }
            DateTime Date(IEnumerable<DateAndOrTimeProperty> props) =>
                props?.FirstOrDefault()?.Value.TryAsDateOnly(out DateOnly d) == true ? d.ToDateTime(TimeOnly.MinValue) : DateTime.MinValue;
            c.Events.Birthday = Date(card.BirthDayViews);
            c.Events.WeddingAnniversary = Date(card.AnniversaryViews);
            c.PersonalInfo.BusinessHomePage = Text(card.Urls);
            c.PersonalInfo.InstantMessagingAddress = Text(card.Messengers);
            c.PersonalInfo.SpouseName = X("X-MS-SPOUSE").FirstOrDefault();
            string[] children = X("X-MS-CHILD").ToArray();
            if (children.Length > 0)
                c.PersonalInfo.Children = children;
            Sex? sex = card.GenderViews?.FirstOrDefault()?.Value.Sex;
            if (sex == Sex.Female || sex == Sex.Male)
                c.PersonalInfo.Gender = sex == Sex.Female ? MapiContactGender.Female : MapiContactGender.Male;
            c.PersonalInfo.Notes = Text(card.Notes);
            if (card.Categories != null && card.Categories.Any())
                c.Categories = card.Categories.SelectMany(p => p.Value).ToArray();
            return c;
        }
    }
}
