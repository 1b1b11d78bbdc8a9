-- Stand-in for the outside labs on Oracle (database outlab): OBTEDOR's SML_ORDER / SML_RESULT and
-- TALVILIN's NGTDBA.DDHSUTAM (notes/lab-classes.md §5, §8). The lab itself fills the result columns
-- (SML_RESULT rows, Y_DATE/Y_TIME, FLAG1 'Y'; SUTAJJNO, SUTACHR1, SUTAUDTM, SUTASPLS, SUTAGUBN 'R').
-- Idempotent.
SET client_min_messages = warning;

-- clsOCS_OBTEDOR. Columns other than the join keys are selected unqualified, so each lives in one table.
DROP TABLE IF EXISTS sml_result;
DROP TABLE IF EXISTS sml_order;
CREATE TABLE sml_order (
  O_DATE varchar(8) NOT NULL, O_NO varchar(5) NOT NULL, G_CODE varchar(5) NOT NULL,
  O_CODE varchar(4), H_CODE varchar(7), H_NAME varchar(25), G_NAME varchar(50), NAME varchar(50),
  C_NO varchar(15), J_NO_1 varchar(6), J_NO_2 varchar(7), SEX varchar(1), AGE varchar(3), NOTE varchar(30),
  C_DATE varchar(8), FLAG1 varchar(1), U_DATE varchar(8), U_TIME varchar(6), FLAG2 varchar(1),
  G_NO varchar(30), DEPT varchar(50), DOCT varchar(50),
  ERROR varchar(30), D_DATE varchar(8), D_TIME varchar(6),
  Y_DATE varchar(8), Y_TIME varchar(6),                                  -- lab side: report date/time
  PRIMARY KEY (O_DATE, O_NO, G_CODE));
CREATE TABLE sml_result (                                                -- lab side
  O_DATE varchar(8) NOT NULL, O_NO varchar(5) NOT NULL, G_CODE varchar(5) NOT NULL,
  C29SEQQ varchar(5) NOT NULL, C29JJNO varchar(20), C29TEXT varchar(4000),
  PRIMARY KEY (O_DATE, O_NO, G_CODE, C29SEQQ));

-- clsOCS_TALVILIN. Text columns hold what the EUC-KR Oracle database would hold, read back as text.
CREATE SCHEMA IF NOT EXISTS ngtdba;
DROP TABLE IF EXISTS ngtdba.ddhsutam;
CREATE TABLE ngtdba.ddhsutam (
  SUTACONM varchar(8) NOT NULL, SUTAJSDT varchar(8) NOT NULL, SUTAJSNO varchar(5) NOT NULL,
  SUTAGSCD varchar(10) NOT NULL, SUTACUCD varchar(5), SUTAGSNM varchar(100), SUTACHNO varchar(15),
  SUTAPTNM varchar(50), SUTAJNID varchar(7), SUTASEXX varchar(1), SUTAAGEE varchar(3), SUTAFLAG varchar(1),
  SUTABOCD varchar(15), SUTAHNME varchar(80), SUTAIDTM varchar(8), SUTAGUBN varchar(1),
  SUTAJJNO varchar(20), SUTACHR1 varchar(4000), SUTAUDTM varchar(14), SUTASPLS varchar(20),   -- lab side
  SUTAEROR varchar(100), SUTADDTM varchar(8),
  PRIMARY KEY (SUTACONM, SUTAJSDT, SUTAJSNO, SUTAGSCD));
