/*
 * Runs an automatic demo of a four-card memory game: each timer step either turns one random
 * face-down card up or, once two are up, turns them all back. Turning a card up spins it half a
 * turn with iTween, and when that tween ends iTween calls CheckOpenCards by name, which shakes
 * both cards if they form a pair (0 with 3, or 1 with 2). currentlyOpen holds the state shared by
 * these methods, and Cards needs at least four entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class MemoryPreview : MonoBehaviour
{
    /// <summary>
    /// Indices into Cards of the face-up cards, in the order they were opened.
    /// </summary>
    private List<int> currentlyOpen;
    public List<GameObject> Cards;
    /// <summary>
    /// Seconds until the next step; starting at 1 makes the first card turn after one second.
    /// </summary>
    private float actionCounter = 1f;
    public string AudioPathCardTurn;
    public string AudioPathCardTurnBack;
    public string AudioPathCardTurnShake;
	
	// Use this for initialization
	void Start () 
	{
        currentlyOpen = new List<int>();
	}
	
	// Update is called once per frame
	void Update () 
	{
        actionCounter -= Time.deltaTime;

        if (actionCounter < 0)
        {
            // Later steps come every 1.5 seconds, longer than the 0.5-second flip, so each tween
            // ends before the next one starts.
            actionCounter = 1.5f;
            ProcessCards();
        }
	}

    private void ProcessCards()
    {
        if (currentlyOpen.Count >= 2)
        {
            // Another half turn in the same direction brings each card back to where it started.
            for (int i = 0; i < currentlyOpen.Count; i++)
            {
                SpinCardHide(currentlyOpen[i]);
            }

            currentlyOpen.Clear();
        }
        else
        {
            // The integer Range excludes its upper bound, so this draws 0 to 3; at most one index
            // is taken here, so the loop ends.
            int nextElement = UnityEngine.Random.Range(0, 4);

            while (currentlyOpen.Contains(nextElement))
                nextElement = UnityEngine.Random.Range(0, 4);

            currentlyOpen.Add(nextElement);

            SpinCardShow(nextElement);
        }
    }

    /// <summary>
    /// With only one card open this does nothing; only the first two entries are compared.
    /// </summary>
    private void CheckOpenCards()
    {
        if (currentlyOpen.Count >= 2)
        {
            if ((
                    currentlyOpen[0] == 0 &&
                    currentlyOpen[1] == 3
                    ) ||
                (
                    currentlyOpen[0] == 3 &&
                    currentlyOpen[1] == 0
                    ) ||
                (
                    currentlyOpen[0] == 1 &&
                    currentlyOpen[1] == 2
                    ) ||
                (
                    currentlyOpen[0] == 2 &&
                    currentlyOpen[1] == 1
                    )
                )
            {
                // For example, open cards [3, 0] match the second clause.
                ShakeCard(currentlyOpen[0]);
                ShakeCard(currentlyOpen[1]);
            }
        }
    }

    private void SpinCardShow(int cardIndex)
    {
        SoundController.Instance.PlayOneShot(AudioPathCardTurn);
        iTween.RotateBy(Cards[cardIndex], iTween.Hash("y", -0.5f,
                                                      "easetype", iTween.EaseType.easeInOutBack,
                                                      "looptype", iTween.LoopType.none,
                                                      "time", 0.5f,
                                                      "oncomplete", "CheckOpenCards",
                                                      "oncompletetarget", this.gameObject));
    }

    private void SpinCardHide(int cardIndex)
    {
        SoundController.Instance.PlayOneShot(AudioPathCardTurnBack);
        iTween.RotateBy(Cards[cardIndex], iTween.Hash("y", -0.5f,
                                                      "easetype", iTween.EaseType.easeInOutBack,
                                                      "looptype", iTween.LoopType.none,
                                                      "time", 0.5f));
    }

    private void ShakeCard(int cardIndex)
    {
        SoundController.Instance.PlayOneShot(AudioPathCardTurnShake);
        iTween.ShakeRotation(Cards[cardIndex], iTween.Hash("amount", new Vector3(0, 0, 10),
                                                            "easetype", iTween.EaseType.linear,
                                                            "looptype", iTween.LoopType.none,
                                                            "time", 1f));
    }
}
