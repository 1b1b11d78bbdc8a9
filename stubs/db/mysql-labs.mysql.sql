-- Stand-in for the outside labs on MySQL (MariaDB databases outlab and jjlab): THANK's tb_smlocs and WOORIMADI's
-- uploadmst / everresult (notes/lab-classes.md §9, §11). The lab itself fills the result side
-- (tb_smlocs JJNO, RLST, UDTM, GUBN 'R'; the everresult rows). Idempotent.
SET NAMES utf8mb4;

-- clsOCS_THANK (spelled Tb_smlocs and tb_smlocs; the server runs with lower_case_table_names=1).
DROP TABLE IF EXISTS tb_smlocs;
CREATE TABLE tb_smlocs (
  JSDT varchar(8) NOT NULL, JSNO varchar(5) NOT NULL, GSCD varchar(5) NOT NULL,
  FLAG varchar(1), GUBN varchar(1), CUCD varchar(5), HNME varchar(40), GSNM varchar(50), PTNM varchar(50),
  CHNO varchar(15), JNID varchar(13), SEXX varchar(1), AGEE varchar(3), BOCD varchar(15), TRNM varchar(50),
  DTNM varchar(16), IDTM varchar(14), BSCD varchar(10), BSNM varchar(50),
  JJNO varchar(20), RLST text, UDTM varchar(14),            -- lab side; UDTM is yyyyMMddHHmmss text
  EROR varchar(50), DDTM varchar(14),
  PRIMARY KEY (JSDT, JSNO, GSCD)) DEFAULT CHARSET=utf8mb4;

-- clsOCS_WOORIMADI: the orders go to uploadmst; the lab writes its results into its own table (everresult_lab,
-- keyed EMRequestNo = SAMPLENO 'yyyyMMdd-nnnnn', cstitemcd = CSTITEMCD), and the program reads them through the
-- lab's view everresult, whose result_down is uploadmst's mark (F new or reset, T taken, E error), so a marked
-- result drops out of getResult. comCode, SLIDENO, LabRes, inpdte, labgubn and EMRequestNo are selected
-- unqualified in the join, so they exist in everresult only.
DROP VIEW IF EXISTS everresult;
DROP TABLE IF EXISTS everresult;
DROP TABLE IF EXISTS uploadmst;
CREATE TABLE uploadmst (
  SAMPLENO varchar(25) NOT NULL, CSTITEMCD varchar(25) NOT NULL, REQDTE varchar(8), CSTCD varchar(5),
  SEQ varchar(2), CSTITEMNM varchar(100), HOSNO varchar(15), PATNM varchar(30), SAMPLECD varchar(30),
  SAMPLENM varchar(50), BIRDTE varchar(13), SEX varchar(2), HOSLOC varchar(20), BIGO2 varchar(50),
  RESULT_DOWN varchar(1), DOCNM varchar(50), HOSPLC varchar(50), Age varchar(50), ITEMGUBN varchar(1),
  PRIMARY KEY (SAMPLENO, CSTITEMCD)) DEFAULT CHARSET=utf8mb4;
DROP TABLE IF EXISTS everresult_lab;
CREATE TABLE everresult_lab (
  EMRequestNo varchar(25) NOT NULL, EMHPLabCode varchar(25), cstitemcd varchar(25) NOT NULL,
  bigo2 varchar(50), comCode varchar(10), Patnm varchar(30), hosloc varchar(20), SLIDENO varchar(20),
  hosno varchar(15), LabRes text, inpdte varchar(8), ReqDte varchar(8), labgubn varchar(20),
  PRIMARY KEY (EMRequestNo, cstitemcd)) DEFAULT CHARSET=utf8mb4;
CREATE VIEW everresult AS
  SELECT r.EMRequestNo, r.EMHPLabCode, r.cstitemcd, r.bigo2, r.comCode, r.Patnm, r.hosloc, r.SLIDENO, r.hosno,
         r.LabRes, r.inpdte, r.ReqDte, u.RESULT_DOWN AS result_down, r.labgubn
    FROM everresult_lab r INNER JOIN uploadmst u ON u.SAMPLENO = r.EMRequestNo AND u.CSTITEMCD = r.cstitemcd;
