/*
 * Sells and delivers in-app products through Unity Purchasing, and uses PlayFab to validate
 * receipts. Initialize registers every product with its Apple and Google store ids and starts the
 * store. OnInitialized then caches prices and replays receipts for owned non-consumables; if
 * PlayFab is not ready yet, it holds them in _ownedReceipts. A purchase goes from BuyItem to the
 * store and back into ProcessPurchase, which takes the Google Play receipt and signature out of
 * the Unity receipt JSON and sends them to PlayFab. A successful or already-used validation passes
 * through ReceiptValidated, which skips content the player already owns, and then ProvideContent,
 * which grants the rewards from the matching IAPContentInfo assets, reports analytics and saves.
 * The static PurchaseEventActive flag and the _processingPayment flag are shared by all these
 * steps; they decide whether coins, duplicates and analytics are given and whether a new purchase
 * may start.
 */
using System;
using System.Collections.Generic;
using IapControllers;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using PlayFab;

/// <summary>
/// Implements IStoreListener, so after Initialize passes this instance to
/// UnityPurchasing.Initialize, the store calls back into OnInitialized, OnInitializeFailed,
/// ProcessPurchase and OnPurchaseFailed here; those callbacks drive the rest of the purchase flow.
/// </summary>
public class IAPManager : IStoreListener
{
    private IStoreController _StoreController;          // The Unity Purchasing system.
    private IExtensionProvider _StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // Internal list of R.I.D. product ids for the various pack types
    public const string SKU_GOLDEN_HELMET                               = "sku_golden_helmet";
    /// <summary>
    /// These internal ids are the keys used throughout this class: AddProduct registers each one,
    /// the store reports purchases back under it as definition.id, _priceDictionary is keyed by it,
    /// and ProvideContent compares it with IAPContentInfo.IAPSKUString. The string value has to
    /// match, not the constant's name.
    /// </summary>
    public const string SKU_SUPER_SPECIAL_SALE_PACK                     = "sku_super_special_sale_pack";
    public const string SKU_FLYING_START_PACK                           = "sku_flying_start_pack";
    public const string SKU_JUMP_START_PACK                             = "sku_jump_start_pack";
    public const string SKU_NITROUS_PACK                                = "sku_nitrous_pack";
    public const string SKU_SUPER_SPECIAL_PACK                          = "sku_super_special_pack";
    public const string SKU_TURBOCHARGER_PACK                           = "sku_turbocharger_pack";
    public const string SKU_WARM_UP_PACK                                = "sku_warm_up_pack";
    public const string SKU_STARTER_PACK                                = "sku_starter_pack";
    public const string SKU_GRAND_COLLECTOR_PACK                        = "sku_grand_collector_pack";
    public const string SKU_HOTWHEELS_MEGA_PACK                         = "sku_hotwheels_mega_pack";
    public const string SKU_HOTWHEELS_GOLDEN_PACK                       = "sku_hotwheels_golden_pack";
    public const string SKU_HOTWHEELS_MEGA_PACK_2                       = "sku_hotwheels_mega_pack_2";
    public const string SKU_HOTWHEELS_EXTRA_PACK                        = "sku_hotwheels_extra_pack";
    public const string SKU_HOTWHEELS_SHARKPORT_SHOWDOWN_PACK           = "sku_hotwheels_sharkport_showdown_pack";
    public const string SKU_HOTWHEELS_CRISS_CROSS_CRASH_PACK            = "sku_hotwheels_criss_cross_crash_pack";
    public const string SKU_HOTWHEELS_VOLCANO_BLAST_PACK                = "sku_hotwheels_volcano_blast_pack";
    /// <summary>
    /// This value is not spelled exactly like its constant name (the same holds for the roller
    /// toaster constant further down), so content assets and lookups must use the value as written
    /// here.
    /// </summary>
    public const string SKU_HOTWHEELS_VERSUS_PACK                       = "sku_hotwheel_versus_pack";
    public const string SKU_HOTWHEELS_DAREDEVIL_JUMP_PACK               = "sku_hotwheels_daredevil_jump_pack";
    public const string SKU_HOTWHEELS_KNIGHT_DRAGGIN_PACK               = "sku_hotwheels_knight_draggin_pack";
    public const string SKU_HOTWHEELS_HEAD_STARTER_PACK                 = "sku_hotwheels_head_starter_pack";
    public const string SKU_HOTWHEELS_TANKNATOR_PACK                    = "sku_hotwheels_tanknator_pack";
    public const string SKU_HOTWHEELS_DOUBLE_DEMON_PACK                 = "sku_hotwheels_double_demon_pack";
    public const string SKU_HOTWHEELS_BONE_SPEEDER_PACK                 = "sku_hotwheels_bone_speeder_pack";
    public const string SKU_HOTWHEELS_HOT_WEILER_PACK                   = "sku_hotwheels_hot_weiler_pack";
    public const string SKU_HOTWHEELS_MOUNTAIN_MAULER_PACK              = "sku_hotwheels_mountain_mauler_pack";
    public const string SKU_HOTWHEELS_VOLTAGE_SPIKE_PACK                = "sku_hotwheels_voltage_spike_pack";
    public const string SKU_HOTWHEELS_ROLLER_TOASTER_PACK               = "sku_hotwheel_roller_toaster_pack";
    public const string SKU_SPECTACLE_ARENA_PACK                        = "sku_spectacle_arena_pack";
    public const string SKU_SNOWBALL_FIGHT                              = "sku_snowball_fight";
    public const string SKU_STAY_FROSTY                                 = "sku_stay_frosty";
    public const string SKU_THE_REVOLUTION                              = "sku_the_revolution";
    public const string SKU_SNOWMAN_CAR                                 = "sku_snowman_car";
    public const string SKU_SNOWMAN_DISGUISE                            = "sku_snowman_disguise";
    public const string SKU_COLD_COGS                                   = "sku_cold_cogs";
    public const string SKU_SNOWCYCLE                                   = "sku_snowcycle";
    public const string SKU_SANTA_CLAUS                                 = "sku_santa_claus";
    public const string SKU_KRAMPUS_HELMET                              = "sku_krampus_helmet";
    public const string SKU_CHRISTMAS_TREE                              = "sku_christmas_tree";
    public const string SKU_FIREWORK_CAR                                = "sku_firework_car";
    public const string SKU_FIREWORK_TRUCK                              = "sku_firework_truck";
    public const string SKU_SNOWY_CAR                                   = "sku_snowy_car";
    public const string SKU_SNOW_HELMET                                 = "sku_snow_helmet";
    public const string SKU_ROBO_ELF                                    = "sku_robo_elf";
    public const string SKU_CATERDOG_SLED                               = "sku_caterdog_sled";
    public const string SKU_SHIFTING_ICEBERGS                           = "sku_shifting_icebergs";
    public const string SKU_ICE_SWIMMING                                = "sku_ice_swimming";
    public const string SKU_CHILLY_HELMET                               = "sku_chilly_helmet";
    public const string SKU_DOG_SLED                                    = "sku_dog_sled";
    public const string SKU_ROCKETSLED                                  = "sku_rocketsled";
    public const string SKU_DINO_PACK                                   = "sku_dino_pack";
    public const string SKU_ROBOTS_PACK                                 = "sku_robots_pack";
    public const string SKU_WARFARE_PACK                                = "sku_warfare_pack";
    public const string SKU_GUARDIANS_PACK                              = "sku_guardians_pack";
    public const string SKU_DRAGONS_PACK                                = "sku_dragons_pack";
    public const string SKU_FIREWORKS_PACK                              = "sku_fireworks_pack";
    /// <summary>
    /// The only consumable among the constants from here on; like the other consumables it is
    /// skipped during receipt replay in OnInitialized and falls through to unconditional delivery
    /// in ReceiptValidated.
    /// </summary>
    public const string SKU_EVENT_CURRENCY_PACK                         = "sku_event_currency_pack";
    public const string SKU_SUMMER_SOCCER_2018_PACK                     = "sku_summer_soccer_2018_pack";

