/*
 * Asks the server for the app state (the ShowPage, IsUpdate and IsContinue flags plus a message),
 * caches the answer in device settings, and decides from it whether web-service access is allowed.
 * CheckState calls the server and, on success, stores the state through CheckStateToSettings.
 * CanAccessWebService falls back to CheckStateFromSettings when the live call yields null. A
 * cached copy counts only when its marker was written under the current app version.
 */
using System;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models;
using Skeleton.Mobile.TeldaNex.Backend.Models;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class CheckStateManager : AbsManager
    {
        private const string ShowPageKey = "TeldaNex.CheckState.ShowPage";
        private const string IsUpdateKey = "TeldaNex.CheckState.IsUpdateKey";
        private const string IsContinueKey = "TeldaNex.CheckState.IsContinueKey";
        private const string MessageKey = "TeldaNex.CheckState.MessageKey";
        /// <summary>
        /// The app version is appended wherever this key is used, so each version has its own
        /// marker. After an upgrade the marker reads false and older cached state is ignored until
        /// the next successful check.
        /// </summary>
        private const string StateKey = "TeldaNex.CheckState.StateVersion";
        private const string DateSavedKey = "TeldaNex.CheckState.DateSavedKey";

        public async Task<AppState> CheckState()
        {
            CheckStateWebRepository webRepository = new CheckStateWebRepository();
            try
            {
                CheckStateResult result = await webRepository.CheckState(SettingsManager.Instance.LoadLanguage());
                // A null Code marks a successful answer; missing flags default to false and a
                // missing message to an empty string.
                if (result.Code == null)
                {
                    AppState state = new AppState()
                    {
                        ShowPage = result.ShowPage ?? false,
                        IsUpdate = result.IsUpdate ?? false,
                        IsContinue = result.IsContinue ?? false,
                        Message = result.Message ?? "",
                        DateSaved = DateTime.Now
                    };
                    CheckStateToSettings(state);
                    return state;
                }
                // Thrown inside the try, so it reaches the catch below like any other failure and
                // the method returns null.
                throw new ServiceUnavailableException($"{result.Code} - {result.Message}");
            }
            catch (Exception ex)
            {
                await HandleException(ex, false);
                return null;
            }
        }

        public async Task<bool> CanAccessWebService()
        {
            AppState state = await CheckState();
            if (state == null)
                state = CheckStateFromSettings();

            // Access is denied only when the page is to be shown and continuing is not allowed:
            // ShowPage true with IsContinue false gives false. No state at all (no live answer and
            // no cached one for this version) gives true.
            if(state != null && state.ShowPage && !state.IsContinue)
            {
                return false;
            }
            return true;
        }

        private void CheckStateToSettings(AppState state)
        {
            if (state != null)
            {
                Framework.Device.Device.Instance.Settings.SetVariable(true, StateKey + Framework.Device.Device.Instance.CurrentAppManager.Version);
                Framework.Device.Device.Instance.Settings.SetVariable(state.ShowPage, ShowPageKey);
                Framework.Device.Device.Instance.Settings.SetVariable(state.IsUpdate, IsUpdateKey);
                Framework.Device.Device.Instance.Settings.SetVariable(state.IsContinue, IsContinueKey);
                Framework.Device.Device.Instance.Settings.SetVariable(state.Message, MessageKey);
                Framework.Device.Device.Instance.Settings.SetVariable(state.DateSaved, DateSavedKey);
            }
        }

        public AppState CheckStateFromSettings()
        {
            if (Framework.Device.Device.Instance.Settings.GetVariable(StateKey + Framework.Device.Device.Instance.CurrentAppManager.Version, false))
            {
                return new AppState
                {
                    ShowPage = Framework.Device.Device.Instance.Settings.GetVariable(ShowPageKey, false),
                    IsUpdate = Framework.Device.Device.Instance.Settings.GetVariable(IsUpdateKey, false),
                    IsContinue = Framework.Device.Device.Instance.Settings.GetVariable(IsContinueKey, false),
                    Message = Framework.Device.Device.Instance.Settings.GetVariable(MessageKey, ""),
                    DateSaved = Framework.Device.Device.Instance.Settings.GetVariable(DateSavedKey, DateTime.MinValue)
                };
            }
            return null;
        }
    }
}
