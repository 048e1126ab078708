/*
 * Exception that wraps a single Warning and raises WarningError in AbsManager. Its Message is the
 * warning's DisplayName, or empty when the warning or its name is null.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Exceptions {
    public class WarningException : System.Exception {
        private readonly Warning warning;

        public WarningException(Warning warning) {
            this.warning = warning;
        }

        public override string Message {
            get => warning?.DisplayName ?? string.Empty;
        }

        public Warning Warning {
            get {
                return warning;
            }
        }
    }
}
