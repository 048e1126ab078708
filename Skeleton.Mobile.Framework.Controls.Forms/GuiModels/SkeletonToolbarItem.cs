/*
 * Extends ToolbarItem with a PortableColor ButtonColor that is only stored, plus OnItemClick,
 * which lets outside code run the item's click handling by calling the protected OnClicked.
 */
using Skeleton.Mobile.Framework.Data.Models;
using Skeleton.Mobile.Framework.Data.Models.Graphic;
using Skeleton.Mobile.Framework.Device;
using Xamarin.Forms;
namespace Skeleton.Mobile.Framework.Controls.Forms.GuiModels
{
    public class SkeletonToolbarItem:ToolbarItem
    {
        PortableColor buttonColor;
        public PortableColor ButtonColor
        {
            get
            {
                return buttonColor;
            }
            set
            {
                buttonColor = value;
            }
        }

        public void OnItemClick()
        {
            this.OnClicked();
        }
    }
}
