#!/usr/bin/env bash
# Stand-in hosts for the program and its tests (see README):
#  - PostgreSQL on 127.0.0.1:5432 stands for the lab's own DB2 for i (database sldb, schema sldblib)
#    and for the outside labs' SQL Server and Oracle databases (database outlab);
#  - MariaDB on 127.0.0.1:3306 holds the MySQL labs (database outlab; jjlab, the same tables, for JJLAB's own server);
#  - the REST partner on 127.0.0.1:8090 (stubs/rest) and the FTP image server on 127.0.0.1:2121 (stubs/ftp).
# Each run recreates the databases from the scripts, so every start begins from the same data.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
top=$(cd "$here/.." && pwd)
run=${OUTIF_RUN:-/var/tmp/outif}
mkdir -p "$run"; chmod 1777 "$run"

pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
if [ ! -s "$run/pg/PG_VERSION" ]; then
  install -d -o postgres -g postgres "$run/pg"
  su postgres -c "$pgbin/initdb -D $run/pg -A trust -U postgres -E UTF8 --locale=C.UTF-8" >/dev/null
fi
if ! su postgres -c "$pgbin/pg_ctl -D $run/pg status" >/dev/null 2>&1; then
  su postgres -c "$pgbin/pg_ctl -D $run/pg -l $run/pg/pg.log -w -o '-h 127.0.0.1 -p 5432 -k $run' start" >/dev/null
fi

psql_do() { psql -v ON_ERROR_STOP=1 -q -h 127.0.0.1 -U postgres "$@"; }
psql_do -d postgres <<'SQL'
DO $$ BEGIN IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'outif') THEN CREATE ROLE outif LOGIN SUPERUSER PASSWORD 'outif'; END IF; END $$;
DROP DATABASE IF EXISTS sldb WITH (FORCE);
DROP DATABASE IF EXISTS outlab WITH (FORCE);
CREATE DATABASE sldb OWNER outif;
CREATE DATABASE outlab OWNER outif;
SQL
for db in sldb outlab; do
  for f in "$here"/OleDb/*.sql "$here"/Oracle/*.sql; do [ -f "$f" ] && psql_do -U outif -d $db -f "$f"; done
done
psql_do -U outif -d sldb -f "$top/src/OUTInterface/sql/sldblib.sql"
[ -f "$here/db/seed-sldb.sql" ] && psql_do -U outif -d sldb -f "$here/db/seed-sldb.sql"
for f in "$here"/db/*.pg.sql; do [ -f "$f" ] && psql_do -U outif -d outlab -f "$f"; done

if [ ! -d "$run/mysql/mysql" ]; then
  install -d -o mysql -g mysql "$run/mysql"
  mariadb-install-db --user=mysql --datadir="$run/mysql" --lower-case-table-names=1 >/dev/null
fi
if ! mysqladmin --socket="$run/mysql.sock" ping >/dev/null 2>&1; then
  (mysqld_safe --user=mysql --datadir="$run/mysql" --socket="$run/mysql.sock" --port=3306 \
     --bind-address=127.0.0.1 --lower-case-table-names=1 --character-set-server=utf8mb4 \
     --pid-file="$run/mysql.pid" --log-error="$run/mysql.log" >/dev/null 2>&1 &)
  for i in $(seq 1 60); do mysqladmin --socket="$run/mysql.sock" ping >/dev/null 2>&1 && break; sleep 1; done
fi
for my in outlab jjlab; do
  mysql --socket="$run/mysql.sock" -u root <<SQL
DROP DATABASE IF EXISTS $my;
CREATE DATABASE $my DEFAULT CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'outif'@'localhost' IDENTIFIED BY 'outif';
CREATE USER IF NOT EXISTS 'outif'@'127.0.0.1' IDENTIFIED BY 'outif';
GRANT ALL ON $my.* TO 'outif'@'localhost';
GRANT ALL ON $my.* TO 'outif'@'127.0.0.1';
SQL
  for f in "$here"/db/*.mysql.sql; do [ -f "$f" ] && mysql --socket="$run/mysql.sock" -u root $my < "$f"; done
done

# REST partner and FTP image server, restarted with empty kept state
for name in rest ftp; do
  [ -f "$run/$name.pid" ] && kill "$(cat "$run/$name.pid")" 2>/dev/null || true
done
sleep 0.5
rm -rf "$run/rest" "$run/ftp"
nohup /usr/bin/python3 "$here/rest/server.py" --state "$run/rest" >"$run/rest.log" 2>&1 &
echo $! >"$run/rest.pid"
nohup /usr/bin/python3 "$here/ftp/server.py" --root "$run/ftp" >"$run/ftp.log" 2>&1 &
echo $! >"$run/ftp.pid"
for i in $(seq 1 50); do grep -q ready "$run/rest.log" && grep -q ready "$run/ftp.log" && break; sleep 0.2; done
echo "services ready"
