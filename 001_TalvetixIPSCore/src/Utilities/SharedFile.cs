/*
 * Plain data holder for a file to be shared: its names, MIME type, message subject and body,
 * export option and an action code.
 */
namespace Talvetix.IPS.Core.Utilities
{
    public class SharedFile
    {
        public string Name { get; set; }
        public string FileName { get; set; }
        public string MimeType { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string ExportWith { get; set; }
        public int ActionCode { get; set; }
    }
}
