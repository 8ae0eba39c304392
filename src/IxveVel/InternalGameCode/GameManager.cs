/*
 * Runs one game session as a single shared manager: it holds the persisted save data, the
 * turn-phase state machine, battles, the economy figures shown in the UI, sound playback, the
 * camera, and mouse selection and dragging of character tokens. Only _savedData is written to and
 * read from XML; every field marked DoNotPersist is rebuilt at runtime or cleared by StopGame. A
 * level starts with LoadAndStartMap, which calls StopGame, loads the floor, then runs PreStartGame
 * and StartGame; StartGame loads the scene in a counted coroutine. AdvanceTurnPhase runs the
 * current phase's end actions, waits until every counted coroutine has called CoroutineEnd, then
 * moves to the next phase and runs its start actions. Phases that need no input advance on their
 * own, so ending the player's action phase carries play through to the battle screens and then to
 * the next turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.InternalGameCode.Utils;
using IxveVel.InternalGameCode.Visual;
using IxveVel.Public;
using UnityEngine;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Random = UnityEngine.Random;

namespace IxveVel.InternalGameCode
{
    public partial class GameManager : DataState, IDataState, IGameState
    {
        /// <summary>
        /// Upper limit on live one-shot sound objects; PlayOneShotSoundInternal returns null
        /// instead of creating a new one once this many are still playing.
        /// </summary>
        public const int MAX_POLYPHONY = 20;

        /// <summary>
        /// Singleton set only by CreateInstance and cleared only by DestroyInstance; Instance is
        /// null in between.
        /// </summary>
        private static GameManager _instance;
        /// <summary>
        /// The only state that Serialize writes and Deserialize reads; StopGame replaces it or
        /// resets it for a new level, so most getters here assume it is non-null.
        /// </summary>
        private GameStateSaveData _savedData;
        [DoNotPersist]
        public readonly AnimManager _animManager = new AnimManager();
        [DoNotPersist]
        public readonly CloudsManager CloudsManager = new CloudsManager();
        [DoNotPersist]
        private MusicManager _musicManager = new MusicManager();
        [DoNotPersist]
        public GameSerializer Serializer = new GameSerializer();
        /// <summary>
        /// Every one-shot sound created here, playing or finished; finished entries are pruned only
        /// when the next one-shot sound is requested.
        /// </summary>
        [DoNotPersist]
        public List<SoundObject> _soundObjects = new List<SoundObject>();

        // State management
        [DoNotPersist]
        private IGameLogic _gameLogic;

        [DoNotPersist]
        private OngoingBattleState _currentOngoingBattle;

        // Global economy
        [DoNotPersist]
        private ResourcesGeneratedThisTurn _resourcesGeneratedBySectors;
        /// <summary>
        /// Per-turn totals with food consumption by characters already applied; rebuilt by
        /// RefreshResourcesGeneratedThisTurn and set to null by StopGame, so the resource getters
        /// need InvalidateUIValues to run first.
        /// </summary>
        [DoNotPersist]
        private ResourcesGeneratedThisTurn _resourcesGeneratedThisTurn;
        /// <summary>
        /// Sum of resources that tasks in progress claim this turn; the display getters subtract it
        /// from the stored resources.
        /// </summary>
        [DoNotPersist]
        private ResourcesBag _reservedResourcesThisTurn;
        [DoNotPersist]
        private int _maxSteamGeneratedByEngines;

        /// <summary>
        /// Lazily built list of possible enemy attacks; null means stale, and the
        /// DefensiveBattlesCache getter rebuilds it on next access.
        /// </summary>
        [DoNotPersist]
        private List<IBattleState> _defensiveBattlesCache;
        /// <summary>
        /// Number of coroutines started through StartCoroutine that have not yet called
        /// CoroutineEnd; phase changes wait until it reaches zero.
        /// </summary>
        [DoNotPersist]
        private int _coroutinesCount;

        // Win/Lose conditions
        [DoNotPersist]
        public bool _hasAtLeastOneSecuredSector;

        /// <summary>
        /// FIFO queue of story dialogs; index 0 is the dialog currently returned by GetStoryDialog.
        /// </summary>
        [DoNotPersist]
        private List<DialogScreen> _storyDialogQueue = new List<DialogScreen>();

        /// <summary>
        /// Whether the main menu is requested; ShouldShowMainMenuUI also hides it during scene
        /// transitions.
        /// </summary>
        [DoNotPersist]
        private bool _showMainMenu;
        [DoNotPersist]
        private bool _gameStarted;
        [DoNotPersist]
        private bool _gameNeverStarted;

        [DoNotPersist]
        public readonly FXManager _fxManager;

        // Debug
        [DoNotPersist]
        private DebugStatistics _debugStatistics;

        /// <summary>
        /// Battles queued during the current turn (enemy attacks that trigger, plus the player's
        /// pending attacks) before PrepareBattles moves them into _battlesThisTurn.
        /// </summary>
        [DoNotPersist]
        private List<BattleStateInternal> _newBattlesThisTurn = new List<BattleStateInternal>();

        /// <summary>
        /// Battles being resolved one by one in ManageBattles; index 0 is always the next battle to
        /// show.
        /// </summary>
        [DoNotPersist]
        private List<BattleStateInternal> _battlesThisTurn = new List<BattleStateInternal>();

        /// <summary>
        /// Set from the floor's map name by PreStartGame; stays Level_Unknown until then.
        /// </summary>
        [DoNotPersist]
        private MapLevels _mapLevel = MapLevels.Level_Unknown;

        /// <summary>
        /// True while a saved game is being restored; it changes the new-game steps in scene
        /// loading and how StartLevelAfterTransitionScreen sets the camera, and is cleared there.
        /// </summary>
        [DoNotPersist]
        private bool _isLoading;

        /// <summary>
        /// Alpha applied to rooms that are not zoomed; StopGame puts it back to 1.0, which means no
        /// dimming.
        /// </summary>
        [DoNotPersist]
        private float _zoomedRoomAlphaMultiplier = 1.0f;

        /// <summary>
        /// Filled by tasks during RefreshReservedResources so the UI can say why resources are held
        /// back; cleared at the start of each refresh.
        /// </summary>
        [DoNotPersist]
        private List<ReservedResourceInfo> _reservedResourceReasons = new List<ReservedResourceInfo>();

        /// <summary>
        /// Set by every persisted camera move, so the camera-shake coroutine stops early once
        /// anything else places the camera.
        /// </summary>
        [DoNotPersist]
        private bool _stopShake;

        // Mouse/Keyboard

        [DoNotPersist]
        private MouseSelectionMode _lastMouseSelectionMode;
        /// <summary>
        /// The current mouse selection mode; the previous value is kept along with the frame of the
        /// change so the getter can answer consistently during that frame.
        /// </summary>
        [DoNotPersist]
        private MouseSelectionMode _mouseSelectionMode;

        /// <summary>
        /// Frame number of the last mode change; -1 matches no frame, so until the first change the
        /// getter returns the current mode.
        /// </summary>
        [DoNotPersist]
        private int _frameWhereMouseSelectionWasChanged = -1;

        /// <summary>
        /// Frame on which the selection box was last released; -1 means never.
        /// </summary>
        [DoNotPersist]
        private int _lastSelectionBoxFrame = -1;

        /// <summary>
        /// Point picked while in TargetPoint mode; null means nothing picked yet or the pick was
        /// cancelled.
        /// </summary>
        [DoNotPersist]
        private Vector2? _lastSelectedPoint = null;

        /// <summary>
        /// Room picked while in TargetRoom mode; null means nothing picked yet or the pick was
        /// cancelled.
        /// </summary>
        [DoNotPersist]
        private IHotspotState _lastSelectedRoom = null;

        /// <summary>
        /// Optional filter for room picks; null accepts every room.
        /// </summary>
        [DoNotPersist]
        private ValidRoomSelectionDelegate _isValidRoomSelection;

        [DoNotPersist]
        private bool _isSelectionBox;

        /// <summary>
        /// Screen position where the current box selection started; it is the fixed corner of the
        /// selection rectangle.
        /// </summary>
        [DoNotPersist]
        private Vector2 _mousePositionWhenSelectionBoxDragStarted;

        /// <summary>
        /// Hosts that the dragged characters may be dropped on; computed by StartPeopleDrag and set
        /// to null by StopPeopleDrag.
        /// </summary>
        [DoNotPersist]
        public List<CharacterHostComponent> TargetHotspots;

        /// <summary>
        /// Mouse position when IsSelectionBox turned true; IsInSelectionBoxProcess compares against
        /// it to tell a drag from a click.
        /// </summary>
        [DoNotPersist]
        private Vector3 _selectionBoxMousePosAtStart = Vector3.zero;

        /// <summary>
        /// Names of the sector objects under the map-4 sky root, gathered on the first
        /// SetupMap4ForOldMan call for Level04 and reused afterwards.
        /// </summary>
        [DoNotPersist]
        private List<string> _oldManSectorNames;

        [DoNotPersist]
        private bool _isOldManQuestEnabled;

        /// <summary>
        /// Private so that CreateInstance is the only way to build the singleton; it fetches the
        /// game logic from the config and marks the game as never started.
        /// </summary>
        private GameManager(FXManager fxManager)
        {
            _fxManager = fxManager;
            GameLogic = GeneralConfig.GetGameConfig();
            GameNeverStarted = true;

            // Debug statistics exist only in the editor with cheats on; WriteDebugTurnData checks
            // for null before using them.
            if (GeneralConfig.EnableCheats && Application.isEditor)
            {
                _debugStatistics = new DebugStatistics();
            }
        }
        
        /// <summary>
        /// Shared XML serializer for GameStateSaveData, built once per process with an empty
        /// default namespace and used by both Serialize and Deserialize.
        /// </summary>
        [DoNotPersist]
        private static XmlSerializer _serializer = new XmlSerializer(typeof(GameStateSaveData), string.Empty);

        public IGameLogic GameLogic
        {
            get { return _gameLogic; }
            private set { _gameLogic = value; }
        }

        public bool GameStarted
        {
            get { return _gameStarted; }
            private set
            {
                _gameStarted = value;
            }
        }

        public bool GameNeverStarted
        {
            get { return _gameNeverStarted; }
            private set { _gameNeverStarted = value; }
        }

        public MusicManager MusicManager
        {
            get
            {
                return _musicManager;
            }
        }

        public IEnumerable<ISpawner> DefaultSpawners
        {
            get { return FloorManager.DefaultSpawners; }
        }

        public List<ITrigger> GlobalTriggers
        {
            get { return FloorManager.GlobalTriggers; }
        }

        /// <summary>
        /// Lazily yields the saved characters; a People list that is null yields nothing. Adding or
        /// removing people while this is being enumerated changes the underlying List and breaks
        /// the enumeration.
        /// </summary>
        public IEnumerable<ICharacterState> GetPeopleList()
        {
            if (_savedData.People != null)
            {
                foreach (CharacterStateInternal character in _savedData.People)
                {
                    yield return character;
                }
            }
        }

        /// <summary>
        /// Empties the saved People list in place; does nothing when there is no list.
        /// </summary>
        public void ClearPeopleList()
        {
            if (_savedData.People != null)
            {
                _savedData.People.Clear();
            }
        }

        /// <summary>
        /// Returns the first character whose logic object has exactly this runtime type (subclasses
        /// do not match), or null if none does.
        /// </summary>
        public ICharacterState FindCharacterByType(Type logicClassType)
        {
            foreach (ICharacterState character in GetPeopleList())
            {
                if (character.CharacterLogic.GetType() == logicClassType)
                {
                    return character;
                }
            }

            return null;
        }

        public int CurrentTurn
        {
            get { return _savedData.CurrentTurn; }
        }

        public TurnPhase CurrentTurnPhase
        {
            get { return _savedData.CurrentTurnPhase; }
        }

        public bool CheatsEnabled
        {
            get { return DebugCommands.CheatInputsEnabled; }
        }

        /// <summary>
        /// Wraps VisitAllHotspots and casts every hotspot to HotspotInternal before handing it to
        /// the action.
        /// </summary>
        public void VisitAllHotspotsInternal(VisitRoomActionInternal action, bool mainHotspotsOnly)
        {
            VisitAllHotspots((IHotspotState r) =>
            {
                action.Invoke((HotspotInternal)r);
            }, mainHotspotsOnly);
        }

        /// <summary>
        /// Does nothing if no save data or floor is loaded yet, so it is safe to call before a map
        /// is loaded or after a stop.
        /// </summary>
        public void VisitAllHotspots(VisitRoomAction action, bool mainHotspotsOnly)
        {
            if (_savedData != null && _savedData.FloorManager != null)
            {
                _savedData.FloorManager.VisitAllHotspots(action, mainHotspotsOnly);
            }
        }

        /// <summary>
        /// A room counts as under attack if it is the location of a battle queued this turn or of a
        /// battle already being resolved; hotspots are compared by reference.
        /// </summary>
        public bool IsAlreadyAttackingRoom(IHotspotState room)
        {
            foreach (BattleStateInternal battle in _newBattlesThisTurn)
            {
                if (battle.BattleLocation == room)
                {
                    return true;
                }
            }

            foreach (BattleStateInternal battle in _battlesThisTurn)
            {
                if (battle.BattleLocation == room)
                {
                    return true;
                }
            }

            return false;
        }

        // Core
        public ICharacterState CreateCharacter(ICharacterLogic characterLogic)
        {
            // Only builds the character state; the character joins the roster only through
            // AddPerson.
            return new CharacterStateInternal(characterLogic);
        }

        /// <summary>
        /// Creates the item state from its logic, adds it to the global inventory and refreshes the
        /// UI figures.
        /// </summary>
        public IItemState CreateItemAndAddItemToGlobalInventory(IItemLogic itemLogic)
        {
            IItemState item = new ItemStateInternal(itemLogic);
            AddItemToGlobalInventoryAndRefreshUI(item);
            return item;
        }

        public void AddItemToGlobalInventoryAndRefreshUI(IItemState item)
        {
            // The cast requires the item to be an ItemStateInternal; InvalidateUIValues follows so
            // that reserved resources and totals reflect the new item.
            _savedData.InventoryItems.Add((ItemStateInternal) item);
            InvalidateUIValues();
        }

        public void RemoveItemFromGlobalInventoryAndRefreshUI(IItemState item)
        {
            // List.Remove returns false when the item is absent, and the assert reports that case;
            // the UI is refreshed either way.
            bool hadItemInList = _savedData.InventoryItems.Remove((ItemStateInternal) item);
            DebugUtils.Assert(hadItemInList, "Removing non-existing item in global inventory!");

            InvalidateUIValues();
        }

        public void ClearUnequippedItemsList()
        {
            _savedData.InventoryItems.Clear();
        }

        public IEnumerable<ItemStateInternal> GetUnequippedItems()
        {
            foreach (ItemStateInternal item in _savedData.InventoryItems)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Must be called exactly once before Instance is used; a second call throws until
        /// DestroyInstance has run.
        /// </summary>
        public static void CreateInstance(FXManager fxManager)
        {
            if (_instance != null)
            {
                throw new Exception("GameManager instance already created!");
            }
            _instance = new GameManager(fxManager);
        }

        /// <summary>
        /// Throws if no instance exists; after this, Instance returns null and IsInstantiated is
        /// false until CreateInstance runs again.
        /// </summary>
        public static void DestroyInstance()
        {
            if (_instance == null)
            {
                throw new Exception("GameManager instance not created!");
            }

            Debug.Log("GameManager instance destroyed.");
            _instance = null;
        }

        public static GameManager Instance
        {
            get { return _instance; }
        }

        public static bool IsInstantiated
        {
            get { return _instance != null; }
        }

        public AnimManager AnimManager
        {
            get { return _animManager; }
        }

        public DebugStatistics DebugStatistics
        {
            get { return _debugStatistics; }
        }

        public IDataState CurrentMapData
        {
            get
            {
                return _savedData.FloorManager;
            }
        }

        /// <summary>
        /// Shortcut to the floor held in the save data; it is null before LoadAndStartMap has
        /// assigned a floor.
        /// </summary>
        private FloorManager FloorManager
        {
            get { return _savedData.FloorManager; }
        }

        /// <summary>
        /// Visits every hotspot, including non-main ones, and updates its visuals.
        /// </summary>
        public void UpdateHotspotsVisuals()
        {
            VisitAllHotspotsInternal((HotspotInternal h) =>
            {
                h.UpdateHotspotVisuals();
            }, false);
        }

        /// <summary>
        /// Per-frame update: music always ticks, and once a level has started each task on a main
        /// hotspot gets a chance to enable itself before the clouds tick.
        /// </summary>
        public void Tick()
        {
            using (new StaticProfileTimer("GameManager_Tick"))
            {
                _musicManager.Tick();

                if (GameStarted)
                {
                    VisitAllHotspotsInternal(h =>
                    {
                        foreach (var task in h.GetTasksBeingPerformed())
                        {
                            task.TryAutoEnable();
                        }
                    }, mainHotspotsOnly: true);

                    GameManager.Instance.CloudsManager.Tick(false);
                }
            }
        }

        public ISoundObject PlaySoundFX(AudioClip clip)
        {
            return PlayOneShotSound(clip);
        }

        public void StopSoundFX(ISoundObject sound)
        {
            StopSound((SoundObject)sound);
        }

        /// <summary>
        /// Runs on FXManager outside the coroutine counter, so sound loading never holds up a turn
        /// phase. When only a resource path was given, it waits a frame and then loads the clip
        /// from Resources before the sound object plays it.
        /// </summary>
        private IEnumerator PlayAsync(SoundObject soundObject, UnityEngine.AudioClip clip, string resourcePath, AudioBus bus, float volume)
        {
            if (clip == null)
            {
                yield return new WaitForSeconds(0);
                clip = Resources.Load<AudioClip>(resourcePath);
            }

            soundObject.CreateAndPlayAudioSource(clip, bus, volume);
        }

        /// <summary>
        /// A null sound object is reported and ignored, so callers may pass the null that
        /// PlayOneShotSound returns when the polyphony cap is hit.
        /// </summary>
        public void StopSound(SoundObject soundObject)
        {
            if (soundObject == null)
            {
                DebugUtils.LogWarning("Requesting to stop a null sound?");
                return;
            }
            soundObject.StopSound();
        }

        public SoundObject PlayOneShotSound(AudioClip clip)
        {
            return PlayOneShotSound(clip, AudioBus.General);
        }

        public SoundObject PlayOneShotSound(AudioClip clip, AudioBus bus)
        {
            return PlayOneShotSoundInternal(clip, null, bus);
        }

        public SoundObject PlayOneShotSound(string resourcePath, AudioBus bus)
        {
            return PlayOneShotSoundInternal(null, resourcePath, bus);
        }

        /// <summary>
        /// Every one-shot overload ends here; exactly one of clip and resourcePath is expected to
        /// be non-null.
        /// </summary>
        private SoundObject PlayOneShotSoundInternal(AudioClip clip, string resourcePath, AudioBus bus)
        {
            // The configured per-clip volume can be looked up only when the clip is known now;
            // clips loaded by path play at volume 1.0.
            float volume = 1.0f;
            if (clip != null)
            {
                volume = SoundsConfig.GetVolumeForAudioClip(clip);
            }


            // Walks backwards so that RemoveAt does not shift entries not yet checked; ended
            // sounds have their GameObject destroyed before the cap is checked.
            for (int i = _soundObjects.Count - 1; i >= 0; --i)
            {
                if (_soundObjects[i].HasEnded)
                {
                    UnityEngine.Object.DestroyImmediate(_soundObjects[i].gameObject);
                    _soundObjects.RemoveAt(i);
                }
            }
            // With MAX_POLYPHONY at 20, a 21st request while 20 sounds are still playing logs a
            // warning and returns null.
            if (_soundObjects.Count >= MAX_POLYPHONY)
            {
                DebugUtils.LogWarning("MAX_POLYPHONY REACHED: {0}", MAX_POLYPHONY);
                return null;
            }

            GameObject obj = new GameObject("AudioObject");

            // Parented to the main camera at local zero so the sound plays where the camera is.
            obj.transform.parent = CameraControls.MainCamera.transform;
            obj.transform.localPosition = Vector3.zero;
            // Marked to survive Application.LoadLevel, so sounds keep playing across map loads;
            // they are cleaned up only by the pruning loop above.
            UnityEngine.Object.DontDestroyOnLoad(obj);

            SoundObject soundObject = obj.AddComponent<SoundObject>();

            // Playback starts on a coroutine because a path-based clip is loaded a frame later;
            // the sound object is returned and tracked right away, before it plays.
            FXManager.StartCoroutine(PlayAsync(soundObject, clip, resourcePath, bus,  volume));

            _soundObjects.Add(soundObject);
            
            return soundObject;
        }

        /// <summary>
        /// Reapplies volume to sounds still playing, for example after the player changes volume
        /// settings.
        /// </summary>
        public void UpdateAllSoundObjectsVolumes()
        {
            foreach (SoundObject s in _soundObjects)
            {
                if (!s.HasEnded)
                {
                    s.UpdateVolume();
                }
            }
        }

        /// <summary>
        /// Pauses or resumes only the one-shot sounds still playing; music is handled by
        /// SetAudioPaused.
        /// </summary>
        public void PauseOrResumeAllSoundObjects(bool isPaused)
        {
            foreach (SoundObject s in _soundObjects)
            {
                if (!s.HasEnded)
                {
                    s.Pause(isPaused);
                }
            }
        }

        /// <summary>
        /// The static flag on SoundObject covers every sound object, and the music manager is
        /// switched the opposite way.
        /// </summary>
        public void SetAudioPaused(bool isPaused)
        {
            SoundObject.IsAudioPaused = isPaused;
            _musicManager.IsPlaying = !isPaused;
        }

        /// <summary>
        /// Started as a counted coroutine from StartGame; the count it holds is released in
        /// LoadSceneAsyncPostLoad, which may run much later after the intro video.
        /// </summary>
        private IEnumerator LoadSceneAsync(bool newGame)
        {
            // Waits one frame before loading so that callers can finish the current frame first.
            yield return 0;

            // New scene
            Application.LoadLevel(FloorManager.MapName);

            // Clear existing mission
            TutorialManager.DeactivateAllTutorialGameObjects();
            // Dynamic HUD objects and tutorial objects from the previous mission are cleared
            // before the new scene's objects are set up.
            Init.CleanupDynamicHUDObjects();

            // Colliders and scripts are set up one frame after the level load, so that the loaded
            // scene's objects exist when the floor binds to them.
            yield return 0;
            FloorManager.SetupCollidersAndScripts();

            InvalidateUIValues();

            // Only a fresh (not loading) new game on the tutorial map plays the intro video;
            // post-load then runs from the video's callback instead of here.
            bool continuePostLoad = true;
            HUDGeneral.RootGameObject.GetComponent<HUDMainMenu>().StopAudio();
            if (!IsLoading && newGame && CurrentMapLevel == MapLevels.Level00_Tutorial)
            {
                TryPlayIntroVideo();
                continuePostLoad = false;
            }

            if (continuePostLoad)
            {
                LoadSceneAsyncPostLoad(newGame);
            }
        }

        /// <summary>
        /// Finishes loading in two cases: from LoadSceneAsync, or from ResumeAfterIntroMovie after
        /// the video. Either way it releases the coroutine count taken by StartGame.
        /// </summary>
        private void LoadSceneAsyncPostLoad(bool newGame)
        {
            // Only a fresh new game leaves its starting phase here; a loaded game keeps the turn
            // phase stored in its save data.
            if (!IsLoading && newGame)
            {
                AdvanceTurnPhase();
            }

            // Clouds are set up only after the scene is loaded, on every load path.
            GameManager.Instance.CloudsManager.Setup();

            // Place map 4 on sky
            SetupMap4ForOldMan();

            // Ends the scene transition; StartLevelAfterTransitionScreen then makes the level
            // playable.
            ScenesTransitions.OnFinishLoading(newGame);

            // Matches the StartCoroutine in StartGame. The phase advance requested above waits for
            // this decrement, because its waiting loop checks only at the end of a frame.
            CoroutineEnd();
        }

        private void TryPlayIntroVideo()
        {
            // Play video and resume async
            FullScreenVideoPlayer player = HUDGeneral.RootGameObject.AddComponent<FullScreenVideoPlayer>();
            // The player component calls ResumeAfterIntroMovie when the video ends, which carries
            // on with the post-load steps.
            player.Setup("Videos/HighlandsIntro", ResumeAfterIntroMovie);
        }

        /// <summary>
        /// Opens the transition screen first, then plays the ending video, which hands over to the
        /// credits and then to the main menu.
        /// </summary>
        private void TryPlayEndingVideo()
        {
            NGUITransitionScreen.Instance.OpenUI();

            FullScreenVideoPlayer player = HUDGeneral.RootGameObject.AddComponent<FullScreenVideoPlayer>();
            player.Setup("Videos/HighlandsEnding", ResumeAfterEndingMovie);
        }

        /// <summary>
        /// Video callback; it passes newGame as true because the intro video plays only for a new
        /// game.
        /// </summary>
        public void ResumeAfterIntroMovie()
        {
            LoadSceneAsyncPostLoad(true);
        }

        /// <summary>
        /// Closes the transition screen opened for the ending video and starts the credits, which
        /// end in ResumeAfterCreditsRoll.
        /// </summary>
        public void ResumeAfterEndingMovie()
        {
            NGUITransitionScreen.Instance.CloseUI();
            CreditsRoll player = HUDGeneral.RootGameObject.AddComponent<CreditsRoll>();
            player.Setup(ResumeAfterCreditsRoll);
        }

        private void ResumeAfterCreditsRoll()
        {
            ShowMainMenu(true);
        }

        /// <summary>
        /// Marks the session as not started so that the main menu can open and per-frame game logic
        /// stops, then plays the ending sequence.
        /// </summary>
        public void Map07EndingStopGameAndGoBackToTitleScreen()
        {
            GameStarted = false;
            GameNeverStarted = true;

            TryPlayEndingVideo();
        }

        /// <summary>
        /// Called once the transition screen is gone. It makes the level playable: visuals are
        /// refreshed, audio resumes, the camera is restored or focused, and win or lose is checked
        /// right away.
        /// </summary>
        public void StartLevelAfterTransitionScreen()
        {
            GameStarted = true;
            GameNeverStarted = false;

            UpdateHotspotsVisuals();

            SetAudioPaused(false);

            // A loaded game restores its saved camera; a fresh start focuses the floor's starting
            // room.
            if (IsLoading)
            {
                CameraOrthoSize = _savedData.CameraOrthoSize;
                CameraPosition = _savedData.CameraPosition;
            }
            else
            {
                FloorManager.FocusOnStartingRoom();
            }

            // Checked at once so that a level that starts already won or lost is handled without
            // waiting for a turn.
            CheckWinningOrLosingConditions(false, false);

            PlayOneShotSound(SoundsConfig.StartNewGameAudioClip());

            // Cleared last, because the steps above still read IsLoading.
            IsLoading = false;
        }

        public MapLevels CurrentMapLevel
        {
            get
            {
                return _mapLevel;
            }
        }

        public bool IsTutorialMap
        {
            get
            {
                return _mapLevel == MapLevels.Level00_Tutorial;
            }
        }

        public bool IsMap01
        {
            get
            {
                return _mapLevel == MapLevels.Level01;
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; }
        }

        /// <summary>
        /// Must run after FloorManager.LoadFloor and before StartGame, since the loading steps and
        /// win checks depend on the level enum that is set here.
        /// </summary>
        public void PreStartGame()
        {
            _mapLevel = GeneralConfig.MapTextNameToLevelEnum(FloorManager.MapName);
        }

        /// <summary>
        /// Closes any leftover victory screen or items list and starts scene loading as a counted
        /// coroutine.
        /// </summary>
        public void StartGame(bool newGame)
        {
            NGUIVictoryScreen.Instance.TryCloseVictoryScreen();
            NGUIHUDDashboard.Instance.TryCloseItemsList();

            // Prevent crash in unit tests...
            CharacterStateInternal.QueueForLosingConditionWhenSpecialCharactersDie = 0;
            // The main menu flag is cleared directly, without resuming audio;
            // StartLevelAfterTransitionScreen resumes audio later.
            _showMainMenu = false;
            StartCoroutine(LoadSceneAsync(newGame));
        }

        /// <summary>
        /// Drops the battles still to be resolved this turn without resolving them.
        /// </summary>
        public void ClearRemainingBattles()
        {
            // Only for editor/tests to check how many battles were performed
            _battlesThisTurn.Clear();
        }

        public DifficultyLevels DifficultyLevel
        {
            get{ return _savedData.DifficultyLevel; }
            set { _savedData.DifficultyLevel = value; }
        }

        /// <summary>
        /// Stops the level and clears all per-level transient state. It then builds new save data
        /// when none exists or resetGameState is true, and otherwise resets the existing save data
        /// for a new level.
        /// </summary>
        public void StopGame(bool resetGameState, bool newGame)
        {
            if (GameStarted)
            {
                GameStarted = false;
            }
            _storyDialogQueue.Clear();
            _newBattlesThisTurn.Clear();
            _battlesThisTurn.Clear();
            _zoomedRoomAlphaMultiplier = 1.0f;
            FXManager.Reset();
            _resourcesGeneratedThisTurn = null;
            _resourcesGeneratedBySectors = null;
            _maxSteamGeneratedByEngines = 0;
            // Drops the cached possible attacks so that they are rebuilt from the next floor.
            RefreshFrontlineBattlesCache();
            // A first call always builds new save data, because _savedData is still null.
            if (_savedData == null || resetGameState)
            {
                _savedData = new GameStateSaveData();
                ClearDataState();
            }
            else
            {
                // Used for a level change within the same game, where the existing save data is
                // reset for the new level instead of being replaced.
                _savedData.ResetAtNewLevel();
            }

            if (newGame)
            {
                // For a new game, the next serializable id is set just past this manager's own
                // UniqueId, so new objects cannot reuse it.
                SerializableGameObjectBase.SetNextUniqueId(UniqueId + 1);
            }
        }

        public void SetupResources(ResourcesBag resources)
        {
            _savedData.CurrentResources = resources;
        }

        /// <summary>
        /// A new game gets fresh save data, while moving to a following map keeps the save data and
        /// only resets it for the level. Either way a new floor is created and loaded before the
        /// level starts.
        /// </summary>
        public void LoadAndStartMap(string mapName, DifficultyLevels level, bool newGame)
        {
            // Passes newGame for both arguments, so new games reset all state and continuing games
            // keep theirs.
            StopGame(newGame, newGame);
            _savedData.FloorManager = new FloorManager();
            _savedData.DifficultyLevel = level;
            FloorManager.LoadFloor(mapName);

            CameraOrthoSize = GeneralConfig.CameraDefaultOrthoSize;
            CameraPosition = GeneralConfig.CameraStartingPosition;
            PreStartGame();
            StartGame(newGame);
            // We need to set ortho after loading the map for some reason...odd
            CameraOrthoSize = GeneralConfig.CameraDefaultOrthoSize;
        }

        /// <summary>
        /// True if the hotspot offers at least one task to this character alone; MoveNext checks
        /// for a first task without listing the rest.
        /// </summary>
        private bool IsSectorValidForCharacter(HotspotInternal hotspot, ICharacterState character)
        {
            return hotspot.GetAvailableTasks(new List<ICharacterState>(new []{ character })).GetEnumerator().MoveNext();
        }

        /// <summary>
        /// After upkeep, moves each character whose sector offers them no task toward secured
        /// ground. A character that can still act where it stands is left alone.
        /// </summary>
        private void UpdateCharactersAfterUpkeep()
        {
            // The search widens one sector at a time, up to 5 sectors away.
            const int MaxSearchbfsDistance = 5;

            foreach (ICharacterState character in GameManager.Instance.GetPeopleList())
            {
                CharacterStateInternal characterInternal = (CharacterStateInternal)character;

                HotspotInternal currentHotspot = (HotspotInternal) characterInternal.Location;

                if (IsSectorValidForCharacter(currentHotspot, characterInternal))
                {
                    continue;
                }

                IHotspotState targetTerritoryToFallbackOn = null;
                // The first distance that finds a secured hotspot wins. Path[1] is used, not the
                // end of the path, so the character moves only one step along it.
                for (int distanceSectors = 1; distanceSectors <= MaxSearchbfsDistance; distanceSectors++)
                {
                    SectorsPathfinding.SearchAdjacentSectorsResult result = SectorsPathfinding.SearchAdjacentSectorsAndPickRandomHotspot((HotspotInternal)characterInternal.Location, distanceSectors, SectorsPathfinding.SearchAdjacentSectorsSearchType.FindSecuredHotspotAtFinalJump);
                    if (result != null)
                    {
                        targetTerritoryToFallbackOn = result.Path[1];
                        break;
                    }
                }

                // If no path was found within 5 sectors, the fallback below picks any secured main
                // hotspot on the map.
                if (targetTerritoryToFallbackOn == null)
                {
                    // Mesh disconnected for some reasons? Just go to closest hotspot we can find
                    GameManager.Instance.VisitAllHotspotsInternal((h) =>
                    {
                        // Every secured main hotspot overwrites the choice, so the last one
                        // visited is used.
                        if (h.State == HotspotState.Secured)
                        {
                            targetTerritoryToFallbackOn = h;
                        }
                    }, mainHotspotsOnly: true);
                    DebugUtils.AssertWarning((targetTerritoryToFallbackOn != null), "We should not call UpdateCharactersAfterUpkeep when we don't own any other territory");
                }

                // With no secured hotspot at all, the character stays where it is; the warning
                // above reports that case.
                if (targetTerritoryToFallbackOn != null)
                {
                    characterInternal.SetLocation((HotspotInternal) targetTerritoryToFallbackOn);
                }
            }
        }

        /// <summary>
        /// Prepares the save data before serialization: it stores the extra bag and the full type
        /// name of the game logic, registers this object, and replaces the floor, people and item
        /// references with ids from the gatherer.
        /// </summary>
        public override void VisitBeforeSerialization(GameObjectsGatherer gatherer, SerializationType serializationType)
        {
            _savedData.ExtraData = GetBagForSerialization();
            _savedData.ConfigurationType = GameLogic.GetType().FullName;
            gatherer.AddObject(this);
            _savedData.FloorManagerId = FloorManager.VisitObjectAndGetId(gatherer, _savedData.FloorManager);
            _savedData.PeopleIds = SerializableGameObjectBase.VisitObjectsAndGetIdList(gatherer, _savedData.People);
            _savedData.InventoryItemsIds = SerializableGameObjectBase.VisitObjectsAndGetIdList(gatherer, _savedData.InventoryItems);
        }

        /// <summary>
        /// Reverses VisitBeforeSerialization once every object exists. It recreates the game logic
        /// from its stored type name and replaces ids with the gathered objects; Deserialize must
        /// have filled _savedData first.
        /// </summary>
        public override void VisitAfterDeserialization(GameObjectsGatherer gameObjects, SerializationType serializationType)
        {
            // Type.GetType with a bare full type name resolves only types it can find without an
            // assembly name. The logic class also needs a public parameterless constructor for
            // Activator.CreateInstance.
            GameLogic = (IGameLogic) Activator.CreateInstance(Type.GetType(_savedData.ConfigurationType));

            _savedData.FloorManager = gameObjects.GetObjectById<FloorManager>(_savedData.FloorManagerId);
            _savedData.People = new List<CharacterStateInternal>(gameObjects.GetObjectsById<CharacterStateInternal>(_savedData.PeopleIds));
            _savedData.InventoryItems = new List<ItemStateInternal>(gameObjects.GetObjectsById<ItemStateInternal>(_savedData.InventoryItemsIds));

            SetBagAfterSerialization(_savedData.ExtraData);
        }

        /// <summary>
        /// Writes only _savedData, so nothing marked DoNotPersist and none of the id-less
        /// references are written.
        /// </summary>
        public override void Serialize(System.Xml.XmlWriter writer, SerializationType serializationType)
        {
            Serialization.Serializer.SerializeObject(_serializer, writer, _savedData);
        }

        /// <summary>
        /// Takes the persisted id for this object and replaces _savedData completely; references
        /// stay unresolved until VisitAfterDeserialization runs.
        /// </summary>
        public override void Deserialize(StringReader sr, int id, SerializationType serializationType)
        {
            UniqueId = id;
            _savedData = (GameStateSaveData)Serialization.Serializer.DeserializeObject(_serializer, sr);
        }

        /// <summary>
        /// Clears the character's task at its current hotspot without moving it.
        /// </summary>
        public void SetCharacterIdle(ICharacterState character)
        {
            ((HotspotInternal) character.GetLocation()).RemoveCharacterFromTasks(character);
        }

        /// <summary>
        /// Places the recruit first, then auto-levels it to the given level.
        /// </summary>
        public void AddPerson(ICharacterState recruit, IHotspotState hotspot, int level)
        {
            AddPerson(recruit, hotspot);
            recruit.AutoLevel(level);
        }

        /// <summary>
        /// Adds a character to the roster and places it on a main sector hotspot, where it is set
        /// to garrison. A null hotspot means the floor's starting hotspot.
        /// </summary>
        public void AddPerson(ICharacterState recruit, IHotspotState hotspot)
        {
            if (hotspot == null)
            {
                hotspot = FloorManager.StartingHotspot;
            }

            HotspotInternal hotspotInternal = (HotspotInternal) hotspot;
            // A hotspot that is not a main sector is replaced by its sector's main hotspot, so
            // characters are always placed on main hotspots.
            if (hotspotInternal.HotspotType != HotspotType.MainSector)
            {
                hotspotInternal = hotspotInternal.LinkedSector.MainHotspot;
            }

            CharacterStateInternal newCharacter = (CharacterStateInternal) recruit;
            // Adding the same character twice logs a warning and keeps one entry, but the
            // character is still teleported.
            if (_savedData.People.Contains(newCharacter))
            {
                DebugUtils.LogWarning("Adding Character Twice??");
            }
            else
            {
                _savedData.People.Add(newCharacter);
            }

            // Teleporting also assigns the garrison task and refreshes the UI figures.
            TeleportPerson(recruit, hotspotInternal);
        }

        /// <summary>
        /// Moves a character without a walking step. Its start-of-turn location is set to the new
        /// place so the move does not count as movement this turn, then it is made to garrison
        /// there.
        /// </summary>
        public void TeleportPerson(ICharacterState person, IHotspotState hotspot)
        {
            CharacterStateInternal internalCharacter = (CharacterStateInternal) person;
            HotspotInternal hotspotInternal = (HotspotInternal)hotspot;
            internalCharacter.SetLocation(hotspotInternal);
            internalCharacter.LocationAtTheStartOfTheTurn = (HotspotInternal) internalCharacter.Location;
            // This single-character form never plays the task sound.
            SetTaskForCharacter(hotspotInternal, typeof(GarrisonMapTask), person, false);
            InvalidateUIValues();
        }

        /// <summary>
        /// Clears the location before removing the character from the roster, then refreshes totals
        /// and reserved resources.
        /// </summary>
        public void RemovePerson(ICharacterState personToRemove)
        {
            CharacterStateInternal internalCharacter = (CharacterStateInternal) personToRemove;

            internalCharacter.SetLocation(null);
            _savedData.People.Remove(internalCharacter);

            InvalidateUIValues();
        }

        /// <summary>
        /// Lazily yields every saved character whose location is this exact host object.
        /// </summary>
        public IEnumerable<ICharacterState> GetCharactersForHost(ICharacterHostComponent host)
        {
            foreach (CharacterStateInternal character in _savedData.People)
            {
                if (character.Location == host)
                {
                    yield return character;
                }
            }
        }

        /// <summary>
        /// Adds the bag to the stored resources, turns any loot entries into real items in the
        /// global inventory, and refreshes the UI once at the end.
        /// </summary>
        public void AddResources(ResourcesBag newResources)
        {
            _savedData.CurrentResources += newResources;

            // Each generated loot item goes through CreateItemAndAddItemToGlobalInventory, which
            // also refreshes the UI.
            if (newResources.LootItems.Count > 0)
            {
                foreach (IItemLogic item in newResources.GenerateLootItems())
                {
                    CreateItemAndAddItemToGlobalInventory(item);
                }
            }

            InvalidateUIValues();
        }

        /// <summary>
        /// Counts by copying the lazy people enumeration into a list, so each read walks the whole
        /// roster.
        /// </summary>
        public int PeopleCount
        {
            get
            {
                return new List<ICharacterState>(GetPeopleList()).Count;
            }
        }

        /// <summary>
        /// Sum of every character's stats, where combat counts for a tenth, rounded down. For
        /// example, Combat 25, Mechanics 3, Leadership 2 and Medicine 1 give 2 + 3 + 2 + 1 = 8.
        /// </summary>
        public int TotalPeopleStats
        {
            get
            {
                int total = 0;
                foreach (CharacterStateInternal person in GetPeopleList())
                {
                    total += Mathf.FloorToInt(person.Stats.Combat / 10f);
                    total += person.Stats.Mechanics;
                    total += person.Stats.Leadership;
                    total += person.Stats.Medicine;
                }
                return total;
            }
        }

        /// <summary>
        /// Rebuilds the reserved resources and their reasons from scratch by asking each task on
        /// every main hotspot what it needs.
        /// </summary>
        private void RefreshReservedResources()
        {
            _reservedResourcesThisTurn = new ResourcesBag();
            _reservedResourceReasons.Clear();

            VisitAllHotspotsInternal((HotspotInternal h) =>
            {
                foreach (var task in h.GetTasksBeingPerformed())
                {
                    // Tasks append their reasons to the shared list; a null bag means the task
                    // reserves nothing.
                    ResourcesBag bag = task.GetNeededResourcesForUI(_reservedResourceReasons);
                    if (bag != null)
                    {
                        _reservedResourcesThisTurn += bag;
                    }
                }
            }, mainHotspotsOnly: true);
        }

        public List<ReservedResourceInfo> ResourceReservationReasons
        {
            get { return _reservedResourceReasons; }
        }

        /// <summary>
        /// Applies the turn's generated resources to the stored ones at upkeep, with each result
        /// floored at 0. For example, 3 food with a food outcome of -5 gives -2, which is stored as
        /// 0.
        /// </summary>
        private void TransformResourcesBeforeNewTurn()
        {
            // Recomputed right here so that the figures match the hotspots as they stand at
            // upkeep.
            RefreshResourcesGeneratedThisTurn();

            // We set the food and scraps after the turn ends, as we don't
            // want the player to increase the number of people and operations,
            // just to be punished by no food next turn
            int expectedLeadership = _savedData.CurrentResources.Leadership + LeadershipGenerated;
            int expectedFood = _savedData.CurrentResources.Food + FoodOutcome;
            int expectedScraps = _savedData.CurrentResources.Scraps + ScrapsGenerated;

            _savedData.CurrentResources.Leadership = Mathf.Max(expectedLeadership, 0);
            _savedData.CurrentResources.Food = Mathf.Max(expectedFood, 0);
            _savedData.CurrentResources.Scraps = Mathf.Max(expectedScraps, 0);
        }

        /// <summary>
        /// Recruiting is allowed only while the next turn's food would not go negative.
        /// </summary>
        public bool CanRecruit
        {
            get
            {
                return !IsOutOfFood;
            }
        }

        /// <summary>
        /// Uses the displayed food, which already has reserved food removed. For example, 10 food,
        /// 4 reserved and an outcome of -7 give 10 - 4 - 7 = -1, so the player is out of food.
        /// </summary>
        public bool IsOutOfFood
        {
            get
            {
                return CurrentFoodDisplay + FoodOutcome < 0;
            }
        }

        /// <summary>
        /// Recomputes whether any main hotspot is secured; the flag is cleared first so that a lost
        /// last sector shows as false.
        /// </summary>
        private void UpdateHasAtLeastOneTerritory()
        {
            _hasAtLeastOneSecuredSector = false;
            if (!_hasAtLeastOneSecuredSector)
            {
                VisitAllHotspotsInternal((h) =>
                {
                    if (h.State == HotspotState.Secured)
                    {
                        _hasAtLeastOneSecuredSector = true;
                    }
                }, mainHotspotsOnly: true);
            }
        }

        /// <summary>
        /// Runs every hotspot's upkeep tick, non-main hotspots included.
        /// </summary>
        private void TickHotspotsAtUpkeepPhase()
        {
            VisitAllHotspotsInternal((h) =>
            {
                h.TickAtUpkeepPhase();
            }, mainHotspotsOnly: false);
        }

        /// <summary>
        /// Stored scraps minus scraps reserved by tasks. It needs _reservedResourcesThisTurn, which
        /// is set only by RefreshReservedResources.
        /// </summary>
        public int CurrentScrapsDisplay
        {
            get
            {
                int currentScraps = _savedData.CurrentResources.Scraps;

                currentScraps -= _reservedResourcesThisTurn.Scraps;

                return currentScraps;
            }
        }

        public ResourcesGeneratedThisTurn ResourcesGeneratedBySectors
        {
            get { return _resourcesGeneratedBySectors; }
        }

        public int ScrapsGenerated
        {
            get { return _resourcesGeneratedThisTurn.Scraps; }
        }

        public int CurrentLeadershipDisplay
        {
            get
            {
                int currentLeadership = _savedData.CurrentResources.Leadership;

                currentLeadership -= _reservedResourcesThisTurn.Leadership;

                return currentLeadership;
            }
        }

        public int LeadershipGenerated
        {
            get { return _resourcesGeneratedThisTurn.Leadership; }
        }

        public int CurrentFoodDisplay
        {
            get
            {
                int currentFood = _savedData.CurrentResources.Food;

                currentFood -= _reservedResourcesThisTurn.Food;

                return currentFood;
            }
        }

        /// <summary>
        /// Adds a signed amount to stored food; a result below 0 logs a warning and is clamped to
        /// 0. The scraps and leadership methods below follow the same rule.
        /// </summary>
        public void ModifyCurrentFood(int amount)
        {
            int newValue = _savedData.CurrentResources.Food + amount;
            DebugUtils.AssertWarning(newValue >= 0, "Should never set food below 0!");
            _savedData.CurrentResources.Food = Mathf.Max(newValue, 0);
        }

        public void ModifyCurrentScraps(int amount)
        {
            int newValue = _savedData.CurrentResources.Scraps + amount;
            DebugUtils.AssertWarning(newValue >= 0, "Should never set scraps below 0!");
            _savedData.CurrentResources.Scraps = Mathf.Max(newValue, 0);
        }

        public void ModifyCurrentLeadership(int amount)
        {
            int newValue = _savedData.CurrentResources.Leadership + amount;
            DebugUtils.AssertWarning(newValue >= 0, "Should never set leadership below 0!");
            _savedData.CurrentResources.Leadership = Mathf.Max(newValue, 0);
        }
        
        /// <summary>
        /// Net food change for the coming turn, with consumption by characters already applied; it
        /// can be negative.
        /// </summary>
        public int FoodOutcome
        {
            get { return _resourcesGeneratedThisTurn.Food; }
        }

        /// <summary>
        /// Returns a new list of every possible enemy attack on this hotspot, taken from the cache.
        /// </summary>
        public List<IBattleState> GetBattlesForSector(HotspotInternal battleLocation)
        {
            List<IBattleState> battles = new List<IBattleState>();

            foreach (IBattleState battle in DefensiveBattlesCache)
            {
                if (battle.BattleLocation == battleLocation)
                {
                    battles.Add(battle);
                }
            }

            return battles;
        }

        /// <summary>
        /// First cached attack matching both the target and the origin hotspot, or null if there is
        /// none.
        /// </summary>
        public IBattleState GetBattleBetweenSectors(HotspotInternal battleLocation, HotspotInternal enemiesLocation)
        {
            foreach (IBattleState battle in DefensiveBattlesCache)
            {
                if (battle.BattleLocation == battleLocation && battle.EnemiesOriginRoom == enemiesLocation)
                {
                    return battle;
                }
            }

            return null;
        }

        /// <summary>
        /// Built on first access after RefreshFrontlineBattlesCache or StopGame set it to null, so
        /// it reflects the floor at that moment.
        /// </summary>
        public List<IBattleState> DefensiveBattlesCache
        {
            get
            {
                if (_defensiveBattlesCache == null)
                {
                    _defensiveBattlesCache = new List<IBattleState>(FloorManager.GetPossibleEnemyAttacks());
                }

                return _defensiveBattlesCache;
            }
        }

        /// <summary>
        /// Marks the attack cache stale; it is rebuilt on the next DefensiveBattlesCache read.
        /// </summary>
        public void RefreshFrontlineBattlesCache()
        {
            _defensiveBattlesCache = null;
        }

        public int MaxSteamGeneratedByEngines
        {
            get { return _maxSteamGeneratedByEngines; }
        }

        /// <summary>
        /// Removes the dialog at the head of the queue; the queue must not be empty, as
        /// List.RemoveAt(0) throws on an empty list.
        /// </summary>
        public void CloseStoryDialog()
        {
            _storyDialogQueue.RemoveAt(0);
        }

        /// <summary>
        /// Closes an open menu. It opens the menu only on the title screen (never started) or
        /// during the player's action phase, never mid-resolution.
        /// </summary>
        public void ToggleMainMenu()
        {
            if (_showMainMenu)
            {
                CloseMenu();
            }
            else
            {
                if (GameNeverStarted || _savedData.CurrentTurnPhase == TurnPhase.PlayerActions)
                {
                    ShowMainMenu(true);
                }
            }
        }

        /// <summary>
        /// Ends any token drag in progress so that phases that change character locations do not
        /// run during a drag.
        /// </summary>
        public void ForceTokenReleaseIfTokenIsBeingHeld()
        {
            if (CharacterTokenSelector.Instance.IsDraggingCharacters)
            {
                CharacterToken.StopDrag(true);
            }
        }

        /// <summary>
        /// Requests the main menu and, when asked, pauses all audio through SetAudioPaused.
        /// </summary>
        public void ShowMainMenu(bool pauseMusic)
        {
            _showMainMenu = true;

            if (pauseMusic)
            {
                SetAudioPaused(true);
            }
        }

        /// <summary>
        /// Does nothing while no level is running, so the menu cannot be closed from the title
        /// screen.
        /// </summary>
        public void CloseMenu()
        {
            if (!Instance.GameStarted)
            {
                return;
            }
            _showMainMenu = false;

            SetAudioPaused(false);
        }

        /// <summary>
        /// The menu is hidden while a scene transition is in progress, even if requested.
        /// </summary>
        public bool ShouldShowMainMenuUI
        {
            get { return _showMainMenu && !ScenesTransitions.IsInTransition; }
        }

        /// <summary>
        /// Returns false (blocks ending the turn) at the first character with no task, a disabled
        /// task, or a crafting task in a workshop that is crafting nothing. For that character it
        /// centers the camera and shows a report; true means every character is busy.
        /// </summary>
        private bool BlockEoTIfCharactersAreIdleOrWithoutTasks()
        {
            foreach (ICharacterState peopleToMove in GetPeopleList())
            {
                CharacterStateInternal internalPeopleToMove = (CharacterStateInternal)peopleToMove;
                HotspotInternal hotspotInternal = (HotspotInternal) internalPeopleToMove.Location;
                BaseMapTask taskBeingPerformed = hotspotInternal.GetTaskForCharacter(internalPeopleToMove);

                if (taskBeingPerformed == null || !taskBeingPerformed.IsTaskEnabled())
                {
                    CameraPosition = hotspotInternal.GetCentralPosition();

                    ReportDialogScreen idleCharacters = new ReportDialogScreen(Text.Get("IdleCharactersText"));
                    idleCharacters.ReportImage = internalPeopleToMove.FaceTexture;
                    idleCharacters.ShowLastOne();
                    return false;
                }

                // Exact type check, so only CraftingMapTask itself is tested against the workshop.
                if (taskBeingPerformed.GetType() == typeof(CraftingMapTask))
                {
                    Workshop workshop = hotspotInternal.GetLinkedSector.GetLinkedWorkshop();
                    if (workshop.ItemBeingCrafted == null)
                    {
                        CameraPosition = hotspotInternal.GetCentralPosition();

                        ReportDialogScreen idleCharacters = new ReportDialogScreen(Text.Get("CraftingCharactersDoingNothingText"));
                        idleCharacters.ReportImage = internalPeopleToMove.FaceTexture;
                        idleCharacters.ShowLastOne();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Before the tutorial boss battle, an attack on that sector diverts the end of the turn.
        /// The father must be among the attackers, which starts the scripted final battle; without
        /// him the player sees a warning.
        /// </summary>
        private bool BlockEoTIfFinalTutorialBattleWithoutFather()
        {
            // Applies only on the tutorial map and only until the boss battle has been played.
            if (IsTutorialMap && !Map0StoryEnding.TutorialBossBattlePlayed)
            {
                HotspotInternal hotspotWithBattle = (HotspotInternal)HotspotFinder.Find("Sector 11");
                AttackMapTask battleAttackTask;
                if ((battleAttackTask = hotspotWithBattle.GetTaskBeingPerformed<AttackMapTask>()) != null)
                {
                    CharacterStateInternal internalFather = (CharacterStateInternal)FindCharacterByType(typeof(FatherCharacter));
                    DebugUtils.AssertWarning(internalFather != null, "FatherCharacter should be found at this point!");
                    // A missing father is only reported by the assert and leads to the else
                    // branch, which starts the final battle.
                    if (internalFather != null && !battleAttackTask.GetInvolvedCharacters().Contains(internalFather))
                    {
                        CameraPosition = hotspotWithBattle.GetCentralPosition();

                        ReportDialogScreen idleCharacters = new ReportDialogScreen(Text.Get("TutorialCannotGoWithoutFatherText"));
                        idleCharacters.ReportImage = internalFather.FaceTexture;
                        idleCharacters.ShowLastOne();
                    }
                    else
                    {
                        // Allow final tutorial battle to start
                        StartCoroutine(LastTutorialBattle());
                    }
                    // Returns false in both branches. The normal end of turn does not run here;
                    // LastTutorialBattle runs it once the story dialogs are closed.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Entry point for the end-turn button; it throws unless the turn is in the player action
        /// phase. The checks run in order and stop at the first one that blocks.
        /// </summary>
        public void OnPlayerEndActionPhase()
        {
            if (_savedData.CurrentTurnPhase != TurnPhase.PlayerActions)
            {
                throw new Exception("Expected 'PlayerActions' turn phase!");
            }
            bool passCriteria = true;

            if (passCriteria) passCriteria = BlockEoTIfCharactersAreIdleOrWithoutTasks();
            if (passCriteria) passCriteria = BlockEoTIfFinalTutorialBattleWithoutFather();

            if (passCriteria)
            {
                ApplyOnPlayerEndActionPhase();
            }
        }

        /// <summary>
        /// Runs the end of turn once the checks allow it: autosave first, then the phase chain.
        /// </summary>
        private void ApplyOnPlayerEndActionPhase()
        {
            // Saved before the phase ends, so that the player can't
            // save anything under certain conditions (like battle losses) he doesn't like
            Serializer.AutoSaveGame();

            AdvanceTurnPhase();
        }

        /// <summary>
        /// Counted coroutine: it shows the tutorial ending, polls every 0.1 seconds until the story
        /// dialog queue is empty, then ends the player's turn.
        /// </summary>
        private IEnumerator LastTutorialBattle()
        {
            Map0StoryEnding.Show();

            // wait for dialog to close
            while (NumberOfQueuedDialogs > 0)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Decrements the counter before ending the turn, because the phase advance waits for
            // the count to reach zero and would otherwise wait on this coroutine.
            CoroutineEnd();
            ApplyOnPlayerEndActionPhase();
        }

        /// <summary>
        /// Read-only view of the live list, so it reflects battles removed later while they are
        /// being resolved.
        /// </summary>
        public IEnumerable<BattleStateInternal> GetOngoingBattles()
        {
            return _battlesThisTurn.AsReadOnly();
        }

        /// <summary>
        /// Runs when PrepareBattles starts. It queues the triggering enemy attacks, moves every
        /// queued battle into this turn's list, orders the list, and moves on to ManageBattles.
        /// </summary>
        private void PrepareBattles()
        {
            // Battles (defense)
            foreach (BattleStateInternal battle in FloorManager.GetPossibleEnemyAttacks())
            {
                // Each possible enemy attack decides for itself whether it fires this turn.
                if (battle.DoesBattleTrigger(true))
                {
                    _newBattlesThisTurn.Add(battle);
                }
            }

            // Add new battles
            foreach (BattleStateInternal battle in _newBattlesThisTurn)
            {
                // Pending player attacks from AddPendingAttack were already queued, so they join
                // the enemy attacks here.
                _battlesThisTurn.Add(battle);
            }
            // Emptied so that IsAlreadyAttackingRoom and the next turn start from only the battles
            // in progress.
            _newBattlesThisTurn.Clear();

            // Ordering matters because ShowBattleScreen always resolves index 0 next.
            SortOngoingBattles();

            AdvanceTurnPhase();
        }

        /// <summary>
        /// Puts every attack battle before every defense battle, then sorts each group by enemy
        /// strength, strongest first. For example, attacks against 30 and 12 and a defense against
        /// 50 are resolved as 30, 12, 50.
        /// </summary>
        private void SortOngoingBattles()
        {
            _battlesThisTurn.Sort(delegate(BattleStateInternal b1, BattleStateInternal b2)
            {
                if (b1.BattleType != b2.BattleType)
                {
                    if (b1.BattleType == BattleType.Attack)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    // The arguments are swapped in CompareTo to get descending order.
                    return b2.Enemies.GetTotalStrengthForAllBattleTypes().CompareTo(b1.Enemies.GetTotalStrengthForAllBattleTypes());
                }
            });
        }

        /// <summary>
        /// Called when the player closes a finished battle: it applies the result with XP gained
        /// and opens the next battle or moves on.
        /// </summary>
        public void CloseBattleAndContinue()
        {
            HUDBattleScreen battleScreen = HUDGeneral.RootGameObject.GetComponent<HUDBattleScreen>();
            DebugUtils.Assert(battleScreen != null, "did not find any open battle screen!");
            OngoingBattleState battle = battleScreen.GetOngoingBattle();
            battleScreen.CloseBattleScreenPopup();
            EndBattle(battle, true);
            ShowBattleScreen();
        }

        /// <summary>
        /// The battle in this turn's list at this hotspot, compared by reference, or null.
        /// </summary>
        public BattleStateInternal GetOngoingBattleForRoom(IHotspotState room)
        {
            foreach (BattleStateInternal battle in _battlesThisTurn)
            {
                if (battle.BattleLocation == room)
                {
                    return battle;
                }
            }

            return null;
        }

        /// <summary>
        /// Applies a battle's result to the map and removes the battle from this turn's list. Hit
        /// points are written back first; XP is given only when gainXP is true.
        /// </summary>
        private void EndBattle(OngoingBattleState ongoingBattle, bool gainXP)
        {
            ongoingBattle.UpdateHPs();

            if (gainXP)
            {
                ongoingBattle.InternalState.Train();
            }

            HotspotInternal battleLocation = (HotspotInternal)ongoingBattle.InternalState.BattleLocation;
            // Only a won attack and a lost defense change sector ownership here.
            switch (ongoingBattle.InternalState.FinalOutcome)
            {
                case BattleOutcome.Won:
                    // A won attack clears the sector's enemies and makes it secured.
                    if (ongoingBattle.InternalState.BattleType == BattleType.Attack)
                    {
                        battleLocation.EnemiesInSector.Clear();
                        battleLocation.UpdateCharacterTokens();
                        battleLocation.UpdateState(HotspotState.Secured);
                    }
                    else
                    {
                        // When defeating an ATTACK on us, it's more complex: we don't apply the results immediately
                        // in ApplyResults(), to avoid the battle to ruin future battles.
                    }
                    break;
                case BattleOutcome.Lost:
                    if (ongoingBattle.InternalState.BattleType == BattleType.Attack)
                    {
                        // When losing an ATTACK, it's more complex: we don't apply the results immediately
                        // in ApplyResults(), to avoid the battle to ruin future battles.
                    }
                    else
                    {
                        // A lost defense turns the location into enemy territory using a copy of
                        // the attackers; their origin sector is emptied.
                        battleLocation.SetAsEnemyTerritory(ongoingBattle.InternalState.Enemies.CreateCopy());
                        ongoingBattle.InternalState.EnemiesOriginRoom.EnemiesInSector.Clear();
                        ((HotspotInternal)ongoingBattle.InternalState.EnemiesOriginRoom).UpdateCharacterTokens();
                    }
                    break;
                // Any outcome other than Won or Lost throws, so FinalOutcome must be set before
                // this is called.
                default:
                    throw new Exception("Battle outcome should not be unknown at this point!");
            }
            // Removed before the hotspot is notified, so OnBattleOutcome sees this turn's list
            // without this battle.
            _battlesThisTurn.Remove(ongoingBattle.InternalState);

            // Every outcome, including the deferred cases, is passed on to the battle's hotspot.
            battleLocation.OnBattleOutcome(ongoingBattle.InternalState);
        }

        /// <summary>
        /// Counts as a lost battle with no XP, then moves on to the next battle; it is also used
        /// automatically for defenses with no defenders.
        /// </summary>
        public void WithdrawFromBattle(OngoingBattleState ongoingBattleState)
        {
            ongoingBattleState.InternalState.FinalOutcome = BattleOutcome.Lost;
            EndBattle(ongoingBattleState, false);

            ShowBattleScreen();
        }

        /// <summary>
        /// Shows the next battle of ManageBattles, or advances to Upkeep when none are left. It
        /// runs again after each battle ends, so battles are shown one at a time from the head of
        /// the list.
        /// </summary>
        private void ShowBattleScreen()
        {
            // After the tutorial boss battle has moved play to map 1, a call during the Init phase
            // stops here instead of throwing.
            if (_savedData.CurrentTurnPhase == TurnPhase.Init && CurrentMapLevel == MapLevels.Level01 && Map0StoryEnding.TutorialBossBattlePlayed)
            {   
                // Tutorial end
                Debug.Log("Tutorial map ended");
                return;
            }
            else if (_savedData.CurrentTurnPhase != TurnPhase.ManageBattles)
            {
                // Outside that case, any phase other than ManageBattles is an error.
                throw new Exception("Expected 'Battle' turn phase!");
            }

            // Cancel defensive battles on sectors we already have lost, because otherwise
            // we will have "free won battles"
            while (_battlesThisTurn.Count > 0 && 
                  ((_battlesThisTurn[0].BattleType == BattleType.Defense && _battlesThisTurn[0].BattleLocation.State == HotspotState.Enemy)
                  || CharacterStateInternal.QueueForLosingConditionWhenSpecialCharactersDie != 0))
            {
                // Drops leading defense battles whose sector is already enemy territory. While a
                // loss from a special character's death is queued, it drops every leading battle,
                // which clears the whole list.
                _battlesThisTurn.RemoveAt(0);
            }

            // Also remove battles where there is no enemy (due to manual interaction + hacky code, it could have happened)
            while (_battlesThisTurn.Count > 0 && _battlesThisTurn[0].BattleType == BattleType.Attack && _battlesThisTurn[0].Enemies.Count() == 0)
            {
                // An attack on a sector with no enemies left counts as won: the sector is secured
                // without a fight.
                _battlesThisTurn[0].BattleLocation.UpdateState(HotspotState.Secured);
                _battlesThisTurn.RemoveAt(0);
            }

            // With no battles left, ManageBattles ends and play moves on to Upkeep.
            if (_battlesThisTurn.Count == 0)
            {
                AdvanceTurnPhase();
            }
            else
            {
                // Defenders are gathered just before the battle opens, so characters moved by
                // earlier battles are counted.
                if (_battlesThisTurn[0].BattleType == BattleType.Defense)
                {
                    _battlesThisTurn[0].UpdateDefenders();
                }

                // The live battle object wraps the head of the list; EndBattle later removes that
                // entry.
                OngoingBattleState battle = new OngoingBattleState(_battlesThisTurn[0]);

                // A defense with no defenders is lost at once through WithdrawFromBattle, which
                // shows the next battle in turn.
                if (_battlesThisTurn[0].Allies.Count == 0)
                {
                    DebugUtils.Assert(_battlesThisTurn[0].BattleType == BattleType.Defense, "Attacking battles with no attacker!");
                    WithdrawFromBattle(battle);
                }
                else
                {
                    HUDBattleScreen.OpenBattle(battle);
                }

            }
        }

        /// <summary>
        /// Queues a player battle for PrepareBattles with the given monsters and no origin room.
        /// </summary>
        public void AddPendingAttack(IHotspotState attackedRoom, IEnumerable<ICharacterState> attackers, BattleType battleType, MonstersBag monsters)
        {
            _newBattlesThisTurn.Add(new BattleStateInternal(monsters, attackers, attackedRoom, null, battleType));
        }

        /// <summary>
        /// Uses a copy of the room's current enemies, so later changes to the room do not change
        /// the queued battle.
        /// </summary>
        public void AddPendingAttack(IHotspotState attackedRoom, IEnumerable<ICharacterState> attackers, BattleType battleType)
        {
            MonstersBag enemies = attackedRoom.EnemiesInSector.CreateCopy();
            AddPendingAttack(attackedRoom, attackers, battleType, enemies);
        }

        public void SetDimmedAlphaMultiplier(float alphaMultiplier)
        {
            _zoomedRoomAlphaMultiplier = alphaMultiplier;
        }

        public float GetDimmedAlphaMultiplier()
        {
            return _zoomedRoomAlphaMultiplier;
        }

        /// <summary>
        /// A zoomed room is never dimmed; other rooms use the shared multiplier.
        /// </summary>
        public float GetDimmedAlphaMultiplierForRoom(IHotspotState room)
        {
            if (IsZoomedRoom(room))
            {
                return 1.0f;
            }
            return GetDimmedAlphaMultiplier();
        }

        /// <summary>
        /// Records where each character starts the turn, so moves made during the player phase can
        /// be compared with it.
        /// </summary>
        private void UpdateCharactersLocationAtStartOfTurn()
        {
            foreach (ICharacterState character in GetPeopleList())
            {
                CharacterStateInternal internalCharacter = (CharacterStateInternal) character;
                internalCharacter.LocationAtTheStartOfTheTurn = (HotspotInternal) internalCharacter.Location;
            }
        }

        /// <summary>
        /// Runs task and people upkeep on every hotspot, which recomputes each character's state.
        /// </summary>
        private void ForceStateCheckOnCharacters()
        {
            VisitAllHotspotsInternal((HotspotInternal h) =>
            {
                h.TasksAndPeopleUpkeep();
            }, mainHotspotsOnly: false);
        }

        /// <summary>
        /// Runs the work that opens the current phase. Triggers are notified first, then each phase
        /// does its own part. Several phases call AdvanceTurnPhase themselves, so one end-of-turn
        /// click runs through to ManageBattles.
        /// </summary>
        private void PerformPhaseStartActions()
        {
            HotspotInternal.TriggerOnTurnPhaseStart(_savedData.CurrentTurn, _savedData.CurrentTurnPhase);
            switch (_savedData.CurrentTurnPhase)
            {
                // A new turn: locations are recorded, hit points of both sides are clamped,
                // hotspots run their new-turn step, then ownership and win or lose are checked.
                case TurnPhase.PlayerActions:
                    UpdateCharactersLocationAtStartOfTurn();
                    TryHealCharacters();
                    TryHealEnemies();
                    VisitAllHotspotsInternal((HotspotInternal h) =>
                    {
                        h.OnNewTurnStart();
                    }, mainHotspotsOnly: false);

                    // Must run before the lost-everything check below, which reads the flag it
                    // sets.
                    UpdateHasAtLeastOneTerritory();

                    if (!_hasAtLeastOneSecuredSector)
                    {
                        // Both sides are lost anyway so there's no more
                        // deaths counted as "queued"
                        ForceStateCheckOnCharacters();
                    }

                    UpdateHotspotsVisuals();
                    CheckWinningOrLosingConditions(false, false);
                    break;
                // The time-acceleration coroutine advances the phase itself when it ends.
                case TurnPhase.EndOfTurn:
                    PlayOneShotSound(SoundsConfig.PassTurnAudioClip());
                    StartCoroutine(AccelerateTime());
                    break;
                // Token drags end and hotspots run their pre-battle step before battles are
                // gathered; PrepareBattles then advances to ManageBattles.
                case TurnPhase.PrepareBattles:
                    ForceTokenReleaseIfTokenIsBeingHeld();
                    VisitAllHotspotsInternal((HotspotInternal h) =>
                    {
                        h.OnBeforeBattleGlobal();
                    }, mainHotspotsOnly: false);
                    PrepareBattles();
                    break;
                // Advances only when every battle is resolved, through ShowBattleScreen.
                case TurnPhase.ManageBattles:
                    ShowBattleScreen();
                    break;
                case TurnPhase.Upkeep:
                    // Cleared so that only enemies spawned during this upkeep are reported.
                    HotspotInternal.StrongestSpawnedEnemy = null;
                    CheckWinningOrLosingConditions(false, false);
                    VisitAllHotspotsInternal((HotspotInternal h) =>
                    {
                        h.OnUpkeep();
                    }, mainHotspotsOnly: false);

                    // Resources are applied after the hotspot upkeep and before the upkeep ticks.
                    TransformResourcesBeforeNewTurn();
                    TickHotspotsAtUpkeepPhase();

                    // Message shown when enemies spawn
                    if (HotspotInternal.StrongestSpawnedEnemy != null)
                    {
                        // The report shows the strongest spawned enemy's image; the marker is
                        // cleared again so the same spawn is not reported twice.
                        ReportDialogScreen report = new ReportDialogScreen(Text.Get("NewEnemiesHaveSpawned"));
                        report.ReportImage = HotspotInternal.StrongestSpawnedEnemy.MonsterLogic.NormalImagePath;
                        IxveVel.Public.GameState.Instance.QueueStoryDialog(report);
                        HotspotInternal.StrongestSpawnedEnemy = null;
                    }

                    // Instant advance, no animation
                    AdvanceTurnPhase();
                    break;
                // The Report phase has no start work of its own and moves straight on to the next
                // turn.
                case TurnPhase.Report:
                    // instant advance, no animation
                    AdvanceTurnPhase();
                    break;
                case TurnPhase.Init:
                    break;
            }
        }

        /// <summary>
        /// Runs the work that closes the current phase, before the phase changes; phase-end
        /// triggers are notified last.
        /// </summary>
        private void PerformPhaseEndActions()
        {
            switch (_savedData.CurrentTurnPhase)
            {
                case TurnPhase.PlayerActions:
                    break;
                case TurnPhase.EndOfTurn:
                    break;
                case TurnPhase.PrepareBattles:
                    break;
                case TurnPhase.ManageBattles:
                    break;
                // Map animations play, then characters left without a task are moved, as upkeep
                // may have changed what their sectors offer.
                case TurnPhase.Upkeep:
                    MapAnimator.Instance.PlayAllAnimations();
                    UpdateCharactersAfterUpkeep();
                    break;
                case TurnPhase.Report:
                    // Random events are skipped once the player has won.
                    if (!IsVictorious)
                    {
                        RandomEventsManager.OnEndOfTurnReport();
                    }
                    WriteDebugTurnData();
                    break;
                case TurnPhase.Init:
                    WriteDebugTurnData();
                    break;
            }

            HotspotInternal.TriggerOnTurnPhaseEnd(_savedData.CurrentTurn, _savedData.CurrentTurnPhase);
        }

        /// <summary>
        /// Stores per-turn statistics only when the debug statistics were created in the
        /// constructor.
        /// </summary>
        void WriteDebugTurnData()
        {
            if (_debugStatistics != null)
            {
                _debugStatistics.StoreTurnData();
            }
        }

        public bool IsVictorious
        {
            get { return NGUIVictoryScreen.Instance.IsVictorious; }
        }

        /// <summary>
        /// Forces the defeat screen through the scripted-defeat path.
        /// </summary>
        public void ForceDefeat()
        {
            Instance.CheckWinningOrLosingConditions(false, true);
        }

        /// <summary>
        /// Shows the defeat screen or the current map's victory sequence. scriptedVictory skips a
        /// map's sector checks, and a pending special-character loss blocks any victory that is not
        /// scripted.
        /// </summary>
        public void CheckWinningOrLosingConditions(bool scriptedVictory, bool scriptedDefeat)
        {
            // After the tutorial boss, having no people left does not count as a defeat.
            bool tutorialBossAlreadyDefeated = IsTutorialMap && Map0StoryEnding.TutorialBossBattlePlayed;
            if (scriptedDefeat || (PeopleCount == 0 && !tutorialBossAlreadyDefeated))
            {
                NGUIVictoryScreen.Instance.ShowDefeatScreen();
            }
            else
            {
                // Don't check win/loss if we are getting ready to lose from a character dying with a trigger
                bool noQueuedMapLoss = CharacterStateInternal.QueueForLosingConditionWhenSpecialCharactersDie == 0;

                // && binds tighter than ||, so the unbracketed conditions below read the same as
                // the bracketed ones: scripted victory, or every required sector owned with no
                // queued loss.
                switch (CurrentMapLevel)
                {
                    // The tutorial wins only by script; moving to the next map replaces the
                    // victory screen.
                    case MapLevels.Level00_Tutorial:
                        // Victory is already checked with the "IxveVel.Public.Transition.MoveToNextMap"
                        if (scriptedVictory)
                        {
                            NGUIVictoryScreen.StopAudioBeforeNextMap();
                            ScenesTransitions.MoveToNextMap();
                        }
                        break;
                    case MapLevels.Level01:
                        if (scriptedVictory || (AreAllCitySectorsUnderControlForMap01() && noQueuedMapLoss))
                        {
                            Map01StoryEnding.Show();
                        }
                        break;
                    case MapLevels.Level02:
                        if (scriptedVictory || (AreAllSectorsUnderControlForMap02() && noQueuedMapLoss))
                        {
                            Map02StoryEnding.Show();
                        }
                        break;
                    case MapLevels.Level03:
                        if(scriptedVictory || AreAllSectorsUnderControlForMap03() && noQueuedMapLoss)
                        {
                            Map03StoryEnding.Show();
                        }
                        break;
                    case MapLevels.Level04:
                        if(scriptedVictory || AreAllSectorsUnderControlForMap04() && noQueuedMapLoss)
                        {
                            Map04StoryEnding.Show();
                        }
                        break;
                    case MapLevels.Level05:
                        if (scriptedVictory || (AreAllSectorsUnderControlForMap05() && noQueuedMapLoss))
                        {
                            Map05StoryEnding.Show();
                        }
                        break;
                    case MapLevels.Level06:
                        if (scriptedVictory || (AreAllSectorsUnderControlForMap06() && noQueuedMapLoss))
                        {
                            Map06StoryEnding.Show();
                        }
                        break;
                    case MapLevels.Level07:
                        if(scriptedVictory || AreAllSectorsUnderControlForMap07() && noQueuedMapLoss)
                        {
                            Map07StoryEnding.Show();
                        }
                        break;
                    // Any other level, Level_Unknown included, can only be won by script, and the
                    // warning is logged whether or not a win was scripted.
                    default:
                        if (scriptedVictory)
                        {
                            NGUIVictoryScreen.Instance.ShowVictoryScreen();
                        }
                        DebugUtils.LogWarning("Map with no winning conditions!");
                        break;
                }
            }
        }

        public void WinMap()
        {
            CheckWinningOrLosingConditions(true, false);
        }

        /// <summary>
        /// Looks up the named scene object and reports whether its sector's main hotspot is
        /// secured; the name must match a scene object exactly.
        /// </summary>
        private bool IsSectorOwned(string sectorName)
        {
            GameObject gameObj = GameObject.Find(sectorName);
            DebugUtils.Assert(gameObj != null, "did not find sector named {0}", sectorName);
            SectorInternal gameObjSectorInternal = gameObj.GetComponentInChildren<SectorInternal>();
            DebugUtils.Assert(gameObjSectorInternal != null, "did not SectorInternal component of object {0}", sectorName);
            return gameObjSectorInternal.MainHotspot.State == HotspotState.Secured;
        }

        /// <summary>
        /// Map 1 is won only when all seven listed city sectors are secured.
        /// </summary>
        private bool AreAllCitySectorsUnderControlForMap01()
        {
            return IsSectorOwned("GenericSectorCity06") &&
                   IsSectorOwned("GenericSectorCity07") &&
                   IsSectorOwned("GenericSectorCity08") &&
                   IsSectorOwned("GenericSectorCity09") &&
                   IsSectorOwned("GenericSectorCity10") &&
                   IsSectorOwned("GenericSectorCity11") &&
                   IsSectorOwned("GenericSectorCity12");
        }

        /// <summary>
        /// Counts how many of the four listed map 7 sectors are secured, from 0 to 4.
        /// </summary>
        public int NumberOfPrisonSectorsOwnedOnMap07()
        {
            int ownershipSum = 0;

            if(IsSectorOwned("Sector15"))
            {
                ownershipSum ++;
            }
            if(IsSectorOwned("Sector21"))
            {
                ownershipSum ++;
            }
            if(IsSectorOwned("Sector47"))
            {
                ownershipSum ++;
            }
            if(IsSectorOwned("Sector61"))
            {
                ownershipSum ++;
            }

            return ownershipSum;
        }

        /// <summary>
        /// University Sectors On Map 06: 02, 03, 07
        /// </summary>
        /// <returns>number of university sectors that we own on map 6</returns>
        public int NumberOfUniversitySectorsOwnedOnMap06()
        {
            // Counts the listed university sectors that are secured, from 0 to 3.
            int ownershipSum = 0;

            if(IsSectorOwned("Sector02"))
            {
                ownershipSum ++;
            }
            if(IsSectorOwned("Sector03"))
            {
                ownershipSum ++;
            }
            if(IsSectorOwned("Sector07"))
            {
                ownershipSum ++;
            }

            return ownershipSum;
        }

        /// <summary>
        /// Prisons On Map 06: 43, 47, 52
        /// </summary>
        /// <returns>number of prison sectors that we own on map 6</returns>
        public int NumberOfPrisonsOwnedOnMap06()
        {
            // Counts the listed prison sectors that are secured, from 0 to 3.
            int ownershipSum = 0;

            if(IsSectorOwned("Sector43"))
            {
                ownershipSum ++;
            }
            if(IsSectorOwned("Sector47"))
            {
                ownershipSum ++;
            }
            if(IsSectorOwned("Sector52"))
            {
                ownershipSum ++;
            }

            return ownershipSum;

        }

        /// <summary>
        /// Counts how many of the seven city sectors tested by
        /// AreAllCitySectorsUnderControlForMap01 are secured.
        /// </summary>
        public int NumberOfCitySectorsOwnedOnMap01()
        {
            int ownershipSum = 0;

            if (IsSectorOwned("GenericSectorCity06"))
            {
                ownershipSum++;
            }
            if (IsSectorOwned("GenericSectorCity07"))
            {
                ownershipSum++;
            }
            if (IsSectorOwned("GenericSectorCity08"))
            {
                ownershipSum++;
            }
            if (IsSectorOwned("GenericSectorCity09"))
            {
                ownershipSum++;
            }
            if (IsSectorOwned("GenericSectorCity10"))
            {
                ownershipSum++;
            }
            if (IsSectorOwned("GenericSectorCity11"))
            {
                ownershipSum++;
            }
            if (IsSectorOwned("GenericSectorCity12"))
            {
                ownershipSum++;
            }
            return ownershipSum;
        }

        public bool IsElevatorSectorControlledInMap02()
        {
            return IsSectorOwned("Elevator_Sector12");
        }

        /// <summary>
        /// Counts the two listed map 2 sectors that are secured, from 0 to 2.
        /// </summary>
        public int NumberOfCounterWeightSectorsOwnedOnMap02()
        {
            int ownershipSum = 0;
            if(IsSectorOwned("DockSector017"))
            {
                ownershipSum++;
            }
            if(IsSectorOwned("GenericSectorCity15"))
            {
                ownershipSum++;
            }
            return ownershipSum;
        }

        /// <summary>
        /// Map 2 is won only when all three listed sectors are secured.
        /// </summary>
        private bool AreAllSectorsUnderControlForMap02()
        {
            return IsSectorOwned("DockSector017") &&
                IsSectorOwned("GenericSectorCity15") &&
                IsSectorOwned("Elevator_Sector12");
        }

        private bool AreAllSectorsUnderControlForMap03()
        {
            return IsSectorOwned("Sector 37");
        }

        private bool AreAllSectorsUnderControlForMap04()
        {
            return IsSectorOwned("sector43");
        }

        private bool AreAllSectorsUnderControlForMap05()
        {
            return IsSectorOwned("Sector37");
        }

        /// <summary>
        /// The same three sectors that NumberOfUniversitySectorsOwnedOnMap06 counts; all three must
        /// be secured.
        /// </summary>
        private bool AreAllSectorsUnderControlForMap06()
        {
            return IsSectorOwned("Sector02") &&
                IsSectorOwned("Sector03") &&
                IsSectorOwned("Sector07");
        }

        /// <summary>
        /// The same four sectors that NumberOfPrisonSectorsOwnedOnMap07 counts; all four must be
        /// secured.
        /// </summary>
        private bool AreAllSectorsUnderControlForMap07()
        {
            return IsSectorOwned("Sector15") &&
                IsSectorOwned("Sector21") &&
                IsSectorOwned("Sector47") &&
                IsSectorOwned("Sector61");
        }

        /// <summary>
        /// Reassigning CurrentHP to itself relies on its setter to apply the clamp.
        /// </summary>
        private void TryHealCharacters()
        {
            foreach (ICharacterState person in GetPeopleList())
            {
                CharacterStateInternal personInternal = (CharacterStateInternal) person;
                personInternal.CurrentHP = personInternal.CurrentHP; // clamp to max life
            }
        }

        /// <summary>
        /// Applies the same self-assignment clamp to every monster on the main hotspots.
        /// </summary>
        private void TryHealEnemies()
        {
            VisitAllHotspotsInternal((HotspotInternal h) =>
            {
                foreach (IMonsterState monster in h.EnemiesInSector.GetAllMonsters())
                {
                    MonsterStateInternal internalMonster = (MonsterStateInternal) monster;
                    internalMonster.CurrentHP = internalMonster.CurrentHP; // clamp to max life
                }
            }, mainHotspotsOnly: true);
        }

        /// <summary>
        /// The end actions run at once, but the move to the next phase waits for the counted
        /// coroutines.
        /// </summary>
        public void AdvanceTurnPhase()
        {
            PerformPhaseEndActions();

            // Started on FXManager outside the counter; if it were counted, it would wait on
            // itself forever.
            FXManager.StartCoroutine(WaitForCoroutinesAndAdvancePhase());
        }

        /// <summary>
        /// Counted coroutine that speeds game time up and back down for the end-of-turn animation,
        /// then restores the previous time scale and advances the phase.
        /// </summary>
        private IEnumerator AccelerateTime()
        {
            // Each ramp lasts 0.7 seconds of real time, measured with unscaled time so that the
            // speed-up does not shorten it.
            const float halfAnimTime = 0.7f;
            float oldTimeScale = Time.timeScale;

            const float speedRatio = 100.0f;
            float endTime = Time.unscaledTime + halfAnimTime;
            while (Time.unscaledTime < endTime)
            {
                // The ramp rises from 1x to 100x. For example, halfway through the first ramp the
                // factor is 0.5, giving Lerp(1, 100, 0.5) = 50.5.
                Time.timeScale = Mathf.Lerp(1.0f, speedRatio, 1.0f - ((endTime - Time.unscaledTime) / halfAnimTime));

                yield return null;
            }

            endTime = Time.unscaledTime + halfAnimTime;
            while (Time.unscaledTime < endTime)
            {
                // The factor runs from 1 down to 0, so the time scale falls back from 100x to 1x.
                Time.timeScale = Mathf.Lerp(1.0f, speedRatio, (endTime - Time.unscaledTime) / halfAnimTime);

                yield return null;
            }

            Time.timeScale = oldTimeScale;

            // Decremented before advancing so that the phase change is not held up by this
            // coroutine.
            CoroutineEnd();
            AdvanceTurnPhase();
        }

        /// <summary>
        /// Waits until no counted coroutine is running, then moves to the next phase and runs its
        /// start actions.
        /// </summary>
        private IEnumerator WaitForCoroutinesAndAdvancePhase()
        {
            float time = Time.time;
            while (WaitingForCoroutines())
            {
                // While waiting, logs the remaining count about every 2 seconds.
                if (Time.time - time > 2.0f)
                {
                    DebugUtils.LogInfo("Waiting on {0} coroutines to finish ...", _coroutinesCount);
                    time = Time.time;
                }
                yield return new WaitForEndOfFrame();
            }

            // advance state only when the animations are finished
            switch (_savedData.CurrentTurnPhase)
            {
                case TurnPhase.PlayerActions:
                    _savedData.CurrentTurnPhase = TurnPhase.EndOfTurn;
                    break;
                case TurnPhase.EndOfTurn:
                    _savedData.CurrentTurnPhase = TurnPhase.PrepareBattles;
                    break;
                case TurnPhase.PrepareBattles:
                    _savedData.CurrentTurnPhase = TurnPhase.ManageBattles;
                    break;
                case TurnPhase.ManageBattles:
                    _savedData.CurrentTurnPhase = TurnPhase.Upkeep;
                    break;
                case TurnPhase.Upkeep:
                    _savedData.CurrentTurnPhase = TurnPhase.Report;
                    break;
                // Init and Report both lead into a new player turn, which increments the turn
                // counter and notifies the new-turn triggers.
                case TurnPhase.Init:
                case TurnPhase.Report:
                    _savedData.CurrentTurnPhase = TurnPhase.PlayerActions;
                    _savedData.CurrentTurn++;
                    HotspotInternal.TriggerOnNewTurnStart(_savedData.CurrentTurn);
                    break;
            }


            // Start actions run after the phase value changes, so they see the new phase.
            PerformPhaseStartActions();

            // Refreshes the UI figures for the new phase.
            InvalidateUIValues();
        }

        /// <summary>
        /// Collects every hotspot's stat effects for the turn and applies the global leadership,
        /// food and scraps effects to counters that start at 0. The sector totals are saved before
        /// food consumption is applied; the turn totals are saved after.
        /// </summary>
        private void RefreshResourcesGeneratedThisTurn()
        {
            List<IEffectOnStat> effects = new List<IEffectOnStat>();

            // Load objects that modify stats
            VisitAllHotspotsInternal((h) =>
            {
                h.GatherEffectsOnStatThisTurn(effects);
            }, mainHotspotsOnly: false);

            int leadership = 0;
            int food = 0;
            int scraps = 0;

            // Effects are applied in the order the hotspots supplied them, each changing the
            // running total in place.
            foreach (IEffectOnStat effect in effects)
            {
                if (effect.EffectType == EffectOnStatType.LeadershipGlobal)
                {
                    effect.ModifyValueInt(ref leadership);
                }
                else if (effect.EffectType == EffectOnStatType.FoodGlobal)
                {
                    effect.ModifyValueInt(ref food);
                }
                else if (effect.EffectType == EffectOnStatType.ScrapsGlobal)
                {
                    effect.ModifyValueInt(ref scraps);
                }
            }

            // What sectors produce, without the food eaten by characters.
            _resourcesGeneratedBySectors = new ResourcesGeneratedThisTurn();
            _resourcesGeneratedBySectors.Leadership = leadership;
            _resourcesGeneratedBySectors.Food = food;
            _resourcesGeneratedBySectors.Scraps = scraps;

            // Consumption scales with head count; for example, 4 people at 2 food each make 8
            // consumed.
            int foodConsumedByCharacters = PeopleCount * GameConfig.FoodConsumedPerPersonPerTurn;
            EffectOnStatFoodConsumedByCharacters foodEffect =
                new EffectOnStatFoodConsumedByCharacters(foodConsumedByCharacters);
            foodEffect.ModifyValueInt(ref food);

            // The totals that upkeep applies and that FoodOutcome and the other getters read.
            _resourcesGeneratedThisTurn = new ResourcesGeneratedThisTurn();
            _resourcesGeneratedThisTurn.Leadership = leadership;
            _resourcesGeneratedThisTurn.Food = food;
            _resourcesGeneratedThisTurn.Scraps = scraps;
        }

        /// <summary>
        /// Recomputes generated and reserved resources and marks the attack cache stale. It runs
        /// after most changes to people, items or resources, and after every phase change.
        /// </summary>
        public void InvalidateUIValues()
        {
            RefreshResourcesGeneratedThisTurn();
            RefreshReservedResources();
            RefreshFrontlineBattlesCache();
        }

        public void InvalidateFloorDimensions()
        {
            FloorManager.InvalidateFloorDimensions();
        }

        /// <summary>
        /// Plain container for one turn's resource totals; FoodOutcome, LeadershipGenerated and
        /// ScrapsGenerated read the turn-total instance.
        /// </summary>
        public class ResourcesGeneratedThisTurn
        {
            public int Leadership;
            public int Food;
            public int Scraps;
        }

        /// <summary>
        /// One reason for a resource reservation, filled by tasks during RefreshReservedResources.
        /// </summary>
        public class ReservedResourceInfo
        {
            public ResourceType ResType;
            public string Reason;
        }

        /// <summary>
        /// Adds the dialog to the end of the queue.
        /// </summary>
        public void QueueStoryDialog(DialogScreen dialogScreen)
        {
            _storyDialogQueue.Add(dialogScreen);
            QueuedDialogScope.QueueDialog(dialogScreen);
        }

        /// <summary>
        /// Puts the dialog right after the one being shown; the queue must already hold at least
        /// one dialog, as List.Insert(1) throws on an empty list.
        /// </summary>
        public void InsertStoryDialog(DialogScreen dialogScreen)
        {
            _storyDialogQueue.Insert(1, dialogScreen);
            QueuedDialogScope.QueueDialog(dialogScreen);
        }

        /// <summary>
        /// Returns the head of the story queue only when it can be shown, and otherwise null. It
        /// must be playing, with no other modal window open (an open story dialog is allowed),
        /// outside the battle phases, and before victory or defeat.
        /// </summary>
        public DialogScreen GetStoryDialog()
        {
            if (!GameStarted)
            {
                return null;
            }

            // Another modal window blocks story dialogs, but an open story dialog does not block
            // itself.
            if (HUDGeneral.IsModalWindowOpened && !HUDGeneral.RootGameObject.GetComponent<HUDStoryDialog>().IsDialogOpen)
            {
                return null;
            }

            if (CurrentTurnPhase == TurnPhase.PrepareBattles || CurrentTurnPhase == TurnPhase.ManageBattles)
            {
                return null;
            }

            if (NGUIVictoryScreen.Instance.IsVictoriousOrDefeated)
            {
                return null;
            }

            if (_storyDialogQueue.Count > 0)
            {
                return _storyDialogQueue[0];
            }
            return null;
        }

        /// <summary>
        /// Also counts the dialog currently shown at the head of the queue.
        /// </summary>
        public int NumberOfQueuedDialogs
        {
            get { return _storyDialogQueue.Count; }
        }

        /// <summary>
        /// Persisted camera position. Setting it also moves the camera and stops any camera shake.
        /// </summary>
        public Vector3 CameraPosition
        {
            get
            {
                return _savedData.CameraPosition;
            }

            set
            {
                // Marking the shake as stopped means an explicit camera move wins over a running
                // shake.
                _stopShake = true;
                // Only x and y are persisted; z is forced by CameraPositionNotPersisted.
                Vector2 cameraPositionToV2 = (Vector2)value;

                _savedData.CameraPosition = cameraPositionToV2;
                CameraPositionNotPersisted = value;
            }
        }

        /// <summary>
        /// Moves the camera without saving the position; the depth is always forced to the
        /// configured starting z.
        /// </summary>
        public Vector3 CameraPositionNotPersisted
        {
            set
            {
                value.z = GeneralConfig.CameraStartingPosition.z;

                CameraControls.MainCamera.transform.position = value;
            }
        }

        /// <summary>
        /// Clamped to the configured minimum and maximum before being saved and applied to the
        /// camera.
        /// </summary>
        public float CameraOrthoSize
        {
            get { return _savedData.CameraOrthoSize;  }
            set
            {
                value = Mathf.Clamp(value, GeneralConfig.CameraMinOrthoSize, GeneralConfig.CameraMaxOrthoSize);
                if (_savedData.CameraOrthoSize != value)
                {
                    _savedData.CameraOrthoSize = value;
                }

                CameraControls.MainCamera.orthographicSize = value;
            }
        }

        /// <summary>
        /// Returns the single trigger of type T found across all hotspots. With more than one it
        /// logs an error and returns the first; with none it logs an error and returns default(T).
        /// </summary>
        public T FindTriggerByType<T>() where T : ITrigger
        {
            List<T> triggersFound = new List<T>();
            VisitAllHotspotsInternal((HotspotInternal r) =>
            {
                ITrigger myTrigger = r.GetTriggerForType(typeof(T));
                if (myTrigger != null)
                {
                    triggersFound.Add((T)myTrigger);
                }
            },
            mainHotspotsOnly: false);
            if (triggersFound.Count >= 1)
            {
                if (triggersFound.Count > 1)
                {
                    DebugUtils.LogError("Found more than 1 trigger of type: " + typeof(T).FullName);
                }
                return triggersFound[0];
            }
            else
            {
                DebugUtils.LogError("Found no trigger of type: " + typeof(T).FullName);
                return default(T);
            }
        }

        /// <summary>
        /// Counts special-building hotspots whose building is a T and whose sector's main hotspot
        /// is secured.
        /// </summary>
        public int GetNumberOfSecuredSpecialBuildingsForType<T>() where T : SpecialBuildingBase
        {
            // A debug command can make the tavern count report 3 without looking at the map.
            if (typeof(T) == typeof(Tavern) && DebugCommands.ThreeTavernsHack)
            {
                return 3;
            }

            int count = 0;
            VisitAllHotspotsInternal((HotspotInternal h) =>
            {
                if (h.HotspotType == HotspotType.SpecialBuilding
                    && h.SpecialBuilding is T
                    && (h.LinkedSector.MainHotspot.State == HotspotState.Secured))
                {
                    count++;
                }
            }, mainHotspotsOnly: false);
            return count;
        }

        public FXManager FXManager
        {
            get
            {
                return _fxManager;
            }
        }

        #region Animation
        /// <summary>
        /// Forwards to the animation manager.
        /// </summary>
        public void StartScene(string sceneName)
        {
            AnimManager.StartScene(sceneName);
        }

        /// <summary>
        /// Counted coroutine that jitters the camera by up to 1 unit on x and y, without saving the
        /// position, every 0.05 seconds.
        /// </summary>
        private IEnumerator CameraShakeCoRoutine(float duration)
        {
            _stopShake = false;

            // Taken from the live camera, which may differ from the saved CameraPosition.
            Vector3 originalCameraPosition = Camera.main.transform.position;

            float updateInterval = 0.05f;
            float offset = 1.0f;
            float time = 0f;

            // The duration is counted in steps of 0.05, so a duration of 1.0 gives 20 jitters. Any
            // saved camera move ends the loop early.
            while (time < duration && !_stopShake)
            {
                CameraPositionNotPersisted = originalCameraPosition + new Vector3(
                        (-offset + (Random.value * offset * 2.0f)),
                        (-offset + (Random.value * offset * 2.0f)),
                        0.0f);
                time+=updateInterval;
                yield return new WaitForSeconds(updateInterval);
            }

            // The camera goes back to its start only if nothing else moved it; restoring through
            // CameraPosition saves that position.
            if (!_stopShake)
            {
                // Restore previous position
                CameraPosition = originalCameraPosition;
            }

            CoroutineEnd();
        }

        /// <summary>
        /// Starts a camera shake lasting the given number of seconds.
        /// </summary>
        public void CameraShake(float duration)
        {
            StartCoroutine(CameraShakeCoRoutine(duration));
        }

        public bool IsZoomedRoom(IHotspotState room)
        {
            return FXManager.IsZoomedRoom(room);
        }

        /// <summary>
        /// The zoom overloads all end in FXManager.ZoomToRoom; the int they return is the handle
        /// for UnzoomRoom.
        /// </summary>
        public int ZoomToRoom(IHotspotState room)
        {
            return ZoomToRoom(new ZoomInfo(room));
        }

        public int ZoomToRoom(IEnumerable<IHotspotState> rooms)
        {
            return ZoomToRoom(new ZoomInfo(rooms));
        }

        public int ZoomToRoom(ZoomInfo info)
        {
            return FXManager.ZoomToRoom(info);
        }

        public void UnzoomRoom(int zoomCommandHandle)
        {
            FXManager.UnzoomFromRoom(zoomCommandHandle);
        }

        public void UnzoomRoom(IHotspotState hotspot)
        {
            FXManager.UnzoomFromRoom(hotspot);
        }

        public bool IsInRoomZoomTransition()
        {
            return FXManager.IsInRoomZoomTransition();
        }

        public void StopZoomTransitions()
        {
            FXManager.StopZoomTransitions();
        }

        public IEnumerator RotateMonsterStrengthTextBeforeValueChange(IHotspotState room)
        {
            yield break;
        }

        public IEnumerator RotateMonsterStrengthTextAfterValueChange(IHotspotState room)
        {
            yield break;
        }
        #endregion

        /// <summary>
        /// True while any counted coroutine is running; phase changes wait on it.
        /// </summary>
        public bool WaitingForCoroutines()
        {
            return _coroutinesCount > 0;
        }

        /// <summary>
        /// Every coroutine started this way must call CoroutineEnd exactly once, or the next phase
        /// change waits forever.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            _coroutinesCount++;
            FXManager.StartCoroutine(routine);
        }

        /// <summary>
        /// Balances StartCoroutine. A count that goes below zero triggers the assert.
        /// </summary>
        public void CoroutineEnd()
        {
            _coroutinesCount--;
            DebugUtils.Assert(_coroutinesCount >= 0, "Negative coroutines count!");
        }

        /// <summary>
        /// On the frame where the mode changed, the getter returns the mode that was in effect
        /// before the change; from the next frame on it returns the new one.
        /// </summary>
        public MouseSelectionMode MouseSelectionMode
        {
            get
            {
                // get the updated value if the request is made on the same frame where the selection mode was changed
                if (Time.frameCount == _frameWhereMouseSelectionWasChanged)
                {
                    return _lastMouseSelectionMode;
                }

                // otherwise, get the mouse selection mode
                return _mouseSelectionMode;
            }

            private set
            {
                // Setting the same mode again does nothing, so the stored frame and previous mode
                // stay as they were.
                if (_mouseSelectionMode != value)
                {
                    _lastMouseSelectionMode = _mouseSelectionMode;
                    _mouseSelectionMode = value;

                    _frameWhereMouseSelectionWasChanged = Time.frameCount;
                }
            }
        }

        /// <summary>
        /// Enters a targeting mode. Free is reported by the assert because leaving targeting should
        /// go through ExitMouseTargettingMode, which also clears the room filter.
        /// </summary>
        public void EnterMouseTargettingMode(MouseSelectionMode targetType)
        {
            DebugUtils.AssertWarning(targetType != MouseSelectionMode.Free, "Please use 'ExitMouseTargettingMode' instead.");

            MouseSelectionMode = targetType;
        }

        /// <summary>
        /// Returns to free selection and drops the room filter, so any room counts as valid again.
        /// </summary>
        public void ExitMouseTargettingMode()
        {
            MouseSelectionMode = MouseSelectionMode.Free;
            _isValidRoomSelection = null;
        }

        /// <summary>
        /// Counted coroutine that polls at each fixed update while point targeting is active and no
        /// point is picked. It runs the action only if a point was picked, so a cancel skips it.
        /// </summary>
        private IEnumerator WaitForSelectedPointAndPerformActionCoroutine(ActionsSequence action)
        {
            while (_mouseSelectionMode == MouseSelectionMode.TargetPoint && _lastSelectedPoint == null)
            {
                yield return new WaitForFixedUpdate();
            }
            
            if (_lastSelectedPoint != null)
            {
                action.Perform();
            }

            CoroutineEnd();
        }

        /// <summary>
        /// Same pattern as the point version, for room picks.
        /// </summary>
        private IEnumerator WaitForSelectedRoomAndPerformActionCoroutine(ActionsSequence action)
        {
            while (_mouseSelectionMode == MouseSelectionMode.TargetRoom && _lastSelectedRoom == null)
            {
                yield return new WaitForFixedUpdate();
            }

            if (_lastSelectedRoom != null)
            {
                action.Perform();
            }

            CoroutineEnd();
        }

        public void SelectPointAndPerformAction(ActionsSequence action)
        {
            EnterMouseTargettingMode(MouseSelectionMode.TargetPoint);

            // Cleared after entering the mode so that an earlier pick cannot run the new action.
            _lastSelectedPoint = null;

            StartCoroutine(WaitForSelectedPointAndPerformActionCoroutine(action));
        }

        /// <summary>
        /// Starts a room pick restricted by selectionCriteria and runs the action once a valid room
        /// is chosen.
        /// </summary>
        public void SelectRoomAndPerformAction(ActionsSequence action, ValidRoomSelectionDelegate selectionCriteria)
        {
            EnterMouseTargettingMode(MouseSelectionMode.TargetRoom);

            _lastSelectedRoom = null;
            _isValidRoomSelection = selectionCriteria;

            StartCoroutine(WaitForSelectedRoomAndPerformActionCoroutine(action));
        }

        /// <summary>
        /// Rooms that fail the filter are ignored and targeting stays active; a valid room ends
        /// targeting, which lets the waiting coroutine run its action.
        /// </summary>
        public void SetSelectedRoom(IHotspotState room)
        {
            if (IsValidRoomSelection(room))
            {
                DebugUtils.Assert(MouseSelectionMode == MouseSelectionMode.TargetRoom, "Should be MouseSelectionMode.TargetRoom!");
                _lastSelectedRoom = room;
                ExitMouseTargettingMode();
            }
        }

        /// <summary>
        /// Saves the point and leaves targeting; only valid while in TargetPoint mode.
        /// </summary>
        public void SetSelectedPoint(Vector2 point)
        {
            DebugUtils.Assert(MouseSelectionMode == MouseSelectionMode.TargetPoint, "Should be MouseSelectionMode.TargetPoint!");
            _lastSelectedPoint = point;
            ExitMouseTargettingMode();
        }

        /// <summary>
        /// Clears both picks before leaving targeting, so the waiting coroutine ends without
        /// running its action.
        /// </summary>
        public void CancelMouseSelection()
        {
            DebugUtils.Assert(MouseSelectionMode != MouseSelectionMode.Free, "Shouldn't be MouseSelectionMode.Free!");

            _lastSelectedRoom = null;
            _lastSelectedPoint = null;

            ExitMouseTargettingMode();
        }

        public bool IsValidRoomSelection(IHotspotState room)
        {
            return _isValidRoomSelection == null || _isValidRoomSelection(room);
        }

        public IHotspotState GetLastSelectedRoom()
        {
            return _lastSelectedRoom;
        }

        public Vector2? GetLastSelectedPoint()
        {
            return _lastSelectedPoint;
        }

        public void ShowSimplePopup(UntranslatedText title, UntranslatedText message, int id, int width, int height, params DialogOption[] options)
        {
            SimplePopup.Show(title, message, id, width, height, options);
        }

        /// <summary>
        /// Switching the box on records the mouse position; switching it off records the frame, so
        /// clicks on the release frame can be told apart.
        /// </summary>
        public bool IsSelectionBox
        {
            get { return _isSelectionBox; }
            set
            {
                if (_isSelectionBox != value)
                {
                    if (value)
                    {
                        _selectionBoxMousePosAtStart = Input.mousePosition;
                    }
                    else
                    {
                        _lastSelectionBoxFrame = Time.frameCount;
                    }
                    _isSelectionBox = value;
                }
            }
        }

        /// <summary>
        /// During a box drag, or on the frame it ended, reports whether the mouse has moved since
        /// the box started; a still mouse counts as a click.
        /// </summary>
        public bool IsInSelectionBoxProcess()
        {
            //in the same frame, mouse hasn't moved
            if (_isSelectionBox || Time.frameCount == _lastSelectionBoxFrame)
            {
                return (Input.mousePosition != _selectionBoxMousePosAtStart);
            }
            return false;
        }

        public void StartSelectionBoxDrag()
        {
            _mousePositionWhenSelectionBoxDragStarted = Input.mousePosition;
            IsSelectionBox = true;
        }

        /// <summary>
        /// Ends a box drag. If the mouse moved further than the drag threshold, it selects the
        /// tokens inside the box, first clearing the old selection unless Shift is held.
        /// </summary>
        public void StopSelectionBoxDrag()
        {
            DebugUtils.Assert(IsSelectionBox, "IsSelectionBox should be true at this point!");

            // sqrMagnitude is the squared distance, so the sensitivity value is compared as a
            // squared length.
            if ((_mousePositionWhenSelectionBoxDragStarted - (Vector2)Input.mousePosition).sqrMagnitude > CharacterToken.dragSensitivity)
            {
                if (!(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
                {
                    CharacterTokenSelector.Instance.ClearSelection();
                }

                List<CharacterToken> tokens = MouseHitDetection.GetCollidersUnderBox<CharacterToken>(_mousePositionWhenSelectionBoxDragStarted, Input.mousePosition);
                foreach (CharacterToken token in tokens)
                {
                    token.IsSelected = true;
                }
            }

            IsSelectionBox = false;
        }

        /// <summary>
        /// Converts the drag into a GUI rectangle, whose y axis runs down from the top. For
        /// example, a start of (100, 500), the mouse at (300, 200) and a screen height of 800 give
        /// x 100, y 300, width 200, height 300.
        /// </summary>
        public Rect GetMouseSelectionRect()
        {
            return new Rect(
                _mousePositionWhenSelectionBoxDragStarted.x, Screen.height - _mousePositionWhenSelectionBoxDragStarted.y, 
                Input.mousePosition.x - _mousePositionWhenSelectionBoxDragStarted.x,
                _mousePositionWhenSelectionBoxDragStarted.y - Input.mousePosition.y);
        }

        /// <summary>
        /// Ends any box selection and works out which hosts accept the characters being dragged.
        /// </summary>
        public void StartPeopleDrag()
        {
            IsSelectionBox = false;
            TargetHotspots = GetReachableHostsFromOrigin(Instance.PeopleMoving);
        }

        /// <summary>
        /// Ends the token drag and drops the list of drop targets.
        /// </summary>
        public void StopPeopleDrag(bool clearSelection)
        {
            CharacterToken.StopDrag(clearSelection);
            TargetHotspots = null;
        }

        /// <summary>
        /// Lists the scene hosts that accept the dragged characters. A hotspot host also needs at
        /// least one available task that can be enabled with the currently selected characters;
        /// other hosts need only accept the drop.
        /// </summary>
        private List<CharacterHostComponent> GetReachableHostsFromOrigin(List<ICharacterState> characters)
        {
            List<CharacterHostComponent> hosts = new List<CharacterHostComponent>();

            // Can in theory return wide sectors as well, but the check is not critical anyway
            CharacterHostComponent[] allHosts = MonoBehaviour.FindObjectsOfType<CharacterHostComponent>();
            // FindObjectsOfType scans the whole scene on every drag start.
            foreach (CharacterHostComponent host in allHosts)
            {
                if (host.CanDrop(characters))
                {
                    bool isHostValidTarget = true;
                    
                    // EXTRA CHECKS FOR CHARACTERS SELECTIONS
                    HotspotInternal hotspot = host as HotspotInternal;
                    if (hotspot != null)
                    {
                        isHostValidTarget = false;

                        // "isHostValidTarget" switches to true if at least one selected task is also available at the destination hotspot
                        // hotspot.GetAvailableTasks(characters) will return a list of tasks that are available for the destination hotspot and the
                        // selection of tokens available.

                        foreach (BaseMapTask tasksThatCanBePlaced in hotspot.GetAvailableTasks(characters))
                        {
                            if (tasksThatCanBePlaced.CanEnableTask(new List<ICharacterState>(CharacterTokenSelector.Instance.GetSelectedICharacters())))
                            {
                                isHostValidTarget = true;
                                break;
                            }
                        }
                    }
                    
                    if (isHostValidTarget)
                    {
                        hosts.Add(host);
                    }
                }
            }

            return hosts;
        }
        
        /// <summary>
        /// Drops the dragged characters on the target and gives them a default task there. If every
        /// character is already at the target, nothing moves and the drag ends without clearing the
        /// selection.
        /// </summary>
        public void MovePeople(CharacterHostComponent target)
        {
            bool moved = false;
            foreach (ICharacterState person in PeopleMoving)
            {
                if (((CharacterStateInternal)person).Location != target)
                {
                    moved = true;
                }
            }

            // avoid getting empty without charcters list to use it in the wheel story popup
            List<ICharacterState> charactersToMove = new List<ICharacterState>(PeopleMoving);

            if (moved)
            {
                foreach (ICharacterState person in charactersToMove)
                {
                    ((CharacterStateInternal)person).SetLocation(target);
                }

                // The host is told about the move only when at least one character actually
                // changed place.
                target.OnMovePeople(charactersToMove);
            }

            StopPeopleDrag(moved);

            if (moved)
            {
                // set the default task for sectors
                HotspotInternal hotspotDestination = (HotspotInternal) target;
                Type taskToChooseForCharacters;
                // The default task on a secured hotspot is garrison; anywhere else it is attack,
                // unless militia applies below.
                if (hotspotDestination.State == HotspotState.Secured)
                {
                    taskToChooseForCharacters = typeof (GarrisonMapTask);
                }
                else
                {
                    // Militia replaces attack only when the destination already runs an enabled
                    // militia task and militia is among the tasks offered to these characters.
                    taskToChooseForCharacters = typeof (AttackMapTask);

                    // replace the attack task with the Militia task if the destination is an university, if the militia is enabled
                    if (hotspotDestination.GetEnabledTaskBeingPerformed<MilitiaMapTask>() != null)
                    {
                        // try to find if the militia task is available and enabled to choose it
                        List<BaseMapTask> availablePotentialTasksAtUniversity = new List<BaseMapTask>(hotspotDestination.GetAvailableTasks(charactersToMove));
                        foreach (BaseMapTask task in availablePotentialTasksAtUniversity)
                        {
                            if (task is MilitiaMapTask)
                            {
                                taskToChooseForCharacters = typeof (MilitiaMapTask);
                            }
                        }
                    }
                }
                
                // Assigning tasks clears the token selection, which is why the moved characters
                // are selected again right after.
                SetTaskForCharacters(hotspotDestination, taskToChooseForCharacters, charactersToMove, true);

                // quality of life - set the characters as selected after they've been placed in the destination
                foreach (ICharacterState person in charactersToMove)
                {
                    CharacterTokenSelector.Instance.SelectCharacter(person);
                }
            }
        }

        /// <summary>
        /// Builds one task-wheel entry per task the target offers these people; each entry assigns
        /// the task to all of them when chosen.
        /// </summary>
        public static TaskWheelInfo[] GetAvailableActionsPopupOptions(List<ICharacterState> people, HotspotInternal target)
        {
            List<TaskWheelInfo> listItems = new List<TaskWheelInfo>();

            foreach (BaseMapTask task in target.GetAvailableTasks(people))
            {
                // Copied into a local so that each Action lambda captures its own task.
                BaseMapTask task2 = task;

                TaskWheelInfo wheelInfo = new TaskWheelInfo()
                {
                    Icon = task2.TaskSprite.texture, 
                    Tooltip = task2.Tooltip(people),
                    Action = ()=>
                    {
                        SetTaskForCharacters(target, task2.GetType(), people, true);
                    }
                };

                // Select characters for disabled checking - we don't want to count
                // the current character involved in the task on the hotspot, in case
                // we move between multiple sectors, as it will be removed from the tasks
                // in the hotspot anyway
                List<ICharacterState> selectedCharactersForTask = new List<ICharacterState>();

                // Involved people (i.e.: below the spawn line in Dibrugarh, HackingTask, ...)
                foreach (ICharacterState personInvolved in task2.GetInvolvedCharacters())
                {
                    selectedCharactersForTask.Add(personInvolved);
                }

                // People the player moved between sectors
                foreach (ICharacterState personMoved in people)
                { 
                    if (!selectedCharactersForTask.Contains(personMoved))
                    {
                        selectedCharactersForTask.Add(personMoved);
                    }
                }

                // An entry is disabled when the task cannot be enabled with its current characters
                // plus the moved people, each counted once.
                wheelInfo.IsDisabled = !task.CanEnableTask(selectedCharactersForTask);
                listItems.Add(wheelInfo);
            }
            return listItems.ToArray();
        }

        /// <summary>
        /// Always passes false for the sound, whatever playSound holds.
        /// </summary>
        private void SetTaskForCharacter(CharacterHostComponent target, Type t, ICharacterState character, bool playSound)
        {
            List<ICharacterState> singleCharacterList = new List<ICharacterState>();
            singleCharacterList.Add(character);
            SetTaskForCharacters(target, t, singleCharacterList, false);
        }

        /// <summary>
        /// Moves each character's task to task type t on the target hotspot, removing it from its
        /// current task first. Only the first character can play the task sound, so a group plays
        /// it once.
        /// </summary>
        private static void SetTaskForCharacters(CharacterHostComponent target, Type t, List<ICharacterState> characters, bool playSound)
        {
            DebugUtils.Assert(target is HotspotInternal, "'target' should be an HotspotInternal!");
            HotspotInternal targetHotspot = (HotspotInternal) target;

            bool isFirst = true;
            foreach (ICharacterState character in characters)
            {
                CharacterStateInternal internalCharacter = (CharacterStateInternal)character;
                HotspotInternal currentHotspot = (HotspotInternal) internalCharacter.Location;
                BaseMapTask currentTask = currentHotspot.GetTaskForCharacter(internalCharacter);
                
                if (currentTask != null)
                {
                    currentHotspot.RemoveCharacterFromTasks(internalCharacter);
                }

                targetHotspot.AddCharacterToTask(t, character, playSound && isFirst);
                isFirst = false;
            }

            // The token selection is cleared after every task assignment.
            CharacterTokenSelector.Instance.ClearSelection();
        }

        /// <summary>
        /// A new list on each read, holding the selected characters during a drag and otherwise
        /// empty.
        /// </summary>
        public List<ICharacterState> PeopleMoving
        {
            get
            {
                if (CharacterTokenSelector.Instance.IsDraggingCharacters)
                {
                    return new List<ICharacterState>(CharacterTokenSelector.Instance.GetSelectedICharacters());
                }

                return new List<ICharacterState>();
            }
        }

        public Rect GetNavigableFloorDimensions(bool wholeFloor)
        {
            return FloorManager.GetNavigableFloorDimensions(wholeFloor);
        }
        
        /// <summary>
        /// Restarts the level from the checkpoint string in the save data; without one, which only
        /// the tutorial should lack, it loads a fresh tutorial map.
        /// </summary>
        public void RestartLevel()
        {
            // Kept aside so that the checkpoint can be put back after loading replaces the save
            // data.
            string oldSaveString = _savedData.RestartLevelSave;

            if (!string.IsNullOrEmpty(_savedData.RestartLevelSave))
            {
                Serializer.LoadCheckpointFromString(_savedData.RestartLevelSave);
                ScenesTransitions.RestartToMap(Instance.CurrentMapLevel, Instance.DifficultyLevel);

                // LoadSceneAsync may clear _savedData
                _savedData.RestartLevelSave = oldSaveString;
            }
            else
            {
                DebugUtils.Assert(CurrentMapLevel == MapLevels.Level00_Tutorial,
                    "Only the tutorial map should have no RestartLevelSave data!");
                // loading fresh map 0
                ScenesTransitions.LoadAndStartMap(GeneralConfig.TutorialMapName, _savedData.DifficultyLevel, null, true);
            }
        }

        /// <summary>
        /// Serializes the whole game into a string kept in the save data; RestartLevel restores
        /// from it.
        /// </summary>
        public void SaveCheckpoint()
        {
            _savedData.RestartLevelSave = Serializer.SaveGameToString();
        }

        /// <summary>
        /// Stores the quest flag and, when a level is running, applies it to the map-4 setup
        /// straight away.
        /// </summary>
        public void EnableOldManAndTheSkyQuest(bool enabled)
        {
            _isOldManQuestEnabled = enabled;
            if (GameStarted)
            {
                SetupMap4ForOldMan();
            }
        }

        public bool IsOldManQuestEnabled
        {
            get { return _isOldManQuestEnabled; }
        }

        /// <summary>
        /// Shows or hides the map-4 sky sectors on Level04 only. The enabled state is fixed on turn
        /// 0 from the public quest flag and read back on later turns, so changing the flag later
        /// does not change a level already under way.
        /// </summary>
        public void SetupMap4ForOldMan()
        {
            if (CurrentTurn == 0)
            {
                Map04InitTrigger.CurrentMap4SetupForOldMan = IxveVel.Public.GameState.Instance.IsOldManQuestEnabled;
            }

            bool enabled = Map04InitTrigger.CurrentMap4SetupForOldMan;

            // Place map 4 on sky
            if (CurrentMapLevel == MapLevels.Level04)
            {
                GameObject oldManSkyMap4 = GameObject.Find("OLDMANINTHESKY");

                // Names are gathered once, while the sectors are still active.
                // GetComponentsInChildren skips inactive objects by default, while Transform.Find
                // below also finds inactive children, so sectors hidden earlier can be shown
                // again.
                if (_oldManSectorNames == null)
                {
                    _oldManSectorNames = new List<string>();
                    SectorInternal[] sectors = oldManSkyMap4.GetComponentsInChildren<SectorInternal>();
                    foreach (SectorInternal sector in sectors)
                    {
                        _oldManSectorNames.Add(sector.gameObject.name);
                    }
                }

                DebugUtils.Assert(_oldManSectorNames != null && _oldManSectorNames.Count > 0, "Did not find the old man sectors!");

                foreach (string name in _oldManSectorNames)
                {
                    // Each name is looked up under the sky root and the object is switched on or
                    // off to match the flag.
                    GameObject sector = oldManSkyMap4.transform.Find(name).gameObject;
                    sector.SetActive(enabled);
                }
            }
        }
        /// <summary>
        /// Writes volumes, screen size, full-screen state and the quest flag to a file under the
        /// persistent data path, using BinaryFormatter.
        /// </summary>
        public void SavePlayerConfigData()
        {
            Debug.Log("Saving player data...");
            BinaryFormatter binFormat = new BinaryFormatter();
            // File.Create overwrites any earlier config file.
            FileStream fs =File.Create(Application.persistentDataPath + Path.DirectorySeparatorChar + "playerConfigs.dat");
            PlayerConfigs playerConfigs = new PlayerConfigs();

            playerConfigs.musicVolume = GeneralConfig.MusicVolume;
            playerConfigs.soundVolume = GeneralConfig.SoundFXVolume;
            playerConfigs.masterVolume = GeneralConfig.MasterVolume;
            playerConfigs.screenWidth = Screen.width;
            playerConfigs.screenHeight = Screen.height;
            playerConfigs.IsFullScreen = GeneralConfig.IsFullScreen;
            playerConfigs.IsKickstarterQuestUnlocked = GameManager.Instance.IsOldManQuestEnabled;

            // The stream is closed after serialization.
            binFormat.Serialize(fs, playerConfigs);
            fs.Close();
        }
    }
}
