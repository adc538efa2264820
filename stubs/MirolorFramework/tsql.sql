-- Compatibility layer of the SQL Server stand-in (PostgreSQL 15 in place of SQL Server).
-- TSqlTranslator.cs rewrites the code's T-SQL into PostgreSQL that calls the objects below (schema tsql).
-- Load it first, into an empty database:
--   psql -v ON_ERROR_STOP=1 -d <db> -f tsql.sql
-- It creates one schema per SQL Server database plus tsql, and sets the database's search_path to
-- po_db, tsql, pg_catalog, public, so unprefixed names are PO_DB's and the tsql aggregates
-- (count/sum/avg with SQL Server result types) shadow pg_catalog's. Tables and user functions
-- (fn_BolgeMerkezKoordinat, fn_rotaKarekterTemizle, splitstring) are in db/schema.sql, not here.
-- Function bodies call pg_catalog.* explicitly where tsql has a function of the same name.

CREATE SCHEMA IF NOT EXISTS po_db;
CREATE SCHEMA IF NOT EXISTS ixdetec;
CREATE SCHEMA IF NOT EXISTS ixdetec_lys;
CREATE SCHEMA IF NOT EXISTS dradarix;
CREATE SCHEMA IF NOT EXISTS tracing_db;
CREATE SCHEMA IF NOT EXISTS talmerix_db;
CREATE SCHEMA IF NOT EXISTS fenberio_soft_db;
CREATE SCHEMA IF NOT EXISTS likid_soft_db;
CREATE SCHEMA IF NOT EXISTS tsql;
DO $$ BEGIN
  EXECUTE pg_catalog.format('ALTER DATABASE %I SET search_path = po_db, tsql, pg_catalog, public', current_database());
END $$;
SET search_path = po_db, tsql, pg_catalog, public;

-- ---------------------------------------------------------------- SET DATEFIRST / LANGUAGE
-- GUC tsql.datefirst: 7 = us_english (Sunday = 1, default), 1 = turkish (SET LANGUAGE turkish).
CREATE OR REPLACE FUNCTION tsql.datefirst() RETURNS int LANGUAGE sql STABLE AS
$$ SELECT coalesce(nullif(current_setting('tsql.datefirst', true), '')::int, 7) $$;

