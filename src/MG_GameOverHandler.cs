/*
 * Fills the game-over panel each time it is enabled with round points, coins derived from those
 * points, and the session coin total, all read once from the mini-game controller found by tag.
 * While the panel is enabled, it also listens for the high-score controller's animation event,
 * which reveals the new-highscore sprite and sets it pulsing.
 */
using UnityEngine;

public class MG_GameOverHandler : MonoBehaviour
{

    public UILabel PointsGainInThisRound;
    public UILabel CoinsGainInThisRound;
    public UILabel CoinsGainInThisSession;
    public UISprite NewHighscoreSprite;
    private MiniGameController miniGameController;
    private Vector3 newHighscoreEndScale = new Vector3(56, 56, 1f);

	void Awake()
	{
        miniGameController = GameObject.FindGameObjectWithTag("MinigameController").GetComponent<MiniGameController>();
	}
    void OnEnable()
	{
        // The sprite is hidden on every enable, so it appears only if the high-score event fires
        // during this showing.
        NewHighscoreSprite.gameObject.SetActive(false);

        OnPointsGainInThisRoundChanged(miniGameController.PointCounter);
        // The round's coins are not read as a stored total; the controller computes them from the
        // point counter.
        OnCoinsGainInThisRoundChanged(miniGameController.GetGoldGain(miniGameController.PointCounter));
        OnCoinsGainInThisSessionChanged(miniGameController.SessionCoinCounter);

        HighScoreController.OnStartHighScoreAnimation += OnStartHighscoreAnimation;
    }
    void OnDisable()
    {
        HighScoreController.OnStartHighScoreAnimation -= OnStartHighscoreAnimation;
    }
	private void OnPointsGainInThisRoundChanged(int pointsGainInThisRound)
	{
        PointsGainInThisRound.text = pointsGainInThisRound.ToString();
	}

    private void OnCoinsGainInThisRoundChanged(int coinsGainInThisRound)
    {
        CoinsGainInThisRound.text = coinsGainInThisRound.ToString();
    }
    private void OnCoinsGainInThisSessionChanged(int coinsGainInThisSession)
	{
		CoinsGainInThisSession.text = coinsGainInThisSession.ToString();
	}
    public void OnStartHighscoreAnimation()
    {
        NewHighscoreSprite.gameObject.SetActive(true);
        // Ping-pongs the x scale toward five above the stored end width, and no end is set for the
        // loop here.
        iTween.ScaleTo(NewHighscoreSprite.gameObject, iTween.Hash("x", newHighscoreEndScale.x + 5, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong, "time", 0.4f));
    }
}
