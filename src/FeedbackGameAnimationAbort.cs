using UnityEngine;

public class FeedbackGameAnimationAbort : MonoBehaviour
{
    private FeedbackAnimationController feedbackAnimationController;

    // Use this for initialization
    void Start()
    {
        // Needs an object tagged FeedbackController that has the component, found once in Start.
        feedbackAnimationController = GameObject.FindGameObjectWithTag("FeedbackController").GetComponent<FeedbackAnimationController>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// NGUI sends OnClick by name to this object's collider.
    /// </summary>
    private void OnClick()
    {
        feedbackAnimationController.HideFeedbackGameAnimationSystem();
    }
}
