/*
 * Runs the full-screen battle dialog for one OngoingBattleState. OpenBattle adds the component to
 * the HUD root, keeps it in a static slot and lays out ally and enemy figurines in their
 * background rectangles. OnOpen wires the NGUI buttons and shields, and OnClose tears them down
 * and clears the static slot. While the dialog is open, OnGUI drives BattleLoop, which refreshes
 * shields and figurines, enables buttons from the battle and tutorial state, and settles the
 * outcome once the battle ends. The static button handlers act through _openedBattleScreen, so
 * they need a screen to be open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxveVel.Public;

namespace IxveVel.InternalGameCode
{
    public class HUDBattleScreen : HUDDialogBase
    {
		private const int MarginLeft = 200;
        private const int ButtonsPadding = 20;

        /// <summary>
        /// Textures shared by every instance and loaded in the static constructor.
        /// </summary>
        private static Texture2D TextureTopBorder;
        private static Texture2D TextureBottomBorder;
        private static Texture2D TextureBG;

        /// <summary>
        /// When true, BattleLoop disables the Attack, Use Item and Withdraw buttons.
        /// </summary>
        private bool _showItemsScreen = false;

        protected OngoingBattleState _openedBattle;
        /// <summary>
        /// The single screen the static button handlers act on; OpenBattle sets it and CloseBattle
        /// clears it.
        /// </summary>
        private static HUDBattleScreen _openedBattleScreen = null;

        private GameObject _itemBox;

		/// <summary>
		/// Static references found in OpenUI among the battle screen's children and cleared in
		/// CloseUI; BattleLoop reads them, so it depends on OpenUI having run.
		/// </summary>
		private static CombatShieldsScript _enemyShield;
		private static CombatShieldsScript _alliesShield;

        /// <summary>
        /// Unequipped battle consumables, fetched on open and again when the item box closes; an
        /// empty list keeps Use Item disabled.
        /// </summary>
        private List<IItemState> availableItems;

        /// <summary>
        /// Runs once, before the type is first used; Clamp stops the textures from repeating at
        /// their edges.
        /// </summary>
        static HUDBattleScreen()
        {
            TextureTopBorder = Resources.Load<Texture2D>("BattleScreen/Bordure_Top");
            TextureBottomBorder = Resources.Load<Texture2D>("BattleScreen/Bordure_Bottom");
            TextureBG = Resources.Load<Texture2D>("BattleScreen/BG");

            TextureTopBorder.wrapMode = TextureWrapMode.Clamp;
            TextureBottomBorder.wrapMode = TextureWrapMode.Clamp;
            TextureBG.wrapMode = TextureWrapMode.Clamp;

        }

        #region HUDDialogBase implementation

        protected override bool IsShown()
        {
            return true;
        }

        public override bool ShowCloseButton
        {
            get { return false; }
        }

        protected override bool ShouldDestroyScriptAfterClose
        {
            get { return true; }
        }

        /// <summary>
        /// Map overlays stay off for the whole battle and are turned back on in OnClose.
        /// </summary>
        protected override void OnOpen()
        {
            base.OnOpen();
            HUDGeneral.DisableMapOverlays = true;

            availableItems = GetAvailableBattleItems();
            
            // Cached so the static item button handlers can show and hide the box.
            _itemBox = NGUIBattleScreen.Instance.GetObject("Panel/ItemBox");

            OpenUI();
        }


        /// <summary>
        /// Order matters: the UI and its shield references go first, then the static screen slot is
        /// cleared, then the item list and overlays are reset.
        /// </summary>
        protected override void OnClose()
        {
            CloseUI();
            CloseBattle();
            
            availableItems.Clear();
            HUDGeneral.DisableMapOverlays = false;
        }

        /// <summary>
        /// Returns the battle room as the only hotspot to zoom on, or null when the battle has no
        /// internal state.
        /// </summary>
        protected override List<IHotspotState> ZoomToRoom()
        {
            // Just zoom on the current event room
            if (_openedBattle.InternalState != null)
            {
                return new List<IHotspotState>(new IHotspotState[] { _openedBattle.InternalState.BattleLocation });
            }

            return null;
        }

        public override Rect WindowOuterRect
        {
            get { return HUDGeneral.CreateScreenRect(0.0f, 0.0f, 1.0f, 1.0f, 0.0f); }
        }

        #endregion



        #region Drawing


        private GUIStyle GetNoPaddingLabelStyle()
        {
            return new GUIStyle(GUI.skin.label)
            {
                padding = new RectOffset(0, 0, 0, 0),
                margin = new RectOffset(0, 0, 0, 0)
            };
        }

        private GUIStyle GetBigLabelStyle()
        {
            return new GUIStyle(GUI.skin.label)
            {
                fontSize = 30
            };
        }

        private static GameObject _enemyPrefab;
        /// <summary>
        /// Loaded on first access and cached; the caller, SetupDisplayFigurinesList, asserts that
        /// the prefab was found.
        /// </summary>
        private static GameObject EnemyPrefab
        {
            get
            {
                if (_enemyPrefab == null)
                {
                    _enemyPrefab = (GameObject)Resources.Load(@"Prefab/Enemy");
                }
                return _enemyPrefab;
            }
        }
        private static GameObject _allyPrefab;
        private static GameObject AllyPrefab
        {
            get
            {
                if (_allyPrefab == null)
                {
                    _allyPrefab = (GameObject)Resources.Load(@"Prefab/Character");                    
                }
                return _allyPrefab;
            }
        }

        /// <summary>
        /// Clears the allies or enemies rectangle and places one prefab instance per figurine in a
        /// grid of cells sized to fill it.
        /// </summary>
        private void SetupDisplayFigurinesList(List<BattleFigurine> figurines, bool isMonster)
        {
            GameObject prefab = isMonster ? EnemyPrefab : AllyPrefab;
            DebugUtils.Assert(prefab != null, "Could not find prefab!");
            UISprite backgroundSprite = null;

            if (isMonster)
            {
                GameObject enemiesRect = HUDGeneral.BattleScreenGameObject.transform.Find("Panel/EnemiesRect").gameObject;
                ClearChildObjects(enemiesRect.transform);
                backgroundSprite = enemiesRect.GetComponent<UISprite>();
            }
            else
            {
                GameObject alliesRect = HUDGeneral.BattleScreenGameObject.transform.Find("Panel/AlliesRect").gameObject;
                ClearChildObjects(alliesRect.transform);
                backgroundSprite = alliesRect.GetComponent<UISprite>();
            }

            Bounds backgroundBounds = NGUIMath.CalculateAbsoluteWidgetBounds(backgroundSprite.transform);
            
            // Brute force an acceptable layout
            float size = backgroundBounds.size.y;
            // Starting from one line, the search tries 2 to 5 lines and keeps adding lines while
            // the cell size grows, stopping at the first count that gives no improvement. Example:
            // a 600 by 200 area with 12 figurines gives 50 for one line, 100 for two lines of 6
            // columns and 66.7 for three, so it settles on two lines of 100-wide cells.
            int numLines = 1;
            // With an empty list the division gives infinity, Min keeps the area height, and the
            // placement loop adds nothing.
            float currentSize = Mathf.Min(backgroundBounds.size.x / figurines.Count, size);
            for (int i = 2; i <= 5; i++)
            {
                float currentHeight = size / i;
                int numColumns = Mathf.CeilToInt((float)figurines.Count / i);
                float candidateSize = Mathf.Min(backgroundBounds.size.x / numColumns, currentHeight);
                if (candidateSize > currentSize)
                {
                    currentSize = candidateSize;
                    numLines = i;
                }
                else
                {
                    break;
                }
            }

            // Add figurines
            int numItemsPerLine = Mathf.FloorToInt(backgroundBounds.size.x / currentSize);
            // Columns per line follow from the chosen cell width (for example floor(600 / 100) =
            // 6); figurines fill each line left to right and stop once the list is used up.
            int index = 0;
            for (int line = 1; line <= numLines; line++)
            {
                for (int column = 0; column < numItemsPerLine; column++)
                {
                    if (index >= figurines.Count)
                    {
                        break;
                    }

                    BattleFigurine battleFigurine = figurines[index];
                    
                    // Each cell is currentSize wide and takes an equal share of the height.
                    Vector2 targetSize = new Vector2(currentSize, size / numLines);
                    // Lines count from 1, so the y offset reaches the top edge of the cell above
                    // the bounds' minimum corner; InitFigurine then shifts the figurine right and
                    // down by half its size.
                    Vector2 position = (Vector2)( backgroundBounds.min + new Vector3(targetSize.x * column, targetSize.y * line));
                    InitFigurine(battleFigurine, backgroundSprite, prefab, targetSize, position);
                    
                    index++;
                }
            }
        }

        /// <summary>
        /// Target of the NGUI click delegate built in InitFigurine, which looks it up by name and
        /// passes the figurine as a boxed object, so renaming it or changing its signature breaks
        /// the buttons. Only allies can become the selected blocker; clicks on monsters are
        /// ignored.
        /// </summary>
        public void ChangeBlocker(object boxedFigurine)
        {
            BattleFigurine figurine = (BattleFigurine)boxedFigurine;
            if (!figurine.IsMonster)
            {
                _openedBattle.SelectedBlocker = figurine;
            }
        }

        /// <summary>
        /// Children are gathered first and then destroyed; Destroy is deferred, so the old objects
        /// stay in the hierarchy until the end of the frame.
        /// </summary>
        private void ClearChildObjects(Transform parent)
        {
            List<Transform> tmp = new List<Transform>();
            foreach (Transform child in parent)
            {
                tmp.Add(child);
            }
            foreach (Transform child in tmp)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Turns off both combat shield objects under each figurine and skips any shield a figurine
        /// lacks.
        /// </summary>
        private void HideFigurineShields(List<BattleFigurine> figurines)
        {
            foreach (BattleFigurine figurine in figurines)
            {
                Transform figurineEnemyShield = figurine.GameObject.transform.Find("CharacterGroup/EnemyShieldCombat");
                if (figurineEnemyShield != null)
                {
                    figurineEnemyShield.gameObject.SetActive(false);
                }
                Transform figurineLifeShield = figurine.GameObject.transform.Find("CharacterGroup/LifeShieldCombat");
                if (figurineLifeShield != null)
                {
                    figurineLifeShield.gameObject.SetActive(false);
                }
            }
        }

        private void HideAllFigurineShields()
        {
            HideFigurineShields(_openedBattle.SortedAllies);
            HideFigurineShields(_openedBattle.SortedEnemies);
        }

        /// <summary>
        /// Builds one figurine under the rectangle: it scales the figurine to fit the cell,
        /// positions it, fills the icon, the name and, for allies, the item textures, then wires
        /// the click to ChangeBlocker. The created root is stored on the figurine, where
        /// UpdateFigurine and HideFigurineShields later need it.
        /// </summary>
        private void InitFigurine(BattleFigurine battleFigurine, UISprite rectangleSprite, GameObject prefab, Vector2 targetSize, Vector2 position)
        {
            // Instantiate the prefab containing the figurine info
            GameObject root = NGUITools.AddChild(rectangleSprite.gameObject, prefab);
            DebugUtils.Assert(root != null, "Could not instantiate prefab!");

            // Reveal the prefab
            root.SetActive(true);

            // Get the hitbox
            GameObject hitbox = root.transform.Find("CharacterGroup/Hitbox").gameObject;
            UIButton button = hitbox.GetComponent<UIButton>();

            // Set scale
            Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(hitbox.GetComponent<UISprite>().transform);
            float widthScale = targetSize.x / bounds.size.x;
            float heightScale = targetSize.y / bounds.size.y;
            // Using the smaller ratio keeps proportions and fits both sides: a 200 by 150 hitbox
            // in a 100 by 100 cell gets min(0.5, 0.67) = 0.5.
            root.transform.localScale = Vector3.one * Mathf.Min(heightScale, widthScale);

            // Set location
            bounds = NGUIMath.CalculateAbsoluteWidgetBounds(hitbox.GetComponent<UISprite>().transform);
            // The bounds are measured again after scaling, so these half-size offsets use the
            // scaled size.
            float xPos = bounds.size.x / 2.0f;
            float yPos = -bounds.size.y / 2.0f;
            root.transform.position = position + new Vector2(xPos, yPos);

            // Setup figurine icon
            UI2DSprite icon = root.transform.Find("CharacterGroup/CharacterToken").GetComponent<UI2DSprite>();
            icon.sprite2D = TextureToSprite(battleFigurine.Texture);

            // Setup Name text
            UILabel pnjName = root.transform.Find("CharacterGroup/Character Name/Name").GetComponent<UILabel>();
            pnjName.text = battleFigurine.DisplayName;

            // Setup Items
            if (!battleFigurine.IsMonster)
            {
                UITexture item1 = root.transform.Find("CharacterGroup/Item1").GetComponent<UITexture>();
                item1.mainTexture = battleFigurine.ItemTexture1;

                UITexture item2 = root.transform.Find("CharacterGroup/Item2").GetComponent<UITexture>();
                item2.mainTexture = battleFigurine.ItemTexture2;
            }

            // Setup button
            EventDelegate newDelegate = new EventDelegate(this, "ChangeBlocker");
            // The delegate's first parameter carries the figurine to ChangeBlocker.
            newDelegate.parameters[0].value = battleFigurine;
            EventDelegate.Set(button.onClick, newDelegate);


            // Save pointers
            battleFigurine.GameObject = root;
        }

        /// <summary>
        /// Called on every BattleLoop pass: it grays out disabled tokens, marks the selected
        /// blocker among allies, and sets the life bar and its number.
        /// </summary>
        private void UpdateFigurine(BattleFigurine figurine)
        {
            // Update rendering
            if (!figurine.Enabled)
            {
                figurine.GameObject.transform.Find("CharacterGroup/CharacterToken").GetComponent<UI2DSprite>().color = Color.gray;
            }

            if (!figurine.IsMonster)
            {
                figurine.GameObject.transform.Find("CharacterGroup/Blocker").gameObject.SetActive(figurine == _openedBattle.SelectedBlocker);
            }

            if (figurine.IsMonster)
            {

				UISprite filler = figurine.GameObject.transform.Find("CharacterGroup/EnemyShieldCombatAnchored/EnemyShieldCombatNGUI/LifeBar").GetComponent<UISprite>();
                // The fill is the share of points left; for example, 30 of 120 gives 0.25.
                float ratio = (float)figurine.CombatPoints / (float)figurine.MaxCombatPoints;
                filler.fillAmount = ratio;

                UILabel label = figurine.GameObject.transform.Find("CharacterGroup/EnemyShieldCombatAnchored/EnemyShieldCombatNGUI/CombatPoints").GetComponent<UILabel>();
                // The number is drawn one depth above the bar so it stays visible over it.
                label.depth = filler.gameObject.GetComponent<UISprite>().depth + 1;
                label.text = figurine.CombatPoints.ToString();
            }
            else
            {
                UISprite filler = figurine.GameObject.transform.Find("CharacterGroup/LifeShieldCombatAnchored/LifeShieldCombatNGUI/LifeBar").GetComponent<UISprite>();
                float ratio = (float)figurine.CombatPoints / (float)figurine.MaxCombatPoints;
                filler.fillAmount = ratio;

                UILabel label = figurine.GameObject.transform.Find("CharacterGroup/LifeShieldCombatAnchored/LifeShieldCombatNGUI/CombatPoints").GetComponent<UILabel>();
                label.depth = filler.gameObject.GetComponent<UISprite>().depth + 1;
                label.text = figurine.CombatPoints.ToString();
            }
        }

        private GameObject GetWinPanel()
        {
            return HUDGeneral.BattleScreenGameObject.transform.Find("Panel/WINBorder").gameObject;
        }

        private GameObject GetLosePanel()
        {
            return HUDGeneral.BattleScreenGameObject.transform.Find("Panel/LOSEBorder").gameObject;
        }

        public static UIButton RecruitButton
        {
            get;
            set;
        }

        public static UIButton AttackButton
        {
            get;
            set;
        }


        public static UIButton UseItemButton
        {
            get;
            set;
        }

        public static UIButton WithdrawButton
        {
            get;
            set;
        }

        public static UIButton CloseItemButton
        {
            get;
            set;
        }

        /// <summary>
        /// Setting IsWaiting first makes BattleLoop disable the Attack, Use Item and Withdraw
        /// buttons while the turn is processed.
        /// </summary>
        public static void AttackButtonClick()
        {
            if (AttackButton.isEnabled)
            {
                _openedBattleScreen._openedBattle.IsWaiting = true;

                // game logic
                _openedBattleScreen._openedBattle.PerformBattleTurnStart();

                // update the damage
                _openedBattleScreen._openedBattle.UpdateDamageMinMaxValues();

                _openedBattleScreen._openedBattle.CheckIfBlockingCharacterCanDie();
            }
        }

        public static void CloseItemButtonClick()
        {
            if (CloseItemButton.isEnabled)
            {
                _openedBattleScreen._itemBox.SetActive(false);
                // Refreshing the list when the box closes lets the Use Item button follow what is
                // left in the inventory.
                _openedBattleScreen.availableItems = GetAvailableBattleItems();
            }

        }

        public static void UseItemButtonClick()
        {
            if (UseItemButton.isEnabled)
            {
                GameManager.Instance.PlayOneShotSound(SoundsConfig.ClickOnUseItemAudioClip());
                // The ItemBox component sits two levels above the item box object; its list is
                // filled before the box is shown.
                _openedBattleScreen._itemBox.transform.parent.parent.GetComponent<ItemBox>().PopulateBattleItemList();
                _openedBattleScreen._itemBox.SetActive(true);
            }
        }

        public static void WithdrawButtonClick()
        {
            if (WithdrawButton.isEnabled)
            {
                GameManager.Instance.PlayOneShotSound(SoundsConfig.WithdrawAudioClip());

                // avoid infinite "myself.ClosePopup()" in the callback
                OngoingBattleState battle = _openedBattleScreen._openedBattle;

                // close self
                _openedBattleScreen.ClosePopup();

                // process withdraw
                GameManager.Instance.WithdrawFromBattle(battle);
            }
        }

        //Used in the HUD, only item of type BattleConsumable
        public static List<IItemState> GetAvailableBattleItems()
        {
            // Builds a new list on each call holding only items whose type is BattleConsumable;
            // the list is empty when none match.
            List<IItemState> availableItems = new List<IItemState>();

            foreach (ItemStateInternal item in GameManager.Instance.GetUnequippedItems())
            {
                if (item.ItemLogic.ItemType == ItemType.BattleConsumable)
                    availableItems.Add(item);
            }

            return availableItems;
        }

        /// <summary>
        /// Draws the battle's item message centred with the large label style, or nothing when the
        /// message is empty. Example: a 400 by 40 label on a 1920 by 1080 screen goes at (760,
        /// 520).
        /// </summary>
        private void DisplayItemUseMessage(OngoingBattleState battle)
        {
            if (string.IsNullOrEmpty(battle.ItemUseMessage))
                return;

            GUIStyle style = GetBigLabelStyle();
            GUIContent content = new GUIContent(battle.ItemUseMessage);
            Vector2 size = style.CalcSize(content);
            Rect pos = new Rect((Screen.width - size.x) / 2.0f, Screen.height / 2.0f - size.y / 2.0f, size.x, size.y);
            GUI.Label(pos, content, style);
        }

        #endregion



        /// <summary>
        /// Called from OnGUI while the dialog is open, possibly several times per frame. The
        /// outcome block runs only once, because FinalOutcome leaves Unknown as soon as it is set,
        /// so the sound, panel and leadership reward are not repeated.
        /// </summary>
        private void BattleLoop(BattleStateInternal battleState)
        {
			// Each shield shows the current total points against the total at the start of the
			// fight.
			_enemyShield.SetValue(_openedBattle.GetTotalEnemyPoints(), _openedBattle.EnemiesPointAtStartOfFight);
			_alliesShield.SetValue(_openedBattle.GetTotalAlliesPoints(), _openedBattle.AlliesPointAtStartOfFight);

            _openedBattle.CheckIfBlockingCharacterCanDie();
            UpdateFigurines();
            bool battleHasEnded = _openedBattle.HasEnded();

            // All three buttons switch off while a tutorial popup blocks, while the item screen
            // flag is set, after the battle ends, or while a turn is being processed. Use Item
            // also needs the battle to allow items and at least one consumable.
            AttackButton.isEnabled = !TutorialManager.IsTutorialBlockingPopupOpened && !_showItemsScreen && !battleHasEnded && !_openedBattle.IsWaiting;
            UseItemButton.isEnabled = !TutorialManager.IsTutorialBlockingPopupOpened && !_showItemsScreen && _openedBattle.CanUseItems && availableItems.Count > 0 && !battleHasEnded && !_openedBattle.IsWaiting;
            // Withdraw becomes available only from the second turn on, and only when the tutorial
            // allows it.
            WithdrawButton.isEnabled = _openedBattle.BattleTurn > 1 && !TutorialManager.IsTutorialBlockingPopupOpened && TutorialManager.WithdrawButtonEnabled && !_showItemsScreen && !battleHasEnded && !_openedBattle.IsWaiting;

            if (battleHasEnded && _openedBattle.InternalState.FinalOutcome == BattleOutcome.Unknown)
            {
                TutorialManager.AdvanceTutorialAfterCombatWin();
                HideAllFigurineShields();

                // The battle is won when enemy points have reached zero or below, and lost
                // otherwise.
                BattleOutcome outcome = (_openedBattle.GetTotalEnemyPoints() <= 0) ? BattleOutcome.Won : BattleOutcome.Lost;
                _openedBattle.InternalState.FinalOutcome = outcome;

                if (outcome == BattleOutcome.Won)
                {
                    GameManager.Instance.PlayOneShotSound(SoundsConfig.YouWinBattleSound());                    
                    // The win panel shows the translated reward text with the leadership just
                    // earned.
                    GameObject winPanel = GetWinPanel();
                    winPanel.SetActive(true);

                    int earnedLeadership = WinLeadershipAfterBattle();
                    UILabel text = winPanel.transform.Find("reward_Label").GetComponent<UILabel>();
                    text.text = Text.Get("WinLeadershipAfterBattle", earnedLeadership).Translate();
                }
                else
                {
                    GameManager.Instance.PlayOneShotSound(SoundsConfig.YouLostBattleSound());
                    GetLosePanel().SetActive(true);
                }
            }

            DisplayItemUseMessage(_openedBattle);
        }

        /// <summary>
        /// The reward is a share of the enemy points at the start of the fight, rounded down, with
        /// a minimum. With 45 points and a factor of 0.1 the share is 4, so a minimum of 5 would be
        /// paid instead. The amount is added to the current leadership and returned for the win
        /// panel's text.
        /// </summary>
        private int WinLeadershipAfterBattle()
        {

            int leadershipForWin = Mathf.FloorToInt(_openedBattle.EnemiesPointAtStartOfFight * GameConfig.LeadershipPointsGainedAfterBattle_PercentOfEnemyPoints);
            leadershipForWin = Mathf.Max(leadershipForWin, GameConfig.MinLeadershipPointsGainedFromBattle);
            GameManager.Instance.ModifyCurrentLeadership(leadershipForWin);
            return leadershipForWin;
        }

        /// <summary>
        /// A centred rectangle 450 wide whose height is MarginLeft, ending at the vertical middle
        /// of the screen.
        /// </summary>
        private Rect EnemiesRect
        {
            get
            {
                const int width = 450;
                const int height = MarginLeft;

                return new Rect(
                    (Screen.width - width) / 2.0f,
                    (Screen.height / 2.0f) - MarginLeft,
                    width,
                    height
                );
            }
        }

        /// <summary>
        /// Same size as EnemiesRect, mirrored about the horizontal middle: with y = H/2 - 200 and a
        /// height of 200, it starts at H/2.
        /// </summary>
        private Rect AlliesRect
        {
            get
            {
                Rect enemiesRect = EnemiesRect;
                return new Rect(
                    enemiesRect.x,
                    (Screen.height - enemiesRect.y) - enemiesRect.height,
                    enemiesRect.width,
                    enemiesRect.height
                );
            }
        }

        #region Actions

        /// <summary>
        /// OnGUI can run for several GUI events per frame, and BattleLoop runs on each of them
        /// while the dialog is open.
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();

            if (IsDialogOpen)
            {
                BattleLoop(_openedBattle.InternalState);
            }
        }

        public void CloseBattleScreenPopup()
        {
            ClosePopup();
        }



        #endregion

        public OngoingBattleState GetOngoingBattle()
        {
            return _openedBattle;
        }

        /// <summary>
        /// Only one screen is tracked: a second call logs a warning and then replaces the static
        /// reference. The battle is assigned before the figurines are built, because they read its
        /// sorted lists.
        /// </summary>
        public static void OpenBattle(OngoingBattleState battle)
        {
            DebugUtils.AssertWarning(_openedBattleScreen == null, "Battle screen already open!");

            _openedBattleScreen = HUDGeneral.RootGameObject.AddComponent<HUDBattleScreen>();

            _openedBattleScreen._openedBattle = battle;

            GameManager.Instance.PlayOneShotSound(SoundsConfig.GetBattleScreenAudioClip());
            _openedBattleScreen.SetupFigurines();
        }

        private void UpdateFigurines()
        {
            foreach (var item in _openedBattle.SortedAllies)
            {
                UpdateFigurine(item);
            }
            foreach (var item in _openedBattle.SortedEnemies)
            {
                UpdateFigurine(item);
            }
        }

        private void SetupFigurines()
        {
            SetupDisplayFigurinesList(_openedBattle.SortedAllies, false);
            SetupDisplayFigurinesList(_openedBattle.SortedEnemies, true);
        }

        /// <summary>
        /// Clears only the static slot, after which the static button handlers no longer reach this
        /// screen; a missing screen triggers just a warning.
        /// </summary>
        public static void CloseBattle()
        {
            DebugUtils.AssertWarning(_openedBattleScreen != null, "Battle screen should be opened!");

            _openedBattleScreen = null;
        }

		/// <summary>
		/// Shows the NGUI battle screen with the win and lose panels hidden, then picks the shields
		/// by their IsAlliesShield flag, keeping the last match of each kind. Finally it attaches
		/// the four click handlers.
		/// </summary>
		private void OpenUI()
		{
            NGUIBattleScreen.Instance.OpenUI();
            GetWinPanel().SetActive(false);
            GetLosePanel().SetActive(false);
			
			// Initialize Allies/Enemies shield here...
			
			CombatShieldsScript[] shields = HUDGeneral.BattleScreenGameObject.GetComponentsInChildren<CombatShieldsScript>();
			foreach(CombatShieldsScript shield in shields)
			{
				if (shield.IsAlliesShield)
				{
					_alliesShield = shield;
				}
				else
				{
					_enemyShield = shield;
				}
			}
			
			DebugUtils.Assert(_alliesShield != null, "Did not find Allies shield!");
			DebugUtils.Assert(_enemyShield != null, "Did not find Enemies shield!");

            AttackButton = SetupButton("Panel/AttackButton", AttackButtonClick);
            UseItemButton = SetupButton("Panel/UseItemButton", UseItemButtonClick);
            WithdrawButton = SetupButton("Panel/WithdrawButton", WithdrawButtonClick);
            CloseItemButton = SetupButton("Panel/ItemBox/CloseItemButton", CloseItemButtonClick);
		}

        /// <summary>
        /// Looks up the button under the battle screen by path and sets its click handler with
        /// EventDelegate.Set, which replaces any handler left over from an earlier opening.
        /// </summary>
        private static UIButton SetupButton(string path, EventDelegate.Callback onClick)
        {
            UIButton button = NGUIBattleScreen.Instance.GetObject(path).GetComponent<UIButton>();
            EventDelegate.Set(button.onClick, onClick);
            return button;
		}

        /// <summary>
        /// Hides the NGUI screen and drops the static shield references, which OpenUI finds again
        /// the next time the screen opens.
        /// </summary>
        private void CloseUI()
        {
            NGUIBattleScreen.Instance.CloseUI();
			
			// Forget pointers
			_alliesShield = null;
			_enemyShield = null;
        }

    }
}
