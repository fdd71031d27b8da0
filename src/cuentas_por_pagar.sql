-- Esquema de Cuentas por Pagar (MariaDB / MySQL). scripts/mariadb.sh lo carga en una base nueva.
-- El servidor corre con lower_case_table_names=1: las clases escriben una tabla con dos grafías.

CREATE TABLE CXP_Proveedores (
    ID INT NOT NULL PRIMARY KEY,
    Empresa INT NOT NULL,
    Codigo VARCHAR(20) NOT NULL,
    Nombre VARCHAR(100) NOT NULL,
    Cedula VARCHAR(30) NOT NULL,
    Contacto VARCHAR(100) NOT NULL,
    Telefono VARCHAR(30) NOT NULL,
    Fax VARCHAR(30) NOT NULL,
    Apartado VARCHAR(30) NOT NULL,
    EMail VARCHAR(100) NOT NULL,
    Direccion VARCHAR(250) NOT NULL,
    Dias_Credito INT NOT NULL,
    Grupo INT NOT NULL,
    Categoria INT NOT NULL,
    Cuenta_Pagar INT NOT NULL,
    Cuenta_Cobrar INT NULL,
    Cuenta_DifCambiario INT NOT NULL,
    Cuenta_Bancaria INT NOT NULL,
    Cuenta_CobrarP INT NULL,
    Fecha_Actualizacion DATETIME NOT NULL,
    Transferencia TINYINT(1) NOT NULL,
    CuentaTransferencia VARCHAR(50) NOT NULL,
    ChequeANombreDe SMALLINT NOT NULL,
    Centro_Costo_Pagar INT NOT NULL,
    Centro_Costo_DifCambiario INT NOT NULL,
    Tipo_Pago SMALLINT NOT NULL,
    Codigo_Cuenta VARCHAR(50) NOT NULL,
    Codigo_Banco VARCHAR(20) NOT NULL,
    Requiere_Orden TINYINT(1) NOT NULL,
    Retencion_Id INT NOT NULL,
    Usuario_Modifica VARCHAR(50) NOT NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    Nombre_Corto VARCHAR(50) NOT NULL,
    Apellido VARCHAR(100) NOT NULL,
    Tipo_Persona INT NOT NULL,
    Identidad BIGINT NOT NULL AUTO_INCREMENT UNIQUE
);

CREATE TABLE cxp_Facturas (
    ID INT NOT NULL,
    Empresa INT NOT NULL,
    Num_Factura VARCHAR(30) NOT NULL,
    Proveedor INT NOT NULL,
    Fecha DATE NOT NULL,
    Fecha_Vencimiento DATE NOT NULL,
    Monto DECIMAL(18,2) NOT NULL,
    Saldo DECIMAL(18,2) NOT NULL,
    Moneda INT NOT NULL,
    Concepto VARCHAR(250) NOT NULL,
    compralocal TINYINT(1) NOT NULL,
    Creacionlocal TINYINT(1) NOT NULL,
    Consignacion TINYINT(1) NOT NULL,
    OrdenCompra INT NOT NULL,
    Estado SMALLINT NOT NULL,
    Sucursal INT NOT NULL,
    SubTotal DECIMAL(18,2) NOT NULL,
    Descuento DECIMAL(18,2) NOT NULL,
    ImpuestoV DECIMAL(18,2) NOT NULL,
    ImpuestoC DECIMAL(18,2) NOT NULL,
    Id_TipoDoc INT NOT NULL,
    Factura_Id INT NOT NULL,
    Orden_id INT NOT NULL,
    Boleta_id INT NOT NULL,
    fecha_cierre DATETIME NOT NULL,
    Prov_Numero_Serie VARCHAR(30) NOT NULL,
    Prov_Numero_Resolucion VARCHAR(50) NOT NULL,
    Fecha_Actualizacion DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (Empresa, ID)
);

CREATE TABLE cxp_Notas (
    ID INT NOT NULL,
    Empresa INT NOT NULL,
    Debito TINYINT(1) NOT NULL,
    Num_Nota VARCHAR(30) NOT NULL,
    Proveedor INT NOT NULL,
    Fecha DATE NOT NULL,
    Fecha_Vencimiento DATE NOT NULL,
    Monto DECIMAL(18,2) NOT NULL,
    Saldo DECIMAL(18,2) NOT NULL,
    Moneda INT NOT NULL,
    Concepto VARCHAR(250) NOT NULL,
    Estado SMALLINT NOT NULL,
    creacionlocal TINYINT(1) NOT NULL,
    Id_TipoDoc INT NOT NULL,
    Sucursal INT NOT NULL,
    Factura_Numero VARCHAR(30) NOT NULL,
    Subtotal DECIMAL(18,2) NOT NULL,
    Descuento DECIMAL(18,2) NOT NULL,
    impuestov DECIMAL(18,2) NOT NULL,
    impuestoC DECIMAL(18,2) NOT NULL,
    Devolucion TINYINT(1) NOT NULL,
    fecha_cierre DATETIME NOT NULL,
    Prov_Numero_Serie VARCHAR(30) NOT NULL,
    Prov_Numero_Resolucion VARCHAR(50) NOT NULL,
    PRIMARY KEY (Empresa, ID)
);

