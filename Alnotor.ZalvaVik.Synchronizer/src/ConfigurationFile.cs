using System.Linq;
using System.Xml;

namespace Special.Configuration
{
    /// <summary>
    /// A .config XML file whose appSettings are read and written; SaveDocument writes it back.
    /// </summary>
    public class ConfigurationFile
    {
        private readonly string path;
        private readonly XmlDocument document = new XmlDocument();

        public ConfigurationFile(string path)
        {
            this.path = path;
            document.Load(path);
            XmlElement settings = (XmlElement)document.DocumentElement.SelectSingleNode("appSettings");
            if (settings == null)
                settings = (XmlElement)document.DocumentElement.AppendChild(document.CreateElement("appSettings"));
            AppSettings = new AppSettingsSection(settings);
        }

        public AppSettingsSection AppSettings { get; }

        public void SaveDocument()
        {
            document.Save(path);
        }
    }

    /// <summary>
    /// The &lt;add key="..." value="..."/&gt; entries of an appSettings element.
    /// </summary>
    public class AppSettingsSection
    {
        private readonly XmlElement element;

        public AppSettingsSection(XmlElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// The value of the key, or null when there is none; setting adds the key when missing.
        /// </summary>
        public string this[string key]
        {
            get
            {
                XmlElement entry = Find(key);
                return entry == null ? null : entry.GetAttribute("value");
            }
            set
            {
                XmlElement entry = Find(key);
                if (entry == null)
                {
                    entry = (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement("add"));
                    entry.SetAttribute("key", key);
                }
                entry.SetAttribute("value", value ?? "");
            }
        }

        public string[] Keys
        {
            get { return element.SelectNodes("add").Cast<XmlElement>().Select(e => e.GetAttribute("key")).ToArray(); }
        }

        public void Remove(string key)
        {
            XmlElement entry = Find(key);
            if (entry != null)
                element.RemoveChild(entry);
        }

        private XmlElement Find(string key)
        {
            return element.SelectNodes("add").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("key") == key);
        }
    }
}
