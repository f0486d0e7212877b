#!/usr/bin/env bash
# Builds the launcher, starts the local stand-ins in stubs/ on 127.0.0.1, points the built
# exe.config's UpdateURL and DataURL at them and starts the launcher under Mono (under Xvfb
# when there is no display).
#   OFFER_VERSION  the version the stub update page offers (default: the launcher's own;
#                  empty: a page without a version)
#   STUB_PORT      the stub server's port (default 8731)
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src -nologo -v q
exe=src/bin/Debug/net48/VietHoaAIWhereWindsMeet.exe
port="${STUB_PORT:-8731}"
url="http://127.0.0.1:$port"
version="$(sed -n 's:.*<Version>\(.*\)</Version>.*:\1:p' src/VietHoaAIWhereWindsMeet.csproj)"
python3 stubs/server.py --port "$port" --offer-version "${OFFER_VERSION-$version}" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; do
    kill -0 $server 2>/dev/null || exit 1
    sleep 0.2
done
sed -i -e "/name=\"UpdateURL\"/,/<\/setting>/ s#<value>.*</value>#<value>$url/viethoa</value>#" \
       -e "/name=\"DataURL\"/,/<\/setting>/ s#<value>.*</value>#<value>$url/data</value>#" "$exe.config"
export PATH="$PWD/stubs:$PATH"
if [ -n "${DISPLAY:-}" ]; then mono "$exe"; else xvfb-run -a mono "$exe"; fi