    /// <summary>
    /// Filled in OnInitialized with one entry per store product, keyed by internal sku, holding the
    /// store's localized price string; GetPriceAndCurrency only reads it, so it stays empty until
    /// the store has initialized.
    /// </summary>
    private Dictionary<string, string> _priceDictionary = new Dictionary<string, string>();        // Cached product price strings

    /// <summary>
    /// List of things to give for each iap sku
    /// </summary>
    private List<IAPContentInfo> iapContentInfos;

    /// <summary>
    /// Receives only products that have a receipt, are not in the consumable skip list, and were
    /// found while PlayFab was not initialized; CheckReceipts later sends each one through
    /// ProcessPurchase.
    /// </summary>
    private List<Product> _ownedReceipts = new List<Product>();        // Cached list of owned non consumable receipts

    private bool _delegatesActive;                                  // Flag to mark active store delegates
    /// <summary>
    /// Set by BuyItem right after InitiatePurchase, and cleared by ReceiptValidated,
    /// ValidationFailed and OnPurchaseFailed; while it is true, BuyItem refuses to start another
    /// purchase.
    /// </summary>
    private bool _processingPayment;                                // Flag to mark processing on going
    /// <summary>
    /// The default DateTime means no purchase is pending. BuyItem stamps it with the raw server
    /// time, and ProvideContent, ValidationFailed and OnPurchaseFailed each reset it to the
    /// default.
    /// </summary>
    private DateTime _pendingPurchaseInitTime = new DateTime();     // Init time of current payment

    /// <summary>
    /// Static gate read by ProvideContent and the Give helpers. When it is false, coins, event
    /// currency, duplicate rewards, the bought-iap record and all purchase analytics are skipped,
    /// and only items the player lacks are granted. This class only ever sets it to false, in
    /// RestoreTransactions and for already-used receipts.
    /// </summary>
    public static bool PurchaseEventActive;

    /// <summary>
    /// Sets up the IAP system to be ready
    /// </summary>
    public void Initialize()
    {
        // Subscribed before the store starts, so receipts queued in OnInitialized while PlayFab is
        // still starting get replayed by CheckReceipts once PlayFab reports ready.
        PlayfabManager.PlayfabInitialized += CheckReceipts;

        // The builder collects every product definition; all AddProduct calls must come before
        // UnityPurchasing.Initialize at the end of this method, because the store only knows the
        // products it was given at that point.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each AddProduct maps one internal sku to one store-specific id for the Apple App Store
        // and one for Google Play, and the store reports purchases under the internal sku. A
        // NonConsumable keeps a receipt that the store reports again on later starts, and
        // OnInitialized uses it to restore the item.
        builder.AddProduct(SKU_GOLDEN_HELMET, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.goldenhelmet", AppleAppStore.Name},
            {"com.pribevik.driveahead.goldenhelmet", GooglePlay.Name}
        });

