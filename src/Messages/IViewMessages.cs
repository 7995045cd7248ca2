/*
 * Abstracts user dialogs into an option sheet that returns the chosen string and an alert that
 * returns a bool, with default button labels "Ok" and "Cancel".
 */
using System.Threading.Tasks;

namespace JalveTo.Messages
{
    interface IViewMessages
    {
        Task<string> ShowOptions(string title, string cancel, string[] options);
        Task<bool> ShowAlert(string title, string message, string okButton = "Ok", string cancel = "Cancel");
    }
}
