-- Stand-in SQL for stubs/OleDb (the framework's System.Data.OleDb, which Mono lacks, handed on to PostgreSQL).
-- The functions and operators of the SQL Server (T-SQL) and DB2 for i dialects that the given SQL uses
-- and PostgreSQL can define itself. Loaded into every PostgreSQL database; safe to run again.

-- T-SQL string concatenation with +; NULL in, NULL out, as under SQL Server's default setting.
DROP OPERATOR IF EXISTS + (text, text);
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

-- T-SQL getdate(): the server clock as datetime (milliseconds).
CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT localtimestamp(3) $$;

-- T-SQL datalength(): the length in bytes.
CREATE OR REPLACE FUNCTION datalength(text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT octet_length($1) $$;

-- T-SQL convert(type, value, style): the stand-in turns it into CAST(tsql_convert(value, style) AS type).
-- Styles: 8 and 24 hh:mi:ss, 23 yyyy-mm-dd, 112 yyyymmdd, 120 yyyy-mm-dd hh:mi:ss.
CREATE OR REPLACE FUNCTION tsql_convert(timestamp, integer) RETURNS text LANGUAGE sql IMMUTABLE AS $$
  SELECT to_char($1, CASE $2 WHEN 8 THEN 'HH24:MI:SS' WHEN 24 THEN 'HH24:MI:SS' WHEN 23 THEN 'YYYY-MM-DD'
                             WHEN 112 THEN 'YYYYMMDD' ELSE 'YYYY-MM-DD HH24:MI:SS' END) $$;
-- A character value keeps its text whatever the style.
CREATE OR REPLACE FUNCTION tsql_convert(text, integer) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT $1 $$;

-- The lab's own dbo.ufn_encrypt(): the stand-in stores the value as it is.
CREATE SCHEMA IF NOT EXISTS dbo;
CREATE OR REPLACE FUNCTION dbo.ufn_encrypt(text) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT $1 $$;

-- DB2 for i CHAR(date) and CHAR(time) in ISO form (the stand-in writes CHAR( as chr( and CURRENT DATE as CURRENT_DATE).
CREATE OR REPLACE FUNCTION chr(date) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT to_char($1, 'YYYY-MM-DD') $$;
CREATE OR REPLACE FUNCTION chr(time) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT to_char($1, 'HH24.MI.SS') $$;
