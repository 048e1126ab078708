/*
 * Constant ids for two spinner item layouts and a close-button string, nested by resource kind so
 * code can name each resource by kind and name.
 */
namespace Skeleton.Mobile.Framework.Controls.Forms.Droid
{
    /// <summary>
    /// Ids of this library's Android resources (Resources/).
    /// </summary>
    public partial class Resource
    {
        public partial class Layout
        {
            public const int CustomSpinnerItem = 0x7f0a0001;
            public const int CustomDropdownSpinnerItem = 0x7f0a0002;
        }

        public partial class String
        {
            public const int closeButton = 0x7f0f0002;
        }
    }
}
