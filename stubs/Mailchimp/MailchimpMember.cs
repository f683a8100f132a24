// Stand-in for a member record of the Mailchimp Marketing API (the real service is not reachable here).
namespace Mailchimp
{
    // Host-side: one member of a list as MailchimpServer keeps it, readable by the host and tests.
    public class MailchimpMember
    {
        // Mailchimp's member id: the MD5 hash of the lowercase e-mail address.
        public string Id { get; internal set; }
        public string EmailAddress { get; internal set; }
        public string Status { get; internal set; }
        // merge_fields FNAME and LNAME.
        public string FirstName { get; internal set; }
        public string LastName { get; internal set; }
    }
}
