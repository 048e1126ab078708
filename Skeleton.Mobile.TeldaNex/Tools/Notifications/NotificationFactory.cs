/*
 * Converts a message type name from a notification into the NotificationMessageType enum. An
 * unrecognised name throws instead of returning a default.
 */
using System;
using Skeleton.Mobile.TeldaNex.Backend.Models;

namespace Skeleton.Mobile.TeldaNex.Tools.Notifications
{
    /// <summary>
    /// Factory pro notifikace
    /// </summary>
    public static class NotificationFactory
    {
        /// <summary>
        /// Parsuje stz do typu
        /// </summary>
        public static NotificationMessageType ParseMessageType(string stringType)
        {
            if (Enum.TryParse(stringType, out NotificationMessageType retVal))
            {
                return retVal;
            }

            // Null, empty or unmatched names reach this line; the match is case-sensitive.
            throw new Exception("Unknown EventType");
        }
    }
}
