/*
 * Exercises the insurance calculators against the test database. Each test inserts its own
 * insurer, product and rate rows through Database.Exec, builds a CalculatorBLMI or
 * ULIPCalculatorBLMI on a new DataLib, and checks dates, rates, schedules and ULIP projections
 * against worked figures. Product, Policy and ULIPProduct build the common inputs. The Database
 * collection creates the schema once for the whole collection, so rows added by one test remain
 * for the next. For that reason every product and rule here carries an ID of its own in the 4000
 * range.
 */
using System;
using System.Data;
using System.Globalization;
using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Xunit;

namespace Bralerio.Tests
{
    /// <summary>
    /// The insurance calculators: CalculatorBLMI, ProductCashFlowHMI (through it) and
    /// ULIPCalculatorBLMI. IDs 4000-4999.
    /// </summary>
    [Collection("Database")]
    public class MICalculatorTests
    {
        /// <summary>
        /// Insurer 4001, product groups 3 (RTD3) and 70, and the product with the given
        /// calculator columns.
        /// </summary>
        private static void Product(int prodID, int prodGrouID, string columns = "", string values = "")
        {
            // The column and value fragments each start with a comma so they append straight after
            // ProdGrouId and the group ID, and both must list the same number of items in the same
            // order. Insurer and groups use ON CONFLICT DO NOTHING so every call can add them
            // again. The product row has no such clause, and every test here passes a product ID
            // no other test uses.
            Database.Exec("INSERT INTO InsuMast (InsuID, InsuName) VALUES (4001, 'Insurer 4001') ON CONFLICT DO NOTHING;"
                + "INSERT INTO ProdGrou (ProdGrouId, ProdGrouName) VALUES (3, 'RTD3'), (70, 'Endowment') ON CONFLICT DO NOTHING;"
                + "INSERT INTO ProdMast (ProdID, InsuID, ProdName, ProdGrouId" + columns + ") VALUES ("
                + prodID + ", 4001, 'Plan " + prodID + "', " + prodGrouID + values + ")");
        }

        /// <summary>
        /// A fresh CalculatorBLMI on a new DataLib each call; some tests build one per assertion.
        /// </summary>
        private static CalculatorBLMI Calculator()
        {
            return new CalculatorBLMI(Database.NewDataLib());
        }

        private static ULIPCalculatorBLMI ULIPCalculator()
        {
            return new ULIPCalculatorBLMI(Database.NewDataLib());
        }

        /// <summary>
        /// A policy row as a policy screen hands it over.
        /// </summary>
        private static DataRow Policy(int prodID, DateTime commDate, int term, int premTerm, string paymMode, double sumAssu,
            double basiPrem, int poliYear = 1, DateTime? birthDate = null)
        {
            // The column names and types are the ones the calculators read. Their order matters
            // because Rows.Add below fills values by position.
            DataTable policy = new DataTable();
            foreach (string column in new[] { "ProdID", "InsuID", "PoliKey", "PoliYear", "Term", "PremTerm" })
            {
                policy.Columns.Add(column, typeof(int));
            }
            foreach (string column in new[] { "SumAssu", "AnnuPrem", "BasiPrem", "ExtrPrem", "TotaRidePrem" })
            {
                policy.Columns.Add(column, typeof(double));
            }
            policy.Columns.Add("CommDate", typeof(DateTime));
            policy.Columns.Add("MembBirtDate", typeof(DateTime));
            policy.Columns.Add("PaymMode", typeof(string));
            policy.Columns.Add("TaxBene", typeof(string));
            // Values follow column order: PoliKey repeats the product ID, AnnuPrem and BasiPrem
            // both take basiPrem, ExtrPrem is 100, TotaRidePrem is 50, and a missing birth date
            // becomes 1 June 1985.
            return policy.Rows.Add(prodID, 4001, prodID, poliYear, term, premTerm, sumAssu, basiPrem, basiPrem, 100, 50,
                commDate, birthDate ?? new DateTime(1985, 6, 1), paymMode, "80C");
        }

        #region Features

