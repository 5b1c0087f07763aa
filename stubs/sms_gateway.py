#!/usr/bin/env python3
"""Stand-in for the SMS gateway (a server that can't be had here).

POST http://127.0.0.1:8033/sms with the form fields phone and content. Each message is recorded
as one JSON line (phone, text) in the messages file; the answer is "00", or "01" for a phone
that is not 11 digits.

Usage: python3 stubs/sms_gateway.py [messages file, default sms_messages.jsonl]
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

MESSAGES = sys.argv[1] if len(sys.argv) > 1 else "sms_messages.jsonl"


class SmsGateway(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path != "/sms":
            self.send_error(404)
            return
        form = parse_qs(self.rfile.read(int(self.headers["Content-Length"])).decode("utf-8"))
        phone, text = form.get("phone", [""])[0], form.get("content", [""])[0]
        code = "00" if len(phone) == 11 and phone.isdigit() else "01"
        if code == "00":
            with open(MESSAGES, "a", encoding="utf-8") as messages:
                messages.write(json.dumps({"phone": phone, "text": text}, ensure_ascii=False) + "\n")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", "2")
        self.end_headers()
        self.wfile.write(code.encode())


if __name__ == "__main__":
    print("SMS gateway stand-in on http://127.0.0.1:8033/sms", flush=True)
    ThreadingHTTPServer(("127.0.0.1", 8033), SmsGateway).serve_forever()
