/*
 * Runs the end-of-map character selection screen. SetupUI records the level and builds the
 * selected and left-behind lists from the shared CharactersListAtTheEndOfTheMap on
 * NGUICharactersSelectionScreen.Instance. It prefills portrait tokens with the special characters
 * the next map requires, then shows one character. Previous and next browsing skips special
 * characters. Select and dismiss move the shown character between the two lists, swap a token
 * texture and report the selected count to the start button. OnClose resets the tokens and empties
 * all three lists, including the shared one. Start must have run before SetupUI, because it
 * resolves the start button and item slots.
 */
using System;
using System.Collections.Generic;
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;

public class CharacterSelectionScreenScript : MonoBehaviour
{
    /// <summary>
    /// Characters chosen to carry over. Required special characters are added in
    /// PopulateCharacterList. Select adds more only while the count is below
    /// numberOfCharactersOnNextMap.
    /// </summary>
    public List<CharacterStateInternal> SelectedCharactersToTransferToTheNextMap = new List<CharacterStateInternal>();
    /// <summary>
    /// Characters left behind. Every non-special character starts here and moves to the selected
    /// list when picked.
    /// </summary>
    public List<CharacterStateInternal> CharactersTooBadToTransferToTheNextMap = new List<CharacterStateInternal>();
    /// <summary>
    /// Recomputed in PopulateCharacterList as the special count plus the generic transfer count. It
    /// is also the number of token slots made visible.
    /// </summary>
    public int numberOfCharactersOnNextMap = 1;

    /// <summary>
    /// Index into the shared end-of-map list of the character currently shown.
    /// </summary>
    private int IndexOfCharacterDisplayed = 0;
    /// <summary>
    /// Next token slot to fill while placing required special characters. ReInitScreen resets it to
    /// 0.
    /// </summary>
    private int IndexOfTokenDisplayer = 0;
    /// <summary>
    /// Token widgets named "Texture", in hierarchy order. Each one's portraitIndex equals its
    /// position here.
    /// </summary>
    private List<Transform> _tokenTransformList = new List<Transform>();
    private Vector2 _itemSizeInGrid;
    private UIScrollBar _itemsScrollbar;
    private MapLevels _currentMapLevel;
    /// <summary>
    /// Holds the BaseToken texture. A token showing this exact texture counts as an empty slot.
    /// </summary>
    private UITexture _basicTokenImage;
    private CharacterSelectionScreenStartButton _startButton;
    private Texture _originalTextureSlot1;
    private Texture _originalTextureSlot2;
    private CharacterScreenItemButton[] _itemSlots;
    private UITexture _characterToken;

    public void Start()
    {
        // Each of these paths must exist under this transform. A missing child leaves Find
        // returning null.
        _itemsScrollbar = transform.Find("ClipPanel/SelectItemPanel/VerticalScrollbar").GetComponent<UIScrollBar>();
        _itemSlots = new CharacterScreenItemButton[] 
        {
            transform.Find("ClipPanel/ItemsPanel/slot 1").GetComponent<CharacterScreenItemButton>(), 
            transform.Find("ClipPanel/ItemsPanel/slot 2").GetComponent<CharacterScreenItemButton>(), 
        };
        _originalTextureSlot1 = _itemSlots[0].GetComponent<UITexture>().mainTexture;
        _originalTextureSlot2 = _itemSlots[1].GetComponent<UITexture>().mainTexture;
        _characterToken = transform.Find("ClipPanel/CharacterScreenMenu/CharacterIcon").GetComponent<UITexture>();
        _startButton = transform.Find("ClipPanel/StartButton").GetComponent<CharacterSelectionScreenStartButton>();
    }

    public void Update()
    {
        CharacterScreenScript.DisplayTooltipOnButtonAndHandleMouseWheelAction(_itemsScrollbar);
    }

    public void SetupUI(MapLevels currentMapLevel)
    {
        _currentMapLevel = currentMapLevel;
        // Indexes below are taken after PopulateCharacterList, which may remove special characters
        // that are not required and append newly created ones at the end of the list.
        PopulateCharacterList();

        if (GameManager.Instance.CurrentMapLevel == MapLevels.Level07)
        {
            IndexOfCharacterDisplayed = NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Count - 3;
            ShowCharacter(NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[IndexOfCharacterDisplayed]);
        }
        else
        {
            IndexOfCharacterDisplayed = NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Count - 1;
            ShowCharacter(NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[IndexOfCharacterDisplayed]);
        }
    }

