namespace Dynamicweb.BulkDataEdit.Parsers
{
    /// <summary>
    /// Abstract paragraph module parser. Implements XmlParser.
    /// </summary>
    /// <seealso cref="XmlParser" />
    public abstract class ParagraphModuleParser : XmlParser
    {
        /// <summary>
        /// Gets the type of the parser.
        /// </summary>
        /// <value>
        /// The type of the parser.
        /// </value>
        public override ParserType ParserType { get; protected set; } = ParserType.ParagraphModule;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParagraphModuleParser" /> class.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public ParagraphModuleParser(string xml) : base(xml, "Settings")
        {
        }
    }
}
