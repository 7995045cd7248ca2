/*
 * Two envelopes: POPostRootObject2 reads an Attachment with string Data and FileType, and
 * POPostInput2 sends a File naming FileName and Module.
 */
namespace JalveTo.Models
{
    public class Attachment
    {
        //**********
        public string Data { get; set; }
        public string FileType { get; set; }
    }
    public class POPostRootObject2
    {
        public Attachment Attachment { get; set; }

    }
    public class File
    {
        public string FileName { get; set; }
        public string Module { get; set; }
    }
    public class POPostInput2
    {
        public File File { get; set; }
    }
}
