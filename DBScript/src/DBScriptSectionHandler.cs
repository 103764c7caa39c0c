/*
 * Turns the XML configuration section into a DBScriptConfig by walking its direct child elements
 * once, in document order. A "setting" element fills the debug options, and each "add" element
 * becomes one DBConfigNode stored under its name. Children with any other name, including comment
 * nodes, are skipped by the switch.
 */
using System;
using System.Xml;
using System.Configuration;

namespace DBScript
{
    public class DBScriptSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            DBScriptConfig dbScriptConfig = new DBScriptConfig();
            foreach (XmlNode node in section.ChildNodes)
            {
                // Only the element name is lowered. Attribute lookups below stay case-sensitive,
                // so "isdebug" or "Name" are not read.
                switch (node.Name.ToLower())
                {
                    case "setting":
                        if (node.Attributes["IsDebug"] != null)
                        {
                            // bool.Parse accepts only "true" or "false" in any letter case; any
                            // other text throws and stops the whole section from loading.
                            dbScriptConfig.IsDebug = bool.Parse(node.Attributes["IsDebug"].Value);
                        }
                        if (node.Attributes["DebugFilePath"] != null)
                        {
                            dbScriptConfig.DebugFilePath = node.Attributes["DebugFilePath"].Value;
                        }
                        break;
                    case "add":
                        DBConfigNode dbConfigNode = new DBConfigNode();
                        if (node.Attributes["name"] != null)
                        {
                            dbConfigNode.Name = node.Attributes["name"].Value;
                        }
                        if (node.Attributes["connectionString"] != null)
                        {
                            dbConfigNode.ConnectionString = node.Attributes["connectionString"].Value;
                        }
                        if (node.Attributes["dbType"] != null)
                        {
                            // Enum.Parse here is case-sensitive and throws on a name that
                            // DataBaseType does not define.
                            dbConfigNode.DbType = (DataBaseType)Enum.Parse(typeof(DataBaseType), node.Attributes["dbType"].Value);
                        }
                        // Dictionary.Add throws on a name already added, so a second "add" with
                        // the same name fails the section rather than replacing the first.
                        dbScriptConfig.DbConfigs.Add(dbConfigNode.Name, dbConfigNode);
                        break;
                }
            }
            return dbScriptConfig;
        }
    }
}
