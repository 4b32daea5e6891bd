/*
 * Runs the scripted first match: opening a lootbox grants car 19, then the camera pans down to a
 * staged fight against AI opponents, and after the last stage it pans back up to a coin chest that
 * leads to the menu. Control moves through coroutines chained by callbacks: OnClickOpenLootbox
 * starts BoxOpeningSequence, whose popup button starts StartSequence; HandleHits runs
 * DelayedRestart once per stage, which ends by showing the prize view; and OnClickReceivePrize
 * runs GoToMenu. _stages is the shared count of stages still to win. The menu scene is loaded in
 * Start but held inactive until GoToMenu releases it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Firebase.Analytics;
using UnityEngine.UI;

/// <summary>
/// Tutorial match
/// </summary>
public class TutorialScene : BaseScene
{
    /// <summary>
    /// Opponent car IDs in stage order. The index is 3 - _stages, so with the default three stages
    /// the opponents are cars 2, 3 and then 4.
    /// </summary>
    [SerializeField] private int[] _p2Cars = { 2, 3, 4 };
    /// <summary>
    /// Stages still to win. HandleHits shows 4 - _stages as the score, and _p2Cars is indexed with
    /// 3 - _stages, so both formulas assume a start value of 3 and three entries in _p2Cars.
    /// </summary>
    [SerializeField] private int _stages = 3;

    // Cars
    CarBehavior _opponent;
    CarBehavior _player;

    [SerializeField] private GameObject _tutorialView;
    [SerializeField] private Arena _arena;

    [SerializeField] private GameObject _lootboxView;
    [SerializeField] private ParticleSystem _helmetStarEffect;
    [SerializeField] private GameObject _controls;
    [SerializeField] private GameObject _spotLightLeft;
    [SerializeField] private GameObject _spotLightRight;
    [SerializeField] private GameObject _darkLayer;

    [SerializeField] private ClassicModeUI _classicModeUI;
    [SerializeField] private GameObject _prizeView;
    [SerializeField] private GameObject _coinView;
    
    [SerializeField] private GameObject _prizeMachinePopupPrefab;
    [SerializeField] private Animator _stadionAnimator;
    [SerializeField] private Animator _introSequence;

    [SerializeField] [Header("Particles")] private ParticleSystem[] highlightEffects;
    [SerializeField] private ParticleSystem[] buildUpEffects;
    [SerializeField] private ParticleSystem[] explosionEffects;
    [SerializeField] private GameObject boxSprite;
    [SerializeField] private GameObject tapToOpenText;

    [SerializeField] [Header("Prize")] private GameObject rewardChestClosed;
    [SerializeField] private GameObject rewardChestOpen;
    [SerializeField] private GameObject rewardChestOpenUp;
    [SerializeField] private CoinCounterAnimation coinAnimation;
    [SerializeField] private ParticleSystem chestClickPulse;
    [SerializeField] private ParticleSystem chestClickSparkles;
    [SerializeField] private GameObject rewardButton;
    
    [SerializeField] [Header("Audience")] private ParticleSystem[] cameraFlashes;
    
    [SerializeField] [Header("Victory")] private Animator VictoryAnimation;
    [SerializeField] [Header("Arrows")] private GameObject ArrowPlayer;
    [SerializeField] private GameObject ArrowEnemy;
    
    [SerializeField] private GameObject rightButtonHighlight;

    /// <summary>
    /// Menu scene loaded in Start with activation held back; GoToMenu sets allowSceneActivation to
    /// switch to it.
    /// </summary>
    private AsyncOperation menuLoader;

    protected override void Start()
    {
        // Match settings are written before Initialize and RestartRound run.
        SingletonBase<MatchSettings>.Instance.level = 2;
        SingletonBase<MatchSettings>.Instance.gameMode = Utils.GameMode.Koth;
        SingletonBase<MatchSettings>.Instance.p2AIOn = true;
        helmetHitEffect = _helmetStarEffect;

        // RestartRound only prepares the arena, camera and audio; no cars exist until
        // StartSequence spawns them.
        Initialize();
        RestartRound();

        // move the camera up so we can view the top arena
        Vector3 temp = Camera.main.transform.position;
        temp.y = 300;
        Camera.main.transform.position = temp;

        _controls.SetActive(false);
        _spotLightLeft.gameObject.SetActive(false);
        _spotLightRight.gameObject.SetActive(false);
        
        _classicModeUI.gameObject.SetActive(false);
        
        // Loading starts now so the menu is ready by the end; with allowSceneActivation false the
        // scene stays inactive.
        menuLoader = SceneManager.LoadSceneAsync("menu");
        menuLoader.allowSceneActivation = false;
    }

    protected override void RestartRound()
    {
        Debug.Log("Restart Round");

        // Resets shared match state and assigns _arena as Level; this override spawns no cars,
        // which StartSequence and DelayedRestart do.
        SingletonBase<MatchSettings>.Instance.ResetCarIndexes();
        OnGameStateChanged(GameStateEvent.RoundStarted);
        StopSlowMotion();

        _currentGameDifficulty = 1;

        SingletonBase<AudioManager>.Instance.SetEffectFloat("ambientVol", 0f);

        Level = _arena;

        SetCameraDefaultSettings();
        SetDefaultSuddenDeathSettings();
        
        _tutorialView.SetActive(false);
    }

    protected override void HandleHits()
    {
        // A hit on helmet 2 ends the current stage. The score is set before StartCoroutine because
        // DelayedRestart decrements _stages before its first yield; with _stages at 3, 2 and 1 the
        // score shown is 1, 2 and 3.
        if (_helmet2Hit)
        {
            _classicModeUI.gameObject.SetActive(true);
            _classicModeUI.PlayerScoredTutorial(4 - _stages);
            _introSequence.gameObject.SetActive(false);

            StartCoroutine(DelayedRestart());
            RemoveCar(_opponent.gameObject, 0);
            
            PlayTutorialCheer();
        }
        
        // A hit on helmet 1 removes the player's car, which respawns after two seconds; the stage
        // count is left unchanged.
        if (_helmet1Hit)
        {
            RemoveCar(_player.gameObject, 0f);
            StartCoroutine(DelayedPlayerSpawn());
            
            PlayTutorialCheer();
        }
    }

    private IEnumerator DelayedPlayerSpawn()
    {
        // A realtime wait is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(2f);
        List<Vector3> spawnPositions;
        spawnPositions = Level.GetFreeSpawnPositions();
        // Integer Random.Range excludes its upper bound, so any free position may be chosen; the
        // list needs at least one entry.
        _player = LoadCar(19, 1, 1, false, spawnPositions[Random.Range(0, spawnPositions.Count)]);
    }

    private IEnumerator DelayedRestart()
    {
        // This runs before the first yield, so the count is already updated when StartCoroutine
        // returns.
        _stages--;
        if (_stages <= 0)
        {
            // Last stage won: the victory animation plays, both cars are cleared, then the camera
            // pans up. The 1.6 s wait covers the pan because SlideUp calls its callback at once.
            VictoryAnimation.SetTrigger("runSequence");
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Crowd_Victory");
            yield return new WaitForSecondsRealtime(3.5f);
            
            if (_player != null) RemoveCar(_player.gameObject, 0f);
            if (_opponent != null) RemoveCar(_opponent.gameObject, 0f);
            _controls.SetActive(false);
            
            SlideUp(() => {});
            yield return new WaitForSecondsRealtime(1.6f);
            
            _prizeView.SetActive(true);
            _coinView.SetActive(true);
        }
        else
        {
            yield return new WaitForSecondsRealtime(2f);
            // With _stages now 2 the index is 1 (car 3); with 1 it is 2 (car 4). Random.Range(2,
            // 4) picks spawn index 2 or 3.
            _opponent = LoadCar(_p2Cars[3 - _stages], 165, 2, true, GetSpawnPositionByIndex(Random.Range(2, 4)));
        }
    }

    bool isOpened = false;

    public void OnClickOpenLootbox()
    {
        // Guard so repeated taps grant car 19 and start the sequence only once.
        if (isOpened) return;
        
        isOpened = true;
        SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, 19, false, false, true, "Tutorial");
        StartCoroutine(BoxOpeningSequence());
    }
    
    /// <summary>
    /// Timeline in scaled time: build-up starts at 0 s, explosion at 2.5 s, box and effects hidden
    /// at 2.7 s, prize popup at 3.1 s, cheer at 4.1 s.
    /// </summary>
    IEnumerator BoxOpeningSequence() 
    {
        tapToOpenText.SetActive(false);
        
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Legendary loot prepares to open");
        
        foreach (ParticleSystem effect in highlightEffects)
        {
            effect.Stop();
        }
        
        foreach (ParticleSystem effect in buildUpEffects)
        {
            effect.Play();
        }
        
        yield return new WaitForSeconds(2.5f);
        foreach (ParticleSystem effect in explosionEffects)
        {
            effect.Play();
        }
        
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Rare Lootbox Blast");
        
        yield return new WaitForSeconds(0.2f);
        boxSprite.SetActive(false);
        
        foreach (ParticleSystem effect in buildUpEffects)
        {
            effect.gameObject.SetActive(false);
        }
        
        foreach (ParticleSystem effect in highlightEffects)
        {
            effect.gameObject.SetActive(false);
        }
        
        yield return new WaitForSeconds(0.4f);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("New Item");
        OpenPrizePopup();
        
        yield return new WaitForSeconds(1f);
        PlayTutorialCheer(true);
    }
    
    private void OpenPrizePopup()
    {
        CarContentInfoScriptable newCarContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(19);
        // Parented under the same parent as the classic mode UI.
        GameObject newPopupView = Instantiate(_prizeMachinePopupPrefab, _classicModeUI.transform.parent);
        newPopupView.SetActive(true);
        newPopupView.GetComponent<CoroutineController>().RunAnimations("appear");
        newPopupView.GetComponent<BoughtItemDialog>().SetUp("first_car", newCarContentInfo, newCarContentInfo.Thumb, 0, true);
        
        // Iterating a Transform visits only its direct children; the one named InvisibleButton
        // gets a listener that starts the match intro.
        foreach (Transform child in newPopupView.transform)
        {
            if (child.name == "InvisibleButton")
            {
                child.gameObject.GetComponent<Button>().onClick.AddListener(
                    () =>
                    {
                        StartCoroutine(StartSequence());
                    }
                );
            }
        }
    }

    private IEnumerator StartSequence()
    {
        // The camera pans while the cars spawn; the empty callback is fine because SlideDown calls
        // it at once.
        SlideDown(() => {});
        
        _player = LoadCar(19, 1, 1, false, Level.SpawnPositionP1);
        _opponent = LoadCar(_p2Cars[3 - _stages], 165, 2, true, Level.SpawnPositionP2);
        // With no controller the opponent stays idle until the player first steers.
        _opponent.setController(null);
        
        // Intro timing in scaled time: sequence trigger at 1 s, explosion sounds at 1.27 s and
        // 3.15 s, controls shown at 5.15 s.
        yield return new WaitForSeconds(1f);
        _introSequence.SetTrigger("runSequence");
        
        yield return new WaitForSeconds(0.27f);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion");
        PlayTutorialCheer(true);
        
        yield return new WaitForSeconds(1.88f);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion");
        PlayTutorialCheer();
        
        yield return new WaitForSeconds(2f);
        _controls.SetActive(true);
        rightButtonHighlight.SetActive(true);
        
        float opp;
        bool done = false;
        
        // Polls once per frame until the player's input leaves the ±0.1 dead zone; for example,
        // 0.05 keeps waiting and -0.2 ends the loop.
        while (!done)
        {
            opp = _player.Input;
            if (opp > 0.1f || opp < -0.1f)
            {
                done = true;
            }
            
            yield return null;
        }
        
        rightButtonHighlight.SetActive(false);
        // Only now does the opponent start driving.
        _opponent.setController(new TutorialAIController());
    }

    protected override void Update()
    {
        base.Update();
    }

    void SlideDown(System.Action doneCallback)
    {
        // Both animators get the same trigger so the camera and stadium move together;
        // doneCallback runs immediately, not when the animation ends.
        Camera.main.GetComponent<Animator>().SetTrigger("panDown");
        _stadionAnimator.SetTrigger("panDown");
        doneCallback();
    }

    void SlideUp(System.Action doneCallback)
    {
        // Also starts the crowd loop and hides the score UI shown during the stages.
        PlayAudienceBasicLoop();
        
        Camera.main.GetComponent<Animator>().SetTrigger("panUp");
        _stadionAnimator.SetTrigger("panUp");
        _classicModeUI.gameObject.SetActive(false);
        doneCallback();
    }
    
    bool PrizeReceived = false;
    
    public void OnClickReceivePrize()
    {
        // Guard so the coins are credited and GoToMenu started only once.
        if (!PrizeReceived)
        {
            PrizeReceived = true;
            rewardButton.SetActive(false);
            StartCoroutine(GoToMenu());
        }
    }

    IEnumerator GoToMenu()
    {
        // Coins and the tutorial progress keys are stored before the chest animation starts.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(700, Utils.CoinSinkOrSource.InitialCoins);
        
        PlayerPrefs.SetInt("tutorialCompleted", 0);
        PlayerPrefs.SetInt("tutorialStep", 3);
        PlayerPrefs.Save();
        
        chestClickPulse.Play();
        chestClickSparkles.Play();
        yield return new WaitForSeconds(0.1f);
        rewardChestClosed.SetActive(false);
        rewardChestOpen.SetActive(true);
        rewardChestOpenUp.SetActive(true);
        // Animates the same 700 coins credited above.
        coinAnimation.PlayCoins(700);
        yield return new WaitForSecondsRealtime(4f);
        // Releases the menu scene preloaded in Start, which activates once its loading finishes.
        menuLoader.allowSceneActivation = true;
    }

    IEnumerator ShakeBox()
    {
        float shakeIntensity = 7.33f;
        
        while (true)
        {
            rewardChestClosed.transform.position += new Vector3(-shakeIntensity, 0, 0);
            yield return null;
            rewardChestClosed.transform.position += new Vector3(-shakeIntensity, 0, 0);
            yield return null;
            rewardChestClosed.transform.position += new Vector3(shakeIntensity, 0, 0);
            yield return null;
            rewardChestClosed.transform.position += new Vector3(shakeIntensity, 0, 0);
        }
    }

    /// <summary>
    /// Plays every camera flash and one random crowd clip; the default set includes sad and miss
    /// sounds, while onlyHappyCheers limits it to goal cheers.
    /// </summary>
    private void PlayTutorialCheer(bool onlyHappyCheers = false)
    {
        foreach (var flash in cameraFlashes)
        {
            flash.Play();
        }

        if (onlyHappyCheers)
        {
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "Crowd_Goal_01", "Crowd_Goal_02" });
        }
        else
        {
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "CrowdSad", "Crowd_Goal_01", "Crowd_Goal_02", "Crowd_Miss_01" });
        }
    }
    
    private void PlayAudienceBasicLoop()
    {
        // Needs an AudioSource on this GameObject and at least one mixer group matching CarEngine,
        // since the first match is taken.
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.clip = SingletonBase<AudioManager>.Instance.GetAudioClip("Crowd_BasicLoop");
        audioSource.volume = 0.8f;
        audioSource.loop = true;
        audioSource.playOnAwake = false;
        audioSource.outputAudioMixerGroup = SingletonBase<AudioManager>.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        audioSource.Play();
    }
}
