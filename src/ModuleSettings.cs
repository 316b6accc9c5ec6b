/*
 * Holds one editable setting field and its value, tied either to a page paragraph with its page,
 * area and module, or to a scheduled task.
 */
namespace Dynamicweb.BulkDataEdit
{
    public class ModuleSettings
    {
        public const string KeySeparator = "_:_";

        /// <summary>
        /// Joins the parts with KeySeparator and reads no instance state, so the parts "12" and
        /// "Title" give "12_:_Title".
        /// </summary>
        public string CreateKey(params string[] parts)
        {
            return string.Join(KeySeparator, parts);
        }

        public int PageId { get; set; }
        public string PageName { get; set; }
        public int ParagraphId { get; set; }
        public string ParagraphName { get; set; }
        public int AreaId { get; set; }
        public string AreaName { get; set; }
        public int TaskId { get; set; }
        public string TaskName { get; set; }
        public string ModuleSystemName { get; set; }
        public string FieldName { get; set; }
        public string FieldValue { get; set; }

        public ModuleSettings()
        {
        }

        /// <summary>
        /// Used for scheduled tasks, leaving the page, paragraph, area and module fields at their
        /// defaults.
        /// </summary>
        internal ModuleSettings(int taskId, string taskName, string fieldName, string fieldValue)
        {
            TaskId = taskId;
            TaskName = taskName;
            FieldName = fieldName;
            FieldValue = fieldValue;
        }

        /// <summary>
        /// Used for paragraph settings, leaving the task fields at zero and null.
        /// </summary>
        internal ModuleSettings(int pageId, string pageName, int paragraphId, string paragraphName, int areaId, string areaName, string moduleSystemName, string fieldName, string fieldValue)
        {
            PageId = pageId;
            PageName = pageName;
            ParagraphId = paragraphId;
            ParagraphName = paragraphName;
            AreaId = areaId;
            AreaName = areaName;
            ModuleSystemName = moduleSystemName;
            FieldName = fieldName;
            FieldValue = fieldValue;
        }
    }
}
