#!/usr/bin/env bash
# Starts BatteryStore: builds it, creates its database from the shipped schema where there is none
# yet (as an installer would), and runs it under Mono with the C5100 analyzer stand-in on
# /dev/ttyUSB9 (stubs/C5100Analyzer) and the profile-data upload server stand-in on the port the
# program's configuration names (stubs/ProfileUploadServer), under Xvfb where there is no display.
set -eu
cd "$(dirname "$0")"
root=$PWD
dotnet build Evdarex.BatteryStore.UI -nologo -v q
out=$root/Evdarex.BatteryStore.UI/bin/Debug/net48
# Mono's CommonApplicationData is /usr/share; MONO_IOMAP=all maps the program's \ paths there.
data=/usr/share/Evdarex/BatteryStore
mkdir -p "$data/DB" "$data/Logs"
[ -f "$data/DB/BatteryStore.mdb" ] || sqlite3 "$data/DB/BatteryStore.mdb" ".read '$out/BatteryStore.sql'"
run=(mono Evdarex.BatteryStore.UI.exe)
[ -n "${DISPLAY:-}" ] || run=(xvfb-run -a "${run[@]}")
url=$(grep -o 'http://127\.0\.0\.1:[0-9]*' "$out/Evdarex.BatteryStore.UI.exe.config")
setpriv --pdeathsig TERM python3 "$root/stubs/ProfileUploadServer/upload_server.py" --port "${url##*:}" --dir "$data/ProfileUploadServer" &
cd "$out"
export LANG=en_US.UTF-8 MONO_IOMAP=all
exec "$root/stubs/C5100Analyzer/start.sh" -- "${run[@]}"
