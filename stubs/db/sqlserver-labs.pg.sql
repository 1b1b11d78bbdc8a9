-- Stand-in for the tables of the outside labs on SQL Server (reached through stubs/OleDb), in PostgreSQL
-- database outlab. nvarchar(n) -> varchar(n), nvarchar(max) -> text, datetime -> timestamp.
-- The columns marked "lab side" are filled by the lab itself (by the tests or by hand here). Safe to run again.

-- ACE (clsOCS_ACE)
DROP TABLE IF EXISTS kpc_sml_ocs;
CREATE TABLE kpc_sml_ocs (JSDT varchar(8) NOT NULL, JSNO varchar(5) NOT NULL, GSCD varchar(5) NOT NULL,
 FLAG varchar(1), GUBN varchar(1), CUCD varchar(7), HNME varchar(40), GSNM varchar(50), PTNM varchar(50),
 CHNO varchar(15), JNID varchar(7), SEXX varchar(1), AGEE varchar(3), BOCD varchar(20), STCD varchar(7),
 SBNO varchar(50), WARD varchar(50), DEPT varchar(20), SEDT varchar(8), EPCD varchar(50), IDTM timestamp,
 REQ_DOCT varchar(20),
 JJNO varchar(20), CHR1 text, ADTM timestamp, UDTM timestamp, DOCT varchar(30), SPLNO varchar(20), LICE varchar(20),  -- lab side
 EROR varchar(1000), DDTM timestamp, PRIMARY KEY (JSDT, JSNO, GSCD));

-- CLEAR (clsOCS_CLEAR)
DROP TABLE IF EXISTS ITG_SML_CLEAR;
CREATE TABLE ITG_SML_CLEAR (JSDT varchar(8) NOT NULL, JSNO varchar(5) NOT NULL, GSCD varchar(5) NOT NULL,
 FLAG varchar(1), GUBN varchar(1), CUCD varchar(7), HNME varchar(40), GSNM varchar(50), PTNM varchar(50),
 CHNO varchar(15), JNID varchar(7), SEXX varchar(1), AGEE varchar(3), BOCD varchar(20), DTNM varchar(7),
 BSCD varchar(10), BSNM varchar(40), IDTM timestamp,
 JJNO varchar(20), CHR1 text, UDTM timestamp, EXNO varchar(30),                                          -- lab side
 EROR varchar(1000), DDTM timestamp, PRIMARY KEY (JSDT, JSNO, GSCD));

-- OPENDR (clsOCS_OPENDR)
DROP TABLE IF EXISTS ITG_SML;
CREATE TABLE ITG_SML (JSDT varchar(8) NOT NULL, JSNO varchar(5) NOT NULL, GSCD varchar(5) NOT NULL,
 FLAG varchar(1), GUBN varchar(1), CUCD varchar(7), HNME varchar(40), GSNM varchar(50), PTNM varchar(50),
 CHNO varchar(15), JNID varchar(7), SEXX varchar(1), AGEE varchar(3), BOCD varchar(20), DTNM varchar(7),
 IDTM timestamp,
 JJNO varchar(20), CHR1 text, UDTM timestamp,                                                            -- lab side
 EROR varchar(1000), DDTM timestamp, PRIMARY KEY (JSDT, JSNO, GSCD));

-- HANA (clsOCS_HANA): ITG_SML plus EXNO
DROP TABLE IF EXISTS LORVAREN_SML;
CREATE TABLE LORVAREN_SML (LIKE ITG_SML INCLUDING ALL, EXNO varchar(30));

-- SMPLAB (clsOCS_SMPLAB): ITG_SML plus BCNO, EXNO, LIMG
DROP TABLE IF EXISTS ITG_SML_SMPLAB;
CREATE TABLE ITG_SML_SMPLAB (LIKE ITG_SML INCLUDING ALL, BCNO varchar(11), EXNO varchar(30), LIMG varchar(10));

