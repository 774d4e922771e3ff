/*
 * Runs the title menu. It selects the first entry when shown, sends the camera to the player-list
 * view when the first entry is chosen, and quits on the fifth. Start records the camera's starting
 * pose, and every later enable tweens the camera back to that pose over one second. Entries are
 * addressed by their index in selectables, which UI buttons pass to ButtonListener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DDDUI
{
    public class MainMenu : MonoBehaviour
    {
        public Selectable[] selectables;
        public GameObject cursor;

        Vector3 originalRotation;
        Vector3 originalPosition;
        bool isFirstEnable = true;
        public Camera playerListCamera;
        public GameObject playerList;

        public Sprite up;
        public Sprite over;
        public Sprite down;

        void Start()
        {
            GameObject mainCameraObject = Camera.main.gameObject;
            originalPosition = mainCameraObject.transform.position;
            originalRotation = mainCameraObject.transform.rotation.eulerAngles;
            // OnEnable runs before Start on the first activation, so the camera move is skipped
            // only that first time.
            isFirstEnable = false;
        }

        void OnEnable()
        {
            StartCoroutine(MoveCursorToDefault());
            if (isFirstEnable) return;

            GameObject mainCameraObject = Camera.main.gameObject;
            iTween.MoveTo(mainCameraObject, originalPosition, 1);
            iTween.RotateTo(mainCameraObject, originalRotation, 1);
        }

        IEnumerator MoveCursorToDefault()
        {
            // Waits one frame before selecting; clearing the selection first makes it take effect
            // even if that entry was already selected.
            yield return null;
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(selectables[0].gameObject);
        }

        void MoveCursor(Selectable lastTarget, Selectable target)
        {
            if (target == null) return;
            EventSystem.current.SetSelectedGameObject(target.gameObject);
        }
        public void ButtonListener(int target)
        {
            SelectTarget(selectables[target]);
        }

        void SelectTarget(Selectable target)
        {
            if (target == selectables[0])
            {
                GameObject mainCameraObject = Camera.main.gameObject;
                iTween.MoveTo(mainCameraObject, playerListCamera.transform.position, 1);
                iTween.RotateTo(mainCameraObject, playerListCamera.transform.rotation.eulerAngles, 1);
                gameObject.SetActive(false);
                // The player list opens half a second later, while the camera tween is running.
                Invoke("SetPlayerList", 0.5f);
            }
            else if (target == selectables[1])
            {
            }
            else if (target == selectables[2])
            {
            }
            else if(target == selectables[3])
            {
            }
            else if (target == selectables[4])
            {
                // Windows standalone builds end the process directly; other platforms use
                // Application.Quit.
                if (Application.platform == RuntimePlatform.WindowsPlayer)
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                else
                    Application.Quit();
            }
            else Debug.LogWarning("Main menu is selecting wrong target");
        }

        void SetPlayerList()
        {
            playerList.SetActive(true);
            // Gives the list a way back to this menu.
            playerList.GetComponent<PlayerList>().mainMenu = this;

            DDDControl.PlayerManager.instance.CreatePlayerWithLastInput();
        }
    }
}
