/*
 * Drives a volume slider for music or for sound effects, chosen by the parent object's name.
 * Static fields keep the last value across instances, so a recreated slider starts where the
 * previous one left off. Each frame the value is sent to the sound engine as an RTPC.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(UnityEngine.UI.Slider))]
public class SliderLogic : MonoBehaviour {

    private UnityEngine.UI.Slider _Slider;

    public ButtonGroup GroupOwner;
    public UnityEngine.UI.Button ButtonOwner;

    public float GamepadMultiplier = 1.0f;

    [NonSerialized]
    public List<GamePadWrapper> Gamepads = new List<GamePadWrapper>();

    private static float SFXVolume = 100.0f;
    private static float MUSVolume = 100.0f;

    void Start()
    {
        _Slider = GetComponent<UnityEngine.UI.Slider>();
        GroupOwner.AddControllersTo(ref Gamepads);

        if (transform.parent.name == "Music") 
        {
            _Slider.value = MUSVolume;
            AkSoundEngine.SetRTPCValue("MUSSlider", _Slider.value);
        }
        else if (transform.parent.name == "SFX")
        {
            _Slider.value = SFXVolume;
            AkSoundEngine.SetRTPCValue("SFXSlider", _Slider.value);
        }
    }

    void Update()
    {
        // Gamepads move the slider only while its button is the group's selected one. Each
        // connected pad adds left-stick X × 0.016 × GamepadMultiplier per frame; for example, full
        // right with multiplier 1 adds 0.016.
        if (GroupOwner.Buttons[GroupOwner.CurrIndex] == ButtonOwner.gameObject)
        {
            foreach (GamePadWrapper gamepad in Gamepads)
            {
                if (gamepad == null || gamepad.Connected == false) continue;

                _Slider.value = _Slider.value + (gamepad.CurrState.ThumbSticks.Left.X * 0.016f * GamepadMultiplier);
            }
        }

        if (transform.parent.name == "Music")
        {
            MUSVolume = _Slider.value;
            AkSoundEngine.SetRTPCValue("MUSSlider", _Slider.value);
        }
        else if (transform.parent.name == "SFX")
        {
            SFXVolume = _Slider.value;
            AkSoundEngine.SetRTPCValue("SFXSlider", _Slider.value);
        }
    }
}
