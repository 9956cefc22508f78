// Stands in for Aspose.Email namespaces the code only names in `using` lines (src/Wizard.ExportLog.cs,
// src/Wizard.FolderTree.cs, src/Wizard.ExchangeTargets.cs): nothing in them is called, so each holds one internal type.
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
