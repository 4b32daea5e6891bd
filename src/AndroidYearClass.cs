/*
 * Estimates a device's year class from Unity's SystemInfo. Core count, processor frequency and
 * system memory are each mapped to a year bucket. Unknown readings are dropped. The median of the
 * remaining years is returned as a plain int, or -1 when no reading is usable. With exactly two
 * readings, the lower year plus half the gap is used instead.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AndroidYearClass
{
    /// <summary>
    /// Members after CLASS_2008 count up by one, so casting any member to int gives its year
    /// directly, and CLASS_UNKNOWN casts to -1.
    /// </summary>
    private enum AndroidYearClassType
    {
        CLASS_UNKNOWN = -1,
        CLASS_2008 = 2008,
        CLASS_2009,
        CLASS_2010,
        CLASS_2011,
        CLASS_2012,
        CLASS_2013,
        CLASS_2014,
        CLASS_2015,
        CLASS_2016
    };

    public static int GetAndroidYearClass()
    {
        return CategorizeByYear ();
    }

    /// <summary>
    /// Collects the known buckets, logs each one, then picks a middle value from the sorted list.
    /// </summary>
    private static int CategorizeByYear ()
    {
        List<AndroidYearClassType> yearParameters = new List<AndroidYearClassType> ();

        AndroidYearClassType coresYear = GetNumCoresYear ();
        AndroidYearClassType clockSpeedYear = GetClockSpeedYear ();
        AndroidYearClassType ramYear = GetRamYear ();

        // Only CLASS_UNKNOWN readings are excluded. A bucket that shares a value with another
        // reading is still added, so it can pull the median toward that year.
        if (coresYear != AndroidYearClassType.CLASS_UNKNOWN)
            yearParameters.Add (coresYear);
        if (clockSpeedYear != AndroidYearClassType.CLASS_UNKNOWN)
            yearParameters.Add (clockSpeedYear);
        if (ramYear != AndroidYearClassType.CLASS_UNKNOWN)
            yearParameters.Add (ramYear);

        for (int i=0; i<yearParameters.Count; i++)
        {
            Debug.Log ("android component year: " + yearParameters [i]);
        }

        if (yearParameters.Count == 0)
            return -1;

        // The list sorts by each enum member's underlying value, so it ends up in ascending year
        // order.
        yearParameters.Sort ();

        // With two readings, the result is their midpoint rounded down. For example, 2010 and 2013
        // give 2010 + 3/2 = 2011.
        if (yearParameters.Count == 2)
            return (int)yearParameters [0] + ((int)yearParameters [1] - (int)yearParameters [0]) / 2;

        // With one reading, index 0 is returned. With three, index 1 is the median: for example,
        // sorted [2008, 2011, 2012] gives 2011.
        return (int)yearParameters [yearParameters.Count / 2];
    }

    private static AndroidYearClassType GetNumCoresYear ()
    {
        int numCores = SystemInfo.processorCount;
        Debug.Log ("cores count: " + numCores);
        // Below 1 core is unknown. One core maps to 2008, two or three to 2011, and four or more
        // to 2012.
        if (numCores < 1)
        {
            return AndroidYearClassType.CLASS_UNKNOWN;
        }
        else if (numCores == 1)
        {
            return AndroidYearClassType.CLASS_2008;
        }
        else if (numCores <= 3)
        {
            return AndroidYearClassType.CLASS_2011;
        }
        return AndroidYearClassType.CLASS_2012;
    }

    private static AndroidYearClassType GetClockSpeedYear ()
    {
        int clockSpeedMhz = SystemInfo.processorFrequency;
        Debug.Log ("clock speed: " + clockSpeedMhz);

        // This mapper has no unknown case, so a frequency of 0 or below falls into the 2008
        // bucket. For example, 1400 MHz falls into the 1520 bracket and gives 2012.
        if (clockSpeedMhz <= 528)
        {
            return AndroidYearClassType.CLASS_2008;
        }
        else if (clockSpeedMhz <= 620)
        {
            return AndroidYearClassType.CLASS_2009;
        }
        else if (clockSpeedMhz <= 1020)
        {
            return AndroidYearClassType.CLASS_2010;
        }
        else if (clockSpeedMhz <= 1220)
        {
            return AndroidYearClassType.CLASS_2011;
        }
        else if (clockSpeedMhz <= 1520)
        {
            return AndroidYearClassType.CLASS_2012;
        }
        else if (clockSpeedMhz <= 2020)
        {
            return AndroidYearClassType.CLASS_2013;
        }
        return AndroidYearClassType.CLASS_2014;
    }

    private static AndroidYearClassType GetRamYear ()
    {
        int ramMb = SystemInfo.systemMemorySize;
        Debug.Log ("ram amount: " + ramMb);
        // Thresholds are in megabytes. For example, 768 MB maps to 2011, and 3072 MB passes every
        // bracket and maps to 2014.
        if (ramMb <= 0)
        {
            return AndroidYearClassType.CLASS_UNKNOWN;
        }
        else if (ramMb <= 192)
        {
            return AndroidYearClassType.CLASS_2008;
        }
        else if (ramMb <= 290)
        {
            return AndroidYearClassType.CLASS_2009;
        }
        else if (ramMb <= 512)
        {
            return AndroidYearClassType.CLASS_2010;
        }
        else if (ramMb <= 1024)
        {
            return AndroidYearClassType.CLASS_2011;
        }
        else if (ramMb <= 1536)
        {
            return AndroidYearClassType.CLASS_2012;
        }
        else if (ramMb <= 2048)
        {
            return AndroidYearClassType.CLASS_2013;
        }
        return AndroidYearClassType.CLASS_2014;
    }
}
