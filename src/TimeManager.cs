using System;
using System.Threading;
using Networking;
using UnityEngine;

/// <summary>
/// Keeps network time by pairing the last NTP result with a device-uptime reading and adding the
/// elapsed uptime.
/// </summary>
public class TimeManager
{
    private DateTime _lastServerTime;
    private bool _timeInitialized = false;

    private long _lastSuccessfulNetworkTimePoll = 0L;

    private GameManager _gman;

    public bool NetworkTimeAquired = false;

    private Thread _ntpThread = null;

    private volatile bool _stopPolling = false;

    private System.Object _lock = new System.Object();

    public TimeManager(GameManager gman)
    {
        Debug.Log("TimeManager created");
        this._gman = gman;
        // A background thread polls forever. Destroy must be called to stop it.
        _ntpThread = new Thread(PollTimeServer);
        _ntpThread.Start();
    }

    public void Destroy()
    {
        _stopPolling = true;
    }

    public bool HasInternetConnectivity()
    {
        long uptime = GetUptimeInMillis();

        // A stored poll newer than the current uptime means the tick counter restarted.
        if (_lastSuccessfulNetworkTimePoll > uptime)
        {
            return !(_lastServerTime.Equals(DateTime.MinValue));
        }

        // Polls succeed every 60 s, so more than 65 s without one counts as offline.
        if (uptime - _lastSuccessfulNetworkTimePoll > (60L * 1000L + 5L * 1000L))
        {
            //no new successful network time poll is up to 5 s late, so let's conclude one connection is absent
            return false;
        }

        return true;
    }

    public DateTime GetRawServerTime()
    {
        DateTime time = DateTime.MinValue;
        long uptime = GetUptimeInMillis();

        //Server's current time =  _lastServerTime + (current device's processor time - _lastSuccessfulNetworkTimePoll) 
        if (_lastSuccessfulNetworkTimePoll > uptime)
        {
            //a reboot happened, we don't have the time reference anymore until a new network sync
            return DateTime.MinValue;
        }

        if (_lastServerTime.Equals(DateTime.MinValue))
        {
            return DateTime.MinValue;
        }

        lock (_lock)
        {
            // The lock keeps the read from tearing against PollTimeServer's write of
            // _lastServerTime.
            time = _lastServerTime.AddMilliseconds(uptime - _lastSuccessfulNetworkTimePoll);
        }

        return time;
    }

    public DateTime GetServerTime()
    {
        DateTime time = DateTime.MinValue;
        long uptime = GetUptimeInMillis();

        //Server's current time =  _lastServerTime + (current device's processor time - _lastSuccessfulNetworkTimePoll) 
        if (!_lastServerTime.Equals(DateTime.MinValue))
        {
            //we got a recent network time! Let's save it and our uptime reference,
            //so that in the future we can determine the correct time regardless of the uptime
            lock (_lock)
            {
                time = _lastServerTime.AddMilliseconds(uptime - _lastSuccessfulNetworkTimePoll);
            }

            // This is persisted so time can still be derived later without network, as long as
            // uptime hasn't reset.
            SingletonBase<PlayerDataManager>.Instance.PlayerData.networkDateTimeReference = time;
            SingletonBase<PlayerDataManager>.Instance.PlayerData.processorTimeReference = uptime;

            return time;
        }

        //for not saved time references use System.DateTime.MinValue
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.networkDateTimeReference.Equals(DateTime.MinValue)
            || SingletonBase<PlayerDataManager>.Instance.PlayerData.processorTimeReference > uptime)
        {
            Debug.Log("NTP manager: Device restarted, time reference lost");
            return DateTime.MinValue;
        }
        else
        {
            //ok, we have a time reference, let's calculate the correct time
            //correctTime = networkDateTimeReference + (currentProcessorTime - processorTimeReference)
            time = SingletonBase<PlayerDataManager>.Instance.PlayerData.networkDateTimeReference.AddMilliseconds(uptime - SingletonBase<PlayerDataManager>.Instance.PlayerData.processorTimeReference);
            
            //update time references for future use
            SingletonBase<PlayerDataManager>.Instance.PlayerData.networkDateTimeReference = time;
            SingletonBase<PlayerDataManager>.Instance.PlayerData.processorTimeReference = uptime;
        }

        return time;

    }

    /// <summary>
    /// Falls back to local device time when no server-derived time is available.
    /// </summary>
    public DateTime GetServerOrDeviceTime()
    {
        DateTime serverTime = GetServerTime();
        if (serverTime.Equals(DateTime.MinValue))
        {
            serverTime = DateTime.Now;
        }
        return serverTime;
    }

    private void PollTimeServer()
    {
        while (!_stopPolling)
        {
            //try to get the time from NTP server
            DateTime networkTime = NtpClient.GetNetworkTime();
            if (!networkTime.Equals(DateTime.MinValue))
            {
                //success, so save our network time and uptime references
                _lastSuccessfulNetworkTimePoll = GetUptimeInMillis();
                lock (_lock)
                {
                    _lastServerTime = networkTime;
                    if (!NetworkTimeAquired)
                    {
                        NetworkTimeAquired = true;
                    }
                }

                //succes poll has a longer sleep time
                Thread.Sleep(60 * 1000);
            }
            else
            {
                //couldn't find the network time, let's try again soon
                Thread.Sleep(3000);
            }
        }
    }

    public static DateTime networkTimeToPst(DateTime networkTime)
    {
        if (networkTime.Equals(DateTime.MinValue))
        {
            return networkTime;
        }

        // Treats the input as local time and converts it to UTC, then applies a fixed −8 h offset
        // with no daylight-saving adjustment.
        TimeSpan tzo = System.TimeZone.CurrentTimeZone.GetUtcOffset(networkTime);

        DateTime utcTime = networkTime - tzo;
        DateTime PSTTime = utcTime - System.TimeSpan.FromHours(8);
        return PSTTime;
    }

    private long GetUptimeInMillis()
    {
        // Masking the sign bit keeps the value non-negative. It still wraps to a small value after
        // about 24.8 days, which the reboot checks treat as a restart.
        return Environment.TickCount & Int32.MaxValue;
    }
}
