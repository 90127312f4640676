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

CREATE TABLE cbentidades (
    id INT AUTO_INCREMENT PRIMARY KEY,
    nometabela VARCHAR(100) NOT NULL,
    hash VARCHAR(100)
);

CREATE TABLE cbligacoes (
    id INT AUTO_INCREMENT PRIMARY KEY,
    nometabela VARCHAR(100) NOT NULL,
    entidadeaid INT NOT NULL,
    entidadebid INT NOT NULL,
    hash VARCHAR(100)
);

-- The link with the model tables of its two entities, as LigacaoDAL reads it.
CREATE VIEW vwligacoes AS SELECT a.*, b.nometabela AS tabelaentidadea, c.nometabela AS tabelaentidadeb
    FROM cbligacoes a LEFT JOIN cbentidades b ON a.entidadeaid = b.id LEFT JOIN cbentidades c ON a.entidadebid = c.id;

CREATE TABLE cbsegmentacaoentidade (
    entidadeid INT NOT NULL,
    grupoid INT NOT NULL,
    naovisualizar TINYINT NOT NULL DEFAULT 0,
    naoalterar TINYINT NOT NULL DEFAULT 0,
    naoremover TINYINT NOT NULL DEFAULT 0,
    datacriacao DATETIME,
    usuarioidcriacao INT,
    dataalteracao DATETIME,
    usuarioidalteracao INT
);

CREATE TABLE cbsegmentacaoligacao (
    ligacaoid INT NOT NULL,
    grupoid INT NOT NULL,
    naovisualizar TINYINT NOT NULL DEFAULT 0,
    naoalterar TINYINT NOT NULL DEFAULT 0,
    naoremover TINYINT NOT NULL DEFAULT 0,
    datacriacao DATETIME,
    usuarioidcriacao INT,
    dataalteracao DATETIME,
    usuarioidalteracao INT
);

