#!/bin/bash
# Crée la base Firebird donnée (fichier sur ce serveur) si elle manque, avec les tables de
# schema.sql, et photos.gdb à côté avec la table PHOTO ; démarre Firebird avant s'il ne tourne pas et crée l'utilisateur client.
# Usage : creer_base.sh /var/lib/firebird/3.0/data/testbadge.fdb [--neuve]
set -e
base="$1"
ici=$(cd "$(dirname "$0")" && pwd)

if ! (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null; then
    # Le serveur arrêté, la base de sécurité s'ouvre en direct (embarqué) pour créer l'utilisateur.
    mkdir -p /run/firebird3.0
    chown firebird:firebird /run/firebird3.0
    su -s /bin/sh firebird -c "cd /tmp && isql-fb -q -user SYSDBA security.db" >/dev/null <<SQL
create or alter user client password 'client';
grant create database to user client;
commit;
SQL
    su -s /bin/sh firebird -c "/usr/sbin/fbguard -daemon -forever"
    for i in $(seq 1 50); do
        (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null && break
        sleep 0.2
    done
fi

dossier=$(dirname "$base")
if [ ! -d "$dossier" ]; then
    mkdir -p "$dossier"
    chown firebird:firebird "$dossier"
fi
# creer FICHIER SCHEMA : la base, neuve avec --neuve, puis ses tables si elle vient d'être créée.
creer() {
    if [ "$neuve" = "--neuve" ] && [ -f "$1" ]; then
        echo "drop database;" | isql-fb -q -user client -password client "localhost:$1"
    fi
    if [ ! -f "$1" ]; then
        isql-fb -q -user client -password client <<SQL
create database 'localhost:$1' page_size 8192 default character set UTF8;
input '$2';
commit;
SQL
    fi
}
neuve="$2"
creer "$base" "$ici/schema.sql"
creer "$dossier/photos.gdb" "$ici/photos.sql"
