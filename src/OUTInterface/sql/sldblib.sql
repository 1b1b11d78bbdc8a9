-- The lab's own database (DB2 for i, library SLDBLIB): the files this program reads and writes, in plain DDL.
-- Fixed-width CHAR files are kept as VARCHAR; the program trims what it reads.
CREATE SCHEMA IF NOT EXISTS sldblib;

-- outside-lab master (lab list)
CREATE TABLE sldblib.GAEMP (AECODE varchar(5) PRIMARY KEY, AEFNAM varchar(60), AESNAM varchar(30),
  AENAC1 varchar(10), AENAC2 varchar(10), AENAC3 varchar(10), AENAC4 varchar(10), AENAC5 varchar(10));
-- outside-lab interface settings: lab code, centre code, department name and the lab database's connection values
CREATE TABLE sldblib.GA02MP (A02CODE varchar(5) PRIMARY KEY, A02MCOD varchar(1), A02RST2 varchar(40), A02RST4 varchar(20),
  A02SERV varchar(100), A02PORT varchar(10), A02SVNM varchar(40), A02USID varchar(40), A02PSWD varchar(40), A02CATL varchar(40));
-- customers, tests, sub-tests, insurance codes
CREATE TABLE sldblib.GACMP (ACCUCD varchar(5) PRIMARY KEY, ACFNAM varchar(60));
CREATE TABLE sldblib.GA03MP (A03GSCD varchar(5) PRIMARY KEY, A03GSFN varchar(100), A03USYN varchar(1), A03FIL2 varchar(10), A03HMCD varchar(20));
CREATE TABLE sldblib.GA04MP (A04GSCD varchar(5), A04ATCD varchar(5), PRIMARY KEY (A04GSCD, A04ATCD));
CREATE TABLE sldblib.GA11MP (A11GSCD varchar(5) PRIMARY KEY, A11BOGI varchar(20));
-- receipts: patient, visit, receipt lines, receipt extras
CREATE TABLE sldblib.GB01MP (B01JSDT varchar(8), B01JSNO varchar(5), B01CHNO varchar(15), B01PTNM varchar(50),
  B01BIDT varchar(8), B01JN01 varchar(6), B01JN02 varchar(7), B01SEXX varchar(1), B01AGEE varchar(3), B01JKNM varchar(50),
  B01MENM varchar(50), B01WARD varchar(30), B01ETCD varchar(1), PRIMARY KEY (B01JSDT, B01JSNO));
CREATE TABLE sldblib.GB07MP (B07JSDT varchar(8), B07JSNO varchar(5), B07PIDT varchar(8), B07PITE varchar(6), PRIMARY KEY (B07JSDT, B07JSNO));
CREATE TABLE sldblib.GC01MP (C01JSDT varchar(8), C01JSNO varchar(5), C01GSCD varchar(5), C01ATCD varchar(5) DEFAULT '',
  C01CUCD varchar(5), C01KCCD varchar(5), C01BSCD varchar(10), C01SECD varchar(2), C01STCD varchar(10), C01YYCD varchar(10),
  C01ADYN varchar(1) DEFAULT '', PRIMARY KEY (C01JSDT, C01JSNO, C01GSCD, C01ATCD));
CREATE TABLE sldblib.GC15MP (C15JSDT varchar(8), C15JSNO varchar(5), C15CHDT varchar(8), C15FIL6 varchar(20), C15SBNO varchar(20),
  C15BCNO varchar(11), PRIMARY KEY (C15JSDT, C15JSNO));
-- result cancels waiting to be reset at the outside lab (C01CFLG 'N' waiting, 'Y' handled)
CREATE TABLE sldblib.GC01CP (C01JSDT varchar(8), C01JSNO varchar(5), C01GSCD varchar(5), C01CFLG varchar(1) DEFAULT 'N',
  C01CDAT varchar(8), PRIMARY KEY (C01JSDT, C01JSNO, C01GSCD));
-- pathology results received from the outside labs
CREATE TABLE sldblib.GC29MP (C29JSDT varchar(8), C29JSNO varchar(5), C29GSCD varchar(5), C29SEQQ varchar(5), C29JJNO varchar(20),
  C29TEXT varchar(32000), C29IDAT varchar(8), C29ITIM varchar(6), PRIMARY KEY (C29JSDT, C29JSNO, C29GSCD, C29SEQQ));
-- send history and send/check log
CREATE TABLE sldblib.GB26MP (B26JSDT varchar(8), B26JSNO varchar(5), B26GSCD varchar(5), B26CHCD varchar(5),
  B26IDAT varchar(8), B26ITIM varchar(6), B26ISAB varchar(6), B26FIL3 varchar(10));
CREATE TABLE sldblib.GB26CP (B26JSDT varchar(8), B26JSNO varchar(5), B26GSCD varchar(5), B26ATCD varchar(5),
  B26SMSG varchar(20), B26EMSG varchar(100), B26FIL3 varchar(100), B26IDAT varchar(8), B26ITIM varchar(6));
-- program timer log
CREATE TABLE sldblib.GZ90MP (Z90WDAT varchar(8), Z90PGID varchar(10), Z90GUID varchar(40), Z90IPAD varchar(40), Z90GUBN varchar(1),
  Z90IDTM varchar(14));
