/*
 * Sub-dialog that lists characters with their face, name and stats. Header buttons sort the list
 * by a stat. In selection mode, each row has a toggle, and the Select None, Select All and Move
 * buttons move the selected characters to a hotspot and then close the parent dialog. Every row
 * has a button that pushes the equip screen for that character onto the parent's stack. The whole
 * window, including the selection buttons, is drawn from DrawBody through the parent's
 * DisplaySkinnedWindow.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IxveVel.Public;
using UnityEngine;
using IxveVel.InternalGameCode.Utils;

namespace IxveVel.InternalGameCode
{
/// <summary>
/// Pairs a character with its toggle state in the list.
/// </summary>
public class PeopleToggleState
{
    public ICharacterState Character;
    public bool IsSelected;

    public PeopleToggleState()
    {
    }

    public PeopleToggleState(ICharacterState character)
    {
        Character = character;
    }

    public delegate bool IsEnabled(PeopleToggleState toggleState);
};

public class RoomActionsDialog_CharList : ISpecializedRoomActionsDialog
{
    readonly RoomActionsDialog _parentDialog;
    readonly bool _forSelection;

    /// <summary>
    /// Filled once in the constructor. Sorting later reorders it in place, and selections survive
    /// the reordering.
    /// </summary>
    readonly List<PeopleToggleState> _peopleList = new List<PeopleToggleState>();
    readonly List<CharacterStateInternal> _charactersForSelection;
    readonly UntranslatedText _title;
    readonly CharacterHostComponent _hotspot;

    /// <summary>
    /// Null keeps the construction order. Otherwise it names the stat to sort by, and _inverseSort
    /// flips the direction.
    /// </summary>
    Stat? _sortBy;
    bool _inverseSort;

    /// <summary>
    /// In selection mode, charactersForSelection must be non-null because its Count is read. A
    /// single candidate starts already selected. Otherwise every character from
    /// GameManager.Instance.GetPeopleList() is listed unselected.
    /// </summary>
    public RoomActionsDialog_CharList(RoomActionsDialog parentDialog, bool forSelection, List<CharacterStateInternal> charactersForSelection, CharacterHostComponent hotspot)
    {
        _parentDialog = parentDialog;
        _forSelection = forSelection;

        _charactersForSelection = charactersForSelection;
        _hotspot = hotspot;

        if (forSelection)
        {
            bool forSinglePersonSelction = _charactersForSelection.Count == 1;


            _title = Text.Get("ScreenTitleWhoToMove");

            foreach (CharacterStateInternal character in _charactersForSelection)
            {
                PeopleToggleState itemToAdd = new PeopleToggleState(character);
                if (forSinglePersonSelction)
                {
                    itemToAdd.IsSelected = true;
                }
                _peopleList.Add(itemToAdd);
            }

        }
        else
        {
            _title = Text.Get("ScreenTitleCharactersList");
            foreach (var charState in GameManager.Instance.GetPeopleList())
            {
                _peopleList.Add(new PeopleToggleState(charState));
            }
        }
    }


    #region Person labels

    public static string GetPersonLabel(ICharacterState character)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(character.CharacterInfo.FullName.Translate());

        return sb.ToString();
    }

    #endregion



    #region Positioning

    /// <summary>
    /// Maps a stat to its header button style. Medicine uses the academics style, and any other
    /// stat throws, so every stat in StatsDisplayOrder must be one of these four.
    /// </summary>
    public static GUIStyle GetButtonStyleForStat(Stat stat, UISet uiSet)
    {
        switch (stat)
        {
            case Stat.Combat:
                return uiSet.GetCombatButtonStyle();
            case Stat.Leadership:
                return uiSet.GetLeadershipButtonStyle();
            case Stat.Mechanics:
                return uiSet.GetMechanicsButtonStyle();
            case Stat.Medicine:
                return uiSet.GetAcademicsButtonStyle();
            default:
                throw new Exception("Unhandled Stat type!");
        }
    }


    #endregion

    #region GUI Drawing

    /// <summary>
    /// Pixel sizes. The header skips PersonColumnWidth plus NameColumnWidth so that the stat
    /// buttons sit over the stat columns.
    /// </summary>
    const int SpaceBetweenEntries = 20;
    const int SpaceAtTheEnd = 40;
    const int PersonColumnWidth = 100;
    const int NameColumnWidth = 150;
    const int StatColumnWidth = 58;

    Vector2 _charListScrollPosition = Vector2.zero;

    private void DrawPeopleList()
    {

        UISet uiSet = GeneralConfig.GetUISetToUse();

        // The window, header strip and title are drawn by the parent, and the returned inner rect
        // holds everything below.
        Rect rect = _parentDialog.DisplaySkinnedWindow(_title.Translate());
        GUILayout.BeginArea(rect);


        GUILayout.BeginHorizontal();
        GUILayout.Space(PersonColumnWidth);
        GUILayout.Space(NameColumnWidth);

        foreach (Stat stat in GeneralConfig.StatsDisplayOrder)
        {
            GUIStyle style = GetButtonStyleForStat(stat, uiSet);
            if (GUILayout.Button(GUIContent.none, style,
                                 GUILayout.Width(style.normal.background.width),
                                 GUILayout.Height(style.normal.background.height)))
            {
                // Clicking the active stat flips the direction. Clicking another stat selects it
                // and resets to the default direction.
                if (_sortBy != null && _sortBy == stat)
                {
                    _inverseSort = !_inverseSort;
                }
                else
                {
                    _sortBy = stat;
                    _inverseSort = false;
                }

            }
        }
        GUILayout.EndHorizontal();

        _charListScrollPosition = GUILayout.BeginScrollView(_charListScrollPosition);
        GUILayout.BeginVertical();

        // - - - - - - - - - - - - - - - - - - - - - - - -

        if (_sortBy != null)
        {
            // Copied into locals so the comparison delegate uses fixed values.
            Stat sortingStat = _sortBy.Value;
            bool shouldInverseSort = _inverseSort;
            // Re-sorts every frame. Comparing c2 to c1 puts higher values first, and swapping the
            // arguments gives ascending order. Example: stats 5 and 8 list 8 first by default and
            // 5 first when inverted. List.Sort is not stable, so equal stats may change places.
            _peopleList.Sort(delegate(PeopleToggleState c1, PeopleToggleState c2)
                {
                    if (shouldInverseSort)
                    {
                        PeopleToggleState temp = c1;
                        c1 = c2;
                        c2 = temp;
                    }
                    return c2.Character.Stats.GetStat(sortingStat).CompareTo(c1.Character.Stats.GetStat(sortingStat));
                });
        }

        // - - - - - - - - - - - - - - - - - - - - - - - -

        foreach (PeopleToggleState peopleToggleState in _peopleList)
        {
            ICharacterState characterState = peopleToggleState.Character;
            GUILayout.BeginHorizontal();

            // - - - - - - - - - - - - - - - - - - - - - - - -
            // character image
            Texture texture = ((CharacterStateInternal)characterState).FaceTexture;

            if (texture != null)
            {
                // An empty 100x100 label reserves the space, then the face is drawn into that last
                // layout rect.
                GUILayout.Label(string.Empty, GUILayout.Width(PersonColumnWidth), GUILayout.Height(PersonColumnWidth));
                GUI.DrawTexture(GUILayoutUtility.GetLastRect(), texture, ScaleMode.ScaleAndCrop);
            }
            // - - - - - - - - - - - - - - - - - - - - - - - -

            string personLabel = GetPersonLabel(characterState);
            if (_forSelection)
            {
                // The toggle's result is written back, so the selection lives in _peopleList
                // between frames.
                peopleToggleState.IsSelected = GUILayout.Toggle(peopleToggleState.IsSelected, personLabel, GUILayout.Width(NameColumnWidth));
            }
            else
            {
                GUILayout.BeginVertical();
                GUILayout.Label(personLabel, GUILayout.Width(NameColumnWidth));
                GUILayout.EndVertical();
            }

            // - - - - - - - - - - - - - - - - - - - - - - - -

            foreach (Stat stat in GeneralConfig.StatsDisplayOrder)
            {
                int statValue = characterState.Stats.GetStat(stat);
                StatColor statColor = characterState.Stats.GetStatColor(stat, statValue);

                    string positiveStatValue = statValue.ToString();

                    // Combat shows current HP over the stat, for example 7/10.
                    if (stat == Stat.Combat)
                    {
                        positiveStatValue = string.Format("{0}/{1}", ((CharacterStateInternal)characterState).CurrentHP, statValue);
                    }

                    string coloredStatValue;
                    // Green and red colours are applied with rich-text color tags. Any other
                    // colour leaves the value plain.
                    switch (statColor)
                    {
                        case StatColor.Green:
                            coloredStatValue = string.Format("<color=green>{0}</color>", positiveStatValue);
                            break;
                        case StatColor.Red:
                            coloredStatValue = string.Format("<color=red>{0}</color>", positiveStatValue);
                            break;
                        default:
                            coloredStatValue = string.Format("{0}", positiveStatValue);
                            break;
                    }

                GUILayout.Label(coloredStatValue, uiSet.MiddleCenterLabel, GUILayout.Width(StatColumnWidth));
            }
            // - - - - - - - - - - - - - - - - - - - - - - - -
            
            

            GUILayout.FlexibleSpace();

            GUILayout.BeginVertical();

            if (GUILayout.Button(Text.Get("UITextSetItems").Translate(), uiSet.CharListMiniButtonStyle))
            {
                // The equip screen is stacked on the parent, so Esc returns to this list.
                _parentDialog.PushDialog(new RoomActionsDialog_EquipItem(_parentDialog, (CharacterStateInternal)characterState, false, null));
            }
            // Resets GUI.enabled so the next row starts enabled.
            GUI.enabled = true;
            GUILayout.EndVertical();

            GUILayout.Space(SpaceAtTheEnd);

            GUILayout.EndHorizontal();

            GUILayout.Space(SpaceBetweenEntries);
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        if (_forSelection)
        {
            const int ButtonWidth = 120;
            if (GUILayout.Button(Text.Get("SelectNoneButton").Translate(), uiSet.CharListMiniButtonStyle, GUILayout.Width(ButtonWidth)))
            {
                foreach (PeopleToggleState peopleToggleState in _peopleList)
                {
                    peopleToggleState.IsSelected = false;
                }
            }
            if (GUILayout.Button(Text.Get("SelectAllButton").Translate(), uiSet.CharListMiniButtonStyle, GUILayout.Width(ButtonWidth)))
            {
                foreach (PeopleToggleState peopleToggleState in _peopleList)
                {
                    peopleToggleState.IsSelected = true;
                }
            }

            // Collects the selected characters, sets each one's location to _hotspot, notifies the
            // hotspot once with the whole list, and then closes the entire parent dialog rather
            // than going back one level. With nothing selected, OnMovePeople still receives an
            // empty list.
            if (GUILayout.Button(Text.Get("MoveButton").Translate(), uiSet.CharListMiniButtonStyle, GUILayout.Width(ButtonWidth)))
            {
                List<ICharacterState> selectedChars = new List<ICharacterState>();
                foreach (PeopleToggleState peopleToggleState in _peopleList)
                {
                    if (peopleToggleState.IsSelected)
                    {
                        selectedChars.Add(peopleToggleState.Character);
                    }
                }
                foreach (ICharacterState character in selectedChars)
                {
                    ((CharacterStateInternal)character).SetLocation(_hotspot);
                }
                _hotspot.OnMovePeople(selectedChars);

                _parentDialog.CloseRoomActionsDialog();
            }
        }

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }


    #endregion

    #region Dialog content

    /// <summary>
    /// Draws the full list window, including the selection buttons, so DrawButtons has nothing to
    /// add.
    /// </summary>
    public void DrawBody()
    {
        DrawPeopleList();
    }

    public void DrawButtons()
    {
    }


    public void OnOpen()
    {
    }

    public void OnClose()
    {
    }

    public void ExtraHeaderInfo()
    {
    }

    #endregion
}
}
