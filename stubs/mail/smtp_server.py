#!/usr/bin/env python3
"""Stand-in for Exchange Online's SMTP submission (smtp.office365.com:587), on Debian's python3-aiosmtpd:
STARTTLS with the certificate CERT and its key KEY, then AUTH XOAUTH2 only (RFC 7628 / Google's XOAUTH2:
base64 of "user=ADDRESS^Aauth=Bearer TOKEN^A^A"), which it takes only with a token that the token
stand-in (oauth_token.py) issued, that is one listed in TOKENS. Mail before that is refused.

Each message that it receives is kept as MAILDIR/NNN.eml (the message as sent), beside NNN.json
(the envelope: the authenticated user, MAIL FROM and RCPT TO).

usage: smtp_server.py PORT CERT KEY TOKENS MAILDIR   (PORT 0: a free port)
It listens on 127.0.0.1 only and prints "listening on 127.0.0.1:PORT" once it is ready.
"""
import base64
import json
import os
import socket
import ssl
import sys
import threading

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult


class Handler:
    def __init__(self, tokens, maildir):
        self.tokens = tokens
        self.maildir = maildir

    def issued(self, token):
        if not os.path.exists(self.tokens):
            return False
        with open(self.tokens) as tokens:
            return any(line.split(" ")[0] == token for line in tokens)

    async def auth_XOAUTH2(self, server, args):
        try:
            if len(args) > 1:
                response = base64.b64decode(args[1], validate=True)
            else:
                response = await server.challenge_auth("", encode_to_b64=False)
                if not isinstance(response, bytes):
                    return AuthResult(success=False, handled=True)
            fields = dict(field.split("=", 1) for field in response.decode("utf-8").split("\x01") if field)
        except ValueError:
            await server.push("501 5.5.2 Can't decode the XOAUTH2 response")
            return AuthResult(success=False, handled=True)
        scheme, _, token = fields.get("auth", "").partition(" ")
        if scheme != "Bearer" or not self.issued(token):
            return AuthResult(success=False, handled=False, message="535 5.7.3 Authentication unsuccessful")
        return AuthResult(success=True, auth_data=fields.get("user"))

    async def handle_DATA(self, server, session, envelope):
        number = len([name for name in os.listdir(self.maildir) if name.endswith(".eml")]) + 1
        path = os.path.join(self.maildir, "%03d" % number)
        with open(path + ".json", "w") as info:
            json.dump({"user": session.auth_data, "from": envelope.mail_from, "to": envelope.rcpt_tos}, info)
        with open(path + ".eml", "wb") as message:
            message.write(envelope.original_content)
        print("received %s.eml from %s for %s" % (path, envelope.mail_from, ", ".join(envelope.rcpt_tos)), file=sys.stderr, flush=True)
        return "250 2.0.0 OK queued as %03d" % number


def main():
    if len(sys.argv) < 6:
        sys.exit(__doc__)
    port = int(sys.argv[1])
    if port == 0:
        with socket.socket() as probe:
            probe.bind(("127.0.0.1", 0))
            port = probe.getsockname()[1]
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(sys.argv[2], sys.argv[3])
    os.makedirs(sys.argv[5], exist_ok=True)
    controller = Controller(Handler(sys.argv[4], sys.argv[5]), hostname="127.0.0.1", port=port, server_hostname="localhost",
                            tls_context=context, require_starttls=True, auth_required=True,
                            auth_exclude_mechanism=["LOGIN", "PLAIN"])
    controller.start()
    print("listening on 127.0.0.1:%d" % port, flush=True)
    try:
        threading.Event().wait()
    except KeyboardInterrupt:
        pass
    controller.stop()


if __name__ == "__main__":
    main()
