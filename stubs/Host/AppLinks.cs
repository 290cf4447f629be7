// Stands in for the Android head's app indexing: registered app links are kept in FormsHost.AppLinks.
using System;
using Xamarin.Forms;

namespace Quaterix.Host
{
    class AppIndexingProvider : IAppIndexingProvider
    {
        public IAppLinks AppLinks { get; } = new AppLinks();
    }

    class AppLinks : IAppLinks
    {
        /// <summary>
        /// Nothing reaches the device's index here, unlike Xamarin.Forms' Android app links, which
        /// register with Firebase App Indexing.
        /// </summary>
        public void RegisterLink(IAppLinkEntry appLink)
        {
            lock (FormsHost.AppLinks)
            {
                FormsHost.AppLinks.Add(appLink);
            }
        }

        public void DeregisterLink(IAppLinkEntry appLink)
        {
            lock (FormsHost.AppLinks)
            {
                FormsHost.AppLinks.Remove(appLink);
            }
        }

        public void DeregisterLink(Uri appLinkUri)
        {
            lock (FormsHost.AppLinks)
            {
                FormsHost.AppLinks.RemoveAll(link => link.AppLinkUri == appLinkUri);
            }
        }
    }
}
