// Stand-in for the package Xamarin.Plugin.FilePicker (not served by the registry here): there is
// no file picker window on this machine, so the file "picked" is the one that the environment
// variable FILE_PICKER_FILE names; when it is not set, PickFile returns null, as when the user
// cancels.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public byte[] DataArray { get; set; }
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile();
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new SettingFilePicker();
    }

    class SettingFilePicker : IFilePicker
    {
        public Task<FileData> PickFile()
        {
            var path = Environment.GetEnvironmentVariable("FILE_PICKER_FILE");
            if (string.IsNullOrEmpty(path))
                return Task.FromResult<FileData>(null);
            return Task.FromResult(new FileData { FileName = Path.GetFileName(path), FilePath = path, DataArray = File.ReadAllBytes(path) });
        }
    }
}
