using System;
using System.Collections;
using System.Xml;

namespace Com.EldaVex.Adapters.Pftoken.Util
{
    public class XmlUtility
    {
        /// <summary>
        /// One Hashtable a child element of the root, holding each of its child elements as name
        /// to inner text. Null when the file can't be read or is not well-formed XML.
        /// </summary>
        public ArrayList GetPropsFromXmlFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(path);
            }
            catch (Exception)
            {
                return null;
            }
            ArrayList list = new ArrayList();
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                {
                    Hashtable row = new Hashtable();
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child is XmlElement)
                        {
                            row[child.Name] = child.InnerText;
                        }
                    }
                    list.Add(row);
                }
            }
            return list;
        }
    }
}