        [Fact]
        public void PolicyDatesFollowTheCommencementDayAndMode()
        {
            CalculatorBLMI calculator = Calculator();
            DateTime commDate = new DateTime(2020, 1, 31);

            // From 31 Jan, three months on gives 30 Apr because April has no 31st, yet four months
            // gives 31 May. Each date is counted from the commencement day, not from the clamped
            // date before it.
            Assert.Equal(new DateTime(2020, 4, 30), calculator.FUPDateAdvance(commDate, commDate, DateTime.MaxValue, "M", 3));
            Assert.Equal(new DateTime(2020, 5, 31), calculator.FUPDateAdvance(commDate, commDate, DateTime.MaxValue, "M", 4));
            Assert.Equal(new DateTime(2020, 4, 5), calculator.FUPDateAdvance(new DateTime(2020, 1, 5), new DateTime(2020, 1, 5), DateTime.MaxValue, "Q", 1));
            // Going back a quarter from 15 Apr lands on 15 Jan. From 15 Mar it would fall in
            // December, yet the expected result is still 15 Jan, the commencement date passed
            // first.
            Assert.Equal(new DateTime(2020, 1, 15), calculator.FUPDateDeduct(new DateTime(2020, 1, 15), new DateTime(2020, 4, 15), DateTime.MaxValue, "Q"));
            Assert.Equal(new DateTime(2020, 1, 15), calculator.FUPDateDeduct(new DateTime(2020, 1, 15), new DateTime(2020, 3, 15), DateTime.MaxValue, "Q"));
            // A year from 29 Feb 2020 ends on 28 Feb 2021, as 2021 has no 29 Feb.
            Assert.Equal(new DateTime(2021, 2, 28), calculator.GetPremEndDate(new DateTime(2020, 2, 29), 1));
            // Ten years half-yearly is twenty payments, so the last is nineteen half-years (114
            // months) after 10 Jan 2020, which is 10 Jul 2029. Mode S gives the commencement date
            // itself.
            Assert.Equal(new DateTime(2029, 7, 10), calculator.GetLastPremPayDate(new DateTime(2020, 1, 10), "H", 10));
            Assert.Equal(new DateTime(2020, 1, 10), calculator.GetLastPremPayDate(new DateTime(2020, 1, 10), "S", 10));
            Assert.Equal(new DateTime(2035, 1, 10), calculator.GetMaturityDate(new DateTime(2020, 1, 10), 15));
            // Month 13 yields 0 rather than an exception.
            Assert.Equal(new[] { 29, 28, 30, 0 }, new[] { calculator.GetEndOfMonth(2, 2024), calculator.GetEndOfMonth(2, 2023),
                calculator.GetEndOfMonth(4, 2023), calculator.GetEndOfMonth(13, 2023) });
            Assert.False(calculator.IsDayExistInMonth(29, 2, 2023));
            Assert.True(calculator.IsDayExistInMonth(31, 12, 2023));
            // One character per month from January, with '*' in months that carry a premium:
            // quarterly from March marks March, June, September and December.
            Assert.Equal("  *  *  *  *", calculator.GetPremMonthString(new DateTime(2020, 3, 10), "Q"));
        }

        [Fact]
        public void AgeFollowsTheProductsBirthdayRule()
        {
            // Only AgeCalcBase is set, and 'N' and 'L' give different ages for the same dates.
            Product(4002, 70, ", AgeCalcBase", ", 'N'");
            Product(4003, 70, ", AgeCalcBase", ", 'L'");
            DateTime dob = new DateTime(1990, 3, 1), calcDate = new DateTime(2020, 10, 15);

            // Born 1 Mar 1990 and measured on 15 Oct 2020, the member has lived 30 years and about
            // 7.5 months. Under 'N' the flag switches the answer between 31 and 30. Under 'L' it
            // is the 30 completed years, and 29 on 29 Feb 2020, a day before the 30th birthday.
            Assert.Equal(31, Calculator().GetAge(4002, true, calcDate, dob));
            Assert.Equal(30, Calculator().GetAge(4002, false, calcDate, dob));
            Assert.Equal(30, Calculator().GetAge(4003, true, calcDate, dob));
            Assert.Equal(29, Calculator().GetAge(4003, true, new DateTime(2020, 2, 29), dob));
        }

