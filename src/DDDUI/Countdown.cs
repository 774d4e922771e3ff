/*
 * Shows a countdown on its Text each time the object is enabled, pulsing the number, then sets
 * loadingStage and loads scene 1.
 */
using DDDUI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Rewired;              

namespace DDDUI {    
    public class Countdown : MonoBehaviour {
        public bool loadingStage = false;

        Text number;
        int count;

        public void SetCountdown() {
            if(!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }
        }

        public void DisableCountdown() {
            gameObject.SetActive(false);
        }

        void OnEnable() {
            number = GetComponent<Text>();
            StartCoroutine(StartCountdown());
            loadingStage = false;
        }

        IEnumerator StartCountdown() {
            // Starts at 4 because the loop decrements first, so it shows 3, 2, 1 and then 0, 0.7
            // seconds apart; loading starts about 2.1 seconds after enabling.
            count = 4;
            while(true) {
                count--;
                number.text = count.ToString();
                iTween.ScaleFrom(gameObject, Vector3.one * 1.2f, 0.5f);
                if(count == 0) {
                    loadingStage = true;
                    LoadNextScene();
                    yield break;
                }
                yield return new WaitForSeconds(0.7f);
            }
        }        

        void LoadNextScene() {
            SceneLoader.LoadScene(1);
        }
    }
}
