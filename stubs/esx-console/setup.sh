#!/bin/sh
# Stand-in for an ESX 3.5 service console: lays out, on this test host, the files and ESX-only
# commands that VIDigger's SSH checks read, as a default ESX install leaves them. Run as root;
# USER (default esxadmin) is the test login that gets the commands in its ~/bin.
set -e
here=$(cd "$(dirname "$0")" && pwd)
user=${1:-esxadmin}

# boot loader config without a password, readable by all
printf 'default=0\ntimeout=5\ntitle VMware ESX Server\n\troot (hd0,0)\n\tkernel /vmlinuz ro root=/dev/sda2\n' > /etc/grub.conf
chown root:root /etc/grub.conf
chmod 644 /etc/grub.conf

# the default self-signed certificate
mkdir -p /etc/vmware/ssl
[ -f /etc/vmware/ssl/rui.crt ] || openssl req -x509 -newkey rsa:2048 -nodes -days 3650 \
    -keyout /etc/vmware/ssl/rui.key -out /etc/vmware/ssl/rui.crt \
    -subj "/C=US/ST=California/L=Palo Alto/O=VMware, Inc/OU=VMware ESX Server Certificate/emailAddress=ssl-certificates@vmware.com/CN=localhost.localdomain" 2>/dev/null

# USB controllers load at boot, no time server, the default SNMP community
printf 'alias eth0 e1000\nalias usb-controller usb-uhci\n' > /etc/modules.conf
printf 'restrict default kod nomodify notrap\ndriftfile /var/lib/ntp/drift\n' > /etc/ntp.conf
mkdir -p /etc/snmp
printf 'rocommunity public\nsyslocation server room\n' > /etc/snmp/snmpd.conf

# the firewall as esxcfg-firewall reports it: outgoing syslog open
printf 'policy incoming blocked\npolicy outgoing allowed\nservice sshServer\nservice ntpClient\nport syslog 514 udp.out\nport nfsClient 2049 tcp.out\n' > /etc/vmware/firewall.conf

# logs: one writable by all
mkdir -p /var/log/vmware
touch /var/log/vmkwarning /var/log/vmware/hostd.log
chmod 666 /var/log/vmkwarning
chmod 644 /var/log/vmware/hostd.log

# the ESX-only commands, in the test login's ~/bin (on its PATH at login); its shell, as ESX's
# bash, sends no bracketed-paste codes
home=$(getent passwd "$user" | cut -d: -f6)
printf 'set enable-bracketed-paste off\n' > "$home/.inputrc"
mkdir -p "$home/bin"
cp "$here/esxcfg-firewall" "$here/openssl" "$home/bin/"
chmod 755 "$home/bin/esxcfg-firewall" "$home/bin/openssl"
chown -R "$user" "$home/bin" "$home/.inputrc"
