using System;
using System.Configuration;
using System.Data;
using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.Shared.DataAccess;

namespace Example
{
    /// <summary>
    /// A caller's part: builds a DataLib from App.config, hands it to a BL class and prints the
    /// SIP date of the date and fund given on the command line, moved past holidays and weekends.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Example.exe d/M/yyyy [fundID]");
                return 2;
            }
            DateTime date = Convert.ToDateTime(args[0]);
            int fundID = args.Length > 1 ? Convert.ToInt32(args[1]) : 0;
            using (DataLib dataLib = new DataLib(ConfigurationManager.ConnectionStrings["Bralerio"].ConnectionString))
            {
                DataTable holidays = new CommonLibDALFactory(dataLib).GetCommonLibDAL().GetHoliday();
                DateTime sipDate = new NextExecutionDate(dataLib).CheckDate(date, fundID, holidays, true);
                Console.WriteLine("SIP date of fund {0} for {1:dd/MM/yyyy}: {2:dddd dd/MM/yyyy}", fundID, date, sipDate);
            }
            return 0;
        }
    }
}
