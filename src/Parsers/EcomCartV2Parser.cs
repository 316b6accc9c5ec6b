/*
 * Parses eCom_CartV2 paragraph settings, with its supported fields listed in eCom_CartV2.xml under
 * BulkDataEdit.
 */
namespace Dynamicweb.BulkDataEdit.Parsers
{
    public class EcomCartV2Parser : ParagraphModuleParser
    {
        public override string ModuleSystemName { get; protected set; } = "eCom_CartV2";

        public EcomCartV2Parser(string xml) : base(xml)
        {
        }
    }
}
