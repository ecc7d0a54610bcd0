/*
 * Scrolls the credit panel upward by OffsetY units per second and, once it has risen 2300 units,
 * snaps it back to its starting height so the credits loop.
 */
using UnityEngine;

public class CreditsAnimationHandler : MonoBehaviour 
{
    public GameObject CreditPanel;
    private Transform CreditPanelTransform;

    private float yStartPosition;
    private float yPosition;
    
    public float LimitY = 555f;

    public float OffsetY = 1f;

    void Start()
    {
        CreditPanelTransform = CreditPanel.transform;

        yPosition = CreditPanel.transform.localPosition.y;
        yStartPosition = CreditPanel.transform.localPosition.y;
    }

    void Update()
    {
        if (yPosition < yStartPosition + 2300f)
        {
            yPosition += this.OffsetY * Time.deltaTime;
            CreditPanelTransform.localPosition += new Vector3(0, this.OffsetY * Time.deltaTime, 0);
        }
        else
        {
            // Only y is reset; x and z keep their current values.
            CreditPanelTransform.localPosition = new Vector3(CreditPanelTransform.localPosition.x, yStartPosition, CreditPanelTransform.localPosition.z);
            yPosition = yStartPosition;
        }

    }
} 
