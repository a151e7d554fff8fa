using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MF
{
    /// <summary>
    /// The mutual-fund common library's data access.
    /// </summary>
    public interface ICommonLibDAL
    {
        #region Holidays

        DataTable GetHoliday();
        DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable);
        DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable, bool isConsiderSaturdaySundayHoliday);

        #endregion

        #region Part A

        DataTable GetCurrentDBVersion();
        DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion);
        string GetCurrentCheckSum();
        string GetCheckSumData();
        DataTable GetServerHostName();
        DataRow GetSchemeData(int schemeId);
        DataRow GetSchemeData(string scheInfo);
        DataSet GetTheme();
        bool SaveTheme(DataTable themeTable);
        DataTable GetLetterHead();

        #endregion
    }
}
