using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the "GM" object and hands the shared sounds, haptics and zone to the pucks.
/// </summary>
public class GameManager : MonoBehaviour {

    public SoundsManager soundManager;
    public TapticPlugin.SampleUI htpickEffect;
    public int zooningValue;

    private void Awake()
    {
        zooningValue = Preferences.Instance.ZooningValue;
    }

    /// <summary>
    /// Ends the run by loading the GamePlay scene anew.
    /// </summary>
    public void GameOver()
    {
        SceneManager.LoadScene("GamePlay");
    }
}
