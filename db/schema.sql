-- Tables of the data layer, in their plainest form: the columns the code reads or writes.
-- Names are written unquoted, so PostgreSQL folds them to lower case.

-- Holidays: FundID NULL is a holiday for every fund.
CREATE TABLE Holiday (HoliID serial PRIMARY KEY, HoliDate date NOT NULL, FundID int);

-- Users, dashboard widgets and widget templates.
CREATE TABLE UserMaster (UserID serial PRIMARY KEY, UserName varchar(100) NOT NULL, IsGDriveConfigured boolean NOT NULL DEFAULT false);
CREATE TABLE WidgetMaster (WidgID serial PRIMARY KEY, WidgName varchar(100) NOT NULL, WidgTitle varchar(100), WidgSett text, WidgThumb varchar(300), CBy int, MBy int, MDate timestamp);
CREATE TABLE WidgTempMast (TempID serial PRIMARY KEY, TempName varchar(100) NOT NULL);
CREATE TABLE WidgTempMapp (TempID int NOT NULL, WidgID int NOT NULL, WidgOrde int NOT NULL, UserID int NOT NULL);

-- Commission receivable of insurance policies.
CREATE TABLE CommRece (CommReceID serial PRIMARY KEY, PoliKey int NOT NULL, DueDate date NOT NULL,
    PremAmou numeric(18,2) NOT NULL, CommRate numeric(9,4) NOT NULL, CommAmou numeric(18,2) NOT NULL);

-- ===== Core tables shared by MF and MI =====

-- Groups (families) and their members (customers).
CREATE TABLE GrouMast (GrouID serial PRIMARY KEY, GrouCode varchar(20) NOT NULL UNIQUE, GrouName varchar(100) NOT NULL,
    HeadMembID int);
CREATE TABLE MembMast (MembID serial PRIMARY KEY, GrouID int REFERENCES GrouMast, MembName varchar(100) NOT NULL,
    ShorName varchar(30), MembBirtDate date, Gender char(1), Addr1 varchar(200), Addr2 varchar(200), City varchar(50),
    PinCode varchar(10), EmaiID varchar(100), MobiNumb varchar(20), PAN varchar(10));

-- ===== Mutual funds: AMCs, funds, folios, NAVs, transactions, SIP/STP/SWP plans, user settings =====

-- AMCs, fund categories (FundCateID 2 = liquid), fund types, fund classes and funds.
CREATE TABLE AMCMast (AMCID serial PRIMARY KEY, AMCName varchar(100) NOT NULL, AMCShorName varchar(30));
CREATE TABLE FundCate (FundCateID int PRIMARY KEY, FundCateName varchar(50) NOT NULL);
-- EquiType: equity ('Q') or non-equity ('N'), for XIRR by fund type.
CREATE TABLE FundType (FundTypeID int PRIMARY KEY, FundTypeName varchar(50) NOT NULL, EquiType char(1));
CREATE TABLE FundClas (FundClasID int PRIMARY KEY, FundClasName varchar(50) NOT NULL);
CREATE TABLE FundMast (FundID serial PRIMARY KEY, AMCID int NOT NULL REFERENCES AMCMast, FundFullName varchar(200) NOT NULL,
    FundShorName varchar(60), FundCateID int, FundTypeID int, FundClasID int, DefaExitLoad numeric(9,4));

-- Distributors and folios.
CREATE TABLE DistMast (DistID serial PRIMARY KEY, DistName varchar(100) NOT NULL, ARN varchar(20));
CREATE TABLE FoliMast (FoliID serial PRIMARY KEY, AMCID int NOT NULL REFERENCES AMCMast, MembID int NOT NULL REFERENCES MembMast,
    FoliNumb varchar(30) NOT NULL, IsFrozen boolean NOT NULL DEFAULT false);

-- NAV history.
CREATE TABLE NAVHist (FundID int NOT NULL, NAVDate date NOT NULL, NAV numeric(18,4) NOT NULL, PRIMARY KEY (FundID, NAVDate));

-- Transactions: IsInward 1 for purchases (inward lots), 0 for redemptions (outward).
CREATE TABLE MFTran (TranID serial PRIMARY KEY, AMCID int NOT NULL, FoliID int NOT NULL, FundID int NOT NULL,
    TranTypeID int NOT NULL, IsInward smallint NOT NULL, TranDate date NOT NULL,
    Units numeric(18,4) NOT NULL DEFAULT 0, TranAdjUnits numeric(18,4),
    Amount numeric(18,2) NOT NULL DEFAULT 0, NAV numeric(18,4), NettNAV numeric(18,4),
    TranLoadPerc numeric(9,4), TranLoadAmou numeric(18,2), STT numeric(18,2), PaymMode int, EntrMode smallint,
    LockInUnit varchar(10), LockInPeri int, WithAvaiDate date, Remarks varchar(500), DiviOpti int,
    ApplNumb varchar(30), DiviRemiBy int, PaymBankName varchar(100), PaymBankBran varchar(100),
    MICRNumb varchar(20), PaymBankAccoNumb varchar(30), CheqNumb varchar(20), CheqDate date,
    DistID int, ARN varchar(20), SaleChanID int, BranID int, BrokFrom int, BrokFromID int,
    BrokRate numeric(9,4), BrokRateOffe numeric(9,4), BrokBillAmou numeric(18,2), SweeFundID int,
    SIPID int, STPID int, SWPID int, TranSharFoliID int, RegiTranNumb varchar(30), ModiBy int,
    ModiDate timestamp NOT NULL DEFAULT now(), IsNotDupl boolean NOT NULL DEFAULT false, UploFileLogID varchar(50));

