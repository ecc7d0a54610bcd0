/*
 * Sizes the message panel to the current width reported by UIHelper each time the panel is
 * enabled. The background, title and text widths, and the x positions of both icon panels, the
 * button and the reward row, are all derived from that width, with 0 as the panel's center.
 * Nothing changes while UIHelper has no instance.
 */
using System;
using UnityEngine;

public class MessageGUISize : MonoBehaviour
{
    /// <summary>
    /// Left margin for the icon and right margin for the button; the text spans the rest. Example:
    /// width 800 gives a text width of 590 starting at x -280.
    /// </summary>
    private const Int32 LeftOffset = 120;
	private const Int32 RightOffset = 90;

	public UISprite Background = null;
    public UILabel Titel = null;
    public UILabel Text = null;
	public GameObject Button = null;
    public GameObject PanelIconGameAtlas = null;
    public GameObject PanelIconAchievementAtlas = null;
    public GameObject PanelRewards = null;

    private Int32 width;

    void OnEnable()
    {
        SetMessageGuiSize();
    }

    public void SetMessageGuiSize()
    {
        if (UIHelper.Instance == null)
        {
            return;
        }

        this.width = (Int32)UIHelper.Instance.GetWidth();

        SetBackgroundWidth();
        SetTextWidth();
        SetTextPosition();
        SetIconPosition();
        SetButtonPosition();
        // Must run after SetTextPosition, because it copies the title's new x.
        SetRewardsPosition();
    }

	private void SetButtonPosition()
	{
		Vector3 position = this.Button.transform.localPosition;
		// Integer division: a width of 801 halves to 400, which puts the button at 355 right of
		// center.
		position.x = (width / 2) - 45;
		this.Button.transform.localPosition = position;
	}

	private void SetIconPosition()
    {
        Vector3 position = this.PanelIconGameAtlas.transform.localPosition;
        // Example: width 800 puts both icon panels at -340, 60 in from the left edge.
        position.x = 60 - (width / 2);
        this.PanelIconGameAtlas.transform.localPosition = position;

        position = this.PanelIconAchievementAtlas.transform.localPosition;
        position.x = 60 - (width / 2);
        this.PanelIconAchievementAtlas.transform.localPosition = position;
    }

    private void SetTextPosition()
    {
        Vector3 position = Titel.transform.localPosition;
        position.x = LeftOffset - (width / 2);
		Titel.transform.localPosition = position;

        position = Text.transform.localPosition;
        position.x = LeftOffset - (width / 2);
		Text.transform.localPosition = position;
    }

    private void SetTextWidth()
    {
        Text.width = width - (LeftOffset + RightOffset);
		Titel.width = width - (LeftOffset + RightOffset);
    }

    private void SetBackgroundWidth()
    {
        Background.width = width - 10;
    }

    private void SetRewardsPosition()
    {
        Vector3 position = PanelRewards.transform.localPosition;
        position.x = Titel.transform.localPosition.x;
        PanelRewards.transform.localPosition = position;
    }
}
