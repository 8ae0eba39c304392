/*
 * Bootstraps the game from one persistent GameObject. Awake copies inspector settings into
 * GeneralConfig, then Start runs the LoadAsync coroutine. LoadAsync initializes the Steam API,
 * creates the managers and HUD components, loads the HUD scenes additively, stores their roots in
 * HUDGeneral, applies saved or default player settings and shows the main menu. Saved settings
 * come from a binary file whose contents are limited to a single type by a serialization binder. A
 * log callback turns the first serious error into a crash popup whose only button quits. Startup
 * HUD children are recorded so that later cleanup destroys only objects added afterwards.
 */
using GA;
using Rotorz.Tile;
using IxveVel.InternalGameCode;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Valve.Steamworks;

namespace IxveVel.InternalGameCode
{
    public class Init : MonoBehaviour
    {
        /// <summary>
        /// Joined with Application.persistentDataPath in LoadPlayerConfigData, which is the only
        /// place it is read.
        /// </summary>
        public const string ConfigDataFile = "playerConfigs.dat";

        //some general settings
        public Color FoodProgressBarColor;
        public Color ScrapsProgressBarColor;
        public Color LeadershipProgressBarColor;
        public Font CreditsFont;

        /// <summary>
        /// Set by the first error that reaches the popup in LogCallback and never reset, so a run
        /// shows at most one crash dialog.
        /// </summary>
        private bool _displayedCrashMessageOnce = false;
        /// <summary>
        /// Static list filled by InitHUDObjects with the children of both HUD roots at startup;
        /// CleanupDynamicHUDObjects keeps these and destroys every other child.
        /// </summary>
        private static List<GameObject> _hudObjectsNotToDestroy = new List<GameObject>();

        /// <summary>
        /// Filled once by LoadPrefabCache with four paths; LoadPrefab checks it before falling back
        /// to Resources.Load.
        /// </summary>
        public static Dictionary<string, UnityEngine.Object> PrefabCache = new Dictionary<string, UnityEngine.Object>();
        private static DialogActionHandler hu = null;
        /// <summary>
        /// Set by Quit so the quit sequence runs only once even if it is triggered again.
        /// </summary>
        public static bool IsQuitting { get; set; }

