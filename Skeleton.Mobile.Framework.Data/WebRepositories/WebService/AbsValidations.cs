/*
 * Turns a list of service validation messages into one ValidationException. Subclasses supply the
 * text of a single message through GetValidationText, and GetValidationsMessage joins those texts.
 * CheckWebServiceResult returns null when there is nothing to report, so callers must check for
 * null before throwing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Skeleton.Mobile.Framework.Data.WebRepositories.WebService
{
    public abstract class AbsValidations<T> : ResultValidations
    {
        protected abstract string GetValidationText(T validationMessage);

        public ValidationException CheckWebServiceResult(IEnumerable<T> validationMessages)
        {
            ValidationException ex = null;

            if (validationMessages != null && validationMessages.Count() > 0)
            {
                ex = new ValidationException(GetValidationsMessage(validationMessages));
            }

            return ex;
        }

        public string GetValidationsMessage(IEnumerable<T> validationMessages)
        {
            if (validationMessages == null || validationMessages.Count() == 0)
            {
                return string.Empty;
            }

            StringBuilder message = new StringBuilder();
            // Each text is followed by CRLF, so messages "A" and "B" give "A\r\nB\r\n" with a
            // trailing break. Count() and ElementAt(i) run on every pass, which enumerates the
            // sequence again each time.
            for (int i = 0; i < validationMessages.Count(); i++)
            {
                message.Append(GetValidationText(validationMessages.ElementAt(i)));
                message.Append("\r\n");
            }

            return message.ToString();
        }
    }
}
