/*
 * Value-style year and month pair used as a dictionary key. Equality, the == and != operators and
 * the hash all compare both fields, and ToString prints the month first.
 */
using UnityEngine;
using System;

public class YearMonth {

    /// <summary>
    /// The fields are public and can be changed. Changing one while the object is a dictionary key
    /// changes its hash, and the entry can no longer be found.
    /// </summary>
    public int year = 0;
    public int month = 0;

    public YearMonth(int Year, int Month)
    {
        year = Year;
        month = Month;
    }

    public override bool Equals(System.Object o)
    {
        // If parameter is null return false.
        if (o == null)
        {
            return false;
        }
    
        YearMonth ym = o as YearMonth;
    
        if ((ym.year == year) && (ym.month == month))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Chosen when the argument's static type is YearMonth, and gives the same result as the object
    /// overload.
    /// </summary>
    public bool Equals(YearMonth yearMonth)
    {
        // If parameter is null return false.
        if ((object)yearMonth == null)
        {
            return false;
        }

        // Return true if the fields match:
        if ((yearMonth.year == year) && (yearMonth.month == month))
        {
            return true;
        }

        return false;
    }

    public static bool operator == (YearMonth yearMonth1, YearMonth yearMonth2) {
        if (object.ReferenceEquals(yearMonth1, yearMonth2)) {
            return true;
        }
        // The casts to object make these null checks compare references instead of calling this
        // operator again. Both-null is already handled as equal above.
        if (((object)yearMonth1 == null) || ((object)yearMonth2 == null))
        {
            return false;
        }
        return yearMonth1.year == yearMonth2.year && yearMonth1.month == yearMonth2.month;
    }

    public static bool operator != (YearMonth yearMonth1, YearMonth yearMonth2)
    {
        if (object.ReferenceEquals(yearMonth1, yearMonth2))
        {
            return false;
        }
        if (((object)yearMonth1 == null) || ((object)yearMonth2 == null))
        {
            return true;
        }
        return !(yearMonth1.year == yearMonth2.year && yearMonth1.month == yearMonth2.month);
    }

    public override int GetHashCode() {
        unchecked // Overflow is fine, just wrap
        {
            // Example: year 2024, month 3 gives (17*23+2024)*23+3 = 55548, since an int's hash is
            // its own value.
            int hash = 17;

            hash = hash * 23 + year.GetHashCode();
            hash = hash * 23 + month.GetHashCode();
        
            return hash;
        }
    }

    /// <summary>
    /// Overridden so code that holds this as object gets month and year.
    /// </summary>
    public override string ToString() {
        // Example: month 3, year 2024 prints "3.2024", with no zero padding.
        return month + "." + year;
    }
}
