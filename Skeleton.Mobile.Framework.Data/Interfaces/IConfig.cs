/*
 * Framework settings supplied through AbsConfigurationFactory.SFMConfiguration; it holds only the
 * DateLogoutInUTC flag.
 */
namespace Skeleton.Mobile.Framework.Data.Interfaces {
    public interface IConfig {
        bool DateLogoutInUTC { get; }
    }
}
