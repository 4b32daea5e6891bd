/*
 * Runs the daily reward screen. Init lays out a row of five day slots for the given day, and once
 * the popup is enabled it grants that day's reward after a short delay. Days that are multiples of
 * five give a car, helmet or arena picked by rarity weight, or bolts if the player already owns
 * it; other days give a fixed coin amount. An integer state tracks idle (0), granting (1) and done
 * (2), which blocks re-initialising mid-animation and gates the countdown, spin button and bubble.
 * Init must be called before each enabling, because OnEnable does nothing until it has run and
 * OnDisable clears the flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Utils;

public class DailyRewardPopup : PopupBase
{
    private class RewardItem
    {
        public Utils.ItemType itemType;
        public int id;

        public RewardItem( Utils.ItemType itemType, int id )
        {
            this.itemType = itemType;
            this.id = id;
        }
    }

    public GameObject closeButton;
    /// <summary>
    /// Indexed by day slot in Init, like sparkles, so both arrays need at least five entries.
    /// HideSpinLights and HideSparkles reset every entry.
    /// </summary>
    public GameObject[] spinLights;
    public ParticleSystem[] sparkles;
    public GameObject timeUntilRewardObj;
    public GameObject spinButton;
    public GameObject exclamationBubble;

    // References to day panels
    public GameObject firstSetOfDaysPanel;
    public GameObject nextSetOfDaysPanel;
    /// <summary>
    /// Off-screen row that SlideInNextSetOf5Days fills with the following five days and slides in.
    /// OnDisable parks it back at x = 455.
    /// </summary>
    public GameObject nextSetOfDaysAnimatedPanel;

    public Sprite bgPastDay;
    public Sprite bgCurrentDay;
    public Sprite bgFutureDay;
    public Sprite underGlowCurrentDay;
    public Sprite boltReward;

    private GameObject _activeSetOfDays;
    private Text _timeUntilRewardLabel;
    /// <summary>
    /// 0 is idle, 1 is while the reward is being given, and 2 is after the reward animation has
    /// finished.
    /// </summary>
    private int _state;
    private int _day;
    /// <summary>
    /// Slot 0 to 4 of the current day within the five-day row.
    /// </summary>
    private int _dayIndex;
    private DateTime _nextRewardTime;
    /// <summary>
    /// Set at the end of Init and cleared in OnDisable. OnEnable and OnDisable do nothing while it
    /// is false.
    /// </summary>
    private bool _initialized;
    private int _clicksOnImageAreacount;
    private bool _showingBubble;


    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        _timeUntilRewardLabel = timeUntilRewardObj.transform.Find("Label").GetComponent<Text>();
    }

    /// <summary>
    /// Does nothing unless Init has run. Otherwise the reward is granted 0.65 seconds after the
    /// popup appears.
    /// </summary>
    protected override void OnEnable()
    {
        if ( !_initialized )
            return;

        base.OnEnable();
        closeButton.SetActive( true );
        Invoke( "GiveReward", 0.65f );
    }

    protected override void OnDisable()
    {
        if ( !_initialized )
            return;

        base.OnDisable();
        // Stops the countdown and any bubble coroutine started by this component.
        StopAllCoroutines();

        // After each activation, make sure all rewards are sitting the default location, as we move them around.
        Vector2 originalLocation = firstSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition;
        firstSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2( 0.0f, originalLocation.y );

        originalLocation = nextSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition;
        nextSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2( 0.0f, originalLocation.y );

        originalLocation = nextSetOfDaysAnimatedPanel.GetComponent<RectTransform>().anchoredPosition;
        nextSetOfDaysAnimatedPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2( 455.0f, originalLocation.y );
        // Forces Init to run again before the popup does anything on its next enable.
        _initialized = false;
    }

    public void Init( int day, DateTime nextRewardTime )
    {
        // Ignored while a reward is being given, so the row is not rebuilt mid-animation.
        if ( _state == 1 ) // Animating
            return;

        _day = day;
        _nextRewardTime = nextRewardTime.Copy();
        closeButton.SetActive( false ); // Do not allow player to close yet
        timeUntilRewardObj.SetActive( false );
        spinButton.SetActive( false );
        exclamationBubble.SetActive( false );

        HideSpinLights();
        HideSparkles();
        SelectActiveSetOfDays( _day );
        // Works out the first day number shown in the row. Day 7 gives 7 / 5 = 1 with remainder 2,
        // so the first day is 6. For a multiple of five, the row stays on the set that ends with
        // it: day 10 gives 11 - 5 = 6, and day 5 gives 1.
        int currentDivision = day / 5;
        int currentRemainder = day % 5;
        int firstDay = currentDivision * 5 + 1;
        if ( currentDivision > 0 && currentRemainder == 0 ) // Special case of bonus at the end of a set of days, but it's the 1st day of next set.
        {
            firstDay -= 5;
        }

        GameObject[] days = GetDaysFromPanel( _activeSetOfDays );
        SetRunningDayLabels( days, firstDay );
        SetRunningRewardLabels( days, firstDay );

        // Slot of the current day. Day 7 lands in slot 1, and any multiple of five lands in slot
        // 4, the bonus slot of that row.
        _dayIndex = currentRemainder - 1;
        if ( _dayIndex == -1 ) // If first day of new set of days, show the bonus of previous set'
        {
            _dayIndex = 4;
        }

        for ( int i = 0; i < days.Length; i++ )
        {
            Image bgImage = days[i].transform.Find( "BaseImage" ).GetComponent<Image>();
            Image underGlow = days[i].transform.Find( "Glow" ).GetComponent<Image>();
            Image checkMark = days[i].transform.Find( "CheckMark" ).GetComponent<Image>();

            underGlow.enabled = false;
            checkMark.enabled = false;

            // Slots before the current one are claimed and get a check mark and sparkles. The
            // current slot gets the glow and its spin light. Later slots get the future
            // background.
            if ( i < _dayIndex ) // Show this day as claimed and show particles rising from it.
            {
                bgImage.sprite = bgPastDay;
                checkMark.enabled = true;
                sparkles[i].enableEmission = true;
            } else if ( i == _dayIndex ) // Current day
            {
                bgImage.sprite = bgCurrentDay;
                underGlow.enabled = true;
                underGlow.sprite = underGlowCurrentDay;
                spinLights[i].SetActive( true );
            } else if ( i > _dayIndex ) // Future day
            {
                bgImage.sprite = bgFutureDay;
            }
        }

        _initialized = true;
    }

    private void SetRunningDayLabels( GameObject[] days, int firstDay )
    {
        for ( int i = 0; i < days.Length; i++ )
        {
            Text dayLabel = days[i].transform.Find( "DayLabel" ).GetComponent<Text>();
            dayLabel.text = ( firstDay+i ).ToString();
        }
    }

    private void SetRunningRewardLabels( GameObject[] days, int firstDay )
    {
        for ( int i = 0; i < days.Length; i++ )
        {
            Text rewardLabel = days[i].transform.Find( "RewardLabel" ).GetComponent<Text>();
            int rewardAmount = GetRewardAmount( firstDay+i );
            // Item days, where the amount is -1, show a question mark instead of a number.
            rewardLabel.text = ( rewardAmount == -1 )? "?" : rewardAmount.ToString();
        }
    }

    /// <summary>
    /// Refreshes the countdown label once a second until StopAllCoroutines in OnDisable ends it.
    /// </summary>
    private IEnumerator UpdateTimeField()
    {
        while ( true )
        {
            DateTime timeNow = GameManager.Instance.GetServerOrDeviceTime();

            // Check for 'reset negative time' bug
            TimeSpan timeUntilReward;
            // Clamps to zero once the reward time has passed, so the label never shows a negative
            // span.
            if ( DateTime.Compare( _nextRewardTime, timeNow ) == -1 )
            {
                timeUntilReward = TimeSpan.Zero;
            } else
            {
                timeUntilReward = _nextRewardTime - timeNow;
            }
            
            // Localized string prefix "Next reward in"
            string textPart = LocalizationManager.Instance.GetString( "next_reward_in" );

            // Countdown timer
            string timePart = new DateTime( timeUntilReward.Ticks ).ToString( "HH:mm:ss" );

            // Put it all together
            _timeUntilRewardLabel.text = textPart + " " + timePart;
            yield return new WaitForSeconds( 1.0f );
        }
    }

    private void GiveReward()
    {
        // Marks the popup busy, so Init returns early until RewardAnimationFinished sets state 2.
        _state = 1;

        GameObject[] days = GetDaysFromPanel( _activeSetOfDays );
        int rewardAmount = GetRewardAmount( _day );


        if ( rewardAmount == -1 ) // Give item instead of Bolts
        {
            // The win popup stays this long. The next five days slide in and the finish step runs
            // after the same 3 seconds.
            float waitTime = 3.0f;
            TryGiveRewardItem( waitTime ); // Will also give dust in case of a duplcate.

            Invoke( "SlideInNextSetOf5Days", waitTime );
            Invoke( "RewardAnimationFinished", 3.0f );
        } else // Give Bolts
        {
            GameManager manager = GameManager.Instance;
            // Coin day: the amount is credited at once, so day 3 adds 200, and the flying coins
            // play during the 2-second wait.
            PlayerDataManager.Instance.PlayerData.AddCoins( rewardAmount, CoinSinkOrSource.DailyReward );
            manager.PlayFlyingCoins( rewardAmount, true );

            Invoke( "RewardAnimationFinished", 2.0f );
        }
    }
    
    // Call after an animation has shown the reward being given.
    void RewardAnimationFinished()
    {
        // Runs at most once per grant, since state 2 stays until OnClickExit resets it to 0.
        if ( _state == 2 ) // Workaround for issue when Bolts if and Debug bonus are given 
            return;

        // Reveals the countdown and then the spin button with a slight stagger.
        Invoke( "ShowTimer", 0.3f );
        Invoke( "ShowSpinButton", 0.6f );

        // Show a checkmark on the the reward that was just given.
        GameObject[] days = GetDaysFromPanel( _activeSetOfDays );
        // Reads the slot from _activeSetOfDays, which still points at the old row even after the
        // next set has slid in.
        Image checkMark = days[ _dayIndex ].transform.Find( "CheckMark" ).GetComponent<Image>();
        checkMark.enabled = true;

        // StartCoroutine needs an active object, so the countdown only starts if the popup is
        // still shown.
        if ( gameObject.activeSelf )
        {
            StartCoroutine( UpdateTimeField() );
        }

        _state = 2;
    }

    private void ShowTimer()
    {
        timeUntilRewardObj.SetActive( true );
    }

    private void ShowSpinButton()
    {
        spinButton.SetActive( true );
    }

    void ShowExitButton()
    {
        closeButton.SetActive( true );
    }

    public void OnClickExit()
    {
        _state = 0; // Must be so we can show the reward next time we open Daily Reward again.
        // Deactivating runs OnDisable, which resets the panels and requires a new Init.
        gameObject.SetActive( false ); // Disable the Daily Reward Popup.
    }

    public void OnClickCasino()
    {
        OnClickExit();
        // Exits first, so the popup state is reset before switching to the prize machine screen.
        MenuHandlerScript.TransitionToNextScreen( Menus.PrizeMachine );
    }

    public void OnClickImageArea()
    {
        if ( _state != 2 ) // Dont show bubble in middle of gree animation
            return;
        
        // After the reward has been given, every third click shows the bubble, and the count goes
        // back to 0 each time it reaches 3.
        _clicksOnImageAreacount++;

        if ( _clicksOnImageAreacount > 2 )
        {
            _clicksOnImageAreacount = 0;
            StartCoroutine( ShowExclamationBubble() );
        }
    }

    private void SelectActiveSetOfDays( int day )
    {
        firstSetOfDaysPanel.SetActive( false );
        nextSetOfDaysPanel.SetActive( false );
        nextSetOfDaysAnimatedPanel.SetActive( false );

        if ( day <= 5 ) // Day 1-5 is first set of 5 days, after that there's always 5 days shown at a time.
        {
            _activeSetOfDays = firstSetOfDaysPanel;
        } else
        {
            _activeSetOfDays = nextSetOfDaysPanel;
        }

        _activeSetOfDays.SetActive( true );
    }

    private IEnumerator ShowExclamationBubble()
    {
        // Ignores requests while a bubble is already showing. The bubble is told to hide 3 seconds
        // after its Show trigger.
        if ( _showingBubble )
            yield break;

        _showingBubble = true;
        exclamationBubble.SetActive( true );

        Animator bubbleAnimator = exclamationBubble.GetComponent<Animator>();
        bubbleAnimator.SetTrigger( "Show" );

        yield return new WaitForSeconds( 3.0f );

        bubbleAnimator.SetTrigger( "Hide" );
        _showingBubble = false;
    }

    private void SlideInNextSetOf5Days()
    {
        // Set the lables for the next set of 5 days
        GameObject[] days = GetDaysFromPanel( nextSetOfDaysAnimatedPanel );
        // Numbers continue from the day just granted: _day 5 gives 6 to 10, and _day 10 gives 11
        // to 15.
        SetRunningDayLabels( days, _day+1 ); // Show the running day numbers.
        SetRunningRewardLabels( days, _day+1 ); // Show the running reward (Bolts) amounts.

        // Move next set of days in and the current one out.
        nextSetOfDaysAnimatedPanel.SetActive( true );
        nextSetOfDaysAnimatedPanel.GetComponent<Animator>().SetTrigger( "SlideIn" ); // Animation has an 'OnAnimationCompleted' event that disables the set of days that was moved off screen.
        _activeSetOfDays.GetComponent<Animator>().SetTrigger( "SlideOut" ); // Animation has an 'OnAnimationCompleted' event that disables the set of days that was moved off screen.
    }

    /// <summary>
    /// Expects children named Day1 to Day5 directly under the panel and returns them in that order.
    /// The result always has five slots.
    /// </summary>
    private GameObject[] GetDaysFromPanel( GameObject panel )
    {
        GameObject[] days = new GameObject[5];
        Transform container = panel.transform;
        days[0] = container.Find("Day1").gameObject;
        days[1] = container.Find("Day2").gameObject;
        days[2] = container.Find("Day3").gameObject;
        days[3] = container.Find("Day4").gameObject;
        days[4] = container.Find("Day5").gameObject;

        return days;
    }

    /// <summary>
    /// Every multiple of five returns -1, meaning an item instead of coins. Days 1 to 4 give 100 to
    /// 250 in steps of 50, and days 6 to 9 give 300 to 375 in steps of 25. Any other day gives 400,
    /// so day 12 gives 400.
    /// </summary>
    private int GetRewardAmount( int day )
    {
        if ( day % 5 == 0 )
            return -1; // Item not money. 

        switch ( day )
        {
            case 1:
                return 100;
            case 2:
                return 150;
            case 3:
                return 200;
            case 4:
                return 250;
            case 6:
                return 300;
            case 7:
                return 325;
            case 8:
                return 350;
            case 9:
                return 375;
            default:
                return 400;
        }
    }

    /// <summary>
    /// Picks a weighted prize and adds it to the collection. If the prize is already owned, it
    /// credits the fixed duplicate bolt amount instead. Then it shows the win popup for
    /// popupShowDuration seconds.
    /// </summary>
    private void TryGiveRewardItem( float popupShowDuration )
    {
        ContentInfoScriptable prize = ChooseDailyPrize();
        Sprite itemSpr = null;
        string itemName = string.Empty;
        // Popup image scale is 2 by default and is raised to 6 for helmets.
        Vector2 scale = new Vector2( 2, 2 );


        bool isDuplicate = CheckDuplicate( prize );
        if ( isDuplicate )
        {
            // The popup title then reads as a plus sign, the duplicate bolt constant and the
            // localized bolts word.
            itemSpr = boltReward; // Show bolts reward instead.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append( "+" );
            sb.Append( GlobalConstants.DUPLICATE_RARE_RARITY_DUST.ToString() );
            sb.Append( " " );
            sb.Append( LocalizationManager.Instance.GetString( "bolts" ) );
            itemName = sb.ToString();
            PlayerDataManager.Instance.AddBolts( GlobalConstants.DUPLICATE_RARE_RARITY_DUST, prize.NameKey ); // Give Bolts reward instead.
        } else
        {
            GameManager.Instance.AddItemToPlayersCollection( prize.ItemType, prize.ID, true, true, true, "DailyReward" );
            itemSpr = ResourceManagerMono.Instance.GetBlueItemThumb( prize.ItemType, prize.ID );
            itemName = prize.LocalizationKey;

            if ( prize.ItemType == Utils.ItemType.Level )
            {
                scale = new Vector2( 2, 2 );
            }

            if ( prize.ItemType == Utils.ItemType.Helmet )
            {
                scale = new Vector2( 6, 6 );
            }
        }

        // The popup appears only when a sprite was found. The grant itself has already happened
        // either way.
        if ( itemSpr != null )
        {
            // Show popup revealing the item prize. 
            Popup popup = MenuHandlerScript.GetPopup( Popups.WinPopup );
            string mainText = LocalizationManager.Instance.GetString( "you_got" );
            string title = LocalizationManager.Instance.GetString( itemName );
            popup.Init( mainText, title, string.Empty, string.Empty, string.Empty, itemSpr, scale, null, null, popupShowDuration );
            MenuHandlerScript.ShowPopup( popup, true );
        }
    }

    private void HideSpinLights()
    {
        for ( int i = 0; i < spinLights.Length; i++ )
        {
            spinLights[i].SetActive( false );
        }
    }

    private void HideSparkles()
    {
        for ( int i = 0; i < sparkles.Length; i++ )
        {
            sparkles[i].enableEmission = false;
        }
    }

    /// <summary>
    /// Builds the pool from cars, helmets and arenas unlocked by the slot machine. A forcedRarity
    /// other than None skips the rarity roll.
    /// </summary>
    private ContentInfoScriptable ChooseDailyPrize( Rarity forcedRarity = Rarity.None )
    {
        weighting weight = new weighting();
        ContentInfoScriptable[] cars = ResourceManagerMono.Instance.GetCarContentInfos( new UnlockedBy[] { UnlockedBy.SlotMachine } );
        ContentInfoScriptable[] helmets = ResourceManagerMono.Instance.GetHelmetContentInfos( new UnlockedBy[] { UnlockedBy.SlotMachine } );
        ContentInfoScriptable[] levels = ResourceManagerMono.Instance.GetArenaContentInfos( new UnlockedBy[] { UnlockedBy.SlotMachine } );
        for ( int ii = 0; ii < cars.Length; ii++ )
        {
            weight.addToRarityGroup( cars[ii] );
        }
        for ( int ii = 0; ii < helmets.Length; ii++ )
        {
            weight.addToRarityGroup( helmets[ii] );
        }
        for ( int ii = 0; ii < levels.Length; ii++ )
        {
            weight.addToRarityGroup( levels[ii] );
        }

        return weight.getWeightedRandomItem( forcedRarity );
    }

    /// <summary>
    /// Checks the player's owned id list for the prize's type. Any other item type is never treated
    /// as a duplicate.
    /// </summary>
    private bool CheckDuplicate( ContentInfoScriptable prize )
    {
        GameManager manager = GameManager.Instance;
        if ( prize.ItemType == Utils.ItemType.Car )
        {
            if ( PlayerDataManager.Instance.PlayerData.openCarIds.Contains( prize.ID ) )
            {
                return true;
            }
        } else if ( prize.ItemType == Utils.ItemType.Helmet )
        {
            if ( PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains( prize.ID ) )
            {
                return true;
            }
        } else if ( prize.ItemType == Utils.ItemType.Level )
        {
            if ( PlayerDataManager.Instance.PlayerData.openLevelIds.Contains( prize.ID ) )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Holds the prize pool split by rarity. Each entry counts with a fixed weight of 15 for
    /// common, 10 for rare and 5 for legendary, so a group's chance grows with its size.
    /// </summary>
    private class weighting
    {
        public int commonTotal = 0;
        public int rareTotal = 0;
        public int legendaryTotal = 0;

        private float commonWeight = 15.0f;
        private float rareWeight = 10.0f;
        private float legendaryWeight = 5.0f;

        public List<ContentInfoScriptable> commonEntries = new List<ContentInfoScriptable>();
        public List<ContentInfoScriptable> rareEntries = new List<ContentInfoScriptable>();
        public List<ContentInfoScriptable> legendaryEntries = new List<ContentInfoScriptable>();

        public void addToRarityGroup( ContentInfoScriptable item )
        {
            // Items of any other rarity are left out of the pool.
            if ( item.Rarity == Rarity.Common )
            {
                commonTotal++;
                commonEntries.Add( item );
            }
            if ( item.Rarity == Rarity.Rare )
            {
                rareTotal++;
                rareEntries.Add( item );
            }
            if ( item.Rarity == Rarity.Legendary )
            {
                legendaryTotal++;
                legendaryEntries.Add( item );
            }
        }

        /// <summary>
        /// Returns a group's share of the total weight as a percentage. With 4 common, 2 rare and 2
        /// legendary entries, the weights are 60, 20 and 10 out of 90, giving about 66.7, 22.2 and
        /// 11.1.
        /// </summary>
        public float getWeightedChange( Rarity rarity )
        {
            float returnValue = 0;
            switch ( rarity )
            {
                case Rarity.Common:
                    returnValue = ( commonTotal * commonWeight );
                    break;
                case Rarity.Rare:
                    returnValue = ( rareTotal * rareWeight );
                    break;
                case Rarity.Legendary:
                    returnValue = ( legendaryTotal * legendaryWeight );
                    break;
            }
            float sum = ( commonTotal * commonWeight ) + ( rareTotal * rareWeight ) + ( legendaryTotal * legendaryWeight );
            return ( ( returnValue / sum ) * 100 );
        }

        public Rarity getWeightedRarity()
        {
            // Rolls in [0, 100) and walks the cumulative percentages. With the example shares, a
            // roll of 70 is past 66.7 but below 88.9, so it picks Rare; anything above that is
            // Legendary.
            float rollTheDice = UnityEngine.Random.Range( 0f, 100f );
            if ( rollTheDice < getWeightedChange( Rarity.Common ) )
            {
                return Rarity.Common;
            } else if ( rollTheDice >= getWeightedChange( Rarity.Common ) && rollTheDice < getWeightedChange( Rarity.Common ) + getWeightedChange( Rarity.Rare ) )
            {
                return Rarity.Rare;
            } else
            {
                return Rarity.Legendary;
            }
        }

        public ContentInfoScriptable getWeightedRandomItem( Rarity triggedRarity = Rarity.None )
        {
            Rarity rarity;
            if ( triggedRarity == Rarity.None )
            {
                rarity = getWeightedRarity();
            } else
            {
                rarity = triggedRarity;
            }

            // If the chosen Rare or Legendary group has no entries, a random common entry is
            // returned instead.
            if ( rarity == Rarity.Legendary && legendaryEntries.Count > 0 )
            {
                int randSeed = UnityEngine.Random.Range( 0, legendaryEntries.Count );
                return legendaryEntries[randSeed];
            } else if ( rarity == Rarity.Rare && rareEntries.Count > 0 )
            {
                int randSeed = UnityEngine.Random.Range( 0, rareEntries.Count );
                return rareEntries[randSeed];
            }
            else // common if Common or if list is empty.
            {
                int randSeed = UnityEngine.Random.Range( 0, commonEntries.Count );
                return commonEntries[randSeed];
            }
        }
    }
}
