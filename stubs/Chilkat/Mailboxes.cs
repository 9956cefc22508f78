// Stand-in for Chilkat.Mailboxes: the list of full mailbox names an Imap.ListMailboxes call returned.
using System.Collections.Generic;

namespace Chilkat
{
    public class Mailboxes
    {
        private readonly List<string> names;

        internal Mailboxes(List<string> names)
        {
            this.names = names;
        }

        public int Count
        {
            get { return names.Count; }
        }

        // The full server name, with the server's hierarchy delimiter; null when out of range.
        public string GetName(int index)
        {
            return index >= 0 && index < names.Count ? names[index] : null;
        }
    }
}
