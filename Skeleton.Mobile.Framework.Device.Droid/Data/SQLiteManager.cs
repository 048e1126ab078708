/*
 * Adapts the shared AbsSQLiteManager to Android by naming the resource folder that holds the
 * database files. It also keeps an Android Context, which RefreshContext replaces.
 */
using Android.Content;

namespace Skeleton.Mobile.Framework.Device.Droid.Data
{

    using Skeleton.Mobile.Framework.Device.Data;
    using ContextTools;

    public class SQLiteManager : AbsSQLiteManager, IContextTool
    {

        #region Private variables

        private Context context = null;

        #endregion



        #region Constructor

        public SQLiteManager (Context context)
        {

            this.context = context;

        }

        #endregion



        #region IContextTool methods

        /// <summary>
        /// Keeps whichever Context was passed last, replacing the one given to the constructor.
        /// </summary>
        public void RefreshContext (Context context)
        {

            this.context = context;

        }

        #endregion



        #region AbsSQLiteManager overrides

        protected override string ResourceDatabaseFolder
        {

            get { return "Database"; }  // The Android resources folder where the database files are stored

        }

        #endregion

    }

}
