// Stand-in for the download part of the VelnorioUpdata updater, which is not to be had: it
// fetches the remote update.ini over HTTP and reports when it is done. The updater program
// VelnorioUpdata.exe itself is not rebuilt.
using System.Net;
using System.Windows;

namespace VelnorioUpdata
{
    public static class RSHttpOperate
    {
        /// <summary>
        /// Raised on the downloading thread once DownloadIniFile has finished, whether or not the
        /// file arrived; the handler looks for the file.
        /// </summary>
        public static RoutedEventHandler FoDownUpdateIniFinishHandler;

        public static void DownloadIniFile(string url, string file)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, file);
                }
            }
            catch (WebException)
            {
            }
            if (FoDownUpdateIniFinishHandler != null)
            {
                FoDownUpdateIniFinishHandler(null, new RoutedEventArgs());
            }
        }
    }
}