        [Fact]
        public void CashFlowRuleOfAProductGivesTheDatedPayouts()
        {
            // The product points at rule 4100 through CashFlowRuleID, which
            // GetProductCashFlowRuleID reads back.
            Product(4004, 70, ", CashFlowRuleID", ", 4100");
            // 10% of SA every 5 years from the 5th to maturity; a row for terms of 20 and more does not hold.
            Database.Exec("INSERT INTO ProdCashFlowRule (CashFlowRuleID, CashFlowType, CashFlowDesc, TermFrom, AmouReceFromYear, AmouReceFromYearOf,"
                + " AmouReceUptoYear, AmouReceUptoYearOf, Intervals, AmtExpePerOf, AmtExpePer) VALUES"
                + " (4100, 'SB', 'Survival Benefit', NULL, 5, 1, 0, 3, 5, 0, 10), (4100, 'LA', 'Loyalty Addition', 20, 0, 3, 0, 3, 1, 0, 50)");
            CalculatorBLMI calculator = Calculator();

            int ruleID = calculator.GetProductCashFlowRuleID(4004);
            // With term and premium term 15 and sum assured 100000, the survival benefit falls in
            // years 5, 10 and 15. That gives three rows of 10% of 100000 = 10000 each, the last on
            // 10 Apr 2035, fifteen years after commencement.
            DataTable cashFlow = calculator.GetPolicyCashFlow(ruleID, new DateTime(2020, 4, 10), new DateTime(1985, 6, 1), 15, 15, 100000, 5000, "Y");

            Assert.Equal(4100, ruleID);
            Assert.Equal(3, cashFlow.Rows.Count);
            Assert.Equal(new DateTime(2035, 4, 10), cashFlow.Rows[2]["CashFlowDate"]);
            // Amounts come back as Int64 and RowStatus as a byte, so the expected values carry
            // those types to equal the boxed objects.
            Assert.Equal(10000L, cashFlow.Rows[0]["CashFlowAmou"]);
            Assert.Equal("Survival Benefit", cashFlow.Rows[0]["CashFlowDesc"]);
            Assert.Equal((byte)1, cashFlow.Rows[0]["RowStatus"]);
        }

        [Fact]
        public void CommissionRateIsTheLatestSlabThePolicyFits()
        {
            Product(4005, 70);
            Database.Exec("INSERT INTO CommRateMast (CommID, ProdID, InsuID, WEFDate, PoliYearFrom, PoliYearTo, PaymMode, SumFrom, CommRate, TopUpRate) VALUES"
                + " (4051, 4005, 4001, '2015-01-01', 1, 1, NULL, NULL, 20, 1.5), (4052, 4005, 4001, '2018-01-01', 1, 1, 'M|Q', NULL, 25, NULL),"
                + " (4053, 4005, 4001, '2019-01-01', 1, 1, '', 500000, 30, NULL), (4054, 4005, 4001, '2025-01-01', 1, 1, '', NULL, 40, NULL),"
                + " (4055, 4005, 4001, '2015-01-01', 2, 3, '', NULL, 7.5, NULL)");
            DateTime commDate = new DateTime(2020, 6, 1);

            // Take a yearly policy of 100000 from 1 Jun 2020. Slab 4052 lists only M and Q, 4053
            // needs a sum from 500000, and 4054 takes effect in 2025, leaving 4051 at 20. Paid
            // quarterly, 4052 also fits and is later, so the rate is 25. Policy year 2 fits only
            // 4055 at 7.5. A 2014 commencement precedes every slab and gives 0.
            Assert.Equal(20, Calculator().GetCommissionRate(Policy(4005, commDate, 20, 20, "Y", 100000, 10000), "N"));
            Assert.Equal(25, Calculator().GetCommissionRate(Policy(4005, commDate, 20, 20, "Q", 100000, 10000), "N"));
            Assert.Equal(7.5, Calculator().GetCommissionRate(Policy(4005, commDate, 20, 20, "Y", 100000, 10000, 2), "N"));
            Assert.Equal(0, Calculator().GetCommissionRate(Policy(4005, new DateTime(2014, 1, 1), 20, 20, "Y", 100000, 10000), "N"));
        }

