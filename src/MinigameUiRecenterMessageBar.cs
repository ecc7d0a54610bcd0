/*
 * Horizontally centres a message bar's table by summing the widths of its active parts and
 * shifting the table left by half that total. Recenter runs the measurement in a coroutine that
 * waits for the end of the frame before repositioning.
 */
using UnityEngine;
using System.Collections;

public class MinigameUiRecenterMessageBar : MonoBehaviour
{
    IEnumerator ExecuteRecenter(int offset)
    {
        int spacing = (int) Table.padding.x;
        float length = offset;

        if (ContentWidget.gameObject.activeSelf)
        {
            length += ContentWidget.width;
        }
        if (ContentLabel.gameObject.activeSelf)
        {
            length += ContentLabel.width;
        }
        if (MessageLabel.gameObject.activeSelf)
        {
            length += MessageLabel.width;
        }
        if (MessageLabelBig.gameObject.activeSelf)
        {
            length += MessageLabelBig.width;
        }

        // Padding is added once per gap, so two gaps when both content parts show. For example,
        // widths 40+60+100 with padding 5 give 210, so x = -105.
        if (ContentWidget.gameObject.activeSelf && ContentLabel.gameObject.activeSelf)
        {
            length += spacing * 2;
        }
        else if(ContentWidget.gameObject.activeSelf && !ContentLabel.gameObject.activeSelf)
        {
            length += spacing;
        }

        yield return new WaitForEndOfFrame();
        Table.Reposition();

        Vector3 newTablePos= Table.transform.localPosition;
        newTablePos.x = -length / 2;
        Table.transform.localPosition = newTablePos;
    }

    public void Recenter(int offset)
    {
        StartCoroutine(ExecuteRecenter(offset));
    }

    public UITable Table;
    public UIWidget ContentWidget;
    public UILabel ContentLabel;
    public UILabel MessageLabel;
    public UILabel MessageLabelBig;
}
