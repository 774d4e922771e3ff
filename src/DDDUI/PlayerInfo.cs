/*
 * Shows a floating prompt, a text label with a fill bar, over the interactable a player is
 * touching. SetInfo hands four callbacks to a PlayerControl, which then drives the prompt.
 * Touching shows and positions the prompt, stopping hides the whole object, and the grab callbacks
 * start or reset the fill. While the prompt is active, Update keeps it on the target's screen
 * position and fills the bar during a grab.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using DDDControl;
using Candlelight.UI;

namespace DDDUI
{
    public class PlayerInfo : MonoBehaviour
    {        
        public Image progress;
        public HyperText text;

        private bool grabbing = false;
        private Transform target;
        private string textToShow;
        private Rewired.Player player;
        private HyperTextHandler handler;

        void Start()
        {
            StopTouchItem();            
            handler = text.GetComponent<HyperTextHandler>();
        }

        public void SetInfo(PlayerControl control)
        {
            control.TouchInteractable = TouchItem;
            control.StopTouchInteractable = StopTouchItem;
            control.StartGrap = StartGrap;
            control.StopGrap = StopGrap;
            // SetInfo can run before Start, so the handler is also fetched here when Start has not
            // cached it yet.
            if (handler == null) { handler = text.GetComponent<HyperTextHandler>(); }
            try
            {
                player = PlayerManager.GetAction(control.playerInput);
                handler.SetDeviceType(player);
            }
            catch
            {
                // If looking up the player's action throws, the handler is still given a null
                // device type instead of being left unset.
                handler.SetDeviceType(null);
            }
        }
        private void TouchItem(IShowingText interactable)
        {
            gameObject.SetActive(true);
            text.font = InGameLanguage.currentFont;
            text.enabled = true;
            progress.enabled = true;
            target = interactable.GetTransform();

            string newString = interactable.DisplayText();
            // The label is only rewritten when the text changes, so touching the same item again
            // does not reset it.
            if (newString != textToShow)
            {
                textToShow = newString;
                text.text = textToShow;                
                handler.SetText(textToShow);
            }
            progress.fillAmount = 0f;
            grabbing = false;
            FollowTarget();
        }
        private void StopTouchItem()
        {
            // Deactivating the object also stops Update, so the prompt stops following and filling
            // until TouchItem shows it again.
            gameObject.SetActive(false);
            text.enabled = false;
            progress.enabled = false;
        }

        private void StartGrap()
        {
            grabbing = true;
            progress.fillAmount = 0f;
        }

        private void StopGrap()
        {
            grabbing = false;
            progress.fillAmount = 0f;
        }

        private void FollowTarget()
        {
            (transform as RectTransform).anchoredPosition = Camera.main.GetCanvasPosition(target.position);
        }

        private void Update()
        {
            // A destroyed target compares equal to null in Unity, so the prompt hides itself when
            // the touched object disappears.
            if (target == null)
            {
                StopTouchItem();                
                return;
            }
            FollowTarget();
            if (grabbing)
            {
                // Dividing by 0.5 fills the bar from 0 to 1 in half a second. At 60 frames per
                // second, for example, each frame adds about 0.033. Image clamps fillAmount at 1.
                progress.fillAmount += Time.deltaTime / 0.5f;                
            }
        }


    }

}
