/*
 * Model-level enums and two interfaces across three namespaces: lookup kinds, gender and marital
 * status, news notification types and report kinds. It also holds a Destroy hook and a
 * property-change source whose string-keyed indexer reads and writes bool state.
 */
using System.ComponentModel;

namespace JalveTo.Models
{
    public enum Gender
    {
        Male,
        Female
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface IPropertyStateProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Implementers raise PropertyChanged through the INotifyPropertyChanged base.
        /// </summary>
        bool this[string key] { get; set; }
    }

    public enum LookupType
    {
        Location,
        Project,
        ApproverID,
        BEPC,
        BusinessPurpose,
        Currency,
        ExpenseType,
        PaymentMethod
    }

    public enum MaritalStatus
    {
        UnMarried,
        Married
    }
}

namespace JalveTo.Models.NewsAtNoon
{
    public enum NewsNoonNotificationType
    {
        Articles,
        Notification
    }
}

namespace JalveTo.Models.PowerBi
{
    public enum ReportType
    {
        Dashboard,
        Report
    }
}
