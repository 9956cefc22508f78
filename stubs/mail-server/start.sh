#!/bin/bash
# Local mail server: Debian's Dovecot on 127.0.0.1 (IMAPS 993, IMAP 143), standing in for the Exchange and
# IMAP servers the wizard talks to. Run as root: bash stubs/mail-server/start.sh
# Each run stops the instance an earlier run started, wipes its state folder and builds it anew.
#
# State folder: ${MAIL_STATE:-/tmp/quaderio-mail} (config, self-signed certificate, users, Maildirs, log).
# Users (user name / password; "alice@anything" logs in as alice too):
#   alice / alice123   seeded from seed/alice/<Folder>[/<Sub>]/*.eml
#   bob   / bob123     empty target account
#   admin / admin123   empty account and master user: logging in as "alice*admin" with admin123 opens
#                      alice's mailbox (the EWS stand-in's impersonation); admin also sees every other
#                      user's mailbox under the shared namespace "shared/<user>/" (the EWS GetMailboxes)
# Every account has INBOX plus the special-use folders Drafts, Sent, Trash and Junk; hierarchy separator '/'.
# Seeded: alice INBOX 4 messages (one HTML, one with an attachment), Sent 2, Projects 1, Projects/2024 3.
# Seed folder "Inbox" goes into INBOX; other names are created as they are (Projects/2024 -> Projects/2024).
# Plain LOGIN/PLAIN authentication works on both ports.
set -u
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
state="${MAIL_STATE:-/tmp/quaderio-mail}"
users="alice:alice123 bob:bob123 admin:admin123"
masters="admin:admin123"

if [ "$(id -u)" != 0 ]; then
    echo "mail-server: must run as root" >&2
    exit 1
fi

# Stop an instance started earlier from this state folder.
if [ -f "$state/run/master.pid" ]; then
    pid="$(cat "$state/run/master.pid")"
    if [ -n "$pid" ] && grep -qs "$state/dovecot.conf" "/proc/$pid/cmdline" && kill "$pid" 2>/dev/null; then
        for i in $(seq 100); do
            kill -0 "$pid" 2>/dev/null || break
            sleep 0.1
        done
    fi
fi
# Wait until the ports are free (the old instance's children close their listeners last).
for i in $(seq 100); do
    (exec 3<>/dev/tcp/127.0.0.1/143) 2>/dev/null || (exec 3<>/dev/tcp/127.0.0.1/993) 2>/dev/null || break
    sleep 0.1
done
rm -rf "$state"
mkdir -p "$state/run" "$state/home"
chmod 755 "$state" "$state/home"

uid="$(id -u dovecot)"
gid="$(id -g dovecot)"

openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" \
    -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
    -keyout "$state/key.pem" -out "$state/cert.pem" >/dev/null 2>&1 || { echo "mail-server: openssl failed" >&2; exit 1; }
chmod 600 "$state/key.pem"

: > "$state/users"
for entry in $users; do
    name="${entry%%:*}"
    echo "$name:{PLAIN}${entry#*:}:$uid:$gid::$state/home/$name::" >> "$state/users"
    mkdir -p "$state/home/$name"
done
: > "$state/masters"
for entry in $masters; do
    echo "${entry%%:*}:{PLAIN}${entry#*:}" >> "$state/masters"
done
mkdir -p "$state/shared"
chown -R "$uid:$gid" "$state/home" "$state/shared"
# Master users may do everything in every mailbox (global ACL).
: > "$state/global-acl"
for entry in $masters; do
    echo "* user=${entry%%:*} lrwstipekxa" >> "$state/global-acl"
done
chmod 644 "$state/global-acl"
chown "root:$gid" "$state/users" "$state/masters"
chmod 640 "$state/users" "$state/masters"

dh=""
[ -f /usr/share/dovecot/dh.pem ] && dh="ssl_dh = </usr/share/dovecot/dh.pem"