    public void ShowCharacter(CharacterStateInternal character)
    {
        if (character != null)
        {
            // The index is re-derived by a reference search, so a character passed in from
            // elsewhere also becomes the browsing position. It is -1 if the character is not in
            // the list.
            IndexOfCharacterDisplayed = GetIndexOfCharacter(character);
            CharacterScreenScript.SetupCharacterInfo(character, gameObject, _characterToken);
            // The original slot textures from Start are passed along with the item slots.
            CharacterScreenScript.SetupCharacterItemsSlots(character, _itemSlots[0], _itemSlots[1], _originalTextureSlot1, _originalTextureSlot2, false);
            NGUICharactersSelectionScreen.Instance.selectButton.UpdateButtonSelectionMode();
        }
    }

    private int GetIndexOfCharacter(CharacterStateInternal shownCharacter)
    {
        int index = 0;
        foreach (CharacterStateInternal character in NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap)
        {
            // Compares by reference, not by name.
            if (character == shownCharacter)
            {
                return index;
            }

            ++index;
        }

        Debug.LogError("Invalid index of shown character");

        return -1;
    }

    public void OnClose()
    {
        // ReInitScreen clears the shared list as well, so the next SetupUI depends on that list
        // being refilled first.
        ReInitScreen();
        _itemSlots[0].ItemToUnequip = null;
        _itemSlots[1].ItemToUnequip = null;
    }

    public List<CharacterStateInternal> GetTransferedCharactersList()
    {
        return SelectedCharactersToTransferToTheNextMap;
    }
    
    public List<CharacterStateInternal> GetLostCharactersList()
    {
        return CharactersTooBadToTransferToTheNextMap;
    }

    public CharacterStateInternal GetPreviousCharacter()
    {
        int i = IndexOfCharacterDisplayed;
        CharacterStateInternal characterState = null;
        // Steps at most once per list entry, so a full lap ends the search. If every character is
        // special, it returns null and the index is unchanged. If the current character is the
        // only non-special one, the lap returns it.
        foreach (var _ in NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap)
        {
            // Adding Count before the modulo keeps the index non-negative. Example: i = 0 and
            // Count = 4 give (0-1+4)%4 = 3.
            i = ((i - 1 + NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Count) % NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Count);
            if (NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[i].CharacterLogic.IsSpecial == false)
            {
                IndexOfCharacterDisplayed = i;
                return NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[i];
            }
        }

        return characterState;
    }
    
    public CharacterStateInternal GetNextCharacter()
    {
        int i = IndexOfCharacterDisplayed;
        CharacterStateInternal characterState = null;
        foreach (var _ in NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap)
        {
            // Wraps forward. Example: i = 3 and Count = 4 give 0. An empty list skips the loop, so
            // no modulo by zero runs and the method returns null.
            i = ((i + 1) % NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Count);
            if (NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[i].CharacterLogic.IsSpecial == false)
            {
                IndexOfCharacterDisplayed = i;
                return NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[i];
            }
        }

        return characterState;
    }

    public void SelectOrDismissDisplayedCharacter(CharacterSelectionMode selectionMode)
    {
        // A Select request is silently ignored when the list is full. Dismiss has no such check.
        // The selection button is refreshed in every case.
        if (selectionMode == CharacterSelectionMode.Select && SelectedCharactersToTransferToTheNextMap.Count < numberOfCharactersOnNextMap)
        {
            AddToDisplayedCharactersList(NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[IndexOfCharacterDisplayed]);
        }
        else if (selectionMode == CharacterSelectionMode.Dismiss)
        {
            RemoveFromDisplayedCharactersList(NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[IndexOfCharacterDisplayed]);
        }

        NGUICharactersSelectionScreen.Instance.selectButton.UpdateButtonSelectionMode();
    }

    public bool IsShownCharacterSpecial()
    {
        DebugUtils.Assert(IndexOfCharacterDisplayed < NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Count && IndexOfCharacterDisplayed >= 0, "Invalid IndexOfCharacterDisplayed: {0}", IndexOfCharacterDisplayed);
        return NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[IndexOfCharacterDisplayed].CharacterLogic.IsSpecial;
    }
    
