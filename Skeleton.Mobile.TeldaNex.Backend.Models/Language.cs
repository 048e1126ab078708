/*
 * Describes a selectable language that displays as its caption and is compared by ID only.
 */
namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    public class Language
    {
        public string ID { get; set; }
        public string Caption { get; set; }
        public string Code { get; set; }
        public string ShortCode { get; set; }
        public bool IsBase { get; set; }

        public override string ToString()
        {
            return Caption;
        }

        public override bool Equals(object obj)
        {
            // Instances with the same ID are equal even if captions or codes differ; null and
            // other types are never equal.
            return obj is Language && ((Language)obj).ID == this.ID;
        }
    }
}
