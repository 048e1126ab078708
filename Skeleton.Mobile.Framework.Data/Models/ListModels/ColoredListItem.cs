/*
 * A list item with an int ID, a display name and a color.
 */
using Skeleton.Mobile.Framework.Data.Models.Graphic;

namespace Skeleton.Mobile.Framework.Data.Models.ListModels
{
    public class ColoredListItem : IDItem<int>
    {
        public ColoredListItem()
        {
        }

        /// <summary>
        /// Copies only the ID and name from the given item, not its color. A null baseData throws a
        /// NullReferenceException.
        /// </summary>
        public ColoredListItem(IDItem<int> baseData)
        {
            ID = baseData.ID;
            DisplayName = baseData.DisplayName;
        }

        public virtual PortableColor Color { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