CREATE TABLE cbconjunto (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    pastausuarioid INT,
    nome VARCHAR(200) NOT NULL,
    publico TINYINT NOT NULL DEFAULT 0,
    editavel TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE cbconjunto_entidade (
    conjuntoid INT NOT NULL,
    entidadeid INT NOT NULL,
    datadefinicao DATETIME,
    nometabela VARCHAR(100)
);

CREATE TABLE cbconjunto_ligacao (
    conjuntoid INT NOT NULL,
    ligacaoid INT NOT NULL,
    datadefinicao DATETIME,
    nometabela VARCHAR(100)
);

-- Fingerprints (DigitalDAL): the template with its image, and the attribute of the entity or link that holds it.
CREATE TABLE cbdigital_templates (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME,
    usuarioidcriacao INT,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    imagem LONGBLOB,
    nomearquivo VARCHAR(500),
    caminhocompleto VARCHAR(1000),
    template LONGBLOB
);

CREATE TABLE cbdigital (
    id BIGINT AUTO_INCREMENT PRIMARY KEY,
    idtemplate INT,
    idobjeto INT,
    nomeatributo VARCHAR(200),
    tipoobjeto INT,
    imagem LONGBLOB
);

-- Face photos (FotoFaceDAL): the photo, then one row per face found in it with its 128-value descriptor f001..f128.
CREATE TABLE cbfotoface (
    id INT AUTO_INCREMENT PRIMARY KEY,
    foto LONGBLOB,
    datacriacao DATETIME,
    usuarioidcriacao INT,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    nomearquivo VARCHAR(500)
);

CREATE TABLE cbfaces (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idfotoface INT,
    idobjeto INT,
    nomeatributo VARCHAR(200),
    tipoobjeto INT,
    foto LONGBLOB,
    f001 FLOAT, f002 FLOAT, f003 FLOAT, f004 FLOAT, f005 FLOAT, f006 FLOAT, f007 FLOAT, f008 FLOAT,
    f009 FLOAT, f010 FLOAT, f011 FLOAT, f012 FLOAT, f013 FLOAT, f014 FLOAT, f015 FLOAT, f016 FLOAT,
    f017 FLOAT, f018 FLOAT, f019 FLOAT, f020 FLOAT, f021 FLOAT, f022 FLOAT, f023 FLOAT, f024 FLOAT,
    f025 FLOAT, f026 FLOAT, f027 FLOAT, f028 FLOAT, f029 FLOAT, f030 FLOAT, f031 FLOAT, f032 FLOAT,
    f033 FLOAT, f034 FLOAT, f035 FLOAT, f036 FLOAT, f037 FLOAT, f038 FLOAT, f039 FLOAT, f040 FLOAT,
    f041 FLOAT, f042 FLOAT, f043 FLOAT, f044 FLOAT, f045 FLOAT, f046 FLOAT, f047 FLOAT, f048 FLOAT,
    f049 FLOAT, f050 FLOAT, f051 FLOAT, f052 FLOAT, f053 FLOAT, f054 FLOAT, f055 FLOAT, f056 FLOAT,
    f057 FLOAT, f058 FLOAT, f059 FLOAT, f060 FLOAT, f061 FLOAT, f062 FLOAT, f063 FLOAT, f064 FLOAT,
    f065 FLOAT, f066 FLOAT, f067 FLOAT, f068 FLOAT, f069 FLOAT, f070 FLOAT, f071 FLOAT, f072 FLOAT,
    f073 FLOAT, f074 FLOAT, f075 FLOAT, f076 FLOAT, f077 FLOAT, f078 FLOAT, f079 FLOAT, f080 FLOAT,
    f081 FLOAT, f082 FLOAT, f083 FLOAT, f084 FLOAT, f085 FLOAT, f086 FLOAT, f087 FLOAT, f088 FLOAT,
    f089 FLOAT, f090 FLOAT, f091 FLOAT, f092 FLOAT, f093 FLOAT, f094 FLOAT, f095 FLOAT, f096 FLOAT,
    f097 FLOAT, f098 FLOAT, f099 FLOAT, f100 FLOAT, f101 FLOAT, f102 FLOAT, f103 FLOAT, f104 FLOAT,
    f105 FLOAT, f106 FLOAT, f107 FLOAT, f108 FLOAT, f109 FLOAT, f110 FLOAT, f111 FLOAT, f112 FLOAT,
    f113 FLOAT, f114 FLOAT, f115 FLOAT, f116 FLOAT, f117 FLOAT, f118 FLOAT, f119 FLOAT, f120 FLOAT,
    f121 FLOAT, f122 FLOAT, f123 FLOAT, f124 FLOAT, f125 FLOAT, f126 FLOAT, f127 FLOAT, f128 FLOAT
);

-- Older object tables that EntidadeDAL still reads and updates (the link list, object names, alerts, object segmentation).
CREATE TABLE cbobjeto (
    id INT AUTO_INCREMENT PRIMARY KEY,
    nometabela VARCHAR(100)
);

CREATE TABLE cblink (
    entidadea INT,
    entidadeb INT,
    nometabela VARCHAR(100)
);

CREATE TABLE cbalerta (
    objetoid INT
);

CREATE TABLE cbalertadefinicao (
    objetoid INT
);

CREATE TABLE cbsegmentacaoobjeto (
    objetoid INT NOT NULL,
    grupoid INT NOT NULL,
    naovisualizar TINYINT NOT NULL DEFAULT 0
);

-- Groups, directory users, error log, model and parameters.
CREATE TABLE cbgrupo (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    nome VARCHAR(200) NOT NULL
);

CREATE TABLE cbusuario_ad (
    usuarioid INT,
    login VARCHAR(100),
    nome VARCHAR(200),
    email VARCHAR(200),
    telefone VARCHAR(50),
    grupoid INT,
    ultimologin DATETIME
);

CREATE TABLE cblogerro (
    id INT AUTO_INCREMENT PRIMARY KEY,
    data DATETIME NOT NULL,
    usuarioid INT,
    funcionalidadeid INT,
    descricao TEXT,
    codigo VARCHAR(100)
);

CREATE TABLE cbmodelo (
    id INT AUTO_INCREMENT PRIMARY KEY,
    versao INT NOT NULL,
    nome VARCHAR(200) NOT NULL,
    descricao TEXT,
    arquivo LONGBLOB,
    icones LONGBLOB,
    idguid VARCHAR(50)
);

CREATE TABLE cbparametros (
    id INT AUTO_INCREMENT PRIMARY KEY,
    nome VARCHAR(200),
    valor TEXT
);

-- Files kept for an object, and who a tool's file is shared with (ArquivoDAL).
CREATE TABLE cbarquivo (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME,
    objetoid BIGINT,
    binario LONGBLOB,
    extensao VARCHAR(50),
    nome VARCHAR(500),
    txt TEXT
);

CREATE TABLE cbsegmentacaoarquivo (
    arquivoid INT NOT NULL,
    usuariogrupo INT NOT NULL,
    tiposegmentacao INT NOT NULL,
    tipoarquivo INT NOT NULL
);

-- The user's folders, and the files each tool saves in them.
CREATE TABLE cbpastasusuario (
    pastaid INT AUTO_INCREMENT PRIMARY KEY,
    pastapaiid INT,
    usuarioid INT,
    nome VARCHAR(200)
);

CREATE TABLE cbboard (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    pastaid INT,
    nome VARCHAR(200),
    canvas LONGBLOB,
    publico TINYINT NOT NULL DEFAULT 0,
    editavel TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE cbmapa (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    pastaid INT,
    nome VARCHAR(200),
    mapa LONGBLOB,
    publico TINYINT NOT NULL DEFAULT 0,
    editavel TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE cbgrafico (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    pastaid INT,
    nome VARCHAR(200),
    grafico LONGBLOB,
    publico TINYINT NOT NULL DEFAULT 0,
    editavel TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE cbpesquisavisual (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    pastaid INT,
    nome VARCHAR(200),
    pesquisavisual LONGBLOB,
    publico TINYINT NOT NULL DEFAULT 0,
    editavel TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE cbpesquisavisualpontuada (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    pastaid INT,
    nome VARCHAR(200),
    pesquisavisual LONGBLOB,
    publico TINYINT NOT NULL DEFAULT 0,
    editavel TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE cbbasesintegradas (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    pastaid INT,
    nome VARCHAR(200),
    confbasesintegradas LONGBLOB,
    configuracaopublica TINYINT NOT NULL DEFAULT 0,
    configuracaoeditavel TINYINT NOT NULL DEFAULT 0,
    buscavisualpublica TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE cbwebservice (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    pastaid INT,
    nome VARCHAR(200),
    confwebservice LONGBLOB,
    configuracaopublica TINYINT NOT NULL DEFAULT 0,
    configuracaoeditavel TINYINT NOT NULL DEFAULT 0,
    buscavisualpublica TINYINT NOT NULL DEFAULT 0
);

-- BuscaVisualProxyDAL and ProxyWSDAL write their flags as the characters '1' and '0'.
CREATE TABLE cbbuscavisualproxy (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    pastaid INT NOT NULL DEFAULT 0,
    nome VARCHAR(200),
    buscavisual LONGBLOB,
    publico CHAR(1) NOT NULL DEFAULT '0',
    editavel CHAR(1) NOT NULL DEFAULT '0'
);

CREATE TABLE cbproxyws (
    id INT AUTO_INCREMENT PRIMARY KEY,
    datacriacao DATETIME NOT NULL,
    usuarioidcriacao INT NOT NULL,
    dataalteracao DATETIME,
    usuarioidalteracao INT,
    nome VARCHAR(200),
    confproxy LONGBLOB,
    configuracaopublica CHAR(1) NOT NULL DEFAULT '0',
    buscavisualpublica CHAR(1) NOT NULL DEFAULT '0'
);

-- Phone operations (OperacaoTelefonicaDAL); its Oracle branch names the folders and relations cboperacoes_pastas and cboperacoestel_relacoesenvolvimento.
CREATE TABLE cboperacoestel_pastas (
    pastaid INT AUTO_INCREMENT PRIMARY KEY,
    pastapaiid INT,
    usuarioid INT,
    nome VARCHAR(200)
);

CREATE TABLE cboperacoes_pastas (
    pastaid INT AUTO_INCREMENT PRIMARY KEY,
    pastapaiid INT,
    usuarioid INT,
    nome VARCHAR(200)
);

CREATE TABLE cboperacoestel_relacoespasta (
    id INT AUTO_INCREMENT PRIMARY KEY,
    operacaoid INT NOT NULL,
    pastaid INT
);

CREATE TABLE cboperacoestel_status (
    id INT AUTO_INCREMENT PRIMARY KEY,
    operacaoid INT NOT NULL,
    status INT,
    datahora DATETIME,
    usuarioidalteracao INT
);

CREATE TABLE cboperacoestel_casorelacionado (
    id INT AUTO_INCREMENT PRIMARY KEY,
    operacaoid INT NOT NULL,
    casoid INT
);

CREATE TABLE cboperacoestel_envolvimento (
    id INT AUTO_INCREMENT PRIMARY KEY,
    operacaoid INT NOT NULL,
    entidadeid INT,
    tipoenvolvimento INT
);

CREATE TABLE cboperacoestel_relacaoenvolvimento (
    id INT AUTO_INCREMENT PRIMARY KEY,
    operacaoid INT NOT NULL,
    entidadeid INT,
    entidaderelacaoid INT
);

CREATE TABLE cboperacoestel_relacoesenvolvimento (
    id INT AUTO_INCREMENT PRIMARY KEY,
    operacaoid INT NOT NULL,
    entidadeid INT,
    entidaderelacaoid INT
);

CREATE TABLE cboperacoestel_entidadesimportadas (
    id INT AUTO_INCREMENT PRIMARY KEY,
    operacaoid INT NOT NULL,
    entidadeid INT
);

CREATE TABLE cboperacoestel_ligacoesimportadas (
    id INT AUTO_INCREMENT PRIMARY KEY,
    operacaoid INT NOT NULL,
    ligacaoid INT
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

-- Case manager (WorkFlowDAL): the models, each case's flow, status, tasks and their sequence, users, teams and messages.
CREATE TABLE cbworkflow (
    id INT AUTO_INCREMENT PRIMARY KEY,
    nome VARCHAR(200),
    pastaid INT,
    estrutura_xaml LONGBLOB,
    publico BOOLEAN,
    editavel BOOLEAN,
    usuarioidcriacao INT,
    datacriacao DATETIME,
    usuarioidalteracao INT,
    dataalteracao DATETIME
);

CREATE TABLE cbworkflow_fluxocaso (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    fluxocaso LONGBLOB,
    subfluxo BOOLEAN NOT NULL DEFAULT FALSE,
    idsubfluxo INT
);

CREATE TABLE cbworkflow_statuscaso (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    status INT NOT NULL,
    dataalteracao DATETIME
);

CREATE TABLE cbworkflow_processos (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    idtarefa INT NOT NULL,
    automatico BOOLEAN NOT NULL DEFAULT FALSE,
    nome VARCHAR(200),
    descricao TEXT,
    status INT,
    prazo DOUBLE,
    periodo INT,
    prazonotificar DOUBLE,
    periodonotificar INT,
    tipo INT,
    tipoequipe INT,
    tipotarefa INT,
    tipogateway INT,
    data_horainicio DATETIME,
    data_horanotificar DATETIME,
    data_horafimprevisto DATETIME,
    data_horafim DATETIME,
    datacriacao DATETIME,
    usuarioidcriacao INT,
    definicaosubfluxo INT,
    idmodelosubfluxo INT,
    atributos LONGBLOB,
    prioridade INT,
    identidade INT,
    dataalteracao DATETIME,
    usuarioidalteracao INT
);

CREATE TABLE cbworkflow_node_sequencia (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    idtarefa INT NOT NULL,
    idnodeantecessor INT,
    idnodesucessor INT
);

CREATE TABLE cbworkflow_tarefausuario (
    id INT AUTO_INCREMENT PRIMARY KEY,
    id_caso INT,
    id_tarefa INT,
    usuarioid INT,
    equipeid INT,
    status INT
);

CREATE TABLE cbequipe_workflow (
    id INT AUTO_INCREMENT PRIMARY KEY,
    nome VARCHAR(200),
    descricao TEXT,
    tipo INT
);

CREATE TABLE cbintegrantes_workflow (
    id INT AUTO_INCREMENT PRIMARY KEY,
    id_ator INT NOT NULL,
    usuarioid INT,
    lider BOOLEAN NOT NULL DEFAULT FALSE,
    nome VARCHAR(200),
    email VARCHAR(200),
    telefone VARCHAR(50),
    funcao VARCHAR(200),
    descricao TEXT,
    tipo INT
);

CREATE TABLE cbworkflow_mensagem (
    id INT AUTO_INCREMENT PRIMARY KEY,
    mensagem TEXT,
    usuarioid INT,
    usuarioiddestinatario INT,
    idcaso INT,
    datahora DATETIME,
    datahoraleitura DATETIME
);

CREATE TABLE cbworkflow_log_tarefas (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    idtarefa INT,
    descricao TEXT,
    usuarioid INT,
    data DATETIME
);

CREATE TABLE cbworkflow_notificacao (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT,
    idtarefa INT,
    usuarioid INT,
    tipo INT,
    descricao TEXT,
    datahora DATETIME,
    datahoraleitura DATETIME
);

CREATE TABLE cbworkflow_solicitacoes (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT,
    idtarefa INT,
    solicitacao TEXT,
    usuarioid INT,
    tipo INT,
    prazo DOUBLE,
    periodo INT,
    executado BOOLEAN NOT NULL DEFAULT FALSE,
    leitura BOOLEAN NOT NULL DEFAULT FALSE,
    datacriacao DATETIME,
    usuarioidalteracao INT,
    dataalteracao DATETIME
);

CREATE TABLE cbworkflow_comentarios (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    idtarefa INT,
    comentario TEXT,
    usuarioidcriacao INT,
    datacriacao DATETIME
);

CREATE TABLE cbworkflow_conclusaoequipe (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    idequipe INT NOT NULL
);

CREATE TABLE cbworkflow_arquivo (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    idtarefa INT,
    iddocumento INT,
    idarquivo INT
);

CREATE TABLE cbworkflow_entidadearquivo (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    idarquivo INT,
    entidadeid INT,
    usuarioid INT,
    datahora DATETIME
);

CREATE TABLE cbworkflow_envolvimento (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    entidadeid INT,
    ligacaoid INT,
    tipo INT
);

CREATE TABLE cbworkflow_pastas (
    id INT AUTO_INCREMENT PRIMARY KEY,
    id_pasta_pai INT,
    nome VARCHAR(200)
);

CREATE TABLE cbworkflow_selecao_gateway (
    id INT AUTO_INCREMENT PRIMARY KEY,
    casoid INT NOT NULL,
    gatewayid INT,
    tarefaid INT
);

CREATE TABLE cbworkflow_tarefa_documentos (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcaso INT NOT NULL,
    idtarefa INT,
    idtipodocumento INT,
    nome VARCHAR(200),
    descricao TEXT,
    diretorio VARCHAR(1000),
    quantidade INT
);

-- A model's tasks (tipo is the TipoTarefa name) and the documents each consumes or produces, of the types in cbdocs_workflow.
CREATE TABLE cbnode_workflow (
    id INT AUTO_INCREMENT PRIMARY KEY,
    nome VARCHAR(200),
    descricao TEXT,
    tipo VARCHAR(50),
    id_equipe INT,
    pastaid INT,
    id_modelo INT,
    prazo INT,
    usuarioidcriacao INT,
    datacriacao DATETIME
);

CREATE TABLE cbdocs_node (
    id INT AUTO_INCREMENT PRIMARY KEY,
    id_node INT,
    id_tipo_doc INT,
    nome VARCHAR(200),
    descricao TEXT,
    quantidade INT,
    pastaid INT
);

CREATE TABLE cbdocs_workflow (
    id INT AUTO_INCREMENT PRIMARY KEY,
    tipo VARCHAR(200),
    extensao VARCHAR(50)
);

-- Colab (ColabDAL): its tables as the analysis base holds them.
CREATE TABLE cbusuarios (
    id INT AUTO_INCREMENT PRIMARY KEY,
    usuario TEXT
);

CREATE TABLE cbparceiros (
    id INT AUTO_INCREMENT PRIMARY KEY,
    nome VARCHAR(200)
);

CREATE TABLE cbrequisicoes (
    id INT AUTO_INCREMENT PRIMARY KEY,
    usuariocolabid INT NOT NULL,
    pesquisavisual LONGBLOB,
    nome VARCHAR(200),
    descricao TEXT,
    status INT NOT NULL DEFAULT 0,
    datacriacao DATETIME,
    datafinalizado DATETIME
);

CREATE TABLE cbrelacaorequisicoes (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idcolaborador INT NOT NULL,
    idrequisicao INT NOT NULL,
    visualizar BOOLEAN NOT NULL DEFAULT TRUE
);

CREATE TABLE cbrespostas (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idrequisicao INT NOT NULL,
    idusuariocolab INT NOT NULL,
    resposta TEXT,
    datacriacao DATETIME
);

CREATE TABLE cbleitura (
    id INT AUTO_INCREMENT PRIMARY KEY,
    objetoid INT NOT NULL,
    objetocolab VARCHAR(50),
    usuarioid INT NOT NULL,
    leitura BOOLEAN NOT NULL DEFAULT FALSE
);

-- Attachments of a request (idresposta empty) or of one of its answers.
CREATE TABLE cbanexos (
    id INT AUTO_INCREMENT PRIMARY KEY,
    idrequisicao INT NOT NULL,
    idresposta INT,
    nome VARCHAR(500),
    extensao VARCHAR(50),
    binario LONGBLOB,
    datacriacao DATETIME
);
