-- Tables of the data layer, in their plainest form: the columns the code reads or writes.
-- Names are written unquoted, so PostgreSQL folds them to lower case.

-- Holidays: FundID NULL is a holiday for every fund.
CREATE TABLE Holiday (HoliID serial PRIMARY KEY, HoliDate date NOT NULL, FundID int);

-- Users, dashboard widgets and widget templates.
CREATE TABLE UserMaster (UserID serial PRIMARY KEY, UserName varchar(100) NOT NULL);
CREATE TABLE WidgetMaster (WidgID serial PRIMARY KEY, WidgName varchar(100) NOT NULL);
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

-- ===== MF core =====

-- AMCs, fund categories (FundCateID 2 = liquid), fund types, fund classes and funds.
CREATE TABLE AMCMast (AMCID serial PRIMARY KEY, AMCName varchar(100) NOT NULL, AMCShorName varchar(30));
CREATE TABLE FundCate (FundCateID int PRIMARY KEY, FundCateName varchar(50) NOT NULL);
CREATE TABLE FundType (FundTypeID int PRIMARY KEY, FundTypeName varchar(50) NOT NULL);
CREATE TABLE FundClas (FundClasID int PRIMARY KEY, FundClasName varchar(50) NOT NULL);
CREATE TABLE FundMast (FundID serial PRIMARY KEY, AMCID int NOT NULL REFERENCES AMCMast, FundFullName varchar(200) NOT NULL,
    FundShorName varchar(60), FundCateID int, FundTypeID int, FundClasID int);

-- Distributors and folios.
CREATE TABLE DistMast (DistID serial PRIMARY KEY, DistName varchar(100) NOT NULL, ARN varchar(20));
CREATE TABLE FoliMast (FoliID serial PRIMARY KEY, AMCID int NOT NULL REFERENCES AMCMast, MembID int NOT NULL REFERENCES MembMast,
    FoliNumb varchar(30) NOT NULL);

-- NAV history.
CREATE TABLE NAVHist (FundID int NOT NULL, NAVDate date NOT NULL, NAV numeric(18,4) NOT NULL, PRIMARY KEY (FundID, NAVDate));

-- Transactions: IsInward 1 for purchases (inward lots), 0 for redemptions (outward).
-- AdjUnits are the units of an inward lot already matched against redemptions.
CREATE TABLE MFTran (TranID serial PRIMARY KEY, AMCID int NOT NULL, FoliID int NOT NULL, FundID int NOT NULL,
    TranTypeID int NOT NULL, IsInward smallint NOT NULL, TranDate date NOT NULL,
    Units numeric(18,4) NOT NULL DEFAULT 0, AdjUnits numeric(18,4) NOT NULL DEFAULT 0, TranAdjUnits numeric(18,4),
    Amount numeric(18,2) NOT NULL DEFAULT 0, NAV numeric(18,4), NettNAV numeric(18,4),
    TranLoadPerc numeric(9,4), TranLoadAmou numeric(18,2), STT numeric(18,2), PaymMode varchar(10), EntrMode varchar(10),
    LockInUnit varchar(10), LockInPeri int, WithAvaiDate date, Remarks varchar(500), DiviOpti varchar(10),
    ApplNumb varchar(30), DiviRemiBy varchar(10), PaymBankName varchar(100), PaymBankBran varchar(100),
    MICRNumb varchar(20), PaymBankAccoNumb varchar(30), CheqNumb varchar(20), CheqDate date,
    DistID int, ARN varchar(20), SaleChanID int, BranID int, BrokFrom int, BrokFromID int,
    BrokRate numeric(9,4), BrokRateOffe numeric(9,4), BrokBillAmou numeric(18,2), SweeFundID int,
    SIPID int, STPID int, SWPID int, TranSharFoliID int, RegiTranNumb varchar(30), ModiBy int,
    ModiDate timestamp NOT NULL DEFAULT now());

-- SIP, STP and SWP plans. Frequency is one of D W F M Q H Y S.
CREATE TABLE SIPMast (SIPID serial PRIMARY KEY, AMCID int NOT NULL, FoliID int NOT NULL, FundID int NOT NULL,
    Frequency char(1) NOT NULL, Amount numeric(18,2) NOT NULL, EntrLoad numeric(9,4), PaymMode varchar(10),
    BankName varchar(100), BankBran varchar(100), BankAccoNumb varchar(30), MICRNumb varchar(20),
    BrokFrom int, BrokFromID int, SaleChanID int, BranID int, DistID int, ModiBy int, DiviOpti varchar(10),
    DiviRemiBy varchar(10), SweeFundID int, BrokRateOffe numeric(9,4), CalcOn varchar(10),
    StarDate date NOT NULL, EndDate date, CeasDate date, SIPDay int, SIPDay2 int, SIPDay3 int, SIPDay4 int, SIPDay5 int);
CREATE TABLE STPMast (STPID serial PRIMARY KEY, AMCID int NOT NULL, FoliID int NOT NULL, FundIDFrom int NOT NULL,
    FundIDTo int NOT NULL, TranType int, Frequency char(1) NOT NULL, StarDate date NOT NULL, EndDate date,
    ExitLoad numeric(9,4), EntrLoad numeric(9,4), WithAmou numeric(18,2), WithUnit numeric(18,4),
    WithBasi smallint NOT NULL DEFAULT 1, NoOfTran int, IsAutoCrea boolean NOT NULL DEFAULT true,
    BrokFrom int, BrokFromID int, SaleChanID int, BranID int, NextSTPDate date, DistID int, ModiBy int,
    DiviOpti varchar(10), DiviRemiBy varchar(10), SweeFundID int, BrokRate numeric(9,4), BrokRateOffe numeric(9,4),
    CalcOn varchar(10), CeasDate date);
CREATE TABLE SWPMast (SWPID serial PRIMARY KEY, AMCID int NOT NULL, FoliID int NOT NULL, FundID int NOT NULL,
    Frequency char(1) NOT NULL, StarDate date NOT NULL, EndDate date, WithAmou numeric(18,2), WithUnit numeric(18,4),
    WithBasi smallint NOT NULL DEFAULT 1, CeasDate date);

-- Settings of each user and application (SettMastID 15 = FIFO basis).
CREATE TABLE UserSett (UserID int NOT NULL, ApplID int NOT NULL, SettMastID int NOT NULL, SettValue varchar(100),
    PRIMARY KEY (UserID, ApplID, SettMastID));

-- ===== CommonLibBL part B1 =====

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

-- Transactions marked as not duplicate; frozen folios; upload file logs of SIPs and transactions.
ALTER TABLE MFTran ADD COLUMN IsNotDupl boolean NOT NULL DEFAULT false;
ALTER TABLE MFTran ADD COLUMN UploFileLogID varchar(50);
ALTER TABLE SIPMast ADD COLUMN UploFileLogID varchar(50);
ALTER TABLE FoliMast ADD COLUMN IsFrozen boolean NOT NULL DEFAULT false;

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
