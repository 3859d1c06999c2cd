using System;
using System.Collections;
using System.IO;

namespace Com.EldaVex.Adapters.Pftoken.Util
{
    public class PropertyReader
    {
        /// <summary>
        /// Reads one key=value a line, the value being all after the first '='. Blank lines and
        /// lines starting with '#' are skipped. The reader is closed.
        /// </summary>
        public IDictionary Load(StreamReader reader)
        {
            IDictionary props = new Hashtable();
            using (reader)
            {
                string line = null;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    int index = line.IndexOf('=');
                    if (line.StartsWith("#") || index == -1)
                    {
                        continue;
                    }
                    props[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }
            return props;
        }
    }
}
