using Dynamicweb.Caching;
using Dynamicweb.Core;
using Dynamicweb.Logging;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Dynamicweb.BulkDataEdit.Parsers
{
    /// <summary>
    /// Abstract XML parser.
    /// </summary>
    public abstract class XmlParser
    {
        /// <summary>
        /// Stays null when the constructor gets empty XML, and every document access then throws.
        /// </summary>
        protected readonly XmlDocument document;
        protected readonly string documentRoot;

        protected readonly string ConfigurationFolder;
        protected readonly string ConfigurationFileName;

        /// <summary>
        /// Gets the name of the module system.
        /// </summary>
        /// <value>
        /// The name of the module system.
        /// </value>
        public abstract string ModuleSystemName { get; protected set; }

        /// <summary>
        /// Gets the type of the parser.
        /// </summary>
        /// <value>
        /// The type of the parser.
        /// </value>
        public abstract ParserType ParserType { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlParser" /> class.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="xmlRoot">The XML root.</param>
        public XmlParser(string xml, string xmlRoot)
        {
            documentRoot = xmlRoot;
            // Empty XML gives a parser that can report only its name and type, which is how the
            // registry builds throwaway instances.
            if (!string.IsNullOrEmpty(xml))
            {
                document = new XmlDocument();
                // Clearing XmlResolver stops external entities and DTDs from being resolved while
                // parsing stored settings.
                document.XmlResolver = null;
                document.LoadXml(xml);
            }

            // This virtual call runs before the derived constructor body. It still works because
            // the derived property initializers have already run, for example "eCom_Catalog" gives
            // "eCom_Catalog.xml".
            ConfigurationFileName = this.ModuleSystemName + ".xml";
            ConfigurationFolder = SystemInformation.MapPath("/Files/System/BulkDataEdit");
        }

        /// <summary>
        /// Gets the XML.
        /// </summary>
        /// <returns></returns>
        public virtual string GetXml()
        {
            return document.InnerXml;
        }

        /// <summary>
        /// Updates the data.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public virtual bool UpdateData(IEnumerable<ModuleSettings> settings)
        {
            List<string> nodesNotExist = new List<string>();
            foreach (ModuleSettings setting in settings)
            {
                // FieldName is joined into an XPath, so a name containing XPath syntax selects
                // something other than a single child element.
                XmlNode node = document.SelectSingleNode(documentRoot + "/" + setting.FieldName);
                if (node == null)
                {
                    nodesNotExist.Add(setting.FieldName);
                    continue;
                }

                node.InnerText = setting.FieldValue;
            }

            // Every setting is still applied before returning false, so a partial update is
            // normal.
            if (nodesNotExist.Any())
            {
                LogManager.System.GetLogger("Provider", GetType().Name).Warn("One or several nodes was not found in the XML document: '" + string.Join("', '", nodesNotExist) + "'");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the supported fields.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<string> GetSupportedFields()
        {
            List<string> result;
            string configurationPath = Path.Combine(ConfigurationFolder, ConfigurationFileName);
            // Cached by full path. The FileDependencies entry drops the list when the file
            // changes, but a missing file is never cached, so that check runs on every call.
            if (Cache.Current.TryGet(configurationPath, out result))
            {
                return result;
            }

            result = new List<string>();
            if (!File.Exists(configurationPath))
            {
                return result;
            }

            XmlDocument configDocument = new XmlDocument();
            configDocument.XmlResolver = null;
            configDocument.Load(configurationPath);

            XmlNodeList fields = configDocument.SelectNodes("/SupportedFields/Field");
            if (fields != null)
            {
                foreach (XmlNode fieldNode in fields)
                {
                    // Blank Field entries are ignored, so an empty element cannot appear as a
                    // field named "".
                    if (string.IsNullOrEmpty(fieldNode.InnerText))
                    {
                        continue;
                    }

                    result.Add(fieldNode.InnerText);
                }
            }

            Cache.Current.Set(configurationPath, result, new CacheItemPolicy { FileDependencies = new[] { configurationPath } });

            return result;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        public virtual string GetValue(string xpath)
        {
            // Gives an empty string both for a missing node and for an empty one, so the caller
            // cannot tell them apart.
            XmlNode node = document.SelectSingleNode(documentRoot + "/" + xpath);
            if (node != null)
            {
                return node.InnerText;
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks whether the node exists.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        public virtual bool NodeExists(string xpath)
        {
            return document.SelectSingleNode(documentRoot + "/" + xpath) != null;
        }
    }
}
