using System;
using System.Linq;

namespace Bralerio.Shared
{
    /// <summary>
    /// Financial functions of the application.
    /// </summary>
    public class Financial
    {
        #region Private Variables

        private const double Tolerance = 1e-10;
        private const int MaxIterations = 200;

        #endregion

        #region Public Functions

        /// <summary>
        /// The annual rate, in percent (12 for 12%), at which the present value of the dated flows
        /// is zero, each flow discounted by (1 + rate) ^ (days since the earliest flow / 365); the
        /// callers round it to 2 places beside absolute returns in percent. Flows of only one sign
        /// have no such rate, and give 0.
        /// </summary>
        public double XIRR(XIRRValues values)
        {
            return Rate(values) * 100;
        }

        #endregion

        #region Private Functions

        private static double Rate(XIRRValues values)
        {
            if (!values.Any(v => v.Amount < 0) || !values.Any(v => v.Amount > 0))
            {
                return 0;
            }
            DateTime firstDate = values.Min(v => v.Date).Date;
            double[] years = values.Select(v => (v.Date.Date - firstDate).TotalDays / 365.0).ToArray();
            double[] amounts = values.Select(v => v.Amount).ToArray();

            // Newton's method from 10%; when it leaves the domain or does not settle, bisection
            // over a bracket where the present value changes sign.
            double rate = 0.1;
            for (int iteration = 0; iteration < MaxIterations && rate > -1; iteration++)
            {
                double value = PresentValue(rate, years, amounts);
                double slope = Derivative(rate, years, amounts);
                if (slope == 0 || double.IsNaN(value) || double.IsInfinity(value))
                {
                    break;
                }
                double next = rate - value / slope;
                if (Math.Abs(next - rate) < Tolerance)
                {
                    return next;
                }
                rate = next;
            }
            return Bisection(years, amounts);
        }

        private static double PresentValue(double rate, double[] years, double[] amounts)
        {
            double total = 0;
            for (int index = 0; index < amounts.Length; index++)
            {
                total += amounts[index] / Math.Pow(1 + rate, years[index]);
            }
            return total;
        }

        private static double Derivative(double rate, double[] years, double[] amounts)
        {
            double total = 0;
            for (int index = 0; index < amounts.Length; index++)
            {
                total -= years[index] * amounts[index] / Math.Pow(1 + rate, years[index] + 1);
            }
            return total;
        }

        /// <summary>
        /// Bisection between just above -100% and a rate high enough for the sign to change;
        /// 0 when no bracket is found.
        /// </summary>
        private static double Bisection(double[] years, double[] amounts)
        {
            double low = -0.999999, high = 1;
            double lowValue = PresentValue(low, years, amounts);
            while (Math.Sign(PresentValue(high, years, amounts)) == Math.Sign(lowValue) && high < 1e6)
            {
                high *= 2;
            }
            if (Math.Sign(PresentValue(high, years, amounts)) == Math.Sign(lowValue))
            {
                return 0;
            }
            for (int iteration = 0; iteration < 1000 && high - low > Tolerance; iteration++)
            {
                double middle = (low + high) / 2;
                if (Math.Sign(PresentValue(middle, years, amounts)) == Math.Sign(lowValue))
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            return (low + high) / 2;
        }

        #endregion
    }
}
