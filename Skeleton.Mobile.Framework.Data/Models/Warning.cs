/*
 * A warning whose title and text can each be given as a literal or as a resource name. ToString
 * returns only the literal DisplayName.
 */
namespace Skeleton.Mobile.Framework.Data.Models
{
    public class Warning
    {
        public string Title { get; set; }
        public string TitleResource { get; set; }
        public string DisplayName { get; set; }
        public string DisplayNameResource { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
