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
