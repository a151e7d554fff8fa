using System;
using System.Collections.Generic;

namespace Bralerio.Shared
{
    /// <summary>
    /// One dated cash flow of an XIRR: negative for money paid in, positive for money taken out.
    /// </summary>
    public class XIRRValue
    {
        public XIRRValue(DateTime date, double amount)
        {
            Date = date;
            Amount = amount;
        }

        public DateTime Date { get; private set; }

        public double Amount { get; private set; }
    }

    /// <summary>
    /// The cash flows of one XIRR, in any order; several may share a date.
    /// </summary>
    public class XIRRValues : List<XIRRValue>
    {
    }
}
