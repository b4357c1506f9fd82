#!/usr/bin/env bash
# Builds everything (module, platform stand-in, host example, tests), then runs the tests under Mono.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build AgencyUtils.slnx -nologo -v q || exit 1
export MONO_IOMAP=all
rm -rf "${TMPDIR:-/tmp}"/agency-*   # the web roots of earlier test runs
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/AgencyUtils.Tests.dll -noshadow -parallel none | tee tests/bin/xunit.log
status=${PIPESTATUS[0]}
# The closing line: "N passed, N failed".
grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' tests/bin/xunit.log |
	awk -F'[:,] *' '{ printf "%d passed, %d failed, %d skipped\n", $2 - $4 - $6 - $8, $4 + $6, $8 }'
exit $status
