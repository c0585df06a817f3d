/*
 * Converts per-monitor trees of split regions to and from an XML document. Save writes a
 * RegionConfiguration root holding one Monitor element for the primary screen, marked Primary,
 * then one per listed monitor, each wrapping the Region tree built recursively by TraverseSave.
 * Load walks those Monitor elements back, sending the primary one to the given primary tree and
 * the others to the listed monitor whose screen name matches, where TraverseLoad rebuilds the
 * splits recursively. Monitor names are compared only by their cleaned device prefix.
 */
using System;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Windows.Forms;
namespace MaxTo
{
    public static class SplitterSerializer
    {
        /// <summary>
        /// Keeps only the leading device part of a name, e.g. \\.\DISPLAY1\Monitor0 becomes
        /// \\.\DISPLAY1; a null name makes Match throw ArgumentNullException, which is caught as an
        /// ArgumentException so null is returned.
        /// </summary>
        private static String CleanupMonitorName(String MonitorName)
        {
            String retVal = MonitorName;
            try{ retVal = Regex.Match(MonitorName, @"^\\\\.\\DISPLAY\d+").Value; }
            catch (ArgumentException){}
            return retVal;
        }

        public static Boolean IsMonitorNameEqual(String MonitorName1, String MonitorName2)
        {
            return SplitterSerializer.CleanupMonitorName(MonitorName1) == SplitterSerializer.CleanupMonitorName(MonitorName2);
        }

        public static XmlDocument Save(ISplitRectangle rootSplit, List<ISplitRectangle> monitors)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "", ""));

            XmlElement rootElement = xmlDoc.CreateElement("RegionConfiguration");
            xmlDoc.AppendChild(rootElement);

            // Save primary monitor
            XmlElement primaryMonitorElement = xmlDoc.CreateElement("Monitor");
            XmlAttribute monitorPrimary = xmlDoc.CreateAttribute("Primary");
            monitorPrimary.Value = "true";
            XmlAttribute monitorName = xmlDoc.CreateAttribute("Name");
            // The primary monitor's name comes from Screen.PrimaryScreen, not from
            // rootSplit.Screen.
            monitorName.Value = CleanupMonitorName(Screen.PrimaryScreen.DeviceName); 
            primaryMonitorElement.Attributes.Append(monitorName);
            primaryMonitorElement.Attributes.Append(monitorPrimary);
            primaryMonitorElement.AppendChild(TraverseSave(xmlDoc, rootSplit));
            rootElement.AppendChild(primaryMonitorElement);

            // The foreach casts each entry to SplitContainerButtons, so an entry of another type
            // throws InvalidCastException.
            foreach (SplitContainerButtons split in monitors)
            {
                XmlElement monitorElement = xmlDoc.CreateElement("Monitor");
                monitorName = xmlDoc.CreateAttribute("Name");
                monitorName.Value = CleanupMonitorName(split.Screen.DeviceName);
                monitorElement.Attributes.Append(monitorName);
                monitorElement.AppendChild(TraverseSave(xmlDoc, split));
                rootElement.AppendChild(monitorElement);
            }

            return xmlDoc;
        }

        public static void Load(XmlDocument xml, ISplitRectangle primary, List<ISplitRectangle> monitors)
        {
            // A null document leaves every tree as it is.
            if (xml != null)
            {
                foreach (XmlElement node in xml.DocumentElement.ChildNodes)
                {
                    // A Monitor element's first child is taken as its Region; a non-primary
                    // element with no matching screen is skipped, and only the first matching
                    // monitor is loaded.
                    if (node.HasAttribute("Primary") && node.Attributes["Primary"].Value == "true")
                        TraverseLoad((XmlElement)node.ChildNodes[0], primary);
                    else
                        foreach (ISplitRectangle split in monitors)
                            if (SplitterSerializer.IsMonitorNameEqual(split.Screen.DeviceName, node.Attributes["Name"].Value))
                            {
                                TraverseLoad((XmlElement)node.ChildNodes[0], split);
                                break;
                            }
                }
            }
        }

        public static void TraverseLoad(XmlElement xml, ISplitRectangle node)
        {
            // Only a split region changes the target; an IsSplit of anything but true leaves the
            // node's existing state untouched.
            if(xml.Attributes["IsSplit"].Value == "true")
            {
                node.IsSplit = true;
                // Compared in lower case, so Vertical as written by TraverseSave matches; any
                // other value means horizontal.
                if (xml.Attributes["Orientation"].Value.ToLower() == "vertical")
                    node.Orientation = Orientation.Vertical;
                else
                    node.Orientation = Orientation.Horizontal;
                
                try{ node.SplitDistance = Int32.Parse(xml.Attributes["SplitterDistance"].Value); }
                catch (System.InvalidOperationException){}

                // IsSplit is set before the children are visited; Placement 1 goes to Child1 and
                // any other value to Child2.
                foreach (XmlElement child in xml.ChildNodes)
                    if (child.Name == "Region")
                        if (child.Attributes["Placement"].Value == "1")
                            TraverseLoad(child, node.Child1);
                        else
                            TraverseLoad(child, node.Child2);
            }
        }

        /// <summary>
        /// Builds one Region element per node, recursing depth first; a parent adds the Placement
        /// attribute to each child element it gets back, so the root Region has none.
        /// </summary>
        public static XmlElement TraverseSave(XmlDocument xml, ISplitRectangle node)
        {
            XmlElement newElement = xml.CreateElement("Region");

            if (!node.IsSplit)
            {
                XmlAttribute newAttribute = xml.CreateAttribute("IsSplit");
                newAttribute.Value = "false";
                newElement.Attributes.Append(newAttribute);
            }
            else
            {
                XmlAttribute newAttribute;

                // Children are appended before this element's own attributes, e.g. a vertical
                // split at 300 yields Region IsSplit=true Orientation=Vertical
                // SplitterDistance=300 containing two Regions with Placement 1 and 2.
                XmlElement child = TraverseSave(xml, node.Child1);
                newAttribute = xml.CreateAttribute("Placement");
                newAttribute.Value = "1";
                child.Attributes.Append(newAttribute);
                newElement.AppendChild(child);

                child = TraverseSave(xml, node.Child2);
                newAttribute = xml.CreateAttribute("Placement");
                newAttribute.Value = "2";
                child.Attributes.Append(newAttribute);
                newElement.AppendChild(child);

                newAttribute = xml.CreateAttribute("IsSplit");
                newAttribute.Value = "true";
                newElement.Attributes.Append(newAttribute);

                newAttribute = xml.CreateAttribute("Orientation");
                newAttribute.Value = node.Orientation.ToString();
                newElement.Attributes.Append(newAttribute);
                
                newAttribute = xml.CreateAttribute("SplitterDistance");
                newAttribute.Value = node.SplitDistance.ToString();
                newElement.Attributes.Append(newAttribute);                
            }
            
            return newElement;
        }
    }
}
