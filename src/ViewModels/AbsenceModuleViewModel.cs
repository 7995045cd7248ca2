/*
 * Builds the TIME menu as AbsenceModule items, each with one label in its type field. The list
 * comes from a fixed array, so it needs no service call or network. Each call returns a new
 * collection in the array's order, so a caller can change its copy without affecting later calls.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JalveTo.Models.EmpProfile;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// View model of the TIME menu (AbsenceModulePage): the entries whose types the page opens.
    /// </summary>
    public class AbsenceModuleViewModel : BaseViewModel
    {
        public ObservableCollection<AbsenceModule> GetAbsenceMenu()
        {
            var values = new ObservableCollection<AbsenceModule>();
            // The menu shows its entries in the order of this array, so reordering the array
            // reorders the menu.
            foreach (var item in new[] { "ABSENCE REQUEST", "ABSENCE HISTORY", "ABSENCE BALANCE", "SWIPE REPORT", "TIME SHEET", "WORK FROM HOME", "TIME SHEET APPROVAL", "COMP OFF REGISTRATION" })
            {
                values.Add(new AbsenceModule() { type = item });
            }
            return values;
        }

        public async Task refresh()
        {
            OperationInProgress = true;
            OperationInProgress = false;
        }
    }
}
