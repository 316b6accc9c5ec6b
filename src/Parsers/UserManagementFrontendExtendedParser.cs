/*
 * Parses UserManagementFrontendExtended paragraph settings below the Settings root, with its
 * supported fields listed in UserManagementFrontendExtended.xml.
 */
namespace Dynamicweb.BulkDataEdit.Parsers
{
    public class UserManagementFrontendExtendedParser : ParagraphModuleParser
    {
        public override string ModuleSystemName { get; protected set; } = "UserManagementFrontendExtended";

        public UserManagementFrontendExtendedParser(string xml) : base(xml)
        {
        }
    }
}
