/*
 * Forwards an NGUI click on this button to the game manager's battle-closing call.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

public class BattleScreenCloseButton : MonoBehaviour
{
  void OnClick()
  {
    GameManager.Instance.CloseBattleAndContinue();
  }
}
