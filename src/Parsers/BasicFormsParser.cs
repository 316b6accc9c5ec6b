/*
 * Parses BasicForms paragraph settings, with its supported fields listed in BasicForms.xml under
 * BulkDataEdit.
 */
namespace Dynamicweb.BulkDataEdit.Parsers
{
    public class BasicFormsParser : ParagraphModuleParser
    {
        public override string ModuleSystemName { get; protected set; } = "BasicForms";

        public BasicFormsParser(string xml) : base(xml)
        {
        }
    }
}
