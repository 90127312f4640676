-- The licence server on PostgreSQL (LicencasDAL, LicencaDinamicaDAL, LicencasBO, LicencaDinamicaBO): the records of
-- users, groups and licences, ciphered and mixed with decoy rows, three cells a row in definition, location and value
-- (LicencasBO inserts a row with no column list), the dynamic licences in use in validation, the sequence of new ids,
-- and the audit log cblog, as in caseboard.postgres.sql. A trigger sends the NOTIFY "datachange" that App.ThreadLicenca
-- LISTENs for when a row of validation changes (a dynamic licence claimed, updated, revoked or freed); payload the action.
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

CREATE FUNCTION cbnotificarlicenca() RETURNS trigger AS $$
BEGIN
    PERFORM pg_notify('datachange', TG_OP);
    RETURN NULL;
END;
$$ LANGUAGE plpgsql;

CREATE TRIGGER validation_notificar AFTER INSERT OR UPDATE OR DELETE ON validation
    FOR EACH ROW EXECUTE FUNCTION cbnotificarlicenca();

CREATE SEQUENCE seq_ids;

CREATE TABLE cblog (
    id SERIAL PRIMARY KEY,
    data TIMESTAMP NOT NULL,
    usuarioid INTEGER,
    usuariologin VARCHAR(100),
    objetoid BIGINT,
    objetotipo VARCHAR(100),
    acao VARCHAR(100),
    descricao VARCHAR(500),
    ferramenta INTEGER,
    ip VARCHAR(50),
    sucesso_erro VARCHAR(50),
    log TEXT
);
