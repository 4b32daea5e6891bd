/*
 * Holds the store catalogue for in-app purchases: product id strings, two virtual currencies, the
 * currency packs and the virtual goods, all built as static fields when the class is first used.
 * GetGoods, GetCurrencyPacks and GetCurrencies hand these objects out in fresh arrays. The pricing
 * helpers turn a pack's base CurrencyAmount into the amount to grant by testing two fixed sale
 * windows against a time from GameManager.Instance, converted with TimeManager.networkTimeToPst.
 * The starter-pack check reads and, on first use, writes a start time in PlayerDataManager's
 * player data. The remaining methods test the player's owned car, helmet and level id lists to
 * decide whether a bundle is partly or fully owned.
 */
using System;
using UnityEngine;
using Utils;

/// <summary>
/// Works mostly as a static holder. GetVersion, GetCurrencies and GetGoods are instance methods, so
/// callers need an instance for those three. GetCurrencyPacks and every helper below can be called
/// on the type itself.
/// </summary>
public class DriveAheadStoreAssets
{
    /// <summary>
    /// Google Play's reserved static test product ids. Buying one makes the billing service answer
    /// with a fixed result (purchased, canceled, refunded or item unavailable) instead of selling a
    /// real product. No pack or good defined in this class uses them.
    /// </summary>
    public const string ANDROID_TEST_BUY_ID = "android.test.purchased";
    public const string ANDROID_TEST_CANCELED_ID = "android.test.canceled";
    public const string ANDROID_TEST_REFUNDED_ID = "android.test.refunded";
    public const string ANDROID_TEST_ITEM_UNAVAILABLE_ID = "android.test.item_unavailable";

    /// <summary>
    /// Product ids for the coin packs. Each is passed as the item id of the matching
    /// VirtualCurrencyPack further down. The trailing numbers repeat the reward amounts those packs
    /// are built with; for example, 10000+1000 for the jump start pack gives the 11000 used in
    /// JUMP_START_PACK.
    /// </summary>
    public const string WARM_UP_PROD_ID = "sku_warm_up_pack";               //4000
    public const string JUMP_START_PROD_ID = "sku_jump_start_pack";         //10000+1000=11000
    public const string FLYING_START_PROD_ID = "sku_flying_start_pack";     //25000
    /// <summary>
    /// Grants the same 25000 reward as the flying start pack but has its own id, so the two are
    /// separate products that give equal coins.
    /// </summary>
    public const string SUPER_SPECIAL_PROD_ID = "sku_super_special_pack";   //25000
    public const string NITROUS_PROD_ID = "sku_nitrous_pack";               //50000+5000=55000
    public const string TURBOCHARGED_PROD_ID = "sku_turbocharger_pack";     //125000+25000=150000
    /// <summary>
    /// Has its own id and a 9000 reward, which is below the 25000 of the non-sale super special
    /// pack.
    /// </summary>
    public const string SUPER_SPECIAL_SALE_PROD_ID = "sku_super_special_sale_pack";     //9000
    /// <summary>
    /// Ids for goods that are not currency. Each one is passed as the item id of exactly one
    /// VirtualGood below.
    /// </summary>
    public const string GOLDEN_HELMET_PROD_ID = "sku_golden_helmet";
    public const string STARTER_PROD_ID = "sku_starter_pack";
    public const string GRAND_COLLECTOR_PROD_ID = "sku_grand_collector_pack";
    /// <summary>
    /// The only product tied to EVENT_CURRENCY. EVENT_CURRENCY_PACK uses it and grants event
    /// currency instead of coins.
    /// </summary>
    public const string EVENT_CURRENCY_PACK_PROD_ID = "sku_event_currency_pack";
    public const string HOTWHEELS_MEGA_PROD_ID = "sku_hotwheels_mega_pack";
    public const string HOTWHEELS_GOLDEN_PROD_ID = "sku_hotwheels_golden_pack";
    public const string HOTWHEELS_MEGA_PACK_2_PROD_ID = "sku_hotwheels_mega_pack_2";
    public const string HOTWHEELS_EXTRA_PACK_PROD_ID = "sku_hotwheels_extra_pack";
    /// <summary>
    /// Ids for single Hot Wheels levels and cars. Each is wrapped by its own VirtualGood and listed
    /// separately in GetGoods.
    /// </summary>
    public const string SKU_HOTWHEELS_SHARKPORT_SHOWDOWN_PROD_ID = "sku_hotwheels_sharkport_showdown_pack";
    public const string SKU_HOTWHEELS_CRISS_CROSS_CRASH_PROD_ID = "sku_hotwheels_criss_cross_crash_pack";
    public const string SKU_HOTWHEELS_VOLCANO_BLAST_PROD_ID = "sku_hotwheels_volcano_blast_pack";
    public const string SKU_HOTWHEELS_HOTWHEELS_VERSUS_PROD_ID = "sku_hotwheel_versus_pack";
    public const string SKU_HOTWHEELS_DAREDEVIL_JUMP_PROD_ID = "sku_hotwheels_daredevil_jump_pack";

    public const string SKU_HOTWHEELS_KNIGHT_DRAGGIN_PROD_ID = "sku_hotwheels_knight_draggin_pack";
    public const string SKU_HOTWHEELS_HEAD_STARTER_PROD_ID = "sku_hotwheels_head_starter_pack";
    public const string SKU_HOTWHEELS_TANKNATOR_PROD_ID = "sku_hotwheels_tanknator_pack";
    public const string SKU_HOTWHEELS_DOUBLE_DEMON_PROD_ID = "sku_hotwheels_double_demon_pack";
    public const string SKU_HOTWHEELS_BONE_SPEEDER_PROD_ID = "sku_hotwheels_bone_speeder_pack";
    public const string SKU_HOTWHEELS_HOT_WEILER_PROD_ID = "sku_hotwheels_hot_weiler_pack";
    public const string SKU_HOTWHEELS_MOUNTAIN_MAULER_PROD_ID = "sku_hotwheels_mountain_mauler_pack";
    public const string SKU_HOTWHEELS_VOLTAGE_SPIKE_PROD_ID = "sku_hotwheels_voltage_spike_pack";
    public const string SKU_HOTWHEELS_ROLLER_TOASTER_PROD_ID = "sku_hotwheel_roller_toaster_pack";

    /// <summary>
    /// Backs SPECTACLE_ARENA_PACK. No ownership helper in this class checks its content.
    /// </summary>
    public const string SKU_SPECTACLE_ARENA_PROD_ID = "sku_spectacle_arena_pack";