-- LORBELIA (clsOCS_LORBELIA)
DROP TABLE IF EXISTS ITG_SML_LORBELIA;
CREATE TABLE ITG_SML_LORBELIA (JSDT varchar(8) NOT NULL, JSNO varchar(5) NOT NULL, GSCD varchar(5) NOT NULL,
 FLAG varchar(1), GUBN varchar(1), CUCD varchar(7), HNME varchar(40), GSNM varchar(50), PTNM varchar(50),
 CHNO varchar(15), JNID varchar(7), SEXX varchar(1), AGEE varchar(3), BOCD varchar(20), BCNO varchar(11),
 DTNM varchar(7), IDTM timestamp, IADD varchar(3), JKNM varchar(50),
 JJNO varchar(20), CHR1 text, UDTM timestamp, EXNO varchar(30),                                          -- lab side
 EROR varchar(1000), DDTM timestamp, PRIMARY KEY (JSDT, JSNO, GSCD));

-- WELRETRO (clsOCS_WELRETRO); the result table is the lab's (lab side)
DROP TABLE IF EXISTS FENBETO_ORDER;
CREATE TABLE FENBETO_ORDER (O_DATE varchar(8) NOT NULL, O_NO varchar(5) NOT NULL, G_CODE varchar(5) NOT NULL,
 O_CODE varchar(5), H_CODE varchar(7), H_NAME varchar(50), G_NAME varchar(50), INSU_NO varchar(10),
 NAME varchar(20), C_NO varchar(15), J_NO varchar(128), SEX varchar(1), AGE varchar(3), NOTE varchar(30),
 C_DATE varchar(8), FLAG1 varchar(1), U_DATE char(8), U_TIME varchar(6), FLAG2 varchar(1), D_NAME varchar(25),
 P_DATE varchar(8), ERROR varchar(30), D_DATE char(8), D_TIME varchar(6),
 Y_DATE varchar(8), Y_TIME varchar(6),                                                                   -- lab side
 PRIMARY KEY (O_DATE, O_NO, G_CODE));
DROP TABLE IF EXISTS FENBETO_RESULT;
CREATE TABLE FENBETO_RESULT (O_DATE varchar(8) NOT NULL, O_NO varchar(5) NOT NULL, G_CODE varchar(5) NOT NULL,
 C29SEQQ varchar(5) NOT NULL, C29JJNO varchar(20), C29TEXT text, PRIMARY KEY (O_DATE, O_NO, G_CODE, C29SEQQ));

-- SHHPATH (clsOCS_SHHPATH); its OCS.dbo.X names reach these tables through the stand-in's rewrite
DROP TABLE IF EXISTS LORVAREN_FENBETO_SELTADEX_ORDER;
CREATE TABLE LORVAREN_FENBETO_SELTADEX_ORDER (JSDT char(8) NOT NULL, JSNO char(5) NOT NULL, GSCD char(5) NOT NULL,
 GSNM varchar(50), TYPE char(1), CUCD char(5), PTNM varchar(20), CHNO varchar(15), JNID char(7), SEXX char(1),
 AGEE numeric(9,0), ETCD varchar(40), JKNM varchar(30), MENM varchar(20), WARD varchar(30),
 CSNM varchar(50),                                                                                      -- lab side
 STAT char(1) DEFAULT 'W', EROR varchar(50), PRIMARY KEY (JSDT, JSNO, GSCD));                    -- the lab starts an order as waiting
DROP TABLE IF EXISTS LORVAREN_FENBETO_SELTADEX_RESULT;
CREATE TABLE LORVAREN_FENBETO_SELTADEX_RESULT (JSDT char(8) NOT NULL, JSNO char(5) NOT NULL, GSCD char(5) NOT NULL,
 JJNO varchar(20), RLST text, RSLT1 text, RSLT2 text, RSLT3 text, RSLT4 text, FLAG char(1), UDTM timestamp,  -- lab side
 PRIMARY KEY (JSDT, JSNO, GSCD));
