-- The Caseboard base on MySQL/MariaDB: the cb* tables and columns that the DAL's SQL reads and writes.
-- The DAL names tables in upper and lower case, so the server runs with lower_case_table_names=1.
CREATE TABLE cbusuario (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME NULL,
    usuarioidalteracao INT NULL,
    login VARCHAR(100) NOT NULL,
    nomecompleto VARCHAR(200),
    descricao VARCHAR(500),
    email VARCHAR(200),
    celularsms VARCHAR(50),
    senha VARCHAR(500),
    inativo TINYINT NOT NULL DEFAULT 0,
    administrador TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE cbgrupo_usuario (
    grupoid INT NOT NULL,
    usuarioid INT NOT NULL,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL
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
