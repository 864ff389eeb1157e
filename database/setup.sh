#!/usr/bin/env bash
# Starts the local MariaDB server if none runs, and creates the database, its user and the
# SerializedObjects table that the main form's connection string names. Run as root.
set -euo pipefail
cd "$(dirname "$0")"
if ! mysqladmin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mysql <<SQL
create database if not exists ClassSerializers;
create user if not exists 'classserializers'@'localhost' identified by 'classserializers';
grant all on ClassSerializers.* to 'classserializers'@'localhost';
SQL
mysql ClassSerializers < SerializedObjects.sql
