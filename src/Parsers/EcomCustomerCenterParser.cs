/*
 * Parses eCom_CustomerCenter paragraph settings, with its supported fields listed in
 * eCom_CustomerCenter.xml under the BulkDataEdit folder.
 */
namespace Dynamicweb.BulkDataEdit.Parsers
{
    public class EcomCustomerCenterParser : ParagraphModuleParser
    {
        public override string ModuleSystemName { get; protected set; } = "eCom_CustomerCenter";

        public EcomCustomerCenterParser(string xml) : base(xml)
        {
        }
    }
}
