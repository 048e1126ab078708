/*
 * Holds a state-check answer: a message, optional flags for showing a page, updating and
 * continuing, and an optional code.
 */
namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models
{
    class CheckStateResult
    {
        public string Message { get; set; }
        public bool? ShowPage { get; set; }
        public bool? IsUpdate { get; set; }
        public bool? IsContinue { get; set; }
        public int? Code { get; set; }

        /// <summary>
        /// Code is not included in the text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("CheckStateResult - Message: {0}, ShowPage: {1}, IsUpdate: {2}, IsContinue: {3}", Message, ShowPage, IsUpdate, IsContinue);
        }
    }
}
