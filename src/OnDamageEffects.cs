/*
 * Flashes the renderer's material colour towards FlashColor when an OnDamage message arrives. The
 * blend follows FlashCurve over FlashTime and then restores the colour saved at Start. OnDeath
 * turns Active off, which stops later flashes.
 */
using UnityEngine;
using System.Collections;

public class OnDamageEffects : MonoBehaviour {

	public bool					Active = true; // set to false on death, stops the effects

    //Flash Effect
    public bool                 Flashes;
    public Color                FlashColor = Color.white;
    public float                FlashTime = 0.5f;
    public AnimationCurve       FlashCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    private Renderer            _Renderer;
    private Color               OGColor;
    private IEnumerator         FlashEnumerator;

    // Use this for initialization
    void Start ()
    {
        _Renderer = GetComponent<Renderer>();
        // The base colour is read once here, so colour changes made elsewhere after Start are lost
        // when a flash ends.
        OGColor = _Renderer.material.color;
        FlashEnumerator = FlashCoroutine();
    }

    void OnDamage(DamageInfo info)
    {
        if (!Active)
        {
            return;
        }

        if (Flashes)
        {
            // A new hit restarts the flash from the beginning instead of stacking a second
            // coroutine.
            StopCoroutine(FlashEnumerator);
            FlashEnumerator = FlashCoroutine();
            StartCoroutine(FlashEnumerator);
        }
    }

    void OnDeath()
    {
        Active = false;
        StopCoroutine(FlashEnumerator);
    }
    
    public IEnumerator FlashCoroutine()
    {
        float timer = 0f;
        while (timer < FlashTime)
        {
            timer += Time.deltaTime;
            // The curve maps timer/FlashTime to a blend factor. With FlashTime 0.5 and timer 0.25,
            // EaseInOut gives 0.5, so the colour is halfway between OGColor and FlashColor.
            _Renderer.material.color = OGColor + (FlashColor - OGColor) * FlashCurve.Evaluate(timer / FlashTime);
            yield return null;
        }
        // The loop can end on a factor below 1, so the colour is set back to the original exactly.
        _Renderer.material.color = OGColor;
    }
}
