#!/usr/bin/env bash
# Starts what the EvreTix API needs on this machine, installing what is missing:
# MariaDB with the database and user of appsettings.json, a mail server on 127.0.0.1:2525 that
# prints each mail to logs/mail.log, and the PayPal and push stand-in (stubs/) on 127.0.0.1:5050,
# which prints to logs/stubs.log.
set -euo pipefail
cd "$(dirname "$0")/.."
mkdir -p logs

missing=()
dpkg -s mariadb-server >/dev/null 2>&1 || missing+=(mariadb-server)
/usr/bin/python3 -c "import aiosmtpd" 2>/dev/null || missing+=(python3-aiosmtpd)
if [ ${#missing[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
fi

mysqladmin ping --silent >/dev/null 2>&1 || service mariadb start >/dev/null
for _ in $(seq 30); do mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 1; done
mysql <<'SQL'
CREATE DATABASE IF NOT EXISTS evretix;
CREATE USER IF NOT EXISTS 'evretix'@'localhost' IDENTIFIED BY 'evretix';
CREATE USER IF NOT EXISTS 'evretix'@'127.0.0.1' IDENTIFIED BY 'evretix';
GRANT ALL PRIVILEGES ON evretix.* TO 'evretix'@'localhost';
GRANT ALL PRIVILEGES ON evretix.* TO 'evretix'@'127.0.0.1';
SQL

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
port_open 2525 || nohup /usr/bin/python3 -u -m aiosmtpd -n -l 127.0.0.1:2525 >>logs/mail.log 2>&1 &
port_open 5050 || nohup /usr/bin/python3 -u stubs/standin_server.py 5050 >>logs/stubs.log 2>&1 &
for port in 2525 5050; do
  for _ in $(seq 30); do port_open $port && break; sleep 0.2; done
done
echo "services: MariaDB on 3306, mail on 2525 (logs/mail.log), stand-in on 5050 (logs/stubs.log)"
