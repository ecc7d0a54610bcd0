/*
 * Moves the game to another level. It starts the loading animation, stores the destination under
 * the Levelname PlayerPrefs key, mutes audio for five seconds, destroys every Environment-tagged
 * object and loads the destination scene additively. When loading finishes, the player's platform,
 * the weather and the player's animation conditions are reinitialised. Awake finds the player and
 * the animation handler only if a PlayerController-tagged object exists, and TravelTo relies on
 * that handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Travel : MonoBehaviour
{
    public GUIController GuiController;


    private AsyncOperation asyncOperation;
    private bool isLoaded;
    public GameObject TravelGUI;
    public UISprite UiFilledSprite;

    private Player player;

    private TravelAnimationHandler travelAnimationHandler;

    private void Awake()
    {
        var playerController = GameObject.FindGameObjectWithTag("PlayerController");
        if (playerController != null)
        {
            player = playerController.GetComponent<Player>();
            travelAnimationHandler = GetComponent<TravelAnimationHandler>();	
        }

    }

    private void Update()
    {
        if (this.asyncOperation != null && !isLoaded)
        {
        }

    }

    private void OnTravel(TravelDestination destination)
    {
        TravelTo(destination.ToString());
    }

    float oldVolume = 1.0f;

    public void TravelTo(string destination)
    {
        travelAnimationHandler.StartLoadAnimation();

        string lastLevel = PlayerPrefs.GetString("Levelname") ?? TravelDestination.WaterfallHills.ToString();
        PlayerPrefs.SetString("Levelname", destination);
        PlayerPrefs.Save();

        // A fixed 5 s timer in EndTravel restores the volume; it is not tied to the load
        // finishing.
        oldVolume = AudioListener.volume;
        AudioListener.volume = 0.0f;

        Invoke("EndTravel", 5.0f);

        StartCoroutine(LoadLevel(destination));
    }

    private IEnumerator LoadLevel(string levelName)
    {
        // The old environment is removed before the additive load so that the two levels don't
        // stack. Destroy takes effect at the end of the frame.
        GameObject[] environments = GameObject.FindGameObjectsWithTag("Environment");
        foreach (GameObject aEnvironment in environments)
        {
            Destroy(aEnvironment);
        }

        asyncOperation = Application.LoadLevelAdditiveAsync(levelName);

        // Yielding the AsyncOperation resumes this coroutine only after the scene has finished
        // loading.
        yield return asyncOperation;
        this.isLoaded = true;
        GameObject.FindGameObjectWithTag("Player").GetComponent<FrogIk>().InitPlatform();

        WeatherSystem weatherSystem = GameObject.FindGameObjectWithTag("WeatherSystem").GetComponent<WeatherSystem>();
        weatherSystem.InitWeatherFastAfterTravel();
        player.ForceUpdateAnimationConditions();
    }

    private void EndTravel()
    {
        AudioListener.volume = oldVolume;
    }
}
