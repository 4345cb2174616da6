/*
 * Runs an escape-game session as a MAUI bindable object: it builds location and item entities from
 * a scenario, tracks which one is active, and exposes movement flags, item selection, audio
 * settings and messages for UI binding. UI input arrives through the public On* methods, which do
 * nothing while IsBusy is set and otherwise forward to the active entity. Entities call back
 * through the internal methods to change items, locations and timers, and to report game start and
 * end. After each such change invalidateActiveEntity chooses the active entity, a picked-up item
 * ahead of the current location, and recomputes the movement flags. Progress is saved and loaded
 * as XML under the app data directory, optionally passed through GameCrypto with a key, and Reset
 * or UpdateCurrentLocation has to run once before input or the active-image properties are used,
 * because activeEntity starts out null.
 */
using EscapeGameFrameWork2.Entity;
using EscapeGameFrameWork2.Event;
using EscapeGameFrameWork2.Hint;
using EscapeGameFrameWork2.Resource;
using EscapeGameFrameWork2.Scenario;
using EscapeGameFrameWork2.Scenario.Entity;
using EscapeGameFrameWork2.Storage;
using EscapeGameFrameWork2.Util;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace EscapeGameFrameWork2
{
    /// <summary>
    /// Derives from BindableObject so each BindableProperty-backed value below notifies bound views
    /// when set; the private setters keep the movement and pickup flags under this class's control.
    /// </summary>
    public class GameManager : BindableObject
    {
        public event GameActiveEntityUpdateEventHandler ActiveEntityUpdated;
        public event GameLocationStatusChangeEventHandler LocationStatusUpdated;
        public event GameItemAcquireEventHandler ItemAcquired;
        public event GameItemSelectEventHandler ItemSelected;
        public event GameItemPickupEventHandler ItemPickuped;
        public event GameItemConsumeEventHandler ItemConsumed;
        public event GameItemStatusChangeEventHandler ItemStatusUpdated;
        public event GameTimerStartBeforeStartEventHandler TimerStartBefore;
        public event GameTimerCompletedEventHandler TimerCompleted;
        public event GameDataSaveCompletedEventHandler DataSaveCompleted;
        public event GameDataSaveFailedEventHandler DataSaveFailed;
        public event GameDataLoadCompletedEventHandler DataLoadCompleted;
        public event GameDataLoadFailedEventHandler DataLoadFailed;
        public event GameMessageUpdatedEventHandler MessageUpdated;
        public event GameStartEventHandler Started;
        public event GameEndEventHandler Ended;
        /// <summary>
        /// The movement flags are written only in invalidateActiveEntity, and the On*MoveRequired
        /// methods read them as guards, so a view bound to them and the input handling stay in
        /// step.
        /// </summary>
        private static readonly BindableProperty IsUpMovableProperty = BindableProperty.Create(nameof(IsUpMovable), typeof(bool), typeof(GameManager), false, BindingMode.OneWay);
        public bool IsUpMovable { get => ((bool)GetValue(IsUpMovableProperty)); private set => SetValue(IsUpMovableProperty, value); }
        /// <summary>
        /// Downward movement is split into three flags by the entity's DownDisplayAlignment, so a
        /// view can place the down control at the start, center or end; at most one of the three is
        /// true at a time.
        /// </summary>
        private static readonly BindableProperty IsDownMovableStartProperty = BindableProperty.Create(nameof(IsDownMovableStart), typeof(bool), typeof(GameManager), false, BindingMode.OneWay);
        public bool IsDownMovableStart { get => ((bool)GetValue(IsDownMovableStartProperty)); private set => SetValue(IsDownMovableStartProperty, value); }
        private static readonly BindableProperty IsDownMovableCenterProperty = BindableProperty.Create(nameof(IsDownMovableCenter), typeof(bool), typeof(GameManager), false, BindingMode.OneWay);
        public bool IsDownMovableCenter { get => ((bool)GetValue(IsDownMovableCenterProperty)); private set => SetValue(IsDownMovableCenterProperty, value); }
        private static readonly BindableProperty IsDownMovableEndProperty = BindableProperty.Create(nameof(IsDownMovableEnd), typeof(bool), typeof(GameManager), false, BindingMode.OneWay);
        public bool IsDownMovableEnd { get => ((bool)GetValue(IsDownMovableEndProperty)); private set => SetValue(IsDownMovableEndProperty, value); }
        private static readonly BindableProperty IsLeftMovableProperty = BindableProperty.Create(nameof(IsLeftMovable), typeof(bool), typeof(GameManager), false, BindingMode.OneWay);
        public bool IsLeftMovable { get => ((bool)GetValue(IsLeftMovableProperty)); private set => SetValue(IsLeftMovableProperty, value); }
        private static readonly BindableProperty IsRightMovableProperty = BindableProperty.Create(nameof(IsRightMovable), typeof(bool), typeof(GameManager), false, BindingMode.OneWay);
        public bool IsRightMovable { get => ((bool)GetValue(IsRightMovableProperty)); private set => SetValue(IsRightMovableProperty, value); }
        private static readonly BindableProperty CurrentSelectedItemNameProperty = BindableProperty.Create(nameof(CurrentSelectedItemName), typeof(string), typeof(GameManager), null, BindingMode.OneWay);
        public string CurrentSelectedItemName
        {
            get => ((string)GetValue(CurrentSelectedItemNameProperty));
            // Names that are not keys in ItemList are ignored without changing anything; null
            // clears the selection and shows NoItemSelectedDisplayName, which defaults to "---".
            set
            {
                if (value != null && !ItemList.ContainsKey(value)) { return; }
                SetValue(CurrentSelectedItemNameProperty, value);
                CurrentSelectedItemDisplayName = value != null ? ItemList[value].DisplayName : NoItemSelectedDisplayName;
            }
        }
        private static readonly BindableProperty CurrentSelectedItemDisplayNameProperty = BindableProperty.Create(nameof(CurrentSelectedItemDisplayName), typeof(string), typeof(GameManager), null, BindingMode.OneWay);
        public string CurrentSelectedItemDisplayName { get => (string)GetValue(CurrentSelectedItemDisplayNameProperty); private set => SetValue(CurrentSelectedItemDisplayNameProperty, value); }
        private static readonly BindableProperty NoItemSelectedDisplayNameProperty = BindableProperty.Create(nameof(NoItemSelectedDisplayName), typeof(string), typeof(GameManager), "---", BindingMode.OneWay);
        public string NoItemSelectedDisplayName { get => ((string)GetValue(NoItemSelectedDisplayNameProperty)); set => SetValue(NoItemSelectedDisplayNameProperty, value); }
        private static readonly BindableProperty IsItemPickupedProperty = BindableProperty.Create(nameof(IsItemPickuped), typeof(bool), typeof(GameManager), false, BindingMode.OneWay);
        public bool IsItemPickuped { get => ((bool)GetValue(IsItemPickupedProperty)); private set => SetValue(IsItemPickupedProperty, value); }
        private static readonly BindableProperty IsBgmMutedProperty = BindableProperty.Create(nameof(IsBgmMuted), typeof(bool), typeof(GameManager), false, BindingMode.TwoWay);
        /// <summary>
        /// Setting the flag also pushes it to the audio player, which must already be assigned by
        /// the constructor.
        /// </summary>
        public bool IsBgmMuted { 
            get => ((bool)GetValue(IsBgmMutedProperty));
            set 
            {
                SetValue(IsBgmMutedProperty, value);
                audioPlayer.IsBgmMuted = value;
            }
        }
        private static readonly BindableProperty BgmVolumeProperty = BindableProperty.Create(nameof(BgmVolume), typeof(double), typeof(GameManager), defaultValue: 0D, BindingMode.TwoWay);
        public double BgmVolume { 
            // The getter reads the audio player rather than the bindable property, so the value
            // returned is whatever the player currently holds, while the setter writes both.
            get => audioPlayer.BgmVolume;
            set
            {
                SetValue(BgmVolumeProperty, value);
                if (audioPlayer != null)
                {
                    audioPlayer.BgmVolume = value;
                }
            }
        }
        private static readonly BindableProperty IsSeMutedProperty = BindableProperty.Create(nameof(IsSeMuted), typeof(bool), typeof(GameManager), false, BindingMode.TwoWay);
        public bool IsSeMuted { 
            get => ((bool)GetValue(IsSeMutedProperty));
            set
            {
                SetValue(IsSeMutedProperty, value);
                audioPlayer.IsSeMuted = value;
            }
        }
        private static readonly BindableProperty SeVolumeProperty = BindableProperty.Create(nameof(SeVolume), typeof(double), typeof(GameManager), defaultValue: 0D, BindingMode.TwoWay);
        /// <summary>
        /// Works like BgmVolume: reads from the audio player, writes to both the bindable property
        /// and the player when one is present.
        /// </summary>
        public double SeVolume { 
            get => audioPlayer.SeVolume;
            set
            {
                SetValue(SeVolumeProperty, value);
                if (audioPlayer != null)
                {
                    audioPlayer.SeVolume = value;
                }
            }
        }
        /// <summary>
        /// Volume bounds for sliders: MaxVolume defaults to 1, MinVolume to 0 and DefaultVolume to
        /// 0.5; their setters are private.
        /// </summary>
        private static readonly BindableProperty MaxVolumeProperty = BindableProperty.Create(nameof(MaxVolume), typeof(double), typeof(GameManager), defaultValue: 1D, BindingMode.OneWay);
        public double MaxVolume {
            get => (double)GetValue(MaxVolumeProperty);
            private set
            {
                SetValue(MaxVolumeProperty, value);
            }
        }
        private static readonly BindableProperty MinVolumeProperty = BindableProperty.Create(nameof(MinVolume), typeof(double), typeof(GameManager), defaultValue: 0D, BindingMode.OneWay);
        public double MinVolume {
            get => (double)GetValue(MinVolumeProperty);
            private set
            {
                SetValue(MinVolumeProperty, value);
            }
        }
        private static readonly BindableProperty DefaultVolumeProperty = BindableProperty.Create(nameof(DefaultVolume), typeof(double), typeof(GameManager), defaultValue: 0.5D, BindingMode.OneWay);
        public double DefaultVolume {
            get => (double)GetValue(DefaultVolumeProperty);
            private set
            {
                SetValue(DefaultVolumeProperty, value);
            }
        }
        private static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(GameManager), null, BindingMode.OneWay);
        public string Message { 
            get => ((string)GetValue(MessageProperty));
            // MessageUpdated is raised on every assignment, including null (as Reset does) and a
            // repeat of the current text.
            set 
            {
                SetValue(MessageProperty, value);
                MessageUpdated?.Invoke(this, new GameMessageUpdateEventArgs(value));
            }
        }
        private static readonly BindableProperty HintMessageProperty = BindableProperty.Create(nameof(HintMessage), typeof(string), typeof(GameManager), null, BindingMode.OneWay);
        /// <summary>
        /// Read live from the hint manager on each access, and null while HintMgr is null.
        /// </summary>
        public string HintMessage { get => HintMgr?.GetCurrentMessage(); }
        /// <summary>
        /// Length of the longest item DisplayName, for sizing a label; with no items at all the Max
        /// call throws InvalidOperationException.
        /// </summary>
        public int ItemDisplayNameMaxLength { get => ItemList.Values.Select(x => x.DisplayName.Length).Max(); }
        /// <summary>
        /// Set during save, load and limited timers; every public input handler returns early while
        /// it is true.
        /// </summary>
        public bool IsBusy { get; private set; } = false;
        /// <summary>
        /// Resolves the active entity's current base image name through the resource table; the
        /// name must be a key there, otherwise the lookup throws KeyNotFoundException.
        /// </summary>
        public GameResourceParam ActiveBaseStatusImageInfo { get => imageResourceList[activeEntity.CurrentBaseStatusImageResourceName]; }
        public GameResourceParam[] ActiveLayerStatusImageInfoArray
        {
            get
            {
                List<GameResourceParam> layerList = new List<GameResourceParam>();
                foreach (String layerResourceId in activeEntity.CurrentLayerStatusImageResourceNameArray)
                {
                    // Null or empty layer names are skipped, so an entity can leave layer slots
                    // empty without breaking the lookup.
                    if (!string.IsNullOrEmpty(layerResourceId)) { layerList.Add(imageResourceList[layerResourceId]); }
                }

                return layerList.ToArray();
            }
        }
        public GameResourceParam ItemNotAcquireImageInfo { get; set; }
        public string LanguageCode { get; private set; }
        /// <summary>
        /// Sorted by AcquiredIndex descending, so the most recently acquired item comes first and
        /// items still holding a negative (unassigned) index come last.
        /// </summary>
        public string[] ItemNameArrayOrderByAcquiredIndex { get => ItemList.Values.OrderByDescending(i => i.AcquiredIndex).Select(i => i.Name).ToArray(); }
        public string ScenarioVersion { get; private set; }
        public string HintName { get => HintMgr?.GetCurrentName(); }
        public string DefaultDownDisplayAlignment { get; set; } = "Center";
        /// <summary>
        /// Keyed by location name; currentLocationName must always be one of these keys because
        /// invalidateActiveEntity indexes it directly.
        /// </summary>
        internal Dictionary<string, GameLocation> LocationList;
        internal Dictionary<string, GameItem> ItemList;
        internal GameHintManager HintMgr;
        /// <summary>
        /// Current location; replaced by Reset (the start location), by loading and by
        /// UpdateCurrentLocation.
        /// </summary>
        private string currentLocationName;
        private Dictionary<string, GameResourceParam> imageResourceList;
        /// <summary>
        /// Null until the first invalidateActiveEntity call; afterwards either the picked-up item
        /// or the current location.
        /// </summary>
        private GameEntityBase activeEntity;
        /// <summary>
        /// Name of the item being examined up close, or null while a location is shown.
        /// </summary>
        private string currentPickupItemName;
        /// <summary>
        /// Non-null while a timer is pending, and StartTimer uses it to refuse a second timer.
        /// </summary>
        private string timerName;
        private IDispatcherTimer timer;
        private IGameAudioPlayer audioPlayer;

        /// <summary>
        /// Builds one GameLocation and one GameItem per scenario entry and passes this manager to
        /// each; duplicate names make Dictionary.Add throw ArgumentException. No active entity is
        /// set here, so Reset or UpdateCurrentLocation must follow before input arrives.
        /// </summary>
        public GameManager(string languageCode, GameScenario scenario, Dictionary<string, GameResourceParam> imageResourceList, IGameAudioPlayer iAudio, List<GameHintParam> hintParamList)
        {
            this.LanguageCode = languageCode;

            this.ScenarioVersion = scenario.Version;

            this.LocationList = new Dictionary<string, GameLocation>();
            foreach (GameLocationParam param in scenario.LocationList)
            {
                GameLocation location = new GameLocation(param, this);
                // Locations are keyed by the built object's Name, while items below are keyed by
                // the parameter's Name.
                this.LocationList.Add(location.Name, location);
            }

            this.ItemList = new Dictionary<string, GameItem>();
            foreach (GameItemParam param in scenario.ItemList)
            {
                GameItem item = new GameItem(param, this);
                this.ItemList.Add(param.Name, item);
            }

            this.HintMgr = new GameHintManager(hintParamList);

            this.imageResourceList = imageResourceList;

            audioPlayer = iAudio;
        }

        public void OnActiveImagePointAndClick(object sender, EventArgs e)
        {
            if (IsBusy) { return; }

            // Only GamePointAndClickEventArgs reach the entity; other event args skip the click
            // but still refresh the active entity.
            GamePointAndClickEventArgs args = e as GamePointAndClickEventArgs;
            if (args != null)
            {
                activeEntity.OnImagePointAndClick(sender, args);
            }

            // The click may have changed the location or picked-up item, so the active entity and
            // flags are recomputed afterwards.
            invalidateActiveEntity();
        }

        public void OnResetRequired()
        {
            if (IsBusy) { return; }

            Reset();
        }

        /// <summary>
        /// Returns every item, location and the hint manager to its initial state, then makes the
        /// start location current.
        /// </summary>
        internal void Reset()
        {
            foreach (GameItem item in ItemList.Values)
            {
                item.Reset();
            }

            foreach (GameLocation location in LocationList.Values)
            {
                location.Reset();

                // If several locations are marked as start the last one enumerated wins; if none
                // is, currentLocationName keeps its previous value.
                if (location.IsStart)
                {
                    currentLocationName = location.Name;
                }
            }

            HintMgr.Reset();

            // The pickup is cleared after currentLocationName is set, because PickupItem calls
            // invalidateActiveEntity, which then falls back to that location; it also ends any
            // pickup still on the active item.
            PickupItem(null);
            SelectItem(null);

            Message = null;
            invalidateActiveEntity();
        }

        public void PlayBgm()
        {
            audioPlayer.PlayBgm();
        }

        public void StopBgm()
        {
            audioPlayer.StopBgm();
        }

        public void PlaySe(String resourceName)
        {
            audioPlayer.PlaySe(resourceName);
        }

        public void OnUpMoveRequired()
        {
            if (IsBusy) { return; }
            if (!IsUpMovable) { return; }

            activeEntity.OnUpMoveRequired();
        }

        public void OnDownMoveRequired()
        {
            if (IsBusy) { return; }
            // Down movement is allowed when any of the three alignment flags is set.
            if (!IsDownMovableStart && !IsDownMovableCenter && !IsDownMovableEnd) { return; }

            activeEntity.OnDownMoveRequired();
        }

        public void OnLeftMoveRequired()
        {
            if (IsBusy) { return; }
            if (!IsLeftMovable) { return; }

            activeEntity.OnLeftMoveRequired();
        }

        public void OnRightMoveRequired()
        {
            if (IsBusy) { return; }
            if (!IsRightMovable) { return; }

            activeEntity.OnRightMoveRequired();
        }

        /// <summary>
        /// Called by entities after their state changes; the event fires first, then the flags are
        /// recomputed so the UI reflects the new status.
        /// </summary>
        internal void OnLocationStatusUpdated(String name)
        {
            LocationStatusUpdated?.Invoke(this, new GameLocationStatusChangeEventArgs(name));
            invalidateActiveEntity();
        }

        internal void OnItemStatusUpdated(String name)
        {
            ItemStatusUpdated?.Invoke(this, new GameItemStatusChangeEventArgs(name));
            invalidateActiveEntity();
        }

        public bool CheckPlayingDataFile(String filePath)
        {
            if (String.IsNullOrEmpty(filePath)) { throw new ArgumentException("FilePath is null!"); }

            // The path is taken relative to the app data directory; since Path.Combine returns the
            // second argument when it is rooted, an absolute path is checked as given.
            return File.Exists(Path.Combine(FileSystem.Current.AppDataDirectory, filePath));
        }

        /// <summary>
        /// Snapshots the current location, every location and item, and the hint state into
        /// GameWorldData, serializes it as XML and writes it as plain text when key is null or
        /// encrypted with GameCrypto otherwise. Errors are swallowed and reported through
        /// DataSaveFailed only when isNotify is true.
        /// </summary>
        public void SavePlayingData(String filePath, String key, bool isNotify = true)
        {
            if (String.IsNullOrEmpty(filePath)) { throw new ArgumentException("FilePath is null!"); }

            // Blocks user input for the duration; the finally block clears it on both success and
            // failure.
            IsBusy = true;

            try
            {
                GameWorldData data = new GameWorldData();
                data.CurrentLocationName = this.currentLocationName;

                data.LocationDataList = new List<GameLocationData>();
                foreach (GameLocation location in LocationList.Values)
                {
                    data.LocationDataList.Add(location.GetStorageData());
                }

                data.ItemDataList = new List<GameItemData>();
                foreach (GameItem item in ItemList.Values)
                {
                    data.ItemDataList.Add(item.GetStorageData());
                }

                data.HintDataList = HintMgr.GetStorageData();

                XmlSerializer serializer = new XmlSerializer(typeof(GameWorldData));

                // The StreamWriter is opened with append set to false, so an existing save file is
                // overwritten instead of extended.
                using (var sw = new StringWriter())
                using (var w = new StreamWriter(Path.Combine(FileSystem.Current.AppDataDirectory, filePath), false))
                {
                    serializer.Serialize(sw, data);
                    // A file written with a key can only be read back by LoadPlayingData with the
                    // same key; a file written with null is read back with null.
                    if (key == null)
                    {
                        w.Write(sw.ToString());
                    }
                    else
                    {
                        w.Write(GameCrypto.Encrypt(sw.ToString(), key));
                    }
                }
            }
            catch (Exception)
            {
                // The catch runs before the finally, so DataSaveFailed handlers still see IsBusy
                // as true.
                if (isNotify)
                {
                    DataSaveFailed?.Invoke(this, new GameDataEventArgs(GameDataEventArgs.OpeResult.FAILED));
                }
                return;
            }
            finally
            {
                IsBusy = false;
            }

            // Raised after the finally block, so handlers see IsBusy already false.
            if (isNotify)
            {
                DataSaveCompleted?.Invoke(this, new GameDataEventArgs(GameDataEventArgs.OpeResult.SUCCESS));
            }
        }

        /// <summary>
        /// Reads the file, decrypting with GameCrypto when key is non-null, deserializes
        /// GameWorldData, checks every name it contains against the scenario, then applies
        /// location, item and hint state and moves to the saved location. Locations and items
        /// absent from the file keep their in-memory state, since Reset is not called first.
        /// </summary>
        public void LoadPlayingData(String filePath, String key)
        {
            if (String.IsNullOrEmpty(filePath)) { throw new ArgumentException("FilePath is null!"); }

            IsBusy = true;

            try
            {
                var path = Path.Combine(FileSystem.Current.AppDataDirectory, filePath);
                // A missing file fires DataLoadFailed with NotExist instead of FAILED; the return
                // still passes through the finally, so IsBusy is cleared and DataLoadCompleted is
                // not raised.
                if (!File.Exists(path))
                {
                    DataLoadFailed?.Invoke(this, new GameDataEventArgs(GameDataEventArgs.OpeResult.NotExist));
                    return;
                }

                String loadData;
                // The key must match the one used when saving; a wrong key or a plain file read
                // with a key ends in the catch as FAILED.
                if (key == null)
                {
                    loadData = File.ReadAllText(path);
                }
                else
                {
                    loadData = GameCrypto.Decrypt(File.ReadAllText(path), key);
                }

                XmlSerializer serializer = new XmlSerializer(typeof(GameWorldData));

                using (StringReader sr = new StringReader(loadData))
                {
                    GameWorldData data = serializer.Deserialize(sr) as GameWorldData;
                    if (data != null)
                    {
                        // 現在のシナリオにない場所やアイテムを含むデータは、何も反映せずに失敗とする
                        if (data.LocationDataList.Any(d => !this.LocationList.ContainsKey(d.Name))
                            || data.ItemDataList.Any(d => !this.ItemList.ContainsKey(d.Name))
                            || !this.LocationList.ContainsKey(data.CurrentLocationName))
                        {
                            throw new Exception("Unknown location or item in GameWorldData!");
                        }

                        // Each entry is applied by name, so the order of entries in the file does
                        // not matter.
                        for (int i = 0; i < data.LocationDataList.Count; i++)
                        {
                            this.LocationList[data.LocationDataList[i].Name].SetStorageData(data.LocationDataList[i]);
                        }

                        for (int i = 0; i < data.ItemDataList.Count; i++)
                        {
                            this.ItemList[data.ItemDataList[i].Name].SetStorageData(data.ItemDataList[i]);
                        }

                        HintMgr.SetStorageData(data.HintDataList);

                        // Any pickup and selection from before the load are cleared so the active
                        // entity is recomputed from loaded state rather than from a stale item.
                        PickupItem(null);
                        SelectItem(null);

                        // Sets the saved location and refreshes the active entity and movement
                        // flags, which raises ActiveEntityUpdated.
                        UpdateCurrentLocation(data.CurrentLocationName);
                    }
                    else
                    {
                        throw new Exception("Failed to Deserialize(GameWorldData)!");
                    }
                }
            }
            catch (Exception)
            {
                // Every exception, including the validation and deserialization ones thrown above,
                // is reported as FAILED and not rethrown.
                DataLoadFailed?.Invoke(this, new GameDataEventArgs(GameDataEventArgs.OpeResult.FAILED));
                return;
            }
            finally
            {
                IsBusy = false;
            }

            DataLoadCompleted?.Invoke(this, new GameDataEventArgs(GameDataEventArgs.OpeResult.SUCCESS));
        }

        /// <summary>
        /// Chooses the entity the UI should show: the picked-up item if there is one, otherwise the
        /// current location, then copies its movement abilities into the bindable flags and raises
        /// ActiveEntityUpdated.
        /// </summary>
        private void invalidateActiveEntity()
        {
            if (currentPickupItemName != null)
            {
                activeEntity = ItemList[currentPickupItemName];
            }
            else
            {
                activeEntity = LocationList[currentLocationName];
            }

            IsUpMovable = activeEntity.IsUpMovable;
            // Alignment example: DownDisplayAlignment "Start" sets only IsDownMovableStart; null,
            // empty or "Center" sets only IsDownMovableCenter; any other string sets none of the
            // three, so OnDownMoveRequired then ignores the request even when IsDownMovable is
            // true.
            IsDownMovableStart = activeEntity.IsDownMovable && string.Equals(activeEntity.DownDisplayAlignment, "Start");
            IsDownMovableCenter = activeEntity.IsDownMovable && (string.IsNullOrEmpty(activeEntity.DownDisplayAlignment) || string.Equals(activeEntity.DownDisplayAlignment, "Center"));
            IsDownMovableEnd = activeEntity.IsDownMovable && string.Equals(activeEntity.DownDisplayAlignment, "End");
            IsLeftMovable = activeEntity.IsLeftMovable;
            IsRightMovable = activeEntity.IsRightMovable;

            // The second argument is true when a location, not a picked-up item, is shown.
            ActiveEntityUpdated?.Invoke(this, new GameActiveEntityUpdateEventArgs(activeEntity.Name, !IsItemPickuped));
        }

        /// <summary>
        /// The name is not checked: it must be a key in LocationList, otherwise
        /// invalidateActiveEntity throws KeyNotFoundException after currentLocationName has already
        /// been changed.
        /// </summary>
        public void UpdateCurrentLocation(String name)
        {
            this.currentLocationName = name;
            invalidateActiveEntity();
        }

        /// <summary>
        /// Marks an item acquired or not and raises ItemAcquired; the acquisition order index is
        /// assigned only the first time an item is acquired.
        /// </summary>
        internal void SetItemAcquired(String itemName, bool isAcquired)
        {
            ItemList[itemName].IsAcquired = isAcquired;
            // A negative index marks an item never acquired; the new index is one above the
            // current maximum, e.g. indices -1, 0 and 2 give 3, and when every item is still -1
            // the first one acquired gets 0. Re-acquiring keeps the earlier index.
            if (isAcquired && ItemList[itemName].AcquiredIndex < 0)
            {
                ItemList[itemName].AcquiredIndex = ItemList.Values.Max(item => item.AcquiredIndex) + 1;
            }

            // Losing the selected item clears the selection so the UI does not keep showing an
            // item that is no longer held.
            if (!isAcquired && string.Equals(itemName, CurrentSelectedItemName))
            {
                CurrentSelectedItemName = null;
            }

            ItemAcquired?.Invoke(this, new GameItemAcquireEventArgs(itemName, isAcquired));
        }

        public void OnItemSelectRequired(String itemName)
        {
            if (IsBusy) { return; }
            SelectItem(itemName);
        }

        /// <summary>
        /// Unknown names are ignored without raising ItemSelected; null clears the selection and
        /// still raises the event with null.
        /// </summary>
        internal void SelectItem(String itemName)
        {
            if (itemName != null && !ItemList.ContainsKey(itemName)) { return; }

            CurrentSelectedItemName = itemName;

            ItemSelected?.Invoke(this, new GameItemSelectEventArgs(CurrentSelectedItemName));
        }

        public void OnItemPickupRequired(String itemName)
        {
            if (IsBusy) { return; }
            PickupItem(itemName);
        }

        /// <summary>
        /// Switches the close-up view to the named item, or back to the location when itemName is
        /// null, then recomputes the active entity and raises ItemPickuped.
        /// </summary>
        internal void PickupItem(String itemName)
        {
            if (itemName != null && !ItemList.ContainsKey(itemName)) { return; }

            // At this point activeEntity is the item being examined, so OnItemPickupEndRequired is
            // sent to it when the pickup is cleared or moves to another item; picking up the same
            // item again does not end it.
            if (currentPickupItemName != null)
            {
                if (itemName == null || !string.Equals(itemName, currentPickupItemName))
                {
                    this.activeEntity.OnItemPickupEndRequired();
                }
            }

            // The new pickup state must be stored before invalidateActiveEntity, which reads it to
            // choose between item and location.
            currentPickupItemName = itemName;
            IsItemPickuped = currentPickupItemName != null;
            invalidateActiveEntity();

            ItemPickuped?.Invoke(this, new GameItemPickupEventArgs(currentPickupItemName));
        }

        /// <summary>
        /// The item must be a key in ItemList. The count is lowered by one with no lower bound.
        /// </summary>
        internal void ConsumeItem(String itemName)
        {
            ItemList[itemName].ConsumeCount--;

            // Example: a selected item with count 1 drops to 0 and is deselected; an unselected
            // item, or one still above 0, keeps the selection as it is.
            if (ItemList[itemName].ConsumeCount <= 0 && string.Equals(CurrentSelectedItemName, itemName))
            {
                this.SelectItem(null);
            }

            ItemConsumed?.Invoke(this, new GameItemConsumeEventArgs(itemName, ItemList[itemName].ConsumeCount));
        }

        /// <summary>
        /// Raises the count without reselecting the item, even if consuming it earlier cleared the
        /// selection.
        /// </summary>
        internal void UnconsumeItem(String itemName)
        {
            ItemList[itemName].ConsumeCount++;

            ItemConsumed?.Invoke(this, new GameItemConsumeEventArgs(itemName, ItemList[itemName].ConsumeCount));
        }

        /// <summary>
        /// Unlike IsItemAcquired, this does not guard its argument: an unknown name throws
        /// KeyNotFoundException and null throws ArgumentNullException.
        /// </summary>
        public int GetItemConsumeCount(String itemName)
        {
            return ItemList[itemName].ConsumeCount;
        }

        public bool IsItemAcquired(String itemName)
        {
            if (itemName == null || !ItemList.ContainsKey(itemName)) { return false; }
            return ItemList[itemName].IsAcquired;
        }

        [Obsolete("代わりに GetItemBaseStatusDefaultImageInfo() を使用します。")]
        public GameResourceParam GetItemBaseStatusImageInfo(String itemName)
        {
            // Null, unknown and unacquired items all return ItemNotAcquireImageInfo, which is null
            // until a caller assigns it.
            if (itemName == null || !ItemList.ContainsKey(itemName) || !ItemList[itemName].IsAcquired) { return this.ItemNotAcquireImageInfo; }

            return imageResourceList[ItemList[itemName].CurrentBaseStatusImageResourceName];
        }

        public GameResourceParam GetItemBaseStatusDefaultImageInfo(String itemName)
        {
            // Same fallback as above, but resolves the item's default base image name.
            if (itemName == null || !ItemList.ContainsKey(itemName) || !ItemList[itemName].IsAcquired) { return this.ItemNotAcquireImageInfo; }

            return imageResourceList[ItemList[itemName].CurrentBaseStatusDefaultImageResourceName];
        }

        [Obsolete("代わりに GetItemLayerStatusDefaultImageInfoArray() を使用します。")]
        public GameResourceParam[] GetItemLayerStatusImageInfoArray(String itemName)
        {
            // Each layer name is looked up as is, so every entry must be a key in
            // imageResourceList.
            if (itemName == null || !ItemList.ContainsKey(itemName) || !ItemList[itemName].IsAcquired) { return new GameResourceParam[] { }; }

            List<GameResourceParam> imageInfo = new List<GameResourceParam>();
            foreach (String resourceName in ItemList[itemName].CurrentLayerStatusImageResourceNameArray)
            {
                imageInfo.Add(imageResourceList[resourceName]);
            }

            return imageInfo.ToArray();
        }

        public GameResourceParam[] GetItemLayerStatusDefaultImageInfoArray(String itemName)
        {
            // Null, unknown or unacquired items give an empty array; null or empty layer names are
            // skipped before the lookup.
            if (itemName == null || !ItemList.ContainsKey(itemName) || !ItemList[itemName].IsAcquired) { return new GameResourceParam[] { }; }

            List<GameResourceParam> imageInfo = new List<GameResourceParam>();
            foreach (String resourceName in ItemList[itemName].CurrentLayerStatusDefaultImageResourceNameArray)
            {
                if (!string.IsNullOrEmpty(resourceName))
                {
                    imageInfo.Add(imageResourceList[resourceName]);
                }
            }

            return imageInfo.ToArray();
        }

        /// <summary>
        /// Starts a one-shot dispatcher timer that notifies the active entity and TimerCompleted
        /// after timerMs milliseconds; with isLimitOperation true all input is blocked until it
        /// fires.
        /// </summary>
        internal void StartTimer(string timerName, double timerMs, bool isLimitOperation)
        {
            // Only one timer can run at a time; a request made while another is pending is dropped
            // without any notification.
            if (this.timerName != null) { return; }

            if (isLimitOperation)
            {
                IsBusy = true;
            }

            this.timerName = timerName;
            GameTimerEventArgs args = new GameTimerEventArgs(timerName);
            // TimerStartBefore is raised before the timer is created, and the same args object is
            // later passed to the completion callbacks.
            TimerStartBefore?.Invoke(this, args);

            timer = this.Dispatcher.CreateTimer();
            timer.Interval = TimeSpan.FromMilliseconds(timerMs);
            // The tick handler runs on the dispatcher's thread, so the entity and UI-bound
            // properties are updated there.
            timer.Tick += (s, e) =>
            {
                // Stopping on the first tick makes the timer fire once; timerName and IsBusy are
                // cleared before the callbacks so a handler can start another timer. IsBusy is
                // cleared even when this timer did not set it.
                timer.Stop();
                this.timerName = null;
                IsBusy = false;

                // The active entity at the time of firing is notified, which can differ from the
                // one active when the timer started.
                this.activeEntity.OnTimerCompleted(this, args);
                TimerCompleted?.Invoke(this, args);
            };
            timer.Start();
        }

        /// <summary>
        /// Called by entities to report a (re)start at the given location; this only raises Started
        /// and does not change currentLocationName.
        /// </summary>
        internal void NotifyGameStarted(string newStartLocationName)
        {
            Started?.Invoke(this, new GameStartEventArgs(newStartLocationName));
        }

        internal void NotifyGameEnded()
        {
            Ended?.Invoke(this, new GameEndEventArgs());
        }
    }
}
