#!/usr/bin/env bash
# Starts MediaFuntasiaUpdate against the stand-ins: builds it and the Funtasia stand-in, lays out an
# install folder (installed version 1.0) with the two program stand-ins and a MediaFuntasiaInstall.ini
# that points at the update server stand-in (python3's http.server on 127.0.0.1 serving stubs/server),
# then runs `start` under Xvfb and shows the install folder, the stand-ins' log and the update log.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8765}
inst=$(mktemp -d)
dotnet build -nologo -v q "$here/../src" -o "$inst" >/dev/null
dotnet build -nologo -v q "$here/Funtasia" -o "$inst" >/dev/null
cp "$inst/Funtasia.exe" "$inst/MediaFuntasiaRename.exe"
printf 'data 1.0\n' > "$inst/data.txt"
printf '[userinfo]\r\nsitename=http://127.0.0.1:%s\r\nfilever=1.0\r\nfiledate=20260801\r\n' "$port" > "$inst/MediaFuntasiaInstall.ini"
python3 -m http.server --bind 127.0.0.1 --directory "$here/server" "$port" >/dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
sleep 1
(cd "$inst" && MONO_IOMAP=all xvfb-run -a mono MediaFuntasiaUpdate.exe start)
sleep 2
echo "== install folder: $inst"; ls "$inst"
echo "== MediaFuntasiaInstall.ini"; cat "$inst/MediaFuntasiaInstall.ini"
echo "== standin.log"; cat "$inst/standin.log"
echo "== update log"; tail -n 20 "${XDG_CONFIG_HOME:-$HOME/.config}/MediaFuntasia/Log/Update/"*_1.log
