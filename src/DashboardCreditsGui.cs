/*
 * Anchors the credits panel inside the nearest parent UIWidget once the view has been created and
 * parented.
 */
using UnityEngine;
using System.Collections;

public class DashboardCreditsGui : GUIPanelView
{
    public UIPanel Panel;

    protected override void CreateView()
    {
        base.CreateView();
        StartCoroutine(SetAnchor());
    }

    /// <summary>
    /// Checks at each end of frame until the object has a parent, since the anchor widget is looked
    /// up among its parents.
    /// </summary>
    private IEnumerator SetAnchor()
    {
        while (gameObject.transform.parent == null)
        {
            yield return new WaitForEndOfFrame();
        }

        UIWidget topOfDashboard = NGUITools.FindInParents<UIWidget>(gameObject);
        Panel.SetAnchor(topOfDashboard.transform);
        Panel.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        // Left and right are flush, while bottom +95 and top -95 inset the panel 95 units from
        // each edge; anchors refresh only on enable.
        Panel.leftAnchor.absolute = 0;
        Panel.rightAnchor.absolute = 0;
        Panel.bottomAnchor.absolute = 95;
        Panel.topAnchor.absolute = -95;

        Panel.ResetAndUpdateAnchors();
    }
}
