/*
 * A menu entry with a title, an icon font and icon, a target type or click action, a color and a
 * free Tag object.
 */
using Skeleton.Mobile.Framework.Data.Models.Graphic;
using System;

namespace Skeleton.Mobile.Framework.Data.Models.GuiModels
{
    public class MenuItem
    {
        private string _font = null;
        public string Title { get; set; }

        /// <summary>
        /// Reads fall back to "materialFont" while the value is unset or set to null, so Font is
        /// never null.
        /// </summary>
        public string Font { get { return _font ?? "materialFont"; } set { _font = value; } }
        public string FontName { get; set; }
        public string Icon { get; set; }

        public Type TargetType { get; set; }
        public Action Click { get; set; }

        public PortableColor Color { get; set; }
        public object Tag { get; set; }
    }
}
