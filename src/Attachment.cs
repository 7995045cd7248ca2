/*
 * Data holders: CFile wraps an attachment's file name and module, and File wraps encoded data with
 * its file type.
 */
namespace JalveTo
{
    public class CAttachment
    {
        public string FileName { get; set; }
        public string Module { get; set; }
    }

    public class CFile
    {
        public CAttachment File { get; set; }
    }

    public class Attachment
    {
        public string Data { get; set; }
        public string FileType { get; set; }
    }

    public class File
    {
        public Attachment Attachment { get; set; }
    }
}
