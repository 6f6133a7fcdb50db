"""Stand-in for the phone system: logs one incoming call into call_log, as the phone system
does when a call reaches an agent's extension. The agent's home page picks it up.

    python3 stubs/phone/ring.py CALLER SHOPNO EXTENSION [DATABASE]
"""
import datetime
import sqlite3
import sys


def ring(caller, shopno, extension, database="run/callcentre.sqlite"):
    now = datetime.datetime.now().strftime("%Y-%m-%d %H:%M:%S")
    with sqlite3.connect(database) as db:
        db.execute("insert into call_log(cli, did, ext, notify, endcall, time1) values(?, ?, ?, '0', '0', ?)",
                   (caller, shopno, extension, now))


if __name__ == "__main__":
    ring(*sys.argv[1:])
