using System;

namespace Utils
{
	/// <summary>
	/// Game-wide constants: level size in world units (one unit per pixel), the base physics step,
	/// car tuning ratios, economy amounts and the content every new player starts with.
	/// </summary>
	public static class GlobalConstants
	{
		/// <summary>
		/// Base physics step; slow motion divides it and explosions scale their force by
		/// Time.fixedDeltaTime / FixedDeltaTime (BaseScene: "a base step of 0.02").
		/// </summary>
		public const float FixedDeltaTime = 0.02f;

		/// <summary>
		/// Level size in pixels, centred on the origin. The spike walls stand at x = ±275, just inside
		/// the ±284 edges, and ships start 30 units above the +160 top edge; CameraResizer fits the
		/// width to the screen and caps the ortho size at half the height.
		/// </summary>
		public const float LevelWidthInPixels = 568f;
		public const float LevelHeightInPixels = 320f;

		/// <summary>
		/// Water heights above the level's bottom edge; an Arena can override both. The helmet kill
		/// zone sits at the bottom edge plus DefaultMinWaterLevel.
		/// </summary>
		public const float DefaultMinWaterLevel = 0f; // chosen: no evidence; water rests at the bottom edge
		public const float DefaultMaxWaterLevel = 100f; // chosen: no evidence; must exceed the min level

		/// <summary>
		/// Global multipliers applied to every car's inspector values in CarBehavior.Start.
		/// </summary>
		public const float TyreVelocityRatio = 1f; // chosen: 1 keeps the inspector values
		public const float BodyRotationSpeedRatio = 1f; // chosen: 1 keeps the inspector values
		public const float BodyTorqueRatio = 1f; // chosen: 1 keeps the inspector values

		/// <summary>
		/// Bolts shown and given for a duplicate item; the same amounts PlayerDataManager pays through
		/// RewardValues.GetDuplicateBoltReward (COMMON/RARE/LEGENDARY_BOLTS_REWARD).
		/// </summary>
		public const int DUPLICATE_COMMON_RARITY_DUST = 10;
		public const int DUPLICATE_RARE_RARITY_DUST = 30;
		public const int DUPLICATE_LEGENDARY_RARITY_DUST = 175;

		/// <summary>
		/// One roll of the prize machine; the main menu's prize machine guide appears at 500 coins.
		/// </summary>
		public const int PRIZE_MACHINE_COST = 500;

		public const int FBLikeRewardAmount = 100; // chosen: no evidence
		public const int INTERSTITIAL_COIN_REWARD = 50; // chosen: the 50 coins the end-screen ads give

		/// <summary>
		/// How long the starter pack offer stays open after it is first shown.
		/// </summary>
		public static readonly TimeSpan STARTER_PACK_DURATION = TimeSpan.FromHours(48); // chosen: no evidence

		/// <summary>
		/// Content every new player owns; five of each (PlayerDataManager.starterCarCount and its
		/// siblings). Car 19 is not among them, since the tutorial gives it as the first prize, nor
		/// car 1, which the starter pack sells.
		/// </summary>
		public static readonly int[] startCars = { 2, 3, 4, 5, 6 }; // chosen ids: the tutorial's opponent cars 2-4 and the next two
		public static readonly int[] startArenas = { 1, 2, 3, 4, 5 }; // chosen ids: the first five, with the tutorial's arena 2
		public static readonly int[] startHelmets = { 1, 2, 3, 4, 5 }; // chosen ids: the first five, with the tutorial's helmet 1
	}
}
