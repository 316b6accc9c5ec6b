using Dynamicweb.Logging;
using System.Collections.Generic;
using System.Xml;

namespace Dynamicweb.BulkDataEdit.Parsers
{
    /// <summary>
    /// Scheduled task parser. Inherits from XmlParser.
    /// </summary>
    /// <seealso cref="XmlParser" />
    public class ScheduledTaskParser : XmlParser
    {
        /// <summary>
        /// Gets the name of the module system.
        /// </summary>
        /// <value>
        /// The name of the module system.
        /// </value>
        public override string ModuleSystemName { get; protected set; } = "ScheduledTasks";

        /// <summary>
        /// Gets the type of the parser.
        /// </summary>
        /// <value>
        /// The type of the parser.
        /// </value>
        public override ParserType ParserType { get; protected set; } = ParserType.ScheduledTaskModule;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduledTaskParser" /> class.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public ScheduledTaskParser(string xml) : base(xml, "Parameters")
        {
        }

        /// <summary>
        /// Updates the data.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public override bool UpdateData(IEnumerable<ModuleSettings> settings)
        {
            // Task XML keeps values in the value attribute of Parameter elements matched by their
            // name attribute, not in child elements like paragraph settings.
            XmlNodeList nodes = document.SelectNodes(documentRoot + "/Parameter");
            // SelectNodes returns an empty list rather than null when nothing matches, so this
            // branch only applies when that call gives null. A null document throws before
            // reaching it.
            if (nodes == null)
            {
                LogManager.System.GetLogger("Provider", nameof(ScheduledTaskParser)).Warn("None nodes found. The XML document is empty or has wrong format.");

                return false;
            }

            foreach (ModuleSettings setting in settings)
            {
                // Only the first Parameter with a matching name is updated. Names with no match
                // are skipped silently, and true is still returned.
                foreach (XmlNode node in nodes)
                {
                    XmlAttribute nameAttribute = node?.Attributes?["name"];
                    if (nameAttribute == null || nameAttribute.InnerText != setting.FieldName)
                    {
                        continue;
                    }

                    // Throws NullReferenceException if the matched Parameter has no value
                    // attribute.
                    node.Attributes["value"].InnerText = setting.FieldValue;
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the setting value.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns></returns>
        public override string GetValue(string settingName)
        {
            XmlNodeList nodes = document.SelectNodes(documentRoot + "/Parameter");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    XmlAttribute nameAttribute = node?.Attributes?["name"];
                    if (nameAttribute == null || nameAttribute.InnerText != settingName)
                    {
                        continue;
                    }

                    // Returns the first match. A missing value attribute throws, and an unknown
                    // name gives an empty string.
                    return node.Attributes["value"].InnerText;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the supported fields.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetSupportedFields()
        {
            // Fields come from the task XML itself, not from a configuration file, so every
            // Parameter is editable.
            XmlNodeList nodes = document.SelectNodes(documentRoot + "/Parameter");
            if (nodes == null)
            {
                yield break;
            }

            foreach (XmlNode node in nodes)
            {
                // Throws if any Parameter lacks a name attribute.
                yield return node.Attributes["name"].Value;
            }
        }
    }
}
