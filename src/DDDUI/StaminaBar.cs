/*
 * Floating stamina bar that follows a target on screen and scales its bar by current stamina over
 * maximum stamina. It removes its target from InGameHUD.usedStaminaBars and destroys itself when
 * the target is gone or stamina is full.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DDDUI
{
    public class StaminaBar : MonoBehaviour
    {
        public RectTransform bar;

        Transform target;
        Stats stat;

        public void SetTarget(Transform targetTransform, Stats stats)
        {
            target = targetTransform;
            stat = stats;
            (transform as RectTransform).anchoredPosition = Camera.main.GetCanvasPosition(target.position);
        }

        public void Refresh()
        {

        }

        public void SelfDestroy()
        {
            InGameHUD.usedStaminaBars.Remove(target);
            Destroy(gameObject);
        }

        void Update()
        {
            if (target == null)
            {
                SelfDestroy();
                return;
            }

            // A maximum of zero also ends the bar, which keeps the division below from using a
            // zero divisor.
            if (stat.currentStamina == stat.currentStats.maxStamina || stat.currentStats.maxStamina == 0)
            {
                SelfDestroy();
                return;
            }

            // Only the x scale follows currentStamina over maxStamina; height and depth stay at 1.
            bar.localScale = new Vector3(stat.currentStamina / stat.currentStats.maxStamina, 1f, 1f);
            (transform as RectTransform).anchoredPosition = Camera.main.GetCanvasPosition(target.position);
        }
    }

}
