/*
 * A keyed group of items whose Title is computed from Key by a formatter passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace Skeleton.Mobile.Framework.Data.Models
{
    public class Group<TKey, TItem>
    {
        public Group()
        { }

        public Group(Func<TKey, string> titleFormatMethod)
        {
            TitleFormatMethod = titleFormatMethod;
        }

        public TKey Key { get; set; }
        /// <summary>
        /// Reading Title requires the formatter constructor; an instance built without a formatter
        /// throws a NullReferenceException here.
        /// </summary>
        public string Title { get { return TitleFormatMethod(Key); } }
        private Func<TKey, string> TitleFormatMethod { get; set; }

        public IEnumerable<TItem> Items { get; set; }
    }
}
