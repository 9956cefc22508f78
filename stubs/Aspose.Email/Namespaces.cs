// Stands in for Aspose.Email namespaces the code only names in `using` lines (src/Wizard.10.cs,
// src/Wizard.12.cs, src/Wizard.16.cs): nothing in them is called, so each holds one internal type.
namespace Aspose.Email.Mail
{
    internal static class NamespaceMarker
    {
    }
}

namespace Aspose.Email.Outlook.Pst
{
    internal static class NamespaceMarker
    {
    }
}

namespace Aspose.Email.Tools.Verifications
{
    internal static class NamespaceMarker
    {
    }
}

namespace Aspose.Email.Clients.Pop3
{
    internal static class NamespaceMarker
    {
    }
}
