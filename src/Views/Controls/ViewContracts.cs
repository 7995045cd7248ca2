/*
 * Small view-layer contracts: a date-change callback, field type and image position enums, the
 * news config provider, a string-case option for a converter, and an async file picker.
 */
using System.Threading.Tasks;

namespace JalveTo.Views.Controls
{
    public delegate void DatePropertyChangedEventHandler();

    public enum FieldValueType
    {
        Normal,
        DateTime,
        Location,
        Approver
    }

    public enum ImagePosition
    {
        None,
        Right,
        Left
    }
}

namespace JalveTo.Views.Helper.NewsAtNoon.Config
{
    public interface IAppConfig
    {
        string GetServiceUri();
        string GetUserId();
        string GetUserDbName();
        string GetUserDbName(string username);
        /// <summary>
        /// The count is nullable, matching the nullable take parameter on the article repository
        /// queries.
        /// </summary>
        int? LoadArticlesCount { get; }
    }
}

namespace JalveTo.Views.NewsAtNoon.Converters
{
    public enum StringCase
    {
        Default,
        Lower,
        Upper,
        CapsEachWord
    }
}

namespace JalveTo.Views.ViewUtilities
{
    public interface ICrossFilePicker
    {
        Task<FilePickedResult> PickFile();
    }
}
