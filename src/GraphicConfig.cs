/*
 * Backs a graphics menu. OnEnable fills the quality toggles, the resolution dropdown and the
 * fullscreen toggle from the current settings. The UI callbacks only record the choices, and Apply
 * stores the quality level and pushes everything through CameraQuality. Changing screen mode is
 * the exception and takes effect at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicConfig : MonoBehaviour {
    public Toggle[] qualities;

    public Dropdown resolution;

    public Toggle fullscreenToggle;

    private int qualityToSet;

    private Resolution resolutionToSet;

    private Resolution initialRes;

    private bool fullScreen;

    private void OnEnable() {
        qualityToSet = QualitySettings.GetQualityLevel();

        // Toggles are matched to quality levels by array index, so qualities[0] stands for level
        // 0, the low setting.
        for (int i = 0; i < qualities.Length; i++) {
            if (i == qualityToSet) {
                qualities[i].isOn = true;
            } else {
                qualities[i].isOn = false;
            }
        }

        resolution.options.Clear();
        Dropdown.OptionData initData = new Dropdown.OptionData();
        initData.text = string.Format("{0} x {1}", Screen.width, Screen.height);
        resolution.options.Add(initData);
        foreach (Resolution res in Screen.resolutions) {
            Dropdown.OptionData newData = new Dropdown.OptionData();
            if (res.refreshRate == 0) {
                newData.text = string.Format("{0} x {1}", res.width, res.height);
            } else {
                newData.text = string.Format("{0} x {1} {2}Hz"
                    , res.width, res.height, res.refreshRate);
            }

            // Each entry is inserted at index 1, which reverses the list after the current-size
            // entry: with resolutions A, B, C, the options become current, C, B, A.
            resolution.options.Insert(1, newData);
        }

        resolution.value = 0;

        // The initial choice carries only width and height, so its refresh rate is left at zero.
        initialRes = new Resolution();
        initialRes.width = Screen.width;
        initialRes.height = Screen.height;
        resolutionToSet = initialRes;

        fullScreen = Screen.fullScreen;
        fullscreenToggle.isOn = fullScreen;
    }

    public void SetHighQuality(bool changed) {
        if (changed) {
            qualityToSet = 2;
        }
    }

    public void SetMediumQuality(bool changed) {
        if (changed) {
            qualityToSet = 1;
        }
    }

    public void SetLowQuality(bool changed) {
        if (changed) {
            qualityToSet = 0;
        }
    }

    public void SetResoultion(int number) {
        if (number < 1) {
            resolutionToSet = initialRes;
        } else {
            // Undoes the reversed insertion: option 1 maps to the last resolution, and option
            // Length maps to the first.
            resolutionToSet = Screen.resolutions[Screen.resolutions.Length - number];
        }

    }

    public void SetScreenMode(bool screenMode) {
        fullScreen = screenMode;
        Screen.fullScreen = screenMode;
        //스크린이 바뀔 때마다 resolution option을 최신화시킨다.
        Invoke("OnEnable", 0.1f);
    }

    public void Apply() {
        PlayerPrefs.SetInt("UnityGraphicsQuality", qualityToSet);
        PlayerPrefs.Save();
        CameraQuality.SetQuality(resolutionToSet, true, qualityToSet);
        //비디오 옵션 변경시 화면이 꺼지는 버그 회피용
        Screen.fullScreen = fullScreen;
    }
}
