/*
 * Converts a DateTime to a count of seconds since the start of 2020 and back again. Both
 * directions treat every fourth year from 2020 as a leap year, so SecondsToDateTime reverses
 * DateTimeToSeconds.
 */
namespace Features;

public class DateTimeConverter
{
    /// <summary>
    /// SecondsToDateTime returns this value instead of throwing when the decoded fields form no
    /// valid date.
    /// </summary>
    public static readonly DateTime WrongInputDateTime = new DateTime(2000, 1, 1, 0, 0, 0);

    public static int DateTimeToSeconds(DateTime dateTime)
    {
        int years = dateTime.Year - 2020;
        int months = dateTime.Month - 1;
        int days = dateTime.Day - 1;
        int hours = dateTime.Hour;
        int minutes = dateTime.Minute;
        int seconds = dateTime.Second;
    
        int[] daysInMonth = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};

        // The leap-year test uses the offset from 2020, so 2020 itself has 29 February days; for
        // example, March 1 2020 gives 31 + 29 = 60 days, or 5,184,000 seconds.
        bool isLeapYear = years % 4 == 0;
        
        if (isLeapYear)
        {
            daysInMonth[1] = 29; 
        }

        for (int i = 0; i < months; i++)
        {
            days += daysInMonth[i];
        }

        // Each whole year adds 365 days, plus one more when its offset from 2020 is a multiple of
        // four.
        for (int i = 0; i < years; i++)
        {
            days += 365;
            if (i % 4 == 0)
            {
                days+=1;
            }
        }
        return seconds + minutes * 60 + hours * 60 * 60 + days * 60 * 60 * 24;
    }

    public static DateTime SecondsToDateTime(int counter)
    {
        int[] daysInMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        int seconds = counter % 60;
        counter /= 60;

        int minutes = counter % 60;
        counter /= 60;

        int hours = counter % 24; 
        counter /= 24;

        int years = 2020;
        
        // Whole years are removed, starting at 2020, until fewer days remain than the current year
        // holds.
        while (true)
        {
            int daysInYear = (years % 4 == 0) ? 366 : 365;
            if (counter < daysInYear)
            {
                break;
            }
            counter -= daysInYear;
            years++;
        }

        if (years % 4 == 0)
        {
            daysInMonth[1] = 29;
        }

        int month = 0;

        // The days left pick the month; from 60 days in 2020, taking off 31 and then 29 leaves 0,
        // which gives March, day 1.
        while (month < 12 && counter >= daysInMonth[month])
        {
            counter -= daysInMonth[month];
            month++;
        }

        int day = counter + 1; 

        // A negative counter gives negative fields, so the constructor throws and the sentinel is
        // returned.
        try
        {
            return new DateTime(years, month + 1, day, hours, minutes, seconds);
        }
        catch
        {
            return WrongInputDateTime;
        }
        
        
    }
}
