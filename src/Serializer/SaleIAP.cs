/*
 * Tracks a one-day sale offer: the weekday it runs, which of two popup positions it appears at,
 * whether it was bought and how often it was requested. CanBeShownAtPosition clears stale state on
 * other days and throttles showings; GetSaleIapPopupGameObj fills a popup with price, amount and
 * buy and close handlers.
 */
using System;
using UnityEngine;
using Utils;

namespace Serializer{
    [Serializable]
    public class SaleIAP
    {
        public int popUpPosition;
        public int dayOfTheWeek;
        public bool bought;
        public int timesShown;

        public SaleIAP()
        {
            popUpPosition = 0;
            // 7 matches Saturday in the 1..7 numbering computed in CanBeShownAtPosition.
            dayOfTheWeek = 7;
            bought = false;
            timesShown = 0;
        }

        public bool CanBeShownAtPosition(int pos)
        {            
            // Returns false on the first run, or when the sale pack's price lookup equals
            // IAPManager.priceError, before any state is touched.
            if (PlayerDataManager.Instance.FirstRun)
            {
                return false;
            }


            if (DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_super_special_sale_pack").Equals(IAPManager.priceError))
            {
                return false;
            }
            // DayOfWeek runs from Sunday 0 to Saturday 6, so this gives 1 to 7.
            int dayOfTheWeekToday = (int)DateTime.Now.DayOfWeek + 1;
            Debug.Log("SaleIap CanBeShownAtPosition: weekday " + dayOfTheWeekToday + " showday " + dayOfTheWeek);
            Debug.Log("SaleIap CanBeShownAtPosition: request pos " + pos + " showpos " + popUpPosition);


            // On any day other than the stored one, a bought flag or show count is cleared, a new
            // position 0 or 1 is drawn (the int overload of Random.Range excludes its upper
            // bound), and the result is saved; dayOfTheWeek itself is not changed here.
            if (dayOfTheWeekToday != dayOfTheWeek)
            {
                if (bought || timesShown > 0)   // bought or shown for iDay doesn't translate to iDay+1 - so need to reset 
                {
                    bought = false;
                    timesShown = 0;
                    popUpPosition = UnityEngine.Random.Range(0, 2);
                    PlayerDataManager.Instance.SaveGame();
                }
            }

            if (dayOfTheWeekToday == dayOfTheWeek) 
            {//need to know everywhere that we need to show it
                // pos -1 asks only whether today is the sale day, without counting a show.
                if (pos == -1) 
                {
                    return true;
                }
            }

            // Each matching request increments timesShown and saves; true on requests 1, 3, 6, 9
            // and so on, so counts 2, 4 and 5 return false.
            if (dayOfTheWeekToday == dayOfTheWeek && !bought && pos == popUpPosition)
            {
                ++timesShown;//necessary to reset the cooldown
                PlayerDataManager.Instance.SaveGame();
                if (timesShown % 3 == 0 || timesShown == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Configures and returns the same popup passed in: close hides it, the buy handler starts
        /// a purchase of the sale pack, and the "-50%" text is fixed.
        /// </summary>
        public Popup GetSaleIapPopupGameObj(Popup popup)
        {
            Popup.BtnDelegate close = delegate
            {
                popup.Hide();
            };

            Popup.BtnDelegate dele = delegate
            {
                GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK.ItemId);
            };

            var chestSprite = AssetManager.Instance.GetSprite("sale_iap_chest");
            string price = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_super_special_sale_pack");
            Debug.Log("saleiap price " + price);

            popup.Init(LocalizationManager.Instance.GetString("only_today"), string.Empty, "-50%",
                price, DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK.CurrencyAmount.ToString(), chestSprite, default(UnityEngine.Vector2), close, dele);
            return popup;
        }
    }
}
