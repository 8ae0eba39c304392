/*
 * Resets the tweeners on its own GameObject when AnimateDamageDisplay is called.
 */
using IxveVel.InternalGameCode.Utils;
using UnityEngine;

public class DamageDisplayAnim : MonoBehaviour
{
    public void AnimateDamageDisplay()
    {
        AnimUtils.ResetTweeners(this.gameObject);
        
    }
}
