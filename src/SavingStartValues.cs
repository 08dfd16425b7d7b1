/*
 * Seeds the tuning values in Preferences on the first run and reads them back into the inspector
 * fields on later runs, keyed on SaveValues being 0.
 */
using UnityEngine;

public class SavingStartValues : MonoBehaviour {

    [Header("Game intial Values")]
    public float playerSpeed = 4;
    public float targetGoals =10;
    public float hitForce = 14000;
    public float animationSpeed = 1f;
    public float shootAnlge = 60;
    public int firsUnlockScore = 100;


    private void Awake()
    {
        if (Preferences.Instance.SaveValues == 0)
        {
            // The flag is set first, and each setter that follows saves every key again;
            // playerSpeed is never stored.
            Preferences.Instance.SaveValues = 1;
            Preferences.Instance.TargetGoals = targetGoals;
            Preferences.Instance.UnlockScore = firsUnlockScore;
            Preferences.Instance.HitForce = hitForce;
            Preferences.Instance.AnimationSpeed = animationSpeed;
            Preferences.Instance.ShootAngle = shootAnlge;
        }
        else
        {
            targetGoals = Preferences.Instance.TargetGoals;
            firsUnlockScore = Preferences.Instance.UnlockScore;
            hitForce = Preferences.Instance.HitForce;
            animationSpeed = Preferences.Instance.AnimationSpeed;
            shootAnlge = Preferences.Instance.ShootAngle;
        }
    }

}
