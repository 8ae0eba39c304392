/*
 * Defines an abstract UI skin for Unity's immediate-mode GUI. Subclasses supply a root folder,
 * layout rectangles, relative asset paths, font sizes and colors. The base class prefixes every
 * relative path with the root through GetUISetElementPath and loads the asset with Resources.Load.
 * GUIStyle members are built on first access and cached in private fields for the instance's
 * lifetime, while most Texture2D and Sprite properties load again on every read. Styles copy
 * GUI.skin.button or GUI.skin.label, so their first read must happen inside GUI code such as
 * OnGUI.
 */
using IxveVel.InternalGameCode.Utils;
using UnityEngine;

public abstract class UISet {
	/// <summary>
	/// Root folder under a Resources directory; GetUISetElementPath prefixes it to every relative
	/// asset path below.
	/// </summary>
	public abstract string UISetPath { get; }

	#region MainBar
	public abstract Rect TopBarRectangleTutorial { get; }
	public abstract Rect TopBarRectangleFull { get; }
	public abstract Rect BottomBarRectangle { get; }

	/// <summary>
	/// Built once from the normal and highlight textures; later changes to either path are not
	/// seen. If a texture fails to load, the style is still cached, with a null background for that
	/// state.
	/// </summary>
	public GUIStyle MenuButtonStyle {
		get {
			if (_menuButtonStyle == null) {
				_menuButtonStyle = GetSimpleButtonStyle(Resources.Load<Texture2D>(GetUISetElementPath(MenuButtonImagePath)),
					Resources.Load<Texture2D>(GetUISetElementPath(MenuButtonHighlightImagePath)));
			}

			return _menuButtonStyle;
		}
	}

	public GUIStyle ItemsListButtonStyle {
		get {
			if (_itemsListButtonStyle == null) {
				_itemsListButtonStyle = GetSimpleButtonStyle(Resources.Load<Texture2D>(GetUISetElementPath(ItemsListButtonImagePath)),
					Resources.Load<Texture2D>(GetUISetElementPath(ItemsListButtonHighlightImagePath)));
			}

			return _itemsListButtonStyle;
		}
	}

	public GUIStyle CharListButtonStyle {
		get {
			if (_charListButtonStyle == null) {
				_charListButtonStyle = GetSimpleButtonStyle(Resources.Load<Texture2D>(GetUISetElementPath(CharListButtonImagePath)),
					Resources.Load<Texture2D>(GetUISetElementPath(CharListButtonHighlightImagePath)));
			}

			return _charListButtonStyle;
		}
	}

	/// <summary>
	/// Cached only when loading succeeds: if Resources.Load returns null, the field stays null and
	/// the next read tries again.
	/// </summary>
	public Texture2D CharListMiniButtonImage {
		get {
			if (_charListMiniButtonImage == null) {
				_charListMiniButtonImage = Resources.Load<Texture2D>(GetUISetElementPath(CharListMiniButtonImagePath));
			}

			return _charListMiniButtonImage;
		}
	}

	/// <summary>
	/// Uses the same texture for normal and highlight, so hovering does not change the picture.
	/// RectOffset takes left, right, top, bottom, giving 15 on the sides and bottom and 10 on top.
	/// </summary>
	public GUIStyle CharListMiniButtonStyle {
		get {
			if (_charListMiniButtonStyle == null) {
				_charListMiniButtonStyle = GetSimpleButtonStyle(CharListMiniButtonImage, CharListMiniButtonImage);
				_charListMiniButtonStyle.padding = new RectOffset(15, 15, 10, 15);
			}

			return _charListMiniButtonStyle;
		}
	}

