/*
 * Checks BulkDataEditManager against the fixed sample rows of paragraphs 100 to 103 and tasks 1 to
 * 3. Rows turns results into sorted strings, so the assertions ignore the order in which the
 * manager returns them. TaskXml reads a task's stored XML straight from the database to show exact
 * changes that the manager's own listing does not reveal. It uses the Data stub for this.
 */
using Dynamicweb.BulkDataEdit;
using Dynamicweb.BulkDataEdit.Parsers;
using Dynamicweb.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace BulkDataEdit.Tests
{
    /// <summary>
    /// Runs against the sample data of stubs/data.sql, which stubs/start-db.sh loads. A test that
    /// saves a value puts the old one back, so the tests don't depend on their order.
    /// </summary>
    public class BulkDataEditManagerTests
    {
        private static ModuleSettings Setting(string name, string value)
        {
            return new ModuleSettings { FieldName = name, FieldValue = value };
        }

        private static string[] Rows(IEnumerable<ModuleSettings> rows)
        {
            // The two int ids are added before the string is built, so the prefix is whichever id
            // the row sets. A paragraph row gives 200 + 0 → "200/".
            return rows.Select(x => x.ParagraphId + x.TaskId + "/" + x.FieldName + "=" + x.FieldValue).OrderBy(x => x).ToArray();
        }

        private static string TaskXml(int taskId)
        {
            // Reading the raw column shows duplicate parameters and untouched markup exactly as
            // stored.
            using (IDataReader reader = Database.CreateDataReader(CommandBuilder.Create("SELECT TaskAddInSettings FROM ScheduledTask WHERE TaskID = {0}", taskId)))
            {
                reader.Read();
                return reader.GetString(0);
            }
        }

        [Fact]
        public void GetSupportedModules_ListsParserNamesSortedByType()
        {
            // The expected paragraph names come in culture-aware alphabetical order, so
            // "eCom_CartV2" sorts before "UserManagementFrontend".
            Assert.Equal(new[] { "BasicForms", "DM_Form", "eCom_CartV2", "eCom_Catalog", "eCom_CustomerCenter", "UserManagementFrontend", "UserManagementFrontendExtended" },
                BulkDataEditManager.GetSupportedModules(ParserType.ParagraphModule));
            Assert.Equal(new[] { "ScheduledTasks" }, BulkDataEditManager.GetSupportedModules(ParserType.ScheduledTaskModule));
        }

        [Fact]
        public void GetModuleData_ListsSupportedFieldsOfParsedModules()
        {
            // No module, area or empty-value filter is applied, so every parsed paragraph appears.
            List<ModuleSettings> rows = BulkDataEditManager.GetModuleData(false, string.Empty, 0);

            // Paragraph 102 belongs to a module without a parser and 103 to none.
            Assert.Equal(new[] { 100, 101, 200, 201 }, rows.Select(x => x.ParagraphId).Distinct().OrderBy(x => x));
            // The 12 rows cover every supported field of the four parsed paragraphs, including the
            // empty ones.
            Assert.Equal(12, rows.Count);
            ModuleSettings row = rows.Single(x => x.ParagraphId == 200 && x.FieldName == "ListTemplate");
            // Comparing tuples checks the page, area and module columns that were joined onto the
            // row in a single assertion.
            Assert.Equal(("Products", 20, "Product list", 2, "Shop", "eCom_Catalog", "ProductList.cshtml"),
                (row.PageName, row.PageId, row.ParagraphName, row.AreaId, row.AreaName, row.ModuleSystemName, row.FieldValue));
            // A field that the paragraph's XML lacks is listed empty.
            Assert.Equal(string.Empty, rows.Single(x => x.ParagraphId == 101 && x.FieldName == "UserGroup").FieldValue);
        }

        [Fact]
        public void GetModuleData_FiltersByModuleAreaAndEmptyValues()
        {
            Assert.Equal(new[] { "200/ListTemplate=ProductList.cshtml", "200/PageSize=12", "200/ProductTemplate=Product.cshtml" },
                Rows(BulkDataEditManager.GetModuleData(false, "eCom_Catalog", 0)));
            // Area 2 holds only paragraphs 200 and 201.
            Assert.Equal(new[] { 200, 201 }, BulkDataEditManager.GetModuleData(false, string.Empty, 2).Select(x => x.ParagraphId).Distinct().OrderBy(x => x));

            // Hiding empty values in area 1 drops MailTemplate and UserGroup, which leaves 4 rows.
            List<ModuleSettings> filled = BulkDataEditManager.GetModuleData(true, string.Empty, 1);
            Assert.Equal(4, filled.Count);
            Assert.DoesNotContain(filled, x => x.FieldName == "MailTemplate" || x.FieldName == "UserGroup");
        }

        [Fact]
        public void UpdateModuleSettings_SavesNewValue()
        {
            // The call returns true because both fields exist in paragraph 200's XML.
            Assert.True(BulkDataEditManager.UpdateModuleSettings(200, new[] { Setting("ListTemplate", "Grid.cshtml"), Setting("PageSize", "24") }));

            Assert.Equal(new[] { "200/ListTemplate=Grid.cshtml", "200/PageSize=24", "200/ProductTemplate=Product.cshtml" },
                Rows(BulkDataEditManager.GetModuleData(false, "eCom_Catalog", 0)));

            BulkDataEditManager.UpdateModuleSettings(200, new[] { Setting("ListTemplate", "ProductList.cshtml"), Setting("PageSize", "12") });
        }

        [Fact]
        public void UpdateModuleSettings_MissingFieldGivesFalseAndWarnsButSavesTheOthers()
        {
            // Warnings go to standard error through the Logger stub, so it is captured here. The
            // finally block puts it back even if the assertion fails.
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                Assert.False(BulkDataEditManager.UpdateModuleSettings(101, new[] { Setting("LoginTemplate", "SignIn.cshtml"), Setting("UserGroup", "Members") }));
            }
            finally
            {
                Console.SetError(error);
            }

            Assert.Contains("'UserGroup'", log.ToString());
            // LoginTemplate is saved even though the call gave false, and UserGroup is still
            // listed empty.
            Assert.Equal(new[] { "101/CreateUserTemplate=CreateUser.cshtml", "101/LoginTemplate=SignIn.cshtml", "101/UserGroup=" },
                Rows(BulkDataEditManager.GetModuleData(false, "UserManagementFrontend", 0)));

            // Only LoginTemplate needs restoring, because UserGroup was never written.
            BulkDataEditManager.UpdateModuleSettings(101, new[] { Setting("LoginTemplate", "Login.cshtml") });
        }

        [Fact]
        public void GetAvailableScheduledTasks_ListsTasksByName()
        {
            Dictionary<int, string> tasks = BulkDataEditManager.GetAvailableScheduledTasks();

            // The ids come in the order of task names, so 3 ("Clean up logs") comes first. This
            // check relies on the Dictionary keeping insertion order.
            Assert.Equal(new[] { 3, 2, 1 }, tasks.Keys);
            Assert.Equal("Clean up logs", tasks[3]);
        }

        [Fact]
        public void GetScheduledTaskData_ListsParametersOfTasksWithSettings()
        {
            List<ModuleSettings> rows = BulkDataEditManager.GetScheduledTaskData(false, 0);

            // Task 1 has empty settings and is left out.
            Assert.Equal(new[] { "2/Destination=/Files/Export", "2/Destination=/Files/Export", "3/DaysToKeep=30", "3/Folder=/Files/Logs", "3/Pattern=" },
                Rows(rows));
            Assert.Equal("Clean up logs", rows.First(x => x.TaskId == 3).TaskName);
        }

        [Fact]
        public void GetScheduledTaskData_FiltersByTaskAndEmptyValues()
        {
            Assert.Equal(new[] { "3/DaysToKeep=30", "3/Folder=/Files/Logs" }, Rows(BulkDataEditManager.GetScheduledTaskData(true, 3)));
            // Task 1 yields nothing even with empty values shown, because its settings are empty.
            Assert.Empty(BulkDataEditManager.GetScheduledTaskData(false, 1));
        }

        [Fact]
        public void UpdateScheduledTaskSettings_ReplacesParameterValue()
        {
            Assert.True(BulkDataEditManager.UpdateScheduledTaskSettings(3, new[] { Setting("DaysToKeep", "7") }));

            Assert.Equal(new[] { "3/DaysToKeep=7", "3/Folder=/Files/Logs", "3/Pattern=" }, Rows(BulkDataEditManager.GetScheduledTaskData(false, 3)));

            BulkDataEditManager.UpdateScheduledTaskSettings(3, new[] { Setting("DaysToKeep", "30") });
        }

        [Fact]
        public void UpdateScheduledTaskSettings_UnknownNameChangesNothingAndOnlyTheFirstMatchIsSet()
        {
            string before = TaskXml(3);
            // An unknown name still returns true and leaves the stored XML unchanged character for
            // character.
            Assert.True(BulkDataEditManager.UpdateScheduledTaskSettings(3, new[] { Setting("Nothing", "1") }));
            Assert.Equal(before, TaskXml(3));

            BulkDataEditManager.UpdateScheduledTaskSettings(2, new[] { Setting("Destination", "/Files/New") });
            // Only the first Destination parameter takes the new value; the second keeps
            // /Files/Backup.
            Assert.Equal("<Parameters><Parameter name=\"Destination\" value=\"/Files/New\" /><Parameter name=\"Destination\" value=\"/Files/Backup\" /></Parameters>",
                TaskXml(2));

            BulkDataEditManager.UpdateScheduledTaskSettings(2, new[] { Setting("Destination", "/Files/Export") });
        }

        [Fact]
        public void ParagraphParser_FindsNodesAndGivesEmptyForMissingOnes()
        {
            // The parser is built straight from an XML string, with no database involved.
            EcomCatalogParser parser = new EcomCatalogParser("<Settings><ListTemplate>List.cshtml</ListTemplate><PageSize /></Settings>");

            // A self-closing element counts as existing even though it has no value.
            Assert.True(parser.NodeExists("PageSize"));
            Assert.False(parser.NodeExists("ProductTemplate"));
            Assert.Equal("List.cshtml", parser.GetValue("ListTemplate"));
            // A missing node reads as an empty string, not null. This is how the listings show
            // fields that a paragraph lacks.
            Assert.Equal(string.Empty, parser.GetValue("ProductTemplate"));
        }

        [Fact]
        public void CreateKey_JoinsPartsWithSeparator()
        {
            // The id and the field name are joined with "_:_".
            Assert.Equal("5_:_Title", new ModuleSettings().CreateKey("5", "Title"));
        }
    }
}
