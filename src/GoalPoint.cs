using UnityEngine;

/// <summary>
/// The scoring trigger inside a goal.
/// </summary>
public class GoalPoint : MonoBehaviour {

    public int points = 100;

    /// <summary>
    /// Adds the goal's points to Score and counts the goal toward TargetGoals; reaching it raises
    /// Level and starts the count again.
    /// </summary>
    public void GoalProgress(SoundsManager soundManager)
    {
        soundManager.GoalSound();
        Preferences.Instance.Score += points;
        Preferences.Instance.CurrentGoals++;
        if (Preferences.Instance.CurrentGoals >= Preferences.Instance.TargetGoals)
        {
            Preferences.Instance.Level++;
            Preferences.Instance.CurrentGoals = 0;
        }
    }
}
