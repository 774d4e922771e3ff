/*
 * Drives the result panel. On enable it removes revive placeholders, finds the run's GameProgress
 * and slides the panel in. It then reveals one icon per cleared stage and drops a cross on the
 * first uncleared slot. The buttons either reload the saved floor, or tear down persistent player
 * objects and load scene 1 or scene 0.
 */
using System.Collections;
using UnityEngine;
using DDDControl;
using UnityEngine.UI;            
using UnityEngine.EventSystems;
using DG.Tweening;

namespace DDDUI {
    public class GameResult : MonoBehaviour {
        public Sprite[] stageIconSprites;
        public Image[] stageIcons;
        public GameObject cross;
        public Text description;

        public Button continueButton;
        public Button retryButton;
        public Button exitButton;

        GameProgress progress;       
        
        void OnEnable() {
            ReviveStandby[] standbys = FindObjectsOfType<ReviveStandby>();
            foreach(ReviveStandby inst in standbys) {
                Destroy(inst.gameObject);
            }
            progress = FindObjectOfType<GameProgress>();
            // Without a GameProgress the panel adds its own with a single dungeon clear, so the
            // reveal can still run.
            if(progress == null) {
                Debug.Log("No result found : entering debug mode");
                progress = gameObject.AddComponent<GameProgress>();
                progress.clearedStages.Add(GameProgress.Stages.dungeon);
            }
            description.text = string.Empty;
            StartCoroutine(ShowResult());
        }

        void Update() {
            if(EventSystem.current.currentSelectedGameObject == null) {                                
                return;
            }
        }

        IEnumerator ShowResult() {
            // The panel slides in from 900 units above with an overshooting ease; after one frame
            // the continue button is selected, and OnSelect is called directly to show its
            // selected look.
            GetComponent<RectTransform>().DOAnchorPosY(900f, 1f).From().SetEase(Ease.OutBack);

            yield return null;
            continueButton.Select();
            continueButton.OnSelect(null);

            yield return new WaitForSeconds(1f);

            // Example: with four icons and two cleared stages, icons 0 and 1 get their stage
            // sprites 0.6 seconds apart, then a cross pops onto icon 2 and the loop stops. If
            // every icon has a cleared stage, no cross appears.
            for(int i = 0; i < stageIcons.Length; i++) {
                if(i == progress.clearedStages.Count && i != stageIcons.Length) {
                    GameObject crossInstance = Instantiate(cross);
                    crossInstance.transform.SetParent(stageIcons[i].transform, false);
                    crossInstance.transform.localPosition = Vector3.zero;
                    iTween.ScaleFrom(crossInstance, iTween.Hash(
                        "scale", Vector3.one * 1.5f,
                        "time", 0.6f,
                        "easetype", iTween.EaseType.easeOutElastic
                    ));
                    yield return new WaitForSeconds(0.6f);
                    break;
                }
                // A tutorial entry leaves its icon unchanged and moves on with no delay, but it
                // still counts toward where the cross lands.
                if(progress.clearedStages[i] == GameProgress.Stages.tutorial) {
                    continue;
                }
                // The stage enum value indexes stageIconSprites, so the sprite array must follow
                // the enum order.
                stageIcons[i].sprite = stageIconSprites[(int)progress.clearedStages[i]];
                stageIcons[i].color = Color.white;
                iTween.ScaleFrom(stageIcons[i].gameObject, iTween.Hash(
                    "scale", Vector3.one * 1.5f,
                    "time", 0.6f,
                    "easetype", iTween.EaseType.easeOutElastic
                ));
                yield return new WaitForSeconds(0.6f);
            }
        }
        
        public void Continue() {            
            // On the starting floor Continue acts as Restart; otherwise it reloads the saved
            // player state and the floor, clears the GameOver backdrop and hides the panel.
            if(FloorManager._instance.FloorNum == FloorManager._instance.startFloor) {
                Restart();
                return;
            }
            Debug.Log(PlayerStatus.instance.playerGolds[0]);
            PlayerStatus.instance.progress.LoadState();
            FloorManager._instance.ReloadFloor();
            GetComponentInParent<GameOver>().background.color = Color.clear;            
            gameObject.SetActive(false);
        }

        public void Restart() {             
            Destroy(PlayerStatus.instance.gameObject);
            Destroy(progress);
            SceneLoader.LoadScene(1);
        }

        public void ToMainMenu() {            
            Destroy(PlayerManager.instance.gameObject);
            SceneLoader.LoadScene(0);
        }
    }
}
