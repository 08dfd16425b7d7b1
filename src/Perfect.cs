using UnityEngine;

/// <summary>
/// The perfect zone in front of a goal; its first child is the marker that shows it.
/// </summary>
public class Perfect : MonoBehaviour {

    public void HideNow(SoundsManager soundManager)
    {
        soundManager.PerfectSound();
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
