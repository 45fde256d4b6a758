#!/usr/bin/env bash
# Starts and stops the whole program on 127.0.0.1, with all its state in one data folder:
#   scripts/services.sh start DATA_DIR SITE_DIR HTTP_PORT [ERRORLOG_DIR]
#     nginx on HTTP_PORT, MariaDB on HTTP_PORT+1, the mail server on HTTP_PORT+2 and
#     fastcgi-mono-server4 on HTTP_PORT+3. The database is created and loaded from db/ when
#     DATA_DIR has none; mails land in DATA_DIR/mail/new. ERRORLOG_DIR, a copy of
#     ErrorLog/example, is served at /errorlog/ and logs to ERRORLOG_DIR/Logs.
#   scripts/services.sh stop DATA_DIR
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
data=$(realpath -m "$2")
export MONO_IOMAP=all

stop() {
    for name in nginx fcgi mail db; do
        if [ -f "$data/$name.pid" ]; then
            pid=$(cat "$data/$name.pid")
            kill "$pid" 2>/dev/null || true
            while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
            rm -f "$data/$name.pid"
        fi
    done
}

wait_port() {
    for _ in $(seq 1 150); do
        (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.2
    done
    echo "nothing answers on port $1; see the logs in $data" >&2
    exit 1
}

if [ "$1" = stop ]; then
    stop
    exit 0
fi

site=$(realpath "$3")
http=$4
dbport=$((http + 1)) smtp=$((http + 2)) fcgi=$((http + 3))
mkdir -p "$data/mail/new" "$data/mail/cur" "$data/mail/tmp" "$data/tmp"

new_db=no
if [ ! -d "$data/db" ]; then
    mariadb-install-db --datadir="$data/db" --auth-root-authentication-method=socket --skip-test-db > "$data/db-install.log" 2>&1
    new_db=yes
fi
mariadbd --no-defaults --user=root --datadir="$data/db" --socket="$data/db.sock" --pid-file="$data/mariadbd.pid" \
    --bind-address=127.0.0.1 --port="$dbport" --log-error="$data/db.log" > /dev/null 2>&1 &
echo $! > "$data/db.pid"
wait_port "$dbport"
if [ $new_db = yes ]; then
    {
        echo "CREATE DATABASE webservice; CREATE USER 'webservice'@'127.0.0.1' IDENTIFIED BY 'webservice';"
        echo "GRANT ALL ON webservice.* TO 'webservice'@'127.0.0.1'; USE webservice;"
        echo "SET @SiteFolder = '$site', @SiteUrl = 'http://127.0.0.1:$http/', @SmtpPort = $smtp;"
        cat "$root"/db/*.sql
    } | mariadb --no-defaults --socket="$data/db.sock" -u root
fi

# Mono's SmtpClient sends an HTML body as one line, longer than the 1000 characters that aiosmtpd
# allows by default, so the limit is raised before aiosmtpd's own command line runs.
/usr/bin/python3 -c 'import aiosmtpd.main, aiosmtpd.smtp; aiosmtpd.smtp.SMTP.line_length_limit = 1 << 24; aiosmtpd.main.main()' \
    -n -l "127.0.0.1:$smtp" -c aiosmtpd.handlers.Mailbox "$data/mail" > "$data/mail.log" 2>&1 &
echo $! > "$data/mail.pid"

apps=/:$site
if [ $# -ge 5 ]; then apps=$apps,/errorlog:$(realpath "$5"); fi
fastcgi-mono-server4 /applications="$apps" /socket=tcp:127.0.0.1:$fcgi > "$data/fcgi.log" 2>&1 &
echo $! > "$data/fcgi.pid"

cat > "$data/nginx.conf" <<CONF
daemon off;
pid $data/nginx.run.pid;
error_log $data/nginx.log;
events {}
http {
  access_log off;
  client_body_temp_path $data/tmp/body; fastcgi_temp_path $data/tmp/fastcgi;
  proxy_temp_path $data/tmp/proxy; uwsgi_temp_path $data/tmp/uwsgi; scgi_temp_path $data/tmp/scgi;
  client_max_body_size 50m;
  server { listen 127.0.0.1:$http; root $site;
    location / { fastcgi_pass 127.0.0.1:$fcgi; include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO ""; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; } }
}
CONF
nginx -c "$data/nginx.conf" > /dev/null 2>&1 &
echo $! > "$data/nginx.pid"
wait_port "$smtp"
wait_port "$fcgi"
wait_port "$http"
echo "http://127.0.0.1:$http/WebService.asmx"
