"""Runs Debian's aiosmtpd as the local mail server for EmailSender: STARTTLS with the given
certificate, messages stored in a maildir. The TLS settings admit the older versions and
signature algorithms that Mono's SslStream offers."""
import argparse
import ssl
import time

from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

parser = argparse.ArgumentParser()
parser.add_argument("--cert", required=True)
parser.add_argument("--key", required=True)
parser.add_argument("--maildir", required=True)
parser.add_argument("--port", type=int, default=25)
args = parser.parse_args()

context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.set_ciphers("DEFAULT:@SECLEVEL=0")
context.load_cert_chain(args.cert, args.key)



def authenticate(server, session, envelope, mechanism, auth_data):
    """Any mailbox login with a password is accepted (there is no user database here)."""
    login = auth_data.login.decode() if isinstance(auth_data.login, bytes) else auth_data.login
    return AuthResult(success="@" in (login or "") and bool(auth_data.password))


controller = Controller(Mailbox(args.maildir), hostname="127.0.0.1", port=args.port, tls_context=context,
                        authenticator=authenticate, auth_required=True)
controller.start()
while True:
    time.sleep(3600)