-- Contadores de cada empresa (FACTURA, NOTA): el primer Guardar crea el que falta.
CREATE TABLE cxp_Contadores (
    Empresa INT NOT NULL,
    Nombre VARCHAR(20) NOT NULL,
    Valor INT NOT NULL,
    PRIMARY KEY (Empresa, Nombre)
);

-- Cola de abonos de una nota (TipoNota 3 débito, 4 crédito) a documentos (TipoDoc 1 factura).
CREATE TABLE Cxp_Deta_Doc_Aplicar (
    Empresa INT NOT NULL,
    TipoNota SMALLINT NOT NULL,
    NumNota VARCHAR(30) NOT NULL,
    TipoDoc SMALLINT NOT NULL,
    NumeroDoc VARCHAR(30) NOT NULL,
    Fecha DATE NOT NULL,
    Abono DECIMAL(18,2) NOT NULL,
    MonedaDoc INT NOT NULL,
    KEY (Empresa, TipoNota, NumNota)
);

CREATE TABLE CXP_Cierres (
    Empresa INT NOT NULL,
    Fecha DATE NOT NULL,
    Tipo VARCHAR(10) NOT NULL,
    Usuario VARCHAR(50) NOT NULL,
    activo TINYINT(1) NOT NULL,
    Fecha_Actualizacion DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Fecha, Tipo)
);

CREATE TABLE PL_Consecutivos (
    Valor INT NOT NULL
);
INSERT INTO PL_Consecutivos (Valor) VALUES (0);

DELIMITER //

-- Avanza el consecutivo y lo devuelve (INT) en un resultado de una fila.
CREATE PROCEDURE PL_Consecutivo()
BEGIN
    DECLARE vValor INT;
    UPDATE PL_Consecutivos SET Valor = LAST_INSERT_ID(Valor + 1);
    SET vValor = LAST_INSERT_ID();
    SELECT vValor AS Consecutivo;
END //

-- Aplica los abonos en cola de una nota: cada uno baja el Saldo de la factura que nombra
-- (del mismo proveedor), el Saldo de la nota baja por lo aplicado y pSaldo recibe lo que le queda.
CREATE PROCEDURE CXP_AplicarADocumentos(pEmpresa INT, pTipoNota INT, pNumNota VARCHAR(30),
                                        pFecha DATE, pProveedor INT, OUT pSaldo DECIMAL(18,2))
BEGIN
    DECLARE vAplicado DECIMAL(18,2);

    SELECT IFNULL(SUM(D.Abono), 0) INTO vAplicado
      FROM Cxp_Deta_Doc_Aplicar D
      JOIN cxp_Facturas F ON F.Empresa = D.Empresa AND F.Proveedor = pProveedor AND F.Num_Factura = D.NumeroDoc
     WHERE D.Empresa = pEmpresa AND D.TipoNota = pTipoNota AND D.NumNota = pNumNota AND D.TipoDoc = 1;

    UPDATE cxp_Facturas F
      JOIN (SELECT NumeroDoc, SUM(Abono) AS Abono
              FROM Cxp_Deta_Doc_Aplicar
             WHERE Empresa = pEmpresa AND TipoNota = pTipoNota AND NumNota = pNumNota AND TipoDoc = 1
             GROUP BY NumeroDoc) D ON D.NumeroDoc = F.Num_Factura
       SET F.Saldo = F.Saldo - D.Abono
     WHERE F.Empresa = pEmpresa AND F.Proveedor = pProveedor;

    UPDATE cxp_Notas SET Saldo = Saldo - vAplicado
     WHERE Empresa = pEmpresa AND Num_Nota = pNumNota AND Debito = (pTipoNota = 3);

    SELECT Saldo INTO pSaldo FROM cxp_Notas
     WHERE Empresa = pEmpresa AND Num_Nota = pNumNota AND Debito = (pTipoNota = 3) LIMIT 1;
END //

DELIMITER ;
