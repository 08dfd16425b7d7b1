using UnityEngine;

/// <summary>
/// The keeper in a goal; PuckObject calls DoAction when it catches a normal puck.
/// </summary>
public class GoalKeeper : MonoBehaviour {

    public void DoAction(GameObject puck)
    {
        puck.GetComponent<PuckObject>().playerController.ShowWrongIcon();
    }
}
