/*
 * Destroys its object once the Animator's "Remove" bool turns true. The delay is the removal clip
 * length divided by the absolute playback speed; for example, a 3 s clip at -1.5 gives 2 s.
 */
using UnityEngine;

public class PlayGamesNeeds : MonoBehaviour
{
    public AnimationClip RemoveComputerAnimation;

    public float RemoveAnimationSpeed = -1.5f;

    private Animator computerAnimator;

    /// <summary>
    /// Makes sure Destroy is scheduled only once.
    /// </summary>
    private bool destroySet = false;

    // Use this for initialization
    void Start()
    {
        this.computerAnimator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (this.computerAnimator.GetBool("Remove") && !this.destroySet)
        {
            GameObject.Destroy(this.gameObject, RemoveComputerAnimation.length / Mathf.Abs(RemoveAnimationSpeed));

            this.destroySet = true;
        }
    }
}