        [Fact]
        public void ServiceTaxComesFromTheRateInForce()
        {
            // The rates are a general 12.36 from 2012 and 14 from June 2015, 15 for insurer 4011
            // from June 2015, and 18 for product 4006 from 2016.
            Database.Exec("INSERT INTO ServTaxRate (WEFDate, ProdID, InsuID, TaxRate) VALUES ('2012-04-01', NULL, NULL, 12.36),"
                + " ('2015-06-01', NULL, NULL, 14), ('2015-06-01', NULL, 4011, 15), ('2016-01-01', 4006, NULL, 18)");
            CalculatorBLMI calculator = Calculator();

            // With no product or insurer, the general rate in force applies: 14% of 1000 in July
            // 2015, and 12.36% (123.6) in 2014.
            Assert.Equal(140, calculator.CalcServiceTaxAmt(1000, new DateTime(2015, 7, 1)));
            Assert.Equal(123.6, calculator.CalcServiceTaxAmt(1000, new DateTime(2014, 1, 1)));
            // In July 2015 product 4006's rate is not yet in force, so insurer 4011's 15 applies.
            // From February 2016 the product rate 18 wins over the insurer one. Unknown IDs fall
            // back to the general 14.
            Assert.Equal(15, calculator.GetServiceTaxRate(new DateTime(2015, 7, 1), 4006, 4011));
            Assert.Equal(18, calculator.GetServiceTaxRate(new DateTime(2016, 2, 1), 4006, 4011));
            Assert.Equal(14, calculator.GetServiceTaxRate(new DateTime(2015, 7, 1), 4999, 4999));
        }

        [Fact]
        public void PremiumScheduleHasOneRowPerInstalmentWithItsTax()
        {
            // Tax for this product is 14% from 2019, which covers every 2020 and 2021 instalment.
            Product(4007, 70, ", LookUpID, ModeAllo", ", 100, 'R'");
            Database.Exec("INSERT INTO ServTaxRate (WEFDate, ProdID, InsuID, TaxRate) VALUES ('2019-01-01', 4007, NULL, 14)");

            DataTable schedule = Calculator().GeneratePolicyPremiumSchedule(Policy(4007, new DateTime(2020, 1, 31), 10, 2, "Q", 100000, 1000));

            Assert.Equal("PolicyPremiumSchedule", schedule.TableName);
            // A premium term of 2 paid quarterly gives 8 instalments. The 31 Jan day is clamped to
            // 30 Apr and comes back as 31 Oct 2021, as in the date test.
            Assert.Equal(8, schedule.Rows.Count);
            Assert.Equal(new DateTime(2020, 4, 30), schedule.Rows[1]["DueDate"]);
            Assert.Equal(new DateTime(2021, 10, 31), schedule.Rows[7]["DueDate"]);
            // A mode with no period between instalments gives one row, as a single premium does.
            Assert.Equal(1, Calculator().GeneratePolicyPremiumSchedule(Policy(4007, new DateTime(2020, 1, 31), 10, 2, "q", 100000, 1000)).Rows.Count);
            // The commissionable premium 1150 is the basic 1000 plus the extra 100 and rider 50
            // that Policy sets. The annual 4600 is four quarterly 1150s.
            Assert.Equal(1150.0, schedule.Rows[0]["Commissionable Premium"]);
            Assert.Equal(1035.0, schedule.Rows[0]["Installment Premium"]);
            Assert.Equal(4600.0, schedule.Rows[0]["Annual Premium"]);
        }

