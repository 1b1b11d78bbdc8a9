-- Stand-in for the shared centre's SQL Server tables (LabOut*, written by DiogeneServiceImpl and read by
-- clsOCS_INFO) and for the SQL Server tables of the labs FOUPL, HWASIN and CFC, in PostgreSQL database outlab
-- (reached through stubs/OleDb). Keys as the code checks them. The columns marked "centre side" / "lab side"
-- are filled by the centre or lab itself (by the tests or by hand here). Safe to run again.

-- The centre (clsOCS_INFO, DiogeneServiceImpl); LabOutDate holds JSDT (yyyyMMdd), LabOutNo JSDT+JSNO.
DROP TABLE IF EXISTS LabOutPatient;
CREATE TABLE LabOutPatient (CenterCode varchar(10) NOT NULL, LabOutDate varchar(10), LabOutNo varchar(20) NOT NULL,
 CompCode varchar(10), CompName varchar(100), PatientMemo varchar(200), PatientName varchar(50), PatientAge varchar(10),
 PatientSex varchar(2), PatientJuminNo01 varchar(6), PatientJuminNo02 varchar(7), PatientChartNo varchar(20),
 PatientSickRoom varchar(20), PatientDoctorName varchar(50), compdeptname varchar(50), PatientSampleGetTime varchar(23),
 officeCode varchar(10), OfficeName varchar(100), SystemUniqID varchar(30), LabOutID varchar(38),
 PRIMARY KEY (CenterCode, LabOutNo));

DROP TABLE IF EXISTS LabOutOrder;
CREATE TABLE LabOutOrder (CenterCode varchar(10) NOT NULL, LabOutDate varchar(10), LabOutNo varchar(20) NOT NULL,
 OrderCode varchar(10) NOT NULL, OrderDisplayName varchar(100), SystemUniqID varchar(30),
 PRIMARY KEY (CenterCode, LabOutNo, OrderCode));

DROP TABLE IF EXISTS LabOutTest;
CREATE TABLE LabOutTest (CenterCode varchar(10) NOT NULL, LabOutDate varchar(10), LabOutNo varchar(20) NOT NULL,
 OrderCode varchar(10) NOT NULL, TestCode varchar(10) NOT NULL, TestDisplayName varchar(100), SampleCode varchar(10),
 SampleName varchar(50), PRIMARY KEY (CenterCode, LabOutNo, OrderCode, TestCode));

-- ResultStatus: NULL until the centre reports, 'R' result waiting, 'D' taken, 'E' taken with error.
DROP TABLE IF EXISTS LabOutResult;
CREATE TABLE LabOutResult (CenterCode varchar(10) NOT NULL, LabOutDate varchar(10) NOT NULL, LabOutNo varchar(20) NOT NULL,
 OrderCode varchar(10) NOT NULL, TestCode varchar(10) NOT NULL, TestSubCode varchar(10) NOT NULL,
 TestSubDisplayName varchar(100), InsureCode varchar(20), SystemUniqID varchar(40),
 ResultText text, PathologyNo varchar(20), ReportDateTime timestamp, ResultStatus varchar(1),              -- centre side
 ImageUrl varchar(500), ResultKind varchar(1),                                                             -- centre side
 ErrorText varchar(1000), TakenDateTime timestamp,
 PRIMARY KEY (CenterCode, LabOutDate, LabOutNo, OrderCode, TestCode, TestSubCode));

-- FOUPL (clsOCS_FOUPL), code F: GUBN 'R' result waiting
DROP TABLE IF EXISTS ITG_SML_FOUPL;
CREATE TABLE ITG_SML_FOUPL (JSDT varchar(8) NOT NULL, JSNO varchar(5) NOT NULL, GSCD varchar(5) NOT NULL,
 CUCD varchar(7), FLAG varchar(1), GUBN varchar(1), HNME varchar(40), PTNM varchar(50), CHNO varchar(15),
 JJNO varchar(20), CHR1 text, UDTM timestamp, UID varchar(30),                                            -- lab side
 EROR varchar(1000), PRIMARY KEY (JSDT, JSNO, GSCD));

-- HWASIN (clsOCS_HWASIN), code 4
DROP TABLE IF EXISTS ITG_SML_HWASIN;
CREATE TABLE ITG_SML_HWASIN (JSDT varchar(8) NOT NULL, JSNO varchar(5) NOT NULL, GSCD varchar(5) NOT NULL,
 CUCD varchar(7), FLAG varchar(1), GUBN varchar(1), HNME varchar(40), PTNM varchar(50), CHNO varchar(15),
 JJNO varchar(20), CHR1 text, UDTM timestamp,                                                             -- lab side
 EROR varchar(1000), PRIMARY KEY (JSDT, JSNO, GSCD));

-- CFC (clsOCS_CFC), code C: GSCD_O is the lab's own code for the test, one row per lab code
DROP TABLE IF EXISTS ITG_SML_CFC;
CREATE TABLE ITG_SML_CFC (JSDT varchar(8) NOT NULL, JSNO varchar(5) NOT NULL, GSCD varchar(5) NOT NULL,
 GSCD_O varchar(10) NOT NULL, CUCD varchar(7), FLAG varchar(1), GUBN varchar(1), HNME varchar(40), PTNM varchar(50),
 CHNO varchar(15), JJNO varchar(20), CHR1 text, UDTM timestamp,                                           -- lab side
 EROR varchar(1000), PRIMARY KEY (JSDT, JSNO, GSCD, GSCD_O));
