using System;

namespace Bralerio.Shared
{
    /// <summary>
    /// Date helpers of the calculators.
    /// </summary>
    public static class DateLibrary
    {
        /// <summary>
        /// Age on asOn of one born on dob: completed years (age last birthday), or, when
        /// nearestBirthday is true, the age at the nearer birthday (a birthday six months or less
        /// ahead counts).
        /// </summary>
        public static int CalculateAge(bool nearestBirthday, DateTime dob, DateTime asOn)
        {
            DateTime onDate = nearestBirthday ? asOn.Date.AddMonths(6) : asOn.Date;
            int age = onDate.Year - dob.Year;
            if (dob.Date > onDate.AddYears(-age))
            {
                age--;
            }
            return age;
        }
    }
}
