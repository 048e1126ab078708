/*
 * Saved app-state message and flags, with an age check based on the save time.
 */
using System;
namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    public class AppState
    {
        public string Message { get; set; }
        public bool ShowPage { get; set; }  
        public bool IsUpdate { get; set; }
        public bool IsContinue { get; set; }
        public DateTime DateSaved { get; set; }

        public bool IsOld()
        {
            // Counts only whole elapsed days in local time, so 6 days 23 hours gives 6 (not old)
            // and 7 days or more is old.
            return (DateTime.Now - DateSaved).Days >= 7;
        }
    }
}
