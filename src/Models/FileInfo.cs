/*
 * String-only holder for a file's folder, original name, stored name and File value.
 */
namespace Repository.Models
{
    public class FileInfo
    {
        public string Folder { get; set; }
        public string OriginalFileName { get; set; }
        public string FileName { get; set; }
        public string File { get; set; }
    }
}
