/*
 * Reads one task element into a collection of key/value settings, with the task's assembly, class
 * and id child elements held as properties. Settings come from config elements and are keyed by
 * their key attribute. After Load the ID is never empty, because a missing or empty id gets a new
 * Guid.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;

namespace BaseCampService.BackgroundTask
{
    [Serializable()]
    public class BaseCampBackgroundTaskSetting
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public BaseCampBackgroundTaskSetting() { }
    }

    [Serializable()]
    public class BaseCampBackgroundTaskConfiguration : KeyedCollection<string, BaseCampBackgroundTaskSetting> 
    {
        public BaseCampBackgroundTaskConfiguration() { }
        public BaseCampBackgroundTaskConfiguration(XmlNode node)
        {
            Load(node);
        }

        /// <summary>
        /// The root element must be named task; otherwise Load receives null and the instance stays
        /// empty.
        /// </summary>
        public BaseCampBackgroundTaskConfiguration(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            Load(doc.SelectSingleNode("task"));
        }

        public string Assembly { get; set; }
        public string Class { get; set; }
        public string ID { get; set; }

        /// <summary>
        /// Calling Load again overwrites Assembly, Class and ID only where those elements exist,
        /// and adds further settings.
        /// </summary>
        public void Load(XmlNode taskNode)
        {
            if (taskNode != null)
            {
                XmlNode node = taskNode.SelectSingleNode("assembly");
                if (node != null)
                    Assembly = node.InnerText;

                node = taskNode.SelectSingleNode("class");
                if (node != null)
                    Class = node.InnerText;

                node = taskNode.SelectSingleNode("id");
                if (node != null)
                    ID = node.InnerText;

                if (string.IsNullOrEmpty(ID))
                    ID = Guid.NewGuid().ToString();

                // Each config element must have key and value attributes; a key already in the
                // collection makes KeyedCollection throw ArgumentException.
                foreach (XmlNode setting in taskNode.SelectNodes("config"))
                {
                    BaseCampBackgroundTaskSetting item = new BaseCampBackgroundTaskSetting () { 
                        Key = setting.Attributes["key"].Value,
                        Value = setting.Attributes["value"].Value
                    };

                    Add(item);
                }
            }
        }

        protected override string GetKeyForItem(BaseCampBackgroundTaskSetting item)
        {
            return item.Key;
        }
    }
}
