/*
 * A document as the document web API returns it: its ID, the hash of its current version, the
 * bytes (base64 in the JSON) and their content type.
 */
namespace Skeleton.Mobile.Framework.Data.SF.WebApi.Document
{
    public class Document
    {
        public int ID { get; set; }
        public string Hash { get; set; }
        public byte[] Content { get; set; }
        public string ContentType { get; set; }
    }
}
