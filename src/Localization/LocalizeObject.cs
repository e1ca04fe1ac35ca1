/*
 * Holds one language: a display name and a key-to-text map read from an XML file. The root holds a
 * Name element and a contents element, and each child of contents carries a key attribute.
 */
using System.Xml.Linq;

namespace Note_Carrier.Localization
{
    using System.Collections.Generic;

    public class localizeObject
    {
        public int ID { get; private set; }
        private static int IDLast;
        private Dictionary<string, string> contents = new Dictionary<string, string>();
        public string Name { get; private set; }

        public override string ToString()
        {
            return this.Name;
        }

        public localizeObject()
        {
            // IDs come from a shared static counter in creation order, starting at 0, so the first
            // language created gets ID 0.
            this.ID = localizeObject.IDLast++;
        }

        /// <summary>
        /// Загружает локализацию 
        /// </summary>
        /// <param name="path">путь</param>
        public void Load(string path)
        {
            try
            {
                XDocument doc = XDocument.Load(path);
                this.contents.Clear();

                this.Name = doc.Root.Element("Name").Value;
                foreach (XElement xml in doc.Root.Element("contents").Elements())
                    this.contents[xml.Attribute("key").Value] = xml.Value;
            }
            catch { }
        }

        public string GetContent(string key)
        {
            if (this.contents.ContainsKey(key))
                return contents[key];
            else
                return key;
        }

    }
}
