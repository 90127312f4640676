-- The Colab base (shared intelligence base) on PostgreSQL: the requests, their addressees, the answers and the read
-- marks that ColabDAL writes (its audit log is cblog, as in caseboard.postgres.sql). The triggers send the NOTIFY
-- that App.TaskColab LISTENs for: "atualizarequisicao" when a request gets its addressees (action INSERT) or changes
-- (UPDATE), "atualizaresposta" when a request is answered; payload {"<table>": "<table>", "action": ..., "data": request id}.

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
