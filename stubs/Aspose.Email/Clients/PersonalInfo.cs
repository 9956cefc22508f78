// Stands in for Aspose.Email.PersonalInfo's Contact: one mailbox of the organisation, as the EWS stand-in's
// GetMailboxes reports it (the code stores the array and reads nothing from it yet).
namespace Aspose.Email.PersonalInfo
{
    public class Contact
    {
        internal Contact(string displayName, string emailAddress)
        {
            DisplayName = displayName;
            EmailAddress = emailAddress;
        }

        public string DisplayName { get; }

        public string EmailAddress { get; }
    }
}
