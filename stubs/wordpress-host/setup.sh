#!/bin/bash
# Stand-in for a WordPress hosting account, made of Debian's real servers on loopback only:
#   sshd (SSH + SFTP, password login)  127.0.0.1:2222
#   vsftpd (FTP, same user)            127.0.0.1:2121
#   mariadb (database wordpress)       127.0.0.1:3307
#   site folder                        /home/wpuser/site
# User wpuser / password wppass for SSH, SFTP and FTP; MySQL user wpdbuser / wpdbpass.
# Run as root; installs what is missing and (re)starts the servers, so it can be run again.
set -e

HOST_DIR=/var/lib/wordpress-host
RUN_DIR=/run/wordpress-host
WP_USER=wpuser
WP_PASS=wppass
SSH_PORT=2222
FTP_PORT=2121
DB_PORT=3307
DB_NAME=wordpress
DB_USER=wpdbuser
DB_PASS=wpdbpass
SITE=/home/$WP_USER/site

packages="openssh-server openssh-client vsftpd mariadb-server mariadb-client"
missing=""
for p in $packages; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

mkdir -p "$HOST_DIR" "$RUN_DIR" /run/sshd /var/run/vsftpd/empty

# Stops the server a pid file names, if that process is still the server ($2) started here.
stop_pidfile() {
    local pid
    pid=$(cat "$1" 2>/dev/null) || return 0
    if [ -n "$pid" ] && grep -qa "$2" "/proc/$pid/cmdline" 2>/dev/null; then
        kill "$pid" 2>/dev/null || true
        for i in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
    fi
    rm -f "$1"
}

wait_port() {
    for i in $(seq 1 100); do
        (echo > "/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.2
    done
    echo "port $1 did not open" >&2
    return 1
}

# --- the hosting user and the site folder ---
id "$WP_USER" >/dev/null 2>&1 || useradd -m -s /bin/bash "$WP_USER"
echo "$WP_USER:$WP_PASS" | chpasswd
mkdir -p "$SITE/wp-content/uploads/2024/05" "$SITE/wp-content/themes/plain" "$SITE/wp-includes"
cat > "$SITE/index.php" <<'PHP'
<?php
define('WP_USE_THEMES', true);
require __DIR__ . '/wp-blog-header.php';
PHP
cat > "$SITE/wp-config.php" <<PHP
<?php
define('DB_NAME', '$DB_NAME');
define('DB_USER', '$DB_USER');
define('DB_HOST', '127.0.0.1:$DB_PORT');
\$table_prefix = 'wp_';
PHP
echo "<?php \$wp_version = '6.5';" > "$SITE/wp-includes/version.php"
printf '/* Theme Name: Plain */\nbody { color: #333; }\n' > "$SITE/wp-content/themes/plain/style.css"
head -c 20000 /dev/urandom | base64 > "$SITE/wp-content/uploads/2024/05/photo.txt"
chown -R "$WP_USER:$WP_USER" "/home/$WP_USER"

# --- sshd on its own port and config ---
[ -f "$HOST_DIR/ssh_host_ed25519_key" ] || ssh-keygen -q -t ed25519 -N '' -f "$HOST_DIR/ssh_host_ed25519_key"
cat > "$HOST_DIR/sshd_config" <<CONF
Port $SSH_PORT
ListenAddress 127.0.0.1
HostKey $HOST_DIR/ssh_host_ed25519_key
PidFile $RUN_DIR/sshd.pid
PasswordAuthentication yes
KbdInteractiveAuthentication no
UsePAM no
PermitRootLogin no
AllowUsers $WP_USER
AllowTcpForwarding yes
Subsystem sftp internal-sftp
CONF
stop_pidfile "$RUN_DIR/sshd.pid" "$HOST_DIR/sshd_config"
/usr/sbin/sshd -f "$HOST_DIR/sshd_config"

# --- vsftpd on its own port for the same user ---
cat > "$HOST_DIR/vsftpd.conf" <<CONF
listen=YES
listen_ipv6=NO
listen_address=127.0.0.1
listen_port=$FTP_PORT
background=NO
anonymous_enable=NO
local_enable=YES
write_enable=NO
pasv_enable=YES
pasv_address=127.0.0.1
pasv_min_port=40100
pasv_max_port=40200
pam_service_name=vsftpd
secure_chroot_dir=/var/run/vsftpd/empty
seccomp_sandbox=NO
use_localtime=NO
userlist_enable=YES
userlist_deny=NO
userlist_file=$HOST_DIR/vsftpd.users
CONF
echo "$WP_USER" > "$HOST_DIR/vsftpd.users"
stop_pidfile "$RUN_DIR/vsftpd.pid" "$HOST_DIR/vsftpd.conf"
nohup vsftpd "$HOST_DIR/vsftpd.conf" >/dev/null 2>&1 &
echo $! > "$RUN_DIR/vsftpd.pid"

# --- mariadb: its own data folder and port ---
DATADIR=$HOST_DIR/mysql
if [ ! -d "$DATADIR/mysql" ]; then
    mkdir -p "$DATADIR"
    chown mysql:mysql "$DATADIR"
    mariadb-install-db --user=mysql --datadir="$DATADIR" --auth-root-authentication-method=socket >/dev/null
fi
chown mysql:mysql "$RUN_DIR"
stop_pidfile "$RUN_DIR/mariadb.pid" "$DATADIR"
nohup mariadbd --no-defaults --user=mysql --datadir="$DATADIR" --port=$DB_PORT --bind-address=127.0.0.1 \
    --socket="$RUN_DIR/mariadb.sock" --pid-file="$RUN_DIR/mariadb.pid" --log-error="$HOST_DIR/mariadb.err" \
    >/dev/null 2>&1 &
wait_port $DB_PORT
for i in $(seq 1 50); do mariadb -S "$RUN_DIR/mariadb.sock" -e 'select 1' >/dev/null 2>&1 && break; sleep 0.2; done
mariadb -S "$RUN_DIR/mariadb.sock" <<SQL
CREATE DATABASE IF NOT EXISTS $DB_NAME;
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASS';
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASS';
GRANT ALL ON $DB_NAME.* TO '$DB_USER'@'127.0.0.1';
GRANT ALL ON $DB_NAME.* TO '$DB_USER'@'localhost';
USE $DB_NAME;
CREATE TABLE IF NOT EXISTS wp_options (option_id INT PRIMARY KEY, option_name VARCHAR(64), option_value TEXT);
CREATE TABLE IF NOT EXISTS wp_users (ID INT PRIMARY KEY, user_login VARCHAR(60), user_email VARCHAR(100));
CREATE TABLE IF NOT EXISTS wp_posts (ID INT PRIMARY KEY, post_author INT, post_title TEXT, post_content LONGTEXT);
REPLACE INTO wp_options VALUES (1, 'siteurl', 'http://blog.example'), (2, 'blogname', 'My Test Blog');
REPLACE INTO wp_users VALUES (1, 'admin', 'admin@blog.example');
REPLACE INTO wp_posts VALUES (1, 1, 'Hello world!', 'Welcome to WordPress. This is your first post.'),
                             (2, 1, 'Second post', 'Backed up by NorleRel.');
SQL

wait_port $SSH_PORT
wait_port $FTP_PORT
echo "wordpress-host: ssh/sftp 127.0.0.1:$SSH_PORT, ftp 127.0.0.1:$FTP_PORT, mysql 127.0.0.1:$DB_PORT ($DB_NAME), user $WP_USER/$WP_PASS, db user $DB_USER/$DB_PASS, site $SITE"