    public bool IsShownCharacterContainedInTransferList()
    {
        foreach (CharacterStateInternal character in SelectedCharactersToTransferToTheNextMap)
        {
            // Matches by FullName, so two different characters with the same full name count as
            // the same entry.
            if (character.CharacterInfo.FullName == NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap[IndexOfCharacterDisplayed].CharacterInfo.FullName)
            {
                return true;
            }
        }

        return false;
    }
    
    private int FindEmptyCharacterSlot()
    {
        int index = 0;
        foreach (Transform widget in _tokenTransformList)
        {
            // Texture reference identity with the BaseToken image marks a free slot. The first
            // free slot in list order is returned.
            if (widget.GetComponent<UITexture>().mainTexture == _basicTokenImage.mainTexture)
            {
                return index;
            }

            ++index;
        }

        Debug.LogError("Empty slot not found, function should not have been called");

        return -1;
    }

    private void AddToDisplayedCharactersList(CharacterStateInternal selectedCharacter)
    {
        // The capacity check in SelectOrDismissDisplayedCharacter is what keeps a free slot
        // available here.
        int index = FindEmptyCharacterSlot();

        UITexture displayedToken = _tokenTransformList[index].gameObject.GetComponent<UITexture>();
        displayedToken.mainTexture = (selectedCharacter.FaceTexture);
        displayedToken.GetComponent<CharacterSelectionScreenPortraitButton>().shownCharacter = selectedCharacter;
        SelectedCharactersToTransferToTheNextMap.Add(selectedCharacter);
        // Remove does nothing if the character was not in the left-behind list.
        CharactersTooBadToTransferToTheNextMap.Remove(selectedCharacter);
        _startButton.NumberOfCharactersInTransferList = SelectedCharactersToTransferToTheNextMap.Count;
    }

    private void RemoveFromDisplayedCharactersList(CharacterStateInternal selectedCharacter)
    {
        int index = 0;
        foreach (Transform widget in _tokenTransformList)
        {
            // The token is located by face texture name, so the first token showing a texture with
            // that name is cleared.
            if (widget.GetComponent<UITexture>().mainTexture.name == selectedCharacter.FaceTexture.name)
            {
                break;
            }
            ++index;
        }
        
        UITexture displayedToken = _tokenTransformList[index].GetComponent<UITexture>();
        displayedToken.mainTexture = _basicTokenImage.mainTexture;
        displayedToken.GetComponent<CharacterSelectionScreenPortraitButton>().shownCharacter = null;
        CharactersTooBadToTransferToTheNextMap.Add(selectedCharacter);
        SelectedCharactersToTransferToTheNextMap.Remove(selectedCharacter);
        _startButton.NumberOfCharactersInTransferList = SelectedCharactersToTransferToTheNextMap.Count;
    }

    private void ReInitScreen()
    {
        foreach (Transform widget in _tokenTransformList)
        {
            // Each token is reactivated and reset to the base image before the list is cleared.
            // The next PopulateCharacterList then rediscovers the tokens from the hierarchy in a
            // uniform state.
            widget.gameObject.SetActive(true);
            widget.GetComponent<UITexture>().mainTexture = _basicTokenImage.mainTexture;
            widget.GetComponent<CharacterSelectionScreenPortraitButton>().shownCharacter = null;
        }
        _tokenTransformList.Clear();
        SelectedCharactersToTransferToTheNextMap.Clear();
        CharactersTooBadToTransferToTheNextMap.Clear();
        NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Clear();
        IndexOfTokenDisplayer = 0;
    }

