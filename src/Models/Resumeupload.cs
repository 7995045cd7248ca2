/*
 * Shapes for sending an employee's file as string data with its types. They also cover the bytes
 * returned by a download, with content type, file name and a success flag.
 */
using Plugin.FilePicker.Abstractions;

namespace JalveTo.Models
{
    public class UploadFile
    {
        public string EmpID { get; set; }

        public string Data { get; set; }

        public string FileType { get; set; }
        public string ContentType { get; set; }
    }

    public class DownloadResumeResult {
        public byte[] Content { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
        public bool Successflag { get; set; }
    }
}