        [Fact]
        public void ULIPChargesAreSpreadOverThePolicy()
        {
            ULIPProduct(4008);
            ULIPCalculatorBLMI ulip = ULIPCalculator();
            DateTime commDate = new DateTime(2021, 1, 5);

            // Two years of monthly rows gives 24. Months 1 to 12 take the 100 charge and month 13
            // falls in the 60 band, which leaves 49940 invested from the 50000 premium.
            DataTable admin = ulip.GetPolicyAdminCharges(4008, commDate, 2, 5, "", "Y", 50000, 500000);
            // Five paying years half-yearly gives 10 rows six months apart. 5% of 50000 is 2500 in
            // year one, then 2% is 1000 from the third row, the first of year two.
            DataTable allocation = ulip.GetPremAllocDeduction(4008, commDate, 10, 5, 500000, 50000, "H", commDate);
            DataTable mortality = ulip.GetMortalityCharges(4008, commDate, "M", new DateTime(1990, 6, 1), "Y", 500000, 3, 3);

            Assert.Equal(24, admin.Rows.Count);
            Assert.Equal(new DateTime(2021, 2, 5), admin.Rows[1]["CalcDate"]);
            Assert.Equal(new object[] { 100.0, 60.0, 49940.0 }, new[] { admin.Rows[0]["Deduction"], admin.Rows[12]["Deduction"], admin.Rows[12]["InvestedAmt"] });
            Assert.Equal(10, allocation.Rows.Count);
            Assert.Equal(new DateTime(2021, 7, 5), allocation.Rows[1]["CalcDate"]);
            Assert.Equal(new object[] { 2500.0, 2500.0, 1000.0 }, new[] { allocation.Rows[0]["Deduction"], allocation.Rows[1]["Deduction"], allocation.Rows[2]["Deduction"] });
            // Someone born 1 Jun 1990 is 30 on 5 Jan 2021, and the age rises by one each policy
            // year, returned as Int16. The year-two charge is the male rate at 31: 1.0 + 1/10 =
            // 1.1 per thousand.
            Assert.Equal(new object[] { (short)30, (short)31, (short)32 }, new[] { mortality.Rows[0]["Age"], mortality.Rows[1]["Age"], mortality.Rows[2]["Age"] });
            Assert.Equal(1.1, (double)mortality.Rows[1]["Charge"], 6);
            // No rate for age 19 in the first year: the second year still reads age 20.
            mortality = ulip.GetMortalityCharges(4008, commDate, "M", new DateTime(2001, 6, 1), "Y", 500000, 3, 3);
            Assert.Equal(new object[] { (short)2, (short)20, (short)3 }, new[] { mortality.Rows[0]["PoliYear"], mortality.Rows[0]["Age"], mortality.Rows[1]["PoliYear"] });
            // A flat 100 rising by 10 each 1 Jan.
            Product(4031, 70);
            Database.Exec("INSERT INTO PoliAdminChar (ProdID, CharStarDate, CharEndDate, Mode, PaymMode, SumFrom, SumTo, PremFrom, PremTo, TermFrom, TermTo,"
                + " PPTFrom, PPTTo, InitCharFromMont, InitCharToMont, InitChar, InitCharUnit, IncrMode, IncrRate, IncrUnit) VALUES"
                + " (4031, '2000-01-01', '9999-12-31', 'R', 'YHQM', 0, 99999999, 0, 99999999, 1, 30, 1, 30, 0, 0, 100, 'R', 'C', 10, 'R')");
            admin = ulip.GetPolicyAdminCharges(4031, commDate, 3, 3, "", "Y", 50000, 500000);
            Assert.Equal(new object[] { 100.0, 110.0, 120.0 }, new[] { admin.Rows[0]["Deduction"], admin.Rows[12]["Deduction"], admin.Rows[24]["Deduction"] });
        }

