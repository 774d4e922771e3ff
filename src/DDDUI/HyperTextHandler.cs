/*
 * Renders HyperText whose button placeholders are swapped for icons of the active input device.
 * SetDeviceType or SetDeviceIndex picks a style set and an icon replacer. SetText keeps the raw
 * text in toSet and writes out the replaced version, so a later device change can redraw from the
 * raw text. With automatic on, Update repeats the device choice and redraws the text every frame.
 */
using UnityEngine;
using UnityEngine.UI;            
using Candlelight.UI;
using System.Text;
using DDDControl;

namespace DDDUI {
	public class HyperTextHandler : MonoBehaviour {
		public HyperTextStyles playstation;
		public HyperTextStyles xbox;
		public HyperTextStyles keyboard;

		public bool automatic = false;

		HyperText text;
        Rewired.Player input;

        string toSet;

        public int targetPlayer = -1;

        /// <summary>
        /// Until a device is chosen, text passes through unchanged.
        /// </summary>
        IDisplayIcon iconPlacer = new NullDisplay();


        void Awake() {
            text = GetComponent<HyperText>();
        }

        public void SetDeviceType(Rewired.Player _input) {
            input = _input;
            text = GetComponent<HyperText>();
            if(input.controllers.Joysticks.Count == 0) {
                text.Styles = keyboard;
                iconPlacer = new KeyboardButtonDisplay();
            } else {
                // Both joystick branches use XboxButtonDisplay; only the style set depends on
                // whether the first joystick's name contains PlayStation.
                if(input.controllers.Joysticks[0].name.Contains("PlayStation")) {
                    text.Styles = playstation;
                    iconPlacer = new XboxButtonDisplay();
                } else {
                    text.Styles = xbox;
                    iconPlacer = new XboxButtonDisplay();
                }
            }
            // When nothing is stored yet, the text already on the component becomes the raw
            // template, so text set in the editor also gets its placeholders replaced.
            if(!string.IsNullOrEmpty(toSet)) {
                SetText(toSet);
            } else {
                toSet = text.text;
                SetText(toSet);
            }
        }

        /// <summary>
        /// Index 0 picks keyboard styles and 2 picks Xbox styles; any other index only changes
        /// which Rewired player supplies the bindings and keeps the previous style and replacer.
        /// </summary>
        void SetDeviceIndex(int index) {
            text = GetComponent<HyperText>();
            input = Rewired.ReInput.players.GetPlayer(index);
            if(index == 0) {
                text.Styles = keyboard;
                iconPlacer = new KeyboardButtonDisplay();
            }
            if(index == 2) {
                text.Styles = xbox;
                iconPlacer = new XboxButtonDisplay();
            }
            if(!string.IsNullOrEmpty(toSet)) {
                SetText(toSet);
            } else {
                toSet = text.text;
                SetText(toSet);
            }
        }

        void Update() {
            if(automatic) {
                // A value of -1 means follow the devices: use player 0's controller when a player
                // exists; otherwise use keyboard when no joystick is connected and Xbox styles
                // when one is. Any other value serves as both the Rewired player index and the
                // style index.
                if(targetPlayer == -1) {
                    if(PlayerManager.playerCount > 0) {
                        SetDeviceType(PlayerManager.GetPlayer(0).control);
                    } else {
                        int count = Rewired.ReInput.controllers.GetControllerCount(Rewired.ControllerType.Joystick);
                        if(count == 0) {
                            SetDeviceIndex(0);
                        } else {
                            SetDeviceIndex(2);
                        }
                    }
                } else {
                    SetDeviceIndex(targetPlayer);
                }
            }
        }

		public void SetText(string textToSet) {
            // The text is stored before the checks, so text set before Awake or before a device is
            // known is replayed on the next device change.
            toSet = textToSet;
            if(text == null) { return; }
            // Without an input there are no bindings to look up, so the raw text is shown with its
            // placeholders.
            if(input == null) {
                text.text = textToSet;
                Debug.Log("Input is null!");
                return;
            }
            text.text = iconPlacer.ReplaceIcons(textToSet, input).ToString();
		}

        /// <summary>
        /// Default replacer that returns the text unchanged.
        /// </summary>
        public class NullDisplay : IDisplayIcon {
            public StringBuilder ReplaceIcons(string textToSet, Rewired.Player input) {
                return new StringBuilder(textToSet);
            }
        }

        public abstract class ControllerButtonDisplay : IDisplayIcon {
            protected abstract string IconIfExists(string toFind);

            public StringBuilder ReplaceIcons(string textToSet, Rewired.Player input) {
                // Reads the element name bound to each of seven actions and replaces each matching
                // quad placeholder with the subclass's icon tag for that name.
                string evade = input.controllers.maps.GetFirstElementMapWithAction("evade", true).elementIdentifierName;
                string attack = input.controllers.maps.GetFirstElementMapWithAction("attack", true).elementIdentifierName;
                string smash = input.controllers.maps.GetFirstElementMapWithAction("smash", true).elementIdentifierName;
                string use = input.controllers.maps.GetFirstElementMapWithAction("use", true).elementIdentifierName;
                string swap = input.controllers.maps.GetFirstElementMapWithAction("NextItem", true).elementIdentifierName;
                string select = input.controllers.maps.GetFirstElementMapWithAction("Select", true).elementIdentifierName;
                string cancel = input.controllers.maps.GetFirstElementMapWithAction("Cancel", true).elementIdentifierName;
                StringBuilder sb = new StringBuilder(textToSet);
                sb.Replace("<quad class=\"btn_evade\">", IconIfExists(evade));
                sb.Replace("<quad class=\"btn_atk\">", IconIfExists(attack));
                sb.Replace("<quad class=\"btn_smash\">", IconIfExists(smash));
                sb.Replace("<quad class=\"btn_use\">", IconIfExists(use));
                sb.Replace("<quad class=\"btn_swp\">", IconIfExists(swap));
                sb.Replace("<quad class=\"btn_select\">", IconIfExists(select));
                sb.Replace("<quad class=\"btn_cancel\">", IconIfExists(cancel));
                return sb;
            }
        }

        public class XboxButtonDisplay : ControllerButtonDisplay {
            protected override string IconIfExists(string toFind) {
                switch(toFind) {
                    case "A": return "<quad class=\"a\">";
                    case "B": return "<quad class=\"b\">";
                    case "X": return "<quad class=\"x\">";
                    case "Y": return "<quad class=\"y\">";
                    case "Right Shoulder": return "<quad class=\"rb\">";
                    // A binding with no icon appears in brackets; for example, one named Start
                    // becomes [Start].
                    default: return string.Format("[{0}]", toFind);
                }
            }
        }

        public class KeyboardButtonDisplay : ControllerButtonDisplay {
            protected override string IconIfExists(string toFind) {
                switch(toFind) {
                    // Example: attack bound to the X key turns the btn_atk placeholder into the x
                    // quad, while a key named Space would give [Space].
                    case "Z": return "<quad class=\"z\">";
                    case "X": return "<quad class=\"x\">";
                    case "A": return "<quad class=\"a\">";
                    case "S": return "<quad class=\"s\">";
                    case "W": return "<quad class=\"w\">";
                    default: return string.Format("[{0}]", toFind);
                }
            }
        }		
	}
}
