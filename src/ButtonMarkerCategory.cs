/*
 * Shows or hides its UISprite marker by setting alpha to 1 or 0.
 */
using UnityEngine;

public class ButtonMarkerCategory : MonoBehaviour
{
    private UISprite marker;
    
    void Awake()
    {
        marker = GetComponent<UISprite>();
    }
    
    public void aktivateMarker()
    {
        marker.alpha = 1;
    }
    
    public void deaktivateMarker()
    {
        marker.alpha = 0;
    }
}
