#!/bin/bash
# Startet MariaDB (falls nötig), legt Datenbank und Benutzer an und lädt das Schema. Mehrfach ausführbar.
set -e
cd "$(dirname "$0")"
if ! mysqladmin ping --silent 2>/dev/null; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld 2>/dev/null || true
    (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
fi
mysql -u root <<SQL
DROP DATABASE IF EXISTS pps;
CREATE DATABASE pps CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS 'pps'@'localhost' IDENTIFIED BY 'pps';
GRANT ALL ON pps.* TO 'pps'@'localhost';
SQL
mysql -u root pps < schema.sql
