/*
 * Tracks the daily login reward streak. TryGetDailyRewardPopup compares the server or device time
 * with nextRewardTime. Once that moment has passed, it moves the next reward to the following
 * midnight, continues or restarts the streak, initializes the given popup and returns it.
 * Otherwise it returns null. The game is saved on both paths, but not on first run.
 */
using Serializer;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


namespace Serializer
{
    [Serializable]
    public class DailyReward
    {
        public int consecutiveDays; //which reward consecutive day we are in.
        public DateTime previousRewardDate;
        public DateTime nextRewardTime;

        /// <summary>
        /// The counter starts at 0, so the first reward claimed reports day 1.
        /// </summary>
        public DailyReward()
        {
            consecutiveDays = 0; //initial reward day 0.
        }

        public DailyRewardPopup TryGetDailyRewardPopup(DailyRewardPopup dailyRewardPopupScript)
        {
            if (PlayerDataManager.Instance.FirstRun)
                return null;

            DateTime currentDateTime = GameManager.Instance.GetServerOrDeviceTime();
                    
            Debug.Log("CURR TIME " + currentDateTime.ToString());
            Debug.Log("NEXT REWARD TIME " + nextRewardTime.ToString());

            if (currentDateTime > nextRewardTime)
            {
                //new day arrived
                nextRewardTime = currentDateTime.AddDays(1).Date;

                DateTime currentDate = currentDateTime.Date;

                // The streak continues only when today is exactly the day after the last reward.
                // For example, a reward on day D followed by a claim on D+1 moves the count from 2
                // to 3, while a claim on D+2 resets it to 0, and the increment below then makes it
                // 1.
                if (!currentDate.Equals(previousRewardDate.AddDays(1).Date))
                {
                    consecutiveDays = 0; //player has missed one  day since last reward day. start from day 0.
                }

                previousRewardDate = currentDateTime.Date;
                consecutiveDays+=1;

                dailyRewardPopupScript.Init(consecutiveDays, nextRewardTime);
                PlayerDataManager.Instance.SaveGame();           
                return dailyRewardPopupScript;
            }
       
            PlayerDataManager.Instance.SaveGame();
        
            return null;
        }

    }
}