        [Fact]
        public void BenefitIllustrationProjectsTheFundMonthByMonth()
        {
            ULIPProduct(4009);
            // Charges run in RuleOrde order A, D, R, F, G, and service tax is added only on A.
            Database.Exec("INSERT INTO UlipCalcRule (ProdID, RuleOrde, CharID, AddServTax) VALUES (4009, 1, 'A', true), (4009, 2, 'D', false),"
                + " (4009, 3, 'R', false), (4009, 4, 'F', false), (4009, 5, 'G', false);"
                + "INSERT INTO FundManaChar (ProdID, FundID, CharStarDate, CharEndDate, PremFrom, Charges) VALUES (4009, 4090, '2000-01-01', '9999-12-31', NULL, 1.35),"
                + " (4009, 4092, '2000-01-01', '9999-12-31', NULL, 0.75), (4009, 4092, '2010-01-01', '9999-12-31', 100000, 0.5)");
            // The fund split is 60/40 between 4090 and 4092. The expected figure uses 4092's 0.75
            // rather than the 0.5 row starting at 100000, since the premium is 50000. The weighted
            // charge is 0.6 × 1.35 + 0.4 × 0.75 = 1.11%.
            DataTable funds = new DataTable();
            funds.Columns.Add("FundID", typeof(int));
            funds.Columns.Add("Allocation", typeof(decimal));
            funds.Rows.Add(4090, 60m);
            funds.Rows.Add(4092, 40m);

            // The 18 and 8 match the figures checked below: 450 is 18% of the 2500 allocation
            // charge, and growth is 8% a year.
            DataSet illustration = ULIPCalculator().GetUlipBenefitIllustration(4009, new DateTime(1990, 6, 1), "M", new DateTime(2021, 1, 5),
                10, 5, 500000, 50000, "Y", 18, 8, funds.DefaultView, 0);

            DataTable months = illustration.Tables["UlipIllustration"];
            Assert.Equal(3, illustration.Tables.Count);
            // Ten years of months gives 120 rows. Row 0 carries the yearly premium, the 5%
            // allocation charge of 2500, 18% tax on it, 100 admin, and a sum at risk equal to the
            // 500000 sum assured.
            Assert.Equal(120, months.Rows.Count);
            Assert.Equal(new object[] { 50000.0, 2500.0, 450.0, 100.0, 500000.0 }, new[] { months.Rows[0]["Premium"], months.Rows[0]["PremAlloDeduction"],
                months.Rows[0]["STOnPremAllo"], months.Rows[0]["PoliAdminDeduction"], months.Rows[0]["SumAtRisk"] });
            // 47050 after allocation and its tax, less admin 100, mortality 500000 × 1.1 ‰ / 12, fund charges
            // (60% at 1.35, 40% at 0.75: 1.11%) / 12 and growth at 8% a year.
            double fund = 47050 - 100 - Math.Round(500000 * 1.1 * .001 / 12, 6);
            // The expected value applies each charge and then growth in sequence, rounding each
            // step to six places, so only four places are compared. Growth uses the monthly rate
            // 1.08^(1/12) − 1, not 8% divided by 12.
            fund -= Math.Round(fund * 0.0111 / 12, 6);
            fund += Math.Round(fund * (Math.Pow(1.08, 1 / 12.0) - 1), 6);
            Assert.Equal(Math.Round(fund, 4), Math.Round((double)months.Rows[0]["FundValue"], 4));
            // In yearly mode month 2 has no premium, and month 13 starts year two with the 2%
            // charge of 1000.
            Assert.Equal(0.0, months.Rows[1]["Premium"]);
            Assert.Equal(1000.0, months.Rows[12]["PremAlloDeduction"]);
            // The other two tables have 5 and 10 rows, equal to the premium term and the term
            // passed in.
            Assert.Equal(5, illustration.Tables[1].Rows.Count);
            Assert.Equal(10, illustration.Tables[2].Rows.Count);
        }

        [Fact]
        public void FundPerformanceAndProductAdditionsAreRead()
        {
            Product(4010, 70, ", CashFlowRuleID", ", 4200");
            Database.Exec("INSERT INTO FundPerf (FundID, PerfMonth, Perf) VALUES (4091, 12, 9.5);"
                + "INSERT INTO ProdCashFlowRule (CashFlowRuleID, CashFlowType, CashFlowDesc, AmouReceFromYear, AmouReceFromYearOf,"
                + " AmouReceUptoYear, AmouReceUptoYearOf, Intervals, AmtExpePerOf, AmtExpePer) VALUES"
                + " (4200, 'GA', 'Guaranteed Addition', 1, 1, 0, 3, 1, 0, 5), (4200, 'MB', 'Maturity Benefit', 0, 3, 0, 3, 1, 0, 100)");
            ULIPCalculatorBLMI ulip = ULIPCalculator();

            // Rule 4200 with term 3 and sum 200000 yields three rows. The last, on 5 Jan 2024,
            // three years after commencement, carries 10000, which is 5% of 200000.
            DataTable additions = ulip.GetProdCashFlow(4010, new DateTime(2021, 1, 5), new DateTime(1990, 6, 1), 3, 3, 200000, 20000, "Y");

            // Performance comes back as a decimal, and a month with no row (36) gives null rather
            // than zero.
            Assert.Equal(9.5m, ulip.GetFundPerformance(4091, 12));
            Assert.Null(ulip.GetFundPerformance(4091, 36));
            Assert.Equal(3, additions.Rows.Count);
            Assert.Equal(new DateTime(2024, 1, 5), additions.Rows[2]["CashFlowDate"]);
            Assert.Equal(10000L, additions.Rows[2]["CashFlowAmou"]);
        }

