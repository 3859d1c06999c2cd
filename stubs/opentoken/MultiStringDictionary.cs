// Stand-in for the outside OpenToken library's MultiStringDictionary: only the members that
// SampleAppUtility calls, a string key holding a list of string values.
using System;
using System.Collections.Generic;

namespace opentoken
{
    public class MultiStringDictionary : Dictionary<string, List<string>>
    {
        /// <summary>
        /// Appends the value to the key's list, making the list on first use.
        /// </summary>
        public void Add(string key, string value)
        {
            List<string> values = null;
            if (!TryGetValue(key, out values))
            {
                values = new List<string>();
                base.Add(key, values);
            }
            values.Add(value);
        }
    }
}
