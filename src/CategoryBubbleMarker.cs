/*
 * Inverse of the button marker: activating hides the bubble sprite (alpha 0) and deactivating
 * shows it (alpha 1).
 */
using UnityEngine;

public class CategoryBubbleMarker : MonoBehaviour
{
    private UISprite categoryBubble;
    
    void Awake()
    {
        categoryBubble = GetComponent<UISprite>();
    }
    
    public void aktivateMarker()
    {
        categoryBubble.alpha = 0;
    }
    
    public void deaktivateMarker()
    {
        categoryBubble.alpha = 1;
    }
}
