/*
 * Shows the player's level, XP text and a segmented progress bar, and keeps them in step with the
 * game manager. Start copies level and XP from the game manager, draws them, subscribes Refresh to
 * player data changes and listens for menu loads, while OnDestroy unsubscribes. Refresh compares
 * the cached values with the new ones to play level-up animations, send an analytics event and
 * show XP particles and a gain label, then updates the cache and redraws. Level-up popups for
 * levels 2, 3 and 4 appear at once on the main menu and are otherwise queued until the main menu
 * loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevel : MonoBehaviour
{
    public Text levelText;
    public Text xpText;
    public Text additionalXpText;

    public GameObject[] barPieces;
    public Animator levelBgAnimator;
    public Animator levelShineAnimator;

    public ParticleSystem xpParticles;

    private int currentLevel;
    private int currentXp;

    /// <summary>
    /// The stored level is zero-based and the displayed level adds one, so a stored 0 shows as 1.
    /// </summary>
    public int VisualLevel
    {
        get { return currentLevel + 1; }
    }

    MenuHandler _menuHandler;

    /// <summary>
    /// Finds the MenuHandler among the parents on first use and reuses that result afterwards.
    /// </summary>
    private MenuHandler MenuHandlerScript
    {
        get
        {
            if (_menuHandler == null)
            {
                _menuHandler = GetComponentInParent<MenuHandler>();
            }
            return _menuHandler;
        }
    }

    /// <summary>
    /// Holds the level whose popup is waiting for the main menu; -1 means nothing is queued.
    /// </summary>
    int _queuedLevelUpPopup = -1;

    void Start()
    {
        currentLevel = GameManager.Instance.PlayerLevel;
        currentXp = GameManager.Instance.PlayerXP;

        levelText.text = "" + VisualLevel;
        xpText.text = "" + GameManager.Instance.GetPlayerXp() + "/" + GameManager.Instance.GetRequiredXpForLevel(currentLevel + 1);

        SubscribeToPlayerDataChange(true);
        VisualizeBar();
        MenuHandlerScript.OnMenuLoaded += OnMenuChanged;
    }

    void VisualizeBar()
    {
        int playerXp = GameManager.Instance.GetPlayerXp();
        int xpNeededForCurLevel = GameManager.Instance.GetRequiredXpForLevel(currentLevel);
        int xpNeededForNextLevel = GameManager.Instance.GetRequiredXpForLevel(currentLevel + 1);

        // Gives the fraction of the way through the current level: with 150 XP, 100 needed for
        // this level and 200 for the next, progress is 50/100 = 0.5.
        float progress = (playerXp - xpNeededForCurLevel) / (float)(xpNeededForNextLevel - xpNeededForCurLevel);

        bool firstNonUsedPiece = true;
        // Pieces wholly below the progress point are opaque, the first piece that is not gets
        // partial alpha, and the rest are hidden. With 4 pieces and progress 0.6, pieces 0 and 1
        // pass (0.6 > 0.25 and 0.6 > 0.5), piece 2 gets (0.6 - 0.5) / 0.25 = 0.4, and piece 3 gets
        // 0.
        for (int i = 0; i < barPieces.Length; ++i)
        {
            Image pieceImage = barPieces[i].GetComponent<Image>();
            if (progress > (i + 1f) / barPieces.Length)
            {
                // Only the alpha changes, and the piece keeps its RGB colour.
                pieceImage.color = new Color(pieceImage.color.r, pieceImage.color.g, pieceImage.color.b, 1);
            }
            else if (firstNonUsedPiece)
            {
                float alphaToUse = (progress - (i * (1f / barPieces.Length))) / (1f / barPieces.Length);
                pieceImage.color = new Color(pieceImage.color.r, pieceImage.color.g, pieceImage.color.b, alphaToUse);
                firstNonUsedPiece = false;
            }
            else
            {
                pieceImage.color = new Color(pieceImage.color.r, pieceImage.color.g, pieceImage.color.b, 0);
            }

        }
    }

    void SubscribeToPlayerDataChange(bool subscribe)
    {
        GameManager gameManagerInstance = GameManager.Instance;
        if (gameManagerInstance != null)
        {
            // Removing first means repeated subscribe calls never register Refresh twice, and with
            // subscribe false this only unsubscribes. If there is no GameManager, nothing happens.
            gameManagerInstance.OnPlayerDataChange -= Refresh;
            if (subscribe)
            {
                gameManagerInstance.OnPlayerDataChange += Refresh;
            }
        }
    }

    void OnMenuChanged(Utils.Menus newMenu)
    {
        // A popup queued by Refresh while another menu was open is shown and cleared here.
        if (newMenu == Utils.Menus.Main && _queuedLevelUpPopup != -1)
        {
            ShowLevelUpPopup(_queuedLevelUpPopup);
            _queuedLevelUpPopup = -1;
        }
    }

    void Refresh()
    {
        int newLevel = GameManager.Instance.PlayerLevel;

        // Runs only when the level has risen above the cached value.
        if (currentLevel < newLevel)
        {
            // Only these levels get a popup, and they match the unlock names chosen in
            // ShowLevelUpPopup.
            if (newLevel == 2 || newLevel == 4 || newLevel == 3)
            {
                if (MenuHandlerScript.CurrentMenu == Utils.Menus.Main)
                {
                    ShowLevelUpPopup(newLevel);
                }
                else
                {
                    _queuedLevelUpPopup = newLevel;
                }
            }
            levelBgAnimator.SetTrigger("play");
            levelShineAnimator.SetTrigger("play");

            var parameters = new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("current_experiene",GameManager.Instance.PlayerXP.ToString())
            };
            AnalyticsController.GenericAnalyticsEvent("level_up", parameters);
        }

        // An XP gain from 120 to 150, for example, sends particles towards this object and sets
        // the label to "+30xp".
        if (currentXp < GameManager.Instance.PlayerXP)
        {
            var particles = Instantiate(xpParticles);
            particles.GetComponent<ParticleAttraction>().target = transform;
            particles.Play();

            additionalXpText.text = string.Format("+{0}xp", GameManager.Instance.PlayerXP - currentXp);
            additionalXpText.GetComponent<SmoothPositionAnimation>().Play();
        }

        // The cache is updated after the comparisons above, so the next Refresh measures gains
        // from these values.
        currentXp = GameManager.Instance.PlayerXP;
        currentLevel = GameManager.Instance.PlayerLevel;




        levelText.text = "" + VisualLevel;
        xpText.text = "" + GameManager.Instance.GetPlayerXp() + "/" + GameManager.Instance.GetRequiredXpForLevel(currentLevel + 1);
        VisualizeBar();
    }

    private void OnDestroy()
    {
        SubscribeToPlayerDataChange(false);
    }

    void ShowLevelUpPopup(int achievedLevel)
    {
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.LevelUpPopup);
        popup.transform.localScale = new Vector2(1, 1);
        popup.Init();

        LevelUpPopup levelUpPopup = popup.GetComponent<LevelUpPopup>();

        // The level passed in is zero-based, so the popup shows one more; level 2 is shown as 3.
        levelUpPopup.SetLevelText(achievedLevel + 1);

        if (achievedLevel == 2)
        {
            levelUpPopup.SetUnlockedContentName("mission_stadiums");
        }
        else if (achievedLevel == 4)
        {
            levelUpPopup.SetUnlockedContentName("superstar_stadium");
        }
        else if (achievedLevel == 3)
        {
            levelUpPopup.SetUnlockedContentName("kot_mode");
        }
        MenuHandlerScript.ShowPopup(popup);
    }

    public void ShowInfoPopup()
    {
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.LevelUpInfoPopup);
        popup.transform.localScale = new Vector2(1, 1);
        // The popup's init callback hides the popup itself.
        popup.Init(delegate { popup.Hide(); });
        MenuHandlerScript.ShowPopup(popup);
    }
}
