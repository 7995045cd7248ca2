/*
 * ExpenseDetails subclass that adds no members and is also declared as INotifyPropertyChanged.
 */
using System.ComponentModel;
using JalveTo.Models.APIRequestResponse.Response;
using Xamarin.Forms;


namespace JalveTo.Models
{
    public class TempExpenseDetails: ExpenseDetails,INotifyPropertyChanged
    {

    }
}
