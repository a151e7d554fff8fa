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

-- ===== CommonLibBL part B2 =====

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

-- Report options of each menu, and letterheads of users (sub-brokers).
CREATE TABLE RepoOpti (MenuID int NOT NULL, OptiName varchar(50) NOT NULL, OptiValue varchar(200),
    PRIMARY KEY (MenuID, OptiName));
CREATE TABLE LettHead (UserID int NOT NULL, LettHeadType varchar(20) NOT NULL, HeadText varchar(500),
    HeadImage varchar(300), PRIMARY KEY (UserID, LettHeadType));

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
ALTER TABLE WidgetMaster ADD COLUMN WidgTitle varchar(100);
ALTER TABLE WidgetMaster ADD COLUMN WidgSett text;
ALTER TABLE WidgetMaster ADD COLUMN WidgThumb varchar(300);
ALTER TABLE WidgetMaster ADD COLUMN CBy int;
ALTER TABLE WidgetMaster ADD COLUMN MBy int;
ALTER TABLE WidgetMaster ADD COLUMN MDate timestamp;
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
ALTER TABLE UserMaster ADD COLUMN IsGDriveConfigured boolean NOT NULL DEFAULT false;
CREATE TABLE AWSConf (IFAID int PRIMARY KEY, BucketName varchar(100) NOT NULL, AccessKey varchar(100), SecretKey varchar(200),
    Region varchar(30));
CREATE TABLE ImpoFilePass (IFAID int NOT NULL, FileType varchar(20) NOT NULL, FilePassword varchar(100) NOT NULL,
    PRIMARY KEY (IFAID, FileType));
