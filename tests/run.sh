#!/usr/bin/env bash
# Installs what the tests need (Mono, pyftpdlib, OpenSSH server, a test user), starts an FTP and an SFTP server
# on 127.0.0.1, builds and runs the tests, then stops the servers. Run as root from anywhere: bash tests/run.sh
set -euo pipefail
cd "$(dirname "$0")/.."

need=()
command -v mono >/dev/null || need+=(mono-complete)
/usr/bin/python3 -c 'import pyftpdlib' 2>/dev/null || need+=(python3-pyftpdlib)
[ -x /usr/sbin/sshd ] || need+=(openssh-server)
if [ ${#need[@]} -gt 0 ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${need[@]}"
fi

user=swtest
pass=swtest-pass
id "$user" >/dev/null 2>&1 || useradd -m -s /bin/bash "$user"
echo "$user:$pass" | chpasswd

work=$(mktemp -d)
free_port() { /usr/bin/python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }
cleanup() {
    [ -f "$work/sshd.pid" ] && kill "$(cat "$work/sshd.pid")" 2>/dev/null
    [ -n "${ftp_pid:-}" ] && kill "$ftp_pid" 2>/dev/null
    rm -rf "$work"
}
trap cleanup EXIT

# FTP: pyftpdlib run by Debian's own python3, its root a fresh folder
ftp_port=$(free_port)
mkdir -p "$work/ftp"
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$ftp_port" -w -d "$work/ftp" -u "$user" -P "$pass" >"$work/ftp.log" 2>&1 &
ftp_pid=$!

# SFTP: an sshd of its own on 127.0.0.1, password log-in for the test user
ssh_port=$(free_port)
ssh-keygen -q -t ed25519 -N '' -f "$work/host_key"
mkdir -p /run/sshd
cat >"$work/sshd_config" <<CONF
ListenAddress 127.0.0.1
Port $ssh_port
HostKey $work/host_key
PidFile $work/sshd.pid
PasswordAuthentication yes
UsePAM no
Subsystem sftp internal-sftp
CONF
/usr/sbin/sshd -f "$work/sshd_config" -E "$work/sshd.log"
rm -rf "/home/$user/store"

for port in "$ftp_port" "$ssh_port"; do
    for i in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
done

export SW_FTP_CONNECTION="provider=ftp;host=127.0.0.1;port=$ftp_port;username=$user;password=$pass;path=/root1"
export SW_SFTP_CONNECTION="provider=sftp;host=127.0.0.1;port=$ssh_port;username=$user;password=$pass;path=/home/$user/store"
dotnet test tests/com.galnotia.sw.core.tests.csproj
