#!/bin/bash
# Builds the service and starts it on http://127.0.0.1:8080/Service1.svc in Mono's ASP.NET host
# (fastcgi-mono-server4 behind nginx), with the stand-ins in stubs/. Ctrl-C stops them all.
set -e
cd "$(dirname "$0")"
dotnet build src -v q -nologo
run=$(mktemp -d)
mkdir -p "$run/tmp"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run/tmp; fastcgi_temp_path $run/tmp; proxy_temp_path $run/tmp;
  uwsgi_temp_path $run/tmp; scgi_temp_path $run/tmp;
  server {
    listen 127.0.0.1:8080;
    location / {
      root $PWD/src;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
trap 'kill $(jobs -p) 2>/dev/null' EXIT
python3 stubs/sqlserver.py 14330 &
python3 stubs/backend.py 18080 &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -c "$run/nginx.conf" &
wait
