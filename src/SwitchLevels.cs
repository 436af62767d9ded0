/*
 * Holds input back for a delay, then fades the screen and loads another scene. Start either
 * enables input at once or runs InputAcceptor, which sets the shared AcceptingInput flag after
 * WaitBeforeInput seconds. Once input is enabled, Update starts FadeCountdown on any key when
 * Curtain is set, or starts GameOverFade when PlayersFocus is on and PlayerManager.PlayersAlive
 * reaches zero. Both fades end by loading SceneName.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class SwitchLevels : MonoBehaviour {
    [SerializeField]
    private bool AcceptingInput = false;
    [SerializeField]
    private Image Curtain;
    [SerializeField]
    private Image GameOver;
    [SerializeField]
    private Text GameOverT;
    [SerializeField]
    private string SceneName;
    [SerializeField]
    private float WaitBeforeInput = 1.0f;
    [SerializeField]
    private float FadeDurration = 3.0f;
    [SerializeField]
    private bool PlayersFocus = false;


    void Start() {
        // A negative WaitBeforeInput matches neither branch, so AcceptingInput keeps whatever
        // value was serialized.
        if( WaitBeforeInput == 0 ) {
            AcceptingInput = true;
        }
        if( WaitBeforeInput > 0 ) {
            StartCoroutine( InputAcceptor() );
        }
    }

    void Update() {
        // Each branch clears its own flag right after starting its coroutine, so the coroutine
        // starts once rather than on every frame.
        if( AcceptingInput && PlayersFocus && PlayerManager.PlayersAlive == 0 ) {
            StartCoroutine( GameOverFade() );
            PlayersFocus = false; 
        }
        if( AcceptingInput && Input.anyKey && Curtain != null ) {
            StartCoroutine( FadeCountdown() );
            AcceptingInput = false;
        }
    }

	
	IEnumerator InputAcceptor () {
        float curr = 0.0f;
        while( curr < WaitBeforeInput ) {
            // Yielding before adding deltaTime means input is enabled no earlier than the next
            // frame, however small the wait.
            yield return null;
            curr += Time.deltaTime;   
        }
        AcceptingInput = true;
    }


    IEnumerator FadeCountdown() {
        float curr = 0.0f;
        while( curr < FadeDurration ) {
            // Alpha rises linearly: with FadeDurration 3, 1.5 seconds in gives 0.5; a
            // FadeDurration of 0 skips the loop and loads the scene at once.
            Curtain.color = new Vector4( 0.0f, 0.0f, 0.0f, curr / FadeDurration );
            yield return null;
            curr += Time.deltaTime;
        }
        SceneManager.LoadScene( SceneName );
    }

    IEnumerator GameOverFade() {
        float curr = 0.0f;
        while( curr < FadeDurration ) {
            GameOver.color = new Vector4( 0.0f, 0.0f, 0.0f, curr / FadeDurration );
            // The text keeps its own RGB and only its alpha follows the fade, while the image is
            // forced to black.
            GameOverT.color = new Vector4( GameOverT.color.r, GameOverT.color.g, GameOverT.color.b, curr / FadeDurration );
            yield return null;
            curr += Time.deltaTime;
        }

        // The second loop holds the faded-in screen for another FadeDurration, so the game-over
        // path takes about twice as long as the curtain fade.
        curr = 0.0f;

        while( curr < FadeDurration ) {
            yield return null;
            curr += Time.deltaTime;
        }

        SceneManager.LoadScene( SceneName );
    }

}
