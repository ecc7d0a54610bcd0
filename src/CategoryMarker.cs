/*
 * Marks selection by swapping the sprite name between the selected and unselected shapes.
 */
using UnityEngine;

public class CategoryMarker : MonoBehaviour
{
    public UISprite categoryMarker;
    
    public void AktivateMarker()
    {
        categoryMarker.spriteName = "shapeItemSelected";
    }
    
    public void DeaktivateMarker()
    {
        categoryMarker.spriteName = "shapeItemUnselected";
    }
}
