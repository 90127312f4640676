-- The Caseboard base on PostgreSQL: the cb* tables and columns that the DAL's SQL reads and writes.
-- Each entity or link model also has its own table (named by the model), made when the model is.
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

-- The link with the model tables of its two entities, as LigacaoDAL reads it.
CREATE VIEW vwligacoes AS SELECT a.*, b.nometabela AS tabelaentidadea, c.nometabela AS tabelaentidadeb
    FROM cbligacoes a LEFT JOIN cbentidades b ON a.entidadeaid = b.id LEFT JOIN cbentidades c ON a.entidadebid = c.id;

CREATE TABLE cbsegmentacaoentidade (
    entidadeid INTEGER NOT NULL,
    grupoid INTEGER NOT NULL,
    naovisualizar BOOLEAN NOT NULL DEFAULT FALSE,
    naoalterar BOOLEAN NOT NULL DEFAULT FALSE,
    naoremover BOOLEAN NOT NULL DEFAULT FALSE,
    datacriacao TIMESTAMP,
    usuarioidcriacao INTEGER,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER
);

CREATE TABLE cbsegmentacaoligacao (
    ligacaoid INTEGER NOT NULL,
    grupoid INTEGER NOT NULL,
    naovisualizar BOOLEAN NOT NULL DEFAULT FALSE,
    naoalterar BOOLEAN NOT NULL DEFAULT FALSE,
    naoremover BOOLEAN NOT NULL DEFAULT FALSE,
    datacriacao TIMESTAMP,
    usuarioidcriacao INTEGER,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER
);

CREATE TABLE cbconjunto (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    pastausuarioid INTEGER,
    nome VARCHAR(200) NOT NULL,
    publico BOOLEAN NOT NULL DEFAULT FALSE,
    editavel BOOLEAN NOT NULL DEFAULT FALSE
);

CREATE TABLE cbconjunto_entidade (
    conjuntoid INTEGER NOT NULL,
    entidadeid INTEGER NOT NULL,
    datadefinicao TIMESTAMP,
    nometabela VARCHAR(100)
);

CREATE TABLE cbconjunto_ligacao (
    conjuntoid INTEGER NOT NULL,
    ligacaoid INTEGER NOT NULL,
    datadefinicao TIMESTAMP,
    nometabela VARCHAR(100)
);

-- Older object tables that EntidadeDAL still reads and updates (the link list, object names, alerts, object segmentation).
CREATE TABLE cbobjeto (
    id SERIAL PRIMARY KEY,
    nometabela VARCHAR(100)
);

CREATE TABLE cblink (
    entidadea INTEGER,
    entidadeb INTEGER,
    nometabela VARCHAR(100)
);

CREATE TABLE cbalerta (
    objetoid INTEGER
);

CREATE TABLE cbalertadefinicao (
    objetoid INTEGER
);

CREATE TABLE cbsegmentacaoobjeto (
    objetoid INTEGER NOT NULL,
    grupoid INTEGER NOT NULL,
    naovisualizar BOOLEAN NOT NULL DEFAULT FALSE
);

