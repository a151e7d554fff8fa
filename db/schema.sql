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
