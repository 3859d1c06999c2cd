using System;

namespace Com.EldaVex.TelroTro.SampleApp.SampleAppUtility
{
    public class Constants
    {
        /// <summary>
        /// The part after the last ':' of an authentication context URN; a value with no ':' as it
        /// is.
        /// </summary>
        public static string DisplayAuthnContext(string authnContext)
        {
            return authnContext.Substring(authnContext.LastIndexOf(':') + 1);
        }
    }
}
