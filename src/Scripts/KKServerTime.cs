/*
 * Tracks the difference between the server clock and the device clock, both in milliseconds since
 * the Unix epoch. SetServerTime records the offset from one server timestamp, and GetServerTime
 * adds it to the current local time, so later readings advance with the device clock. A single
 * shared instance is created on the first getInstance call.
 */
using System;



public class KKServerTime
{

    private long serverTime;
    private long offsetTime;

    public KKServerTime()
    {
    }
    /**
     * 同步服务器时间
     */
    public long SetServerTime(long serverTime)
    {
        // A zero timestamp is ignored and the previous offset is kept.
        if (serverTime == 0)
        {
            return 0;
        }
        long localTimer = GetLocalTime();
        this.serverTime = serverTime;
        // Local 1,000,000 and server 1,005,000 give an offset of 5,000, so a later local reading
        // of 1,002,000 yields 1,007,000.
        offsetTime = serverTime - localTimer;

        return offsetTime;
    }

    /**
     * 获得服务器时间
     */
    public long GetServerTime()
    {
        long localTime = GetLocalTime();
        return localTime + offsetTime;
    }

    /**
     * 获得服务器日期时间
     */
    public System.DateTime GetServerDateTime()
    {
        return ToDateTime(GetServerTime());
    }

    /// <summary>
    /// Treats the value as UTC milliseconds since the epoch and converts the result to the device's
    /// local time zone.
    /// </summary>
    public static System.DateTime ToDateTime(long nowTime)
    {
        System.DateTime dtStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        TimeSpan timeSpan = TimeSpan.FromMilliseconds(nowTime);
        dtStart = dtStart.Add(timeSpan);
        dtStart = dtStart.ToLocalTime();
        return dtStart;
    }

    public static long ToEpochTime(System.DateTime dateTime)
    {
        // DateTime.Now is Local, so ToUniversalTime shifts it to UTC before the epoch is
        // subtracted.
        long startTicks = (long)(dateTime.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds;
        return startTicks;
    }


    public static long GetLocalTime()
    {
        return KKServerTime.ToEpochTime(System.DateTime.Now);
    }

    static KKServerTime instance;

    public static KKServerTime getInstance()
    {
        if (instance == null)
        {
            instance = new KKServerTime();
        }
        return instance;
    }
}
