namespace Skeleton.Mobile.Framework.Controls.Droid
{
    /// <summary>
    /// Ids of this library's Android resources (Resources/).
    /// </summary>
    public partial class Resource
    {
        public partial class Layout
        {
            public const int MultiselectSpinnerItem = 0x7f0a0011;
        }

        public partial class String
        {
            public const int closeButton = 0x7f0f0011;
        }
    }
}