        // Consumable products are delivered in full on every purchase. OnInitialized skips their
        // old receipts, so only a live purchase grants them.
        builder.AddProduct(SKU_SUPER_SPECIAL_SALE_PACK, ProductType.Consumable, new IDs
        {
            {"com.pribevik.crashonwheels.superspecialsalepack", AppleAppStore.Name},
            {"com.pribevik.driveahead.superspecialsalepack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_FLYING_START_PACK, ProductType.Consumable, new IDs
        {
            {"com.pribevik.crashonwheels.flyingstartpack", AppleAppStore.Name},
            {"com.pribevik.driveahead.flyingstartpack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_JUMP_START_PACK, ProductType.Consumable, new IDs
        {
            {"com.pribevik.crashonwheels.jumpstartpack", AppleAppStore.Name},
            {"com.pribevik.driveahead.jumpstartpack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_NITROUS_PACK, ProductType.Consumable, new IDs
        {
            {"com.pribevik.crashonwheels.nitrouspack", AppleAppStore.Name},
            {"com.pribevik.driveahead.nitrouspack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SUPER_SPECIAL_PACK, ProductType.Consumable, new IDs
        {
            {"com.pribevik.crashonwheels.superspecialpack", AppleAppStore.Name},
            {"com.pribevik.driveahead.superspecialpack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_TURBOCHARGER_PACK, ProductType.Consumable, new IDs
        {
            {"com.pribevik.crashonwheels.turbochargerpack", AppleAppStore.Name},
            {"com.pribevik.driveahead.turbochargerpack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_WARM_UP_PACK, ProductType.Consumable, new IDs
        {
            {"com.pribevik.crashonwheels.warmuppack", AppleAppStore.Name},
            {"com.pribevik.driveahead.warmuppack", GooglePlay.Name}
        });

        // The Apple and Google ids for one product need not follow the same pattern; nothing
        // outside these IDs tables uses them, because the rest of the class works only with the
        // internal sku.
        builder.AddProduct(SKU_STARTER_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.starter_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.starterpack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_GRAND_COLLECTOR_PACK, ProductType.Consumable, new IDs
        {
            {"com.pribevik.crashonwheels.grandcollectorpack2", AppleAppStore.Name},
            {"com.pribevik.driveahead.grandcollectorpack", GooglePlay.Name}
        });
        
        // From here on, most entries are NonConsumable; each of these has its own ownership check
        // in ReceiptValidated, which keeps a receipt reported on every start from granting or
        // announcing the content twice.
        builder.AddProduct(SKU_HOTWHEELS_MEGA_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_mega_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_mega_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_GOLDEN_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_golden_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_golden_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_MEGA_PACK_2, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_mega_pack_2", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_mega_pack_2", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_EXTRA_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_extra_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_extra_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_SHARKPORT_SHOWDOWN_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_sharkport_showdown_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_sharkport_showdown_pack", GooglePlay.Name}
        });
        
        builder.AddProduct(SKU_HOTWHEELS_CRISS_CROSS_CRASH_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_criss_cross_crash_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_criss_cross_crash_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_VOLCANO_BLAST_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_volcano_blast_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_volcano_blast_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_VERSUS_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_versus_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_versus_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_DAREDEVIL_JUMP_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_daredevil_jump_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_daredevil_jump_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_KNIGHT_DRAGGIN_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_knight_draggin_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_knight_draggin_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_HEAD_STARTER_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_head_starter_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_head_starter_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_TANKNATOR_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_tanknator_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_tanknator_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_DOUBLE_DEMON_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_double_demon_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_double_demon_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_BONE_SPEEDER_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_bone_speeder_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_bone_speeder_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_HOT_WEILER_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_hot_weiler_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_hot_weiler_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_MOUNTAIN_MAULER_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_mountain_mauler_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_mountain_mauler_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_VOLTAGE_SPIKE_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_voltage_spike_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_voltage_spike_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_HOTWHEELS_ROLLER_TOASTER_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.hotwheels_roller_toaster_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.hotwheels_roller_toaster_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SPECTACLE_ARENA_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.spectacle_arena_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.spectacle_arena_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SNOWBALL_FIGHT, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.snowball_fight", AppleAppStore.Name},
            {"com.pribevik.driveahead.snowball_fight", GooglePlay.Name}
        });

        builder.AddProduct(SKU_STAY_FROSTY, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.stay_frosty", AppleAppStore.Name},
            {"com.pribevik.driveahead.stay_frosty", GooglePlay.Name}
        });

        builder.AddProduct(SKU_THE_REVOLUTION, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.the_revolution", AppleAppStore.Name},
            {"com.pribevik.driveahead.the_revolution", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SNOWMAN_CAR, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.snowman_car", AppleAppStore.Name},
            {"com.pribevik.driveahead.snowman_car", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SNOWMAN_DISGUISE, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.snowman_diguise", AppleAppStore.Name},
            {"com.pribevik.driveahead.snowman_disguise", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SNOWCYCLE, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.snowcycle", AppleAppStore.Name},
            {"com.pribevik.driveahead.snowcycle", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SANTA_CLAUS, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.santa", AppleAppStore.Name},
            {"com.pribevik.driveahead.santa", GooglePlay.Name}
        });

        builder.AddProduct(SKU_KRAMPUS_HELMET, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.krampushelmet", AppleAppStore.Name},
            {"com.pribevik.driveahead.krampushelmet", GooglePlay.Name}
        });

        builder.AddProduct(SKU_CHRISTMAS_TREE, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.christmastree", AppleAppStore.Name},
            {"com.pribevik.driveahead.christmastree", GooglePlay.Name}
        });

        builder.AddProduct(SKU_FIREWORK_CAR, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.fireworkcar", AppleAppStore.Name},
            {"com.pribevik.driveahead.fireworkcar", GooglePlay.Name}
        });

        builder.AddProduct(SKU_FIREWORK_TRUCK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.fireworktruck", AppleAppStore.Name},
            {"com.pribevik.driveahead.fireworktruck", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SNOWY_CAR, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.snowycar", AppleAppStore.Name},
            {"com.pribevik.driveahead.snowycar", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SNOW_HELMET, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.snow_helmet", AppleAppStore.Name},
            {"com.pribevik.driveahead.snow_helmet", GooglePlay.Name}
        });

        builder.AddProduct(SKU_ROBO_ELF, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.robo_elf", AppleAppStore.Name},
            {"com.pribevik.driveahead.robo_elf", GooglePlay.Name}
        });

        builder.AddProduct(SKU_CATERDOG_SLED, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.caterdog_sled", AppleAppStore.Name},
            {"com.pribevik.driveahead.caterdog_sled", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SHIFTING_ICEBERGS, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.shifting_icebergs", AppleAppStore.Name},
            {"com.pribevik.driveahead.shifting_icebergs", GooglePlay.Name}
        });

        builder.AddProduct(SKU_ICE_SWIMMING, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.ice_swimming", AppleAppStore.Name},
            {"com.pribevik.driveahead.ice_swimming", GooglePlay.Name}
        });

        builder.AddProduct(SKU_COLD_COGS, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.coldcogs", AppleAppStore.Name},
            {"com.pribevik.driveahead.coldcogs", GooglePlay.Name}
        });

        builder.AddProduct(SKU_CHILLY_HELMET, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.chilly_helmet", AppleAppStore.Name},
            {"com.pribevik.driveahead.chilly_helmet", GooglePlay.Name}
        });

        builder.AddProduct(SKU_ROCKETSLED, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.rocketsled", AppleAppStore.Name},
            {"com.pribevik.driveahead.rocketsled", GooglePlay.Name}
        });

        builder.AddProduct(SKU_DINO_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.dino_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.dino_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_ROBOTS_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.robots_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.robots_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_WARFARE_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.warfare_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.warfare_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_GUARDIANS_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.guardians_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.guardians_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_DRAGONS_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.dragons_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.dragons_pack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_FIREWORKS_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.fireworks_pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.fireworks_pack", GooglePlay.Name}
        });

        // Registered as Consumable, so it is in OnInitialized's skip list, and ReceiptValidated
        // delivers it every time with no ownership check.
        builder.AddProduct(SKU_EVENT_CURRENCY_PACK, ProductType.Consumable, new IDs
        {
            {"com.pribevik.crashonwheels.eventcurrencypack", AppleAppStore.Name},
            {"com.pribevik.driveahead.eventcurrencypack", GooglePlay.Name}
        });

        builder.AddProduct(SKU_SUMMER_SOCCER_2018_PACK, ProductType.NonConsumable, new IDs
        {
            {"com.pribevik.crashonwheels.summersoccer2018pack", AppleAppStore.Name},
            {"com.pribevik.driveahead.summersoccer2018pack", GooglePlay.Name}
        });

        // Starts initialization asynchronously. Until OnInitialized runs, _StoreController is null
        // and IsInitialized returns false, so BuyItem and RestoreTransactions only log;
        // GetMarketItemInfo and GetProductName must not be called before then.
        UnityPurchasing.Initialize(this, builder);

        // Loaded here, in the same call that starts the store, so that ProvideContent has its
        // reward table by the time any purchase callback arrives; those callbacks depend on the
        // asynchronous initialization above finishing.
        LoadContentInfos();
    }

    /// <summary>
    /// Load things to give for each iap
    /// </summary>
    private void LoadContentInfos()
    {
        // A fresh list is made on each call, so reloading replaces the table instead of adding
        // duplicate entries.
        iapContentInfos = new List<IAPContentInfo>();
        // Loads every asset under this Resources path. Each one is cast to IAPContentInfo below,
        // so any other kind of asset placed there throws InvalidCastException and stops Initialize
        // at this point.
        UnityEngine.Object[] loadedInfos = Resources.LoadAll("IAPContentInfos/ContentInfos");

        for (int index = 0; index < loadedInfos.Length; index++)
        {
            iapContentInfos.Add((IAPContentInfo)loadedInfos[index]);
        }
    }

    /// <summary>
    /// Start or stop watching store events
    /// </summary>
    private void SetupDelegates(bool activate)
    {
        if (activate == _delegatesActive)
        {
            return;
        }

        _delegatesActive = activate;

    }

    /// <returns> Successfully initialized ? </returns>
    public bool IsInitialized()
    {
        // Both fields are assigned together in OnInitialized, so either both are null (not
        // initialized yet, or initialization failed) or both are set.
        return _StoreController != null && _StoreExtensionProvider != null;
    }

    /// <summary>
    /// Returned by GetPriceAndCurrency when no price string is cached for a sku; for example, every
    /// sku gets it before OnInitialized has filled _priceDictionary.
    /// </summary>
    public static string priceError = "--";

    /// <summary>
    ///     Contains market item info
    /// </summary>
    public struct MarketItemInfo
    {
        /// <summary>
        ///     R.I.D. of the item
        /// </summary>
        public string itemID;
            
        /// <summary>
        ///     Localized price
        /// </summary>
        public double localizedPrice;
            
        /// <summary>
        ///     ISO code of the currency
        /// </summary>
        public string currencyCode;
    }

    /// <summary>
    /// Reads the product straight from the store controller, so OnInitialized must have run first.
    /// For a sku the store does not know, the struct keeps its defaults: a null itemID and
    /// currencyCode and a price of 0, which ProvideContent then reports as a gross amount of "0".
    /// </summary>
    public MarketItemInfo GetMarketItemInfo(string sku)
    {
        Debug.Log("GetMarketItemInfo with sku " + sku);
        //Get product info from store
        var prod = _StoreController.products.WithID(sku);
        Debug.Log("Found product " + sku + " from _StoreController.products: " + (prod != null));

        var info = new MarketItemInfo();
        if (prod != null)
        {
            info.itemID = sku;
            // The store metadata holds the price as a decimal, and it is converted to double here;
            // for example, 4.99m becomes 4.99, while the currency stays a separate ISO code such
            // as USD.
            info.localizedPrice = (double)prod.metadata.localizedPrice;
            info.currencyCode = prod.metadata.isoCurrencyCode;
        }

        return info;
    }

    /// <param name="itemId"> Product Id </param>
    /// <returns> Localized Market's price of the product ( + ISO 4217 currenccy code) </returns>
    public string GetPriceAndCurrency(string itemId)
    {
        // Reads only the cache filled in OnInitialized and never calls the store, so it is safe to
        // call at any time; for example, a sku missing from the cache logs "(null)" and returns
        // priceError.
        string pString = null;

        if (_priceDictionary.ContainsKey(itemId))
        {
            pString = _priceDictionary[itemId];
        }

        Debug.Log("#IAP get price for item " + itemId + ": " + (pString != null ? pString : "(null)"));

        if (pString == null)
        {
            return priceError;
        }
        else
        {
            return pString;
        }
    }

    /// <summary>
    /// Buy item by It's sku
    /// </summary>
    /// <param name="sku">Sku to buy</param>
    public bool BuyItem(string sku)
    {
        // Purchases are refused outright until PlayFab is ready, because ProcessPurchase validates
        // every receipt through PlayFab; the false result lets the caller tell this case apart.
        if (!GameManager.Instance.PlayfabManager.Initialized)
        {
            return false;
        }

        // Only one purchase may be in flight at a time. The flag is cleared only when validation
        // finishes or the store reports a failure, so a second tap during checkout returns false
        // here.
        if (_processingPayment)
        {
            Debug.Log("#IAP Processing payment. Allow only one at a time");
            return false;
        }

        // Any exception from the store calls is logged and swallowed here, and the method still
        // returns true at the end.
        try
        {
            if (IsInitialized())
            {
                var product = _StoreController.products.WithID(sku);

                // A purchase starts only when the store knows the sku and marks it purchasable;
                // otherwise nothing starts and _processingPayment stays false, so a later attempt
                // is not blocked.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("#IAP Purchasing product asychronously: '{0}'", product.definition.id));
                    _StoreController.InitiatePurchase(product);
                    // Set after InitiatePurchase, so if that call throws, the flag stays false and
                    // later purchases are not locked out.
                    _processingPayment = true;
                    // The start time is taken from the game's server time, not the device clock.
                    _pendingPurchaseInitTime = GameManager.Instance.GetRawServerTime();
                }
                else
                {
                    Debug.Log(
                        "#IAP BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("#IAP BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("#IAP BuyProductID: FAIL. Exception during purchase. " + e);
        }
        // A true result only means neither the PlayFab check nor the one-at-a-time check blocked
        // the call; it is also returned when the store was not initialized, the product was
        // unavailable or an exception was caught.
        return true;
    }

    /// <summary>
    /// Restore restoreable purchases thru Apple
    /// </summary>
    public void RestoreTransactions()
    {
        // Cleared first, so that transactions the restore replays into ProcessPurchase grant only
        // missing items, without coins, event currency, duplicate rewards or analytics.
        PurchaseEventActive = false;

        Debug.Log("#IAP Restore transaction method start");
        if (!IsInitialized())
        {
            Debug.Log("#IAP RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is only attempted on iOS and macOS players, where the Apple extension exists; on
        // any other platform the method only logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("#IAP RestorePurchases started ...");

            var apple = _StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback result only says whether the restore request itself went through; the
            // restored purchases arrive separately, one at a time, through ProcessPurchase.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("#IAP RestorePurchases continuing: " + result + ". " +
                          "If no further messages, no purchases available to restore.");
            });

        }
        else
        {
            Debug.Log("#IAP RestorePurchases FAIL. Not supported on this platform. Current = " +
                      Application.platform);
        }
    }

    /// <returns> Currently validating payment receipt ? </returns>
    public bool ProcessingPayment()
    {
        // True from the moment BuyItem starts a purchase until validation succeeds or fails, or
        // the store reports the purchase as failed.
        return _processingPayment;
    }

    private bool VerifyDeveloperPayload(string developerPayload)
    {
        return true;
    }

    /// <summary>
    /// Grants the rewards for sku by scanning every IAPContentInfo. Only during a live purchase
    /// (PurchaseEventActive true) does it also record the sku and send analytics; it always saves
    /// the game and refreshes the shop if one is open. ReceiptValidated calls it for both fresh and
    /// replayed receipts, and for already-used receipts purchaseReceipt and purchaseSignature
    /// arrive as null.
    /// </summary>
    public void ProvideContent(string sku, string purchaseReceipt, string purchaseSignature)
    {
        // Provide purchased contents here
        GameManager gm = GameManager.Instance;

        int howManyFlyingCoins = 0;
        int flyingAmount = 0;
        // Stays "CoinPack" when no content entry matches the sku; otherwise it becomes the sku
        // itself and is sent as the analytics category.
        string category = "CoinPack";
        bool playFlying = true;

        Debug.Log("PurchaseEventActiveProvideContent: " + PurchaseEventActive);
        Debug.Log("PurchaseSku: " + sku);
        // Every entry with a matching IAPSKUString is applied, not just the first; for example,
        // two entries for one sku that each give 500 coins add 1000 coins during a live purchase
        // and queue two dialogs.
        for(int i = 0; i < iapContentInfos.Count; i ++) 
        {
            if (sku.Equals(iapContentInfos[i].IAPSKUString))
            {
                for (int cix = 0; cix < iapContentInfos[i].CarContent.Length; cix++)
                {
                    // Each content element is cast to an int id; the Give helpers check that id
                    // against the player's open id list for its type before granting.
                    GiveCar((int)iapContentInfos[i].CarContent[cix], sku);
                }

                for (int cix = 0; cix < iapContentInfos[i].HelmetContent.Length; cix++)
                {
                    GiveHelmet((int)iapContentInfos[i].HelmetContent[cix], sku);
                }

                for(int cix = 0; cix < iapContentInfos[i].ArenaContent.Length; cix ++)                       
                {
                    GiveArena((int)iapContentInfos[i].ArenaContent[cix], sku);
                }

                // An amount of 0 or less means the entry grants no event currency;
                // GiveEventCurrency also grants nothing unless a live purchase is active.
                if(iapContentInfos[i].EventCurrencyAmount > 0)
                {
                    GiveEventCurrency(iapContentInfos[i].EventCurrencyAmount, sku, iapContentInfos[i].IAPProductNameLocalizationKey);
                }

                // An amount of 0 or less skips coins. IapPicture is passed as the main dialog
                // image, and CoinPicture is the fallback if it is null.
                if(iapContentInfos[i].CoinAmount > 0)
                {
                    GiveCoins(iapContentInfos[i].CoinAmount, sku, iapContentInfos[i].IapPicture, iapContentInfos[i].IAPProductNameLocalizationKey, iapContentInfos[i].CoinPicture);
                }
                category = iapContentInfos[i].IAPSKUString;
            }
        }
        
        if (playFlying)
        {
            gm.PlayFlyingCoins(howManyFlyingCoins, true);
        }
        else
        {
            gm.PlayFlyingCoins(howManyFlyingCoins, false);
        }
        
        // Only a live purchase records the bought sku, sends the item analytics and sends the
        // generic payment event; restores and already-used receipts skip all three.
        if (PurchaseEventActive)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.SaveBoughtIap(sku);
            SingletonBase<AnalyticsController>.Instance.IapItemBought(sku, category, howManyFlyingCoins, purchaseReceipt, purchaseSignature);
            
            var payment = new List<KeyValuePair<string, object>>();
            payment.Add(new KeyValuePair<string, object>("type", string.Empty));
            payment.Add(new KeyValuePair<string, object>("productId", sku));
            // type and value_in_usd are sent as empty strings. gross_amount and currency come from
            // store metadata; for a sku the store lacks, that gives "0" and a null currency.
            payment.Add(new KeyValuePair<string, object>("value_in_usd", string.Empty));
            payment.Add(new KeyValuePair<string, object>("gross_amount", GetMarketItemInfo(sku).localizedPrice.ToString()));
            payment.Add(new KeyValuePair<string, object>("currency", GetMarketItemInfo(sku).currencyCode));
            
            AnalyticsController.GenericAnalyticsEvent("payment", payment);
        }

        // Save inventory
        SingletonBase<PlayerDataManager>.Instance.SaveGame();

        // Refresh IAP window
        if (GameObject.Find("Canvas") != null)
        {
            // The Canvas is looked up by name, so the shop refreshes only when an object with that
            // name and a MenuHandler exists in the loaded scene; otherwise the refresh is skipped
            // without error.
            GameObject canvasGameObject = GameObject.Find("Canvas");

            if (canvasGameObject.GetComponent<MenuHandler>() != null)
            {
                MenuHandler menuHandler = canvasGameObject.GetComponent<MenuHandler>();
                menuHandler.iapShopMenuObj.GetComponent<IAPShopMenu>().Refresh();
            }
        }

        _pendingPurchaseInitTime = new DateTime();    // Must clear flag last
    }

    /// <summary>
    /// Grants one car. A car the player lacks is always added and shown as new, even during a
    /// restore. A car already owned is added again with the first flag false and shown as a
    /// duplicate worth DUPLICATE_LEGENDARY_RARITY_DUST, but only during a live purchase; during a
    /// restore nothing happens. Dialogs are queued only when both the dialog and localization
    /// managers exist.
    /// </summary>
    private void GiveCar(int carId, string sku)
    {
        // Looked up before the ownership test because both dialog branches show this content info
        // and its thumbnail.
        ContentInfoScriptable carData = ResourceManagerMono.Instance.GetCarContentInfo(carId);
        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(carId))
        {
            SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, carId, true, true, true, "IAP", sku);
            if (DADialogManager.Instance != null && LocalizationManager.Instance != null)
            {
                BoughtItemDialog dialog = (BoughtItemDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                string itemBought = LocalizationManager.Instance.GetFormattedString("new_x", "vehicle");
                dialog.SetUp(itemBought, carData, carData.Thumb, 0, true);
                DADialogManager.Instance.QueueDialogue(dialog);
            }
        }
        else 
        {
            if (PurchaseEventActive)
            {
                // The same call as for a new car, except the first flag is false; the owned-car
                // list was already checked above.
                SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, carId, false, true, true, "IAP", sku);
                if (DADialogManager.Instance != null && LocalizationManager.Instance != null)
                {
                    BoughtItemDialog dialog = (BoughtItemDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                    string itemBought = LocalizationManager.Instance.GetFormattedString("duplicate_x", "vehicle");
                    dialog.SetUp(itemBought, carData, carData.Thumb, Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST, true);
                    DADialogManager.Instance.QueueDialogue(dialog);
                }
            }
        }
    }

    /// <summary>
    /// Same rules as GiveCar, but checked against openHelmetIds and added as Utils.ItemType.Helmet;
    /// new and duplicate helmets use the "helmet" wording in the dialog text.
    /// </summary>
    private void GiveHelmet(int helmetId, string sku)
    {
        ContentInfoScriptable helmetData = ResourceManagerMono.Instance.GetHelmetContentInfo(helmetId);
        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(helmetId))
        {
            SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Helmet, helmetId, true, true, true, "IAP", sku);
            if (DADialogManager.Instance != null && LocalizationManager.Instance != null)
            {
                BoughtItemDialog dialog = (BoughtItemDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                string itemBought = LocalizationManager.Instance.GetFormattedString("new_x", "helmet");
                dialog.SetUp(itemBought, helmetData, helmetData.Thumb, 0, true);
                DADialogManager.Instance.QueueDialogue(dialog);
            }
        }
        else
        {
            if (PurchaseEventActive)
            {
                SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Helmet, helmetId, false, true, true, "IAP", sku);
                if (DADialogManager.Instance != null && LocalizationManager.Instance != null)
                {
                    BoughtItemDialog dialog = (BoughtItemDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                    string itemBought = LocalizationManager.Instance.GetFormattedString("duplicate_x", "helmet");
                    dialog.SetUp(itemBought, helmetData, helmetData.Thumb, Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST, true);
                    DADialogManager.Instance.QueueDialogue(dialog);
                }
            }
        }
    }

