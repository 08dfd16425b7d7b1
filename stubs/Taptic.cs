// Stand-in for the haptics plugin (TapticPlugin.SampleUI), a device: the phone's haptic engine.
// It prints what the device would do.
using UnityEngine;

namespace TapticPlugin
{
    public class SampleUI : MonoBehaviour
    {
        public void OnImpactClick(int style) => print("haptic: impact " + style);
        public void OnNotificationClick(int type) => print("haptic: notification " + type);
    }
}
