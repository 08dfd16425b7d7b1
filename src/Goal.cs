using UnityEngine;

/// <summary>
/// A goal with its changer, goal point, perfect zone and keeper as children.
/// </summary>
public class Goal : MonoBehaviour {

    public GameObject keeper;

    /// <summary>
    /// Readies the keeper for the coming shots; shows it again after a fever puck knocked it out.
    /// </summary>
    public void ManageCharacter()
    {
        keeper.SetActive(true);
    }
}
