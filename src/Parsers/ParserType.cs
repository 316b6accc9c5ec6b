/*
 * Groups parsers by what they edit: paragraph modules or scheduled tasks.
 */
namespace Dynamicweb.BulkDataEdit.Parsers
{
    public enum ParserType
    {
        Unknown = 0,
        ParagraphModule = 1,
        ScheduledTaskModule = 2
    }
}
