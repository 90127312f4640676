-- The Colab base (shared intelligence base) on PostgreSQL, a base of its own: the users' access keys (cbusuarios), the
-- partner institutions, the model, the entities and links checked in (each model also has its own table, made when the
-- model is), the requests, their addressees, the answers, their attachments and the read marks that ColabDAL writes,
-- and its audit log cblog, as in caseboard.postgres.sql. The triggers send the NOTIFY
-- that App.TaskColab LISTENs for: "atualizarequisicao" when a request gets its addressees (action INSERT) or changes
-- (UPDATE), "atualizaresposta" when a request is answered; payload {"<table>": "<table>", "action": ..., "data": request id}.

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

-- A user's access key: the ciphered ChaveColab (ColabHelper).
CREATE TABLE cbusuarios (
    id SERIAL PRIMARY KEY,
    usuario TEXT
);

CREATE TABLE cbparceiros (
    id SERIAL PRIMARY KEY,
    nome VARCHAR(200)
);

-- The model file, newest version first, as the analysis base keeps its own.
CREATE TABLE cbmodelo (
    id SERIAL PRIMARY KEY,
    versao INTEGER NOT NULL,
    nome VARCHAR(200) NOT NULL,
    descricao TEXT,
    arquivo BYTEA,
    icones BYTEA,
    idguid VARCHAR(100)
);

CREATE TABLE cbentidades (
    id SERIAL PRIMARY KEY,
    nometabela VARCHAR(100) NOT NULL,
    hash VARCHAR(100)
);

CREATE TABLE cbligacoes (
    id SERIAL PRIMARY KEY,
    nometabela VARCHAR(100) NOT NULL,
    entidadeaid INTEGER NOT NULL,
    entidadebid INTEGER NOT NULL,
    hash VARCHAR(100)
);

CREATE TABLE cbrequisicoes (
    id SERIAL PRIMARY KEY,
    usuariocolabid INTEGER NOT NULL,
    pesquisavisual BYTEA,
    nome VARCHAR(200),
    descricao TEXT,
    status INTEGER NOT NULL DEFAULT 0,
    datacriacao TIMESTAMP,
    datafinalizado TIMESTAMP
);

CREATE TABLE cbrelacaorequisicoes (
    id SERIAL PRIMARY KEY,
    idcolaborador INTEGER NOT NULL,
    idrequisicao INTEGER NOT NULL,
    visualizar BOOLEAN NOT NULL DEFAULT TRUE
);

CREATE TABLE cbrespostas (
    id SERIAL PRIMARY KEY,
    idrequisicao INTEGER NOT NULL,
    idusuariocolab INTEGER NOT NULL,
    resposta TEXT,
    datacriacao TIMESTAMP
);

CREATE TABLE cbleitura (
    id SERIAL PRIMARY KEY,
    objetoid INTEGER NOT NULL,
    objetocolab VARCHAR(50),
    usuarioid INTEGER NOT NULL,
    leitura BOOLEAN NOT NULL DEFAULT FALSE
);

-- Attachments of a request (idresposta empty) or of one of its answers.
CREATE TABLE cbanexos (
    id SERIAL PRIMARY KEY,
    idrequisicao INTEGER NOT NULL,
    idresposta INTEGER,
    nome VARCHAR(500),
    extensao VARCHAR(50),
    binario BYTEA,
    datacriacao TIMESTAMP
);

-- Arguments: the channel, the payload's table key, the column holding the request id.
CREATE FUNCTION cbnotificarcolab() RETURNS trigger AS $$
BEGIN
    PERFORM pg_notify(TG_ARGV[0], json_build_object(TG_ARGV[1], TG_ARGV[1], 'action', TG_OP, 'data', to_jsonb(NEW)->TG_ARGV[2])::text);
    RETURN NEW;
END;
$$ LANGUAGE plpgsql;

CREATE TRIGGER cbrequisicoes_notificar AFTER UPDATE ON cbrequisicoes
    FOR EACH ROW EXECUTE FUNCTION cbnotificarcolab('atualizarequisicao', 'cbrequisicoes', 'id');
CREATE TRIGGER cbrelacaorequisicoes_notificar AFTER INSERT ON cbrelacaorequisicoes
    FOR EACH ROW EXECUTE FUNCTION cbnotificarcolab('atualizarequisicao', 'cbrequisicoes', 'idrequisicao');
CREATE TRIGGER cbrespostas_notificar AFTER INSERT ON cbrespostas
    FOR EACH ROW EXECUTE FUNCTION cbnotificarcolab('atualizaresposta', 'cbrespostas', 'idrequisicao');
