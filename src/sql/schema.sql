-- The 14 tables of the sign-off workflow. Each PRIMARY KEY holds the key columns that the
-- table's class in SysTable names in GetPrimaryKey, in that order.

CREATE TABLE sfwForm
(
    FormID NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwForm PRIMARY KEY (FormID)
);

CREATE TABLE sfwLevel
(
    FormID NVARCHAR(50) NOT NULL,
    LevelID NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwLevel PRIMARY KEY (FormID, LevelID)
);

CREATE TABLE sfwLevelButtonSet
(
    FormID NVARCHAR(50) NOT NULL,
    LevelID NVARCHAR(50) NOT NULL,
    ActID NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwLevelButtonSet PRIMARY KEY (FormID, LevelID, ActID)
);

CREATE TABLE sfwLevelDecideUsers
(
    FormID NVARCHAR(50) NOT NULL,
    LevelID NVARCHAR(50) NOT NULL,
    payCode NVARCHAR(50) NOT NULL,
    ReplaceFlag NVARCHAR(1) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwLevelDecideUsers PRIMARY KEY (FormID, LevelID, payCode, ReplaceFlag)
);

CREATE TABLE sfwLevelPassUsers
(
    FormID NVARCHAR(50) NOT NULL,
    LevelID NVARCHAR(50) NOT NULL,
    payCode NVARCHAR(50) NOT NULL,
    ReplaceFlag NVARCHAR(1) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwLevelPassUsers PRIMARY KEY (FormID, LevelID, payCode, ReplaceFlag)
);

CREATE TABLE sfwLevelPassUsersDync
(
    FormID NVARCHAR(50) NOT NULL,
    LevelID NVARCHAR(50) NOT NULL,
    FormPK NVARCHAR(50) NOT NULL,
    payCode NVARCHAR(50) NOT NULL,
    ReplaceFlag NVARCHAR(1) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwLevelPassUsersDync PRIMARY KEY (FormID, LevelID, FormPK, payCode, ReplaceFlag)
);

CREATE TABLE sfwPayable
(
    CaseID INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    FormID NVARCHAR(50) NOT NULL,
    FormPK NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL
);

CREATE TABLE sfwPayableUsers
(
    FormID NVARCHAR(50) NOT NULL,
    payCode NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwPayableUsers PRIMARY KEY (FormID, payCode)
);

CREATE TABLE sfwConfirmable
(
    CaseID INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    FormID NVARCHAR(50) NOT NULL,
    FormPK NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL
);

CREATE TABLE sfwConfirmableBak
(
    CaseID INT NOT NULL,
    NewFormID NVARCHAR(50) NOT NULL,
    NewFormPK NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwConfirmableBak PRIMARY KEY (CaseID, NewFormID, NewFormPK)
);

CREATE TABLE sfwRecMain
(
    FormID NVARCHAR(50) NOT NULL,
    FormPK NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwRecMain PRIMARY KEY (FormID, FormPK)
);

CREATE TABLE sfwRecDtl
(
    FormID NVARCHAR(50) NOT NULL,
    FormPK NVARCHAR(50) NOT NULL,
    LevelID NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwRecDtl PRIMARY KEY (FormID, FormPK, LevelID)
);

CREATE TABLE sfwRecDtlLog
(
    FormID NVARCHAR(50) NOT NULL,
    FormPK NVARCHAR(50) NOT NULL,
    LevelID NVARCHAR(50) NOT NULL,
    SNo SMALLINT NOT NULL,
    Remark NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwRecDtlLog PRIMARY KEY (FormID, FormPK, LevelID, SNo)
);

CREATE TABLE sfwRecTop
(
    CaseID INT NOT NULL,
    SNo SMALLINT NOT NULL,
    FormID NVARCHAR(50) NOT NULL,
    FormPK NVARCHAR(50) NOT NULL,
    Memo NVARCHAR(200) NULL,
    CONSTRAINT PK_sfwRecTop PRIMARY KEY (CaseID, SNo, FormID, FormPK)
);
