using System;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Health-insurance quotes, SIP maintenance, model portfolios and recommended funds.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Health Insurance Quotes

        /// <summary>
        /// Saves one quote enquiry with the members of the table's rows and returns its QuotID.
        /// Columns read: GrouID, SumInsu, PoliType (from the first row), MembID (each row).
        /// </summary>
        private int SaveHealInsuQuote(DataTable dtHealInsuQuote)
        {
            DBParameters dbParameters = new DBParameters();
            IDbTransaction trans = null;
            DataRow first = null;
            int quotID = 0;
            try
            {
                if (dtHealInsuQuote == null || dtHealInsuQuote.Rows.Count == 0)
                {
                    return 0;
                }
                first = dtHealInsuQuote.Rows[0];
                foreach (string column in new string[] { "GrouID", "SumInsu", "PoliType" })
                {
                    dbParameters.Add(new DBParameter(column, RowValue(first, column)));
                }
                trans = dataLibrary.Connection.BeginTransaction();
                quotID = Convert.ToInt32(dataLibrary.ExecuteScalar("INSERT INTO HealInsuQuote (GrouID, SumInsu, PoliType) VALUES "
                    + "(@GrouID::int, @SumInsu::numeric, @PoliType::varchar) RETURNING QuotID", dbParameters, trans));
                foreach (DataRow quoteMemb in dtHealInsuQuote.Rows)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("QuotID", quotID));
                    dbParameters.Add(new DBParameter("MembID", RowValue(quoteMemb, "MembID")));
                    dataLibrary.ExecuteNonQuery("INSERT INTO HealInsuQuoteMemb (QuotID, MembID) SELECT @QuotID, @MembID::int "
                        + "WHERE @MembID::int IS NOT NULL ON CONFLICT DO NOTHING", dbParameters, trans);
                }
                trans.Commit();
                return quotID;
            }
            catch
            {
                if (trans != null && trans.Connection != null)
                {
                    trans.Rollback();
                }
                throw;
            }
            finally
            {
                dbParameters = null;
                trans = null;
                first = null;
            }
        }

        /// <summary>
        /// Saves a health-insurance quote enquiry (see InsertHealthInsuQuote); true when saved.
        /// </summary>
        public bool HealthInsuQuote(DataTable dtHealInsuQuote)
        {
            return SaveHealInsuQuote(dtHealInsuQuote) > 0;
        }

        /// <summary>
        /// Inserts a health-insurance quote enquiry, one row per member; returns its QuotID (0
        /// when the table has no rows). Columns read: GrouID, SumInsu, PoliType, MembID.
        /// </summary>
        public int InsertHealthInsuQuote(DataTable dtHealInsuQuote)
        {
            return SaveHealInsuQuote(dtHealInsuQuote);
        }

        /// <summary>
        /// A group's members for a quote and its quotes: Tables[0] MembID, MembName, Gender,
        /// MembBirtDate, Age; Tables[1] QuotID, SumInsu, PoliType, QuotDate, MembCount.
        /// </summary>
        public DataSet GetHealQuoteMemb(int GrouID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", GrouID));
                return dataLibrary.FillDataSet("SELECT MembID, MembName, Gender, MembBirtDate, "
                    + "date_part('year', age(current_date, MembBirtDate))::int AS Age FROM MembMast WHERE GrouID = @GrouID ORDER BY MembID; "
                    + "SELECT q.QuotID, q.SumInsu, q.PoliType, q.QuotDate, (SELECT count(*) FROM HealInsuQuoteMemb m WHERE m.QuotID = q.QuotID) AS MembCount "
                    + "FROM HealInsuQuote q WHERE q.GrouID = @GrouID ORDER BY q.QuotDate DESC, q.QuotID DESC", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        #endregion

        #region SIP Maintenance

        /// <summary>
        /// A folio's fund transactions up to an active SIP's end date: Tables[0] inward,
        /// Tables[1] outward; each TranID, TranDate, TranTypeID, Units, Amount, NAV, SIPID.
        /// </summary>
        public DataSet GetInwardOutwardTransForActiveSIP(int foliID, int fundID, DateTime sipEndDate)
        {
            DBParameters dbParameters = new DBParameters();
            string sql = "SELECT TranID, TranDate, TranTypeID, Units, Amount, NAV, SIPID FROM MFTran WHERE FoliID = @FoliID AND FundID = @FundID "
                + "AND TranDate <= @EndDate AND IsInward = {0} ORDER BY TranDate, TranID";
            try
            {
                dbParameters.Add(new DBParameter("FoliID", foliID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("EndDate", sipEndDate.Date));
                return dataLibrary.FillDataSet(string.Format(sql, 1) + "; " + string.Format(sql, 0), dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Sets the systematic plan of a transaction. Parameters: TranID, SystType (SIP, STP or
        /// SWP), SystID (none = unset). True when the transaction was updated.
        /// </summary>
        public bool UpdateSystematicID(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            string column = null;
            try
            {
                switch (ParamValue(param, "SystType").ToString().Trim().ToUpperInvariant())
                {
                    case "SIP": column = "SIPID"; break;
                    case "STP": column = "STPID"; break;
                    case "SWP": column = "SWPID"; break;
                    default: return false;
                }
                dbParameters.Add(new DBParameter("TranID", ParamValue(param, "TranID")));
                dbParameters.Add(new DBParameter("SystID", ParamValue(param, "SystID")));
                return dataLibrary.ExecuteNonQuery("UPDATE MFTran SET " + column + " = @SystID::int, ModiDate = now() WHERE TranID = @TranID::int", dbParameters) > 0;
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// A SIP's transactions dated after its cease date: Tables[0] TranID, FoliID, FundID,
        /// TranDate, TranTypeID, Units, Amount, NAV.
        /// </summary>
        public DataSet GetSIPTransactions(DateTime ceaseDate, int sipID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("SIPID", sipID));
                dbParameters.Add(new DBParameter("CeasDate", ceaseDate.Date));
                return dataLibrary.FillDataSet("SELECT TranID, FoliID, FundID, TranDate, TranTypeID, Units, Amount, NAV FROM MFTran "
                    + "WHERE SIPID = @SIPID AND TranDate > @CeasDate ORDER BY TranDate, TranID", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Deletes a SIP's transactions dated after its cease date.
        /// </summary>
        public void DeleteSIPTransactions(DateTime ceaseDate, int sipID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("SIPID", sipID));
                dbParameters.Add(new DBParameter("CeasDate", ceaseDate.Date));
                dataLibrary.ExecuteNonQuery("DELETE FROM MFTran WHERE SIPID = @SIPID AND TranDate > @CeasDate", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Marks a SIP ceased on its last debit date (d/M/yyyy text; empty = today), or not
        /// ceased (cease date cleared).
        /// </summary>
        public void UpdateSIPAsCeased(int sipID, string lastDebitDate, bool isSIPCeased)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("SIPID", sipID));
                dbParameters.Add(new DBParameter("CeasDate", !isSIPCeased ? (object)DBNull.Value
                    : string.IsNullOrWhiteSpace(lastDebitDate) ? DateTime.Today : Convert.ToDateTime(lastDebitDate).Date));
                dataLibrary.ExecuteNonQuery("UPDATE SIPMast SET CeasDate = @CeasDate::date WHERE SIPID = @SIPID", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Maps a transaction to a SIP (Type "Map") or takes it off its SIP (Type "UnMap").
        /// </summary>
        public void GetUpdateMappSIPTrans(int TranID, int sipID, string Type)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("TranID", TranID));
                dbParameters.Add(new DBParameter("SIPID", string.Equals(Type, "UnMap", StringComparison.OrdinalIgnoreCase) ? (object)DBNull.Value : sipID));
                dataLibrary.ExecuteNonQuery("UPDATE MFTran SET SIPID = @SIPID::int, ModiDate = now() WHERE TranID = @TranID", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Maps unmapped inward transactions to a SIP (sipID 0 = every SIP) where folio, fund and
        /// amount match and the date lies from the SIP's start to its cease (else end) date.
        /// True when a transaction was mapped.
        /// </summary>
        public bool UpdateSIPMapping(int sipID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("SIPID", sipID));
                return dataLibrary.ExecuteNonQuery("UPDATE MFTran t SET SIPID = s.SIPID, ModiDate = now() FROM SIPMast s "
                    + "WHERE @SIPID IN (0, s.SIPID) AND t.SIPID IS NULL AND t.IsInward = 1 AND t.FoliID = s.FoliID AND t.FundID = s.FundID "
                    + "AND t.Amount = s.Amount AND t.TranDate >= s.StarDate AND t.TranDate <= COALESCE(s.CeasDate, s.EndDate, 'infinity'::date)", dbParameters) > 0;
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// On the caller's transaction: maps the folio's unmapped inward transactions of the fund
        /// of the SIP's amount, dated from its start to its cease (else end) date (only those of the
        /// upload tranUploadFileLogID when one is given) to the SIP, and stamps the SIP with its
        /// upload sipMasterUploadFileLogID when one is given. Does not commit.
        /// </summary>
        public void UpdateSIPMappedData(System.Data.IDbTransaction trans, int sipID, int foliID, int fundID, string sipMasterUploadFileLogID, string tranUploadFileLogID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("SIPID", sipID));
                dbParameters.Add(new DBParameter("FoliID", foliID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("SIPUploID", string.IsNullOrEmpty(sipMasterUploadFileLogID) ? null : sipMasterUploadFileLogID));
                dbParameters.Add(new DBParameter("TranUploID", string.IsNullOrEmpty(tranUploadFileLogID) ? null : tranUploadFileLogID));
                dataLibrary.ExecuteNonQuery("UPDATE MFTran t SET SIPID = s.SIPID, ModiDate = now() FROM SIPMast s WHERE s.SIPID = @SIPID "
                    + "AND t.FoliID = @FoliID AND t.FundID = @FundID AND t.SIPID IS NULL AND t.IsInward = 1 AND t.TranDate >= s.StarDate "
                    + "AND t.Amount = s.Amount AND t.TranDate <= COALESCE(s.CeasDate, s.EndDate, 'infinity'::date) "
                    + "AND (@TranUploID::varchar IS NULL OR t.UploFileLogID = @TranUploID::varchar); "
                    + "UPDATE SIPMast SET UploFileLogID = COALESCE(@SIPUploID::varchar, UploFileLogID) WHERE SIPID = @SIPID", dbParameters, trans);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        #endregion

        #region Model Portfolio

        /// <summary>
        /// A model portfolio's master row (ModelID, ModelName, ModelDesc, ModiDate); for an id
        /// that has none (or no id), a new detached row of that table to fill in.
        /// </summary>
        public DataRow GetMasterRow(object quotationID)
        {
            DBParameters dbParameters = new DBParameters();
            DataTable master = null;
            try
            {
                dbParameters.Add(new DBParameter("ModelID", ObjectID(quotationID)));
                master = dataLibrary.FillDataTable("SELECT ModelID, ModelName, ModelDesc, ModiDate FROM ModePortMast WHERE ModelID = @ModelID", dbParameters);
                return master.Rows.Count > 0 ? master.Rows[0] : master.NewRow();
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
                master = null;
            }
        }

        /// <summary>
        /// Saves a model portfolio: detailRow is its master row (ModelID none or 0 = a new one;
        /// ModelName, ModelDesc), detailData.Tables[0] its funds (FundID, AlloPerc), which replace
        /// the saved ones. Returns the ModelID.
        /// </summary>
        public int SaveModelPortFolio(DataRow detailRow, DataSet detailData)
        {
            DBParameters dbParameters = new DBParameters();
            IDbTransaction trans = null;
            int modelID = 0;
            try
            {
                modelID = ObjectID(RowValue(detailRow, "ModelID"));
                dbParameters.Add(new DBParameter("ModelID", modelID));
                dbParameters.Add(new DBParameter("ModelName", RowValue(detailRow, "ModelName")));
                dbParameters.Add(new DBParameter("ModelDesc", RowValue(detailRow, "ModelDesc")));
                trans = dataLibrary.Connection.BeginTransaction();
                if (modelID == 0)
                {
                    modelID = Convert.ToInt32(dataLibrary.ExecuteScalar("INSERT INTO ModePortMast (ModelName, ModelDesc) VALUES "
                        + "(@ModelName::varchar, @ModelDesc::varchar) RETURNING ModelID", dbParameters, trans));
                }
                else
                {
                    dataLibrary.ExecuteNonQuery("UPDATE ModePortMast SET ModelName = @ModelName::varchar, ModelDesc = @ModelDesc::varchar, "
                        + "ModiDate = now() WHERE ModelID = @ModelID; DELETE FROM ModePortDeta WHERE ModelID = @ModelID", dbParameters, trans);
                }
                if (detailData != null && detailData.Tables.Count > 0)
                {
                    foreach (DataRow detail in detailData.Tables[0].Rows)
                    {
                        if (detail.RowState == DataRowState.Deleted)
                        {
                            continue;
                        }
                        dbParameters = new DBParameters();
                        dbParameters.Add(new DBParameter("ModelID", modelID));
                        dbParameters.Add(new DBParameter("FundID", detail["FundID"]));
                        dbParameters.Add(new DBParameter("AlloPerc", detail["AlloPerc"]));
                        dataLibrary.ExecuteNonQuery("INSERT INTO ModePortDeta (ModelID, FundID, AlloPerc) VALUES (@ModelID, @FundID::int, @AlloPerc::numeric)",
                            dbParameters, trans);
                    }
                }
                trans.Commit();
                return modelID;
            }
            catch
            {
                if (trans != null && trans.Connection != null)
                {
                    trans.Rollback();
                }
                throw;
            }
            finally
            {
                dbParameters = null;
                trans = null;
            }
        }

        /// <summary>
        /// A model portfolio's funds: ModelID, ModelName, FundID, FundFullName, AMCID, AMCName,
        /// AlloPerc.
        /// </summary>
        public DataTable GetModelPortFolio(int ModelId)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ModelID", ModelId));
                return dataLibrary.FillDataTable("SELECT p.ModelID, p.ModelName, d.FundID, f.FundFullName, f.AMCID, a.AMCName, d.AlloPerc "
                    + "FROM ModePortMast p JOIN ModePortDeta d ON d.ModelID = p.ModelID JOIN FundMast f ON f.FundID = d.FundID "
                    + "JOIN AMCMast a ON a.AMCID = f.AMCID WHERE p.ModelID = @ModelID ORDER BY d.AlloPerc DESC, f.FundFullName", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Deletes a model portfolio with its funds; true when it existed.
        /// </summary>
        public bool DeleteModelDetail(Object ModelID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ModelID", ObjectID(ModelID)));
                return dataLibrary.ExecuteNonQuery("DELETE FROM ModePortMast WHERE ModelID = @ModelID", dbParameters) > 0;
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        #endregion

        #region Recommended Funds

        /// <summary>
        /// Saves the recommended list. Columns read: FundID, Remarks, RecoDate (none = today).
        /// A fund already on the list gets the new remarks and date.
        /// </summary>
        public void SaveRecommendedFunds(DataTable dtSaveRecommended)
        {
            DBParameters dbParameters = null;
            try
            {
                foreach (DataRow recommended in dtSaveRecommended.Rows)
                {
                    dbParameters = new DBParameters();
                    foreach (string column in new string[] { "FundID", "Remarks", "RecoDate" })
                    {
                        dbParameters.Add(new DBParameter(column, RowValue(recommended, column)));
                    }
                    dataLibrary.ExecuteNonQuery("INSERT INTO RecoFund (FundID, Remarks, RecoDate) VALUES (@FundID::int, @Remarks::varchar, "
                        + "COALESCE(@RecoDate::date, current_date)) ON CONFLICT (FundID) DO UPDATE SET Remarks = EXCLUDED.Remarks, "
                        + "RecoDate = EXCLUDED.RecoDate", dbParameters);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Recommended funds (RecodFundID none or 0 = all): Tables[0] RecoFundID, FundID,
        /// FundFullName, AMCID, AMCName, FundCateID, FundCateName, Remarks, RecoDate.
        /// </summary>
        public DataSet GetRecoFund(object RecodFundID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("RecoFundID", ObjectID(RecodFundID)));
                return dataLibrary.FillDataSet("SELECT r.RecoFundID, r.FundID, f.FundFullName, f.AMCID, a.AMCName, f.FundCateID, c.FundCateName, "
                    + "r.Remarks, r.RecoDate FROM RecoFund r JOIN FundMast f ON f.FundID = r.FundID JOIN AMCMast a ON a.AMCID = f.AMCID "
                    + "LEFT JOIN FundCate c ON c.FundCateID = f.FundCateID WHERE @RecoFundID IN (0, r.RecoFundID) "
                    + "ORDER BY a.AMCName, f.FundFullName", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Takes funds off the recommended list. Column read: RecoFundID, else FundID.
        /// </summary>
        public void DeleteRecommendedFund(DataTable dtDeleteRecommended)
        {
            DBParameters dbParameters = null;
            try
            {
                foreach (DataRow recommended in dtDeleteRecommended.Rows)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("RecoFundID", RowValue(recommended, "RecoFundID")));
                    dbParameters.Add(new DBParameter("FundID", RowValue(recommended, "FundID")));
                    dataLibrary.ExecuteNonQuery("DELETE FROM RecoFund WHERE RecoFundID = @RecoFundID::int "
                        + "OR (@RecoFundID::int IS NULL AND FundID = @FundID::int)", dbParameters);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The AMCs of the recommended funds whose name contains AMCName (empty = all): AMCID,
        /// AMCName, AMCShorName, RecoFundCount.
        /// </summary>
        public DataTable GetAMCListInfo(string AMCName)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("AMCName", AMCName ?? ""));
                return dataLibrary.FillDataTable("SELECT a.AMCID, a.AMCName, a.AMCShorName, count(*) AS RecoFundCount FROM RecoFund r "
                    + "JOIN FundMast f ON f.FundID = r.FundID JOIN AMCMast a ON a.AMCID = f.AMCID "
                    + "WHERE a.AMCName ILIKE '%' || @AMCName::text || '%' GROUP BY a.AMCID, a.AMCName, a.AMCShorName ORDER BY a.AMCName", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        #endregion
    }
}
