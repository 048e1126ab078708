/*
 * A postal address. SingleLineAddress joins street, number and city with spaces and leaves out the
 * postcode.
 */
namespace Skeleton.Mobile.Framework.Data.Models
{
    public class Address
    {
        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string City { get; set; }
        public string Postcode { get; set; }

        public string SingleLineAddress { get { return Street + " " + StreetNumber + " " + City; } }
    }
}
