/*
 * Keeps an in-memory list of screen profiles mirrored to Profiles.xml in the application's startup
 * folder. The constructor loads the file. Add and Remove each rewrite the whole file at once. Each
 * profile reads and writes its own XML element through its Load and SaveElement methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace MaxTo
{
    class ProfileManager
    {
        /// <summary>
        /// Profiles hands out this same list, so changes made through it are only written to disk
        /// when Add, Remove or Save next runs.
        /// </summary>
        private List<ScreenProfile> profiles;
        public List<ScreenProfile> Profiles
        {
            get { return profiles; }
        }

        /// <summary>
        /// Scans the list in order and returns the first profile with a matching Guid, or null if
        /// none matches; with duplicate Guids the earlier profile wins.
        /// </summary>
        public ScreenProfile FromGuid(Guid guid)
        {
            foreach (ScreenProfile profile in profiles)
            {
                if (profile.Guid == guid)
                    return profile;
            }
            return null;
        }

        public ProfileManager()
        {
            profiles = new List<ScreenProfile>();
            Load();
        }

        public void Add(ScreenProfile p)
        {
            profiles.Add(p);
            // Save instantly
            Save();
        }

        public void Remove(ScreenProfile p)
        {
            // Removal uses List equality; if p is not in the list nothing is removed, but the file
            // is still rewritten.
            profiles.Remove(p);
            Save();
        }

        public void Load()
        {
            string xmlPath = Path.Combine(Application.StartupPath, "Profiles.xml");
            // When the file is missing, the current list is left as it is, so a first run starts
            // with no profiles.
            if (File.Exists(xmlPath))
            {
                profiles.Clear();

                XmlDocument doc = new XmlDocument();
                doc.Load(xmlPath);
                foreach (XmlElement e in doc.DocumentElement.ChildNodes)
                {
                    // Only MonitorProfile children become profiles; other element names are
                    // skipped.
                    if (e.Name != "MonitorProfile")
                        continue;

                    ScreenProfile profile = new ScreenProfile();
                    profile.Load(e);
                    profiles.Add(profile);
                }
            }
        }

        public void Save()
        {
            XmlDocument doc = new XmlDocument();
            // Setup document
            doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, "", ""));
            XmlElement root = doc.CreateElement("Profiles");
            doc.AppendChild(root);

            foreach(ScreenProfile sp in profiles)
            {
                root.AppendChild(sp.SaveElement(doc));
            }

            // Overwrites the whole file from the current list, so an empty list gives a Profiles
            // root with no children.
            doc.Save(Path.Combine(Application.StartupPath, "Profiles.xml"));
        }
    }
}
