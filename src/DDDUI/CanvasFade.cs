/*
 * Puts a black overlay image on the UI that fades from opaque to clear and then destroys itself.
 * Reading instance creates the overlay from the CanvasFade prefab in Resources and places it under
 * the first Canvas found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class CanvasFade : MonoBehaviour
    {
        private static CanvasFade _instance;
        public static CanvasFade instance
        {
            get
            {
                // Unity's null check is also true after Destroy, so once a fade has finished, the
                // next read creates a new overlay.
                if(_instance == null)
                {
                    _instance = FadeCanvas();
                }
                return _instance;
            }
        }

        IEnumerator Start()
        {
            Image img = GetComponent<Image>();
            float fadeTime = 2;
            float fadeTimeLeft = fadeTime;

            while (fadeTimeLeft > 0)
            {
                // Subtracting deltaTime times 2 from 2 empties the timer in one second; alpha is
                // the fraction left, e.g. 0.5 s in gives 1 / 2 = 0.5.
                fadeTimeLeft -= Time.deltaTime * fadeTime;
                float fadeAmount = fadeTimeLeft / fadeTime;
                img.color = new Color(0, 0, 0, fadeAmount);
                yield return null;
            }
            Destroy(gameObject);
        }

        public static CanvasFade FadeCanvas()
        {
            var canvasPrefab = Resources.Load<GameObject>("CanvasFade");
            var canvas = Instantiate(canvasPrefab);
            var uicanvas = FindObjectOfType<Canvas>();
            canvas.transform.SetParent(uicanvas.transform);
            canvas.transform.localScale = Vector3.one;

            var rec = canvas.GetComponent<RectTransform>();
            // Zero offsets make the rect's edges sit exactly on its anchors.
            rec.offsetMax = Vector2.zero;
            rec.offsetMin = Vector2.zero;
            return canvas.GetComponent<CanvasFade>();
        }
    }
}
