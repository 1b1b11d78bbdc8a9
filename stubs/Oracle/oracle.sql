-- Stand-in for the Oracle built-ins that the Oracle lab classes (clsOCS_OBTEDOR, clsOCS_TALVILIN) call,
-- defined in PostgreSQL for the Oracle.DataAccess.Client stand-in (stubs/Oracle/*.cs).
-- The labs' Oracle databases are modelled with the character set EUC-KR: UTL_RAW.CAST_TO_VARCHAR2 reads the
-- hex bytes as EUC-KR, RAWTOHEX gives the EUC-KR bytes of the text as upper-case hex. Idempotent.
SET client_min_messages = warning;

-- SYSDATE: the server's local date and time, to the second (the C# side turns the bare word into sysdate()).
CREATE OR REPLACE FUNCTION sysdate() RETURNS timestamp(0)
  LANGUAGE sql STABLE AS $$ SELECT date_trunc('second', localtimestamp)::timestamp(0) $$;

-- TO_NUMBER(x) with one argument.
CREATE OR REPLACE FUNCTION to_number(text) RETURNS numeric
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1::numeric $$;

-- UTL_RAW.CAST_TO_VARCHAR2(raw): the hex text is taken as RAW (Oracle's implicit HEXTORAW, an odd count
-- of digits gets a leading 0) and its bytes are read as EUC-KR. Oracle keeps bytes it cannot read; here a
-- trailing half character (a value cut at its Size) is dropped.
CREATE SCHEMA IF NOT EXISTS utl_raw;
CREATE OR REPLACE FUNCTION utl_raw.cast_to_varchar2(text) RETURNS text
  LANGUAGE plpgsql IMMUTABLE STRICT AS $$
DECLARE b bytea := decode(CASE WHEN length($1) % 2 = 1 THEN '0' || $1 ELSE $1 END, 'hex');
BEGIN
  IF length(b) = 0 THEN RETURN NULL; END IF;
  RETURN convert_from(b, 'EUC_KR');
EXCEPTION WHEN character_not_in_repertoire OR untranslatable_character THEN
  RETURN convert_from(substring(b FROM 1 FOR length(b) - 1), 'EUC_KR');
END $$;

-- RAWTOHEX(varchar2): the bytes of the text in the database character set, as upper-case hex.
CREATE OR REPLACE FUNCTION rawtohex(text) RETURNS text
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT NULLIF(upper(encode(convert_to($1, 'EUC_KR'), 'hex')), '') $$;
