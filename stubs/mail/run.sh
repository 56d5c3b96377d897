#!/usr/bin/env bash
# Runs a command beside the mail stand-ins (oauth_token.py for login.microsoftonline.com, smtp_server.py
# for smtp.office365.com), inside a network namespace of its own (unshare -n) with only loopback up, so
# that nothing the command does leaves the machine (MSAL also asks a fixed Microsoft host on its own).
#
#   bash stubs/mail/run.sh COMMAND [ARG ...]
#
# In there it makes a CA and a certificate for `localhost` (openssl), makes Mono trust the CA through a
# store of the run's own (cert-sync --user with XDG_CONFIG_HOME in the run's folder, not the machine's),
# starts the token endpoint on https://localhost:8443 and the SMTP server on localhost:2525 (STARTTLS,
# XOAUTH2), runs COMMAND and stops them. The only client: $MAIL_CLIENT_ID (example-client) with the
# secret $MAIL_CLIENT_SECRET (example-secret). The run's folder is $MAIL_RUN_DIR (else a new one in /tmp,
# printed); the SMTP server keeps each message as messages/NNN.eml there. Exit code: COMMAND's.
set -euo pipefail
HERE="$(cd "$(dirname "$0")" && pwd)"

if [ -z "${MAIL_IN_NETNS:-}" ]; then
    MAIL_IN_NETNS=1 exec unshare -n bash "$0" "$@"
fi
ip link set lo up

RUN="${MAIL_RUN_DIR:-$(mktemp -d /tmp/mail-run.XXXXXX)}"
mkdir -p "$RUN"
echo "mail stand-ins: run folder $RUN" >&2

openssl req -x509 -newkey rsa:2048 -nodes -days 2 -subj "/CN=Mail stand-ins test CA" \
    -keyout "$RUN/ca.key" -out "$RUN/ca.pem" 2>/dev/null
openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" -keyout "$RUN/localhost.key" -out "$RUN/localhost.csr" 2>/dev/null
printf 'subjectAltName=DNS:localhost\nextendedKeyUsage=serverAuth\n' > "$RUN/localhost.ext"
openssl x509 -req -in "$RUN/localhost.csr" -CA "$RUN/ca.pem" -CAkey "$RUN/ca.key" -CAcreateserial -days 2 \
    -extfile "$RUN/localhost.ext" -out "$RUN/localhost.pem" 2>/dev/null
export XDG_CONFIG_HOME="$RUN/config"
cert-sync --quiet --user "$RUN/ca.pem"

# /usr/bin/python3: Debian's, which has python3-aiosmtpd.
/usr/bin/python3 "$HERE/oauth_token.py" 8443 "$RUN/localhost.pem" "$RUN/localhost.key" "$RUN/tokens" \
    "${MAIL_CLIENT_ID:-example-client}:${MAIL_CLIENT_SECRET:-example-secret}" > "$RUN/oauth_token.out" 2>&1 &
TOKEN_PID=$!
/usr/bin/python3 "$HERE/smtp_server.py" 2525 "$RUN/localhost.pem" "$RUN/localhost.key" "$RUN/tokens" "$RUN/messages" \
    > "$RUN/smtp_server.out" 2>&1 &
SMTP_PID=$!
trap 'kill $TOKEN_PID $SMTP_PID 2>/dev/null || true' EXIT
for out in oauth_token smtp_server; do
    for _ in $(seq 100); do grep -q listening "$RUN/$out.out" 2>/dev/null && break; sleep 0.1; done
    grep -q listening "$RUN/$out.out" || { cat "$RUN/$out.out" >&2; exit 1; }
done

set +e
"$@"
