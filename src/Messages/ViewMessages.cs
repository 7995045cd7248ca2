/*
 * Implements IViewMessages by forwarding to the current application's main page, showing an action
 * sheet with no destructive button or a two-button alert, and returns what the user chose.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalveTo.Messages
{
    internal class ViewMessages : IViewMessages
    {
        public async Task<string> ShowOptions(string title, string cancel, string[] options)
        {
            return await Application.Current.MainPage.DisplayActionSheet(title, cancel, null, options);
        }
        public async Task<bool> ShowAlert(string title, string message, string okButton="Ok", string cancel= "Cancel")
        {
            return await Application.Current.MainPage.DisplayAlert(title, message, okButton, cancel);
        }
    }
}
