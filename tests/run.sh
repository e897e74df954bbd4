#!/usr/bin/env bash
# Builds Uninstall_Setup, then runs the exe as a user does, one folder a case, under one xvfb-run.
root=$(cd "$(dirname "$0")/.." && pwd)
if [ -z "$IN_XVFB" ]; then
  dotnet build "$root/src" -c Release -nologo -v q || exit 1
  IN_XVFB=1 exec xvfb-run -a bash "$0"
fi
export PATH="$root/stubs:$PATH"
log="$root/stubs/msiexec.log" passed=0 failed=0 tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
check() { if [ "$2" = 0 ]; then echo "ok: $1"; passed=$((passed+1)); else echo "FAIL: $1"; failed=$((failed+1)); fi; }
setup() { # a folder with the exe and, when given, the ProductCode.dat text
  dir=$(mktemp -d -p "$tmp"); cp "$root/src/bin/Release/net48/Uninstall_Setup.exe" "$dir"; rm -f "$log"
  [ $# = 0 ] || printf "$1" > "$dir/ProductCode.dat"; }

setup 'ProductCode={11111111-2222-3333-4444-555555555555}\n[Section ProductCode]\nProductCode=6F1E2D3C-4B5A-4978-8695-A4B3C2D1E0F9\n'
timeout 60 mono "$dir/Uninstall_Setup.exe"
for i in $(seq 10); do [ -s "$log" ] && break; sleep 0.5; done
[ "$(cat "$log" 2>/dev/null)" = "/x {6f1e2d3c-4b5a-4978-8695-a4b3c2d1e0f9} /q" ]; check "uninstall runs msiexec /x {code} /q" $?

setup
mono "$dir/Uninstall_Setup.exe" & pid=$!
win=$(timeout 60 xdotool search --sync --onlyvisible --name "Example Corp." | head -1)
[ -n "$win" ] && xdotool windowfocus --sync "$win" key Return
for i in $(seq 20); do kill -0 $pid 2>/dev/null || break; sleep 0.5; done
! kill -0 $pid 2>/dev/null && [ -n "$win" ] && [ ! -e "$log" ]; check "no ProductCode.dat shows the Example Corp. box" $?
kill $pid 2>/dev/null

setup '[Section ProductCode]\nProductCode=not-a-guid\n'
timeout 60 mono "$dir/Uninstall_Setup.exe" && sleep 1 && [ ! -e "$log" ]; check "malformed code exits with no box and no call" $?

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
