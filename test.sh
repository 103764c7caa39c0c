#!/usr/bin/env bash
# 构建全部项目并运行全部测试:DBScript(SQLite 与 MariaDB)和 eBlog 站点(HTTP)。
# MariaDB 不应答时由本脚本启动(需 root);站点由 start.sh 在测试端口上启动,测试后停止。
set -euo pipefail
cd "$(dirname "$0")"

dotnet build tests/Tests.csproj -nologo -v q
dotnet build eBlogWeb/eBlogWeb.csproj -nologo -v q

if ! mysqladmin ping -h 127.0.0.1 --silent 2>/dev/null; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mysqld_safe > /dev/null 2>&1 &)
    for i in $(seq 1 60); do mysqladmin ping -h 127.0.0.1 --silent 2>/dev/null && break; sleep 1; done
fi
mysql -e "CREATE DATABASE IF NOT EXISTS dbscript_test;
  CREATE USER IF NOT EXISTS 'dbscript'@'localhost' IDENTIFIED BY 'dbscript';
  CREATE USER IF NOT EXISTS 'dbscript'@'127.0.0.1' IDENTIFIED BY 'dbscript';
  GRANT ALL ON dbscript_test.* TO 'dbscript'@'localhost';
  GRANT ALL ON dbscript_test.* TO 'dbscript'@'127.0.0.1';"

# 站点测试用站点根目录的副本和新数据库,不动 eBlogWeb/src/App_Data/eblog.db
export EBLOG_SITE="$PWD/.run/test-site" EBLOG_URL="http://127.0.0.1:8090"
rm -rf "$EBLOG_SITE" && mkdir -p .run && cp -r eBlogWeb/src "$EBLOG_SITE" && rm -f "$EBLOG_SITE/App_Data/eblog.db"
sed -i "s#http://127.0.0.1:8080/#$EBLOG_URL/#" "$EBLOG_SITE/web.config"
SITE="$EBLOG_SITE" PORT=8090 FCGI_PORT=9090 RUN="$PWD/.run/test-nginx" ./start.sh > .run/test-site.log 2>&1 &
site_pid=$!
trap 'rc=$?; kill $site_pid 2>/dev/null; wait $site_pid 2>/dev/null || true; exit $rc' EXIT
for i in $(seq 1 60); do curl -sf -o /dev/null "$EBLOG_URL/Admin/Login.aspx" && break; sleep 1; done

runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mono "$runner" tests/bin/Debug/net48/Tests.dll
