"""Stand-in for Microsoft SQL Server: a small TDS server on 127.0.0.1 that runs every
statement on SQLite.

SQL Server cannot be had here. The pages speak TDS through System.Data.SqlClient; this
server answers PRELOGIN and LOGIN7, takes SQL batches, sp_executesql RPCs and the
requests that begin, commit and roll back a transaction (a write lock on the whole
file), rewrites the few SQL Server idioms the given statements use that SQLite lacks,
runs them on the SQLite database file and sends the rows back. It is not SQL Server and does no more.

    python3 tds.py DATABASE PORT              serve
    python3 tds.py DATABASE --load FILE...    run T-SQL files into DATABASE
"""
import re
import socketserver
import sqlite3
import struct
import sys

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
PACKET = 4096


def rewrite(sql):
    """SQL Server dialect the given statements use -> SQLite."""
    parts = re.split(r"('(?:[^']|'')*')", sql)
    for i in range(0, len(parts), 2):
        code = parts[i]
        if i > 0:  # '+' right after a string literal joins strings
            code = re.sub(r"^\s*\+", " ||", code)
        if i + 1 < len(parts):  # '+' right before a string literal
            code = re.sub(r"\+\s*$", "|| ", code)
        code = re.sub(r"(?i)convert\s*\(\s*varchar\s*\(\s*(\d+)\s*\)\s*,\s*([^,()]+(?:\(\))?)\s*,\s*121\s*\)",
                      r"substr(\2, 1, \1)", code)
        code = re.sub(r"(?i)convert\s*\(\s*datetime\s*,\s*([^,()]+)\s*,\s*0\s*\)", r"datetime(\1)", code)
        code = re.sub(r"(?i)getdate\s*\(\s*\)", "datetime('now','localtime')", code)
        code = re.sub(r"(?i)\bwith\s*\(\s*updlock\s*\)", "", code)  # the transaction locks the file
        code = re.sub(r"(?i)@@identity\b", "last_insert_rowid()", code)
        code = re.sub(r"(?i)\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", code)
        parts[i] = code
    return "".join(parts)


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def bvarchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def done(kind, count=None, error=False, command=0xC1):
    status = (0x10 if count is not None else 0) | (0x02 if error else 0)
    return bytes([kind]) + struct.pack("<HHQ", status, command, count or 0)


def error_token(message):
    message = message[:2000]
    body = struct.pack("<iBB", 50000, 1, 16) + struct.pack("<H", len(message)) + \
        message.encode("utf-16-le") + bvarchar("sqlite") + bvarchar("") + struct.pack("<i", 1)
    return token(0xAA, body)


def column_type(values):
    kinds = {type(v) for v in values if v is not None}
    if kinds == {int}:
        size = 4 if all(v is None or -2**31 <= v < 2**31 for v in values) else 8
        return bytes([0x26, size]), size
    if kinds <= {int, float} and kinds:
        return bytes([0x6D, 8]), "f"
    return bytes([0xE7]) + struct.pack("<H", 8000) + COLLATION, "s"


def encode(value, kind):
    if kind == "s":
        if value is None:
            return b"\xff\xff"
        data = str(value).encode("utf-16-le")
        return struct.pack("<H", len(data)) + data
    if value is None:
        return b"\x00"
    if kind == "f":
        return b"\x08" + struct.pack("<d", value)
    return bytes([kind]) + value.to_bytes(kind, "little", signed=True)


def results(cursor, done_kind):
    if cursor.description is None:
        return done(done_kind, max(cursor.rowcount, 0), command=0xC3)  # not a SELECT
    rows = cursor.fetchall()
    columns = list(zip(*rows)) if rows else [[] for _ in cursor.description]
    types = [column_type(values) for values in columns]
    meta = struct.pack("<H", len(types))
    for (name, *_), (info, _) in zip(cursor.description, types):
        meta += struct.pack("<IH", 0, 1) + info + bvarchar(name[:128])
    out = b"\x81" + meta
    for row in rows:
        out += b"\xd1" + b"".join(encode(v, kind) for v, (_, kind) in zip(row, types))
    return out + done(done_kind, len(rows))


