#!/usr/bin/env bash
# 构建并启动 eBlog 站点:nginx 在 127.0.0.1:$PORT(默认 8080),其后 fastcgi-mono-server4 在 $FCGI_PORT(默认 9000)。
# App_Data/eblog.db 不存在时由 App_Data/eblog.sql 创建。SITE 可指向站点根目录的副本(测试用)。
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
SITE=${SITE:-$PWD/eBlogWeb/src}
RUN=${RUN:-$PWD/.run}

dotnet build eBlogWeb/eBlogWeb.csproj -nologo -v q
[ -f "$SITE/App_Data/eblog.db" ] || sqlite3 "$SITE/App_Data/eblog.db" < "$SITE/App_Data/eblog.sql"
mkdir -p "$RUN"
sed -e "s#@RUN@#$RUN#g" -e "s#@SITE@#$SITE#g" -e "s#@PORT@#$PORT#g" -e "s#@FCGI_PORT@#$FCGI_PORT#g" eBlogWeb/nginx.conf > "$RUN/nginx.conf"

export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FCGI_PORT &
nginx -c "$RUN/nginx.conf" &
echo "eBlog: http://127.0.0.1:$PORT/Admin/Login.aspx"
trap 'kill $(jobs -p) 2>/dev/null' EXIT INT TERM
wait
