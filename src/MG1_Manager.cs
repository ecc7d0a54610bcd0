/*
 * Runs a five-round rock-paper-scissors minigame against a random computer choice. SetInitPanel
 * opens each round by enabling the choice buttons and setting startAnimation, so Update keeps
 * cycling the computer's cloud sprite. A choice button calls ButtonPressed, which stops the
 * cycling, picks and shows the computer's choice, scores the round and locks the buttons. About
 * 1.5 seconds later Update calls SetInitPanel again. After the fifth round that call shows the win
 * or lose panel instead, and the OK button's OnClick calls SetInitPanel to begin a new set of
 * rounds.
 */
using UnityEngine;

/// <summary>
/// Класс, описывающий механику миниигры "Камень-Ножницы-Бумага"
/// </summary>
public class MG1_Manager : MonoBehaviour
{
    public GameObject GamePanel;
    public GameObject WinPanel;
    public GameObject LosePanel;
    public GameObject ButtonScirrors;
    public GameObject ButtonStone;
    public GameObject ButtonPaper;
    public GameObject CloudPlayer;
    public GameObject CloudComputer;
    public GameObject CoinCounter;
    public GameObject RoundCounter;

    private float waitingTimer;
    private float animationTimer;
    private float spriteChangingTimer;
    private float interval;
    private bool startAnimation;
    private bool buttonPressed;
    private int playerChoice;
    private static int computerChoice;
    /// <summary>
    /// Static, but Start sets it back to zero, so the total counts only wins since this component
    /// started.
    /// </summary>
    private static int coins;
    private int win;
    private int roundCounter;
    private string[] sprites = new string[] { "mood_normal", "mood_very_good", "mood_very_bad" };

    /// <summary>
    /// Инициализация состояний и переменных игры
    /// </summary>
    void Start()
    {
        roundCounter = 0;
        coins = 0;
        win = 0;
        interval = 0f;
        buttonPressed = false;
            SetInitPanel();
    }

    /// <summary>
    /// Определение текущих состояний игры
    /// </summary>
    void Update()
    {
        if (startAnimation) 
		{
            if (Time.time - animationTimer > 0.4f) { 
                animationTimer = Time.time;
                // Every 0.4 s the delay between sprite changes grows by 0.02 s, so the cycling
                // slows down: it starts at 0.1 s and reaches about 0.2 s after 2 s.
                interval += 0.02f;
            }
            if (Time.time - spriteChangingTimer > 0.1f + interval)
            {
                ChangeComputerSprite();
                spriteChangingTimer = Time.time;
            }
        }
        else if (buttonPressed && Time.time - waitingTimer > 1.5f)
        {
            // Runs once, 1.5 s after a choice, and starts the next round or, after the fifth, the
            // result panel.
            SetInitPanel();
            buttonPressed = false;
        }
    }

    /// <summary>
    /// Обработка нажатия на кнопку выбора
    /// </summary>
    /// <param name="buttonName">Название кнопки</param>
    public void ButtonPressed(string buttonName)
	{
        startAnimation = false;
        buttonPressed = true;
        waitingTimer = Time.time;
        interval = 0f;

        // If the name matches no button, playerChoice keeps its previous value.
        if (buttonName == ButtonScirrors.name)
        {
            playerChoice = 0;
        }
        else if (buttonName == ButtonStone.name)
        {
            playerChoice = 1;
        }
        else if (buttonName == ButtonPaper.name)
        {
            playerChoice = 2;
        }

        computerChoice = UnityEngine.Random.Range(0, 3);

        CloudPlayer.GetComponentInChildren<MG1_CloudManager>().SetSprite(sprites[playerChoice]);
        // Advances computerChoice by one before it is shown and compared, so a roll of 2 becomes
        // 0; the sprite shown is always the choice that is scored.
        ChangeComputerSprite();
        CompareResults();
        ActivateButtons(false);
    }

    /// <summary>
    /// Установка начальных параметров раунда
    /// </summary>
    public void SetInitPanel()
    {
        roundCounter++;
        // Rounds 1 to 5 are played; the sixth call shows the result, and ShowResultPanel resets
        // the counter to 0 so that the next call starts round 1.
        if (roundCounter <= 5)
        {
            startAnimation = true;
            animationTimer = Time.time;
            ActivateButtons(true);
            GamePanel.SetActive(true);
            WinPanel.SetActive(false);
            LosePanel.SetActive(false);
            CloudPlayer.GetComponentInChildren<MG1_CloudManager>().SetSprite(string.Empty);
            RoundCounter.GetComponent<UILabel>().text = roundCounter.ToString();
        }
        else
        {
            ShowResultPanel();
        }
    }

    /// <summary>
    /// Активация / деактивация кнопок выбора
    /// </summary>
    /// <param name="setActive">Активировать / деактивировать</param>
    public void ActivateButtons(bool setActive)
    {
        ButtonScirrors.GetComponent<MG1_InteractiveButton>().ButtonActive = setActive;
        ButtonStone.GetComponent<MG1_InteractiveButton>().ButtonActive = setActive;
        ButtonPaper.GetComponent<MG1_InteractiveButton>().ButtonActive = setActive;
    }

    /// <summary>
    /// Сравнение результата раунда
    /// </summary>
    private void CompareResults()
    {
        // Index 0 beats 2, 1 beats 0 and 2 beats 1; ties and losses leave win unchanged.
        if (playerChoice == 0 && computerChoice == 2 || playerChoice == 1 && computerChoice == 0 || playerChoice == 2 && computerChoice == 1)
        {
            win++;
        }
    }

    /// <summary>
    /// Изменение облачка компьютера с изображением результата
    /// </summary>
    private void ChangeComputerSprite()
    {
        if (computerChoice < 2)
        {
            computerChoice++;
        }
        else
        {
            computerChoice = 0;
        }
        CloudComputer.GetComponentInChildren<MG1_CloudManager>().SetSprite(sprites[computerChoice]);
    }

    /// <summary>
    /// Отображение результата игры
    /// </summary>
    private void ShowResultPanel()
    {
        GamePanel.SetActive(false);
        // Three or more wins out of five rounds earn 10 coins.
        if (win > 2)
        {
            coins += 10;
            WinPanel.SetActive(true);
            LosePanel.SetActive(false);
            CoinCounter.GetComponent<UILabel>().text = coins.ToString();
        }
        else
        {
            WinPanel.SetActive(false);
            LosePanel.SetActive(true);
        }
        // Resetting here lets the OK button start a fresh set of rounds with no wins carried over.
        win = 0;
        roundCounter = 0;
        interval = 0f;
    }
}
