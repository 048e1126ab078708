/*
 * Describes a navigation step by an integer type and data, optionally wrapping a nested step.
 */
using System.Collections.Generic;

namespace Skeleton.Mobile.TeldaNex.Tools
{
    public class NavigationBundle
    {
        public NavigationBundle Bundle { get; set; }
        public int Type { get; set; }

        public Dictionary<string, object> Data { get; set; }
    }
}