        #endregion

        #region Rules

        [Fact]
        public void TaxIsSplitIntoFirstYearAndRenewalOnlyForOrdinaryPlans()
        {
            // The four plans differ in one setting each: 4021 is plain, 4022 has IsTerm, 4023 has
            // UnitLink, and 4024 is in group 3 with ModeAllo 'S'.
            Product(4021, 70, ", LookUpID, ModeAllo", ", 100, 'R'");
            Product(4022, 70, ", LookUpID, ModeAllo, IsTerm", ", 100, 'R', 1");
            Product(4023, 70, ", LookUpID, ModeAllo, UnitLink", ", 100, 'R', true");
            Product(4024, 3, ", LookUpID, ModeAllo", ", 100, 'S'");
            Database.Exec("INSERT INTO ServTaxRate (WEFDate, ProdID, InsuID, TaxRate) VALUES"
                + " ('2015-01-01', 4021, NULL, 14), ('2015-01-01', 4022, NULL, 14), ('2015-01-01', 4023, NULL, 14), ('2015-01-01', 4024, NULL, 14)");
            DateTime commDate = new DateTime(2015, 11, 15);

            Func<int, object[]> taxes = prodID =>
            {
                // Half-yearly from 15 Nov 2015 with basic premium 1000, so rows 0 and 1 fall in
                // the first year and row 2 in the second.
                DataTable schedule = Calculator().GeneratePolicyPremiumSchedule(Policy(prodID, commDate, 5, 2, "H", 100000, 1000));
                return new[] { schedule.Rows[0]["TaxOnPremium"], schedule.Rows[1]["TaxOnPremium"], schedule.Rows[2]["TaxOnPremium"] };
            };

            // For the plain plan, 35 is 3.5% of 1000, a quarter of the 14% rate, in year one, and
            // 17.5 is 1.75%, an eighth, on renewal. The term plan pays the full 14% (140) every
            // time, and the unit-linked plan pays none.
            Assert.Equal(new object[] { 35.0, 35.0, 17.5 }, taxes(4021));
            Assert.Equal(new object[] { 140.0, 140.0, 140.0 }, taxes(4022));
            Assert.Equal(new object[] { 0.0, 0.0, 0.0 }, taxes(4023));
            // Single-allocation RTD plan: the fixed band of 15/11/2015 (3.625%) on the basic premium.
            Assert.Equal(new object[] { 36.25, 36.25, 36.25 }, taxes(4024));
        }

        [Fact]
        public void CommencementDayPastTwelveIsKeptUnderIndianDates()
        {
            // The test expects en-IN as the process culture and stops here under any other.
            Assert.Equal("en-IN", CultureInfo.CurrentCulture.Name);
            ULIPProduct(4030);
            DateTime commDate = new DateTime(2021, 1, 30);

            DataTable admin = ULIPCalculator().GetPolicyAdminCharges(4030, commDate, 1, 5, "", "Y", 50000, 500000);
            DataTable allocation = ULIPCalculator().GetPremAllocDeduction(4030, commDate, 10, 5, 500000, 5000, "M", commDate);

            // Day 30 returns after February, where it is clamped to 28. This holds for both the
            // admin rows and the monthly allocation rows.
            Assert.Equal(new object[] { new DateTime(2021, 1, 30), new DateTime(2021, 2, 28), new DateTime(2021, 3, 30) },
                new[] { admin.Rows[0]["CalcDate"], admin.Rows[1]["CalcDate"], admin.Rows[2]["CalcDate"] });
            Assert.Equal(new object[] { new DateTime(2021, 2, 28), new DateTime(2021, 3, 30) }, new[] { allocation.Rows[1]["CalcDate"], allocation.Rows[2]["CalcDate"] });
        }

