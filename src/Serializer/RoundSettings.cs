/*
 * Serializable bundle of rules for one round: which hits end the game, alternative win conditions,
 * sudden death behaviour, enemy spawning, visual overrides and gravity. Defaults come from field
 * initializers; the GameMode constructor applies a preset, SettingsWithAction applies a caller's
 * edits to a fresh instance, and DeepCopy gives an independent clone that can be changed without
 * touching the source.
 */
using System;
using System.IO;
using Utils;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Serializer
{
	[System.Serializable]
	public class RoundSettings
	{
        // Player on winning player defeat settings
        public bool p1HitEndsGame = true;
		public bool p2HitEndsGame = true;

		public bool winByTime = false;
		public float winTime;
		public int playerToWinByTime = 2;

		public bool winByCollectingItems = false;
		public int itemsToCollect;

		public int eventFlags = 1;
		public bool winByEvent;
		public int playerToWinByEvent = 1;
	
		public bool suddenDeathEnabled = true;
        public bool overrideSuddenDeathTime = false;
        public float suddenDeathTime = 10f;
		[OptionalField]
		public bool overrideLevelSuddenDeathTypes;
        public SerializableSet<string> suddenDeathTypes;
        [OptionalField]
        public SuddenDeathType[] suddenDeathEnums;
        public bool suddenDeathRetracts;
		[OptionalField]
		public bool deadNPCDisappears = true;
		public int spawnEnemies = 0;
		public float spawnInterval = 0f;

		public bool useCustomWaterType = false;
		public SuddenDeathWater.WaterType waterType;

		public bool useCustomTheme = false;
		public LevelTheme levelTheme;

		public string foreGround;

        [OptionalField]
        public ArenaForeGroundID foregroundID;
		
		public bool suddenDeathResets = false;
		public int scoreToEndGame = -1;
		public bool fastRetractEnabled = false;
		public bool anchorCameraToRotatingLevel = false;
		public bool upsideDownCamera = false;
		public bool headLightsOn = false;
        [OptionalField]
        public bool overrideSnowFall;
        [OptionalField]
        public bool snowFall;
        [OptionalField]
        public int createInitialPlayers = 2;
        public float suddenDeathResetTime = 6f;
        public float gravity = -150f;


		public RoundSettings(){}

		/// <summary>
		/// Classic, Multiplayer and any mode not listed keep the initializer defaults; only Koth
		/// applies a preset.
		/// </summary>
		public RoundSettings(GameMode mode){
			switch(mode)
			{
			case GameMode.Classic:
				break;
			case GameMode.Multiplayer:
				break;
			case GameMode.Koth:
				DefaultKothModeSettings();
				break;
			}
        }

        /// <summary>
        /// The action edits a fresh default instance before it is returned; a null action throws
        /// NullReferenceException.
        /// </summary>
        public static RoundSettings SettingsWithAction(Action<RoundSettings> action)
        {
            RoundSettings roundSettings = new RoundSettings();
            action.Invoke(roundSettings);
            return roundSettings;
        }

		/// <summary>
		/// Only sudden death and spawn fields are set, so on an already modified instance the other
		/// fields keep their values rather than being reset.
		/// </summary>
		public void DefaultKothModeSettings(){
			suddenDeathEnabled = true;
			suddenDeathRetracts = true;
			suddenDeathResets = true;
			suddenDeathResetTime = 6f;
			fastRetractEnabled = true;
			spawnEnemies = -1;
			spawnInterval = 8f;
		}

        public void DefaultAiDemoModeSettings()
        {
            suddenDeathEnabled = false;
            spawnEnemies = -1;
            spawnInterval = 5f;
        }

		/// <summary>
		/// Round-trips this object through BinaryFormatter, so nested objects such as
		/// suddenDeathTypes are copied too; every field's type must be [Serializable] or Serialize
		/// throws.
		/// </summary>
		public RoundSettings DeepCopy(){
			RoundSettings theSettings = null;
			using (MemoryStream ms = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(ms, this);
				ms.Position = 0;
				theSettings = (RoundSettings)formatter.Deserialize(ms);
			}
			if(theSettings == null){return null;}
			return theSettings;
		}
	}
}