-- ---------------------------------------------------------------- operators
CREATE OR REPLACE FUNCTION tsql.text_plus(text, text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT $1 || $2 $$;
CREATE OR REPLACE FUNCTION tsql.ts_plus_days(timestamp, int) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT $1 + $2 * interval '1 day' $$;
CREATE OR REPLACE FUNCTION tsql.ts_minus_days(timestamp, int) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT $1 - $2 * interval '1 day' $$;
-- nvarchar = int: SQL Server converts the string to int (int ranks higher)
CREATE OR REPLACE FUNCTION tsql.text_eq_int(text, int) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT $1::int = $2 $$;
CREATE OR REPLACE FUNCTION tsql.int_eq_text(int, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT $1 = $2::int $$;
DO $$ BEGIN
  IF to_regoperator('tsql.+(text,text)') IS NULL THEN
    CREATE OPERATOR tsql.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql.text_plus);
  END IF;
  IF to_regoperator('tsql.+(timestamp,integer)') IS NULL THEN
    CREATE OPERATOR tsql.+ (LEFTARG = timestamp, RIGHTARG = int, FUNCTION = tsql.ts_plus_days);
  END IF;
  IF to_regoperator('tsql.-(timestamp,integer)') IS NULL THEN
    CREATE OPERATOR tsql.- (LEFTARG = timestamp, RIGHTARG = int, FUNCTION = tsql.ts_minus_days);
  END IF;
  IF to_regoperator('tsql.=(text,integer)') IS NULL THEN
    CREATE OPERATOR tsql.= (LEFTARG = text, RIGHTARG = int, FUNCTION = tsql.text_eq_int,
                            COMMUTATOR = OPERATOR(tsql.=), RESTRICT = eqsel, JOIN = eqjoinsel);
    CREATE OPERATOR tsql.= (LEFTARG = int, RIGHTARG = text, FUNCTION = tsql.int_eq_text,
                            COMMUTATOR = OPERATOR(tsql.=), RESTRICT = eqsel, JOIN = eqjoinsel);
  END IF;
END $$;

-- ---------------------------------------------------------------- aggregates (SQL Server result types)
-- COUNT -> int, SUM(int) -> int, SUM(bigint) -> bigint, SUM(float) -> float, AVG(int) -> int (truncated).
-- They shadow pg_catalog's through search_path (tsql before pg_catalog); other types keep the built-ins.
CREATE OR REPLACE AGGREGATE tsql.count(*) (SFUNC = int8inc, STYPE = int8, INITCOND = '0', FINALFUNC = int4,
  COMBINEFUNC = int8pl, MSFUNC = int8inc, MINVFUNC = int8dec, MSTYPE = int8, MINITCOND = '0', MFINALFUNC = int4,
  PARALLEL = SAFE);
CREATE OR REPLACE AGGREGATE tsql.count("any") (SFUNC = int8inc_any, STYPE = int8, INITCOND = '0', FINALFUNC = int4,
  COMBINEFUNC = int8pl, MSFUNC = int8inc_any, MINVFUNC = int8dec_any, MSTYPE = int8, MINITCOND = '0',
  MFINALFUNC = int4, PARALLEL = SAFE);
CREATE OR REPLACE AGGREGATE tsql.sum(int) (SFUNC = int4_sum, STYPE = int8, FINALFUNC = int4,
  COMBINEFUNC = int8pl, PARALLEL = SAFE);
CREATE OR REPLACE AGGREGATE tsql.sum(bigint) (SFUNC = int8pl, STYPE = int8, COMBINEFUNC = int8pl, PARALLEL = SAFE);
CREATE OR REPLACE AGGREGATE tsql.sum(float8) (SFUNC = float8pl, STYPE = float8, COMBINEFUNC = float8pl, PARALLEL = SAFE);
CREATE OR REPLACE FUNCTION tsql.avg_int_final(int8[]) RETURNS int LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT CASE WHEN $1[1] = 0 THEN NULL ELSE ($1[2] / $1[1])::int END $$;
CREATE OR REPLACE AGGREGATE tsql.avg(int) (SFUNC = int4_avg_accum, STYPE = int8[], INITCOND = '{0,0}',
  FINALFUNC = tsql.avg_int_final, COMBINEFUNC = int4_avg_combine, PARALLEL = SAFE);

-- ---------------------------------------------------------------- ISNULL
CREATE OR REPLACE FUNCTION tsql.isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS
$$ SELECT coalesce($1, $2) $$;
CREATE OR REPLACE FUNCTION tsql.isnull(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT coalesce($1, $2) $$;
-- ISNULL(number, '') = 0 and ISNULL(datetime, '') = 1900-01-01, as SQL Server converts '' to the first type
CREATE OR REPLACE FUNCTION tsql.isnull(int, text) RETURNS int LANGUAGE sql IMMUTABLE AS
$$ SELECT coalesce($1, coalesce(nullif(btrim($2), ''), '0')::int) $$;
CREATE OR REPLACE FUNCTION tsql.isnull(bigint, text) RETURNS bigint LANGUAGE sql IMMUTABLE AS
$$ SELECT coalesce($1, coalesce(nullif(btrim($2), ''), '0')::bigint) $$;
CREATE OR REPLACE FUNCTION tsql.isnull(float8, text) RETURNS float8 LANGUAGE sql IMMUTABLE AS
$$ SELECT coalesce($1, coalesce(nullif(btrim($2), ''), '0')::float8) $$;
CREATE OR REPLACE FUNCTION tsql.isnull(numeric, text) RETURNS numeric LANGUAGE sql IMMUTABLE AS
$$ SELECT coalesce($1, coalesce(nullif(btrim($2), ''), '0')::numeric) $$;
CREATE OR REPLACE FUNCTION tsql.isnull(timestamp, text) RETURNS timestamp LANGUAGE sql STABLE AS
$$ SELECT coalesce($1, coalesce(nullif(btrim($2), ''), '1900-01-01')::timestamp) $$;
CREATE OR REPLACE FUNCTION tsql.isnull(date, text) RETURNS date LANGUAGE sql STABLE AS
$$ SELECT coalesce($1, coalesce(nullif(btrim($2), ''), '1900-01-01')::date) $$;

-- ---------------------------------------------------------------- CONVERT / CAST
-- float -> varchar as SQL Server (style 0): at most 6 significant digits, %g layout, 3-digit exponent.
CREATE OR REPLACE FUNCTION tsql.float_text(x float8) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT CASE WHEN e < -4 OR e >= 6
              THEN rtrim(rtrim(m, '0'), '.') || 'e' || CASE WHEN e < 0 THEN '-' ELSE '+' END || lpad(abs(e)::text, 3, '0')
              ELSE pg_catalog.trim_scale(m::numeric * 10::numeric ^ e)::text END
  FROM (SELECT split_part(s, 'e', 1) AS m, split_part(s, 'e', 2)::int AS e
        FROM (SELECT btrim(to_char(x, '9.99999EEEE')) AS s) a) b
$$;

-- CONVERT(varchar, x, style)
CREATE OR REPLACE FUNCTION tsql.style_text(x timestamp, style int) RETURNS text LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE coalesce(style, 0)
    WHEN 8 THEN to_char(x, 'HH24:MI:SS')                 WHEN 108 THEN to_char(x, 'HH24:MI:SS')
    WHEN 20 THEN to_char(x, 'YYYY-MM-DD HH24:MI:SS')     WHEN 120 THEN to_char(x, 'YYYY-MM-DD HH24:MI:SS')
    WHEN 21 THEN to_char(x, 'YYYY-MM-DD HH24:MI:SS.MS')  WHEN 121 THEN to_char(x, 'YYYY-MM-DD HH24:MI:SS.MS')
    WHEN 23 THEN to_char(x, 'YYYY-MM-DD')                WHEN 126 THEN to_char(x, 'YYYY-MM-DD"T"HH24:MI:SS.MS')
    WHEN 101 THEN to_char(x, 'MM/DD/YYYY')               WHEN 102 THEN to_char(x, 'YYYY.MM.DD')
    WHEN 103 THEN to_char(x, 'DD/MM/YYYY')               WHEN 104 THEN to_char(x, 'DD.MM.YYYY')
    WHEN 105 THEN to_char(x, 'DD-MM-YYYY')               WHEN 110 THEN to_char(x, 'MM-DD-YYYY')
    WHEN 112 THEN to_char(x, 'YYYYMMDD')
    WHEN 14 THEN to_char(x, 'HH24:MI:SS:MS')             WHEN 114 THEN to_char(x, 'HH24:MI:SS:MS')
    ELSE to_char(x, 'Mon ') || lpad(to_char(x, 'FMDD'), 2) || to_char(x, ' YYYY ')   -- 0/100: 'Mar  5 2024  2:07PM'
         || lpad(to_char(x, 'FMHH12:MI'), 5) || to_char(x, 'AM') END
$$;
CREATE OR REPLACE FUNCTION tsql.style_text(x date, style int) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT CASE WHEN coalesce(style, 0) = 0 THEN to_char(x, 'YYYY-MM-DD') ELSE tsql.style_text(x::timestamp, style) END $$;
CREATE OR REPLACE FUNCTION tsql.style_text(x text, style int) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT x $$;   -- char -> char ignores the style
CREATE OR REPLACE FUNCTION tsql.style_text(x float8, style int) RETURNS text LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE coalesce(style, 0) WHEN 1 THEN to_char(x, '9.9999999EEEE') WHEN 2 THEN to_char(x, '9.999999999999999EEEE')
         WHEN 3 THEN (x::text) ELSE tsql.float_text(x) END
$$;
CREATE OR REPLACE FUNCTION tsql.style_text(x numeric, style int) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT x::text $$;
CREATE OR REPLACE FUNCTION tsql.style_text(x bigint, style int) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT x::text $$;
CREATE OR REPLACE FUNCTION tsql.style_text(x int, style int) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT x::text $$;

-- CONVERT(nvarchar(n), x) without style (n <= 0 or NULL: no limit)
CREATE OR REPLACE FUNCTION tsql.to_varchar(x text, n int DEFAULT 30) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT CASE WHEN n > 0 THEN left(x, n) ELSE x END $$;
CREATE OR REPLACE FUNCTION tsql.to_varchar(x float8, n int DEFAULT 30) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT tsql.to_varchar(tsql.float_text(x), n) $$;
CREATE OR REPLACE FUNCTION tsql.to_varchar(x numeric, n int DEFAULT 30) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT tsql.to_varchar(x::text, n) $$;
CREATE OR REPLACE FUNCTION tsql.to_varchar(x bigint, n int DEFAULT 30) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT CASE WHEN n > 0 AND length(x::text) > n THEN '*' ELSE x::text END $$;   -- SQL Server: '*' if too short
CREATE OR REPLACE FUNCTION tsql.to_varchar(x int, n int DEFAULT 30) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT CASE WHEN n > 0 AND length(x::text) > n THEN '*' ELSE x::text END $$;
CREATE OR REPLACE FUNCTION tsql.to_varchar(x timestamp, n int DEFAULT 30) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT tsql.to_varchar(tsql.style_text(x, 0), n) $$;
CREATE OR REPLACE FUNCTION tsql.to_varchar(x date, n int DEFAULT 30) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT tsql.to_varchar(to_char(x, 'YYYY-MM-DD'), n) $$;

-- CONVERT(int, x): truncates toward zero ('' -> 0)
CREATE OR REPLACE FUNCTION tsql.to_int(float8) RETURNS int LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT trunc($1)::int $$;
CREATE OR REPLACE FUNCTION tsql.to_int(numeric) RETURNS int LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT trunc($1)::int $$;
CREATE OR REPLACE FUNCTION tsql.to_int(text) RETURNS int LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT coalesce(nullif(btrim($1), ''), '0')::int $$;
CREATE OR REPLACE FUNCTION tsql.to_int(int) RETURNS int LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 $$;
CREATE OR REPLACE FUNCTION tsql.to_int(bigint) RETURNS int LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1::int $$;

-- CONVERT(datetime, x[, style]): '' -> 1900-01-01; numbers are days since 1900-01-01
CREATE OR REPLACE FUNCTION tsql.to_datetime(x text, style int DEFAULT 0) RETURNS timestamp LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN btrim(x) = '' THEN timestamp '1900-01-01'
    WHEN style IN (103, 104, 105) THEN   -- dd/mm/yyyy, dd.mm.yyyy, dd-mm-yyyy
      regexp_replace(btrim(x), '^(\d{1,2})[./-](\d{1,2})[./-](\d{4})', '\3-\2-\1')::timestamp(3)
    WHEN style IN (101, 110) THEN        -- mm/dd/yyyy, mm-dd-yyyy
      regexp_replace(btrim(x), '^(\d{1,2})[./-](\d{1,2})[./-](\d{4})', '\3-\1-\2')::timestamp(3)
    WHEN style IN (8, 108, 14, 114) THEN -- time only: date part 1900-01-01 (hh:mi:ss:mmm -> hh:mi:ss.mmm)
      ('1900-01-01 ' || regexp_replace(btrim(x), '^(\d+:\d+:\d+):(\d+)$', '\1.\2'))::timestamp(3)
    ELSE btrim(x)::timestamp(3) END
$$;
CREATE OR REPLACE FUNCTION tsql.to_datetime(x timestamp, style int DEFAULT 0) RETURNS timestamp LANGUAGE sql IMMUTABLE AS
$$ SELECT x::timestamp(3) $$;
CREATE OR REPLACE FUNCTION tsql.to_datetime(x date, style int DEFAULT 0) RETURNS timestamp LANGUAGE sql IMMUTABLE AS
$$ SELECT x::timestamp $$;
CREATE OR REPLACE FUNCTION tsql.to_datetime(x float8, style int DEFAULT 0) RETURNS timestamp LANGUAGE sql IMMUTABLE AS
$$ SELECT (timestamp '1900-01-01' + x * interval '1 day')::timestamp(3) $$;

-- ---------------------------------------------------------------- dates
CREATE OR REPLACE FUNCTION tsql.dateadd(part text, n float8, d timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$
  SELECT d + trunc(n)::bigint * CASE part
    WHEN 'day' THEN interval '1 day' WHEN 'hour' THEN interval '1 hour' WHEN 'second' THEN interval '1 second' END
$$;
CREATE OR REPLACE FUNCTION tsql.dateadd(part text, n float8, d date) RETURNS date LANGUAGE sql IMMUTABLE AS
$$ SELECT tsql.dateadd(part, n, d::timestamp)::date $$;
CREATE OR REPLACE FUNCTION tsql.dateadd(part text, n float8, d text) RETURNS timestamp LANGUAGE sql STABLE AS
$$ SELECT tsql.dateadd(part, n, tsql.to_datetime(d)) $$;

-- DATEDIFF counts crossed boundaries
CREATE OR REPLACE FUNCTION tsql.datediff(part text, a timestamp, b timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE part
    WHEN 'hour' THEN extract(epoch FROM date_trunc('hour', b) - date_trunc('hour', a)) / 3600
    ELSE b::date - a::date END)::int   -- day
$$;
CREATE OR REPLACE FUNCTION tsql.datediff(part text, a text, b text) RETURNS int LANGUAGE sql STABLE AS
$$ SELECT tsql.datediff(part, tsql.to_datetime(a), tsql.to_datetime(b)) $$;
CREATE OR REPLACE FUNCTION tsql.datediff(part text, a text, b timestamp) RETURNS int LANGUAGE sql STABLE AS
$$ SELECT tsql.datediff(part, tsql.to_datetime(a), b) $$;
CREATE OR REPLACE FUNCTION tsql.datediff(part text, a timestamp, b text) RETURNS int LANGUAGE sql STABLE AS
$$ SELECT tsql.datediff(part, a, tsql.to_datetime(b)) $$;

-- DATEPART; dw/weekday and week honour tsql.datefirst (week 1 is the week holding Jan 1)
CREATE OR REPLACE FUNCTION tsql.datepart(part text, d timestamp) RETURNS int LANGUAGE sql STABLE AS $$
  SELECT (CASE part
    WHEN 'year' THEN extract(year FROM d) WHEN 'month' THEN extract(month FROM d) WHEN 'weekday' THEN dw WHEN 'week' THEN wk
    END)::int
  FROM (SELECT (extract(isodow FROM d)::int - df + 7) % 7 + 1 AS dw,
               (extract(doy FROM d)::int + (extract(isodow FROM date_trunc('year', d))::int - df + 7) % 7 - 1) / 7 + 1 AS wk
        FROM (SELECT tsql.datefirst() AS df) f) x
$$;
CREATE OR REPLACE FUNCTION tsql.datepart(part text, d text) RETURNS int LANGUAGE sql STABLE AS
$$ SELECT tsql.datepart(part, tsql.to_datetime(d)) $$;

-- DATENAME: Turkish names when tsql.datefirst = 1 (SET LANGUAGE turkish), English otherwise
CREATE OR REPLACE FUNCTION tsql.datename(part text, d timestamp) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT CASE
    WHEN d IS NULL THEN NULL
    WHEN part = 'month' THEN CASE WHEN tsql.datefirst() = 1
      THEN (ARRAY['Ocak','Şubat','Mart','Nisan','Mayıs','Haziran','Temmuz','Ağustos','Eylül','Ekim','Kasım','Aralık'])[extract(month FROM d)::int]
      ELSE to_char(d, 'FMMonth') END
    WHEN part = 'weekday' THEN CASE WHEN tsql.datefirst() = 1
      THEN (ARRAY['Pazartesi','Salı','Çarşamba','Perşembe','Cuma','Cumartesi','Pazar'])[extract(isodow FROM d)::int]
      ELSE to_char(d, 'FMDay') END
    ELSE tsql.datepart(part, d)::text END
$$;
CREATE OR REPLACE FUNCTION tsql.datename(part text, d text) RETURNS text LANGUAGE sql STABLE AS
$$ SELECT tsql.datename(part, tsql.to_datetime(d)) $$;

CREATE OR REPLACE FUNCTION tsql.day(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(day FROM $1)::int $$;
CREATE OR REPLACE FUNCTION tsql.month(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(month FROM $1)::int $$;
CREATE OR REPLACE FUNCTION tsql.year(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(year FROM $1)::int $$;
CREATE OR REPLACE FUNCTION tsql.day(text) RETURNS int LANGUAGE sql STABLE AS $$ SELECT tsql.day(tsql.to_datetime($1)) $$;
CREATE OR REPLACE FUNCTION tsql.month(text) RETURNS int LANGUAGE sql STABLE AS $$ SELECT tsql.month(tsql.to_datetime($1)) $$;
CREATE OR REPLACE FUNCTION tsql.year(text) RETURNS int LANGUAGE sql STABLE AS $$ SELECT tsql.year(tsql.to_datetime($1)) $$;

-- ---------------------------------------------------------------- strings
-- LEN ignores trailing blanks; numbers are converted to varchar first
CREATE OR REPLACE FUNCTION tsql.len(text) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT length(rtrim($1, ' ')) $$;
CREATE OR REPLACE FUNCTION tsql.len(numeric) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT length($1::text) $$;
CREATE OR REPLACE FUNCTION tsql.len(float8) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT length(tsql.float_text($1)) $$;
CREATE OR REPLACE FUNCTION tsql.len(bigint) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT length($1::text) $$;
CREATE OR REPLACE FUNCTION tsql.len(int) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT length($1::text) $$;

-- CHARINDEX(needle, haystack[, start]); case-insensitive like Turkish_CI_AS; 0 when not found
CREATE OR REPLACE FUNCTION tsql.charindex(needle text, hay text, start int DEFAULT 1) RETURNS int LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE WHEN needle = '' THEN 0
    ELSE coalesce(nullif(strpos(lower(substr(hay, greatest(start, 1))), lower(needle)), 0) + greatest(start, 1) - 1, 0) END
$$;

-- SUBSTRING(x, start, len): start 0 gives len-1 characters, as on SQL Server (and PG); numbers as varchar
CREATE OR REPLACE FUNCTION tsql.substring(text, int, int) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT pg_catalog.substring($1, $2, $3) $$;
CREATE OR REPLACE FUNCTION tsql.substring(numeric, int, int) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT pg_catalog.substring($1::text, $2, $3) $$;
CREATE OR REPLACE FUNCTION tsql.substring(float8, int, int) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT pg_catalog.substring(tsql.float_text($1), $2, $3) $$;
CREATE OR REPLACE FUNCTION tsql.substring(bigint, int, int) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT pg_catalog.substring($1::text, $2, $3) $$;
CREATE OR REPLACE FUNCTION tsql.substring(int, int, int) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT pg_catalog.substring($1::text, $2, $3) $$;

-- STR(float, len = 10, dec = 0): right-aligned; decimals reduced to fit; '****' if the integer part does not fit
CREATE OR REPLACE FUNCTION tsql.str(x float8, len int DEFAULT 10, decimals int DEFAULT 0) RETURNS text LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE
  ip text := pg_catalog.round(x::numeric, 0)::text;
  d int := least(greatest(coalesce(decimals, 0), 0), 16);
BEGIN
  IF x IS NULL OR len IS NULL OR len < 1 THEN RETURN NULL; END IF;
  IF length(ip) > len THEN RETURN repeat('*', len); END IF;
  d := least(d, len - length(ip) - 1);
  RETURN lpad(CASE WHEN d > 0 THEN pg_catalog.round(x::numeric, d)::text ELSE ip END, len);
END $$;

-- ---------------------------------------------------------------- FORMAT (.NET patterns)
-- numbers: custom patterns ('###,###', '#,##0.00', '0.##', ...) and N<n>/F<n>, tr-TR separators ('.' group, ',' decimal)
CREATE OR REPLACE FUNCTION tsql.format(x numeric, p text) RETURNS text LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE
  parts text[]; ip text; fp text; mini int; mind int; maxd int; v numeric; i text; f text;
BEGIN
  IF x IS NULL OR p IS NULL THEN RETURN NULL; END IF;
  IF p = '' THEN RETURN x::text; END IF;
  IF p ~ '^[Nn]\d*$' THEN p := '#,##0.' || repeat('0', coalesce(nullif(substr(p, 2), '')::int, 2));
  ELSIF p ~ '^[FfDd]\d*$' THEN p := '0.' || repeat('0', coalesce(nullif(substr(p, 2), '')::int, CASE WHEN p ~* '^d' THEN 0 ELSE 2 END));
  END IF;
  parts := regexp_match(p, '^([^#0.,]*)([#0.,]+)(.*)$');
  IF parts IS NULL THEN RETURN p; END IF;
  ip := split_part(parts[2], '.', 1); fp := regexp_replace(split_part(parts[2], '.', 2), '[^#0]', '', 'g');
  mini := length(regexp_replace(substr(ip, strpos(ip, '0')), '[^0#]', '', 'g')) * (strpos(ip, '0') > 0)::int;
  mind := length(ltrim(reverse(fp), '#'));   -- decimals up to the last '0' are kept
  maxd := length(fp);
  v := pg_catalog.round(abs(x), maxd);
  i := trunc(v)::text;
  IF i = '0' THEN i := ''; END IF;
  i := lpad(i, greatest(mini, length(i)), '0');
  IF ip ~ '[#0],+[#0]' THEN i := reverse(regexp_replace(reverse(i), '(\d{3})(?=\d)', '\1.', 'g')); END IF;
  f := CASE WHEN maxd > 0 THEN substr(v::text, strpos(v::text, '.') + 1) ELSE '' END;
  WHILE length(f) > mind AND right(f, 1) = '0' LOOP f := left(f, -1); END LOOP;
  RETURN parts[1] || CASE WHEN x < 0 AND v <> 0 THEN '-' ELSE '' END || i
         || CASE WHEN f <> '' THEN ',' || f ELSE '' END || parts[3];
END $$;
CREATE OR REPLACE FUNCTION tsql.format(x float8, p text) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT tsql.format(x::numeric, p) $$;
CREATE OR REPLACE FUNCTION tsql.format(x bigint, p text) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT tsql.format(x::numeric, p) $$;
CREATE OR REPLACE FUNCTION tsql.format(x int, p text) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT tsql.format(x::numeric, p) $$;
-- dates: .NET custom date/time patterns; month/day names Turkish when tsql.datefirst = 1; '' = general (G) format
CREATE OR REPLACE FUNCTION tsql.format(x timestamp, p text) RETURNS text LANGUAGE plpgsql STABLE AS $$
DECLARE
  r text := ''; c text; n int; pos int := 1; q int;
BEGIN
  IF x IS NULL OR p IS NULL THEN RETURN NULL; END IF;
  IF p = '' THEN
    RETURN CASE WHEN tsql.datefirst() = 1 THEN to_char(x, 'FMDD.MM.YYYY HH24:MI:SS')
                ELSE to_char(x, 'FMMM/FMDD/YYYY FMHH12:MI:SS AM') END;
  END IF;
  WHILE pos <= length(p) LOOP
    c := substr(p, pos, 1); n := 1;
    IF c IN ('''', '"') THEN   -- quoted literal
      q := strpos(substr(p, pos + 1), c);
      IF q = 0 THEN q := length(p) - pos + 1; END IF;
      r := r || substr(p, pos + 1, q - 1); pos := pos + q + 1; CONTINUE;
    ELSIF c = '\' THEN r := r || substr(p, pos + 1, 1); pos := pos + 2; CONTINUE;
    END IF;
    WHILE substr(p, pos + n, 1) = c LOOP n := n + 1; END LOOP;
    r := r || CASE c
      WHEN 'y' THEN CASE WHEN n = 1 THEN (extract(year FROM x)::int % 100)::text WHEN n = 2 THEN to_char(x, 'YY')
                         ELSE lpad(extract(year FROM x)::int::text, n, '0') END
      WHEN 'M' THEN CASE n WHEN 1 THEN to_char(x, 'FMMM') WHEN 2 THEN to_char(x, 'MM')
                         WHEN 3 THEN left(tsql.datename('month', x), 3) ELSE tsql.datename('month', x) END
      WHEN 'd' THEN CASE n WHEN 1 THEN to_char(x, 'FMDD') WHEN 2 THEN to_char(x, 'DD')
                         WHEN 3 THEN CASE WHEN tsql.datefirst() = 1
                                THEN (ARRAY['Pzt','Sal','Çar','Per','Cum','Cmt','Paz'])[extract(isodow FROM x)::int]
                                ELSE to_char(x, 'Dy') END
                         ELSE tsql.datename('weekday', x) END
      WHEN 'H' THEN to_char(x, CASE WHEN n = 1 THEN 'FMHH24' ELSE 'HH24' END)
      WHEN 'h' THEN to_char(x, CASE WHEN n = 1 THEN 'FMHH12' ELSE 'HH12' END)
      WHEN 'm' THEN to_char(x, CASE WHEN n = 1 THEN 'FMMI' ELSE 'MI' END)
      WHEN 's' THEN to_char(x, CASE WHEN n = 1 THEN 'FMSS' ELSE 'SS' END)
      WHEN 'f' THEN left(to_char(x, 'US'), n)
      WHEN 'F' THEN rtrim(left(to_char(x, 'US'), n), '0')
      WHEN 't' THEN left(to_char(x, 'AM'), n)
      ELSE repeat(c, n) END;
    pos := pos + n;
  END LOOP;
  RETURN r;
END $$;
CREATE OR REPLACE FUNCTION tsql.format(x text, p text) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN p = '' THEN x
              WHEN btrim(x) ~ '^[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?$' THEN tsql.format(btrim(x)::numeric, p)
              ELSE tsql.format(tsql.to_datetime(x), p) END
$$;

-- ---------------------------------------------------------------- numbers, misc
-- ROUND(x, n[, f]): floats stay double precision; f <> 0 truncates
CREATE OR REPLACE FUNCTION tsql.round(float8, int) RETURNS float8 LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT pg_catalog.round($1::numeric, $2)::float8 $$;
CREATE OR REPLACE FUNCTION tsql.round(numeric, int) RETURNS numeric LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT pg_catalog.round($1, $2) $$;
CREATE OR REPLACE FUNCTION tsql.round(int, int) RETURNS int LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT pg_catalog.round($1::numeric, $2)::int $$;
CREATE OR REPLACE FUNCTION tsql.round(bigint, int) RETURNS bigint LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT pg_catalog.round($1::numeric, $2)::bigint $$;
CREATE OR REPLACE FUNCTION tsql.round(float8, int, int) RETURNS float8 LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT CASE WHEN $3 = 0 THEN tsql.round($1, $2) ELSE trunc($1::numeric, $2)::float8 END $$;
CREATE OR REPLACE FUNCTION tsql.round(numeric, int, int) RETURNS numeric LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT CASE WHEN $3 = 0 THEN pg_catalog.round($1, $2) ELSE trunc($1, $2) END $$;

CREATE OR REPLACE FUNCTION tsql.newid() RETURNS uuid LANGUAGE sql VOLATILE AS $$ SELECT gen_random_uuid() $$;

-- geography::Parse('POINT(lon lat)').Lat / .Long
CREATE OR REPLACE FUNCTION tsql.wkt_long(text) RETURNS float8 LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT (regexp_match($1, '^\s*POINT\s*\(\s*([-+0-9.eE]+)\s+([-+0-9.eE]+)', 'i'))[1]::float8 $$;
CREATE OR REPLACE FUNCTION tsql.wkt_lat(text) RETURNS float8 LANGUAGE sql IMMUTABLE STRICT AS
$$ SELECT (regexp_match($1, '^\s*POINT\s*\(\s*([-+0-9.eE]+)\s+([-+0-9.eE]+)', 'i'))[2]::float8 $$;

-- Added by the translator (TSqlTranslator): a CASE result '' beside results of another type. SQL Server converts the ''
-- to that type (0, 1900-01-01); the translator writes tsql.empty(CASE WHEN false THEN <other result> END) in its place,
-- which takes the other result's type without evaluating it.
CREATE OR REPLACE FUNCTION tsql.empty(x anyelement) RETURNS anyelement LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE r x%TYPE;
BEGIN
  IF pg_typeof(x) IN ('timestamp'::regtype, 'timestamptz'::regtype, 'date'::regtype) THEN r := '1900-01-01';
  ELSIF pg_typeof(x) IN ('text'::regtype, 'varchar'::regtype, 'bpchar'::regtype) THEN r := '';
  ELSE r := 0;
  END IF;
  RETURN r;
END $$;
