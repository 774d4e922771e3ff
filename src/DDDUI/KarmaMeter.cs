/*
 * Shows the life-token count and fills a mask in proportion to the karma gathered toward the next
 * token. The mask starts collapsed, and the handler is hooked to the karma manager once that
 * manager exists.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class KarmaMeter : MonoBehaviour
    {
        public RectTransform mask = null;
        Text text = null;
        int lastToken = 0;
        float maskInitialHeight = 0;
        bool initialized = false;

        void Start()
        {
            text = GetComponentInChildren<Text>();
            // The full height is recorded before collapsing because the later fill is a fraction
            // of it.
            maskInitialHeight = mask.sizeDelta.y;
            mask.sizeDelta = new Vector2(mask.sizeDelta.x, 0);
        }

        void Update()
        {
            if (!initialized && KarmaManager.instance != null)
            {
                initialized = true;
                // This is an assignment, so it replaces any other handler, and it happens only
                // once.
                KarmaManager.OnKarmaChanges = UpdateKarma;
            }
        }

        void UpdateKarma()
        {
            int lifeToken = Mathf.Max(0, KarmaManager.lifeToken);
            text.text = lifeToken.ToString();

            Vector2 targetDelta = mask.sizeDelta;
            float ratio = KarmaManager.instance.karmaGathered / KarmaManager.GetKarmaToNextToken();
            // For example, a 100-unit mask at a ratio of 0.4 tweens to 40 over half a second.
            targetDelta.y = maskInitialHeight * ratio;
            mask.DOSizeDelta(targetDelta, 0.5f);

            // lastToken starts at 0, so no punch plays while the count stays at 0.
            if (lastToken != KarmaManager.lifeToken)
            {
                text.transform
                    .DOPunchScale(Vector3.one * 1.5f, 0.25f, 1, 0.5f);
                lastToken = KarmaManager.lifeToken;
            }
        }
    }
}
