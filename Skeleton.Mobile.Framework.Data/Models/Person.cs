/*
 * A person's name with academic degrees. FullName trims only the outer spaces, so an empty
 * FirstName still leaves two spaces inside the result.
 */
namespace Skeleton.Mobile.Framework.Data.Models
{
    public class Person
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DegreeBefore { get; set; }
        public string DegreeAfter { get; set; }

        public string FullName { get { return (DegreeBefore + " " + FirstName + " " + LastName + " " + DegreeAfter).Trim(); } }
    }
}
