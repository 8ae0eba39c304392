/*
 * Drives the tavern recruitment panel: OnOpen stores the tavern, builds one candidate character
 * per GenericCharacterArchetype value, sets up the class and level buttons and shows the selected
 * candidate. Level buttons are configured from the tavern's gameplay actions, each treated as a
 * RecruitAction that supplies a recruit level and a leadership cost.
 * UpdateRecruitLevelAndRefreshPanel rebuilds the candidates at a chosen level and redraws the
 * panel. availableChars, indexOfClassToRecruit and _currentTavern are the state shared between
 * these calls, so OnOpen must run before any refresh, and OnClose clears the candidates and the
 * tavern.
 */
using System.Collections.Generic;
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using System;

public class RecruitScreenScript : MonoBehaviour {
    /// <summary>
    /// Candidate characters in the same order as the GenericCharacterArchetype values, so an index
    /// into this list selects a class.
    /// </summary>
    public List<CharacterStateInternal> availableChars = new List<CharacterStateInternal>();

    /// <summary>
    /// Index into availableChars of the class currently shown; OnOpen resets it to 0.
    /// </summary>
    public int indexOfClassToRecruit;
    public Tavern _currentTavern;
    /// <summary>
    /// Stays -1 until UpdateRecruitLevelAndRefreshPanel records a chosen level.
    /// </summary>
    public int LevelOfCharacterToRecruit = -1;
    /// <summary>
    /// Set by OnOpen from GetInitCost and handed to the confirm button.
    /// </summary>
    public int LeadershipCost;

    // Selection buttons of all classes
    private List<OnSelectedClassInRecruitmentMenu> _classSelectButtonList = new List<OnSelectedClassInRecruitmentMenu>();

    /// <summary>
    /// Discards the current candidates and creates fresh ones, each auto-levelled to
    /// levelToRecruit, then redraws the selected one with init false so no level button is clicked
    /// again.
    /// </summary>
    public void UpdateRecruitLevelAndRefreshPanel(int levelToRecruit) {
        LevelOfCharacterToRecruit = levelToRecruit;

        availableChars.Clear();
        var index = 0;
        foreach (GenericCharacterArchetype gArchetype in Enum.GetValues(typeof(GenericCharacterArchetype))) {
            availableChars.Add((CharacterStateInternal)GameState.Instance.CreateCharacter(new GenericCharacter(gArchetype)));
            // index always points at the element just added, since Add appends to the end of the
            // cleared list.
            availableChars[index].AutoLevel(levelToRecruit);
            index++;
        }

        SetupCharacterRecruitementInfo(availableChars[indexOfClassToRecruit], false);
    }

    /// <summary>
    /// Runs every frame so the tooltip of the hovered button stays current.
    /// </summary>
    void Update() {
        CharacterScreenScript.DisplayTooltipOnButton();
    }

    public void OnOpen(Tavern tavern) {
        _currentTavern = tavern;
        indexOfClassToRecruit = 0;

        foreach (GenericCharacterArchetype gArchetype in Enum.GetValues(typeof(GenericCharacterArchetype))) {
            availableChars.Add((CharacterStateInternal)GameState.Instance.CreateCharacter(new GenericCharacter(gArchetype)));
        }

        // GetInitCost reads _currentTavern, so the tavern must be stored first.
        LeadershipCost = GetInitCost();

        FindConfirmCharacterScript().LeadershipCost = LeadershipCost;
        FindConfirmCharacterScript().UpdateState();

        // cache the buttons for later;
        if (_classSelectButtonList.Count == 0) {
            // The buttons are searched only once per component; later openings reuse the cached
            // list.
            _classSelectButtonList.AddRange(GetComponentsInChildren<OnSelectedClassInRecruitmentMenu>());
        }

        DebugUtils.Assert(_classSelectButtonList.Count > 0, "Did not find any of the Class buttons");

        foreach (var button in _classSelectButtonList) {
            button.InitButton();
        }

        // init true lets SetupCharacterRecruitementInfo click the first level button and prime the
        // hover state of the others.
        SetupCharacterRecruitementInfo(availableChars[indexOfClassToRecruit], true);
    }

    private OnConfirmRecruitCharacter FindConfirmCharacterScript() {
        return transform.Find("ClipPanel/ConfirmButton/RecruitButton").GetComponent<OnConfirmRecruitCharacter>();
    }

    /// <summary>
    /// Labels the first level slot with the first gameplay action's name and cost and returns that
    /// cost, since the loop returns on its first pass; with no actions it returns -1.
    /// </summary>
    public int GetInitCost() {
        var counter = 1;
        foreach (var action in _currentTavern.GetGameplayActions()) {
            var level = $"ClipPanel/LevelSelection/Level{counter}/Level{counter}Label";
            var label = transform.Find(level).GetComponent<UILabel>();
            label.text = Text.Get("TaskNameInstantGameplayAction", action.DisplayName.Translate(), action.ActionCost).Translate();
            return action.ActionCost;
        }
        return -1;
    }

    public CharacterStateInternal GetCharacterFromList(int index) {
        return availableChars[index];
    }

    public void OnClose() {
        availableChars.Clear();
        _currentTavern = null;
    }

