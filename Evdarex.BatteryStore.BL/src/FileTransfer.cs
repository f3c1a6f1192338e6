using System;
using System.Net;
using System.Reflection;

namespace Evdarex.BatteryStore.BL
{
    /// <summary>
    /// Sends files to the profile data server and opens subscription codes.
    /// </summary>
    public class FileTransfer
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Sends localFile to destUrl (HTTP: a form POST; FTP: a store) with the given credentials.
        /// True when the server took the file.
        /// </summary>
        public bool UploadFile(string destUrl, string localFile, string user, string password)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Credentials = new NetworkCredential(user, password);
                    client.UploadFile(destUrl, localFile);
                }
                log.Info("Uploaded " + localFile + " to " + destUrl);
                return true;
            }
            catch (Exception ex)
            {
                log.Error("Unable to upload " + localFile + " to " + destUrl, ex);
                return false;
            }
        }

        public string Decrypt(string text)
        {
            return Encryption.Decrypt(text);
        }
    }
}
