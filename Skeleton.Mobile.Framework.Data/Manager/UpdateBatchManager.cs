/*
 * Runs a list of UpdateManager children as one update. The steps, in order: an optional check that
 * anything needs updating, a backup of each child's current data, optional deletion of old data,
 * then the updates in registration order, with the backup restored if a child fails. Each child is
 * connected to this manager only around its own step, so the child's error events reach this
 * manager's listeners during that step. Subclasses register children with AddManager and decide
 * NeedUpdate. Backups sit in a dictionary keyed by each child's runtime type; BackupData rebuilds
 * it and RestoreData reads it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Error.Log;

namespace Skeleton.Mobile.Framework.Data.Manager {
    public abstract class UpdateBatchManager : AbsManager {
        List<UpdateManager> managers;
        /// <summary>
        /// Null until BackupData first runs. RestoreData is reached only after BackupData returned
        /// true, so the dictionary is set by then.
        /// </summary>
        Dictionary<Type, object> dataCache;

        /// <summary>
        /// Raised with the child's type before that child's NeedUpdate check, so it also fires for
        /// children that then turn out to need no update.
        /// </summary>
        public event EventHandler<Type> ManagerUpdateStart;
        void CallManagerUpdateStart(Type e)
        {
            if (ManagerUpdateStart != null)
            {
                ManagerUpdateStart.Invoke(this, e);
            }
        }

        public UpdateBatchManager() {
            managers = new List<UpdateManager>();
        }

        public abstract Task<bool> NeedUpdate();

        protected void AddManager(UpdateManager manager) {
            managers.Add(manager);
        }

        /// <summary>
        /// Returns true and does nothing when there are no children, or when checkNeedsUpdate is
        /// set and NeedUpdate says no. A failed backup skips deletion and updating and returns
        /// false. Example with backup and delete on, three children and the second update failing:
        /// all three are backed up, all three deleted, two updated, all three restored, and false
        /// is returned.
        /// </summary>
        public async Task<bool> UpdateData(bool checkNeedsUpdate, bool backupData, bool deleteData) {
            if (managers != null && managers.Count > 0 && (!checkNeedsUpdate || await NeedUpdate())) {
                OnUpdateWillStart();

                bool success;
                if (!backupData || await BackupData()) {
                    if (deleteData) {
                        await DeleteOldData();
                    }
                    success = await UpdateDataInternal(checkNeedsUpdate);
                    if (!success) {
                        if (backupData) {
                            await RestoreData();
                        }
                    }
                }
                else {
                    success = false;
                }
                await OnUpdateCompleted(success);
                return success;
            }
            return true;
        }

        /// <summary>
        /// Deletes each child's old data in registration order and logs an Info record after each
        /// one.
        /// </summary>
        protected virtual async Task DeleteOldData() {
            foreach (UpdateManager manager in managers) {
                ConnectToManager(manager);
                await manager.DeleteOldData();
                DisconnectFromManager(manager);
                await Mobile.Framework.Error.Log.ErrorLog.Instance.AddRecord(Mobile.Framework.Error.Log.ErrorTypes.Info, $"UpdateBatchManager ({manager.GetType()}) - Data deleted");
            }
        }

        /// <summary>
        /// Writes each stored backup back through the child's SaveData. This includes children
        /// whose update never ran or succeeded before the failure. A child with no stored entry is
        /// skipped with an Info record.
        /// </summary>
        protected virtual async Task RestoreData() {
            foreach (UpdateManager manager in managers) {
                ConnectToManager(manager);
                object data = GetSavedData(manager);
                if (data != null) {
                    await Mobile.Framework.Error.Log.ErrorLog.Instance.AddRecord(Mobile.Framework.Error.Log.ErrorTypes.Info, $"UpdateBatchManager ({manager.GetType()}) - Restoring data");
                    await manager.SaveData(data);
                }
                else {
                    await Mobile.Framework.Error.Log.ErrorLog.Instance.AddRecord(Mobile.Framework.Error.Log.ErrorTypes.Info, $"UpdateBatchManager ({manager.GetType()}) - Nothing to restore");
                }
                DisconnectFromManager(manager);
            }
        }

        /// <summary>
        /// Starts a new dictionary, which drops backups from any earlier run. A null from any
        /// child's LoadOldData logs a warning and returns false at once, leaving the later children
        /// without a backup. The default LoadOldData returns a non-null object, so only overriding
        /// children can cause this.
        /// </summary>
        protected virtual async Task<bool> BackupData() {
            dataCache = new Dictionary<Type, object>();
            foreach (UpdateManager manager in managers) {
                ConnectToManager(manager);
                object data = await manager.LoadOldData();
                DisconnectFromManager(manager);
                if (data != null) {
                    await Mobile.Framework.Error.Log.ErrorLog.Instance.AddRecord(Mobile.Framework.Error.Log.ErrorTypes.Info, $"UpdateBatchManager ({manager.GetType()}) - data saved");
                    AddItemToSavedData(manager, data);
                }
                else {
                    await Mobile.Framework.Error.Log.ErrorLog.Instance.AddRecord(Mobile.Framework.Error.Log.ErrorTypes.Warning, $"UpdateBatchManager ({manager.GetType()}) - Nothing to save");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stops at the first child whose UpdateData returns false and reports false. A child that
        /// needs no update is logged and skipped, which does not count as a failure. With
        /// checkNeedsUpdate false, every child is updated.
        /// </summary>
        async Task<bool> UpdateDataInternal(bool checkNeedsUpdate) {
            bool output = true;
            foreach (UpdateManager manager in managers) {
                CallManagerUpdateStart(manager.GetType());
                ConnectToManager(manager);
                if (!checkNeedsUpdate || await manager.NeedUpdate()) {
                    await Error.Log.ErrorLog.Instance.AddRecord(ErrorTypes.Info, $"UpdateBatchManager ({manager.GetType()}) - Update started");
                    var result = await manager.UpdateData();
                    await Error.Log.ErrorLog.Instance.AddRecord(ErrorTypes.Info, $"UpdateBatchManager ({manager.GetType()}) - Update ended with result - {result}");
                    if (result == false) {
                        output = false;
                        DisconnectFromManager(manager);
                        break;
                    }
                }
                else {
                    await Error.Log.ErrorLog.Instance.AddRecord(ErrorTypes.Info, $"UpdateBatchManager ({manager.GetType()}) - Update is NOT needed");
                }
                DisconnectFromManager(manager);
            }
            return output;
        }

        #region Synchronization with rest of the application
        /// <summary>
        /// Returns the backup stored for the child's runtime type, or null when none was stored.
        /// </summary>
        protected object GetSavedData(UpdateManager manager) {
            object output = null;
            if(dataCache.TryGetValue(manager.GetType(), out output)) {
                return output;
            }
            return null;
        }

        protected void AddItemToSavedData(UpdateManager manager, object data) {
            // Keyed by runtime type, so each child type can appear only once per backup. A second
            // child of the same type makes Dictionary.Add throw ArgumentException.
            dataCache.Add(manager.GetType(), data);
        }
        #endregion

        #region Events
        /// <summary>
        /// Hooks for subclasses. OnUpdateWillStart runs synchronously before the backup;
        /// OnUpdateCompleted is awaited with the outcome on every path that started an update.
        /// </summary>
        protected virtual void OnUpdateWillStart() {}
        protected virtual Task OnUpdateCompleted(bool success) => Task.FromResult<object>(null);

        #endregion
    }
}