    /// <summary>
    /// Fills the XP bar, name, class and level, textures and stats for character, then configures
    /// one level button per tavern action (Level1, Level2, ...) and hides the unused slots up to
    /// the third.
    /// </summary>
    public void SetupCharacterRecruitementInfo(CharacterStateInternal character, bool init) {
        var upperLevel = character.XPNeededForNextLevel;
        var lowerLevel = character.XPNeededForCurrentLevel;

        // XP Bar
        var xpBar = transform.Find("ClipPanel/CharacterScreenMenu/XPBar").GetComponent<UISlider>();
        var xpBarLabel = transform.Find("ClipPanel/CharacterScreenMenu/XPBar/XPBarLabel").GetComponent<UILabel>();

        // An XPNeededForNextLevel of -1 marks a character at maximum level, so the bar is shown
        // full.
        if (upperLevel == -1) {
            xpBar.value = 1f;
            xpBarLabel.text = Text.Get("MaxLevelAttained").Translate();
        }
        else {
            // Shows progress within the current level: with XP 150, a current-level threshold of
            // 100 and a next of 200, the bar is (150-100)/(200-100)=0.5 and the label reads 150 /
            // 200 XP.
            xpBar.value = (float)(character.XP - lowerLevel) / (upperLevel - lowerLevel);
            xpBarLabel.text = $"{character.XP} / {upperLevel} XP";
        }

        // Name
        var nameTextMesh = transform.Find("ClipPanel/CharacterScreenMenu/NameLabel").GetComponent<UILabel>();
        nameTextMesh.text = character.CharacterInfo.FullName.Translate();

        // Class and Level
        var classAndLevelTextMesh = transform.Find("ClipPanel/CharacterScreenMenu/ClassBox/ClassAndLevelLabel").GetComponent<UILabel>();
        classAndLevelTextMesh.text = $"{CharacterScreenScript.TranslateCharacterClass(character.CharacterInfo.Archetype).Translate()} Level {character.CharacterLevel}";

        // Character full texture
        var fullBodyTextureResource = transform.Find("ClipPanel/CharacterTextureController/CharacterTexture").GetComponent<UITexture>();
        fullBodyTextureResource.mainTexture = character.FullBodyTexture;

        var iconResource = transform.Find("ClipPanel/CharacterScreenMenu/CharacterIcon").GetComponent<UITexture>();
        iconResource.mainTexture = character.FaceTexture;

        DisplayCharacterStats(character);

        var counter = 1;
        foreach (IGameplayAction action in _currentTavern.GetGameplayActions()) {
            // Each tavern action is cast to RecruitAction, so every action here must be one.
            RecruitAction recruitAction = (RecruitAction)action;
            int RecruitLevel = recruitAction.RecruitLevel;
            var level = $"ClipPanel/LevelSelection/Level{counter}/Level{counter}Label";

            var label = transform.Find(level).GetComponent<UILabel>();
            label.text = Text.Get("TaskNameInstantGameplayAction", action.DisplayName.Translate(), action.ActionCost).Translate();

            var button = label.transform.parent.GetComponent<OnSelectedLevelInRecruitmentMenu>();
            button.gameObject.SetActive(true);
            // The required tavern count equals the slot position, so the Level2 button gets 2.
            button.RequiredTaverns = counter;
            button.CharacterRecruitLevel = RecruitLevel;
            button.LeadershipCost = action.ActionCost;
            button.IsDisabled = !button.CanBePressed;

            if (init && counter == 1) {
                DebugUtils.Assert(!button.IsDisabled, "first button should not be disabled!");
                button.OnClick();
            }

            if (init && counter != 1) {
                // to init the 'disabled state' message in the WP label
                button.OnHover(true);
            }

            counter++;
        }

        // Slots left over after the tavern's actions, up to the third, are labelled by cycling
        // through the actions again and then hidden; with two actions, only Level3 is filled from
        // the first action and deactivated.
        while (counter <= 3) {
            foreach (IGameplayAction action in _currentTavern.GetGameplayActions()) {
                if (counter > 3)
                    break;
                var level = $"ClipPanel/LevelSelection/Level{counter}/Level{counter}Label";
                var label = transform.Find(level).GetComponent<UILabel>();
                label.text = Text.Get("TaskNameInstantGameplayAction", action.DisplayName.Translate(), action.ActionCost).Translate();
                var button = label.transform.parent.GetComponent<OnSelectedLevelInRecruitmentMenu>();
                button.IsDisabled = !button.CanBePressed;
                button.gameObject.SetActive(false);
                counter++;
            }
        }

        // Refreshes the confirm button once the panel reflects the new character.
        FindConfirmCharacterScript().UpdateState();
    }

    // Set the values of the character's stats.
    void DisplayCharacterStats(CharacterStateInternal character) {
        // Combat
        UILabel combatpointslabel = transform.Find("ClipPanel/CharacterScreenMenu/Combatpointslabel").GetComponent<UILabel>();
        // Each stat value is written as plain text into its label; skills are then drawn by the
        // shared CharacterScreenScript helper.
        combatpointslabel.text = character.Stats.Combat.ToString();

        // Leadership
        UILabel Leadershiplabel = transform.Find("ClipPanel/CharacterScreenMenu/Leadershiplabel").GetComponent<UILabel>();
        Leadershiplabel.text = character.Stats.Leadership.ToString();

        // Mechanics
        UILabel Mechaniclabel = transform.Find("ClipPanel/CharacterScreenMenu/Mechaniclabel").GetComponent<UILabel>();
        Mechaniclabel.text = character.Stats.Mechanics.ToString();

        // Academic
        UILabel Academiclabel = transform.Find("ClipPanel/CharacterScreenMenu/Academiclabel").GetComponent<UILabel>();
        Academiclabel.text = character.Stats.Medicine.ToString();

        // Skills
        GameObject Skillslist = NGUIRecruitScreen.Instance.GetObject(string.Empty);
        CharacterScreenScript.DisplayCharacterSkills(character, Skillslist); //Update skills text.
    }
}