	/// <summary>
	/// These texture properties are not cached here, so each read calls Resources.Load again; read
	/// them once when drawing every frame.
	/// </summary>
	public Texture2D ToolbarImageTutorial {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(ToolbarImagePathTutorial));
		}
	}

	public Texture2D ToolbarImageFull {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(ToolbarImagePathFull));
		}
	}

	public Texture2D BottomBarImage {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(BottomBarImagePath));
		}
	}

	public Texture2D TurnButtonNormalImage {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(TurnButtonNormalImagePath));
		}
	}

	public Texture2D TurnButtonHighlightImage {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(TurnButtonHighlightImagePath));
		}
	}

	public Texture2D TextboxImage {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(TextboxTexturePath));
		}
	}

	public Texture2D CharactersListWindowImage {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(CharactersListWindowPath));
		}
	}

	public abstract Rect MenuButtonRect { get; }
	public abstract Rect CharListButtonRect { get; }
	public abstract Rect ItemsListButtonRect { get; }

	public abstract string MenuButtonImagePath { get; }
	public abstract string ItemsListButtonImagePath { get; }
	public abstract string CharListButtonImagePath { get; }
	public abstract string CharListMiniButtonImagePath { get; }

	public abstract string MenuButtonHighlightImagePath { get; }
	public abstract string ItemsListButtonHighlightImagePath { get; }
	public abstract string CharListButtonHighlightImagePath { get; }

	public abstract string ToolbarImagePathTutorial { get; }
	public abstract string ToolbarImagePathFull { get; }
	public abstract string BottomBarImagePath { get; }

	protected abstract int ToolbarFontSize { get; }
	protected abstract int ButtonsFontSize { get; }
	protected abstract bool IsFontBold { get; }

	public abstract IconInformation PeopleIcon { get; }
	public abstract IconInformation FoodIcon { get; }
	public abstract IconInformation ScrapsIcon { get; }
	public abstract IconInformation CoalIcon { get; }
	public abstract IconInformation SteamIcon { get; }
	public abstract IconInformation MoraleIcon { get; }

	/// <summary>
	/// Each icon property resolves its IconInformation's ImagePath under the root, so the abstract
	/// icon getters must not return null.
	/// </summary>
	public Texture2D PeopleIconImage {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(PeopleIcon.ImagePath));
		}
	}

	public Texture2D FoodIconImage {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(FoodIcon.ImagePath));
		}
	}

	public Texture2D ScrapsIconImage {
		get {
			return Resources.Load<Texture2D>(GetUISetElementPath(ScrapsIcon.ImagePath));
		}
	}
	
	/// <summary>
	/// Loads the same path as a Sprite; Resources.Load&lt;Sprite&gt; returns null unless the asset
	/// there can be loaded as a sprite.
	/// </summary>
	public Sprite PeopleIconSprite {
		get {
			return Resources.Load<Sprite>(GetUISetElementPath(PeopleIcon.ImagePath));
		}
	}

	public Sprite FoodIconSprite {
		get {
			return Resources.Load<Sprite>(GetUISetElementPath(FoodIcon.ImagePath));
		}
	}

	public Sprite ScrapsIconSprite {
		get {
			return Resources.Load<Sprite>(GetUISetElementPath(ScrapsIcon.ImagePath));
		}
	}

	/// <summary>
	/// The skill buttons pass one icon for both normal and highlight, so only the text color
	/// changes on hover or press. With a null font path the button skin's font is kept.
	/// </summary>
	public GUIStyle GetAcademicsButtonStyle() {
		if (_academicsButton == null) {
			_academicsButton = new GUIStyle(GUI.skin.button);
			SkinButton(_academicsButton, Resources.Load<Texture2D>(GetUISetElementPath(AcademicSkillIconPath)),
				Resources.Load<Texture2D>(GetUISetElementPath(AcademicSkillIconPath)),
				ButtonsFontColorNormal, ButtonsFontColorHighlight, Vector2.zero, null, ButtonsFontSize);
		}

		return _academicsButton;
	}

	public GUIStyle GetCombatButtonStyle() {
		if (_combatButton == null) {
			_combatButton = new GUIStyle(GUI.skin.button);
			SkinButton(_combatButton, Resources.Load<Texture2D>(GetUISetElementPath(CombatSkillIconPath)),
				Resources.Load<Texture2D>(GetUISetElementPath(CombatSkillIconPath)),
				ButtonsFontColorNormal, ButtonsFontColorHighlight, Vector2.zero, null, ButtonsFontSize);
		}

		return _combatButton;
	}

	public GUIStyle GetLeadershipButtonStyle() {
		if (_leadershipButton == null) {
			_leadershipButton = new GUIStyle(GUI.skin.button);
			SkinButton(_leadershipButton, Resources.Load<Texture2D>(GetUISetElementPath(LeadershipSkillIconPath)),
				Resources.Load<Texture2D>(GetUISetElementPath(LeadershipSkillIconPath)),
				ButtonsFontColorNormal, ButtonsFontColorHighlight, Vector2.zero, null, ButtonsFontSize);
		}

		return _leadershipButton;
	}

	public GUIStyle GetMechanicsButtonStyle() {
		if (_mechanicsButton == null) {
			_mechanicsButton = new GUIStyle(GUI.skin.button);
			SkinButton(_mechanicsButton, Resources.Load<Texture2D>(GetUISetElementPath(MechanicsSkillIconPath)),
				Resources.Load<Texture2D>(GetUISetElementPath(MechanicsSkillIconPath)),
				ButtonsFontColorNormal, ButtonsFontColorHighlight, Vector2.zero, null, ButtonsFontSize);
		}

		return _mechanicsButton;
	}

	public GUIStyle GetWorkerButtonStyle() {
		if (_workerButton == null) {
			_workerButton = new GUIStyle(GUI.skin.button);
			SkinButton(_workerButton, Resources.Load<Texture2D>(GetUISetElementPath(WorkerSkillIconPath)),
				Resources.Load<Texture2D>(GetUISetElementPath(WorkerSkillIconPath)),
				ButtonsFontColorNormal, ButtonsFontColorHighlight, Vector2.zero, null, ButtonsFontSize);
		}

		return _workerButton;
	}

	/// <summary>
	/// Loads any icon's image as a plain Texture with no caching, unlike the fixed icon properties
	/// above.
	/// </summary>
	public Texture GetImageForIcon(IconInformation icon) {
		return Resources.Load<Texture>(GetUISetElementPath(icon.ImagePath));
	}

	/// <summary>
	/// Subclasses may override this default size of 30 by 30.
	/// </summary>
	public virtual Vector2 IconsSizeInTextMessages {
		get { return new Vector2(30, 30); }
	}

	/// <summary>
	/// Places a text area to the right of an icon: for an icon at (10, 5, 40, 40) and
	/// TextOffsetFromIcon (8, 12), x becomes 10 + 40 + 8 = 58. When top is true, y becomes 5 - 20 =
	/// -15; otherwise y becomes 5 + 12 = 17. Width and height are always 500. Rect is a struct, so
	/// the icon's own rectangle is not modified.
	/// </summary>
	public Rect GetTextRect(IconInformation icon, bool top) {
		Rect rect = icon.PositionInToolbar;
		rect.x += rect.width + TextOffsetFromIcon.x;
		rect.width = 500;
		if (top) {
			rect.y -= 20;
		}
		else {
			rect.y += TextOffsetFromIcon.y;
		}

		rect.height = 500;
		return rect;
	}

	/// <summary>
	/// Size and boldness are read only on first build, so later values from a subclass have no
	/// effect on the cached style.
	/// </summary>
	public GUIStyle GetTextLabelStyle() {
		if (_textLabelStyle == null) {
			_textLabelStyle = new GUIStyle(GUI.skin.label);
			_textLabelStyle.fontSize = ToolbarFontSize;
			if (IsFontBold) {
				_textLabelStyle.fontStyle = FontStyle.Bold;
			}

			_textLabelStyle.alignment = TextAnchor.UpperLeft;
		}

		return _textLabelStyle;
	}

	#endregion

	/// <summary>
	/// Copies the normal texture and color into the normal and onNormal states, and the highlight
	/// values into hover, onHover, active and onActive. Toggled buttons therefore look the same as
	/// untoggled ones. The font is replaced only when fontPath is non-empty. A fontSize of 0 means
	/// Unity's default size.
	/// </summary>
	public static void SkinButton(GUIStyle style, Texture2D normal, Texture2D highlight, uint colorNormal, uint colorHighlight, Vector2 contentOffset, string fontPath,
		int fontSize) {
		Color colorN = colorNormal.ColorFromHex();
		Color colorH = colorHighlight.ColorFromHex();
		if (!string.IsNullOrEmpty(fontPath)) {
			Font font = Resources.Load<Font>(fontPath);
			style.font = font;
		}

		style.contentOffset = contentOffset;
		style.fontSize = fontSize;
		style.normal.background = normal;
		style.normal.textColor = colorN;
		style.onNormal.background = normal;
		style.onNormal.textColor = colorN;

		style.hover.background = highlight;
		style.hover.textColor = colorH;
		style.onHover.background = highlight;
		style.onHover.textColor = colorH;

		style.active.background = highlight;
		style.active.textColor = colorH;
		style.onActive.background = highlight;
		style.onActive.textColor = colorH;
	}

	/// <summary>
	/// The offset of (0, -6) moves the label 6 pixels up inside the end-turn button. Unlike the
	/// skill buttons, it loads the set's own font from FontPath under the root.
	/// </summary>
	public GUIStyle GetEndTurnButtonStyle() {
		if (_endTurnButtonStyle == null) {
			Vector2 contentOffset = new Vector2(0, -6f);
			_endTurnButtonStyle = new GUIStyle(GUI.skin.button);
			SkinButton(_endTurnButtonStyle, Resources.Load<Texture2D>(GetUISetElementPath(TurnButtonNormalImagePath)),
				Resources.Load<Texture2D>(GetUISetElementPath(TurnButtonHighlightImagePath)),
				ButtonsFontColorNormal, ButtonsFontColorHighlight, contentOffset, GetUISetElementPath(FontPath), ButtonsFontSize);
		}

		return _endTurnButtonStyle;
	}

	/// <summary>
	/// Returns a new style on each call; callers needing reuse cache it, as the properties above
	/// do. It passes the same color value for both states, font size 0 and no font.
	/// </summary>
	public static GUIStyle GetSimpleButtonStyle(Texture2D imageNormal, Texture2D imageHighlight) {
		GUIStyle style = new GUIStyle(GUI.skin.button);
		SkinButton(style, imageNormal, imageHighlight, 0xFFFFFF, 0xFFFFFF, Vector2.zero, null, 0);
		return style;
	}

	/// <summary>
	/// General button look shared across the set, using the set's font and button colors; cached
	/// after the first call.
	/// </summary>
	public GUIStyle GetButtonsStyle() {
		if (_buttonsStyle == null) {
			_buttonsStyle = new GUIStyle(GUI.skin.button);
			SkinButton(_buttonsStyle, Resources.Load<Texture2D>(GetUISetElementPath(ButtonsNormalImagePath)),
				Resources.Load<Texture2D>(GetUISetElementPath(ButtonsHighlightImagePath)),
				ButtonsFontColorNormal, ButtonsFontColorHighlight, Vector2.zero, GetUISetElementPath(FontPath), ButtonsFontSize);
		}

		return _buttonsStyle;
	}

	/// <summary>
	/// For UISetPath "UI/Dark" and partial path "Buttons/Menu", the result is
	/// "UI/Dark/Buttons/Menu". No separator is trimmed, so a partial path with a leading slash
	/// yields a double slash.
	/// </summary>
	public string GetUISetElementPath(string partialPath) {
		return $"{UISetPath}/{partialPath}";
	}

	/// <summary>
	/// Style caches start null and are never reset, so each UISet instance keeps its first-built
	/// styles.
	/// </summary>
	private GUIStyle _textLabelStyle;
	private GUIStyle _buttonsStyle;
	private GUIStyle _endTurnButtonStyle;
	private GUIStyle _menuButtonStyle;
	private GUIStyle _itemsListButtonStyle;
	private GUIStyle _charListButtonStyle;
	private Texture2D _charListMiniButtonImage;
	private GUIStyle _charListMiniButtonStyle;
	private GUIStyle _academicsButton;
	private GUIStyle _combatButton;
	private GUIStyle _leadershipButton;
	private GUIStyle _mechanicsButton;
	private GUIStyle _workerButton;
	private GUIStyle _middleCenterLabel;

	/// <summary>
	/// Zero padding and margin keep the text centered in exactly the rectangle passed to the draw
	/// call.
	/// </summary>
	public GUIStyle MiddleCenterLabel {
		get {
			if (_middleCenterLabel == null) {
				_middleCenterLabel = new GUIStyle(GUI.skin.label);
				_middleCenterLabel.alignment = TextAnchor.MiddleCenter;
				_middleCenterLabel.padding = new RectOffset(0, 0, 0, 0);
				_middleCenterLabel.margin = new RectOffset(0, 0, 0, 0);
			}

			return _middleCenterLabel;
		}
	}
	/// <summary>
	/// Packed color values that SkinButton converts with ColorFromHex.
	/// </summary>
	protected abstract uint ButtonsFontColorNormal { get; }
	protected abstract uint ButtonsFontColorHighlight { get; }

	protected abstract string ButtonsNormalImagePath { get; }
	protected abstract string ButtonsHighlightImagePath { get; }

	protected abstract string TurnButtonNormalImagePath { get; }
	protected abstract string TurnButtonHighlightImagePath { get; }

	/// <summary>
	/// Screen rectangle where the end-turn button, styled by GetEndTurnButtonStyle, is drawn.
	/// </summary>
	public abstract Rect EndTurnButtonPosition { get; }

	protected abstract string FontPath { get; }

	protected abstract string TextboxTexturePath { get; }

	protected abstract string CharactersListWindowPath { get; }

	protected abstract string AcademicSkillIconPath { get; }
	protected abstract string CombatSkillIconPath { get; }
	protected abstract string LeadershipSkillIconPath { get; }
	protected abstract string MechanicsSkillIconPath { get; }
	protected abstract string WorkerSkillIconPath { get; }
	
	/// <summary>
	/// GetTextRect always adds x after the icon's right edge, but adds y only when the text goes
	/// below; text above uses a fixed 20-pixel lift.
	/// </summary>
	public abstract Vector2 TextOffsetFromIcon { get; }
}