        /// <summary>
        /// Limits the BinaryFormatter in LoadPlayerConfigData to PlayerConfigs. Any other type name
        /// in the stream makes BindToType throw, and LoadPlayerConfigData catches that and reports
        /// a failed load.
        /// </summary>
        private sealed class PlayerConfigsBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Matching is on the full type name only; assemblyName is ignored.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(PlayerConfigs).FullName)
                {
                    return typeof(PlayerConfigs);
                }
                throw new System.Runtime.Serialization.SerializationException(String.Format("Unexpected type '{0}' in player config data.", typeName));
            }
        }

        /// <summary>
        /// Unity calls Awake before Start, so GeneralConfig holds these inspector values before
        /// LoadAsync begins.
        /// </summary>
        private void Awake()
        {
            GeneralConfig.FoodProgressBarColor = this.FoodProgressBarColor;
            GeneralConfig.ScrapsProgressBarColor = this.ScrapsProgressBarColor;
            GeneralConfig.LeadershipProgressBarColor = this.LeadershipProgressBarColor;
            GeneralConfig.CreditsFont = this.CreditsFont;
        }

        private void Start()
        {
            // The rest of initialization runs as a coroutine so it can wait whole frames for
            // additively loaded scenes.
            StartCoroutine(LoadAsync());
        }

        /// <summary>
        /// Returns true only when the file exists and its values were applied. It returns false for
        /// a missing file or any exception, and LoadAsync then applies default settings.
        /// </summary>
        public bool LoadPlayerConfigData()
        {
            try
            {
                // A missing file is the normal first-launch case and is not logged as an error.
                if (File.Exists(Path.Combine(Application.persistentDataPath, ConfigDataFile)))
                {
                    Debug.Log("Loading player data from file...");
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bf.Binder = new PlayerConfigsBinder();
                    using FileStream file = File.Open(Path.Combine(Application.persistentDataPath, ConfigDataFile), FileMode.Open);
                    // The cast relies on the binder having let only PlayerConfigs through.
                    PlayerConfigs data = (PlayerConfigs)bf.Deserialize(file);
                    file.Close();

                    //setup values

                    GeneralConfig.MusicVolume = data.musicVolume;
                    GeneralConfig.SoundFXVolume = data.soundVolume;
                    GeneralConfig.MasterVolume = data.masterVolume;
                    GeneralConfig.IsFullScreen = data.IsFullScreen;
                    Screen.SetResolution(data.screenWidth, data.screenHeight, data.IsFullScreen);

                    //unlock the old man sky quest if we had unlocked it before.
                    if (data.IsKickstarterQuestUnlocked == true)
                    {
                        // The quest is only ever enabled here, never disabled. If this throws
                        // after the volumes and resolution were set, the method still returns
                        // false, and LoadAsync overwrites those values with defaults.
                        GameManager.Instance.EnableOldManAndTheSkyQuest(true);
                    }

                    return true;
                }
                else
                {
                    Debug.Log("No config data found, going to setuping default...");
                    return false;
                }
            }
            catch (Exception e)
            {
                // Catches everything, including a binder rejection, an unreadable file or a
                // failure while applying the values.
                DebugUtils.LogWarning("Error loading the config data, reverting to default values. {0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Log and Warning never reach the popup. Error, Assert and Exception do, unless one of the
        /// text filters below returns first.
        /// </summary>
        private void LogCallback(string condition, string callstack, LogType logType)
        {
            // This forwarding runs for every log type, including those filtered out below,
            // whenever SubmitErrors is set.
            if (GA.API.Debugging.SubmitErrors)
            {
                GA.API.Debugging.HandleLog(condition, callstack, logType);
            }

            if (logType != LogType.Log && logType != LogType.Warning)
            {
                if (logType == LogType.Exception)
                {
                    // Exceptions whose message contains either of these texts return without a
                    // popup.
                    if (condition.Contains("when doing Repaint")
                        || condition.Contains("Mismatched LayoutGroup"))
                    {
                        return;
                    }
                }

                if (logType == LogType.Exception || logType == LogType.Error)
                {
                    // Errors or exceptions containing this text are ignored as well.
                    if (condition.Contains("RI.Hid"))
                    {
                        return;
                    }
                }

                // After the first popup, later errors are dropped, so a cascade of failures yields
                // one dialog.
                if (_displayedCrashMessageOnce)
                {
                    return;
                }
                _displayedCrashMessageOnce = true;

                // The only option calls Quit, so dismissing the dialog ends the game.
                DialogOption[] options = new DialogOption[1] {
						new DialogOption(){Caption = UntranslatedText.CreateFakeText("OK"), Action = delegate{Quit();}}};

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine("The game is in unstable state and will quit.  Please contact betatesting@studio.example if you have repro steps for this problem!  You may try loading the auto-save after launching the game again.");
                sb.AppendLine();
                sb.AppendLine(condition);
                // The log message is appended after the fixed notice, so the triggering error text
                // appears in the popup.
                SimplePopup.Show(UntranslatedText.CreateFakeText("GAME CRASHED!"), UntranslatedText.CreateFakeText(sb.ToString()),
                                 669, 600, 400, options);
            }
        }

        /// <summary>
        /// Returns the cached object for the four preloaded paths. Any other path is loaded again
        /// on each call and never added to the cache.
        /// </summary>
        public static UnityEngine.Object LoadPrefab(string path)
        {
            if (PrefabCache.ContainsKey(path))
            {
                return PrefabCache[path];
            }
            return Resources.Load(path);
        }

        /// <summary>
        /// Uses Add, so a second call would throw on the duplicate keys; LoadAsync calls it once.
        /// </summary>
        private static void LoadPrefabCache()
        {
            PrefabCache.Add("Anim/AnimSpecialAction/Bombardment/BombardmentFire", Resources.Load("Anim/AnimSpecialAction/Bombardment/BombardmentFire"));
            PrefabCache.Add("Anim/AnimSpecialAction/Bombardment/BombardmentExplosion", Resources.Load("Anim/AnimSpecialAction/Bombardment/BombardmentExplosion"));
            PrefabCache.Add("Anim/AnimSpecialAction/Overseer/Overseer", Resources.Load("Anim/AnimSpecialAction/Overseer/Overseer"));
            PrefabCache.Add("Anim/AnimSpecialAction/Militia/Militia", Resources.Load("Anim/AnimSpecialAction/Militia/Militia"));
        }

        /// <summary>
        /// Removes the whole GameObject carrying each camera, with its children, immediately rather
        /// than at frame end. Cameras on inactive objects are not found, because
        /// GetComponentsInChildren is called without includeInactive.
        /// </summary>
        private void DestroyCamerasUnderObject(GameObject obj)
        {
            foreach (Camera c in obj.GetComponentsInChildren<Camera>())
            {
                UnityEngine.Object.DestroyImmediate(c.gameObject);
            }
        }
        /// <summary>
        /// A false return from SteamAPI_Init or an exception is only logged; startup continues
        /// either way.
        /// </summary>
        private void SetupSteam()
        {
            try
            {
                if (SteamAPIInterop.SteamAPI_Init() == false)
                {
                    DebugUtils.LogInfo("[STEAMWORKS] Call to 'SteamAPI_Init' failed!");
                }
            }
            catch (System.Exception e)
            {
                DebugUtils.LogInfo("[STEAMWORKS] Exception while setuping Steam of type '{0}': {1}",
                    e.GetType().Name, e.Message);
            }
        }

        private IEnumerator LoadAsync()
        {            
            // Waits one frame before doing any setup.
            yield return 0;

            // The true argument applies expensive quality changes immediately.
            QualitySettings.SetQualityLevel(5, true);

            SetupSteam();

            // Keeps this object, and every component added to it below, across scene loads.
            DontDestroyOnLoad(gameObject);

            // Must come before HideSplashScreen and CleanupDynamicHUDObjects, which use the two
            // roots it stores in HUDGeneral.
            InitHUDObjects(); //run this after load the basics
            FXManager fxManager = gameObject.AddComponent<FXManager>();
            // Takes the FXManager added on the line above, so that component must exist first.
            GameManager.CreateInstance(fxManager);
            TextManager.CreateInstance();
            TextManager.Instance.LoadLanguage("English");
            gameObject.AddComponent<CameraControls>();
            // AddComponent runs Awake at once on an active object, so these camera properties are
            // read only after CameraControls has been added.
            DontDestroyOnLoad(CameraControls.ParticlesCamera);
            DontDestroyOnLoad(CameraControls.MainCamera);
            DontDestroyOnLoad(CameraControls.BackgroundCamera);
            gameObject.AddComponent<DebugCommands>();
            gameObject.AddComponent<HUDMainMenu>();
            gameObject.AddComponent<HUDGeneral>();
            HUDGeneral.RootGameObject = gameObject;
            gameObject.AddComponent<HUDStoryDialog>();
            gameObject.AddComponent<MouseHitDetection>();
            gameObject.AddComponent<InputManagerAndCursor>();
            if (GeneralConfig.DisplayRuntimeStatsInConsole)
            {
                // RuntimeStats goes on the main camera's object rather than here, so Camera.main
                // must exist at this point.
                Camera.main.gameObject.AddComponent<RuntimeStats>();
            }
            gameObject.AddComponent<HUDVersion>();
            gameObject.AddComponent<CharacterTokenSelector>();
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            // Landscape only: both portrait rotations are disabled and both landscape ones
            // allowed.
            Screen.orientation = ScreenOrientation.AutoRotation;
            // Both checks only log errors. They run before the log callback is registered, so
            // those errors don't open the crash popup.
            ValidateGameplayConfigurationClasses();
            ValidateSerializableObjectsClasses();
            // Checks that StatsDisplayOrder has one entry per stat that StatUtils reports.
            DebugUtils.Assert(GeneralConfig.StatsDisplayOrder.Length == new List<Stat>(StatUtils.GetAvailableStats()).Count, "Length mismatch for StatsDisplayOrder!");

            // Registered only after setup, so the errors logged above cannot trigger the crash
            // dialog; Quit unregisters it.
            Application.RegisterLogCallback(LogCallback);

            //load all HUD screens
            Application.LoadLevelAdditive("BattleScreen");
            // Additive loads finish at the end of the frame, so their objects cannot be found
            // until after the yield below.
            Application.LoadLevelAdditive("Dashboard");
            Application.LoadLevelAdditive("ReportScreen");
            Application.LoadLevelAdditive("DialogScreenV2");
            Application.LoadLevelAdditive("CharacterScreen");
            Application.LoadLevelAdditive("TextTuto");
            Application.LoadLevelAdditive("Victory_defeat_screen");
            Application.LoadLevelAdditive("WorkshopScreen");
            Application.LoadLevelAdditive("RecruitementScreen");
            Application.LoadLevelAdditive("TransitionScreen");
            Application.LoadLevelAdditive("CharacterSelectionScreen");

            //load prefab cache
            LoadPrefabCache();

            yield return 0; //make sure that the scenes get loaded so that we don't have issues when trying to find the UI objects

            // Each root is kept across loads, stripped of cameras and hidden. A missing root
            // throws, which stops the coroutine. TextTutoRoot below is left active, and its
            // tutorial objects are then deactivated by TutorialManager.
            HUDGeneral.BattleScreenGameObject = SetupHUDGameObject("BattleScreen UI Root", true);
            HUDGeneral.HUDDashboardGameObject = SetupHUDGameObject("HUDDashboardRoot", true);
            HUDGeneral.ReportScreenGameObject = SetupHUDGameObject("ReportScreenUIRoot", true);
            HUDGeneral.VictoryScreenGameObject = SetupHUDGameObject("VictoryScreenUIRoot", true);
            HUDGeneral.DialogScreenGameObject = SetupHUDGameObject("UIRootDialogScreenV2", true);
            HUDGeneral.CharacterScreenGameObject = SetupHUDGameObject("UIRootCharacterScreen", true);
            HUDGeneral.CraftingScreenGameObject = SetupHUDGameObject("UIRootCraftingScreen", true);
            HUDGeneral.RecruitScreenGameObject = SetupHUDGameObject("UIRootRecruitementScreen", true);
            HUDGeneral.TransitionScreenGameObject = SetupHUDGameObject("TransitionScreenUIRoot", true);
            HUDGeneral.CharacterSelectionScreenGameObject = SetupHUDGameObject("UIRootCharacterSelectionScreen", true);
            HUDGeneral.TextTutoRoot = SetupHUDGameObject("TextTutoRoot", false);
            TutorialManager.DeactivateAllTutorialGameObjects();
            yield return 0;

            // Defaults apply only when no saved settings were applied: music 0.4, effects 0.75,
            // master 0.8, full screen at 1920x1080.
            if (LoadPlayerConfigData() == false)
            {
                //Set up the initial values.
                GeneralConfig.MusicVolume = 0.4f;
                GeneralConfig.SoundFXVolume = 0.75f;
                GeneralConfig.MasterVolume = 0.8f;
                GeneralConfig.IsFullScreen = true;
                Screen.SetResolution(1920, 1080, GeneralConfig.IsFullScreen);
            }

            GameManager.Instance.ShowMainMenu(false);

            // Done last, so the splash stays visible through the whole startup sequence.
            HideSplashScreen();            
        }

        /// <summary>
        /// This overload always deactivates the found object.
        /// </summary>
        private GameObject SetupHUDGameObject(string nameToFind)
        {
            return SetupHUDGameObject(nameToFind, true);
        }

        private GameObject SetupHUDGameObject(string nameToFind, bool deactivate)
        {
            // GameObject.Find returns only active objects, so each root must be active when its
            // scene loads.
            GameObject o = GameObject.Find(nameToFind);
            if (!o)
            {
                // The exception propagates out of LoadAsync and ends the coroutine, so later
                // startup steps never run.
                throw new System.Exception("HUD game object not found!");
            }
            DontDestroyOnLoad(o);
            DestroyCamerasUnderObject(o);
            if (deactivate)
            {
                o.SetActive(false);
            }
            return o;
        }

        private void HideSplashScreen()
        {
            // Transform.Find with a plain name searches only direct children of the static root;
            // if none is found, reading gameObject throws.
            GameObject go = HUDGeneral.HUDUIRootStaticZoom.transform.Find("SplashScreen").gameObject;
            go.SetActive(false);
        }

        /// <summary>
        /// Stops at the first matching attribute; inherited attributes are not considered because
        /// of the false argument.
        /// </summary>
        private bool HasAttribute(System.Reflection.FieldInfo fi, Type attributeType)
        {
            foreach (var attribute in fi.GetCustomAttributes(attributeType, false))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports every instance field, public or not, that lacks DoNotPersist. GetFields with
        /// these flags does not return private fields declared in base classes.
        /// </summary>
        private void ValidateGameplayConfigurationClasses()
        {
            List<Type> gameplayTypes = ConfigTypes.GetTypesAssignableFrom(typeof(IGameplayElementLogic));
            foreach (Type t in gameplayTypes)
            {
                if (t.IsInterface == false)
                {
                    System.Reflection.FieldInfo[] fields = t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    foreach (System.Reflection.FieldInfo fi in fields)
                    {
                        if (HasAttribute(fi, typeof(DoNotPersistAttribute)))
                        {
                            continue;
                        }
                        Debug.LogError(String.Format("IGameplayElementLogic class '{0}' has field '{1}'.  Please do not stock any state info in member fields!", t.Name, fi.Name));
                    }
                }
            }
        }

        /// <summary>
        /// A field passes if its type implements ISavedGameData or it carries DoNotPersist; every
        /// other instance field is logged.
        /// </summary>
        private void ValidateSerializableObjectsClasses()
        {
            List<Type> gameplayTypes = ConfigTypes.GetTypesAssignableFrom(typeof(ISerializableGameObject));
            foreach (Type t in gameplayTypes)
            {
                if (t.IsInterface == false)
                {
                    System.Reflection.FieldInfo[] fields = t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    foreach (System.Reflection.FieldInfo fi in fields)
                    {
                        if (typeof(ISavedGameData).IsAssignableFrom(fi.FieldType))
                        {
                            continue;
                        }
                        if (HasAttribute(fi, typeof(DoNotPersistAttribute)))
                        {
                            continue;
                        }
                        Debug.LogError(String.Format("ISerializableGameObject class '{0}' has field '{1}' that is not persisted!", t.Name, fi.Name));
                    }
                }
            }
        }

        /// <summary>
        /// The IsQuitting guard turns repeated calls, such as a second popup button press, into
        /// no-ops.
        /// </summary>
        public static void Quit()
        {
            if (IsQuitting == false)
            {
                IsQuitting = true;
                DebugUtils.LogInfo("Quitting Game");
                // Unregistering first keeps any log during shutdown from reaching LogCallback and
                // opening another popup.
                Application.RegisterLogCallback(null);                
                Application.Quit();
            }
        }

        /// <summary>
        /// Throws if either root is missing. The children present at this point are recorded as
        /// permanent, so anything added under the roots later counts as dynamic.
        /// </summary>
        private void InitHUDObjects()
        {
            HUDGeneral.HUDUIRootDynamicZoom = GameObject.Find("HUDUIRootDynamicZoom");
            if (!HUDGeneral.HUDUIRootDynamicZoom)
            {
                throw new System.Exception("'HUDUIRootDynamicZoom' object not found!");
            }
            DontDestroyOnLoad(HUDGeneral.HUDUIRootDynamicZoom);

            HUDGeneral.HUDUIRootStaticZoom = GameObject.Find("HUDUIRootStaticZoom");
            if (!HUDGeneral.HUDUIRootStaticZoom)
            {
                throw new System.Exception("'HUDUIRootStaticZoom' object not found!");
            }
            DontDestroyOnLoad(HUDGeneral.HUDUIRootStaticZoom);            

            //Collect all of the game objects that are under the static Root HUD to avoid destroying them when we cleanup the state
            foreach (Transform child in HUDGeneral.HUDUIRootStaticZoom.transform)
            {
                _hudObjectsNotToDestroy.Add(child.gameObject);
            }

            foreach (Transform child in HUDGeneral.HUDUIRootDynamicZoom.transform)
            {
                _hudObjectsNotToDestroy.Add(child.gameObject);
            }
        }

        /// <summary>
        /// Requires InitHUDObjects to have run. Destroy is deferred to the end of the frame, so the
        /// children being enumerated are not removed during the loop.
        /// </summary>
        public static void CleanupDynamicHUDObjects()
        {
            foreach (Transform child in HUDGeneral.HUDUIRootStaticZoom.transform)
            {
                if (_hudObjectsNotToDestroy.Contains(child.gameObject) == false)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
            foreach (Transform child in HUDGeneral.HUDUIRootDynamicZoom.transform)
            {
                if (_hudObjectsNotToDestroy.Contains(child.gameObject) == false)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Unity calls this every frame; until LoadAsync creates the GameManager, nothing is
        /// ticked.
        /// </summary>
        public void Update()
        {
            if (GameManager.IsInstantiated == true)
            {
                GameManager.Instance.Tick();
            }
        }
    }
}