-- SIP, STP and SWP plans. Frequency is one of D W F M Q H Y S.
CREATE TABLE SIPMast (SIPID serial PRIMARY KEY, AMCID int NOT NULL, FoliID int NOT NULL, FundID int NOT NULL,
    Frequency char(1) NOT NULL, Amount numeric(18,2) NOT NULL, EntrLoad numeric(9,4), PaymMode int,
    BankName varchar(100), BankBran varchar(100), BankAccoNumb varchar(30), MICRNumb varchar(20),
    BrokFrom int, BrokFromID int, SaleChanID int, BranID int, DistID int, ModiBy int, DiviOpti int,
    DiviRemiBy int, SweeFundID int, BrokRateOffe numeric(9,4), CalcOn smallint,
    StarDate date NOT NULL, EndDate date, CeasDate date, SIPDay int, SIPDay2 int, SIPDay3 int, SIPDay4 int, SIPDay5 int, UploFileLogID varchar(50));
CREATE TABLE STPMast (STPID serial PRIMARY KEY, AMCID int NOT NULL, FoliID int NOT NULL, FundIDFrom int NOT NULL,
    FundIDTo int NOT NULL, TranType int, Frequency char(1) NOT NULL, StarDate date NOT NULL, EndDate date,
    ExitLoad numeric(9,4), EntrLoad numeric(9,4), WithAmou numeric(18,2), WithUnit numeric(18,4),
    WithBasi smallint NOT NULL DEFAULT 1, NoOfTran int, IsAutoCrea boolean NOT NULL DEFAULT true,
    BrokFrom int, BrokFromID int, SaleChanID int, BranID int, NextSTPDate date, DistID int, ModiBy int,
    DiviOpti int, DiviRemiBy int, SweeFundID int, BrokRate numeric(9,4), BrokRateOffe numeric(9,4),
    CalcOn smallint, CeasDate date);
CREATE TABLE SWPMast (SWPID serial PRIMARY KEY, AMCID int NOT NULL, FoliID int NOT NULL, FundID int NOT NULL,
    Frequency char(1) NOT NULL, StarDate date NOT NULL, EndDate date, WithAmou numeric(18,2), WithUnit numeric(18,4),
    WithBasi smallint NOT NULL DEFAULT 1, CeasDate date);

-- Settings of each user and application (SettMastID 15 = FIFO basis).
CREATE TABLE UserSett (UserID int NOT NULL, ApplID int NOT NULL, SettMastID int NOT NULL, SettValue varchar(100),
    PRIMARY KEY (UserID, ApplID, SettMastID));

-- ===== Add-on licences =====
-- Issued by the vendor: ScheDeta is the encrypted "schemeKey~addon" lookup value.
CREATE TABLE AddonLice (AddoLiceID serial PRIMARY KEY, ScheType varchar(50), ScheDeta text NOT NULL, NAVUpto varchar(50));
-- ===== Mutual funds: NAV ticker and fund returns =====

-- Funds shown in each user's NAV ticker.
CREATE TABLE NAVTick (UserID int NOT NULL, FundID int NOT NULL, PRIMARY KEY (UserID, FundID));

-- Absolute and annualised returns of each fund over 1W, 1M, 3M, 6M, 1Y, 3Y and 5Y, as of CurrNAVDate.
CREATE TABLE FundRetu (FundID int PRIMARY KEY, CurrNAV numeric(18,4) NOT NULL, CurrNAVDate date NOT NULL,
    Abs1Week numeric(12,2), Anu1Week numeric(12,2), Abs1Month numeric(12,2), Anu1Month numeric(12,2),
    Abs3Month numeric(12,2), Anu3Month numeric(12,2), Abs6Month numeric(12,2), Anu6Month numeric(12,2),
    Abs1Year numeric(12,2), Anu1Year numeric(12,2), Abs3Year numeric(12,2), Anu3Year numeric(12,2),
    Abs5Year numeric(12,2), Anu5Year numeric(12,2), ModiDate timestamp NOT NULL DEFAULT now());
-- TranTypeID codes of the SIP/STP/SWP rows the data layer builds: 2 SIP purchase, 6 STP transfer in, 7 STP transfer out, 8 SWP;
-- the business logic itself treats 4 as a flow XIRR nets out (dividend reinvestment) and 5 as zero cost (bonus).
-- EntrMode of generated rows: 2 back-dated generation, 3 SIP posting.
-- ===== Mail texts, advisors, investor app and its usage, subscriptions, AUM/ARN corrections, quotes, model portfolios, recommended funds =====

-- Mail texts: MailCate G general, I intimation, S service request; UserID 0 holds the default texts.
CREATE TABLE MailText (MailTextID serial PRIMARY KEY, UserID int NOT NULL DEFAULT 0, MailCate char(1) NOT NULL DEFAULT 'G',
    MailType varchar(50) NOT NULL, Subject varchar(200), MailBody text, ModiDate timestamp NOT NULL DEFAULT now(),
    UNIQUE (UserID, MailCate, MailType));
-- Further mail IDs of a user, and the e-mail (QuotType E) and SMS (S) quotas of each user.
CREATE TABLE UserMailID (UserMailID serial PRIMARY KEY, UserID int NOT NULL, EmaiID varchar(100) NOT NULL);
CREATE TABLE MailSMSQuota (UserID int NOT NULL, QuotType char(1) NOT NULL, QuotTotal int NOT NULL DEFAULT 0,
    QuotUsed int NOT NULL DEFAULT 0, PRIMARY KEY (UserID, QuotType));

-- Advisors (IFAs) and their databases (a database is a schema; DBName empty = the default schema).
CREATE TABLE IFADBList (IFADBID serial PRIMARY KEY, DBName varchar(63) NOT NULL UNIQUE);
CREATE TABLE IFALogiMast (IFAID int PRIMARY KEY, IFAName varchar(100), EmaiID varchar(100) NOT NULL UNIQUE,
    IFADBID int REFERENCES IFADBList, DBKey varchar(100));
-- Lock states of a database: LockType e.g. WalkInCusto, ImportData.
CREATE TABLE DBLockMode (LockType varchar(30) PRIMARY KEY, IsLocked boolean NOT NULL DEFAULT false, LockBy int,
    LockDate timestamp);

