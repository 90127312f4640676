-- The licence server on MySQL/MariaDB: the tables of licencas.postgres.sql. LicencasDAL.GetNovoID takes a new id by
-- inserting into seq_ids and reading its highest id.
CREATE TABLE definition (
    def01 TEXT,
    def02 TEXT,
    def03 TEXT
);

CREATE TABLE location (
    loc01 TEXT,
    loc02 TEXT,
    loc03 TEXT
);

CREATE TABLE value (
    val01 TEXT,
    val02 TEXT,
    val03 TEXT
);

CREATE TABLE validation (
    val01 TEXT
);

CREATE TABLE seq_ids (
    id INT AUTO_INCREMENT PRIMARY KEY,
    valor INT
);

CREATE TABLE cblog (
    id INT AUTO_INCREMENT PRIMARY KEY,
    data DATETIME NOT NULL,
    usuarioid INT,
    usuariologin VARCHAR(100),
    objetoid BIGINT,
    objetotipo VARCHAR(100),
    acao VARCHAR(100),
    descricao VARCHAR(500),
    ferramenta INT,
    ip VARCHAR(50),
    sucesso_erro VARCHAR(50),
    log TEXT
);
