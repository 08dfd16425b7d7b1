using UnityEngine;

/// <summary>
/// Switches the side the player hits to as the goals alternate.
/// </summary>
public class EnvGenerator : MonoBehaviour {

    public PlayerController player;

    public void ChangeHitSide()
    {
        player.rightHit = !player.rightHit;
    }
}
