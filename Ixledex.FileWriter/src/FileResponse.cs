/*
 * Carries a generated file's name, raw bytes and MIME content type.
 */
namespace Ixledex.FileWriter
{
    public class FileResponse
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public string ContentType { get; set; }
    }
}
