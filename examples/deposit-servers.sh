#!/usr/bin/env bash
# Starts or stops the servers the deposit uploads go to, on loopback:
#   deposit-servers.sh start DIR PORTBASE   OpenSSH sshd on PORTBASE+22 (aes128-cbc allowed for the Chase path;
#                                           also on 22 when free, where Fiserv's upload always goes)
#                                           and vsftpd (FTP and explicit FTPS) on PORTBASE+21, passive PORTBASE+30..39;
#                                           aiosmtpd (SMTP, STARTTLS required, login desk@deposit.test / mail-pw) on
#                                           PORTBASE+25, each message stored in the Maildir DIR/mail;
#                                           writes DIR/ca.crt, DIR/server.pfx (password serverpw), DIR/client.pfx (clientpw)
#                                           and trusts ca.crt in Mono's user store until stop
#   deposit-servers.sh stop DIR
# Uploads land in the home folder of the local account icldrop (password icldrop-pw1): /var/lib/icldrop.
set -euo pipefail
cmd=$1 dir=$(realpath -m "$2")
user=icldrop home=/var/lib/icldrop

if [ "$cmd" = stop ]; then
  for p in sshd vsftpd aiosmtpd; do
    [ -f "$dir/$p.pid" ] && kill "$(cat "$dir/$p.pid")" 2>/dev/null || true
    rm -f "$dir/$p.pid"
  done
  [ -f "$dir/trusted" ] && rm -f "$(cat "$dir/trusted")" "$dir/trusted"
  exit 0
fi

base=$3
mkdir -p "$dir"
if ! id "$user" >/dev/null 2>&1; then
  useradd -d "$home" -m -s /bin/bash "$user"
fi
echo "$user:icldrop-pw1" | chpasswd
mkdir -p "$home" && chown "$user:" "$home"

# one CA and a localhost certificate for the FTPS, HTTPS and SMTP servers, and a client certificate
if [ ! -f "$dir/server.pfx" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=deposit test CA $(date +%s%N)" -keyout "$dir/ca.key" -out "$dir/ca.crt" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj /CN=localhost -keyout "$dir/server.key" -out "$dir/server.csr" 2>/dev/null
  printf 'subjectAltName=DNS:localhost,IP:127.0.0.1\n' > "$dir/san.ext"
  openssl x509 -req -in "$dir/server.csr" -CA "$dir/ca.crt" -CAkey "$dir/ca.key" -CAcreateserial -days 30 -extfile "$dir/san.ext" -out "$dir/server.crt" 2>/dev/null
  openssl pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout pass:serverpw -inkey "$dir/server.key" -in "$dir/server.crt" -out "$dir/server.pfx"
  openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj /CN=deposit-client -keyout "$dir/client.key" -out "$dir/client.crt" 2>/dev/null
  openssl pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout pass:clientpw -inkey "$dir/client.key" -in "$dir/client.crt" -out "$dir/client.pfx"
  cat "$dir/server.crt" "$dir/server.key" > "$dir/server.pem"
fi
trust=${XDG_CONFIG_HOME:-$HOME/.config}/.mono/new-certs/Trust
mkdir -p "$trust"
cp "$dir/ca.crt" "$trust/$(openssl x509 -hash -noout -in "$dir/ca.crt").0"
echo "$trust/$(openssl x509 -hash -noout -in "$dir/ca.crt").0" > "$dir/trusted"

# sshd
[ -f "$dir/ssh_host_ed25519_key" ] || ssh-keygen -q -t ed25519 -N '' -f "$dir/ssh_host_ed25519_key"
mkdir -p /run/sshd
cat > "$dir/sshd_config" <<CFG
Port $((base + 22))
ListenAddress 127.0.0.1
HostKey $dir/ssh_host_ed25519_key
PidFile $dir/sshd.pid
PasswordAuthentication yes
KbdInteractiveAuthentication no
UsePAM no
StrictModes no
Ciphers +aes128-cbc
AllowUsers $user
Subsystem sftp internal-sftp
CFG
# Fiserv's upload always connects to port 22: listen there too when nothing else does
(exec 3<>/dev/tcp/127.0.0.1/22) 2>/dev/null || echo "ListenAddress 127.0.0.1:22" >> "$dir/sshd_config"
/usr/sbin/sshd -f "$dir/sshd_config"

# vsftpd
mkdir -p /var/run/vsftpd/empty
cat > "$dir/vsftpd.conf" <<CFG
listen=YES
listen_ipv6=NO
listen_address=127.0.0.1
listen_port=$((base + 21))
background=NO
anonymous_enable=NO
local_enable=YES
write_enable=YES
local_umask=022
pasv_enable=YES
pasv_address=127.0.0.1
pasv_min_port=$((base + 30))
pasv_max_port=$((base + 39))
ssl_enable=YES
allow_anon_ssl=NO
force_local_logins_ssl=NO
force_local_data_ssl=NO
require_ssl_reuse=NO
ssl_ciphers=HIGH
strict_ssl_read_eof=NO
rsa_cert_file=$dir/server.pem
rsa_private_key_file=$dir/server.pem
seccomp_sandbox=NO
secure_chroot_dir=/var/run/vsftpd/empty
pam_service_name=vsftpd
userlist_enable=NO
CFG
/usr/sbin/vsftpd "$dir/vsftpd.conf" >"$dir/vsftpd.log" 2>&1 &
echo $! > "$dir/vsftpd.pid"

# aiosmtpd: Mono's SmtpClient offers only SSL3/TLS 1.0, whose signatures OpenSSL 3 allows at security level 0;
# aiosmtpd's command line takes no login, so its main runs with one login check as the AUTH callback
cat > "$dir/aiosmtpd-openssl.cnf" <<CFG
openssl_conf = openssl_init
[openssl_init]
ssl_conf = ssl_sect
[ssl_sect]
system_default = tls_sect
[tls_sect]
CipherString = DEFAULT@SECLEVEL=0
CFG
mkdir -p "$dir/mail/new" "$dir/mail/cur" "$dir/mail/tmp"
OPENSSL_CONF="$dir/aiosmtpd-openssl.cnf" /usr/bin/python3 -c 'import functools, aiosmtpd.main as m
m.SMTP = functools.partial(m.SMTP, auth_callback=lambda mechanism, login, password: (login, password) == (b"desk@deposit.test", b"mail-pw"))
m.main()' -n -l 127.0.0.1:$((base + 25)) --tlscert "$dir/server.crt" --tlskey "$dir/server.key" \
  -c aiosmtpd.handlers.Mailbox "$dir/mail" >"$dir/aiosmtpd.log" 2>&1 &
echo $! > "$dir/aiosmtpd.pid"

for port in $((base + 22)) $((base + 21)) $((base + 25)); do
  for i in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break
    sleep 0.1
  done
done
