using System;
using System.Collections;
using System.IO;

namespace Com.EldaVex.Adapters.Pftoken.Util
{
    public class PropertyWriter
    {
        /// <summary>
        /// Replaces the file with one key=value line an entry, as PropertyReader reads them.
        /// </summary>
        public void Save(IDictionary properties, string path)
        {
            using (StreamWriter writer = new StreamWriter(path, false))
            {
                foreach (DictionaryEntry entry in properties)
                {
                    writer.WriteLine(entry.Key + "=" + entry.Value);
                }
            }
        }
    }
}
