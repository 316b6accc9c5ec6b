/*
 * Parses eCom_Catalog paragraph settings, with its supported fields listed in eCom_Catalog.xml
 * under BulkDataEdit.
 */
namespace Dynamicweb.BulkDataEdit.Parsers
{
    public class EcomCatalogParser : ParagraphModuleParser
    {
        public override string ModuleSystemName { get; protected set; } = "eCom_Catalog";

        public EcomCatalogParser(string xml) : base(xml)
        {
        }
    }
}
