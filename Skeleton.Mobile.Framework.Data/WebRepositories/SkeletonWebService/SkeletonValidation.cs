/*
 * Supplies the display text for each validation message. When a resource name is present it is
 * looked up through LocalizeDataResx; otherwise the server's display name is used as it is.
 */
using Skeleton.Mobile.Framework.Data.Localization;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService;
using System;

namespace Skeleton.Mobile.Framework.Data.WebRepositories.SkeletonWebService
{
    public class SkeletonValidation : AbsValidations<ValidateMessage>
    {
        protected override string GetValidationText(ValidateMessage validationMessage)
        {
            // An empty ResourceName is treated the same as a null one, so the message falls back
            // to DisplayName.
            if (!String.IsNullOrEmpty(validationMessage.ResourceName))
            {
                return validationMessage.ResourceName.LocalizeDataResx();
            }
            else
            {
                return validationMessage.DisplayName;
            }
        }
    }
}