    /// <summary>
    /// Winter-themed ids, each backing one VirtualGood. Only the snowball fight, stay frosty and
    /// revolution ids have OwnSome/OwnAll style checks further down.
    /// </summary>
    public const string SKU_SNOWBALL_FIGHT_PROD_ID = "sku_snowball_fight";
    public const string SKU_STAY_FROSTY_PROD_ID = "sku_stay_frosty";
    public const string SKU_THE_REVOLUTION_PROD_ID = "sku_the_revolution";
    public const string SKU_SNOWMAN_CAR_PROD_ID = "sku_snowman_car";
    public const string SKU_SNOWMAN_DISGUISE_PROD_ID = "sku_snowman_disguise";
    public const string SKU_COLD_COGS_PROD_ID = "sku_cold_cogs";
    public const string SKU_SNOWCYCLE_PROD_ID = "sku_snowcycle";
    public const string SKU_SANTA_CLAUS_PROD_ID = "sku_santa_claus";
    public const string SKU_KRAMPUS_HELMET_PROD_ID = "sku_krampus_helmet";
    public const string SKU_CHRISTMAS_TREE_PROD_ID = "sku_christmas_tree";
    public const string SKU_FIREWORK_CAR_PROD_ID = "sku_firework_car";
    public const string SKU_FIREWORK_TRUCK_PROD_ID = "sku_firework_truck";
    public const string SKU_SNOWY_CAR_PROD_ID = "sku_snowy_car";
    public const string SKU_SNOW_HELMET_PROD_ID = "sku_snow_helmet";
    public const string SKU_ROBO_ELF_PROD_ID = "sku_robo_elf";
    public const string SKU_CATERDOG_SLED_PROD_ID = "sku_caterdog_sled";
    public const string SKU_SHIFTING_ICEBERGS_PROD_ID = "sku_shifting_icebergs";
    public const string SKU_ICE_SWIMMING_PROD_ID = "sku_ice_swimming";
    public const string SKU_CHILLY_HELMET_PROD_ID = "sku_chilly_helmet";
    public const string SKU_DOG_SLED_PROD_ID = "sku_dog_sled";
    public const string SKU_ROCKETSLED_PROD_ID = "sku_rocketsled";

    /// <summary>
    /// Themed bundle ids. The ownership of each bundle is tested by its OwnsAll/OwnsSome method
    /// pair near the end of the class.
    /// </summary>
    public const string SKU_DINO_PACK_ID = "sku_dino_pack";
    public const string SKU_ROBOTS_PACK_ID = "sku_robots_pack";
    public const string SKU_WARFARE_PACK_ID = "sku_warfare_pack";
    public const string SKU_GUARDIANS_PACK_ID = "sku_guardians_pack";
    public const string SKU_DRAGONS_PACK_ID = "sku_dragons_pack";
    public const string SKU_FIREWORKS_PACK_ID = "sku_fireworks_pack";

    /// <summary>
    /// Id for the summer soccer bundle. Its ownership pair is the last two methods of the class.
    /// </summary>
    public const string SKU_SUMMER_SOCCER_2018_PACK_ID = "sku_summer_soccer_2018_pack";



