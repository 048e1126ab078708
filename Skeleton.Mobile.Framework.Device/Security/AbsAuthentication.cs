namespace Skeleton.Mobile.Framework.Device.Security
{
    /// <summary>
    /// The device's authentication, handed to web-service repositories.
    /// </summary>
    public abstract class AbsAuthentication
    {
    }
}
