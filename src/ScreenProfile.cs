using System;
using System.Xml;

namespace MaxTo
{
    /// <summary>
    /// One saved region layout: a Guid, the Name the user gave it and the region configuration
    /// that SplitterSerializer.Save made, kept in Profiles.xml as a MonitorProfile element.
    /// </summary>
    class ScreenProfile
    {
        private Guid guid = Guid.NewGuid();
        public Guid Guid
        {
            get { return guid; }
        }

        public string Name { get; set; }

        private XmlDocument regions;

        public ScreenProfile()
        {
        }

        public ScreenProfile(string name, XmlDocument regions)
        {
            Name = name;
            this.regions = regions;
        }

        public XmlDocument Regions
        {
            get { return regions; }
        }

        public XmlElement SaveElement(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("MonitorProfile");
            element.SetAttribute("Guid", guid.ToString());
            element.SetAttribute("Name", Name);
            element.AppendChild(doc.ImportNode(regions.DocumentElement, true));
            return element;
        }

        public void Load(XmlElement element)
        {
            guid = new Guid(element.GetAttribute("Guid"));
            Name = element.GetAttribute("Name");
            regions = new XmlDocument();
            regions.AppendChild(regions.ImportNode(element["RegionConfiguration"], true));
        }
    }
}
