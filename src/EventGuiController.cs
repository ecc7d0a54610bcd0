/*
 * Keeps a read-write flag for whether the player has seen the event start, reachable through the
 * static Instance set on Awake.
 */
using UnityEngine;

public class EventGuiController : MonoBehaviour {

    public static EventGuiController Instance;

    private bool playerHasSeenEventStart;

    void Awake(){
        Instance = this;
    }

    //Getter and Setter Methods
    //================================================
    public bool PlayerHasSeenEventStart {
        get { return playerHasSeenEventStart; }
        set { playerHasSeenEventStart = value; }
    }
}
