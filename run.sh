#!/bin/bash
# Builds and runs the project's programs and tests (see README.md).
#   bash run.sh test                      build everything, run the tests under Xvfb
#   bash run.sh server [port]             the cloud service stand-in (default port 18080)
#   bash run.sh word|ppt [file]           the add-in in the Word or PowerPoint stand-in (starts the server if needed)
#   bash run.sh forofficedoc dsoffice://...   open a cloud document for editing
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
export TEMP="${TEMP:-${TMPDIR:-/tmp}}"   # the temp folder Windows names in %TEMP% (the add-in writes tool data there)
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$HOME/.mono/registry}"
OUT=bin/Debug/net48
APPDATA_DIR="$HOME/.config/RenbeToProduct1.0"
PORT="${EDUOFFICE_PORT:-18080}"   # the cloud service stand-in's port

# What the add-in's installer does: the settings files and the registry keys the add-in reads, and the
# add-in's registration for Word and PowerPoint. $1: the add-in's folder, the one the host loads it from.
install() {
  mkdir -p "$APPDATA_DIR" "$APPDATA_DIR/Material"
  for f in SolroRa/settings/*.xml; do
    [ -f "$APPDATA_DIR/$(basename "$f")" ] || sed "s/127.0.0.1:18080/127.0.0.1:$PORT/g" "$f" > "$APPDATA_DIR/$(basename "$f")"
  done
  reg "software/renbeto" AppData "$APPDATA_DIR" materialpath "$APPDATA_DIR/Material"
  reg "software/renbeto/addin" path "$1"   # the add-in's folder (its updates are copied into it)
  for host in word powerpoint; do   # Office loads the add-in registered for it from that folder when it starts
    reg "software/microsoft/office/$host/addins/solrora" Description SolroRa LoadBehavior 3 Manifest "file://$1/SolroRa.vsto|vstolocal"
  done
  reg "../ClassesRoot/word.application/curver" "" "Word.Application.16"   # Office's own version key (the update form reads it)
}

# reg KEY NAME VALUE [NAME VALUE ...]: string values of HKEY_LOCAL_MACHINE\KEY in Mono's registry files
reg() {
  local dir="$MONO_REGISTRY_PATH/LocalMachine/$1"; shift
  mkdir -p "$dir"
  { echo "<values>"; while [ $# -gt 1 ]; do echo "<value name=\"$1\" type=\"string\">$2</value>"; shift 2; done; echo "</values>"; } > "$dir/values.xml"
}

server_up() {
  if ! (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; then
    mono stubs/CloudServer/$OUT/CloudServer.exe --port $PORT > /tmp/eduoffice-server-$PORT.log 2>&1 &
    sleep 2
  fi
}

case "$1" in
  test)
    dotnet build EduOffice.sln
    # One test process per test class: the add-in is loaded once per process and keeps static state.
    : > /tmp/eduoffice-test.log
    for f in $(grep -rlE "\[(Fact|Theory)" tests --include=*.cs); do
      ns=$(grep -oP "^namespace \K[\w.]+" "$f")
      for c in $(grep -oP "public class \K\w+" "$f"); do
        tmp=$(mktemp -d)   # the tests' own settings folder and registry
        XDG_CONFIG_HOME=$tmp/config MONO_REGISTRY_PATH=$tmp/registry timeout 600 xvfb-run -a \
          dotnet test EduOffice.sln --no-build --filter "FullyQualifiedName~$ns.$c." | tee -a /tmp/eduoffice-test.log || status=1
      done
    done
    # the plain closing line: N passed, N failed
    grep -h "^\(Passed\|Failed\)!" /tmp/eduoffice-test.log | sed -E 's/.*Failed: *([0-9]+), Passed: *([0-9]+).*/\2 \1/' \
      | awk '{p+=$1; f+=$2} END {print p " passed, " f " failed"}'
    exit ${status:-0}
    ;;
  server)
    dotnet build stubs/CloudServer/CloudServer.csproj
    exec mono stubs/CloudServer/$OUT/CloudServer.exe --port "${2:-$PORT}"
    ;;
  word|ppt)
    dotnet build example/OfficeHost/OfficeHost.csproj
    dotnet build stubs/CloudServer/CloudServer.csproj
    install "$PWD/SolroRa/$OUT"   # the host example has no copy of the add-in
    server_up
    exec mono example/OfficeHost/$OUT/OfficeHost.exe "$1" ${2:+"$2"}
    ;;
  forofficedoc)
    dotnet build ForOfficeDoc/ForOfficeDoc.csproj
    dotnet build stubs/CloudServer/CloudServer.csproj
    install "$PWD/ForOfficeDoc/$OUT"   # its Word and PowerPoint run in its process, which has its own copy of the add-in loaded
    server_up
    exec mono ForOfficeDoc/$OUT/ForOfficeDoc.exe "$2"
    ;;
  *)
    echo "usage: bash run.sh test | server [port] | word [file] | ppt [file] | forofficedoc dsoffice://..." >&2; exit 2 ;;
esac
