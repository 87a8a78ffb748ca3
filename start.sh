#!/usr/bin/env bash
# Starts the API on http://127.0.0.1:PORT (default 8080): nginx in front of fastcgi-mono-server4.
#   ./start.sh [PORT]        builds when bin/ is missing, makes App_Data/*.db from App_Data/*.sql when
#                            missing, serves until Ctrl-C
#   ./start.sh stop [PORT]   stops the servers started for PORT
# APP_ROOT (default: 005_CyrovioAPI beside this script) is the application folder to serve.
set -u
here=$(cd "$(dirname "$0")" && pwd)
app=$(cd "${APP_ROOT:-$here/005_CyrovioAPI}" && pwd)
if [ "${1:-}" = stop ]; then stopping=1; shift; else stopping=0; fi
port=${1:-8080}
run="$here/.run/$port"

stop() {
  for f in "$run"/*.pid; do
    [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null
    rm -f "$f"
  done
}
if [ $stopping = 1 ]; then stop; exit 0; fi

free() { ! (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
free "$port" || { echo "port $port is in use" >&2; exit 1; }
fcgi=$((port + 1))
until free "$fcgi"; do fcgi=$((fcgi + 1)); done

if [ ! -f "$app/bin/Cyrovio.API.dll" ]; then
  dotnet build "$here/005_CyrovioAPI/Cyrovio.API.csproj" -nologo -v q || exit 1
fi
for sql in "$app"/App_Data/*.sql; do
  [ -f "$sql" ] || continue
  db="${sql%.sql}.db"
  [ -f "$db" ] || sqlite3 "$db" < "$sql" || { rm -f "$db"; exit 1; }
done

mkdir -p "$run/tmp"
user=""; [ "$(id -u)" = 0 ] && user="user root;"
cat > "$run/nginx.conf" <<CONF
$user
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $run/tmp/body;
  fastcgi_temp_path $run/tmp/fastcgi;
  proxy_temp_path $run/tmp/proxy;
  uwsgi_temp_path $run/tmp/uwsgi;
  scgi_temp_path $run/tmp/scgi;
  client_max_body_size 100m;
  server {
    listen 127.0.0.1:$port;
    root $app;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF

trap 'stop; exit 0' INT TERM
fastcgi-mono-server4 /applications=/:"$app" /socket=tcp:127.0.0.1:$fcgi > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
nginx -p "$run" -c "$run/nginx.conf" -g 'daemon off;' &
echo "Serving $app on http://127.0.0.1:$port/ (Ctrl-C or '$0 stop $port' stops it)"
wait
stop
