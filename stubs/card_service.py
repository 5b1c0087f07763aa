#!/usr/bin/env python3
"""Stand-in for the card web service (a server that can't be had here).

SOAP 1.1 on http://127.0.0.1:8032/Service1.asmx. Each UpCardInfo is stored as one JSON line
(table name, the person's fields, the photo's size in bytes) in the uploads file.

Usage: python3 stubs/card_service.py [uploads file, default card_uploads.jsonl]
"""
import base64
import json
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

UPLOADS = sys.argv[1] if len(sys.argv) > 1 else "card_uploads.jsonl"
NS = "{http://tempuri.org/}"
REPLY = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
         '<soap:Body><UpCardInfoResponse xmlns="http://tempuri.org/" /></soap:Body></soap:Envelope>')


class CardService(BaseHTTPRequestHandler):
    def do_POST(self):
        envelope = ET.fromstring(self.rfile.read(int(self.headers["Content-Length"])))
        call = envelope.find(".//" + NS + "UpCardInfo")
        if self.path != "/Service1.asmx" or call is None:
            self.send_error(404)
            return
        person = call.find(NS + "person")
        record = {
            "tbName": call.findtext(NS + "tbName"),
            "person": {child.tag[len(NS):]: child.text for child in (person if person is not None else [])},
            "photoSize": len(base64.b64decode(call.findtext(NS + "imgByte") or "")),
        }
        with open(UPLOADS, "a", encoding="utf-8") as uploads:
            uploads.write(json.dumps(record, ensure_ascii=False) + "\n")
        body = REPLY.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    print("card service stand-in on http://127.0.0.1:8032/Service1.asmx", flush=True)
    ThreadingHTTPServer(("127.0.0.1", 8032), CardService).serve_forever()
