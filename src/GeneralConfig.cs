/*
 * Central static configuration. It holds save file names, debug switches, map names and their
 * level mapping, UI colors and sizes, camera limits and the isometric room geometry. The rest of
 * the game reads most values directly as static fields. The methods translate between map names
 * and MapLevels, build save-file and transition object names, and choose a font size by device
 * type. MapLevelEnumToMapName depends on GameMaps and MapTextNameToLevelEnum agreeing, so a new
 * map needs a name field, an entry in GameMaps and a branch in the mapping.
 */
using IxveVel.InternalGameCode;
using IxveVel.InternalGameCode.Utils;
using IxveVel.Public;
using UnityEngine;

/// <summary>
/// Contains a general/global game configuration.
/// </summary>
public class GeneralConfig
{
    public const string AutoFileName = "SC.save.AutoSave.xml";
    public const string QuickFileName = "SC.save.QuickSave.xml";
    /// <summary>
    /// GenerateSaveFileName inserts the save name at {0}, so "Slot1" gives SC.save.Slot1.xml.
    /// </summary>
    public const string SaveFileNamePattern = "SC.save.{0}.xml";
    public static bool DisableCatEvents = true;
    public static bool EnableCheats = true;
    public static bool DisplayRuntimeStatsInConsole = true;
    public static bool DisplayFPSOnScreen = true;
    public static bool DisplayGameplayDebugInfoInConsole = true;
    public static bool ShowInvalidRoomTypeErrorInConsole = false;
    public static bool ShowInvalidRoomsLayoutErrorsInConsole = true;
    public static bool DisplayTranslationWordCount = false;
    public static string TutorialMapName = "Map0";
    public static string Map1Name = "Map1";
    /// <summary>
    /// Map names are not formatted uniformly (Map02, but Map6), so code must compare against these
    /// fields rather than build names from level numbers.
    /// </summary>
    public static string Map2Name = "Map02";
    public static string Map3Name = "Map03";
    public static string Map4Name = "Map04";
    public static string Map5Name = "Map05";
    public static string Map6Name = "Map6";
    public static string Map7Name = "Map7";
    /// <summary>
    /// Built once from the name fields during static initialization. Reassigning a name field later
    /// leaves this array unchanged, while MapTextNameToLevelEnum reads the fields directly.
    /// </summary>
    public static string[] GameMaps = new[]{TutorialMapName, Map1Name, Map2Name, Map3Name, Map4Name, Map5Name, Map6Name, Map7Name};
    // Resource display
    public const bool DisplayUndergrowthByDefault = true;
    public static Color InfoScreenColor = new Color(0.4f, 0.4f, 0.4f, 0.7f);
    public static int InfoScreenPadding = 10;
    public static float CinematicDialogPanesShowSpeed = 3.0f;
    public static Color CinematicBackgroundOverlay = new Color(0f,0f,0f, 0.35f);
    public static Color FoodProgressBarColor;
    public static Color ScrapsProgressBarColor;
    public static Color LeadershipProgressBarColor;
    public static Color DialogGrayedOutCharacterColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public static float CinematicPaneHeight = 150;
    public static float CinematicPanelHeightTuto = 125;
    // Camera stuff
    public const float ZoomToRoomTimeSec = 0.5f;
    public const float ZoomToRoomCameraOrthoSize = 35f; 
    public const float ZoomToRoomCameraVerticalScreenOffset = .6f;
    public const float UnzoomedRoomsAlpha = 1f;
    // Threat level config
    public const float ThreatLevelGlowRate = 1.2f;
    public const float ThreatLevelArrowMoveRate = 0.8f;
    public const float ThreatArrowSpriteScaling = 0.7f;
    // Sector highlight config
    public static Color SectorHighlightNormal = ColorUtils.ColorFromHex(0x0085DE);
    public static Color SectorHighlightEnemy = ColorUtils.ColorFromHex(0xA80000);
    /// <summary>
    /// Color is a struct, so this copies the value at initialization. Changing SectorHighlightEnemy
    /// afterwards does not change this field.
    /// </summary>
    public static Color AdjacentSectorHighlightEnemy = SectorHighlightEnemy;
    public static Color AdjacentSectorHighlightNonEnemy = SectorHighlightNormal;
    public static Color SpecialBuildingsHighlight = SectorHighlightNormal;

    public static float MusicVolume { get; set; }
    public static float SoundFXVolume { get; set; }
    public static float MasterVolume { get; set; }

    // UI Set
    private static UISet _uiSetToUse = new DefaultUISet();

    public const float UIScaleFactor = 0.6f;

    public static IGameLogic GetGameConfig()
    {
        return new GameConfig();
    }

    public static string GetStartingMap()
    {
        return TutorialMapName;
    }

    public static string GenerateSaveFileName(string name)
    {
        return string.Format(SaveFileNamePattern, name);
    }