cat > "$state/dovecot.conf" <<EOF
protocols = imap
listen = 127.0.0.1
base_dir = $state/run
state_dir = $state/state
instance_name = quaderio-mail
log_path = $state/dovecot.log
default_login_user = dovenull
default_internal_user = dovecot
first_valid_uid = $uid
first_valid_gid = $gid
ssl = yes
ssl_cert = <$state/cert.pem
ssl_key = <$state/key.pem
$dh
disable_plaintext_auth = no
auth_mechanisms = plain login
auth_failure_delay = 0
auth_username_format = %Ln
auth_master_user_separator = *
mail_location = maildir:~/Maildir:LAYOUT=fs
mail_plugins = \$mail_plugins acl
plugin {
    acl = vfile:$state/global-acl
    acl_shared_dict = file:$state/shared/shared-mailboxes.db
}
namespace inbox {
    inbox = yes
    separator = /
    prefix =
    mailbox Drafts {
        special_use = \\Drafts
        auto = subscribe
    }
    mailbox Sent {
        special_use = \\Sent
        auto = subscribe
    }
    mailbox Trash {
        special_use = \\Trash
        auto = subscribe
    }
    mailbox Junk {
        special_use = \\Junk
        auto = subscribe
    }
}
namespace shared {
    type = shared
    separator = /
    prefix = shared/%%u/
    location = maildir:%%h/Maildir:LAYOUT=fs:INDEXPVT=~/Maildir/shared/%%u
    subscriptions = no
    list = children
}
passdb {
    driver = passwd-file
    args = scheme=PLAIN $state/masters
    master = yes
    pass = yes
}
passdb {
    driver = passwd-file
    args = scheme=PLAIN $state/users
}
userdb {
    driver = passwd-file
    args = $state/users
}
# No growing delay after repeated failed logins (tests sign in wrongly on purpose).
service anvil {
    unix_listener anvil-auth-penalty {
        mode = 0
    }
}
service imap-login {
    inet_listener imap {
        port = 143
    }
    inet_listener imaps {
        port = 993
        ssl = yes
    }
}
EOF

/usr/sbin/dovecot -c "$state/dovecot.conf" || { echo "mail-server: dovecot did not start, see $state/dovecot.log" >&2; exit 1; }

# Seed (through the running server's auth): seed/<user>/<Folder>[/<Sub>...]/*.eml, each folder created and subscribed, messages saved in name order.
adm=(doveadm -c "$state/dovecot.conf")
if [ -d "$here/seed" ]; then
    for userdir in "$here"/seed/*/; do
        user="$(basename "$userdir")"
        while IFS= read -r dir; do
            rel="${dir#$userdir}"
            [ -z "$rel" ] && continue
            box="$rel"
            [ "$box" = "Inbox" ] && box="INBOX"
            case "$box" in Inbox/*) box="INBOX/${box#Inbox/}";; esac
            "${adm[@]}" mailbox create -u "$user" -s "$box" 2>/dev/null
            for eml in "$dir"/*.eml; do
                [ -f "$eml" ] || continue
                "${adm[@]}" save -u "$user" -m "$box" < "$eml" || { echo "mail-server: cannot seed $eml" >&2; exit 1; }
            done
        done < <(find "$userdir" -mindepth 1 -type d | sort)
    done
fi

# Each ordinary user shares INBOX with the master users, so they see every mailbox under shared/<user>/.
for entry in $users; do
    name="${entry%%:*}"
    for m in $masters; do
        [ "$name" = "${m%%:*}" ] && continue
        "${adm[@]}" acl set -u "$name" INBOX "user=${m%%:*}" lookup read || { echo "mail-server: cannot share $name's INBOX" >&2; exit 1; }
    done
done

for i in $(seq 50); do
    if (exec 3<>/dev/tcp/127.0.0.1/993) 2>/dev/null && (exec 3<>/dev/tcp/127.0.0.1/143) 2>/dev/null; then
        echo "mail server ready: 127.0.0.1 imaps 993, imap 143 (users alice, bob, admin; state $state)"
        exit 0
    fi
    sleep 0.2
done
echo "mail-server: not listening on 993/143, see $state/dovecot.log" >&2
exit 1
