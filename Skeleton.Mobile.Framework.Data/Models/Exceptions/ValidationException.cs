/*
 * Exception that holds validation messages and builds its Message from them, joined with "; ".
 * Each part is the DisplayName, or the ResourceName when the DisplayName is null or empty.
 */
using System.Linq;

namespace Skeleton.Mobile.Framework.Data.Models.Exceptions {
    public class ValidationException : System.Exception {
        ValidateMessage[] validations;
        
        public ValidationException(params ValidateMessage[] messages) {
            validations = messages;
        }

        public override string Message {
            // Example: DisplayName "Name required", then an empty DisplayName with ResourceName
            // "EmailInvalid", gives "Name required; EmailInvalid". With no messages, Message is an
            // empty string.
            get => string.Join("; ", validations.Select(a => string.IsNullOrEmpty(a.DisplayName) ? a.ResourceName : a.DisplayName));
        }

        public ValidateMessage[] Validations {
            get {
                return validations;
            }
        }
    }
}
