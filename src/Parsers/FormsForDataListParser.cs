/*
 * Parses DM_Form paragraph settings, with its supported fields listed in DM_Form.xml under
 * BulkDataEdit.
 */
namespace Dynamicweb.BulkDataEdit.Parsers
{
    public class FormsForDataListParser : ParagraphModuleParser
    {
        public override string ModuleSystemName { get; protected set; } = "DM_Form";

        public FormsForDataListParser(string xml) : base(xml)
        {
        }
    }
}
