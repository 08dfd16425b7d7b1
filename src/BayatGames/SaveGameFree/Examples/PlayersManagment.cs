/*
 * Drives the character-selection screen: it shows the stored player model on start, lets a player
 * be picked, and runs a paid random unlock among the locked character buttons. ShowPlayerWindow
 * must run before RandomUnlock, because it fills the buttons list of locked entries that the draw
 * picks from. RandomUnlock starts a repeating 0.1 s tick in RandomLook. That tick flashes a random
 * locked button five times, then saves the last highlighted button's name as unlocked, charges
 * PlayerUnlockScore from Score and raises the price. Picking a player stores its index in
 * Preferences and reloads the GamePlay scene, whose Start reads it back.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace BayatGames.SaveGameFree.Examples
{
    public class PlayersManagment : MonoBehaviour {

        public GameObject myCamera;
        public GameObject[] players;
        public Button[] playersButtons;
        public GameObject playerWindow;
        public GameObject tapToGo;
        public GameObject gamePlay;
        public List<Button> buttons;
        public GameObject btnRandomUnlock;
        public Text unlcokScore;
        public Image upperImage;
        public Image lowerImage;
        public Sprite[] upperSprites;
        public Sprite[] lowerSprites;

        int zooningValue;
        public Text txtScore;

        int countButton;
        int randomNumber;

        // Use this for initialization
        void Start () {
            // Only the model whose index equals the stored PlayerNo stays active; if PlayerNo is
            // outside the array, every model is hidden.
            for (int i = 0; i < players.Length; i++)
            {
                if (Preferences.Instance.PlayerNo == i)
                {
                    players[i].gameObject.SetActive(true);
                }
                else
                {
                    players[i].gameObject.SetActive(false);
                }
            }

            // ZooningValue indexes both sprite arrays, so each array needs an entry for every
            // value it can take.
            zooningValue = Preferences.Instance.ZooningValue;

            unlcokScore.text = (Preferences.Instance.PlayerUnlockScore).ToString();
            upperImage.sprite = upperSprites[zooningValue];
            lowerImage.sprite = lowerSprites[zooningValue];
            txtScore.text = (Preferences.Instance.Score).ToString();
        }

        /// <summary>
        /// Only hides the random-unlock button when no locked buttons remain; it never shows it
        /// again.
        /// </summary>
        void HideOrActiveButton()
        {
            if(buttons.Count <= 0)
            {
                btnRandomUnlock.SetActive(false);
            }
        }

        /// <summary>
        /// Lists the buttons whose CheckUnlockPlayer reads 0 as locked, anew on each call.
        /// </summary>
        void CollectLockPlayers()
        {
            buttons.Clear();
            for (int i = 0; i < playersButtons.Length; i++)
            {
                if(playersButtons[i].GetComponent<CheckUnlockPlayer>().checkValue == 0)
                {
                    buttons.Add(playersButtons[i]);
                    print("Collect");
                }
            }
        }

        public void SelectPlayer(int playerNo)
        {
            // The setter persists the choice at once, so it survives the scene reload that
            // follows.
            Preferences.Instance.PlayerNo = playerNo;
            HidePlayerWindow();
        }

        public void ShowPlayerWindow()
        {
            playerWindow.SetActive(true);
            tapToGo.SetActive(false);
            gamePlay.SetActive(false);
            CollectLockPlayers();
            HideOrActiveButton();
        }

        public void HidePlayerWindow()
        {
            SceneManager.LoadScene("GamePlay");
        }

        public void RandomUnlock()
        {
            // The first tick runs at once, then one every 0.1 s until RandomLook cancels it.
            InvokeRepeating("RandomLook", 0, 0.1f);
        }

        void RandomLook()
        {
            // If the score is below the price, the tick does nothing and the repetition keeps
            // checking every 0.1 s.
            if (Preferences.Instance.Score >= Preferences.Instance.PlayerUnlockScore)
            {
                // Disabling the Button component blocks presses while the draw runs; it is enabled
                // again when the draw ends.
                btnRandomUnlock.GetComponent<Button>().enabled = false;
                // Ticks with countButton 0 to 4 (at 0, 0.1, 0.2, 0.3 and 0.4 s) each highlight one
                // random entry; the sixth tick, at 0.5 s, commits.
                if (countButton < 5)
                {
                    randomNumber = Random.Range(0, buttons.Count);
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        if (i == randomNumber)
                        {
                            // The tint of the first child's Image marks the current pick; every
                            // other entry is reset to white.
                            buttons[i].gameObject.transform.GetChild(0).GetComponent<Image>().color = Color.green;
                        }
                        else
                        {
                            buttons[i].gameObject.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        }
                    }
                    countButton++;
                }
                else
                {
                    btnRandomUnlock.GetComponent<Button>().enabled = true;
                    // randomNumber still holds the pick from the fifth tick, so the button last
                    // shown green is the one saved, under its GameObject name with value 1.
                    SaveGame.Save(buttons[randomNumber].gameObject.name,1);
                    CancelInvoke("RandomLook");
                    countButton = 0;
                    for (int i = 0; i < playersButtons.Length; i++)
                    {
                        // Every button is refreshed before the locked list is rebuilt from
                        // checkValue.
                        playersButtons[i].GetComponent<CheckUnlockPlayer>().RefreshPlayer();
                    }
                    buttons.Clear();
                    CollectLockPlayers();
                    HideOrActiveButton();
                    // Example: Score 500 with price 300 leaves Score 200 and a new price of 600,
                    // both persisted by the setters and shown in the two texts.
                    Preferences.Instance.Score = Preferences.Instance.Score - Preferences.Instance.PlayerUnlockScore;
                    Preferences.Instance.PlayerUnlockScore = Preferences.Instance.PlayerUnlockScore + 300;
                    txtScore.text = (Preferences.Instance.Score).ToString();
                    unlcokScore.text = (Preferences.Instance.PlayerUnlockScore).ToString();
                }


            }
        }
    }
}