    /* Virtual Currencies */
    public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
            "Coin",                                     // Name
            "Coin currency",                            // Description
            "coin_currency_id"                          // Item ID
    );

    /// <summary>
    /// Second currency, used only as the target of EVENT_CURRENCY_PACK. GetCurrencies returns just
    /// COIN_CURRENCY, so code that walks that array never sees this one.
    /// </summary>
    public static VirtualCurrency EVENT_CURRENCY = new VirtualCurrency(
            "Event currency",                               // Name
            "Event currency",                               // Description
            "event_currency_id"                               // Item ID
    );

    /** Virtual Currency Packs */

    public static VirtualCurrencyPack WARM_UP_PACK = new VirtualCurrencyPack(
            "Warm up pack",                                             // name
            "4000 coin currency units",                                 // description
            WARM_UP_PROD_ID,                                              // item id
            4000,                                                       // Currency reward amount
            COIN_CURRENCY.ItemId                                        // currency item id
    );

    /// <summary>
    /// C# runs static field initializers in declaration order. Each pack that reads
    /// COIN_CURRENCY.ItemId therefore relies on COIN_CURRENCY being declared above it, so the
    /// currency is already built when the pack reads it. The 11000 reward becomes 16500 inside the
    /// Christmas window and 22000 inside the Grand Prix window.
    /// </summary>
    public static VirtualCurrencyPack JUMP_START_PACK = new VirtualCurrencyPack(
            "Jump start pack",                                                      // name
            "6500 coin currency units",                                             // description
            JUMP_START_PROD_ID,                                                     // item id
            11000,                                                                   // Currency reward amount
            COIN_CURRENCY.ItemId                                                    // currency item id
    );
    /// <summary>
    /// GetCurrentCoinAmoutForPack scales this 25000 base to 37500 with the 1.5 multiplier and to
    /// 50000 with the doubling.
    /// </summary>
    public static VirtualCurrencyPack FLYING_START_PACK = new VirtualCurrencyPack(
            "Flying start pack",                                                    // name
            "12000 coin currency units",                                            // description
            FLYING_START_PROD_ID,                                                   // item id
            25000,                                                                  // Currency reward amount
            COIN_CURRENCY.ItemId                                                    // currency item id
    );
    /// <summary>
    /// Same 25000 base as FLYING_START_PACK, so both scale to the same sale amounts. Only their
    /// item ids tell them apart.
    /// </summary>
    public static VirtualCurrencyPack SUPER_SPECIAL_PACK = new VirtualCurrencyPack(
            "Super special pack",                                                   // name
            "25000 coin currency units",                                            // description
            SUPER_SPECIAL_PROD_ID,                                                  // item id
            25000,                                                                  // Currency reward amount
            COIN_CURRENCY.ItemId                                                    // currency item id
    );
    /// <summary>
    /// 55000 base reward: 82500 in the Christmas window and 110000 in the Grand Prix window.
    /// </summary>
    public static VirtualCurrencyPack NITROUS_PACK = new VirtualCurrencyPack(
            "Nitrous pack",                                                         // name
            "40000 coin currency units",                                            // description
            NITROUS_PROD_ID,                                                        // item id
            55000,                                                                  // Currency reward amount
            COIN_CURRENCY.ItemId                                                    // currency item id
    );
    /// <summary>
    /// 150000 base reward: 225000 with the 1.5 multiplier and 300000 doubled, both far inside int
    /// range.
    /// </summary>
    public static VirtualCurrencyPack TURBOCHARGER_PACK = new VirtualCurrencyPack(
            "Turbocharger pack",                                                    // name
            "75000 coin currency units",                                            // description
            TURBOCHARGED_PROD_ID,                                                   // item id
            150000,                                                                  // Currency reward amount
            COIN_CURRENCY.ItemId                                                    // currency item id
    );
    /// <summary>
    /// GetCurrencyPacks lists it next to the regular packs, and the coin helpers do not look at the
    /// id, so the sale multipliers apply to it too: 9000 becomes 13500 or 18000.
    /// </summary>
    public static VirtualCurrencyPack SUPER_SPECIAL_SALE_PACK = new VirtualCurrencyPack(
            "Super special sale pack",                                               // name
            "9000 coin currency units",                                            // description
            SUPER_SPECIAL_SALE_PROD_ID,                                             // item id
            9000,                                                                   // Currency reward amount
            COIN_CURRENCY.ItemId                                                    // currency item id
    );
    /// <summary>
    /// 350000 is the largest base reward. Multiplied by 1.5 as a float it gives exactly 525000,
    /// because floats hold whole numbers of this size without rounding. Doubling gives 700000.
    /// </summary>
    public static VirtualCurrencyPack GRAND_COLLECTOR_PACK = new VirtualCurrencyPack(
            "Grand collector pack",                                                 // name
            "350000 coin currency units",                                           // description
            GRAND_COLLECTOR_PROD_ID,                                                // item id
            350000,                                                                  // Currency reward amount
            COIN_CURRENCY.ItemId                                                    // currency item id
    );

    /// <summary>
    /// Grants event currency, not coins. The coin helpers never check which currency a pack
    /// targets, so passing this pack to GetCurrentCoinAmoutForPack still applies a sale multiplier
    /// (36 becomes 54 or 72). GetEventCurrencyAmountForPackAtPointInTime returns the plain 36.
    /// </summary>
    public static VirtualCurrencyPack EVENT_CURRENCY_PACK = new VirtualCurrencyPack(
            "Event currency pack",                                                  // name
            "36 event currency units",                                              // description
            EVENT_CURRENCY_PACK_PROD_ID,                                              // item id
            36,                                                                     // Currency reward amount
            EVENT_CURRENCY.ItemId                                                   // currency item id
    );
    /* Virtual Goods*/

    public static VirtualGood GOLDEN_HELMET = new VirtualGood(
            "Golden helmet",                                    // Name
            "Double coin rewards",                                              // Description
            GOLDEN_HELMET_PROD_ID                                               // Item ID
    );

    /// <summary>
    /// OwnsAllStarterPackContent tests whether the player already holds this pack's content.
    /// IsStarterPackActive decides whether the pack is offered at all.
    /// </summary>
    public static VirtualGood STARTER_PACK = new VirtualGood(
            "Starter pack",                                    // Name
            "A car, a helmet, an arena and 15000 currency units",              // Description
            STARTER_PROD_ID                                                     // Item ID
    );

    /// <summary>
    /// Its content lines up with the ids in OwnsSome/OwnsAllHotwheelsMegaPackContent: cars 162 to
    /// 166 and levels 141 to 145.
    /// </summary>
    public static VirtualGood HOTWHEELS_MEGA_PACK = new VirtualGood(
            "Hotwheels Mega pack", 
            "Many levels and cars from hotwheels content",   
            HOTWHEELS_MEGA_PROD_ID      
    );

    /// <summary>
    /// OwnsSome/OwnsAllGoldenPackContent test every mega pack 2 id plus helmet 999.
    /// </summary>
    public static VirtualGood HOTWHEELS_GOLDEN_PACK = new VirtualGood(
            "Hotwheels Golden pack",
            "Hotwheels cars, 5 Hot Wheels areenas and the golden helmet",
            HOTWHEELS_GOLDEN_PROD_ID
    );

    /// <summary>
    /// Checked by OwnsSome/OwnsAllHotwheelsMegaPack2Content. Their id set is the mega pack set plus
    /// cars 173 to 176, which makes nine car ids and five level ids.
    /// </summary>
    public static VirtualGood HOTWHEELS_MEGA_PACK_2 = new VirtualGood(
            "Hotwheels Mega pack 2",                                            
            "9 Hotwheels cars, 5 Hot Wheels areenas",      
            HOTWHEELS_MEGA_PACK_2_PROD_ID                                               
    );
    /// <summary>
    /// Its four cars are checked by OwnsSome/OwnsAllHotwheelsExtraPackContent as car ids 173 to
    /// 176.
    /// </summary>
    public static VirtualGood HOTWHEELS_EXTRA_PACK = new VirtualGood(
            "Hotwheels Extra pack",
            "Hot weiler, mountain mauler, voltage spike and roller toaster car",
            HOTWHEELS_EXTRA_PACK_PROD_ID
    );

    /// <summary>
    /// The single-level and single-car Hot Wheels goods start here. Each is listed on its own in
    /// GetGoods. No helper in this class checks ownership of just one of them.
    /// </summary>
    public static VirtualGood HOTWHEELS_SHARKPORT_SHOWDOWN_PACK = new VirtualGood(
            "Hotwheels Sharkport Showdown pack",
            "Sharkport Showdown level from the Hotwheels content",
            SKU_HOTWHEELS_SHARKPORT_SHOWDOWN_PROD_ID
    );

    public static VirtualGood HOTWHEELS_CRISS_CROSS_CRASH_PACK = new VirtualGood(
            "Hotwheels Criss Cross Crash pack",
            "Criss Cross Crash level from the Hotwheels content",
            SKU_HOTWHEELS_CRISS_CROSS_CRASH_PROD_ID
    );

    public static VirtualGood HOTWHEELS_VOLCANO_BLAST_PACK = new VirtualGood(
            "Hotwheels Volcano Blast pack",
            "Volcano Blast level from the Hotwheels content",
            SKU_HOTWHEELS_VOLCANO_BLAST_PROD_ID
    );

    public static VirtualGood HOTWHEELS_VERSUS_PACK = new VirtualGood(
            "Hotwheels Versus pack",
            "Hotwheels Versus level from the Hotwheels content",
            SKU_HOTWHEELS_HOTWHEELS_VERSUS_PROD_ID
    );

    public static VirtualGood HOTWHEELS_DAREDEVIL_JUMP_PACK = new VirtualGood(
            "Hotwheels Daredevil Jump pack",
            "Hotwheels Daredevil Jump level from the Hotwheels content",
            SKU_HOTWHEELS_DAREDEVIL_JUMP_PROD_ID
    );

    public static VirtualGood HOTWHEELS_KNIGHT_DRAGGIN_PACK = new VirtualGood(
            "Hotwheels Knight Draggin pack",
            "Hotwheels Knight Draggin car from the Hotwheels content",
            SKU_HOTWHEELS_KNIGHT_DRAGGIN_PROD_ID
    );

    public static VirtualGood HOTWHEELS_HEAD_STARTER_PACK = new VirtualGood(
            "Hotwheels Head Starter pack",
            "Hotwheels Head Starter car from the Hotwheels content",
            SKU_HOTWHEELS_HEAD_STARTER_PROD_ID
    );

    public static VirtualGood HOTWHEELS_TANKNATOR_PACK = new VirtualGood(
            "Hotwheels Tanknator pack",
            "Hotwheels Tanknator car from the Hotwheels content",
            SKU_HOTWHEELS_TANKNATOR_PROD_ID
    );

    public static VirtualGood HOTWHEELS_DOUBLE_DEMON_PACK = new VirtualGood(
            "Hotwheels Double Demon pack",
            "Hotwheels Double Demon car from the Hotwheels content",
            SKU_HOTWHEELS_DOUBLE_DEMON_PROD_ID
    );

    public static VirtualGood HOTWHEELS_BONE_SPEEDER_PACK = new VirtualGood(
            "Hotwheels Bone Speeder pack",
            "Hotwheels Bone Speeder car from the Hotwheels content",
            SKU_HOTWHEELS_BONE_SPEEDER_PROD_ID
    );

    public static VirtualGood HOTWHEELS_HOT_WEILER_PACK = new VirtualGood(
            "Hotwheels Hot Weiler pack",
            "Hotwheels Hot Weiler car from the Hotwheels content",
            SKU_HOTWHEELS_HOT_WEILER_PROD_ID
    );

    public static VirtualGood HOTWHEELS_MOUNTAIN_MAULER_PACK = new VirtualGood(
            "Hotwheels Mountain Mauler pack",
            "Hotwheels Mountain Mauler car from the Hotwheels content",
            SKU_HOTWHEELS_MOUNTAIN_MAULER_PROD_ID
    );

    public static VirtualGood HOTWHEELS_VOLTAGE_SPIKE_PACK = new VirtualGood(
            "Hotwheels Voltage Spike pack",
            "Hotwheels Voltage Spike car from the Hotwheels content",
            SKU_HOTWHEELS_VOLTAGE_SPIKE_PROD_ID
    );

    public static VirtualGood HOTWHEELS_ROLLER_TOASTER_PACK = new VirtualGood(
            "Hotwheels Roller Toaster pack",
            "Hotwheels Roller Toaster car from the Hotwheels content",
            SKU_HOTWHEELS_ROLLER_TOASTER_PROD_ID
    );

    public static VirtualGood SPECTACLE_ARENA_PACK = new VirtualGood(
            "Spectacle Arena Pack",                                    // Name
            "Three arenas with special effects",                                              // Description
            SKU_SPECTACLE_ARENA_PROD_ID                                               // Item ID
    );

    /// <summary>
    /// Checked by OwnSome/OwnAllSnowballFightContent: helmet 160 and cars 86, 185 and 179.
    /// </summary>
    public static VirtualGood SNOWBALL_FIGHT = new VirtualGood(
           "Snowball fight",                                    // Name
           "Snowball throwing vehicles, helmets and arena",                                              // Description
           SKU_SNOWBALL_FIGHT_PROD_ID                                               // Item ID
   );

    /// <summary>
    /// Checked by OwnSome/OwnAllStayFrostyContent: helmet 117, car 180 and level 160.
    /// </summary>
    public static VirtualGood STAY_FROSTY = new VirtualGood(
           "Stay frosty",                                    // Name
           "Frosty car, helmet and an arena",                                              // Description
           SKU_STAY_FROSTY_PROD_ID                                               // Item ID
   );

    /// <summary>
    /// Checked by OwnsSome/OwnsAllRevolutionContent: helmets 61, 155 and 157, level 154, and cars
    /// 177, 178 and 188.
    /// </summary>
    public static VirtualGood THE_REVOLUTION = new VirtualGood(
           "The revolution bundle",                                    // Name
           "Peguin helmets and cars",                                              // Description
           SKU_THE_REVOLUTION_PROD_ID                                               // Item ID
   );

    /// <summary>
    /// The single-item winter goods from here down to ROCKETSLED have no ownership helper in this
    /// class. Each one is still returned by GetGoods.
    /// </summary>
    public static VirtualGood SNOWMAN_CAR = new VirtualGood(
           "Snowman car bundle",                                    // Name
           "snowman car",                                              // Description
           SKU_SNOWMAN_CAR_PROD_ID                                               // Item ID
   );

    public static VirtualGood SNOWMAN_DISGUISE = new VirtualGood(
           "Snowman disguise bundle",                                    // Name
           "snowman disguise helmet",                                              // Description
           SKU_SNOWMAN_DISGUISE_PROD_ID                                               // Item ID
   );

    public static VirtualGood COLD_COGS = new VirtualGood(
           "cold cogs bundle",                                    // Name
           "cold cogs",                                              // Description
           SKU_COLD_COGS_PROD_ID                                               // Item ID
   );

    public static VirtualGood SNOWCYCLE = new VirtualGood(
           "snowcycle bundle",                                    // Name
           "snowcycle",                                              // Description
           SKU_SNOWCYCLE_PROD_ID                                               // Item ID
   );

    public static VirtualGood SANTA_CLAUS = new VirtualGood(
          "santa claus bundle",                                    // Name
          "santa calus helmet",                                              // Description
          SKU_SANTA_CLAUS_PROD_ID                                               // Item ID
  );

    public static VirtualGood KRAMPUS_HELMET = new VirtualGood(
          "krampus helmet bundle",                                    // Name
          "krampus helmet",                                              // Description
          SKU_KRAMPUS_HELMET_PROD_ID                                               // Item ID
  );

    public static VirtualGood CHRISTMAS_TREE = new VirtualGood(
          "christmas tree bundle",                                    // Name
          "christmas tree car",                                              // Description
          SKU_CHRISTMAS_TREE_PROD_ID                                               // Item ID
  );
    public static VirtualGood FIREWORK_CAR = new VirtualGood(
          "firework car bundle",                                    // Name
          "firework car",                                              // Description
          SKU_FIREWORK_CAR_PROD_ID                                               // Item ID
  );

    public static VirtualGood FIREWORK_TRUCK = new VirtualGood(
          "firework_truck bundle",                                    // Name
          "firework truck",                                              // Description
          SKU_FIREWORK_TRUCK_PROD_ID                                               // Item ID
  );

    public static VirtualGood SNOWY_CAR = new VirtualGood(
          "snowy car bundle",                                    // Name
          "snowy car",                                              // Description
          SKU_SNOWY_CAR_PROD_ID                                               // Item ID
  );

    public static VirtualGood SNOW_HELMET = new VirtualGood(
          "snow helmet bundle",                                    // Name
          "snow helmet",                                              // Description
          SKU_SNOW_HELMET_PROD_ID                                               // Item ID
  );

    public static VirtualGood ROBO_ELF = new VirtualGood(
          "robo elf bundle",                                    // Name
          "robo elf helmet",                                              // Description
          SKU_ROBO_ELF_PROD_ID                                               // Item ID
  );
    public static VirtualGood CATERDOG_SLED = new VirtualGood(
          "caterdog sled bundle",                                    // Name
          "caterdog sled",                                              // Description
          SKU_CATERDOG_SLED_PROD_ID                                               // Item ID
  );
    public static VirtualGood SHIFTING_ICEBERG = new VirtualGood(
          "shifting icebergs bundle",                                    // Name
          "shifting icebergs arena",                                              // Description
          SKU_SHIFTING_ICEBERGS_PROD_ID                                               // Item ID
  );
    public static VirtualGood ICE_SWIMMING = new VirtualGood(
          "ice swimming bundle",                                    // Name
          "ice swimming arena",                                              // Description
          SKU_ICE_SWIMMING_PROD_ID                                               // Item ID
  );
    public static VirtualGood CHILLY_HELMET = new VirtualGood(
          "chilly helmet bundle",                                    // Name
          "chilly helmet",                                              // Description
          SKU_CHILLY_HELMET_PROD_ID                                               // Item ID
  );
    public static VirtualGood DOG_SLED = new VirtualGood(
          "dog sled bundle",                                    // Name
          "dog sled",                                              // Description
          SKU_DOG_SLED_PROD_ID                                               // Item ID
  );
    public static VirtualGood ROCKETSLED = new VirtualGood(
          "rocketsled bundle",                                    // Name
          "rocket sled",                                              // Description
          SKU_ROCKETSLED_PROD_ID                                               // Item ID
  );
    /// <summary>
    /// This good and the five themed bundles after it each have a matching OwnsAll/OwnsSome pair
    /// further down that tests their car, helmet and level ids.
    /// </summary>
    public static VirtualGood DINO_PACK = new VirtualGood(
              "The dino pack bundle",                                    // Name
              "Dino helmets, cars and arena",                                              // Description
              SKU_DINO_PACK_ID                                               // Item ID
    );
    public static VirtualGood ROBOTS_PACK = new VirtualGood(
              "The robots pack bundle",                                    // Name
              "Robot helmets, cars and arena",                                              // Description
              SKU_ROBOTS_PACK_ID                                               // Item ID
        );
    public static VirtualGood WARFARE_PACK = new VirtualGood(
              "The warfare pack bundle",                                    // Name
              "Warfare helmets, cars and arena",                                              // Description
              SKU_WARFARE_PACK_ID                                               // Item ID
        );
    public static VirtualGood GUARDIANS_PACK = new VirtualGood(
              "The guardians pack bundle",                                    // Name
              "Guardian helmets, cars and arena",                                              // Description
              SKU_GUARDIANS_PACK_ID                                               // Item ID
        );
    public static VirtualGood DRAGONS_PACK = new VirtualGood(
              "The dragons pack bundle",                                    // Name
              "Dragon helmets, cars and arena",                                              // Description
              SKU_DRAGONS_PACK_ID                                               // Item ID
        );
    public static VirtualGood FIREWORKS_PACK = new VirtualGood(
              "The fireworks pack bundle",                                    // Name
              "Firework helmets, cars and arena",                                              // Description
              SKU_FIREWORKS_PACK_ID                                               // Item ID
        );

    /// <summary>
    /// Checked by OwnsSome/OwnsAllSummerSoccer2018PackContent over 13 ids: 2 cars, 6 helmets and 5
    /// levels.
    /// </summary>
    public static VirtualGood SUMMER_SOCCER_2018_PACK = new VirtualGood(
              "The Summer soccer 2018 bundle",                                    // Name
              "Soccer vehicles, helmets and arenas",                                              // Description
              SKU_SUMMER_SOCCER_2018_PACK_ID                                               // Item ID
        );

    /// <summary>
    /// Returns the literal 19. Nothing in the class derives it from the catalogue, so it changes
    /// only when this line is edited.
    /// </summary>
    public int GetVersion()
    {
        return 19;
    }

    /// <summary>
    /// Builds a new one-element array on every call. EVENT_CURRENCY is not in it.
    /// </summary>
    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { COIN_CURRENCY };
    }

    /// <summary>
    /// Builds a new array on every call that holds all 49 VirtualGood fields of the class. A good
    /// added as a field must also be added here to appear in the result. The array is new each
    /// time, but its elements are the shared static instances, so changing one changes it for every
    /// caller.
    /// </summary>
    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[]
        {
            GOLDEN_HELMET,              
            STARTER_PACK,
            HOTWHEELS_MEGA_PACK,
            HOTWHEELS_BONE_SPEEDER_PACK,
            HOTWHEELS_CRISS_CROSS_CRASH_PACK,
            HOTWHEELS_DAREDEVIL_JUMP_PACK,
            HOTWHEELS_DOUBLE_DEMON_PACK,
            HOTWHEELS_HEAD_STARTER_PACK,
            HOTWHEELS_VERSUS_PACK,
            HOTWHEELS_KNIGHT_DRAGGIN_PACK,
            HOTWHEELS_SHARKPORT_SHOWDOWN_PACK,
            HOTWHEELS_TANKNATOR_PACK,
            HOTWHEELS_VOLCANO_BLAST_PACK,
            HOTWHEELS_HOT_WEILER_PACK,
            HOTWHEELS_MOUNTAIN_MAULER_PACK,
            HOTWHEELS_VOLTAGE_SPIKE_PACK,
            HOTWHEELS_ROLLER_TOASTER_PACK,
            HOTWHEELS_GOLDEN_PACK,
            HOTWHEELS_MEGA_PACK_2, 
            HOTWHEELS_EXTRA_PACK,
            SPECTACLE_ARENA_PACK,
            SNOWBALL_FIGHT,
            STAY_FROSTY,
            THE_REVOLUTION,
            SNOWMAN_CAR,
            SNOWMAN_DISGUISE,
            COLD_COGS,
            SNOWCYCLE,
            SANTA_CLAUS,
            KRAMPUS_HELMET,
            CHRISTMAS_TREE,
            FIREWORK_CAR,
            FIREWORK_TRUCK,
            SNOWY_CAR,
            SNOW_HELMET,
            ROBO_ELF,
            CATERDOG_SLED,
            SHIFTING_ICEBERG,
            ICE_SWIMMING,
            CHILLY_HELMET,
            DOG_SLED,
            ROCKETSLED,
            DINO_PACK,
            ROBOTS_PACK,
            WARFARE_PACK,
            GUARDIANS_PACK,
            DRAGONS_PACK,
            FIREWORKS_PACK,
            SUMMER_SOCCER_2018_PACK
        };
    }

    /// <summary>
    /// Static, unlike GetGoods. Returns all nine packs, including EVENT_CURRENCY_PACK, so the array
    /// mixes coin packs and event currency packs.
    /// </summary>
    public static VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[]
        {
            WARM_UP_PACK,
            JUMP_START_PACK,
            FLYING_START_PACK,
            SUPER_SPECIAL_PACK,
            SUPER_SPECIAL_SALE_PACK,
            NITROUS_PACK,
            TURBOCHARGER_PACK,
            GRAND_COLLECTOR_PACK,
            EVENT_CURRENCY_PACK
        };
    }

    /// <summary>
    /// Passes the id straight to the IAP manager on GameManager.Instance and returns its string
    /// unchanged. Nothing checks that the id is one of the constants above.
    /// </summary>
    public static string GetMarketPriceAndCurrencyForItem(string itemID)
    {
        return GameManager.Instance.IAPManager.GetPriceAndCurrency(itemID);
    }

    /// <summary>
    /// Returns the base reward with no sale multiplier, whatever the current time.
    /// </summary>
    public static int GetDefaultCoinAmoutForPack(VirtualCurrencyPack pack)
    {
        return pack.CurrencyAmount;
    }

    /// <summary>
    /// Gets the amount of coin currency for IAP pack. This function does not take into account the bonus amount caused by R and D effects! 
    /// </summary>
    /// <returns>The amount of coin currency for IAP pack at point in time.</returns>
    /// <param name="pack">Pack.</param>
    public static int GetCurrentCoinAmoutForPack(VirtualCurrencyPack pack){
        // Calls both sale checks with no argument, so each one falls back to the server time from
        // GameManager. Christmas is tested first: if both windows were open, the 1.5 multiplier
        // would apply and the two would never stack.
        if (DriveAheadStoreAssets.IsChristmasHolidaySaleActive())
        {
            // The amount is widened to float, scaled and cast back to int, which truncates toward
            // zero. 4000 gives 6000, and an odd amount such as 37 gives 55 instead of 55.5.
            return (int)((float)pack.CurrencyAmount * 1.5f);
        }
        else if (IsGrandPrixSaleActive()) {
            // Integer doubling, so 11000 becomes 22000. Any amount above int.MaxValue / 2 would
            // overflow; the listed packs stay far below that.
            return pack.CurrencyAmount * 2;
        }
        // Outside both windows the base reward is returned unchanged.
        return pack.CurrencyAmount;
    }

    /// <summary>
    /// Gets the amount of coin currency for IAP pack at point in time! This function does not take into account the bonus amount caused by R and D effects! 
    /// </summary>
    /// <returns>The amount of coin currency for IAP pack at point in time.</returns>
    /// <param name="pack">Pack.</param>
    public static int GetCoinAmoutForPackAtPointInTime(VirtualCurrencyPack pack, DateTime time)
    {
        // Follows the same rules as GetCurrentCoinAmoutForPack but checks the given time. Passing
        // default(DateTime) still ends up at the server-time fallback, because the sale checks
        // treat that value as "no time given".
        if (DriveAheadStoreAssets.IsChristmasHolidaySaleActive(time))
        {
            return (int)((float)pack.CurrencyAmount * 1.5f);
        }
        else if (IsGrandPrixSaleActive(time))
        {
            return pack.CurrencyAmount * 2;
        }
        return pack.CurrencyAmount;
    }

    /// <summary>
    /// Returns the base reward for any time. Neither sale window scales event currency, unlike the
    /// coin helpers above.
    /// </summary>
    public static int GetEventCurrencyAmountForPackAtPointInTime(VirtualCurrencyPack pack, DateTime time)
    {
        return pack.CurrencyAmount;
    }

    /// <summary>
    /// The optional parameter defaults to new DateTime(), and that same value is the signal to use
    /// server time. A caller therefore cannot test the window at that exact instant; any other
    /// value is used as given.
    /// </summary>
    public static bool IsChristmasHolidaySaleActive(DateTime time = new DateTime())
    {

        // Both bounds are inclusive in the comparison below, and they are compared with the time
        // after the networkTimeToPst conversion.
        DateTime frameOneCertainStart = new DateTime(2016, 11, 29, 12, 0, 0); //29/11/2016 12:00:00
        DateTime frameTwoCertainEnd   = new DateTime(2017, 1, 2, 15, 0, 0); //2/1/2017 15:00:00
        DateTime currentTime;

        // DateTime.Equals compares ticks only, so a default value matches here whatever its Kind.
        if (time.Equals(new DateTime()))
        {
            currentTime = GameManager.Instance.GetRawServerTime();
        }
        else
        {
            currentTime = time;
        }

        // A time passed in goes through the same conversion as server time. Callers of
        // GetCoinAmoutForPackAtPointInTime should therefore pass the same kind of raw network time
        // that GetRawServerTime returns, not a time that has already been converted.
        DateTime currentTimePST = TimeManager.networkTimeToPst(currentTime);

        // Inclusive on both ends, so a time exactly equal to either bound counts as inside.
        if (frameOneCertainStart <= currentTimePST && currentTimePST <= frameTwoCertainEnd)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Handles the default DateTime the same way as IsChristmasHolidaySaleActive: it means "ask
    /// GameManager for server time", and any other value is used as given.
    /// </summary>
    public static bool IsGrandPrixSaleActive(DateTime time = new DateTime())
    {
        // Fixed window bounds; the check below includes both of them.
        DateTime grandPrixSaleStart = new DateTime(2017, 4, 4, 0, 0, 0); //4/4/2017 00:00:00
        DateTime grandPrixSaleEnd = new DateTime(2017, 4, 23, 23, 59, 0); //23/4/2017 23:59:00
        DateTime currentTime;

        if (time.Equals(new DateTime()))
        {
            currentTime = GameManager.Instance.GetRawServerTime();
        }
        else
        {
            currentTime = time;
        }

        DateTime currentTimePST = TimeManager.networkTimeToPst(currentTime);

        if (grandPrixSaleStart <= currentTime && currentTime <= grandPrixSaleEnd)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides whether the starter pack offer is shown, in a fixed order: already bought, then
    /// content already owned, then the timed window. The first call that reaches the timing step
    /// with no stored start time begins the window and returns true.
    /// </summary>
    public static bool IsStarterPackActive()
    {
        // Read before any check. An unset start time is the default DateTime, which the check
        // further down treats as "never started".
        DateTime starterStart = PlayerDataManager.Instance.PlayerData.StarterPackStartTime;

        // A purchase flag ends the offer for good before any time lookup. A buyer therefore never
        // triggers the server time call or the start-time write below.
        if (PlayerDataManager.Instance.PlayerData.StarterPackPurchased)
        {
            Debug.Log("Already Purchased");
            return false;
        }
        //check if already owns the content in kit
        if (OwnsAllStarterPackContent())
        {
            Debug.Log("Owns already all starter pack content");
            return false;
        }

        // For players outside CN this repeats the ids OwnsAllStarterPackContent just tested. For
        // CN players it also hides the offer when they own car 1 instead of car 151, together with
        // helmet 105 and level 116.
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(1) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(105) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(116))
        {

            Debug.Log("Already owns all the content! Offer not shown");
            return false;
        }
        // Fetched only after the ownership checks have passed. It is converted the same way the
        // stored start time is written below, so the subtraction compares two times on the same
        // base.
        DateTime rawCurrentNetworkTime = GameManager.Instance.GetRawServerTime();

        DateTime currentTime = TimeManager.networkTimeToPst(rawCurrentNetworkTime);

        // Computed even when no start time is stored. In that case the difference is very large,
        // but the branch below returns before it is used.
        TimeSpan diff = currentTime.Subtract(starterStart);


        if (!PlayerDataManager.Instance.PlayerData.StarterPackPurchased)
        {
            // On the first call with no stored start, the current converted time is written into
            // the player data and the offer counts as active. Whether that change is saved is up
            // to the player data manager, not this method.
            if (starterStart == new DateTime())
            {
                PlayerDataManager.Instance.PlayerData.StarterPackStartTime = currentTime;
                Debug.Log("No StarterPack StartTime Set.");
                return true;
            }
            
        }
        // Strictly less than, so at exactly STARTER_PACK_DURATION after the start the offer has
        // ended. If the stored start lies in the future, diff is negative and the offer stays
        // active. For example, with a 48-hour duration and a start 10 hours ago, diff is 10 hours
        // and 38 hours are logged as left.
        if (diff < GlobalConstants.STARTER_PACK_DURATION)
        {
            TimeSpan timeLeft = GlobalConstants.STARTER_PACK_DURATION - diff;
            Debug.Log("The time the offer is valid has not yet ended. Time left " + timeLeft.ToString());
            return true;
        }
        Debug.Log("Starter pack no longer active");
        return false;

    }

    /// <summary>
    /// Returns false whatever time is passed.
    /// </summary>
    public static bool IsHotwheelsEventActive(DateTime time = new DateTime())
    {
        return false;
    }

    /// <summary>
    /// True only when the player owns all three items: the car chosen by country code, helmet 105
    /// and level 116. The code must equal "CN" exactly, including case, for car 151 to be checked.
    /// Any other code, null included, checks car 1.
    /// </summary>
    public static bool OwnsAllStarterPackContent(){
        bool owns_chinese_car = false;
        if (PlayerDataManager.Instance.PlayerData.countryCode == "CN")
        {
            if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(151))
            {
                owns_chinese_car = true;
            }
        }
        else
        {
            if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(1))
            {
                owns_chinese_car = true;
            }
        }

        // owns_chinese_car is set by either branch above, so here it only means the country's car
        // was found.
        if (owns_chinese_car &&
                PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(105) &&
                PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(116))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requires all nine cars and all five levels. This is the same id set as
    /// OwnsAllHotwheelsMegaPack2Content, so editing one list does not change the other.
    /// </summary>
    public static bool OwnAllHotwheelsContent()
    {
        // The && chain stops at the first missing id. The order of the checks only changes how
        // many lookups run, not the result, and empty lists give false.
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(163) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(165) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(162) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(164) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(166) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(173) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(174) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(175) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(176) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(144) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(143) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(141) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(145) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(142)
           )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True as soon as any of the 14 ids is owned, since || stops at the first hit. Uses the same
    /// set as OwnsSomeHotwheelsMegaPack2Content.
    /// </summary>
    public static bool OwnSomeHotwheelsContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(163) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(166) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(162) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(165) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(164) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(173) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(174) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(175) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(176) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(141) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(145) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(143) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(144) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(142)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The mega pack 2 ids plus helmet 999, so owning only that helmet is enough to return true.
    /// </summary>
    public static bool OwnsSomeGoldenPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(163) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(166) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(162) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(165) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(164) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(173) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(174) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(175) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(176) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(999) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(141) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(145) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(143) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(144) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(142)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Needs all 15 ids: everything OwnsAllHotwheelsMegaPack2Content needs, plus helmet 999. A
    /// player can own all of mega pack 2 and still get false here.
    /// </summary>
    public static bool OwnsAllGoldenPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(163) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(166) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(162) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(165) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(164) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(173) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(174) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(175) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(176) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(999) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(141) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(145) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(143) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(144) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(142)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Covers cars 162 to 166 and levels 141 to 145 only. A player who owns only cars 173 to 176
    /// gets false here but true from the extra pack and mega pack 2 checks.
    /// </summary>
    public static bool OwnsSomeHotwheelsMegaPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(163) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(166) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(162) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(165) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(164) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(141) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(145) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(143) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(144) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(142)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Needs all ten mega pack ids. A true result here means OwnsSomeHotwheelsMegaPack2Content is
    /// also true, but not that OwnsAllHotwheelsMegaPack2Content is.
    /// </summary>
    public static bool OwnsAllHotwheelsMegaPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(163) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(166) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(162) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(165) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(164) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(141) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(145) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(143) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(144) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(142)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Union of the mega pack and extra pack sets, 14 ids in all. Any single one of them makes the
    /// result true.
    /// </summary>
    public static bool OwnsSomeHotwheelsMegaPack2Content()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(163) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(166) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(162) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(165) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(164) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(173) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(174) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(175) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(176) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(141) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(145) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(143) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(144) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(142)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True exactly when OwnsAllHotwheelsMegaPackContent and OwnsAllHotwheelsExtraPackContent are
    /// both true, because its set is the union of theirs.
    /// </summary>
    public static bool OwnsAllHotwheelsMegaPack2Content()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(163) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(166) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(162) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(165) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(164) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(173) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(174) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(175) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(176) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(141) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(145) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(143) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(144) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(142)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any one of cars 173 to 176.
    /// </summary>
    public static bool OwnsSomeHotwheelsExtraPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(173) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(174) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(175) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(176))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// All four of cars 173 to 176. No levels or helmets are involved.
    /// </summary>
    public static bool OwnsAllHotwheelsExtraPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(173) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(174) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(175) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(176))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Seven ids across all three lists: helmets 61, 155 and 157, level 154, and cars 177, 178 and
    /// 188.
    /// </summary>
    public static bool OwnsAllRevolutionContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(61) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(155) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(157) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(154) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(178) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(177) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(188)
           )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Any one of the seven revolution ids, using the same lists and ids as the method above.
    /// </summary>
    public static bool OwnsSomeRevolutionContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(61) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(155) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(157) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(154) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(178) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(177) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(188)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// All six dino ids: helmets 85 and 83, level 84, and cars 110, 108 and 113.
    /// </summary>
    public static bool OwnsAllDinoPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(85) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(83) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(84) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(110) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(108) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(113)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any one of the six dino ids.
    /// </summary>
    public static bool OwnsSomeDinoPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(85) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(83) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(84) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(110) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(108) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(113)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ids are looked up in separate car, helmet and level lists, so the same number in two lists
    /// names two unrelated items. Here 104 is tested both as a helmet and as a level. The set is
    /// helmets 19, 104 and 112, level 104, and cars 125, 124 and 116.
    /// </summary>
    public static bool OwnsAllRobotsPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(19) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(104) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(112) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(104) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(125) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(124) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(116)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any one of the seven robots ids, including either use of 104.
    /// </summary>
    public static bool OwnsSomeRobotsPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(19) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(104) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(112) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(104) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(125) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(124) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(116)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Eight ids, with the most cars of the themed packs: helmets 42 and 10, level 45, and cars 4,
    /// 53, 54, 57 and 60.
    /// </summary>
    public static bool OwnsAllWarfarePackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(42) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(10) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(45) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(4) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(54) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(57) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(53) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(60)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any one of the eight warfare ids.
    /// </summary>
    public static bool OwnsSomeWarfarePackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(42) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(10) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(45) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(4) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(54) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(57) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(53) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(60)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Helmets 126, 127 and 129, level 117, and cars 195, 144 and 145. Level 117 is unrelated to
    /// helmet 117 in the stay frosty checks because the lists are separate.
    /// </summary>
    public static bool OwnsAllGuardiansPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(126) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(127) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(129) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(117) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(195) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(144) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(145)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any one of the seven guardians ids.
    /// </summary>
    public static bool OwnsSomeGuardiansPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(126) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(127) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(129) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(117) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(195) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(144) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(145)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Five ids: helmet 123, level 122, and cars 143, 196 and 197.
    /// </summary>
    public static bool OwnsAllDragonsPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(123) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(122) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(143) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(196) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(197)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any one of the five dragons ids.
    /// </summary>
    public static bool OwnsSomeDragonsPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(123) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(122) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(143) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(196) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(197)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Helmet 125, levels 121, 120 and 116, and cars 198 and 146.
    /// </summary>
    public static bool OwnsAllFireworksPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(125) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(121) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(120) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(116) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(198) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(146)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Level 116 is also part of the starter pack checks. A player who owns that level gets true
    /// here without any other fireworks item.
    /// </summary>
    public static bool OwnsSomeFireworksPackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(125) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(121) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(120) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(116) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(198) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(146)
           )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Three ids, one in each list: helmet 117, car 180 and level 160.
    /// </summary>
    public static bool OwnAllStayFrostyContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(117) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(180) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(160)
           )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Any one of the three stay frosty ids.
    /// </summary>
    public static bool OwnSomeStayFrostyContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(117) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(180) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(160)
           )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Has no level: helmet 160 and cars 86, 185 and 179. Helmet 160 is unrelated to the stay
    /// frosty level 160.
    /// </summary>
    public static bool OwnAllSnowballFightContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(160) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(86) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(185) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(179)
           )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Any one of the four snowball fight ids.
    /// </summary>
    public static bool OwnSomeSnowballFightContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(160) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(86) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(185) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(179)
           )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cars 213 and 212, helmets 941, 948, 949, 953, 958 and 960, and levels 86 to 90. All 13 must
    /// be owned.
    /// </summary>
    public static bool OwnsAllSummerSoccer2018PackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(213) &&
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(212) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(941) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(948) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(949) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(953) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(958) &&
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(960) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(86) &&
             PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(87) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(88) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(89) &&
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(90)
        )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any one of the 13 ids. Each Some/All pair in this class repeats the same ids in two methods,
    /// so an edit to a bundle's content must be made in both.
    /// </summary>
    public static bool OwnsSomeSummerSoccer2018PackContent()
    {
        if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(213) ||
            PlayerDataManager.Instance.PlayerData.openCarIds.Contains(212) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(941) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(948) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(949) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(953) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(958) ||
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(960) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(86) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(87) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(88) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(89) ||
            PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(90)
        )
        {
            return true;
        }
        return false;
    }
}