    public static MapLevels MapTextNameToLevelEnum(string name)
    {
        // Uses exact, case-sensitive string comparison. An unknown name logs an error and returns
        // Level_Unknown instead of throwing.
        if (name == TutorialMapName)
        {
            return MapLevels.Level00_Tutorial;
        }
        else if (name == Map1Name)
        {
            return MapLevels.Level01;
        }
        else if (name == Map2Name)
        {
            return MapLevels.Level02;
        }
        else if (name == Map3Name)
        {
            return MapLevels.Level03;
        }
        else if (name == Map4Name)
        {
            return MapLevels.Level04;
        }
        else if (name == Map5Name)
        {
            return MapLevels.Level05;
        }
        else if (name == Map6Name)
        {
            return MapLevels.Level06;
        }
        else if (name == Map7Name)
        {
            return MapLevels.Level07;
        }

        DebugUtils.LogError("Could not associate map '{0}' with any known level.", name);
        return MapLevels.Level_Unknown;
    }

    public static string MapLevelEnumToMapName(MapLevels level)
    {
        // Performs a reverse lookup by running each GameMaps entry through the forward mapping, so
        // a level without a name in GameMaps logs an error and returns null.
        foreach (string mapTextName in GameMaps)
        {
            if (MapTextNameToLevelEnum(mapTextName) == level)
            {
                return mapTextName;
            }
        }

        DebugUtils.LogError("Could not associate MapLevel={0} with any known map.", level);
        return null;
    }

    /// <summary>
    /// End of level is: Prefixed by "EndOfLevel" suffixed by levelValue
    /// </summary>
    public static string GetTransitionPanelGameObjectNameForEndOfLevel(MapLevels level)
    {
        // Uses the enum's integer value, so the object name depends on the numeric values in
        // MapLevels, not on the map's text name.
        return string.Format("EndOfLevel{0}", (int)level);
    }

    public static bool IsFullScreen { get; set; }

    public static UISet GetUISetToUse()
    {
        return _uiSetToUse;
    }

    public static int GetFontSize()
    {
        // Handheld devices get double the desktop font size: 36 versus 18.
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            return 36;
        }
        else
        {
            return 18;
        }
    }

    /// <summary>
    /// The length of the border of a room, in pixels.
    /// </summary>
    public const float CubeBorderLengthPx = 121.5f;

    public static float IsometricCellHalfWidthPx
    {
        // This is a 30-degree isometric projection. With a 121.5 px border, the half width is
        // 121.5 × cos 30° ≈ 105.2 px and the half height is 121.5 × sin 30° = 60.75 px.
        get { return CubeBorderLengthPx * Mathf.Cos(Mathf.PI / 6f); }
    }

    public static float IsometricCellHalfHeightPx
    {
        get { return CubeBorderLengthPx * Mathf.Sin(Mathf.PI / 6f); }
    }

    public const int PixelsPerWorldUnit = 100;

    /// <summary>
    /// The length of the room borders, in world units.
    /// </summary>
    public static float CubeBorderLengthInWorldUnits
    {
        // Hard-coded to equal CubeBorderLengthPx / PixelsPerWorldUnit (121.5 / 100), so both must
        // change together.
        get { return 1.215f; }
    }

    public static float IsometricCellHalfWidthInWorldUnits
    {
        // Divides by 100 pixels per unit, giving about 1.052 world units; the matching height
        // property gives 0.6075.
        get { return IsometricCellHalfWidthPx / PixelsPerWorldUnit; }
    }

    public static float IsometricCellHalfHeightInWorldUnits
    {
        get { return IsometricCellHalfHeightPx / PixelsPerWorldUnit; }
    }

    public const float CameraDefaultOrthoSize = 45;
    public const float CameraMaxOrthoSize = 110;
    public const float CameraMaxOrthoSizeForFullHUD = 70;
    public const float CameraMinOrthoSize = 30;
    public const float CameraZoomSpeed_Mouse = 15;
    /// <summary>
    /// 2f makes this a float division, about 0.133. With 2 / 15 it would be integer division and
    /// evaluate to 0.
    /// </summary>
    public const float CameraZoomSpeed_Touch = 2f / 15;

    public const float SpriteSizeSanityCheckThreshold = 0.03f;
    // Minimap config
    public static Color MinimapOwnedRoomColor = ColorFromRGB(56, 185, 249);
    public static Color MinimapContestedRoomColor = ColorFromRGB(8, 137, 201);
    public static Color MinimapGradientStartColor = Color.yellow;
    public static Color MinimapGradientEndColor = Color.red;
    public static int MinimapGradientMaxValueCap = 0;
    public static Vector3 CameraStartingPosition = new Vector3(0, 0, -10);
    public readonly static bool DisplaySteam = false;

    public static Color ColorFromRGB(byte r,byte g, byte b)
    {
        // Scales each 0–255 byte to Unity's 0–1 float range and leaves alpha at 1. For example, 56
        // becomes about 0.22.
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    /// <summary>
    /// Same four stats that BaseItem's automatic description supports, in the order Combat,
    /// Mechanics, Leadership, Medicine.
    /// </summary>
    public static Stat[] StatsDisplayOrder = new[] { Stat.Combat, Stat.Mechanics, Stat.Leadership, Stat.Medicine };
    public static bool DisplayEmptyStats = true;
    public static bool Show3DBackground = false;

    public static Font CreditsFont;
}
