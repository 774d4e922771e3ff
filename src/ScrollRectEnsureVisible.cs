using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 요구사항 : ScrollRect
/// 상세 : 스크롤 시에 선택된 UI가 Mask에 걸리지 않도록 ScrollRect offfset을 계속해서 수정한다.
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
public class ScrollRectEnsureVisible : MonoBehaviour {
    private RectTransform scrollRectTransform;            //The transform component of the scroll panel
    private RectTransform contentPanel;                //The transform component of the panel that contains all the selectable objects
    private RectTransform selectedRectTransform;        //The currently selected object in the EventSystem
    private GameObject lastSelected;

    void Start() {
        scrollRectTransform = GetComponent<RectTransform>();
    }

    void Update() {
        if (contentPanel == null) {
            contentPanel = GetComponent<UnityEngine.UI.ScrollRect>().content;
        }

        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected == null) {
            return;
        }

        // Only direct children of the content panel are followed. Nested selectables are ignored.
        if (selected.transform.parent != contentPanel.transform) {
            return;
        }

        // Scrolls only when the selection changes, so manual scrolling is not overridden every
        // frame.
        if (selected == lastSelected)
            return;
        selectedRectTransform = selected.GetComponent<RectTransform>();
        // Example: an item at local y -300 with height 40 sets the content y to 300 - 20 = 280.
        contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x,
            -selectedRectTransform.localPosition.y - (selectedRectTransform.rect.height / 2));

        lastSelected = selected;
    }
}
