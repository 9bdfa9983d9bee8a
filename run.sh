#!/bin/bash
# Builds and runs the project's programs and tests (see README.md).
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
case "$1" in
  test)
    dotnet build EduOffice.sln
    xvfb-run -a dotnet test EduOffice.sln --no-build | tee /tmp/eduoffice-test.log
    # the plain closing line: N passed, N failed
    grep -h "^\(Passed\|Failed\)!" /tmp/eduoffice-test.log | sed -E 's/.*Failed: *([0-9]+), Passed: *([0-9]+).*/\2 \1/' \
      | awk '{p+=$1; f+=$2} END {print p " passed, " f " failed"}'
    ;;
  *)
    echo "usage: bash run.sh test" >&2; exit 2 ;;
esac
