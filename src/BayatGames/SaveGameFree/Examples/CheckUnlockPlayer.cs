using UnityEngine;
using UnityEngine.UI;

namespace BayatGames.SaveGameFree.Examples
{
    /// <summary>
    /// On each character button: reads the unlock that PlayersManagment saves under the button's
    /// name and lets only an unlocked character be chosen.
    /// </summary>
    public class CheckUnlockPlayer : MonoBehaviour {

        /// <summary>
        /// 1 unlocked, 0 locked; the inspector value is the default until an unlock is saved.
        /// </summary>
        public int checkValue;

        void Start () {
            RefreshPlayer();
        }

        public void RefreshPlayer()
        {
            checkValue = SaveGame.Load(gameObject.name, checkValue);
            GetComponent<Button>().interactable = checkValue == 1;
        }
    }
}
