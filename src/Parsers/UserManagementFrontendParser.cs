/*
 * Parses UserManagementFrontend paragraph settings below the Settings root, with its supported
 * fields listed in UserManagementFrontend.xml.
 */
namespace Dynamicweb.BulkDataEdit.Parsers
{
    public class UserManagementFrontendParser : ParagraphModuleParser
    {
        public override string ModuleSystemName { get; protected set; } = "UserManagementFrontend";

        public UserManagementFrontendParser(string xml) : base(xml)
        {
        }
    }
}
