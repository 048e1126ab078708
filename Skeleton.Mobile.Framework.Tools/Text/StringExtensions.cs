/*
 * String helpers: StripHtml reduces HTML to one line of plain text, and Contains tests for a
 * substring under a chosen comparison.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Skeleton.Mobile.Framework.Tools.Text
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text of an HTML fragment: scripts, styles and tags removed, entities decoded.
        /// </summary>
        public static string StripHtml(this string html)
        {
            if (html == null)
            {
                return null;
            }
            // The \1 makes the closing tag match the opening one. For example
            // "<p>A<script>x</script>B</p>" becomes "<p>A B</p>", then " A B " after the next
            // step, then "A B".
            var text = Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", " ");
            text = Regex.Replace(WebUtility.HtmlDecode(text), "\\s+", " ");
            return text.Trim();
        }

        public static bool Contains(this string text, string value, StringComparison comparison)
        {
            return text.IndexOf(value, comparison) >= 0;
        }
    }
}
