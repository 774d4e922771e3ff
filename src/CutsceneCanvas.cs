/*
 * Runs the cutscene overlay as a lazily built singleton that owns two curtain bars, a pool of
 * speech boxes keyed by speaker, and a hint line saying whether dialogue can be skipped. Every
 * static helper goes through the instance property, so whichever is called first builds the
 * overlay. The curtains slide with DOTween, and curtainActive keeps a repeated show or hide call
 * from restarting the slide.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using DDDUI;
using System.Linq;
using DG.Tweening;
using System.Collections.Generic;

public class CutsceneCanvas : MonoBehaviour {
    public RectTransform upperCurtain;
    public RectTransform lowerCurtain;
    public HyperText keyText;

    private HyperTextHandler handler;

    /// <summary>
    /// Maps each speaker to its box; ClearTextbox only hides boxes, so keys stay until GetTextbox
    /// hands a hidden box to a new speaker.
    /// </summary>
    Dictionary<string, Textbox> boxes = new Dictionary<string, Textbox>();
    
    static CutsceneCanvas _instance = null;

    bool curtainActive = false;

    public static CutsceneCanvas instance {
        get {
            if(_instance != null) {
                return _instance;
            }
            // Builds the overlay from the Cutscene prefab under the first Canvas found, stretched
            // to fill it with zero offsets, and leaves it inactive until SetCurtain.
            Canvas canvas = FindObjectOfType<Canvas>();
            GameObject instance = Instantiate(Resources.Load<GameObject>("Cutscene"));
            instance.transform.SetParent(canvas.transform);
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            RectTransform rectTransform = instance.GetComponent<RectTransform>();
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;
            _instance = instance.GetComponent<CutsceneCanvas>();
            instance.SetActive(false);
            _instance.handler = _instance.keyText.GetComponent<HyperTextHandler>();
            return _instance;
        }      
    }
    
    public static Textbox GetTextbox(string speaker) {
        if(instance.boxes.ContainsKey(speaker)) {
            return instance.boxes[speaker];
        }
        // A known speaker gets its own box back even when it is hidden; otherwise a hidden box is
        // rekeyed. For example, after ClearTextbox with boxes for A and B, asking for C moves one
        // of them to key C instead of instantiating a new one.
        if(instance.boxes.Any(b => !b.Value.gameObject.activeSelf)) {
            KeyValuePair<string, Textbox> first = instance.boxes.FirstOrDefault(b => !b.Value.gameObject.activeSelf);
            Textbox value = first.Value;
            instance.boxes.Remove(first.Key);
            instance.boxes.Add(speaker, value);
            return value;
        }
        GameObject tbGO = Instantiate(Resources.Load<GameObject>("Textbox"));
        tbGO.transform.SetParent(instance.transform);
        Textbox tb = tbGO.GetComponent<Textbox>();
        instance.boxes.Add(speaker, tb);
        return tb;
    }

    public static void ClearTextbox() {
        foreach(KeyValuePair<string, Textbox> pairs in instance.boxes) {
            pairs.Value.gameObject.SetActive(false);
        }
    }

    public static void SetCurtain() {
        if(instance.curtainActive) { return; }
        instance.gameObject.SetActive(true);
        instance.SetCurtainInstance();
    }

    /// <summary>
    /// Snaps both bars to zero, then over one second moves the upper bar down and the lower bar up
    /// by their own heights.
    /// </summary>
    public void SetCurtainInstance() {
        curtainActive = true;        
        upperCurtain.anchoredPosition = Vector2.zero;
        lowerCurtain.anchoredPosition = Vector2.zero;
        upperCurtain.DOAnchorPosY(-upperCurtain.sizeDelta.y, 1f, true);
        lowerCurtain.DOAnchorPosY(lowerCurtain.sizeDelta.y, 1f, true);
    }

    public static void HideCurtain() {
        if(!instance.curtainActive) { return; }
        instance.HideCurtainInstance();
    }

    /// <summary>
    /// Slides both bars back to zero but leaves the overlay active.
    /// </summary>
    public void HideCurtainInstance() {
        curtainActive = false;
        upperCurtain.DOAnchorPosY(0f, 1f, true);
        lowerCurtain.DOAnchorPosY(0f, 1f, true);
    }

    public static void SetSkippable() {
        instance.handler.SetText(LangDB.dictionary["dialogueSkippable"]);
    }

    public static void SetUnskippable() {
        instance.handler.SetText(LangDB.dictionary["dialogueUnskippable"]);
    }
}
