/*
 * Each time the object is enabled, its label shows the high score stored under SpellYourName
 * offset by the current mini-game number.
 */
using UnityEngine;

public class MG_ChangeHighscore : MonoBehaviour
{

    private UILabel highscoreLabel;

    void Awake()
    {
        highscoreLabel = GetComponent<UILabel>();
    }

    void OnEnable()
    {
        highscoreLabel.text = HighScoreController.Instance.GetHighScore(MiniGame.SpellYourName + MiniGameController.Instance.ActualMiniGameNumber).ToString();
    }
}
