// Stand-in for the program's auto-updater (the update server and the updater program can't be had).
// It reads the version the update feed at the URL publishes and, when it is newer than the running
// program's, starts the installer that the feed names and ends the program. Compiled into the View project.
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        // The feed is an XML document with <version> and <url> (the installer) elements.
        static XDocument ReadFeed(string url)
        {
            using (var client = new HttpClient())
                return XDocument.Parse(client.GetStringAsync(url).Result);
        }

        static string Element(XDocument feed, string name)
        {
            foreach (XElement element in feed.Descendants(name))
                return element.Value.Trim();
            return null;
        }

        public static bool IsUpdateRequired(string url)
        {
            Version published = Version.Parse(Element(ReadFeed(url), "version"));
            return published > Assembly.GetEntryAssembly().GetName().Version;
        }

        public static void Start(string url)
        {
            string installer = Element(ReadFeed(url), "url");
            Process.Start(new ProcessStartInfo(installer) { UseShellExecute = true });
            // The installer replaces the program's files: the program ends rather than run on with no window.
            System.Windows.Application.Current.Shutdown();
        }
    }
}
