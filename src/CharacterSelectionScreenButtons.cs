/*
 * Four NGUI button handlers for the character selection screen, each forwarding to the
 * NGUICharactersSelectionScreen singleton. The arrow buttons page through characters, and the
 * select button adds the shown character to the transfer list or removes it.
 * UpdateButtonSelectionMode recomputes the select button's mode, sprite and label from the
 * screen's script. The start button polls every frame and enables confirmation once the transfer
 * list reaches the allowed maximum or holds all characters left at the end of the map.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

public class CharacterSelectionScreenLeftArrowButton : MonoBehaviour
{
  void OnClick()
  {
    NGUICharactersSelectionScreen.Instance.LeftArrowClick();
  }
}

public class CharacterSelectionScreenRightArrowButton : MonoBehaviour
{
  void OnClick()
  {
    NGUICharactersSelectionScreen.Instance.RightArrowClick();
  }
}

public class CharacterSelectionScreenSelectButton : MonoBehaviour
{
  public CharacterSelectionMode selectMode;
  UILabel _textLabel;
  UIButton thisButton;

  // Use this for initialization
  void Start()
  {
    // UpdateButtonSelectionMode and UpdateButtonFunctionnality dereference these cached
    // references, so they must not be called before Start has run.
    _textLabel = GetComponentInChildren<UILabel>();
    thisButton = GetComponent<UIButton>();
  }

  // Clicking on the select button: select a character to be added or removed form the transfer
  void OnClick()
  {
    NGUICharactersSelectionScreen.Instance.onClickSelect(selectMode);
  }

  public void UpdateButtonSelectionMode()
  {
    // A special character gets Disabled even if it is also in the transfer list, because this
    // check comes first.
    if (NGUICharactersSelectionScreen.Instance.script.IsShownCharacterSpecial())
    {
      selectMode = CharacterSelectionMode.Disabled;
    }
    else if (NGUICharactersSelectionScreen.Instance.script.IsShownCharacterContainedInTransferList())
    {
      selectMode = CharacterSelectionMode.Dismiss;
    }
    else
    {
      selectMode = CharacterSelectionMode.Select;
    }

    UpdateButtonFunctionnality();
  }

  void UpdateButtonFunctionnality()
  {
    switch (selectMode)
    {
      // Disabled hides the sprite, blocks clicks and leaves a single space in the label.
      case CharacterSelectionMode.Disabled:
        thisButton.isEnabled = false;
        thisButton.gameObject.GetComponent<UI2DSprite>().enabled = false;
        _textLabel.text = " ";
        break;
      case CharacterSelectionMode.Dismiss:
        thisButton.isEnabled = true;
        thisButton.gameObject.GetComponent<UI2DSprite>().enabled = true;
        _textLabel.text = "Remove";
        break;
      case CharacterSelectionMode.Select:
        thisButton.gameObject.GetComponent<UI2DSprite>().enabled = true;
        thisButton.isEnabled = true;
        _textLabel.text = "Add";
        break;
      default:
        break;
    }
  }
}

public class CharacterSelectionScreenStartButton : MonoBehaviour
{
  UIButton _confirmButton;
  /// <summary>
  /// While both counts stay at -1 they compare equal in Update, so a disabled button gets enabled.
  /// </summary>
  public int MaxNumberOfTransferedCharacters = -1;
  public int NumberOfCharactersInTransferList = -1;

  // Use this for initialization
  void Start()
  {
    _confirmButton = gameObject.GetComponent<UIButton>();
  }

  void OnClick()
  {
    NGUICharactersSelectionScreen.Instance.ConfirmSelection();
  }

  void Update()
  {
    // With a maximum of 3 and 5 characters at the end of the map, a count of 2 disables the button
    // and 3 enables it. With only 2 characters left, a count of 2 equals the list size and keeps
    // it enabled. SetState is called only when the state actually changes.
    if (_confirmButton.isEnabled == true && NumberOfCharactersInTransferList < MaxNumberOfTransferedCharacters && NumberOfCharactersInTransferList != NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Count)
    {
      _confirmButton.SetState(UIButtonColor.State.Disabled, true);
      _confirmButton.isEnabled = false;
    }
    else if (_confirmButton.isEnabled == false &&
             (NumberOfCharactersInTransferList == MaxNumberOfTransferedCharacters || NumberOfCharactersInTransferList == NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Count))
    {
      _confirmButton.SetState(UIButtonColor.State.Normal, true);
      _confirmButton.isEnabled = true;
    }
  }
}