class Reader:
    def __init__(self, data, pos):
        self.data, self.pos = data, pos

    def take(self, n):
        self.pos += n
        return self.data[self.pos - n:self.pos]

    def unpack(self, fmt):
        return struct.unpack("<" + fmt, self.take(struct.calcsize("<" + fmt)))[0]

    def value(self):
        """One RPC parameter's TYPE_INFO and value."""
        kind = self.unpack("B")
        fixed = {0x30: "b", 0x32: "B", 0x34: "h", 0x38: "i", 0x7F: "q", 0x3B: "f", 0x3E: "d"}
        if kind in fixed:
            return self.unpack(fixed[kind])
        if kind in (0x26, 0x68, 0x6D):  # INTN, BITN, FLTN
            self.take(1)
            size = self.unpack("B")
            raw = self.take(size)
            if size == 0:
                return None
            if kind == 0x6D:
                return struct.unpack("<d" if size == 8 else "<f", raw)[0]
            return int.from_bytes(raw, "little", signed=True)
        if kind in (0xE7, 0xEF, 0xA7, 0xAF):  # NVARCHAR, NCHAR, VARCHAR, CHAR
            maxlen = self.unpack("H")
            self.take(5)
            codec = "utf-16-le" if kind in (0xE7, 0xEF) else "latin-1"
            if maxlen == 0xFFFF:  # PLP: total length, then chunks
                if self.unpack("Q") == 0xFFFFFFFFFFFFFFFF:
                    return None
                data = b""
                while True:
                    size = self.unpack("I")
                    if size == 0:
                        return data.decode(codec)
                    data += self.take(size)
            size = self.unpack("H")
            return None if size == 0xFFFF else self.take(size).decode(codec)
        if kind in (0x63, 0x23):  # NTEXT, TEXT
            self.take(4 + 5)
            size = self.unpack("I")
            return None if size == 0xFFFFFFFF else \
                self.take(size).decode("utf-16-le" if kind == 0x63 else "latin-1")
        raise ValueError("parameter type 0x%02X is not handled" % kind)


class Handler(socketserver.BaseRequestHandler):
    def receive(self):
        kind, data = None, b""
        while True:
            head = self.read(8)
            if len(head) < 8:
                return None, None
            kind, status, length = struct.unpack(">BBH", head[:4])
            data += self.read(length - 8)
            if status & 0x01:
                return kind, data

    def read(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                break
            data += chunk
        return data

    def send(self, kind, data):
        step = PACKET - 8
        chunks = [data[i:i + step] for i in range(0, len(data), step)] or [b""]
        for number, chunk in enumerate(chunks):
            last = number == len(chunks) - 1
            self.request.sendall(struct.pack(">BBHHBB", kind, 1 if last else 0, len(chunk) + 8,
                                             0, (number + 1) % 256, 0) + chunk)

    def handle(self):
        db = sqlite3.connect(self.server.database, timeout=10, isolation_level=None,
                             check_same_thread=False)
        try:
            while True:
                kind, data = self.receive()
                if kind is None:
                    return
                if kind == 0x12:  # PRELOGIN
                    self.send(0x04, bytes([0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF]) +
                              bytes([15, 0, 0x07, 0xD0, 0, 0]) + b"\x02")
                elif kind == 0x10:  # LOGIN7
                    ack = b"\x01" + bytes([0x74, 0, 0, 4]) + bvarchar("sqlite stand-in") + bytes([15, 0, 0, 0])
                    self.send(0x04, token(0xE3, b"\x07\x05" + COLLATION + b"\x00") + token(0xAD, ack) +
                              done(0xFD))
                elif kind == 0x01:  # SQL batch
                    skip = struct.unpack("<I", data[:4])[0]
                    self.send(0x04, self.run(db, data[skip:].decode("utf-16-le"), {}, 0xFD))
                elif kind == 0x03:  # RPC: sp_executesql
                    reader = Reader(data, struct.unpack("<I", data[:4])[0])
                    if reader.unpack("H") != 0xFFFF:
                        raise ValueError("only sp_executesql is handled")
                    reader.take(2 + 2)
                    values = []
                    while reader.pos < len(data):
                        name = reader.take(reader.unpack("B") * 2).decode("utf-16-le")
                        reader.take(1)
                        values.append((name.lstrip("@"), reader.value()))
                    # the statement, its declarations, then the named parameters
                    self.send(0x04, self.run(db, values[0][1], dict(values[2:]), 0xFE))
                elif kind == 0x0E:  # transaction manager: 5 begin, 7 commit, 8 roll back
                    request = Reader(data, struct.unpack("<I", data[:4])[0]).unpack("H")
                    tran = struct.pack("<Q", 1)
                    change = {5: b"\x08\x08" + tran + b"\x00", 7: b"\x09\x00\x08" + tran,
                              8: b"\x0a\x00\x08" + tran}[request]
                    db.execute({5: "begin immediate", 7: "commit", 8: "rollback"}[request])
                    self.send(0x04, token(0xE3, change) + done(0xFD))
                elif kind == 0x06:  # attention
                    self.send(0x04, bytes([0xFD]) + struct.pack("<HHQ", 0x20, 0, 0))
        finally:
            db.close()

    def run(self, db, sql, params, done_kind):
        try:
            return results(db.execute(rewrite(sql).strip().rstrip(";"), params), done_kind)
        except (sqlite3.Error, ValueError) as e:
            return error_token(str(e)) + done(done_kind, error=True)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main(argv):
    database = argv[1]
    if argv[2] == "--load":
        db = sqlite3.connect(database)
        for path in argv[3:]:
            with open(path, encoding="utf-8") as f:
                db.executescript(rewrite(f.read()))
        db.commit()
        return
    server = Server(("127.0.0.1", int(argv[2])), Handler)
    server.database = database
    server.serve_forever()


if __name__ == "__main__":
    main(sys.argv)
