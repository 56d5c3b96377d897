#!/usr/bin/env python3
"""Stand-in for the Microsoft identity platform's OAuth2 token endpoint (login.microsoftonline.com), the
client-credentials grant that the mail sender (008) asks of it through MSAL:

  POST {authority}/{tenant}/oauth2/v2.0/token   grant_type=client_credentials&client_id=..&client_secret=..&scope=..
       -> 200 {"token_type": "Bearer", "expires_in": .., "access_token": ..}
       an unknown client or a wrong secret -> 400/401 {"error": "invalid_client", "error_description": .., ...}

Each token that it issues is a new random one, appended as "TOKEN CLIENT_ID TENANT" to TOKENS (the SMTP
stand-in takes only these). HTTPS only, with the certificate CERT and its key KEY (see run.sh).

usage: oauth_token.py PORT CERT KEY TOKENS CLIENT_ID:SECRET [CLIENT_ID:SECRET ...]   (PORT 0: a free port)
It listens on 127.0.0.1 only and prints "listening on 127.0.0.1:PORT" once it is ready.
"""
import json
import re
import secrets
import ssl
import sys
import time
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

LIFETIME = 3599


class Handler(BaseHTTPRequestHandler):
    clients = {}
    tokens = None

    def answer(self, status, body):
        data = json.dumps(body).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Cache-Control", "no-store")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def error(self, status, error, code, description):
        """The OAuth 2.0 error answer (RFC 6749, 5.2) with the fields that the identity platform adds."""
        trace = str(uuid.uuid4())
        self.answer(status, {
            "error": error,
            "error_description": "AADSTS%d: %s Trace ID: %s" % (code, description, trace),
            "error_codes": [code],
            "timestamp": time.strftime("%Y-%m-%d %H:%M:%SZ", time.gmtime()),
            "trace_id": trace,
            "correlation_id": self.headers.get("client-request-id") or str(uuid.uuid4()),
        })

    def do_POST(self):
        match = re.fullmatch(r"/([^/]+)/oauth2/v2\.0/token", self.path.split("?")[0])
        if not match:
            return self.error(404, "invalid_request", 90002, "No endpoint at %s." % self.path)
        form = {name: values[0] for name, values in parse_qs(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")).items()}
        client_id = form.get("client_id")
        if form.get("grant_type") != "client_credentials":
            return self.error(400, "unsupported_grant_type", 70003, "The app requested an unsupported grant type.")
        if client_id not in self.clients:
            return self.error(400, "unauthorized_client", 700016, "Application with identifier '%s' was not found." % client_id)
        if form.get("client_secret") != self.clients[client_id]:
            return self.error(401, "invalid_client", 7000215, "Invalid client secret provided.")
        if not form.get("scope", "").endswith("/.default"):
            return self.error(400, "invalid_scope", 1002012, "The provided value for scope is not valid: the client credentials flow needs a scope ending in /.default.")
        token = secrets.token_urlsafe(32)
        with open(self.tokens, "a") as tokens:
            tokens.write("%s %s %s\n" % (token, client_id, match.group(1)))
        self.answer(200, {"token_type": "Bearer", "expires_in": LIFETIME, "ext_expires_in": LIFETIME, "access_token": token})


def main():
    if len(sys.argv) < 6:
        sys.exit(__doc__)
    Handler.tokens = sys.argv[4]
    Handler.clients = dict(pair.split(":", 1) for pair in sys.argv[5:])
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(sys.argv[2], sys.argv[3])
    server.socket = context.wrap_socket(server.socket, server_side=True)
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
