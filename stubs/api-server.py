#!/usr/bin/env python3
"""Stand-in for the policy server (GET /policy, users in stubs/users) and the sign-in
service (POST /token), which are not part of this code. Usage: api-server.py PORT"""
import base64
import os
import secrets
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))


def policy_file_for(authorization):
    if not (authorization or "").startswith("Basic "):
        return None
    credentials = base64.b64decode(authorization[6:]).decode("utf-8").split(":", 1)
    with open(os.path.join(HERE, "users"), encoding="utf-8") as users:
        for user, password, policy_file in (line.split() for line in users if line.strip()):
            if credentials == [user, password]:
                return os.path.join(HERE, policy_file)
    return None


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body):
        self.send_response(status)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        policy_file = self.path == "/policy" and policy_file_for(self.headers.get("Authorization"))
        if not policy_file:
            return self.answer(401, b"invalid credentials")
        with open(policy_file, "rb") as policy:
            self.answer(200, policy.read())

    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length", 0)))
        self.answer(200, f"{secrets.token_urlsafe(32)}\nCN=SEService Sign-In Stand-in\n".encode("utf-8"))


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