    private void PopulateCharacterList()
    {
        MapStartingCondition mapStartingCondition = GameConfig.GetStartingCharactersForMap(_currentMapLevel);
        // Example: two required special characters plus three generic transfers give five slots,
        // and the start button's maximum is also five.
        numberOfCharactersOnNextMap = mapStartingCondition.SpecialCharactersList.Count + mapStartingCondition.NumberOfTransferedGenericCharacters;
        _startButton.GetComponent<CharacterSelectionScreenStartButton>().MaxNumberOfTransferedCharacters = numberOfCharactersOnNextMap;

        List<CharacterStateInternal> specialCharactersTooBadToTransfer = new List<CharacterStateInternal>();
        // Special characters the next map does not require go to the left-behind list and are
        // removed from the shared list after this loop. Removing them inside the foreach would
        // break its enumerator. Every non-special character starts left behind until the player
        // selects it.
        foreach (var character in NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap)
        {
            if (character.CharacterLogic.IsSpecial)
            {
                bool foundCharacterInSpecialInitialList = false;
                foreach (var specialCharacter in mapStartingCondition.SpecialCharactersList)
                {
                    // A special character is required when its logic object's runtime type equals
                    // the type of an entry in the starting condition.
                    if (character.CharacterLogic.GetType() == specialCharacter.GetType())
                    {
                        foundCharacterInSpecialInitialList = true;
                        break;
                    }
                }
                if (!foundCharacterInSpecialInitialList)
                {
                    specialCharactersTooBadToTransfer.Add(character);
                    CharactersTooBadToTransferToTheNextMap.Add(character);
                }
            }
            else
            {
                CharactersTooBadToTransferToTheNextMap.Add(character);
            }
        }

        foreach (CharacterStateInternal character in specialCharactersTooBadToTransfer)
        {
            NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Remove(character);
        }

        // Only children named "Texture" or "BaseToken" are used. All tokens are hidden here, then
        // the first numberOfCharactersOnNextMap tokens are shown again below.
        foreach (Transform widget in transform.Find("ClipPanel/SelectionList/"))
        {
            if (widget.transform.name == "Texture")
            {
                widget.GetComponent<CharacterSelectionScreenPortraitButton>().portraitIndex = _tokenTransformList.Count;
                _tokenTransformList.Add(widget);
                widget.gameObject.SetActive(false);
            }
            else if (widget.transform.name == "BaseToken")
            {
                _basicTokenImage = widget.GetComponent<UITexture>();
                widget.gameObject.SetActive(false);
            }
        }

        // The selection list needs at least numberOfCharactersOnNextMap "Texture" children.
        for (int i = 0; i < numberOfCharactersOnNextMap; ++i)
        {
            _tokenTransformList[i].gameObject.SetActive(true);
        }
        // Each required special character takes the next token, in starting-condition order, so
        // special characters fill the first slots. Later selections go to the remaining slots
        // through FindEmptyCharacterSlot.
        foreach (SpecialCharacter specialCharacter in mapStartingCondition.SpecialCharactersList)
        {
            CharacterStateInternal character = null;
            bool isFound = false;
            UITexture displayedToken = _tokenTransformList[IndexOfTokenDisplayer].gameObject.GetComponent<UITexture>();

            foreach (CharacterStateInternal c in NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap)
            {
                if (c.CharacterLogic.GetType() == specialCharacter.GetType())
                {
                    isFound = true;
                    character = c;
                    break;
                }
            }

            if (isFound)
            {
                displayedToken.GetComponent<CharacterSelectionScreenPortraitButton>().shownCharacter = character;
                displayedToken.mainTexture = (character.FaceTexture);
                SelectedCharactersToTransferToTheNextMap.Add(character);
            }
            else
            {
                // A required special character absent from the shared list is created,
                // auto-leveled to the target level and appended to that list. It is selected at
                // once.
                ICharacterState newCharacter = GameManager.Instance.CreateCharacter(specialCharacter);
                newCharacter.AutoLevel(mapStartingCondition.TargetLevelOfSpecialCharacters);
                NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Add((CharacterStateInternal)newCharacter);
                SelectedCharactersToTransferToTheNextMap.Add((CharacterStateInternal)newCharacter);
                displayedToken.GetComponent<CharacterSelectionScreenPortraitButton>().shownCharacter = (CharacterStateInternal)newCharacter;
                // The face texture comes from the special character's own CharacterState, not from
                // the newly created state.
                displayedToken.mainTexture = (specialCharacter.CharacterState.FaceTexture);
            }
            ++IndexOfTokenDisplayer;
        }
        // Tells the start button how many slots are already taken by required special characters.
        _startButton.NumberOfCharactersInTransferList = SelectedCharactersToTransferToTheNextMap.Count;
    }
}