-- Investor mobile app: each group's app password and invite, and the SMS logos.
CREATE TABLE MobiAppUser (GrouID int PRIMARY KEY, Password varchar(100), IsInvited boolean NOT NULL DEFAULT false,
    InviDate timestamp);
CREATE TABLE MobiSMSLogo (LogoID serial PRIMARY KEY, LogoName varchar(100), LogoPath varchar(500));

-- WMPRO app usage: menu accesses, logins, chat initiations, banner clicks.
CREATE TABLE WMPROMenuLog (MenuLogID serial PRIMARY KEY, GrouID int, MembID int, MenuID int NOT NULL,
    MenuName varchar(100), MenuType varchar(30), AcceDate timestamp NOT NULL DEFAULT now(), DeviType varchar(30));
CREATE TABLE WMPROLogiLog (LogiLogID serial PRIMARY KEY, GrouID int, MembID int, LogiDate timestamp NOT NULL DEFAULT now(),
    DeviType varchar(30), AppVers varchar(20));
CREATE TABLE WMPROChatInitLog (ChatInitID serial PRIMARY KEY, GrouID int, MembID int, InitDate timestamp NOT NULL DEFAULT now());
CREATE TABLE WMPROBannClickLog (ClickID serial PRIMARY KEY, BannerID int NOT NULL, GrouID int, MembID int,
    ClickDate timestamp NOT NULL DEFAULT now());

-- Documents downloaded by investors.
CREATE TABLE Downloads (DownID serial PRIMARY KEY, DocuID int NOT NULL, GrouID int, MembID int, DocuName varchar(200),
    DownDate timestamp NOT NULL DEFAULT now());

-- Subscriptions, add-on modules (IsTrial for trials), the new-modules reminder and app renewals.
CREATE TABLE IFASubscription (SubsID serial PRIMARY KEY, IFAID int NOT NULL, PlanName varchar(100) NOT NULL,
    StarDate date NOT NULL, EndDate date NOT NULL, NoOfUsers int);
CREATE TABLE AddonModule (ModuID serial PRIMARY KEY, ModuName varchar(100) NOT NULL, ModuDesc varchar(500));
CREATE TABLE IFAAddonModule (IFAID int NOT NULL, ModuID int NOT NULL, StarDate date NOT NULL, EndDate date,
    IsTrial boolean NOT NULL DEFAULT false, PRIMARY KEY (IFAID, ModuID));
CREATE TABLE IFAModuRemi (IFAID int PRIMARY KEY, RemiDate date);
CREATE TABLE FOIFAAppReneLog (ReneLogID serial PRIMARY KEY, IFAID int NOT NULL, ReneDate timestamp NOT NULL DEFAULT now(),
    ValiTillDate date, Remarks varchar(500));

-- Home-page alerts (UserID NULL = for all), version notes, their viewing and privacy-policy acceptance.
CREATE TABLE HomePageAlert (AlertID serial PRIMARY KEY, UserID int, AlertType varchar(30), AlertText varchar(1000) NOT NULL,
    StarDate date NOT NULL, EndDate date NOT NULL);
CREATE TABLE VersionNote (NoteID serial PRIMARY KEY, VersNumb varchar(20) NOT NULL, ReleDate date NOT NULL, NoteText text);
CREATE TABLE IFAVersView (IFAID int PRIMARY KEY, VersNumb varchar(20), ViewDate timestamp);
CREATE TABLE PrivPoliAcce (UserID int PRIMARY KEY, IsAccepted boolean NOT NULL, AcceDate timestamp NOT NULL DEFAULT now());

-- Units the registrar reports per distributor, folio and fund (AUM reconciliation).
CREATE TABLE AUMMisMatch (AUMMisID serial PRIMARY KEY, DistID int, FoliID int NOT NULL, FundID int NOT NULL,
    RTAUnits numeric(18,4) NOT NULL, AsOnDate date);

-- ARN corrections of a folio's transactions between two dates.
CREATE TABLE ARNCorrection (ARNCorrID serial PRIMARY KEY, FoliID int NOT NULL, OldARN varchar(20), NewARN varchar(20) NOT NULL,
    FromDate date, ToDate date, AppliDate timestamp);

-- Health-insurance quote enquiries and their members.
CREATE TABLE HealInsuQuote (QuotID serial PRIMARY KEY, GrouID int NOT NULL, SumInsu numeric(18,2), PoliType varchar(20),
    QuotDate timestamp NOT NULL DEFAULT now());
CREATE TABLE HealInsuQuoteMemb (QuotID int NOT NULL REFERENCES HealInsuQuote ON DELETE CASCADE, MembID int NOT NULL,
    PRIMARY KEY (QuotID, MembID));

-- Model portfolios and their fund allocations.
CREATE TABLE ModePortMast (ModelID serial PRIMARY KEY, ModelName varchar(100) NOT NULL, ModelDesc varchar(500),
    ModiDate timestamp NOT NULL DEFAULT now());
CREATE TABLE ModePortDeta (ModelID int NOT NULL REFERENCES ModePortMast ON DELETE CASCADE, FundID int NOT NULL,
    AlloPerc numeric(9,4) NOT NULL, PRIMARY KEY (ModelID, FundID));

-- Recommended funds (PRISM).
CREATE TABLE RecoFund (RecoFundID serial PRIMARY KEY, FundID int NOT NULL UNIQUE, Remarks varchar(500),
    RecoDate date NOT NULL DEFAULT current_date);
-- ===== MI =====

-- Insurers (IsLIC marks the Life Insurance Corporation for the LIC benefit reports), product groups
-- (ProdGrouId: the product categories, e.g. the RTD codes) and products.
CREATE TABLE InsuMast (InsuID serial PRIMARY KEY, InsuName varchar(100) NOT NULL, InsuShorName varchar(30),
    IsLIC boolean NOT NULL DEFAULT false);
