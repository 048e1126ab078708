/*
 * An exception that carries the joined validation texts built by AbsValidations.
 */
using System;

namespace Skeleton.Mobile.Framework.Data.WebRepositories.WebService
{
    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message)
        {  }
    }
}
