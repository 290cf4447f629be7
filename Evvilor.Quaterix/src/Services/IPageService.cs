/*
 * Xamarin.Forms navigation contract that pushes and pops pages and shows two-button alerts.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Evvilor.Quaterix.Services
{
    public interface IPageService
    {
        Task PushAsync(Page page);
        Task<bool> DisplayAlert(string title, string message, string ok, string cancel);
        Task<Page> PopAsync();
    }
}