CREATE TABLE ProdGrou (ProdGrouId int PRIMARY KEY, ProdGrouName varchar(100) NOT NULL);
-- Calculator settings of products: AgeCalcBase 'N' = age at the nearest birthday (else last birthday),
-- CashFlowRuleID (ProdCashFlowRule), MortChargePara 'S' = mortality by the age at commencement,
-- ModeAllo 'S' = single allocation, LookUpID (the plan-type code), UnitLink, IsTerm (1 = term plan).
CREATE TABLE ProdMast (ProdID serial PRIMARY KEY, InsuID int NOT NULL REFERENCES InsuMast, ProdName varchar(200) NOT NULL,
    ProdGrouId int REFERENCES ProdGrou, IsJointLife boolean NOT NULL DEFAULT false, AgeCalcBase varchar(1), CashFlowRuleID int, MortChargePara varchar(1), ModeAllo varchar(1), LookUpID int, UnitLink boolean NOT NULL DEFAULT false, IsTerm smallint NOT NULL DEFAULT 0);

-- Agencies (the advisor's agency codes with each insurer).
CREATE TABLE AgenMast (AgenID serial PRIMARY KEY, InsuID int REFERENCES InsuMast, AgenCode varchar(30) NOT NULL,
    AgenName varchar(100) NOT NULL);

-- Policies. PaymMode is one of Y H Q M S. BeneMembID is the member who receives the maturity (NULL: the
-- policy holder). IsVMPro marks policies kept for the mutual-fund application.
CREATE TABLE PoliMast (PoliKey serial PRIMARY KEY, InsuID int NOT NULL REFERENCES InsuMast, PoliNumb varchar(30) NOT NULL,
    ProdID int NOT NULL REFERENCES ProdMast, MembID int NOT NULL REFERENCES MembMast, AgenID int REFERENCES AgenMast,
    BeneMembID int REFERENCES MembMast, CommDate date NOT NULL, Term smallint NOT NULL, PremTerm smallint NOT NULL,
    SumAssu numeric(18,2) NOT NULL DEFAULT 0, PaymMode char(1) NOT NULL DEFAULT 'Y', BasiPrem numeric(18,2) NOT NULL DEFAULT 0,
    ExtrPrem numeric(18,2) NOT NULL DEFAULT 0, TotaRidePrem numeric(18,2) NOT NULL DEFAULT 0, AnnuPrem numeric(18,2),
    TaxBene varchar(20), PoliStatCode varchar(10), IsVMPro boolean NOT NULL DEFAULT false,
    UNIQUE (InsuID, PoliNumb));

-- Premium deposits of policies, by due date.
CREATE TABLE PremDepo (PremDepoID serial PRIMARY KEY, PoliKey int NOT NULL REFERENCES PoliMast, DueDate date NOT NULL,
    DepoDate date, PremAmou numeric(18,2) NOT NULL DEFAULT 0);

-- Survival benefits due on policies.
CREATE TABLE PoliSurvBene (PoliSurvBeneID serial PRIMARY KEY, PoliKey int NOT NULL REFERENCES PoliMast, DueDate date NOT NULL,
    Amount numeric(18,2) NOT NULL);

-- Insurance (ULIP) funds, their NAVs, and the funds each user shows in the NAV ticker.
CREATE TABLE MIFundMast (FundID serial PRIMARY KEY, InsuID int REFERENCES InsuMast, FundName varchar(200) NOT NULL);
CREATE TABLE MIFundNAV (FundID int NOT NULL REFERENCES MIFundMast, NAVDate date NOT NULL, NAV numeric(18,4) NOT NULL,
    ModiDate timestamp NOT NULL DEFAULT now(), PRIMARY KEY (FundID, NAVDate));
CREATE TABLE MINAVTick (UserID int NOT NULL, FundID int NOT NULL REFERENCES MIFundMast, PRIMARY KEY (UserID, FundID));

-- Unit/fund transactions of policies. TranTypeID as MIUlipTransactionTypeMI: 1 premium deposit, 2 top-up,
-- 3 withdrawal, 4 switching (Amount negative out of a fund, positive into it), 5 adjustment.
CREATE TABLE PoliTran (PoliTranID serial PRIMARY KEY, PoliKey int NOT NULL REFERENCES PoliMast, FundID int REFERENCES MIFundMast,
    TranTypeID smallint NOT NULL, TranDate date NOT NULL, Amount numeric(18,2) NOT NULL, Units numeric(18,4));

-- Commission rates of products (CommID unique; NULL or 0 limits mean none; PaymMode "M|Q" style, empty for all)
-- and commission bills of agencies.
CREATE TABLE CommRateMast (CommID serial PRIMARY KEY, ProdID int NOT NULL REFERENCES ProdMast, InsuID int NOT NULL REFERENCES InsuMast,
    WEFDate date NOT NULL, PoliYearFrom int, PoliYearTo int, TermFrom int, TermTo int, PPTFrom int, PPTTo int,
    SumFrom numeric(18,2), SumTo numeric(18,2), AnnuPremFrom numeric(18,2), AnnuPremTo numeric(18,2), AgeFrom int, AgeTo int,
    PaymMode varchar(20), TopUpRate numeric(9,4), CommRate numeric(9,4) NOT NULL);
CREATE TABLE CommBill (CommBillID serial PRIMARY KEY, BillCode varchar(30) NOT NULL, AgenID int NOT NULL REFERENCES AgenMast,
    BillDate date, BillAmou numeric(18,2));

-- Settings and flags of the insurance application, by name (BackPath, BackNoOfDays, BackMode, LastBackDate,
-- HideSMSMenu, HidePortMenu, ShowCustLogiMenu, VmproInstalled, ClearDEForm).
CREATE TABLE MISett (SettName varchar(30) PRIMARY KEY, SettValue varchar(500));

-- The licensed company, the SMS server key and sender ID of each advisor, the flash files of each
-- application type, report schedule configurations and import structures.
CREATE TABLE CompMast (CompID serial PRIMARY KEY, CompName varchar(200) NOT NULL);
CREATE TABLE SMSServ (IFAID int PRIMARY KEY, ServerKey varchar(200), SenderID varchar(30));
CREATE TABLE FlasFile (FlasFileID serial PRIMARY KEY, MIApplTypeID int NOT NULL, FileName varchar(200));
CREATE TABLE ScheConf (ScheConfID serial PRIMARY KEY, ScheName varchar(100) NOT NULL, IsRepoInti boolean NOT NULL DEFAULT false,
    TempScheConf text);
CREATE TABLE ImpoStru (StruID serial PRIMARY KEY, StruName varchar(100) NOT NULL, LastImpoDate timestamp);

-- The last ID handed out by GetNewID (one row).
CREATE TABLE MINewID (LastID int NOT NULL);
INSERT INTO MINewID (LastID) VALUES (0);
-- ===== Database versions and checksums, scheme data, theme and letterhead =====

-- Database versions: DBVersion holds one row per upgrade applied (the newest is current);
-- MinDBVersion holds, per application version, the lowest database version it can run on.
CREATE TABLE DBVersion (VersID serial PRIMARY KEY, MajoVer smallint NOT NULL, MinoVer smallint NOT NULL,
    BuilVer smallint NOT NULL, UpdaDate timestamp NOT NULL DEFAULT now());
CREATE TABLE MinDBVersion (ApplMajoVer smallint NOT NULL, ApplMinoVer smallint NOT NULL, ApplBuilVer smallint NOT NULL,
    MajoVer smallint NOT NULL, MinoVer smallint NOT NULL, BuilVer smallint NOT NULL,
    PRIMARY KEY (ApplMajoVer, ApplMinoVer, ApplBuilVer));
-- The checksum stored for the database structure when it was last upgraded.
CREATE TABLE CheckSumData (CheckSum varchar(64) NOT NULL);
-- The checksum of the structure as it is now: the MD5 of every table, column and data type of the
-- current schema, in order (GetCurrentCheckSum; stored at the end of this file).
CREATE FUNCTION CurrentCheckSum() RETURNS text LANGUAGE sql STABLE AS $$
    SELECT md5(string_agg(table_name || '.' || column_name || ':' || data_type, ',' ORDER BY table_name, ordinal_position))
    FROM information_schema.columns WHERE table_schema = current_schema() $$;

-- Scheme (licence) data: one row per licence type, ScheID = the LicenseType value. Data only.
CREATE TABLE SchemeData (ScheID int PRIMARY KEY, ScheInfo text, OtheInfo text, LiceType smallint);

-- UI theme settings (name, value) and the letterhead printed on reports.
CREATE TABLE Theme (ThemName varchar(50) PRIMARY KEY, ThemValue varchar(200));
CREATE TABLE LettHead (LettHeadID serial PRIMARY KEY, CompName varchar(200) NOT NULL, Addr1 varchar(200),
    Addr2 varchar(200), City varchar(50), PinCode varchar(10), PhonNumb varchar(50), FaxNumb varchar(50),
    EmaiID varchar(100), WebSite varchar(100), Logo bytea);

-- ===== MI calculators =====

-- Service-tax rates (percent) from WEFDate on: of a product, of an insurer, or (both NULL) of all premiums.
CREATE TABLE ServTaxRate (ServTaxID serial PRIMARY KEY, WEFDate date NOT NULL, ProdID int, InsuID int, TaxRate numeric(9,4) NOT NULL);
-- Product cash-flow rules: yearly payouts of AmtExpePer percent of a base (AmtExpePerOf 0 SA, 1 premiums paid,
-- 2 annual premium, 3 simple GA, 4 compound GA) from a year to a year (…YearOf 1-8: commencement, DOB,
-- maturity, term -/+, PPT, PPT -/+), every Intervals years. NULL term/PPT bounds mean any.
CREATE TABLE ProdCashFlowRule (RuleID serial PRIMARY KEY, CashFlowRuleID int NOT NULL, CashFlowType varchar(30), CashFlowDesc varchar(100),
  TermFrom smallint, TermTo smallint, PPTFrom smallint, PPTTo smallint,
  AmouReceFromYear smallint NOT NULL, AmouReceFromYearOf smallint NOT NULL, AmouReceUptoYear smallint NOT NULL, AmouReceUptoYearOf smallint NOT NULL,
  Intervals smallint NOT NULL DEFAULT 1, AmtExpePerOf smallint NOT NULL, AmtExpePer real NOT NULL, IsComp boolean NOT NULL DEFAULT false);
-- ULIP policy-admin charges. Mode R regular / S single; PaymMode holds the pay modes ("YHQM");
-- InitCharUnit P percent, T per thousand, L slab, R amount; IncrMode C/F/P, IncrUnit P percent else amount;
-- CharBaseOn P premium, else sum assured.
CREATE TABLE PoliAdminChar (PoliAdminCharID serial PRIMARY KEY, ProdID int NOT NULL, CharStarDate date NOT NULL, CharEndDate date NOT NULL,
  Mode varchar(1) NOT NULL, PaymMode varchar(10) NOT NULL, SumFrom numeric(18,2) NOT NULL, SumTo numeric(18,2) NOT NULL,
  PremFrom numeric(18,2) NOT NULL, PremTo numeric(18,2) NOT NULL, TermFrom smallint NOT NULL, TermTo smallint NOT NULL,
  PPTFrom smallint NOT NULL, PPTTo smallint NOT NULL, InitCharFromMont smallint NOT NULL, InitCharToMont smallint NOT NULL,
  InitChar numeric(18,4) NOT NULL, InitCharUnit varchar(1) NOT NULL, NotExceTo numeric(18,2), IncrMode varchar(1),
  IncrRate numeric(9,4) NOT NULL DEFAULT 0, IncrUnit varchar(1), CharBaseOn varchar(1), AddiChar numeric(18,2), AddiCharUnit varchar(1));
-- ULIP premium-allocation charges by policy year (PremFrom/PremTo on the annual premium); Unit P percent, R amount.
CREATE TABLE PremAlloChar (PremAlloCharID serial PRIMARY KEY, ProdID int NOT NULL, CharStarDate date NOT NULL, CharEndDate date NOT NULL,
  TermFrom smallint NOT NULL, TermTo smallint NOT NULL, PPTFrom smallint NOT NULL, PPTTo smallint NOT NULL,
  PremFrom numeric(18,2) NOT NULL, PremTo numeric(18,2) NOT NULL, PoliYearFrom smallint NOT NULL, PoliYearTo smallint NOT NULL,
  PaymMode varchar(10) NOT NULL, Mode varchar(1) NOT NULL, AlloChar numeric(18,4) NOT NULL, Unit varchar(1) NOT NULL);
-- ULIP mortality rates by age (yearly; Unit T per thousand, else percent). SumAtRisk is the code of the
-- sum-at-risk formula (1, 2, 3, 5, 10, 11). NULL PaymMode or term/PPT bounds mean all.
CREATE TABLE MortRate (MortRateID serial PRIMARY KEY, ProdID int NOT NULL, CharStarDate date NOT NULL, CharEndDate date NOT NULL,
  PaymMode varchar(10), TermFrom smallint, TermTo smallint, PPTFrom smallint, PPTTo smallint,
  Age smallint NOT NULL, SumAtRisk smallint NOT NULL, Unit varchar(1), FemaChar numeric(18,6) NOT NULL, MaleChar numeric(18,6) NOT NULL);
-- ULIP miscellaneous charge (annual percent of the fund).
CREATE TABLE MescChar (MescCharID serial PRIMARY KEY, ProdID int NOT NULL, CharStarDate date NOT NULL, CharEndDate date NOT NULL,
  Charge numeric(9,4) NOT NULL);
-- ULIP fund-management charges (annual percent) of a product's funds; NULL PremFrom/PremTo mean any instalment premium.
CREATE TABLE FundManaChar (FundManaCharID serial PRIMARY KEY, ProdID int NOT NULL, FundID int NOT NULL, CharStarDate date NOT NULL,
  CharEndDate date NOT NULL, PremFrom numeric(18,2), PremTo numeric(18,2), Charges numeric(9,4) NOT NULL);
-- ULIP calculation rules: the charges (CharID A D R F C G M) in the order applied, and whether service tax is added.
CREATE TABLE UlipCalcRule (ProdID int NOT NULL, RuleOrde smallint NOT NULL, CharID varchar(1) NOT NULL,
  AddServTax boolean NOT NULL DEFAULT false, PRIMARY KEY (ProdID, RuleOrde));
-- Fund performance: a fund's return (percent) over the last PerfMonth months.
CREATE TABLE FundPerf (FundID int NOT NULL, PerfMonth smallint NOT NULL, Perf numeric(9,4) NOT NULL, PRIMARY KEY (FundID, PerfMonth));
-- Funds shown in each user's NAV ticker.
CREATE TABLE NAVTickFund (UserID int NOT NULL, FundID int NOT NULL, PRIMARY KEY (UserID, FundID));

-- ===== Mutual funds: loads, STT, stamp duty, minimum size, brokerage, receivables, folio sharing, form locks, mobile-data requests =====

-- Entry-load slabs (AmouTo NULL = no upper limit) and exit-load periods in days (PeriTo NULL = no
-- upper limit), each from its EffeFrom date; the default exit load of a fund.
CREATE TABLE EntrLoad (EntrLoadID serial PRIMARY KEY, FundID int NOT NULL, TranTypeID int NOT NULL, EffeFrom date NOT NULL,
    AmouFrom numeric(18,2) NOT NULL DEFAULT 0, AmouTo numeric(18,2), LoadPerc numeric(9,4) NOT NULL);
CREATE TABLE ExitLoad (ExitLoadID serial PRIMARY KEY, FundID int NOT NULL, EffeFrom date NOT NULL,
    PeriFrom int NOT NULL DEFAULT 0, PeriTo int, LoadPerc numeric(9,4) NOT NULL);

-- STT rates by tax, stamp-duty rates and minimum transaction amounts, each from its EffeFrom date.
CREATE TABLE STTRate (TaxID int NOT NULL, EffeFrom date NOT NULL, STTRate numeric(9,4) NOT NULL, PRIMARY KEY (TaxID, EffeFrom));
CREATE TABLE StamDutyRate (EffeFrom date PRIMARY KEY, StamDutyRate numeric(9,4) NOT NULL);
CREATE TABLE MiniSize (FundID int NOT NULL, TranTypeID int NOT NULL, EffeFrom date NOT NULL, MiniAmou numeric(18,2) NOT NULL,
    PRIMARY KEY (FundID, TranTypeID, EffeFrom));

-- Brokerage received (BrokRate) and offered on (BrokRateOffe) by brokerage source (BrokFrom,
-- BrokFromID), amount slab and EffeFrom date; an offer row with FoliID NULL is for every folio.
-- Upfront and trail commission receivable from the AMC (trail periods in months).
CREATE TABLE BrokRateMast (BrokRateID serial PRIMARY KEY, FundID int NOT NULL, TranTypeID int NOT NULL, BrokFrom int NOT NULL,
    BrokFromID int NOT NULL, EffeFrom date NOT NULL, AmouFrom numeric(18,2) NOT NULL DEFAULT 0, AmouTo numeric(18,2),
    BrokRate numeric(9,4) NOT NULL);
CREATE TABLE BrokOffeMast (BrokOffeID serial PRIMARY KEY, FundID int NOT NULL, TranTypeID int NOT NULL, BrokFrom int NOT NULL,
    BrokFromID int NOT NULL, FoliID int, EffeFrom date NOT NULL, AmouFrom numeric(18,2) NOT NULL DEFAULT 0,
    AmouTo numeric(18,2), BrokRateOffe numeric(9,4) NOT NULL);
CREATE TABLE UpfrReceMast (UpfrReceID serial PRIMARY KEY, FundID int NOT NULL, EffeFrom date NOT NULL,
    AmouFrom numeric(18,2) NOT NULL DEFAULT 0, AmouTo numeric(18,2), UpfrRate numeric(9,4) NOT NULL);
CREATE TABLE TrailReceMast (TrailReceID serial PRIMARY KEY, FundID int NOT NULL, EffeFrom date NOT NULL,
    PeriFrom int NOT NULL DEFAULT 0, PeriTo int, TrailRate numeric(9,4) NOT NULL);

-- Folios shared with a sale channel from EffeFrom to EffeTo (NULL = open); FundID NULL = every fund.
CREATE TABLE FoliShar (FoliSharID serial PRIMARY KEY, FoliID int NOT NULL, FundID int, SaleChanID int NOT NULL,
    EffeFrom date NOT NULL, EffeTo date);

-- Forms (menus) locked by a machine.
CREATE TABLE FormLock (MenuID int PRIMARY KEY, MachName varchar(100) NOT NULL, LockDate timestamp NOT NULL DEFAULT now());

-- Add-on menus (AddoMenuID = the AddonLicenseType value) and the MFWE licence register (data only).
CREATE TABLE AddoMenu (AddoMenuID smallint PRIMARY KEY, AddoMenuName varchar(100) NOT NULL);
CREATE TABLE MFWELiceRegi (RegiID serial PRIMARY KEY, IFAID int, SeriCode varchar(50), LiceKey varchar(100),
    NoOfUser int, RegiDate date, ExpiDate date);

-- Mobile-data requests of an IFA and their processing (DateMo: when the data reached the mobile app).
CREATE TABLE MobiRequ (RequID serial PRIMARY KEY, IFAID int NOT NULL, RequDate timestamp NOT NULL DEFAULT now());
CREATE TABLE MobiRequProc (RequProcID serial PRIMARY KEY, RequID int NOT NULL REFERENCES MobiRequ,
    ProcDate timestamp NOT NULL DEFAULT now(), DateMo timestamp);

-- ===== Fund and market info, reports and mail-back, WMPRO app content, onboarding, investor services =====

-- Fund and market info: fund factsheets, exchange schemes by ISIN, Sensex/Nifty closing values,
-- and each user's watch list of funds.
CREATE TABLE FundFactSheet (FundID int PRIMARY KEY, FactSheetDate date NOT NULL, FactSheetPath varchar(300) NOT NULL);
CREATE TABLE ExchScheMast (ExchScheID serial PRIMARY KEY, ISIN varchar(12) NOT NULL, ExchScheCode varchar(30) NOT NULL,
    ExchScheName varchar(200) NOT NULL, FundID int);
CREATE TABLE IndeHist (IndeName varchar(20) NOT NULL, IndeDate date NOT NULL, IndeValue numeric(18,2) NOT NULL,
    PRIMARY KEY (IndeName, IndeDate));
CREATE TABLE WatchList (UserID int NOT NULL, FundID int NOT NULL, PRIMARY KEY (UserID, FundID));

-- Banks (issuers) of other investments.
CREATE TABLE IssuedByMast (IssuedByID serial PRIMARY KEY, IssuedByName varchar(100) NOT NULL);

-- Book-profit / stop-loss: the targets set on a holding (folio and fund), and the widget row
-- worked out for it.
CREATE TABLE BookProfStopLoss (FoliID int NOT NULL, FundID int NOT NULL, BookProfAt numeric(9,2) NOT NULL DEFAULT 0,
    StopLossAt numeric(9,2) NOT NULL DEFAULT 0, PRIMARY KEY (FoliID, FundID));
CREATE TABLE BookProfStopLossWidg (MembID int NOT NULL, FoliID int NOT NULL, FundID int NOT NULL,
    CostAmount numeric(18,2), MarketValue numeric(18,2), BookProfitAt numeric(9,2), StopLossAt numeric(9,2),
    AbsRet numeric(18,2), XIRR numeric(18,2), AsOnDate date, PRIMARY KEY (FoliID, FundID));

-- Scheduled reports of a user; LinkActive says whether the report's mailed link still works.
CREATE TABLE ScheRepoMang (ScheRepoID serial PRIMARY KEY, UserID int NOT NULL, ReportID int NOT NULL, GrouID int,
    Frequency char(1) NOT NULL, NextDate date, EmaiID varchar(100), LinkActive boolean NOT NULL DEFAULT true);

-- Report mail-back queue: RepoType C comprehensive portfolio, S systematic list, P profit and
-- loss folio list; Status P pending until the mailer sets it. Customers and mailing list of each.
CREATE TABLE RepoMailBack (MailBackID serial PRIMARY KEY, RepoType char(1) NOT NULL, IFAID int NOT NULL,
    IFAEmaiID varchar(100), CustEmaiID varchar(100), IsGrouWise boolean NOT NULL, ParaValue text, ParaOthers text,
    CreaBy int, ReportID int NOT NULL, TranUpto date, ProvRedXMLForm text, IsPDF boolean NOT NULL DEFAULT true,
    IsEmail boolean NOT NULL DEFAULT false, WhereClause text, TranTypeID int, TranCount int NOT NULL,
    Status char(1) NOT NULL DEFAULT 'P', ReportFileName varchar(300), CreaDate timestamp NOT NULL DEFAULT now());
CREATE TABLE RepoMailBackCust (MailBackID int NOT NULL, CustID int NOT NULL);
CREATE TABLE RepoMailBackList (MailBackID int NOT NULL, EmaiID varchar(100) NOT NULL);

-- Report options of each menu, and sub-brokers' letterheads of each type, laid out as the
-- company's LettHead (above).
CREATE TABLE RepoOpti (MenuID int NOT NULL, OptiName varchar(50) NOT NULL, OptiValue varchar(200),
    PRIMARY KEY (MenuID, OptiName));
CREATE TABLE SubBrokLettHead (UserID int NOT NULL, LettHeadType varchar(20) NOT NULL, CompName varchar(200) NOT NULL,
    Addr1 varchar(200), Addr2 varchar(200), City varchar(50), PinCode varchar(10), PhonNumb varchar(50), FaxNumb varchar(50),
    EmaiID varchar(100), WebSite varchar(100), Logo bytea, PRIMARY KEY (UserID, LettHeadType));

-- Onboarding: bank branches by IFSC, pincodes, eKYC login of each IFA, eKYC details saved,
-- and members registered with BSE.
CREATE TABLE BankIFSC (IFSC varchar(11) PRIMARY KEY, BankName varchar(100) NOT NULL, BranName varchar(100),
    MICRNumb varchar(20), City varchar(50), State varchar(50));
CREATE TABLE PinCodeMast (PinCode int PRIMARY KEY, City varchar(50) NOT NULL, State varchar(50) NOT NULL);
CREATE TABLE EkycLogi (IFAID int PRIMARY KEY, EkycUserName varchar(100), EkycPassword varchar(100),
    IsRegistered boolean NOT NULL DEFAULT false);
CREATE TABLE EkycDeta (EkycID serial PRIMARY KEY, IFAID int, MembID int, PAN varchar(10) NOT NULL,
    EkycStatus varchar(20), EkycRefeNumb varchar(50), ModiDate timestamp NOT NULL DEFAULT now());
CREATE TABLE MembBSERegi (MembID int PRIMARY KEY, BSEClieCode varchar(20) NOT NULL);

-- Risk profile of each member and financial health checks.
CREATE TABLE RiskProf (MembID int PRIMARY KEY, RiskScore int, RiskProfName varchar(50), RiskProfDate date);
CREATE TABLE HealChec (HealChecID serial PRIMARY KEY, MembID int NOT NULL, ChecDate date NOT NULL,
    HealScore numeric(9,2), HealResult varchar(200));

-- App content: banners, posters, theme texts, launcher/logo images, WMPRO logos and domain.
CREATE TABLE BannMast (BannerID serial PRIMARY KEY, BannerName varchar(100) NOT NULL, BannerDesc varchar(500),
    BannerType varchar(20), MenuID int, URL varchar(300), BannerImage varchar(300), SystemBanner int NOT NULL DEFAULT 0,
    CBy int, CDate timestamp, MBy int, MDate timestamp);
CREATE TABLE PostMast (PosterID serial PRIMARY KEY, PosterDesc varchar(500), PosterImage varchar(300),
    SystemPoster int NOT NULL DEFAULT 0, CBy int, CDate timestamp, MBy int, MDate timestamp);
CREATE TABLE ThemeMast (ThemeID serial PRIMARY KEY, ThemeName varchar(50) NOT NULL, BottText varchar(500));
CREATE TABLE LaunMast (LogoID serial PRIMARY KEY, LogoImage varchar(300), LauImage varchar(300),
    LogoCBy int, LogoMBy int, LauCBy int, LauMBy int, ModiDate timestamp);
CREATE TABLE WMPROLogo (LogoType varchar(20) PRIMARY KEY, LogoPath varchar(300) NOT NULL);
CREATE TABLE WMPRODomain (DomainID serial PRIMARY KEY, DomainName varchar(100) NOT NULL, DomainURL varchar(300));

-- WMPRO menus and their customisation.
CREATE TABLE WMPROMenuMast (MenuID serial PRIMARY KEY, MenuName varchar(100) NOT NULL, MenuDesc varchar(300),
    MenuIcon varchar(300), MenuType varchar(20), MenuView int NOT NULL DEFAULT 1, MenuOrde int, CBy int, MBy int,
    MDate timestamp);

-- Widgets (WidgetMaster, above) and app layouts: LayoType 1 developer, 2 subscriber.
CREATE TABLE LayoMast (LayoID serial PRIMARY KEY, LayoName varchar(100) NOT NULL, LayoType int NOT NULL DEFAULT 1,
    IsPreset boolean NOT NULL DEFAULT false, CBy int, MBy int, MDate timestamp);
CREATE TABLE LayoWidg (LayoID int NOT NULL, WidgID int NOT NULL, WidgOrde int NOT NULL, PRIMARY KEY (LayoID, WidgID));

-- Devices: investor app (GCM) IDs by group, advisor device IDs by user; WhatsApp log.
CREATE TABLE InveDevi (GrouID int PRIMARY KEY, GCMID varchar(300) NOT NULL, ModiDate timestamp NOT NULL DEFAULT now());
CREATE TABLE AdviDevi (UserID int PRIMARY KEY, DeviceID varchar(300) NOT NULL, ModiDate timestamp NOT NULL DEFAULT now());
CREATE TABLE WhatsAppLog (LogID serial PRIMARY KEY, GrouID int, MobiNumb varchar(20) NOT NULL, Message text,
    LogDate timestamp NOT NULL DEFAULT now());

-- Statement-of-account requests: ReqeStatus P pending, S sent, F failed.
CREATE TABLE SOAReqe (SOAReqeID serial PRIMARY KEY, UserID int NOT NULL, MembID int, PAN varchar(10) NOT NULL,
    EmaiID varchar(100) NOT NULL, FromDate date, ToDate date, ReqeStatus char(1) NOT NULL DEFAULT 'P',
    ReqeDate timestamp NOT NULL DEFAULT now());

-- CAMS360 security questions and answers.
CREATE TABLE WMPRO_CAMS360_SecurityAnswers (QuesID int PRIMARY KEY, Question varchar(300) NOT NULL, Answer varchar(300));

-- External storage and import credentials.
CREATE TABLE AWSConf (IFAID int PRIMARY KEY, BucketName varchar(100) NOT NULL, AccessKey varchar(100), SecretKey varchar(200),
    Region varchar(30));
CREATE TABLE ImpoFilePass (IFAID int NOT NULL, FileType varchar(20) NOT NULL, FilePassword varchar(100) NOT NULL,
    PRIMARY KEY (IFAID, FileType));

-- The checksum of the structure just made, as a fresh install's.
INSERT INTO CheckSumData (CheckSum) SELECT CurrentCheckSum();
