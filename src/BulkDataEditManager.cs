/*
 * Lists and bulk-edits the XML settings stored on paragraphs and scheduled tasks, one row per
 * setting field. Parser add-ins are discovered once and indexed lazily, both by module system name
 * and by parser type. The XML of each database row is handed to the parser registered for its
 * name, which supplies the field names and their values. Reads expand each row into one
 * ModuleSettings entry per supported field, optionally skipping empty values. Updates reload the
 * stored XML, let the parser apply the new values and write the XML back to the same row.
 */
using Dynamicweb.BulkDataEdit.Parsers;
using Dynamicweb.Caching;
using Dynamicweb.Data;
using Dynamicweb.Extensibility.AddIns;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Dynamicweb.BulkDataEdit
{
    public static class BulkDataEditManager
    {
        /// <summary>
        /// Case-insensitive map from module system name to parser type, built on first use and then
        /// shared by all callers.
        /// </summary>
        private static readonly Lazy<ConcurrentDictionary<string, Type>> parserTypes =
            new Lazy<ConcurrentDictionary<string, Type>>(InitializeParserTypesIndex);

        private static ConcurrentDictionary<string, Type> ParserTypes
        {
            get
            {
                return parserTypes.Value;
            }
        }

        private static ConcurrentDictionary<string, Type> InitializeParserTypesIndex()
        {
            ConcurrentDictionary<string, Type> parsers = new ConcurrentDictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase);
            // Each add-in is created with empty XML only to read its name, and the base
            // constructor skips loading a document in that case. Parsers with an empty name are
            // left out, and a later parser with the same name replaces an earlier one.
            foreach (Type type in AddInManager.GetAddInClasses(typeof(XmlParser)))
            {
                XmlParser parser = (XmlParser)AddInManager.CreateAddInInstance(type, string.Empty);
                if (!string.IsNullOrEmpty(parser.ModuleSystemName))
                {
                    parsers[parser.ModuleSystemName] = type;
                }
            }

            return parsers;
        }

        /// <summary>
        /// Module system names grouped by ParserType, which GetSupportedModules uses to fill the
        /// module filter of GetModuleData.
        /// </summary>
        private static readonly Lazy<ConcurrentDictionary<ParserType, IList<string>>> parserNamesByType =
            new Lazy<ConcurrentDictionary<ParserType, IList<string>>>(InitializeParserNamesByType);

        private static ConcurrentDictionary<ParserType, IList<string>> ParserNamesByType
        {
            get
            {
                return parserNamesByType.Value;
            }
        }

        private static ConcurrentDictionary<ParserType, IList<string>> InitializeParserNamesByType()
        {
            ConcurrentDictionary<ParserType, IList<string>> parserNamesByType = new ConcurrentDictionary<ParserType, IList<string>>();
            foreach (Type type in AddInManager.GetAddInClasses(typeof(XmlParser)))
            {
                XmlParser parser = (XmlParser)AddInManager.CreateAddInInstance(type, string.Empty);
                if (!parserNamesByType.ContainsKey(parser.ParserType))
                {
                    parserNamesByType[parser.ParserType] = new List<string>();
                }

                parserNamesByType[parser.ParserType].Add(parser.ModuleSystemName);
            }

            return parserNamesByType;
        }

        private static XmlParser GetParser(string xml, string moduleSystemName)
        {
            // The indexer throws KeyNotFoundException when no parser is registered for the name,
            // and the xml becomes the parser's constructor argument.
            return (XmlParser)AddInManager.CreateAddInInstance(ParserTypes[moduleSystemName], xml);
        }

        public static List<ModuleSettings> GetModuleData(bool hideEmptyValues, string module, int areaId)
        {
            List<ModuleSettings> modulesSettings = new List<ModuleSettings>();

            CommandBuilder queryBuilder = new CommandBuilder();
            queryBuilder.Add("SELECT P.PageID AS PageID, P.PageMenuText AS PageName, PA.ParagraphID, PA.ParagraphHeader, ParagraphModuleSystemName, ParagraphModuleSettings, AreaID, AreaName");
            queryBuilder.Add("FROM Paragraph PA INNER JOIN Page P ON P.PageID = PA.ParagraphPageID INNER JOIN dbo.Area ON Area.AreaID = P.PageAreaID");
            queryBuilder.Add("WHERE ParagraphModuleSystemName IS NOT NULL AND ParagraphModuleSystemName <> '' AND ParagraphModuleSettings IS NOT NULL");

            // A given module name limits the query to that module, and a name with no registered
            // parser makes GetParser throw. Otherwise only modules with a ParagraphModule parser
            // are read.
            if (!string.IsNullOrEmpty(module))
            {
                queryBuilder.Add("AND ParagraphModuleSystemName = {0}", module);
            }
            else
            {
                queryBuilder.Add("AND ParagraphModuleSystemName IN ({0})", GetSupportedModules(ParserType.ParagraphModule));
            }

            // An area id of zero or less reads all areas.
            if (areaId > 0)
            {
                queryBuilder.Add("AND PageAreaID = {0}", areaId);
            }

            using (IDataReader reader = Database.CreateDataReader(queryBuilder))
            {
                while (reader.Read())
                {
                    // One row can add several entries, one for each supported field of its module.
                    modulesSettings.AddRange(ParseModuleSettings(reader, hideEmptyValues));
                }
            }

            return modulesSettings;
        }

        public static List<ModuleSettings> GetScheduledTaskData(bool hideEmptyValues, int taskId)
        {
            List<ModuleSettings> modulesSettings = new List<ModuleSettings>();

            // Tasks whose settings are null or empty are not read.
            CommandBuilder queryBuilder = CommandBuilder.Create("SELECT TaskID, TaskName, TaskAddInSettings " +
                "FROM ScheduledTask WHERE TaskAddInSettings IS NOT NULL AND CONVERT(NVARCHAR(1000), TaskAddInSettings) <> ''");

            // A task id of zero or less reads every task.
            if (taskId > 0)
            {
                queryBuilder.Add("AND TaskID = {0}", taskId);
            }

            using (IDataReader reader = Database.CreateDataReader(queryBuilder))
            {
                while (reader.Read())
                {
                    modulesSettings.AddRange(ParseScheduledTaskSettings(reader, hideEmptyValues));
                }
            }

            return modulesSettings;
        }

        public static IEnumerable<string> GetSupportedModules(ParserType parserType)
        {
            // Throws KeyNotFoundException when no parser of that type was found, because the index
            // then has no entry for it.
            return ParserNamesByType[parserType].OrderBy(x => x);
        }

        public static Dictionary<int, string> GetAvailableScheduledTasks()
        {
            Dictionary<int, string> availableScheduledTasks = new Dictionary<int, string>();
            using (IDataReader reader = Database.CreateDataReader("SELECT TaskId, TaskName FROM ScheduledTask ORDER BY TaskName"))
            {
                while (reader.Read())
                {
                    // Dictionary.Add throws if the query returns the same TaskId twice.
                    availableScheduledTasks.Add(reader.GetInt32(0), reader.GetString(1));
                }
            }

            return availableScheduledTasks;
        }

        /// <summary>
        /// Returns true without writing when the paragraph is missing or its settings are empty.
        /// Otherwise the XML is written back even if UpdateData returns false, so the fields that
        /// were found are saved while the result reports the ones that were not.
        /// </summary>
        public static bool UpdateModuleSettings(int paragraphId, IEnumerable<ModuleSettings> settings)
        {
            string moduleSettings = string.Empty;
            string moduleSystemName = string.Empty;
            using (IDataReader reader = Database.CreateDataReader(
                CommandBuilder.Create("SELECT ParagraphModuleSettings, ParagraphModuleSystemName " +
                "FROM Paragraph WHERE ParagraphID = {0}", paragraphId)))
            {
                if (reader.Read())
                {
                    moduleSettings = reader.GetString(0);
                    moduleSystemName = reader.GetString(1);
                }
            }

            bool result = true;
            if (!string.IsNullOrEmpty(moduleSettings))
            {
                XmlParser parser = GetParser(moduleSettings, moduleSystemName);
                result = parser.UpdateData(settings);
                Database.ExecuteNonQuery(CommandBuilder.Create("UPDATE Paragraph SET ParagraphModuleSettings = {0} WHERE ParagraphID = {1}",
                    parser.GetXml(), paragraphId));
            }

            return result;
        }

        private static IEnumerable<ModuleSettings> ParseModuleSettings(IDataRecord record, bool hideEmptyValues)
        {
            // These ordinals must follow the column order of the SELECT in GetModuleData, and
            // reordering that query without updating them reads the wrong columns.
            const int PageId = 0;
            const int PageName = 1;
            const int ParagraphId = 2;
            const int ParagraphHeader = 3;
            const int AreaId = 6;
            const int AreaName = 7;
            const int ParagraphModuleSystemName = 4;
            const int ParagraphModuleSettings = 5;

            List<ModuleSettings> moduleSettings = new List<ModuleSettings>();

            string paragraphModuleSettings = record.GetString(ParagraphModuleSettings);
            string paragraphModuleSystemName = record.GetString(ParagraphModuleSystemName);

            XmlParser parser = GetParser(paragraphModuleSettings, paragraphModuleSystemName);

            foreach (string setting in parser.GetSupportedFields())
            {
                string currentValue = parser.GetValue(setting);

                // Example: a module with three supported fields, one of them empty, gives three
                // entries, or two when hideEmptyValues is true.
                if (!hideEmptyValues || !string.IsNullOrEmpty(currentValue))
                {
                    moduleSettings.Add(new ModuleSettings(record.GetInt32(PageId), record.GetString(PageName), record.GetInt32(ParagraphId),
                        record.GetString(ParagraphHeader), record.GetInt32(AreaId), record.GetString(AreaName), paragraphModuleSystemName, setting, currentValue));
                }
            }

            return moduleSettings;
        }

        private static IEnumerable<ModuleSettings> ParseScheduledTaskSettings(IDataRecord record, bool hideEmptyValues)
        {
            List<ModuleSettings> settings = new List<ModuleSettings>();

            // Column 2 is TaskAddInSettings from GetScheduledTaskData, and every task uses the
            // parser registered as ScheduledTasks whatever its add-in is.
            XmlParser parser = GetParser(record.GetString(2), "ScheduledTasks");

            foreach (string setting in parser.GetSupportedFields())
            {
                string currentValue = parser.GetValue(setting);

                if (!hideEmptyValues || !string.IsNullOrEmpty(currentValue))
                {
                    // The task constructor leaves the page, paragraph, area and module fields at
                    // their defaults.
                    settings.Add(new ModuleSettings(record.GetInt32(0), record.GetString(1), setting, currentValue));
                }
            }

            return settings;
        }

        /// <summary>
        /// Follows the same flow as UpdateModuleSettings: a missing task or empty settings returns
        /// true with no write, and the XML is saved even when UpdateData returns false.
        /// </summary>
        public static bool UpdateScheduledTaskSettings(int taskId, IEnumerable<ModuleSettings> settings)
        {
            string taskSettings = string.Empty;
            using (IDataReader reader = Database.CreateDataReader(
                CommandBuilder.Create("SELECT TaskAddInSettings FROM ScheduledTask WHERE TaskId = {0}", taskId)))
            {
                if (reader.Read())
                {
                    taskSettings = reader.GetString(0);
                }
            }

            bool result = true;
            if (!string.IsNullOrEmpty(taskSettings))
            {
                XmlParser parser = GetParser(taskSettings, "ScheduledTasks");
                result = parser.UpdateData(settings);
                Database.ExecuteNonQuery(CommandBuilder.Create("UPDATE ScheduledTask SET TaskAddInSettings = {0} WHERE TaskId = {1}",
                    parser.GetXml(), taskId));
            }

            return result;
        }
    }
}
