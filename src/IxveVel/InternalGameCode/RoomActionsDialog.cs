/*
 * Full-screen HUD dialog that hosts a stack of specialized sub-dialogs. Only the dialog on top of
 * the stack is drawn: its body goes in a scroll view and its buttons below it, inside the inner
 * area of the skinned window. Sub-dialogs call DisplaySkinnedWindow to get their drawing rect,
 * which also draws a header with enemy presence for MyHotspot. Esc goes back one level and closes
 * the whole popup at the root. Closing calls OnClose on every stacked sub-dialog and hides the
 * dialog, so a sub-dialog must be pushed before the dialog opens, or OnOpen's assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IxveVel.Public;
using UnityEngine;
using IxveVel.InternalGameCode.Utils;

namespace IxveVel.InternalGameCode
{

public class RoomActionsDialog : HUDDialogBase
{
    public HotspotInternal MyHotspot;

    public RoomActionsDialog()
    {
    }



    #region Labels

    /// <summary>
    /// Builds "Name (duration...)". The value -1 means the task runs until reassigned, 0 means
    /// instant, 1 uses a singular text, and anything else is formatted with the count. Example: 4
    /// turns, MaxNumberOfCharacters 3, two people gives Name, then " (", the 4-turn text, the max-3
    /// text, the 2-assigned text, then ")". Any separators come from the translated format strings.
    /// </summary>
    public static string GetTaskInfoLabel(TaskInfo task, int adjustedTurnsToComplete, IEnumerable<ICharacterState> peopleInvolved)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append(task.DisplayName.Translate());
        sb.Append(" (");

        if (adjustedTurnsToComplete == -1)
        {
            sb.Append(Text.Get("RoomActionsDialogUntilReassigned").Translate());
        }
        else if (adjustedTurnsToComplete == 0)
        {
            sb.Append(Text.Get("RoomActionsDialogInstant").Translate());
        }
        else if (adjustedTurnsToComplete == 1)
        {
            sb.Append(Text.Get("RoomActionsDialog1Turn").Translate());
        }
        else
        {
            sb.AppendFormat(Text.Get("RoomActionsDialogXTurns").Translate(), adjustedTurnsToComplete);
        }

        if (task.MaxNumberOfCharacters > 0)
        {
            sb.AppendFormat(Text.Get("RoomActionsDialogMaxXPpl").Translate(), task.MaxNumberOfCharacters);
        }

        // The assigned count is added only when a list is given and the maximum is non-zero. A
        // negative maximum therefore shows the count without the max text.
        if (peopleInvolved != null)
        {
            if (task.MaxNumberOfCharacters != 0)
            {
                // The enumerable is copied into a list only to count its elements.
                sb.AppendFormat(Text.Get("RoomActionsDialogXPplAssigned").Translate(), new List<ICharacterState>(peopleInvolved).Count);
            }
        }

        sb.Append(")");

        return sb.ToString();
    }

	#endregion



    #region Positioning

    /// <summary>
    /// Reserves a strip ExtraHeaderPadding tall at the top of rect for the enemy summary and the
    /// current sub-dialog's extra header. It returns the rest of rect, moved down and shortened by
    /// that height. Without a hotspot, rect comes back unchanged and no header is drawn.
    /// </summary>
    private Rect DrawSkinnedWindowHeader(Rect rect)
    {
        if (MyHotspot != null)
        {
            GUILayout.BeginArea(new Rect(rect.x, rect.y, rect.width, HUDGeneral.ExtraHeaderPadding));

            if (!MyHotspot.EnemiesInSector.IsEmpty)
            {
                string monstersList = TextFormatter.FormatMonstersBag(MyHotspot.EnemiesInSector.GetMonstersSortedByPower());

                if (!string.IsNullOrEmpty(monstersList))
                {
                    GUILayout.Label(Text.Get("RoomActionsDialogEnemyPresence", monstersList, MyHotspot.EnemiesInSector.GetTotalStrengthForAllBattleTypes()).Translate());
                }
            }

            // GetCurrentDialog asserts that the stack is not empty, so this check only guards
            // against a null entry.
            if (GetCurrentDialog() != null)
            {
                GetCurrentDialog().ExtraHeaderInfo();
            }

            GUILayout.EndArea();
            return new Rect(rect.x, rect.y + HUDGeneral.ExtraHeaderPadding, rect.width, rect.height - HUDGeneral.ExtraHeaderPadding);
        }
        return rect;
    }


    /// <summary>
    /// Draws the window background at the left and top padding, with its height clamped to the
    /// screen minus the top and bottom padding. The title box is centred horizontally and straddles
    /// the top edge, half above it. Example: a 600-wide window with a 200-wide title box puts the
    /// title at left + 300 - 100. The return value is the inner rect after WindowInnerPadding on
    /// every side, minus the header strip.
    /// </summary>
    public Rect DisplaySkinnedWindow(string name)
    {
        UISet uiSet = GeneralConfig.GetUISetToUse();

        int width = uiSet.CharactersListWindowImage.width;
        int height = Mathf.Min(uiSet.CharactersListWindowImage.height, Screen.height - HUDGeneral.TopPadding - HUDGeneral.BottomPadding);

        Rect surroundingWindowRect = new Rect(HUDGeneral.WindowLeftPadding, HUDGeneral.TopPadding, width, height);
        GUI.DrawTexture(surroundingWindowRect, uiSet.CharactersListWindowImage);


        Rect titleWindowRect = new Rect(surroundingWindowRect.x + surroundingWindowRect.width / 2 - HUDGeneral.WindowTitleBoxWidth / 2, surroundingWindowRect.y - HUDGeneral.WindowTitleBoxHeight / 2,
                                          HUDGeneral.WindowTitleBoxWidth, HUDGeneral.WindowTitleBoxHeight);

        GUI.DrawTexture(titleWindowRect, uiSet.CharListMiniButtonImage);
        GUI.Label(titleWindowRect, name, uiSet.MiddleCenterLabel);

        int padding = HUDGeneral.WindowInnerPadding;
        Rect windowRect = new Rect(surroundingWindowRect.x + padding, surroundingWindowRect.y + padding, surroundingWindowRect.width - padding * 2, surroundingWindowRect.height - padding * 2);
        return DrawSkinnedWindowHeader(windowRect);
    }
    #endregion

    #region GUI Drawing

    /// <summary>
    /// Persists across frames so the scroll offset survives redraws.
    /// </summary>
    private Vector2 _scrollPosition;

    private void DrawBody()
    {
        // The scroll view is capped at the inner window's height, so a taller body scrolls instead
        // of overflowing.
        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition, GUILayout.MaxHeight(WindowInnerRect.height));
        GetCurrentDialog().DrawBody();
        GUILayout.EndScrollView();
    }

    private void DrawButtons()
    {
        GetCurrentDialog().DrawButtons();
    }

    private void DrawDialogWindow()
    {
        GUILayout.BeginArea(WindowInnerRect);
        GUILayout.BeginVertical();

        DrawBody();

        DrawButtons();

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }


    #endregion

    #region Dialog Management

    /// <summary>
    /// Set only in OnClose. IsShown reports its negation.
    /// </summary>
    private bool _hasBeenClosed;

    public void CloseRoomActionsDialog()
    {
        ClosePopup();
    }


    #endregion

    #region Dialog Implementation

    public override Rect WindowOuterRect
    {
        get { return HUDGeneral.CreateScreenRect(0, 0, 1.00f, 1.00f, 0); }
    }

    /// <summary>
    /// Left empty because the buttons come from the current sub-dialog's DrawButtons.
    /// </summary>
    protected override void OnGUI_DrawButtons()
    {
    }

    protected override void OnGUI_DrawContent()
    {
        using (new StaticProfileTimer("RoomActionsDialog_DrawDialogWindow"))
        {
            DrawDialogWindow();
        }
    }

    #endregion

    #region Dialogs Stack

    /// <summary>
    /// The last element is the current dialog and element 0 is the root.
    /// </summary>
    readonly List<ISpecializedRoomActionsDialog> _dialogsStack = new List<ISpecializedRoomActionsDialog>();

    /// <summary>
    /// The dialog is added before OnOpen runs, so it is already current during its own OnOpen.
    /// </summary>
    public void PushDialog(ISpecializedRoomActionsDialog newDialog)
    {
        _dialogsStack.Add(newDialog);
        newDialog.OnOpen();
    }

    public void PopDialog()
    {
        DebugUtils.Assert(_dialogsStack.Count > 0, "No stacked dialog!");

        // OnClose runs while the dialog is still on top, before it is removed.
        GetCurrentDialog().OnClose();
        _dialogsStack.RemoveAt(_dialogsStack.Count - 1);
    }

    public ISpecializedRoomActionsDialog GetCurrentDialog()
    {
        DebugUtils.Assert(_dialogsStack.Count > 0, "No stacked dialog!");

        return _dialogsStack[_dialogsStack.Count - 1];
    }


    /// <summary>
    /// Returns null on an empty stack, whereas GetCurrentDialog asserts.
    /// </summary>
    public ISpecializedRoomActionsDialog GetRootDialog()
    {
        if (_dialogsStack.Count > 0)
        {
            return _dialogsStack[0];
        }
        return null;
    }


    #endregion

    #region Public Dialogs Control

    public void OpenCharactersListForSelection(List<CharacterStateInternal> characters, CharacterHostComponent hotspot)
    {
        PushDialog(new RoomActionsDialog_CharList(this, true, characters, hotspot));
    }

    public void OpenCharactersList()
    {
        PushDialog(new RoomActionsDialog_CharList(this, false, null, null));
    }
    
    public void OpenItemsList()
    {
        PushDialog(new RoomActionsDialog_ItemsList(this));
    }

    public void OpenCharacterScreen(ICharacterState character)
    {
        PushDialog(new RoomActionsDialog_EquipItem(this, (CharacterStateInternal)character, false, null));
    }

    #endregion

    #region Unsorted

    /// <summary>
    /// With a single dialog left, the whole popup closes instead of popping. The root's OnClose
    /// then runs through this class's OnClose loop.
    /// </summary>
    public void BackOneLevel()
    {
        if (_dialogsStack.Count == 1)
        {
            CloseRoomActionsDialog();
        }
        else
        {
            PopDialog();
        }
    }

    #endregion

    #region Events

    protected override void OnOpen()
    {
        DebugUtils.Assert(_dialogsStack.Count > 0, "No specific dialog opened!");
    }

    /// <summary>
    /// Calls OnClose from the root to the top. The stack itself is not cleared.
    /// </summary>
    protected override void OnClose()
    {
        foreach (var stackedDialog in _dialogsStack)
        {
            stackedDialog.OnClose();
        }

        _hasBeenClosed = true;
    }

    #endregion


    #region Camera Zoom

    /// <summary>
    /// Zooms onto MyHotspot alone, or returns null when there is no hotspot.
    /// </summary>
    protected override List<IHotspotState> ZoomToRoom()
    {
        if (MyHotspot == null)
        {
            return null;
        }
        else
        {
            return new List<IHotspotState>(new IHotspotState[] {MyHotspot});
        }
    }
        

    protected override UnityEngine.Vector2 GetZoomToPositionOffsetPercent()
    {
        return new Vector2(0.0f, 0.100000024f);
    }

    protected override bool ShouldDestroyScriptAfterClose
    {
        get { return true; }
    }

    #endregion



    protected override bool IsShown()
    {
        return !_hasBeenClosed;
    }

    protected override void EscKeyAction()
    {
        BackOneLevel();
    }

    /// <summary>
    /// Enter or Space does not close this dialog. Only Esc, via BackOneLevel, or explicit calls
    /// close it.
    /// </summary>
    protected override bool CloseDialogOnEnterOrSpaceKey
    {
        get { return false; }
    }
}
}