    /// <summary>
    /// Same rules as GiveCar, but checked against openLevelIds and added as Utils.ItemType.Level,
    /// with the "arena" wording in the dialog text.
    /// </summary>
    private void GiveArena(int arenaId, string sku)
    {
        ContentInfoScriptable helmetData = ResourceManagerMono.Instance.GetArenaContentInfo(arenaId);
        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(arenaId))
        {
            SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Level, arenaId, true, true, true, "IAP", sku);
            if (DADialogManager.Instance != null && LocalizationManager.Instance != null)
            {
                BoughtItemDialog dialog = (BoughtItemDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                string itemBought = LocalizationManager.Instance.GetFormattedString("new_x", "arena");
                dialog.SetUp(itemBought, helmetData, helmetData.Thumb, 0, true);
                DADialogManager.Instance.QueueDialogue(dialog);
            }
        }
        else
        {
            if (PurchaseEventActive)
            {
                SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Level, arenaId, false, true, true, "IAP", sku);
                if (DADialogManager.Instance != null && LocalizationManager.Instance != null)
                {
                    BoughtItemDialog dialog = (BoughtItemDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                    string itemBought = LocalizationManager.Instance.GetFormattedString("duplicate_x", "arena");
                    dialog.SetUp(itemBought, helmetData, helmetData.Thumb, Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST, true);
                    DADialogManager.Instance.QueueDialogue(dialog);
                }
            }
        }
    }

    /// <summary>
    /// Event currency is added only during a live purchase, so restores and already-used receipts
    /// never grant it again. The dialog shows the product name key, the amount and the
    /// "ticket_chest" sprite.
    /// </summary>
    private void GiveEventCurrency(int amount, string sku, string productNameKey)
    {
        if (PurchaseEventActive)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(amount, Utils.EventCurrencySinkOrSource.IAP, sku);
            if (DADialogManager.Instance != null && LocalizationManager.Instance != null)
            {
                BoughtItemDialog dialog = (BoughtItemDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                dialog.SetUp(productNameKey, amount.ToString(), LocalizationManager.Instance.GetString("tickets"), SingletonBase<AssetManager>.Instance.GetSprite("ticket_chest"), true, true, 0);
                DADialogManager.Instance.QueueDialogue(dialog);
            }
            Debug.Log(amount + " Event currency added to account");
        }
    }

    /// <summary>
    /// Coins are added only during a live purchase, tagged with the IAP source and the sku. The
    /// dialog prefers the product picture and falls back to coinSprite only when the product
    /// picture is null.
    /// </summary>
    private void GiveCoins(int amount, string sku, Sprite sprite, string productNameKey, Sprite coinSprite)
    {
        if (PurchaseEventActive)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(amount, Utils.CoinSinkOrSource.IAP, sku);
            if (DADialogManager.Instance != null && LocalizationManager.Instance != null)
            {
                BoughtItemDialog dialog = (BoughtItemDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                if(sprite == null)
                {
                    dialog.SetUp(productNameKey, amount.ToString(), LocalizationManager.Instance.GetString("coins"), coinSprite, true, true, 0);
                }
                else
                {
                    dialog.SetUp(productNameKey, amount.ToString(), LocalizationManager.Instance.GetString("coins"), sprite, true, true, 0);
                }
                DADialogManager.Instance.QueueDialogue(dialog);
            }
            Debug.Log(amount + " Coins added to account");
        }
    }

    /// <summary>
    /// Ends a purchase without granting anything; both purchase flags are reset, so BuyItem can
    /// start another purchase right away.
    /// </summary>
    private void ValidationFailed(string sku)
    {
        Debug.Log("#IAP receipt validation failed for item: " + sku);
        _processingPayment = false;
        _pendingPurchaseInitTime = new DateTime();              // Reset flag
    }

    /// <summary>
    /// Called after PlayFab accepts a receipt, and for listed non-consumables whose receipt was
    /// already used. Each non-consumable sku is delivered only while the player still lacks its
    /// content, so a receipt replayed at every start is not granted or announced again. Consumables
    /// and any sku without a branch fall into the final else and are always delivered.
    /// </summary>
    private void ReceiptValidated(string sku, string purchaseReceipt, string purchaseSignature)
    {
        // Cleared before any delivery, so the one-at-a-time gate in BuyItem opens even when the
        // ownership check below decides to grant nothing.
        _processingPayment = false;
        Debug.Log("#IAP receipt validation succeeded for item: " + sku + " purchaseEvent: " + PurchaseEventActive);

        if (sku.Equals(SKU_GOLDEN_HELMET))
        {
            // Null checks on PlayerData and its helmet list come first; delivery happens only when
            // helmet id 999 is missing from openHelmetIds.
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData != null && SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds != null
                && !SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(999))
            {
                ProvideContent(SKU_GOLDEN_HELMET, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_STARTER_PACK))
        {
            // The car id is 1, or 151 when PlayerRegion is CountryCodes.CN. The pack is skipped
            // only if the player owns that car, helmet 105 and level 116 together; if any one of
            // them is missing, the whole pack is delivered again.
            int carId = 1;
            if(GameManager.Instance.PlayerRegion == CountryCodes.CN)
            {
                carId = 151;
            }
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(carId) &&
                SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(105) &&
                SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(116))
            {
                Debug.Log("Tried to restore content the player already has!");
            }
            else
            {
                ProvideContent(SKU_STARTER_PACK, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_MEGA_PACK))
        {
            // The multi-item packs ask a static store-assets helper whether every part is owned,
            // and they are delivered unless all parts already are.
            if (!DriveAheadStoreAssets.OwnsAllHotwheelsMegaPackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_GOLDEN_PACK))
        {
            if (!DriveAheadStoreAssets.OwnsAllGoldenPackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_MEGA_PACK_2))
        {
            if (!DriveAheadStoreAssets.OwnsAllHotwheelsMegaPack2Content())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_EXTRA_PACK))
        {
            if (!DriveAheadStoreAssets.OwnsAllHotwheelsExtraPackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_SHARKPORT_SHOWDOWN_PACK))
        {
            // The single-arena packs are each checked by one level id, here 145; delivery stops as
            // soon as that id is in openLevelIds.
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(145))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_CRISS_CROSS_CRASH_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(142))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_VERSUS_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(141))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_VOLCANO_BLAST_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(144))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_DAREDEVIL_JUMP_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(143))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_BONE_SPEEDER_PACK))
        {
            // The single-car packs are each checked by one car id in openCarIds, here 163, so
            // delivery depends on that car alone.
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(163))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_DOUBLE_DEMON_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(165))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_HEAD_STARTER_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(162))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_KNIGHT_DRAGGIN_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(164))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_TANKNATOR_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(166))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_HOT_WEILER_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(173))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_MOUNTAIN_MAULER_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(174))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_VOLTAGE_SPIKE_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(175))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_HOTWHEELS_ROLLER_TOASTER_PACK))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(176))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_SPECTACLE_ARENA_PACK))
        {
            // Delivered unless levels 151, 152 and 153 are all owned; for example, owning 151 and
            // 152 but not 153 delivers the whole pack again.
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(152) ||
                !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(153) ||
                !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(151))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_SNOWBALL_FIGHT))
        {
            // The seasonal bundles again depend on the helper's full-ownership check instead of on
            // single ids.
            if (!DriveAheadStoreAssets.OwnAllSnowballFightContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_STAY_FROSTY))
        {
            if (!DriveAheadStoreAssets.OwnAllStayFrostyContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_THE_REVOLUTION))
        {
            if (!DriveAheadStoreAssets.OwnsAllRevolutionContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_SNOWMAN_CAR))
        {
            // The seasonal single items from here on each test one id in the list for their type:
            // for example car 84 here, helmet 161 and level 112 in the next branches.
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(84))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_SNOWMAN_DISGUISE))
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(161))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_COLD_COGS))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(112))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_SNOWCYCLE))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(138))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_SANTA_CLAUS))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(68))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_KRAMPUS_HELMET))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(67))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_CHRISTMAS_TREE))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(92))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_FIREWORK_CAR))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(91))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_FIREWORK_TRUCK))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(90))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_SNOWY_CAR))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(181))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_SNOW_HELMET))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(160))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_ROBO_ELF))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(118))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_CATERDOG_SLED))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(187))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_SHIFTING_ICEBERGS))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(157))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_ICE_SWIMMING))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(156))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_CHILLY_HELMET))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(156))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_DOG_SLED))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(186))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_ROCKETSLED))
        {
            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(184))
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_DINO_PACK))
        {
            // The themed packs also use the helper's full-ownership checks, so they are delivered
            // while any part is missing.
            if(!DriveAheadStoreAssets.OwnsAllDinoPackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_ROBOTS_PACK))
        {
            if(!DriveAheadStoreAssets.OwnsAllRobotsPackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_WARFARE_PACK))
        {
            if(!DriveAheadStoreAssets.OwnsAllWarfarePackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_GUARDIANS_PACK))
        {
            if(!DriveAheadStoreAssets.OwnsAllGuardiansPackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_DRAGONS_PACK))
        {
            if(!DriveAheadStoreAssets.OwnsAllDragonsPackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if(sku.Equals(SKU_FIREWORKS_PACK))
        {
            if(!DriveAheadStoreAssets.OwnsAllFireworksPackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else if (sku.Equals(SKU_SUMMER_SOCCER_2018_PACK))
        {
            if(!DriveAheadStoreAssets.OwnsAllSummerSoccer2018PackContent())
            {
                ProvideContent(sku, purchaseReceipt, purchaseSignature);
            }
        }
        else
        {
            // Consumables and any sku without a branch above are delivered every time, with no
            // ownership check; this covers all coin packs and the event currency pack.
            ProvideContent(sku, purchaseReceipt, purchaseSignature);
        }
    }

    /// <summary>
    /// Gets product name associated with sku
    /// </summary>
    /// <param name="sku">Sku to check</param>
    /// <returns>Name of product or sku if not available</returns>
    public string GetProductName(string sku)
    {
        // Needs OnInitialized to have run, because it reads the store controller; it falls back to
        // the sku when the store does not know the product or has an empty localized title.
        var product = _StoreController.products.WithID(sku);

        if (product == null ||
            product.metadata.localizedTitle.Equals(string.Empty))
        {
            return sku;
        }
        return product.metadata.localizedTitle;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logs. _StoreController stays null, so IsInitialized stays false and BuyItem and
        // RestoreTransactions never reach the store.
        Debug.Log("#IAP OnInitialized error: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Store callback for live and restored purchases; passes on the raw Unity receipt JSON and
        // the internal sku.
        return ProcessPurchase(args.purchasedProduct.receipt, args.purchasedProduct.definition.id);
    }

    /// <summary>
    /// Shared by the store callback, OnInitialized and CheckReceipts. It always returns Complete
    /// right away, so the store finishes the transaction before validation ends; delivery happens
    /// later in the PlayFab callbacks.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(string productReceipt, string productSku)
    {
        Debug.Log("PurchaseEventActive: " + PurchaseEventActive);
        Debug.Log("#IAP process purchase " + productSku + " receipt: " + productReceipt);

        // Both helpers parse the same Unity receipt on their own: the receipt text comes from
        // Payload's json field and the signature from Payload's signature field.
        string receiptString = GetAndroidReceiptFromUnityJson(productReceipt);
        string signatureString = GetAndroidSignatureFromUnityJson(productReceipt);

        // If either part is missing, for example with a receipt whose Payload is not JSON, the
        // transaction is completed without validation or delivery.
        if (receiptString == null || signatureString == null)
        {
            return PurchaseProcessingResult.Complete;
        }

        var validateRequest = new ValidateGooglePlayPurchaseRequest {
            ReceiptJson = receiptString,
            Signature = signatureString
        };
        // Asynchronous: one of the two callbacks runs later and ends the purchase through
        // ReceiptValidated or ValidationFailed. The trailing null is the optional custom data
        // argument.
        PlayFabClientAPI.ValidateGooglePlayPurchase(validateRequest, (ValidateGooglePlayPurchaseResult receipt) =>
        {
            // The receipt and signature strings that were sent for validation are passed on, so
            // ProvideContent can include them in analytics.
            ReceiptValidated(productSku, receiptString, signatureString);
        }, (PlayFabError receipt) =>
        {
            //Special cased SKUs
            if (productSku.Equals(SKU_SUMMER_SOCCER_2018_PACK) ||
                productSku.Equals(SKU_GOLDEN_HELMET) ||
                productSku.Equals(SKU_STARTER_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_MEGA_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_MEGA_PACK_2) ||
                productSku.Equals(SKU_HOTWHEELS_GOLDEN_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_EXTRA_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_BONE_SPEEDER_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_CRISS_CROSS_CRASH_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_DAREDEVIL_JUMP_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_DOUBLE_DEMON_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_HEAD_STARTER_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_VERSUS_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_KNIGHT_DRAGGIN_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_SHARKPORT_SHOWDOWN_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_TANKNATOR_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_VOLCANO_BLAST_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_HOT_WEILER_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_MOUNTAIN_MAULER_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_VOLTAGE_SPIKE_PACK) ||
                productSku.Equals(SKU_HOTWHEELS_ROLLER_TOASTER_PACK) ||
                productSku.Equals(SKU_SPECTACLE_ARENA_PACK) ||
                productSku.Equals(SKU_SNOWBALL_FIGHT) ||
                productSku.Equals(SKU_STAY_FROSTY) ||
                productSku.Equals(SKU_THE_REVOLUTION) ||
                productSku.Equals(SKU_SNOWMAN_CAR) ||
                productSku.Equals(SKU_SNOWMAN_DISGUISE) ||
                productSku.Equals(SKU_COLD_COGS) ||
                productSku.Equals(SKU_SNOWCYCLE) ||
                productSku.Equals(SKU_SANTA_CLAUS) ||
                productSku.Equals(SKU_KRAMPUS_HELMET) ||
                productSku.Equals(SKU_CHRISTMAS_TREE) ||
                productSku.Equals(SKU_FIREWORK_CAR) ||
                productSku.Equals(SKU_FIREWORK_TRUCK) ||
                productSku.Equals(SKU_SNOWY_CAR) ||
                productSku.Equals(SKU_SNOW_HELMET) ||
                productSku.Equals(SKU_ROBO_ELF) ||
                productSku.Equals(SKU_CATERDOG_SLED) ||
                productSku.Equals(SKU_SHIFTING_ICEBERGS) ||
                productSku.Equals(SKU_ICE_SWIMMING) ||
                productSku.Equals(SKU_CHILLY_HELMET) ||
                productSku.Equals(SKU_DOG_SLED) ||
                productSku.Equals(SKU_ROCKETSLED) ||
                productSku.Equals(SKU_DINO_PACK) ||
                productSku.Equals(SKU_ROBOTS_PACK) ||
                productSku.Equals(SKU_WARFARE_PACK) ||
                productSku.Equals(SKU_GUARDIANS_PACK) ||
                productSku.Equals(SKU_DRAGONS_PACK) ||
                productSku.Equals(SKU_FIREWORKS_PACK)
                )
            {
                // An already-used receipt is treated as a restore. PurchaseEventActive is cleared,
                // so ReceiptValidated grants only missing items, with null receipt data, and gives
                // no coins or analytics; this is the path taken by non-consumable receipts
                // replayed at every start.
                if (receipt.Error == PlayFabErrorCode.ReceiptAlreadyUsed)
                {
                    PurchaseEventActive = false;
                    ReceiptValidated(productSku, null, null);
                }
                else
                {
                    Debug.Log("#IAP error: " + receipt.ErrorMessage);
                    Debug.Log("#IAP error: " + receipt.Error);
                    Debug.Log("#IAP error: " + receipt.ErrorDetails);
                    Debug.Log("#IAP code: " + receipt.HttpCode);
                    Debug.Log("#IAP status: " + receipt.HttpStatus);
                    // Any other error is logged in full, and the purchase then ends through
                    // ValidationFailed without granting anything.
                    ValidationFailed(productSku);
                }
            }
            else
            {
                Debug.Log("#IAP error: " + receipt.ErrorMessage);
                Debug.Log("#IAP error: " + receipt.Error);
                Debug.Log("#IAP error: " + receipt.ErrorDetails);
                Debug.Log("#IAP code: " + receipt.HttpCode);
                Debug.Log("#IAP status: " + receipt.HttpStatus);
                ValidationFailed(productSku);
            }
        }, null);

        // Returned before PlayFab has answered, so the store's view of the transaction does not
        // depend on the validation result.
        return PurchaseProcessingResult.Complete;
    }

    private string GetIosReceiptFromUnityJson(string unityReceiptJson)
    {
        JSONNode unityReceiptData = JSON.Parse(unityReceiptJson);
        if (unityReceiptData == null)
        {
            return null;
        }

        return (string)unityReceiptData["Payload"];
    }

    /// <summary>
    /// Unwraps a Google Play receipt in steps: parse the Unity receipt, read Payload, parse Payload
    /// again as JSON, read json. Any missing step returns null; for example,
    /// {"Payload":"{\"json\":\"X\",\"signature\":\"S\"}"} yields X.
    /// </summary>
    private string GetAndroidReceiptFromUnityJson(string unityReceiptJson)
    {
        JSONNode unityReceiptData = JSON.Parse(unityReceiptJson);
        if (unityReceiptData == null)
        {
            return null;
        }

        // Payload is JSON text stored inside a string, which is why it is parsed a second time
        // below.
        string unityPayloadJson = (string)unityReceiptData["Payload"];
        if (unityPayloadJson == null)
        {
            Debug.LogError("#IAP error: no payload for product response");
            return null;
        }

        JSONNode unityPayloadData = JSON.Parse(unityPayloadJson);
        if (unityPayloadData == null)
        {
            Debug.LogError("#IAP error: no proper payload for product response");
            return null;
        }

        string unityReceiptReceiptJson = (string)unityPayloadData["json"];
        if (unityReceiptReceiptJson == null)
        {
            Debug.LogError("#IAP error: no receipt for product response");
            return null;
        }

        return unityReceiptReceiptJson;
    }

    /// <summary>
    /// Follows the same unwrapping steps as the receipt helper, but returns Payload's signature
    /// field; for the example above, it yields S.
    /// </summary>
    private string GetAndroidSignatureFromUnityJson(string unityReceiptJson)
    {
        JSONNode unityReceiptData = JSON.Parse(unityReceiptJson);
        if (unityReceiptData == null)
        {
            return null;
        }

        string unityPayloadJson = (string)unityReceiptData["Payload"];
        if (unityPayloadJson == null)
        {
            Debug.LogError("#IAP error: no payload for product response");
            return null;
        }

        JSONNode unityPayloadData = JSON.Parse(unityPayloadJson);
        if (unityPayloadData == null)
        {
            Debug.LogError("#IAP error: no proper payload for product response");
            return null;
        }

        string unityReceiptSignature = (string)unityPayloadData["signature"];
        if (unityReceiptSignature == null)
        {
            Debug.LogError("#IAP error: no signature for product response");
            return null;
        }

        return unityReceiptSignature;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // Logs the store-specific id rather than the internal sku, since the id is what the store
        // reported for the failed purchase.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            i.definition.storeSpecificId, p));

        // Clearing both flags lets BuyItem accept a new purchase; nothing is granted.
        _processingPayment = false;
        _pendingPurchaseInitTime = new DateTime();              // Reset flag
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("#IAP OnInitialized: PASS");

        // Stored first, so IsInitialized, GetMarketItemInfo and GetProductName work from here on,
        // including inside any ProcessPurchase call made below.
        _StoreController = controller;
        _StoreExtensionProvider = extensions;

        foreach (Product product in controller.products.all)
        {
            Debug.Log("#IAP Item: " + product.definition.id + " price: " + product.metadata.localizedPriceString);
            // Written by sku, so each product has exactly one cached price string, and a repeated
            // initialization overwrites the old one.
            _priceDictionary[product.definition.id] = product.metadata.localizedPriceString;

            // Only products the store reports with a receipt are replayed; a product without one
            // just gets its price cached.
            if (product.hasReceipt)
            {
                //We dont decide to read old iaps for these package of consumables
                string currentSku = product.definition.id;
                Debug.Log(string.Format("#IAP transactionID: " + product.definition.id, product.transactionID));
                // The skipped skus are exactly the products registered as Consumable in
                // Initialize, so old consumable receipts never grant anything again at startup.
                if (currentSku.Equals(SKU_SUPER_SPECIAL_SALE_PACK) ||
                    currentSku.Equals(SKU_FLYING_START_PACK) ||
                    currentSku.Equals(SKU_JUMP_START_PACK) ||
                    currentSku.Equals(SKU_NITROUS_PACK) ||
                    currentSku.Equals(SKU_SUPER_SPECIAL_PACK) ||
                    currentSku.Equals(SKU_TURBOCHARGER_PACK) ||
                    currentSku.Equals(SKU_WARM_UP_PACK) ||
                    currentSku.Equals(SKU_GRAND_COLLECTOR_PACK) ||
                    currentSku.Equals(SKU_EVENT_CURRENCY_PACK)
                    )
                {
                    continue;
                }

                // If PlayFab is ready, the receipt is validated now; otherwise it waits in
                // _ownedReceipts until the PlayfabInitialized event calls CheckReceipts.
                if (GameManager.Instance.PlayfabManager.Initialized)
                {
                    ProcessPurchase(product.receipt, product.definition.id);
                }
                else
                {
                    _ownedReceipts.Add(product);
                }
            }
        }

        Debug.Log("#IAP Done listing items");
    }
    
    /// <summary>
    /// Handler for PlayfabInitialized; sends each queued receipt through ProcessPurchase. Receipts
    /// are only queued when the store finished before PlayFab, so if PlayFab came first the list is
    /// empty and this does nothing.
    /// </summary>
    void CheckReceipts()
    {
        foreach(Product product in _ownedReceipts)
        {
            ProcessPurchase(product.receipt, product.definition.id);
        }
    }
}
