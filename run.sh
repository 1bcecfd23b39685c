#!/usr/bin/env bash
# ./run.sh start | stop | test
#   start: installs what is missing, builds, assembles the site in build/site and serves it at
#          http://127.0.0.1:8080/ (MariaDB, fastcgi-mono-server4 and nginx, all on this machine).
#   stop:  stops what start started.
#   test:  start, run every test, stop.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
build=$here/build
site=$build/site
db=$build/mariadb
module=$site/DesktopModules/.Fusion.PhotoAlbum
export MONO_IOMAP=all

install_missing() {
    local missing=()
    for package in mono-complete mono-fastcgi-server4 nginx libgdiplus mariadb-server; do
        dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
    done
    if [ ${#missing[@]} -gt 0 ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
    fi
    [ -d "$here/node_modules/nanogallery2" ] || (cd "$here" && npm ci --no-audit --no-fund >/dev/null)
}

build_site() {
    dotnet build "$here/src/Fusion.PhotoAlbum.csproj" -nologo -v q
    mkdir -p "$site/bin" "$module" "$site/Resources/Libraries/jQuery" "$site/Resources/Libraries/Knockout"
    cp "$here"/stubs/DotNetNuke/Site/* "$site/"
    cp "$here"/src/bin/Debug/net48/*.dll "$site/bin/"
    (cd "$here/src" && find . \( -name '*.ascx' -o -name '*.resx' -o -name '*.dnn' -o -name '*.SqlDataProvider' \) -exec cp --parents {} "$module/" \;)
    mkdir -p "$module/js/nanogallery2/css"
    cp "$here/node_modules/nanogallery2/dist/jquery.nanogallery2.min.js" "$module/js/nanogallery2/"
    cp "$here/node_modules/nanogallery2/dist/css/nanogallery2.woff.min.css" "$module/js/nanogallery2/css/"
    cp "$here/node_modules/jquery/dist/jquery.min.js" "$site/Resources/Libraries/jQuery/"
    cp "$here/node_modules/knockout/build/output/knockout-latest.js" "$site/Resources/Libraries/Knockout/knockout.js"
}

start_db() {
    mkdir -p "$db"
    if [ ! -d "$db/data/mysql" ]; then
        mariadb-install-db --user=root --datadir="$db/data" --auth-root-authentication-method=normal >/dev/null
        local fresh=1
    fi
    setsid mysqld_safe --no-defaults --user=root --datadir="$db/data" --socket="$db/mysqld.sock" --port=3306 \
        --bind-address=127.0.0.1 --pid-file="$db/mysqld.pid" --log-error="$db/error.log" >/dev/null 2>&1 &
    until mysqladmin --socket="$db/mysqld.sock" -uroot ping >/dev/null 2>&1; do sleep 0.2; done
    if [ -n "${fresh:-}" ]; then
        mariadb --socket="$db/mysqld.sock" -uroot -e "CREATE DATABASE photoalbum;
            CREATE USER 'photoalbum'@'127.0.0.1' IDENTIFIED BY 'photoalbum'; CREATE USER 'photoalbum'@'localhost' IDENTIFIED BY 'photoalbum';
            GRANT ALL ON photoalbum.* TO 'photoalbum'@'127.0.0.1'; GRANT ALL ON photoalbum.* TO 'photoalbum'@'localhost';"
    fi
}

start_site() {
    cat > "$build/nginx.conf" <<CONF
pid $build/nginx.pid;
error_log $build/nginx-error.log;
events {}
http {
    client_body_temp_path $build/nginx-tmp/body;
    fastcgi_temp_path $build/nginx-tmp/fastcgi;
    proxy_temp_path $build/nginx-tmp/proxy;
    uwsgi_temp_path $build/nginx-tmp/uwsgi;
    scgi_temp_path $build/nginx-tmp/scgi;
    access_log $build/nginx-access.log;
    server {
        listen 127.0.0.1:8080;
        root $site;
        client_max_body_size 20m;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_index Default.aspx;
        }
    }
}
CONF
    mkdir -p "$build/nginx-tmp"
    setsid fastcgi-mono-server4 /applications=/:"$site/" /socket=tcp:127.0.0.1:9000 >"$build/fastcgi.log" 2>&1 &
    echo $! > "$build/fastcgi.pid"
    nginx -c "$build/nginx.conf"
    for _ in $(seq 1 120); do
        curl -sf -o /dev/null --max-time 30 http://127.0.0.1:8080/ && break
        sleep 0.5
    done
}

stop_all() {
    [ -f "$build/nginx.pid" ] && nginx -c "$build/nginx.conf" -s quit 2>/dev/null || true
    [ -f "$build/fastcgi.pid" ] && { pkill -P "$(cat "$build/fastcgi.pid")" 2>/dev/null; kill "$(cat "$build/fastcgi.pid")" 2>/dev/null; rm -f "$build/fastcgi.pid"; } || true
    [ -S "$db/mysqld.sock" ] && mysqladmin --socket="$db/mysqld.sock" -uroot shutdown 2>/dev/null || true
}

case "${1:-}" in
    start)
        install_missing
        stop_all
        build_site
        start_db
        start_site
        echo "Site: http://127.0.0.1:8080/  (exception log: $site/App_Data/exceptions.log; stop with ./run.sh stop)"
        ;;
    stop)
        stop_all
        ;;
    test)
        "$0" start
        trap stop_all EXIT
        dotnet test "$here/tests/Fusion.PhotoAlbum.Tests/Fusion.PhotoAlbum.Tests.csproj" -nologo
        ;;
    *)
        echo "usage: $0 start|stop|test" >&2
        exit 2
        ;;
esac
