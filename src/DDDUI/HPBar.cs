/*
 * Floating health bar that tracks a target's Stats, scales its fill by current over maximum HP and
 * can follow the target on screen. It leaves InGameHUD.usedHPBars and destroys itself two seconds
 * after the last SetTarget or Refresh, or once the target is gone or out of HP.
 */
using UnityEngine;
using System.Collections.Generic;
using DDDControl;

namespace DDDUI {
    public class HPBar : MonoBehaviour {
        public RectTransform bar;

        Transform target;
        Stats stat;

        public bool followTarget = true;
        public bool selfDestroy = true;      

        public void SetTarget(Transform targetTransform, Stats stats) {
            target = targetTransform;
            stat = stats;
            Invoke("SelfDestroy", 2f);
        }

        public void Refresh() {
            CancelInvoke("SelfDestroy");
            Invoke("SelfDestroy", 2f);
        }

        public void SelfDestroy() {
            // The timer is ignored only while selfDestroy is off and the target still exists.
            if(!selfDestroy && target != null) { return; }
            InGameHUD.usedHPBars.Remove(target);
            Destroy(gameObject);
        }

        void Update() {
            if(target == null) {
                SelfDestroy();
                return;
            }
            if(stat.currentHP <= 0 || stat.currentStats.maxHP == 0) {
                SelfDestroy();
                return;
            }
            // The fill is clamped below at 0; the maxHP zero check above keeps this division from
            // running with a zero divisor.
            bar.localScale = new Vector3(Mathf.Max(0, stat.currentHP / stat.currentStats.maxHP), 1f, 1f);
            if(followTarget) {
                GetComponent<RectTransform>().anchoredPosition = Camera.main.GetCanvasPosition(target.position);
            }
        }
    }
}
