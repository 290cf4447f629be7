/*
 * Forwards alerts and stack navigation to Application.Current.MainPage, read anew on each call, so
 * a replaced main page is used. Push and pop act on that page's Navigation.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Evvilor.Quaterix.Services
{
    public class PageService : IPageService
    {
        public Page MainPage => Application.Current.MainPage;

        /// <summary>
        /// Returns true when the user taps the ok button and false for cancel.
        /// </summary>
        public async Task<bool> DisplayAlert(string title, string message, string ok, string cancel)
        {
            return await MainPage.DisplayAlert(title, message, ok, cancel);
        }

        public async Task<Page> PopAsync()
        {
            return await MainPage.Navigation.PopAsync();
        }

        public async Task PushAsync(Page page)
        {
            await MainPage.Navigation.PushAsync(page);
        }
    }
}
