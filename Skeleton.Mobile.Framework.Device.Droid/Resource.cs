namespace Skeleton.Mobile.Framework.Device.Droid
{
    /// <summary>
    /// Ids of this library's Android resources (Resources/).
    /// </summary>
    public partial class Resource
    {
        public partial class String
        {
            public const int DeviceNotSupportedAction = 0x7f0f0001;
        }
    }
}
