/*
 * Supplies the concrete layout for the default UI set: resource paths for bars, buttons, icons and
 * character-screen art, font settings, and screen rectangles. The rectangles are computed on every
 * property read from Screen.width, Screen.height and the sizes of images held by the base class.
 * They therefore follow the current resolution, but those images must be available before any
 * rectangle is read. The six resource icons share one row, each placed at a fixed left margin plus
 * a multiple of a fixed spacing. The three bottom buttons are placed relative to the right screen
 * edge.
 */
namespace IxveVel.Public
{
    using System;
    using UnityEngine;
    using Random = UnityEngine.Random;
    using Object = UnityEngine.Object;

    public class DefaultUISet : UISet
    {
        /// <summary>
        /// Icon width and height in pixels; every icon rectangle and TextOffsetFromIcon derive from
        /// it, so changing it resizes the icons and moves their text together.
        /// </summary>
        private static Vector2 IconSizePixel = new Vector2(30f, 30f);

        /// <summary>
        /// Top edge, within the toolbar, shared by all six icon rectangles.
        /// </summary>
        private const int           FirstRowOfIconsTopPixel   = 22;
        private const int           SecondRowOfIconsTopPixel  = 80;
        /// <summary>
        /// Icon n, counting from 0, starts at x = 160 + n * 102, so the sixth icon, Morale, spans x
        /// 670 to 700.
        /// </summary>
        private const int           IconsLeftMarginPixel      = 160;
        private const float         IconsHorizontalSpacing    = 102f;

        public override string UISetPath
        {
            get { return "UI/Default"; }
        }

        /// <summary>
        /// Both top bar rectangles start at the top-left corner and take their size straight from
        /// the toolbar image, so a different image resizes the bar.
        /// </summary>
        public override Rect TopBarRectangleTutorial
        {
            get { return new Rect(0f, 0f, ToolbarImageTutorial.width, ToolbarImageTutorial.height); }
        }
        public override Rect TopBarRectangleFull
        {
            get { return new Rect(0f, 0f, ToolbarImageFull.width, ToolbarImageFull.height); }
        }
        /// <summary>
        /// Anchored to the bottom edge and stretched to full screen width, with only the height
        /// taken from the image; a 100-pixel image on a 1080-pixel screen gives y = 980.
        /// </summary>
        public override Rect BottomBarRectangle
        {
            get { return new Rect(0f, Screen.height - BottomBarImage.height, Screen.width, BottomBarImage.height); }
        }

        public override string ToolbarImagePathTutorial
        {
            get { return "TopStatusBarTutorial"; }
        }
        public override string ToolbarImagePathFull
        {
            get { return "TopStatusBarFull"; }
        }

        public override string BottomBarImagePath
        {
            get { return "BottomBar"; }
        }
        /// <summary>
        /// The three bottom buttons share one y, 2.7 bottom-bar heights above the screen bottom,
        /// and step right to left from Screen.width - 305 in 120-pixel steps, leaving an 11-pixel
        /// gap beside each 109-pixel button. On a 1920x1080 screen with a 100-pixel bar, y is 810
        /// and the character, items and menu buttons start at x 1375, 1495 and 1615.
        /// </summary>
        public override Rect CharListButtonRect
        {
            get { return new Rect(Screen.width - 305 - 240, Screen.height - BottomBarImage.height * 2.7f, 109f, 108f); }
        }
        public override Rect ItemsListButtonRect
        {
            get { return new Rect(Screen.width - 305 - 120, Screen.height - BottomBarImage.height * 2.7f, 109f, 108f); }
        }
        public override Rect MenuButtonRect
        {
            get { return new Rect(Screen.width - 305, Screen.height - BottomBarImage.height * 2.7f, 109f, 108f); }
        }

        protected override int ToolbarFontSize
        {
            get { return 16; }
        }
        protected override int ButtonsFontSize
        {
            get { return 30; }
        }
        protected override bool IsFontBold
        {
            get { return true; }
        }

        /// <summary>
        /// Moves text one icon width left of the icon and 25 pixels down, five short of a full icon
        /// height.
        /// </summary>
        public override Vector2 TextOffsetFromIcon
        {
            get { return new Vector2(-IconSizePixel.x, IconSizePixel.y - 5f); }
        }

