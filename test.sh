#!/usr/bin/env bash
# Starts the site on a fresh database, runs the tests and stops what it started.
set -uo pipefail
cd "$(dirname "$0")"
export DB=run/test.sqlite
./stop.sh
rm -rf run/test.sqlite run/C:*
./start.sh || { ./stop.sh; exit 1; }
python3 - <<'PY'
import sys, unittest
result = unittest.TextTestRunner(verbosity=2).run(unittest.defaultTestLoader.discover("tests"))
failed = len(result.failures) + len(result.errors)
print("%d passed, %d failed" % (result.testsRun - failed, failed))
sys.exit(0 if result.wasSuccessful() else 1)
PY
status=$?
./stop.sh
exit $status
