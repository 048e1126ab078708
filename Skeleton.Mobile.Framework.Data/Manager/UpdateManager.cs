/*
 * Base for one updatable data source driven by UpdateBatchManager. The default backup hook returns
 * a fresh non-null object, and the save and delete hooks do nothing.
 */
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Data.Manager {
    public abstract class UpdateManager : AbsManager {
        
        public abstract Task<bool> UpdateData();
        public abstract Task<bool> NeedUpdate();

        public virtual async Task<object> LoadOldData() {
            return new object();
        }

        public virtual async Task SaveData(object data) { }

        public virtual async Task DeleteOldData() { }
    }
}
