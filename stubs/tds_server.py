#!/usr/bin/env python3
"""Stand-in for the SQL Server that ConsoleApplication2 writes to (a server that can't be had here).

Speaks TDS on 127.0.0.1:8030: PRELOGIN (no encryption), LOGIN7, SQL batches and sp_executesql
RPCs, and hands each statement to SQLite in one database file, which a run can read to see the
rows. `select * into T from ...` becomes `create table T as select * from ...`; bracketed names
and @parameters are SQLite's own. A failing statement answers a TDS error (SqlException).
The IDCard table is created from IDCard.sql when the file does not hold it yet.

Usage: python3 stubs/tds_server.py [database file] [IDCard.sql]
"""
import os
import re
import socketserver
import sqlite3
import struct
import sys

HERE = os.path.dirname(os.path.abspath(__file__))
DB = sys.argv[1] if len(sys.argv) > 1 else "idcard.db"
SCHEMA = sys.argv[2] if len(sys.argv) > 2 else os.path.join(HERE, "..", "ConsoleApplication2", "IDCard.sql")
SELECT_INTO = re.compile(r"^\s*select\s+\*\s+into\s+(\S+)\s+from\s+(.*)$", re.I | re.S)


def b_varchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def env_change(kind, new, old=b""):
    return token(0xE3, bytes([kind]) + new + old)


def done(kind, status, count=0):
    return struct.pack("<BHHQ", kind, status, 0, count)


def error(message):
    body = struct.pack("<iBB", 50000, 1, 16) + struct.pack("<H", len(message)) + message.encode("utf-16-le")
    return token(0xAA, body + b_varchar("stub") + b_varchar("") + struct.pack("<i", 1))


class Reader:
    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, n):
        self.pos += n
        return self.data[self.pos - n:self.pos]

    def unpack(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def skip_all_headers(self):
        self.take(self.unpack("<I") - 4)

    def param_value(self):
        """One RPC parameter's TYPE_INFO and value; SqlClient sends strings as NVARCHAR."""
        kind = self.unpack("<B")
        if kind != 0xE7:
            raise ValueError("parameter type 0x%02X is not supported" % kind)
        maxlen = self.unpack("<H")
        self.take(5)  # collation
        if maxlen != 0xFFFF:
            size = self.unpack("<H")
            return None if size == 0xFFFF else self.take(size).decode("utf-16-le")
        if self.unpack("<Q") == 0xFFFFFFFFFFFFFFFF:
            return None
        chunks = []
        while True:
            size = self.unpack("<I")
            if size == 0:
                return b"".join(chunks).decode("utf-16-le")
            chunks.append(self.take(size))


class TdsHandler(socketserver.BaseRequestHandler):
    def read_message(self):
        kind, payload = None, b""
        while True:
            header = self.read_exact(8)
            if header is None:
                return None, None
            kind, status, length = struct.unpack(">BBH", header[:4])
            payload += self.read_exact(length - 8)
            if status & 0x01:
                return kind, payload

    def read_exact(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, payload):
        self.request.sendall(struct.pack(">BBHHBB", 0x04, 0x01, len(payload) + 8, 0, 1, 0) + payload)

    def handle(self):
        db = sqlite3.connect(DB, isolation_level=None, timeout=10)
        while True:
            kind, payload = self.read_message()
            if kind is None:
                break
            if kind == 0x12:
                self.send(self.prelogin())
            elif kind == 0x10:
                self.send(self.login_ack())
            elif kind == 0x01:
                reader = Reader(payload)
                reader.skip_all_headers()
                self.send(self.execute(db, payload[reader.pos:].decode("utf-16-le"), {}, 0xFD))
            elif kind == 0x03:
                self.send(self.rpc(db, payload))
            elif kind == 0x06:
                self.send(done(0xFD, 0x20))
        db.close()

    def prelogin(self):
        options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"), (0x04, b"\x00")]
        offset, table, data = len(options) * 5 + 1, b"", b""
        for option, value in options:
            table += struct.pack(">BHH", option, offset + len(data), len(value))
            data += value
        return table + b"\xff" + data

    def login_ack(self):
        ack = token(0xAD, b"\x01" + struct.pack(">I", 0x74000004) + b_varchar("Microsoft SQL Server") + bytes([15, 0, 7, 0xD0]))
        collation = env_change(7, bytes([5, 0x09, 0x04, 0xD0, 0x00, 0x34]), b"\x00")
        database = env_change(1, b_varchar("IDCard"), b_varchar("master"))
        packet = env_change(4, b_varchar("4096"), b_varchar("4096"))
        return database + collation + packet + ack + done(0xFD, 0)

    def rpc(self, db, payload):
        reader = Reader(payload)
        reader.skip_all_headers()
        name_length = reader.unpack("<H")
        if name_length == 0xFFFF:
            proc = reader.unpack("<H")
        else:
            proc = reader.take(name_length * 2).decode("utf-16-le")
        reader.take(2)  # option flags
        if proc not in (10, "sp_executesql"):
            return error("procedure %s is not supported" % proc) + done(0xFE, 0x02)
        values = []
        try:
            while reader.pos < len(payload):
                name = reader.take(reader.unpack("<B") * 2).decode("utf-16-le")
                reader.take(1)  # status flags
                values.append((name, reader.param_value()))
        except ValueError as ex:
            return error(str(ex)) + done(0xFE, 0x02)
        params = {name.lstrip("@"): value for name, value in values[2:]}
        return self.execute(db, values[0][1], params, 0xFE)

    def execute(self, db, sql, params, done_token):
        match = SELECT_INTO.match(sql)
        if match:
            sql = "create table %s as select * from %s" % match.groups()
        try:
            cursor = db.execute(sql, params)
        except sqlite3.Error as ex:
            return error(str(ex)) + done(done_token, 0x02)
        if cursor.rowcount < 0:
            return done(done_token, 0)
        return done(done_token, 0x10, cursor.rowcount)


def main():
    db = sqlite3.connect(DB)
    if not db.execute("select 1 from sqlite_master where name = 'IDCard'").fetchone():
        with open(SCHEMA, encoding="utf-8") as schema:
            db.executescript(schema.read())
    db.close()
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    server = socketserver.ThreadingTCPServer(("127.0.0.1", 8030), TdsHandler)
    server.daemon_threads = True
    print("TDS stand-in on 127.0.0.1:8030, database %s" % DB, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