-- Users, groups, directory users, error log, model and parameters.
CREATE TABLE cbusuario (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    login VARCHAR(100) NOT NULL,
    nomecompleto VARCHAR(200),
    descricao VARCHAR(500),
    email VARCHAR(200),
    celularsms VARCHAR(50),
    senha VARCHAR(500),
    inativo INTEGER NOT NULL DEFAULT 0,
    administrador INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE cbgrupo (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    nome VARCHAR(200) NOT NULL
);

CREATE TABLE cbgrupo_usuario (
    grupoid INTEGER NOT NULL,
    usuarioid INTEGER NOT NULL,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL
);

CREATE TABLE cbusuario_ad (
    usuarioid INTEGER,
    login VARCHAR(100),
    nome VARCHAR(200),
    email VARCHAR(200),
    telefone VARCHAR(50),
    grupoid INTEGER,
    ultimologin TIMESTAMP
);

CREATE TABLE cblogerro (
    id SERIAL PRIMARY KEY,
    data TIMESTAMP NOT NULL,
    usuarioid INTEGER,
    funcionalidadeid INTEGER,
    descricao TEXT,
    codigo VARCHAR(100)
);

CREATE TABLE cbmodelo (
    id SERIAL PRIMARY KEY,
    versao INTEGER NOT NULL,
    nome VARCHAR(200) NOT NULL,
    descricao TEXT,
    arquivo BYTEA,
    icones BYTEA,
    idguid VARCHAR(50)
);

CREATE TABLE cbparametros (
    id SERIAL PRIMARY KEY,
    nome VARCHAR(200),
    valor TEXT
);

-- Files kept for an object, and who a tool's file is shared with (ArquivoDAL).
CREATE TABLE cbarquivo (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP,
    objetoid BIGINT,
    binario BYTEA,
    extensao VARCHAR(50),
    nome VARCHAR(500),
    txt TEXT
);

CREATE TABLE cbsegmentacaoarquivo (
    arquivoid INTEGER NOT NULL,
    usuariogrupo INTEGER NOT NULL,
    tiposegmentacao INTEGER NOT NULL,
    tipoarquivo INTEGER NOT NULL
);

-- The user's folders, and the files each tool saves in them.
CREATE TABLE cbpastasusuario (
    pastaid SERIAL PRIMARY KEY,
    pastapaiid INTEGER,
    usuarioid INTEGER,
    nome VARCHAR(200)
);

CREATE TABLE cbboard (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    pastaid INTEGER,
    nome VARCHAR(200),
    canvas BYTEA,
    publico BOOLEAN NOT NULL DEFAULT FALSE,
    editavel BOOLEAN NOT NULL DEFAULT FALSE
);

CREATE TABLE cbmapa (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    pastaid INTEGER,
    nome VARCHAR(200),
    mapa BYTEA,
    publico BOOLEAN NOT NULL DEFAULT FALSE,
    editavel BOOLEAN NOT NULL DEFAULT FALSE
);

CREATE TABLE cbgrafico (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    pastaid INTEGER,
    nome VARCHAR(200),
    grafico BYTEA,
    publico BOOLEAN NOT NULL DEFAULT FALSE,
    editavel BOOLEAN NOT NULL DEFAULT FALSE
);

CREATE TABLE cbpesquisavisual (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    pastaid INTEGER,
    nome VARCHAR(200),
    pesquisavisual BYTEA,
    publico BOOLEAN NOT NULL DEFAULT FALSE,
    editavel BOOLEAN NOT NULL DEFAULT FALSE
);

CREATE TABLE cbpesquisavisualpontuada (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    pastaid INTEGER,
    nome VARCHAR(200),
    pesquisavisual BYTEA,
    publico BOOLEAN NOT NULL DEFAULT FALSE,
    editavel BOOLEAN NOT NULL DEFAULT FALSE
);

CREATE TABLE cbbasesintegradas (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    pastaid INTEGER,
    nome VARCHAR(200),
    confbasesintegradas BYTEA,
    configuracaopublica BOOLEAN NOT NULL DEFAULT FALSE,
    configuracaoeditavel BOOLEAN NOT NULL DEFAULT FALSE,
    buscavisualpublica BOOLEAN NOT NULL DEFAULT FALSE
);

CREATE TABLE cbwebservice (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    pastaid INTEGER,
    nome VARCHAR(200),
    confwebservice BYTEA,
    configuracaopublica BOOLEAN NOT NULL DEFAULT FALSE,
    configuracaoeditavel BOOLEAN NOT NULL DEFAULT FALSE,
    buscavisualpublica BOOLEAN NOT NULL DEFAULT FALSE
);

-- BuscaVisualProxyDAL and ProxyWSDAL write their flags as the characters '1' and '0'.
CREATE TABLE cbbuscavisualproxy (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    pastaid INTEGER NOT NULL DEFAULT 0,
    nome VARCHAR(200),
    buscavisual BYTEA,
    publico CHAR(1) NOT NULL DEFAULT '0',
    editavel CHAR(1) NOT NULL DEFAULT '0'
);

CREATE TABLE cbproxyws (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP NOT NULL,
    usuarioidcriacao INTEGER NOT NULL,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    nome VARCHAR(200),
    confproxy BYTEA,
    configuracaopublica CHAR(1) NOT NULL DEFAULT '0',
    buscavisualpublica CHAR(1) NOT NULL DEFAULT '0'
);

-- Phone operations (OperacaoTelefonicaDAL); its Oracle branch names the folders and relations cboperacoes_pastas and cboperacoestel_relacoesenvolvimento.
CREATE TABLE cboperacoestel_pastas (
    pastaid SERIAL PRIMARY KEY,
    pastapaiid INTEGER,
    usuarioid INTEGER,
    nome VARCHAR(200)
);

CREATE TABLE cboperacoes_pastas (
    pastaid SERIAL PRIMARY KEY,
    pastapaiid INTEGER,
    usuarioid INTEGER,
    nome VARCHAR(200)
);

CREATE TABLE cboperacoestel_relacoespasta (
    id SERIAL PRIMARY KEY,
    operacaoid INTEGER NOT NULL,
    pastaid INTEGER
);

CREATE TABLE cboperacoestel_status (
    id SERIAL PRIMARY KEY,
    operacaoid INTEGER NOT NULL,
    status INTEGER,
    datahora TIMESTAMP,
    usuarioidalteracao INTEGER
);

CREATE TABLE cboperacoestel_casorelacionado (
    id SERIAL PRIMARY KEY,
    operacaoid INTEGER NOT NULL,
    casoid INTEGER
);

CREATE TABLE cboperacoestel_envolvimento (
    id SERIAL PRIMARY KEY,
    operacaoid INTEGER NOT NULL,
    entidadeid INTEGER,
    tipoenvolvimento INTEGER
);

CREATE TABLE cboperacoestel_relacaoenvolvimento (
    id SERIAL PRIMARY KEY,
    operacaoid INTEGER NOT NULL,
    entidadeid INTEGER,
    entidaderelacaoid INTEGER
);

CREATE TABLE cboperacoestel_relacoesenvolvimento (
    id SERIAL PRIMARY KEY,
    operacaoid INTEGER NOT NULL,
    entidadeid INTEGER,
    entidaderelacaoid INTEGER
);

CREATE TABLE cboperacoestel_entidadesimportadas (
    id SERIAL PRIMARY KEY,
    operacaoid INTEGER NOT NULL,
    entidadeid INTEGER
);

CREATE TABLE cboperacoestel_ligacoesimportadas (
    id SERIAL PRIMARY KEY,
    operacaoid INTEGER NOT NULL,
    ligacaoid INTEGER
);

CREATE TABLE cbworkflow_fluxocaso (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    fluxocaso BYTEA,
    subfluxo BOOLEAN NOT NULL DEFAULT FALSE,
    idsubfluxo INTEGER
);

CREATE TABLE cbworkflow_statuscaso (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    status INTEGER NOT NULL,
    dataalteracao TIMESTAMP
);

CREATE TABLE cbworkflow_processos (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    idtarefa INTEGER NOT NULL,
    automatico BOOLEAN NOT NULL DEFAULT FALSE,
    nome VARCHAR(200),
    descricao TEXT,
    status INTEGER,
    prazo DOUBLE PRECISION,
    periodo INTEGER,
    prazonotificar DOUBLE PRECISION,
    periodonotificar INTEGER,
    tipo INTEGER,
    tipoequipe INTEGER,
    tipotarefa INTEGER,
    tipogateway INTEGER,
    data_horainicio TIMESTAMP,
    data_horanotificar TIMESTAMP,
    data_horafimprevisto TIMESTAMP,
    data_horafim TIMESTAMP,
    datacriacao TIMESTAMP,
    usuarioidcriacao INTEGER,
    definicaosubfluxo INTEGER,
    idmodelosubfluxo INTEGER,
    atributos BYTEA,
    prioridade INTEGER,
    identidade INTEGER,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER
);

CREATE TABLE cbworkflow (
    id SERIAL PRIMARY KEY,
    nome VARCHAR(200),
    pastaid INTEGER,
    estrutura_xaml BYTEA,
    publico BOOLEAN,
    editavel BOOLEAN,
    usuarioidcriacao INTEGER,
    datacriacao TIMESTAMP,
    usuarioidalteracao INTEGER,
    dataalteracao TIMESTAMP
);

CREATE TABLE cbworkflow_node_sequencia (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    idtarefa INTEGER NOT NULL,
    idnodeantecessor INTEGER,
    idnodesucessor INTEGER
);

CREATE TABLE cbworkflow_tarefausuario (
    id SERIAL PRIMARY KEY,
    id_caso INTEGER,
    id_tarefa INTEGER,
    usuarioid INTEGER,
    equipeid INTEGER,
    status INTEGER
);

CREATE TABLE cbequipe_workflow (
    id SERIAL PRIMARY KEY,
    nome VARCHAR(200),
    descricao TEXT,
    tipo INTEGER
);

CREATE TABLE cbintegrantes_workflow (
    id SERIAL PRIMARY KEY,
    id_ator INTEGER NOT NULL,
    usuarioid INTEGER,
    lider BOOLEAN NOT NULL DEFAULT FALSE,
    nome VARCHAR(200),
    email VARCHAR(200),
    telefone VARCHAR(50),
    funcao VARCHAR(200),
    descricao TEXT,
    tipo INTEGER
);

CREATE TABLE cbworkflow_mensagem (
    id SERIAL PRIMARY KEY,
    mensagem TEXT,
    usuarioid INTEGER,
    usuarioiddestinatario INTEGER,
    idcaso INTEGER,
    datahora TIMESTAMP,
    datahoraleitura TIMESTAMP
);

-- Fingerprints (DigitalDAL): the template with its image, and the attribute of the entity or link that holds it.
CREATE TABLE cbdigital_templates (
    id SERIAL PRIMARY KEY,
    datacriacao TIMESTAMP,
    usuarioidcriacao INTEGER,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    imagem BYTEA,
    nomearquivo VARCHAR(500),
    caminhocompleto VARCHAR(1000),
    template BYTEA
);

CREATE TABLE cbdigital (
    id BIGSERIAL PRIMARY KEY,
    idtemplate INTEGER,
    idobjeto INTEGER,
    nomeatributo VARCHAR(200),
    tipoobjeto INTEGER,
    imagem BYTEA
);

-- Face photos (FotoFaceDAL): the photo, then one row per face found in it with its 128-value descriptor f001..f128.
CREATE TABLE cbfotoface (
    id SERIAL PRIMARY KEY,
    foto BYTEA,
    datacriacao TIMESTAMP,
    usuarioidcriacao INTEGER,
    dataalteracao TIMESTAMP,
    usuarioidalteracao INTEGER,
    nomearquivo VARCHAR(500)
);

DO $$ BEGIN
    EXECUTE 'CREATE TABLE cbfaces (id SERIAL PRIMARY KEY, idfotoface INTEGER, idobjeto INTEGER, nomeatributo VARCHAR(200), tipoobjeto INTEGER, foto BYTEA, '
        || (SELECT string_agg(format('f%s REAL', lpad(i::text, 3, '0')), ', ' ORDER BY i) FROM generate_series(1, 128) i) || ')';
END $$;

-- The stored faces like a face given as its descriptor ('v1|v2|...|v128'), as FotoFaceDAL.GetComparacaoComBancoDeFotos
-- calls it: distancia is the Euclidean distance between the descriptors (soma its square), and a face is like it when
-- 1 - distancia is above corte (a fraction); metrica is that similarity in percent. The most alike come first.
CREATE FUNCTION fnfotoface_calcula_metrica(features TEXT, corte DOUBLE PRECISION)
RETURNS TABLE (idface INTEGER, metrica DOUBLE PRECISION, distancia DOUBLE PRECISION, soma DOUBLE PRECISION, fotoface BYTEA)
LANGUAGE sql STABLE AS $$
    SELECT f.id, (1 - sqrt(d.soma)) * 100, sqrt(d.soma), d.soma, f.foto
    FROM cbfaces f
    CROSS JOIN LATERAL (
        SELECT sum((c.value::DOUBLE PRECISION - p.v) ^ 2) AS soma
        FROM jsonb_each_text(to_jsonb(f)) c
        JOIN unnest(string_to_array(features, '|')::DOUBLE PRECISION[]) WITH ORDINALITY p(v, n) ON c.key = 'f' || lpad(p.n::text, 3, '0')
    ) d
    WHERE 1 - sqrt(d.soma) > corte
    ORDER BY d.soma
$$;

-- Case manager (WorkFlowDAL): the rest of the workflow tables.
CREATE TABLE cbworkflow_log_tarefas (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    idtarefa INTEGER,
    descricao TEXT,
    usuarioid INTEGER,
    data TIMESTAMP
);

CREATE TABLE cbworkflow_notificacao (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER,
    idtarefa INTEGER,
    usuarioid INTEGER,
    tipo INTEGER,
    descricao TEXT,
    datahora TIMESTAMP,
    datahoraleitura TIMESTAMP
);

CREATE TABLE cbworkflow_solicitacoes (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER,
    idtarefa INTEGER,
    solicitacao TEXT,
    usuarioid INTEGER,
    tipo INTEGER,
    prazo DOUBLE PRECISION,
    periodo INTEGER,
    executado BOOLEAN NOT NULL DEFAULT FALSE,
    leitura BOOLEAN NOT NULL DEFAULT FALSE,
    datacriacao TIMESTAMP,
    usuarioidalteracao INTEGER,
    dataalteracao TIMESTAMP
);

-- The NOTIFYs that App LISTENs for on this base: a new notice, request or chat message, on the channel given, with
-- payload {"<table>": "<table>", "action": "INSERT", "data": the new row}.
CREATE FUNCTION cbnotificarcaso() RETURNS trigger AS $$
BEGIN
    PERFORM pg_notify(TG_ARGV[0], json_build_object(TG_TABLE_NAME, TG_TABLE_NAME, 'action', TG_OP, 'data', to_jsonb(NEW))::text);
    RETURN NEW;
END;
$$ LANGUAGE plpgsql;

CREATE TRIGGER cbworkflow_notificacao_notificar AFTER INSERT ON cbworkflow_notificacao
    FOR EACH ROW EXECUTE FUNCTION cbnotificarcaso('datanotificacao');
CREATE TRIGGER cbworkflow_solicitacoes_notificar AFTER INSERT ON cbworkflow_solicitacoes
    FOR EACH ROW EXECUTE FUNCTION cbnotificarcaso('datasolicitacao');
CREATE TRIGGER cbworkflow_mensagem_notificar AFTER INSERT ON cbworkflow_mensagem
    FOR EACH ROW EXECUTE FUNCTION cbnotificarcaso('datachange');

CREATE TABLE cbworkflow_comentarios (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    idtarefa INTEGER,
    comentario TEXT,
    usuarioidcriacao INTEGER,
    datacriacao TIMESTAMP
);

CREATE TABLE cbworkflow_conclusaoequipe (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    idequipe INTEGER NOT NULL
);

CREATE TABLE cbworkflow_arquivo (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    idtarefa INTEGER,
    iddocumento INTEGER,
    idarquivo INTEGER
);

CREATE TABLE cbworkflow_entidadearquivo (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    idarquivo INTEGER,
    entidadeid INTEGER,
    usuarioid INTEGER,
    datahora TIMESTAMP
);

CREATE TABLE cbworkflow_envolvimento (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    entidadeid INTEGER,
    ligacaoid INTEGER,
    tipo INTEGER
);

CREATE TABLE cbworkflow_pastas (
    id SERIAL PRIMARY KEY,
    id_pasta_pai INTEGER,
    nome VARCHAR(200)
);

CREATE TABLE cbworkflow_selecao_gateway (
    id SERIAL PRIMARY KEY,
    casoid INTEGER NOT NULL,
    gatewayid INTEGER,
    tarefaid INTEGER
);

CREATE TABLE cbworkflow_tarefa_documentos (
    id SERIAL PRIMARY KEY,
    idcaso INTEGER NOT NULL,
    idtarefa INTEGER,
    idtipodocumento INTEGER,
    nome VARCHAR(200),
    descricao TEXT,
    diretorio VARCHAR(1000),
    quantidade INTEGER
);

-- A model's tasks (tipo is the TipoTarefa name) and the documents each consumes or produces, of the types in cbdocs_workflow.
CREATE TABLE cbnode_workflow (
    id SERIAL PRIMARY KEY,
    nome VARCHAR(200),
    descricao TEXT,
    tipo VARCHAR(50),
    id_equipe INTEGER,
    pastaid INTEGER,
    id_modelo INTEGER,
    prazo INTEGER,
    usuarioidcriacao INTEGER,
    datacriacao TIMESTAMP
);

CREATE TABLE cbdocs_node (
    id SERIAL PRIMARY KEY,
    id_node INTEGER,
    id_tipo_doc INTEGER,
    nome VARCHAR(200),
    descricao TEXT,
    quantidade INTEGER,
    pastaid INTEGER
);

CREATE TABLE cbdocs_workflow (
    id SERIAL PRIMARY KEY,
    tipo VARCHAR(200),
    extensao VARCHAR(50)
);

-- Colab (ColabDAL): its tables as the analysis base holds them; the Colab base itself is colab.postgres.sql.
CREATE TABLE cbusuarios (
    id SERIAL PRIMARY KEY,
    usuario TEXT
);

CREATE TABLE cbparceiros (
    id SERIAL PRIMARY KEY,
    nome VARCHAR(200)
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
