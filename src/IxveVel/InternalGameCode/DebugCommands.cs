/*
 * Reads debug keyboard shortcuts each frame, but only when GeneralConfig.EnableCheats is on.
 * Holding C and Shift while pressing E toggles CheatInputsEnabled; while it is on, single key
 * presses trigger game actions or flip static flags. Those static flags are shared with other
 * code: CameraControls reads CheatInputsEnabled and ShowFloorLevel to pick map-mode camera bounds,
 * and the h toggle disables the UI static zoom camera that CameraControls caches. Each action uses
 * GetKeyDown, so it fires once per press, not once per frame while held.
 */
using System;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class DebugCommands : MonoBehaviour
    {
        /// <summary>
        /// Floor display mode cycled by the f shortcut; any value other than Normal also switches
        /// camera clamping to map mode.
        /// </summary>
        public enum ShowFloorState
        {
            Normal,
            RemoveClouds,
        }


        private static ShowFloorState _showFloorLevel = ShowFloorState.Normal;
        public static ShowFloorState ShowFloorLevel { get { return _showFloorLevel; } set { _showFloorLevel = value; } }

        /// <summary>
        /// Gates every shortcut below the toggle, and also puts camera clamping into map mode.
        /// </summary>
        public static bool CheatInputsEnabled { get; set; }
        public static bool ShowMap { get; set; }
        /// <summary>
        /// Toggled by the 3 and h shortcuts.
        /// </summary>
        public static bool ThreeTavernsHack;
        public static bool HideHUD;

        private void Update()
        {
            if (GeneralConfig.EnableCheats)
            {
                // GetKey for C and Shift with GetKeyDown for E means that holding C and Shift and
                // tapping E toggles once per tap.
                if (Input.GetKey("c") && Input.GetKeyDown("e"))
                {
                    if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
                    {
                        CheatInputsEnabled = !CheatInputsEnabled;
                    }
                }

                if (CheatInputsEnabled)
                {
                    // v and k call CheckWinningOrLosingConditions with its two flags set one at a
                    // time.
                    if (Input.GetKeyDown("v"))
                    {
                        GameManager.Instance.CheckWinningOrLosingConditions(true, false);
                    }
                    if (Input.GetKeyDown("k"))
                    {
                        GameManager.Instance.CheckWinningOrLosingConditions(false, true);
                    }

                    // Cycles between the two floor states, then refreshes hotspot visuals so the
                    // change shows at once.
                    if (Input.GetKeyDown("f"))
                    {
                        switch (ShowFloorLevel)
                        {
                            case ShowFloorState.Normal:
                                ShowFloorLevel = ShowFloorState.RemoveClouds;
                                break;
                            case ShowFloorState.RemoveClouds:
                                ShowFloorLevel = ShowFloorState.Normal;
                                break;
                        }
                        GameManager.Instance.UpdateHotspotsVisuals();
                    }
                    if (Input.GetKeyDown("r"))
                    {
                        RecruitLevel1();
                    }
                    if (Input.GetKeyDown("m"))
                    {
                        ShowMap = !ShowMap;
                    }
                    if (Input.GetKeyDown("i"))
                    {
                        AddItems();
                    }
                    if (Input.GetKeyDown("t"))
                    {
                        ToggleTextMode();
                    }
                    if (Input.GetKeyDown("y"))
                    {
                        // y reloads the English language.
                        TextManager.Instance.LoadLanguage("English");
                    }
                    if (Input.GetKeyDown("l"))
                    {
                        // Adds 500 to each of leadership, food and scraps.
                        GameManager.Instance.ModifyCurrentLeadership(500);
                        GameManager.Instance.ModifyCurrentFood(500);
                        GameManager.Instance.ModifyCurrentScraps(500);
                    }
                    if (Input.GetKeyDown("q"))
                    {
                        PerformTests();
                    }
                    if (Input.GetKeyDown("b"))
                    {
                        // Toggles the battle screen: closes it if open, opens it otherwise.
                        if ((NGUIBattleScreen.Instance.IsUIOpened))
                        {
                            NGUIBattleScreen.Instance.CloseUI();
                        }
                        else
                        {
                            NGUIBattleScreen.Instance.OpenUI();
                        }
                    }

                    if (Input.GetKeyDown("2"))
                    {
                        Gain10XPEveryone();
                    }

                    if (Input.GetKeyDown("3"))
                    {
                        ThreeTavernsHack = !ThreeTavernsHack;
                    }

                    if (Input.GetKeyDown("h"))
                    {
                        // Hides the cursor and disables the UI static zoom camera, and the next
                        // press restores both; the camera is found by name on first use.
                        HideHUD = !HideHUD;
                        Screen.showCursor = !HideHUD;
                        CameraControls.UIStaticZoomCamera.enabled = !HideHUD;
                    }
                }
            }
        }

        /// <summary>
        /// Cycles Normal, DisplayIds, Asterix and back to Normal; any other current mode throws.
        /// </summary>
        private void ToggleTextMode()
        {
            TextManager.TextManagerMode currentMode = TextManager.Instance.GetTextManagerMode();
            TextManager.TextManagerMode newMode;
            switch (currentMode)
            {
                case TextManager.TextManagerMode.Normal:
                    newMode = TextManager.TextManagerMode.DisplayIds;
                    break;
                case TextManager.TextManagerMode.DisplayIds:
                    newMode = TextManager.TextManagerMode.Asterix;
                    break;
                case TextManager.TextManagerMode.Asterix:
                    newMode = TextManager.TextManagerMode.Normal;
                    break;
                default:
                    throw new Exception("Invalid text mode!");
            }
            TextManager.Instance.SetTextManagerMode(newMode);
        }

        /// <summary>
        /// Gives 10 XP to each character in the people list.
        /// </summary>
        private void Gain10XPEveryone()
        {
            foreach (ICharacterState character in GameManager.Instance.GetPeopleList())
            {
                character.GainXP(10);
            }
        }

        /// <summary>
        /// Runs only if the displayed leadership covers the action's cost. The loop overwrites hot
        /// on every pass, so the target is the main hotspot of the sector linked to the last
        /// character's location; with no characters hot stays null and nothing happens. Each
        /// character must be a CharacterStateInternal or the cast throws.
        /// </summary>
        private void RecruitLevel1()
        {
            RecruitActionLevel1 rec = new RecruitActionLevel1();

            if (GameManager.Instance.CurrentLeadershipDisplay >= rec.ActionCost)
            {
                IHotspotState hot = null;

                foreach (ICharacterState character in GameManager.Instance.GetPeopleList())
                {
                    hot = ((CharacterStateInternal)character).Location.GetLinkedSector.MainHotspot;
                }

                if (hot != null)
                {
                    rec.PerformAction(hot);
                }
            }
        }

        /// <summary>
        /// Adds one new instance of each of 22 item types to the global inventory; each press adds
        /// another full set.
        /// </summary>
        private void AddItems()
        {
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new AxeBloodySpray());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Banner());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Bayonet());
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new BigWrench());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new ChainShirt());
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new CombatKnife());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new ElectroBomb());


            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Maps());
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new MedicKit());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Pistol());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Rapier());
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Revolver());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Shotgun());
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Spyglass());
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Syringe());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new ToolKit());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new WeldingGoggles());
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new Zweihander());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new PaddedArmor());
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new FullPlate());

            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new MolotovCocktail());
            GameManager.Instance.CreateItemAndAddItemToGlobalInventory(new FragGrenade());
        }

        private void TestWorldPositionToCoord(Coord inputCoord)
        {
        }

        private void PerformTests()
        {
            TestWorldPositionToCoord(new Coord(5, 5));
            TestWorldPositionToCoord(new Coord(6, 7));
            TestWorldPositionToCoord(new Coord(10, 10));
            TestWorldPositionToCoord(new Coord(3, 30));
        }
    }
}