        /// <summary>
        /// Each icon getter builds a new IconInformation on every read; the icons differ only in
        /// image path and in the multiplier of IconsHorizontalSpacing, from 0 for People to 5 for
        /// Morale.
        /// </summary>
        public override IconInformation PeopleIcon
        {
            get
            {
                return new IconInformation
                {
                    ImagePath = "Icons/People",
                    PositionInToolbar = new Rect(IconsLeftMarginPixel, FirstRowOfIconsTopPixel, IconSizePixel.x, IconSizePixel.y)
                };
            }
        }
        public override IconInformation FoodIcon
        {
            get
            {
                return new IconInformation
                {
                    ImagePath = "Icons/Food",
                    PositionInToolbar = new Rect(IconsLeftMarginPixel + IconsHorizontalSpacing, FirstRowOfIconsTopPixel, IconSizePixel.x, IconSizePixel.y)
                };
            }
        }
        public override IconInformation ScrapsIcon
        {
            get
            {
                return new IconInformation
                {
                    ImagePath = "Icons/Scraps",
                    PositionInToolbar = new Rect(IconsLeftMarginPixel + 2f * IconsHorizontalSpacing, FirstRowOfIconsTopPixel, IconSizePixel.x, IconSizePixel.y)
                };
            }
        }
        public override IconInformation CoalIcon
        {
            get
            {
                return new IconInformation
                {
                    ImagePath = "Icons/Coal",
                    PositionInToolbar = new Rect(IconsLeftMarginPixel + 3f * IconsHorizontalSpacing, FirstRowOfIconsTopPixel, IconSizePixel.x, IconSizePixel.y)
                };
            }
        }
        public override IconInformation SteamIcon
        {
            get
            {
                return new IconInformation
                {
                    ImagePath = "Icons/Steam",
                    PositionInToolbar = new Rect(IconsLeftMarginPixel + 4f * IconsHorizontalSpacing, FirstRowOfIconsTopPixel, IconSizePixel.x, IconSizePixel.y)
                };
            }
        }
        public override IconInformation MoraleIcon
        {
            get
            {
                return new IconInformation
                {
                    ImagePath = "Icons/Morale",
                    PositionInToolbar = new Rect(IconsLeftMarginPixel + 5f * IconsHorizontalSpacing, FirstRowOfIconsTopPixel, IconSizePixel.x, IconSizePixel.y)
                };
            }
        }

        protected override string TurnButtonNormalImagePath
        {
            get { return "EndOfTurnButton"; }
        }
        protected override string TurnButtonHighlightImagePath
        {
            get { return "EndOfTurnButtonGlow"; }
        }

        /// <summary>
        /// Both states point at the same path, so normal and highlighted buttons load the same
        /// resource.
        /// </summary>
        protected override string ButtonsNormalImagePath
        {
            get { return "Buttons"; }
        }
        protected override string ButtonsHighlightImagePath
        {
            get { return "Buttons"; }
        }
        protected override string FontPath
        {
            get { return string.Empty; }
        }

        protected override uint ButtonsFontColorNormal
        {
            get { return 0x3E3530; }
        }
        protected override uint ButtonsFontColorHighlight
        {
            get { return 0xFFFFFF; }
        }

        /// <summary>
        /// Right-aligned to the screen edge; the +5 pushes the button down so its bottom five
        /// pixels fall below the screen, e.g. a 200x150 image on a 1080-pixel screen gets y = 935
        /// and ends at 1085.
        /// </summary>
        public override Rect EndTurnButtonPosition
        {
            get { return new Rect(Screen.width - TurnButtonNormalImage.width, Screen.height - TurnButtonNormalImage.height + 5, TurnButtonNormalImage.width, TurnButtonNormalImage.height); }
        }

        /// <summary>
        /// Each bottom-button image path has a highlight counterpart whose name ends in Glow.
        /// </summary>
        public override string MenuButtonImagePath
        {
            get { return "Buttons/Menu"; }
        }
        public override string MenuButtonHighlightImagePath
        {
            get { return "Buttons/MenuGlow"; }
        }
        public override string ItemsListButtonImagePath
        {
            get { return "Buttons/Items"; }
        }
        public override string ItemsListButtonHighlightImagePath
        {
            get { return "Buttons/ItemsGlow"; }
        }
        public override string CharListButtonImagePath
        {
            get { return "Buttons/Characters"; }
        }
        public override string CharListButtonHighlightImagePath
        {
            get { return "Buttons/CharactersGlow"; }
        }
        public override string CharListMiniButtonImagePath
        {
            get { return "CharacterScreen/MiniButton"; }
        }

        /// <summary>
        /// The character window and the five skill icons sit under CharacterScreen, while the
        /// textbox texture does not.
        /// </summary>
        protected override string TextboxTexturePath
        {
            get { return "TextBox"; }
        }
        protected override string CharactersListWindowPath
        {
            get { return "CharacterScreen/Window"; }
        }
        protected override string AcademicSkillIconPath
        {
            get { return "CharacterScreen/SkillAcademics"; }
        }
        protected override string CombatSkillIconPath
        {
            get { return "CharacterScreen/SkillCombat"; }
        }
        protected override string LeadershipSkillIconPath
        {
            get { return "CharacterScreen/SkillLeadership"; }
        }
        protected override string MechanicsSkillIconPath
        {
            get { return "CharacterScreen/SkillMech"; }
        }
        protected override string WorkerSkillIconPath
        {
            get { return "CharacterScreen/SkillWorker"; }
        }
   }
}