        [Fact]
        public void CommissionSlabBoundsAreInclusive()
        {
            Product(4040, 70);
            Database.Exec("INSERT INTO CommRateMast (CommID, ProdID, InsuID, WEFDate, PoliYearFrom, PoliYearTo, SumFrom, SumTo, AgeTo, CommRate) VALUES"
                + " (4041, 4040, 4001, '2015-01-01', 1, 1, NULL, NULL, NULL, 20), (4042, 4040, 4001, '2016-01-01', 1, 1, 500000, 1000000, 45, 30)");
            DateTime commDate = new DateTime(2020, 6, 1);
            // Each call builds a fresh policy from 1 Jun 2020 with the given sum and birth date.
            // Slab 4042 needs a sum of 500000 to 1000000 and an age up to 45.
            Func<double, DateTime, double> rate = (sumAssu, birthDate) =>
                Calculator().GetCommissionRate(Policy(4040, commDate, 20, 20, "Y", sumAssu, 10000, 1, birthDate), "N");

            // Both sum bounds fit slab 4042, while one more or one less falls to 4041's 20. A
            // member born 2 Jun 1974 is still 45 on 1 Jun 2020. A member born 1 Jun 1974 turns 46
            // that day and exceeds AgeTo.
            Assert.Equal(30, rate(500000, new DateTime(1974, 6, 2)));
            Assert.Equal(30, rate(1000000, new DateTime(1974, 6, 2)));
            Assert.Equal(20, rate(499999, new DateTime(1974, 6, 2)));
            Assert.Equal(20, rate(1000001, new DateTime(1974, 6, 2)));
            Assert.Equal(20, rate(500000, new DateTime(1974, 6, 1)));
        }

        #endregion

        /// <summary>
        /// A ULIP product: admin charge 100 a month in year 1 and 60 after, allocation 5% in year 1
        /// and 2% after, mortality per thousand by age (male 1.0 + (age - 30) / 10).
        /// </summary>
        private static void ULIPProduct(int prodID)
        {
            // Every row spans term and premium term 1 to 30 and the modes Y, H, Q and M.
            // generate_series gives one mortality row for each age from 20 to 60, so no rate
            // exists below 20. Dividing by 10.0 keeps the fraction that PostgreSQL integer
            // division would drop.
            Product(prodID, 70);
            Database.Exec("INSERT INTO PoliAdminChar (ProdID, CharStarDate, CharEndDate, Mode, PaymMode, SumFrom, SumTo, PremFrom, PremTo,"
                + " TermFrom, TermTo, PPTFrom, PPTTo, InitCharFromMont, InitCharToMont, InitChar, InitCharUnit) VALUES"
                + " (" + prodID + ", '2000-01-01', '9999-12-31', 'R', 'YHQM', 0, 99999999, 0, 99999999, 1, 30, 1, 30, 1, 12, 100, 'R'),"
                + " (" + prodID + ", '2000-01-01', '9999-12-31', 'R', 'YHQM', 0, 99999999, 0, 99999999, 1, 30, 1, 30, 13, 360, 60, 'R');"
                + "INSERT INTO PremAlloChar (ProdID, CharStarDate, CharEndDate, TermFrom, TermTo, PPTFrom, PPTTo, PremFrom, PremTo,"
                + " PoliYearFrom, PoliYearTo, PaymMode, Mode, AlloChar, Unit) VALUES"
                + " (" + prodID + ", '2000-01-01', '9999-12-31', 1, 30, 1, 30, 0, 99999999, 1, 1, 'YHQM', 'R', 5, 'P'),"
                + " (" + prodID + ", '2000-01-01', '9999-12-31', 1, 30, 1, 30, 0, 99999999, 2, 30, 'YHQM', 'R', 2, 'P');"
                + "INSERT INTO MortRate (ProdID, CharStarDate, CharEndDate, Age, SumAtRisk, Unit, FemaChar, MaleChar)"
                + " SELECT " + prodID + ", '2000-01-01', '9999-12-31', a, 2, 'T', 0.8, 1.0 + (a - 30) / 10.0 FROM generate_series(20, 60) a");
        }
    }
}
