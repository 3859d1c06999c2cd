namespace Com.EldaVex.TelroTro.SampleApp.SampleAppUtility {

    public class CollectionsHelper{
        /// <summary>
        /// Converts an Hashtable into a Dictionary
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> ConvertToDictionary(System.Collections.Hashtable attributes){
            System.Collections.Generic.Dictionary<string, string> result = new System.Collections.Generic.Dictionary<string, string>();
            string value;
            foreach (string key in attributes.Keys) {
                value = (string) attributes[key];
                result.Add(key, value);
                if (string.Compare(key, "subject", true) == 0 && !result.ContainsKey("subject")){
                    result.Add("subject", value);
                }
            }
            return result;
        }
        /// <summary>
        /// Converts a Dictionary into a Hashtable
        /// </summary>
        public static System.Collections.Hashtable ConvertToHashtable(System.Collections.Generic.Dictionary<string, string> attributes){
            System.Collections.Hashtable result = new System.Collections.Hashtable();
            string key;		
            string value;
            foreach (System.Collections.Generic.KeyValuePair<string, string> pair in attributes) {
                key = pair.Key;
                value = pair.Value;
                result.Add(key, value);
                if (string.Compare(key, "subject", true) == 0 && !result.ContainsKey("subject")){
                    result.Add("subject", value);
                }
            }
            return result;
        }
        /// <summary>
        /// Converts an Hashtable into a MultiStringDictionary by tokenizing any comma-delimited items
        /// </summary>
        public static opentoken.MultiStringDictionary ConvertToMultiStringDictionary(System.Collections.Hashtable attributes){
            opentoken.MultiStringDictionary result = new opentoken.MultiStringDictionary();
            string value,
                    val;
            int idx;
            string listItem;
            foreach (string key in attributes.Keys) {
                value = (string) attributes[key];
                if (value.StartsWith("[") && value.EndsWith("]")){
                    val = value.Substring(1,value.Length - 2);
                    idx = val.IndexOf(',');
                    while (idx != -1){
                        listItem = val.Substring(0,idx);
                        result.Add(key, listItem);
                        val = val.Substring(idx + 1,val.Length - idx - 1);
                        idx = val.IndexOf(',');
                    }
                    result.Add(key, val);
                }
                else{
                    result.Add(key, value);
                }
            }
            return result;
        }
        /// <summary>
        /// Converts an Dictionary into a MultiStringDictionary by tokenizing any comma-delimited items
        /// </summary>
        public static opentoken.MultiStringDictionary ConvertToMultiStringDictionary(System.Collections.Generic.Dictionary<string, string> attributes){
            opentoken.MultiStringDictionary result = new opentoken.MultiStringDictionary();
            string key,
                    value,
                    val;
            int idx;
            string listItem;
            foreach (System.Collections.Generic.KeyValuePair<string, string> pair in attributes) {
                key = pair.Key;
                value = pair.Value;
                if (value.StartsWith("[") && value.EndsWith("]")){
                    val = value.Substring(1,value.Length - 2);
                    idx = val.IndexOf(',');
                    while (idx != -1){
                        listItem = val.Substring(0,idx);
                        result.Add(key, listItem);
                        val = val.Substring(idx + 1,val.Length - idx - 1);
                        idx = val.IndexOf(',');
                    }
                    result.Add(key, val);
                }
                else{
                    result.Add(key, value);
                }
            }
            return result;
        }
        /// <summary>
        /// Converts an MultiStringDictionary into a Hashtable by joining lists
        /// </summary>
        public static System.Collections.Hashtable ConvertToHashtable(opentoken.MultiStringDictionary attributes){
            System.Collections.Hashtable result = new System.Collections.Hashtable();
            string key;
            string val;
            foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<string>> pair in attributes) {
                key = pair.Key;
                val = "";
                foreach (string value in pair.Value) {
                    if (val.Length > 0){
                        val = val + ",";
                    }
                    val = val + value;
                }
                if (val.IndexOf(",") != -1){
                    val = "[" + val + "]";
                }
                result.Add(key, val);
            }
            return result;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getAdapterInstanceListCompletedEventHandler(object sender, getAdapterInstanceListCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getIDPListCompletedEventHandler(object sender, getIDPListCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getSPListCompletedEventHandler(object sender, getSPListCompletedEventArgs e);
