/*
 * Holds the left, right and bad tap colliders of the clap-hands minigame and switches all three on
 * or off together; Instance is set in Awake.
 */
using UnityEngine;

public class MinigameClapHandsGUI : MonoBehaviour 
{
    public static MinigameClapHandsGUI Instance;

    public GameObject TapColliderLeft;
    public GameObject TapColliderRight;
    public GameObject TapColliderBad;

    private void Awake()
    {
        Instance = this;
    }

    public void ActivateTapTrigger(bool active)
    {
        this.TapColliderLeft.SetActive(active);
        this.TapColliderRight.SetActive(active);
        this.TapColliderBad.SetActive(active);
    }
}
