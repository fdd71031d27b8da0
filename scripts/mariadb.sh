#!/usr/bin/env bash
# Instala MariaDB de los paquetes de Debian si falta, lo arranca en 127.0.0.1:3307 con
# lower_case_table_names=1 (datos en .mariadb/, que git ignora), espera a que responda y carga
# src/cuentas_por_pagar.sql en una base nueva. Acceso_Generico se conecta ahí por omisión.
set -euo pipefail
raiz="$(cd "$(dirname "$0")/.." && pwd)"
datos="$raiz/.mariadb"
socket=/tmp/cxp-mariadb.sock

if ! command -v mariadbd >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

if ! mariadb-admin -S "$socket" -uroot ping >/dev/null 2>&1; then
    if [ ! -d "$datos/mysql" ]; then
        mkdir -p "$datos"
        mariadb-install-db --no-defaults --user=root --datadir="$datos" >"$datos/install.log" 2>&1
    fi
    setsid mariadbd --no-defaults --user=root --datadir="$datos" --socket="$socket" \
        --bind-address=127.0.0.1 --port=3307 --skip-name-resolve --lower-case-table-names=1 \
        --log-error="$datos/error.log" </dev/null >/dev/null 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin -S "$socket" -uroot ping >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb -S "$socket" -uroot <<'SQL'
DROP DATABASE IF EXISTS cuentas_por_pagar;
CREATE DATABASE cuentas_por_pagar;
CREATE USER IF NOT EXISTS 'cxp'@'127.0.0.1' IDENTIFIED BY 'cxp';
GRANT ALL ON cuentas_por_pagar.* TO 'cxp'@'127.0.0.1';
SQL
mariadb -S "$socket" -uroot cuentas_por_pagar <"$raiz/src/cuentas_por_pagar.sql"
echo "MariaDB listo en 127.0.0.1:3307, base cuentas_por_pagar"
