# SMTP server for the mail tests: Debian's aiosmtpd (python3-aiosmtpd) on 127.0.0.1, delivering each
# message into the Maildir of each recipient's local part under the base folder, where dovecot serves
# it over POP3. Recipients must be among the users given. AUTH LOGIN/PLAIN is checked against the
# user:password pairs given; it is not required.
# Usage: python3 maildrop.py <base folder> <port> <uid> <user:password>...
import sys, os, mailbox, time
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult, LoginPassword

base, port, uid = sys.argv[1], int(sys.argv[2]), int(sys.argv[3])
users = dict(u.split(':', 1) for u in sys.argv[4:])


class Deliver:
    async def handle_RCPT(self, server, session, envelope, address, rcpt_options):
        if address.split('@')[0].lower() not in users:
            return '550 5.1.1 No such user here'
        envelope.rcpt_tos.append(address)
        return '250 OK'

    async def handle_DATA(self, server, session, envelope):
        for rcpt in envelope.rcpt_tos:
            home = os.path.join(base, rcpt.split('@')[0].lower())
            os.makedirs(home, exist_ok=True)
            # Maildir files end their lines with LF; dovecot gives them back with CRLF.
            mailbox.Maildir(os.path.join(home, 'Maildir')).add(envelope.original_content.replace(b'\r\n', b'\n'))
        return '250 OK'


def authenticate(server, session, envelope, mechanism, data):
    ok = isinstance(data, LoginPassword) and users.get(data.login.decode()) == data.password.decode()
    return AuthResult(success=ok, handled=False)


controller = Controller(Deliver(), hostname='127.0.0.1', port=port, authenticator=authenticate, auth_require_tls=False)
controller.start()
if os.getuid() != uid:
    os.setgid(uid)
    os.setuid(uid)
while True:
    time.sleep(3600)
