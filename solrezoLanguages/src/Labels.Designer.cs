namespace _solrezo.Languages {
    /// <summary>
    ///   Uma classe de recurso de tipo rigoroso para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para acrescentar ou remover um nome de associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Labels {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Labels() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache utilizada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("_solrezo.Languages.Labels", typeof(Labels).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que utilizam essa classe de recurso de tipo rigoroso.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string _1_base_selecionada {
            get {
                return ResourceManager.GetString("1_base_selecionada", resourceCulture);
            }
        }
        
        internal static string _1_Fonte {
            get {
                return ResourceManager.GetString("1_Fonte", resourceCulture);
            }
        }
        
        internal static string _100 {
            get {
                return ResourceManager.GetString("100", resourceCulture);
            }
        }
        
        internal static string _2_Acao {
            get {
                return ResourceManager.GetString("2_Acao", resourceCulture);
            }
        }
        
        internal static string _3_Itens_da_acao {
            get {
                return ResourceManager.GetString("3_Itens_da_acao", resourceCulture);
            }
        }
        
        internal static string _3D {
            get {
                return ResourceManager.GetString("3D", resourceCulture);
            }
        }
        
        internal static string _4_Filtrar_entidades_selecionadas_com {
            get {
                return ResourceManager.GetString("4_Filtrar_entidades_selecionadas_com", resourceCulture);
            }
        }
        
        internal static string _5_Filtros_complementares {
            get {
                return ResourceManager.GetString("5_Filtros_complementares", resourceCulture);
            }
        }
        
        internal static string A_direita {
            get {
                return ResourceManager.GetString("A_direita", resourceCulture);
            }
        }
        
        internal static string A_esquerda {
            get {
                return ResourceManager.GetString("A_esquerda", resourceCulture);
            }
        }
        
        internal static string A_Pe {
            get {
                return ResourceManager.GetString("A_Pe", resourceCulture);
            }
        }
        
        internal static string A_tarefa_P0_foi_criada_em_P1 {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_criada_em_P1", resourceCulture);
            }
        }
        
        internal static string A_versao_Caseboard_ativada_na_maquina_permite_o_uso_apenas_das_seguintes_ferramentas_DP {
            get {
                return ResourceManager.GetString("A_versao_Caseboard_ativada_na_maquina_permite_o_uso_apenas_das_seguintes_ferramentas_DP", resourceCulture);
            }
        }
        
        internal static string A_versao_da_licenca_atualmente_em_uso_nesta_maquina_Educacional_permite_o_uso_de_algumas_ferramentas_de_analise_de_dados_consultas_e_persistencia_em_base_de_inteligencia_local_e_o_uso_de_um_modelo_de_dados_personalizavel_nao_sendo_possivel_a_administracao_do_servidor_de_licencas_e_usuarios_Caseboard {
            get {
                return ResourceManager.GetString("A_versao_da_licenca_atualmente_em_uso_nesta_maquina_Educacional_permite_o_uso_de_algu" +
                        "mas_ferramentas_de_analise_de_dados_consultas_e_persistencia_em_base_de_intelige" +
                        "ncia_local_e_o_uso_de_um_modelo_de_dados_personalizavel_nao_sendo_possivel_a_adm" +
                        "inistracao_do_servidor_de_licencas_e_usuarios_Caseboard", resourceCulture);
            }
        }
        
        internal static string A_versao_Lite_do_Caseboard_permite_o_uso_de_poucas_ferramentas_de_analise_e_o_uso_de_um_modelo_de_dados_padrao_nao_sendo_possivel_a_consulta_e_persistencia_em_base_de_inteligencia_nem_o_uso_das_demais_ferramentas_administrativas {
            get {
                return ResourceManager.GetString("A_versao_Lite_do_Caseboard_permite_o_uso_de_poucas_ferramentas_de_analise_e_o_uso_de" +
                        "_um_modelo_de_dados_padrao_nao_sendo_possivel_a_consulta_e_persistencia_em_base" +
                        "_de_inteligencia_nem_o_uso_das_demais_ferramentas_administrativas", resourceCulture);
            }
        }
        
        internal static string Abaixo {
            get {
                return ResourceManager.GetString("Abaixo", resourceCulture);
            }
        }
        
        internal static string AbaixoExterno {
            get {
                return ResourceManager.GetString("AbaixoExterno", resourceCulture);
            }
        }
        
        internal static string AbaixoInterno {
            get {
                return ResourceManager.GetString("AbaixoInterno", resourceCulture);
            }
        }
        
        internal static string Abortar {
            get {
                return ResourceManager.GetString("Abortar", resourceCulture);
            }
        }
        
        internal static string Abortar_Tarefa {
            get {
                return ResourceManager.GetString("Abortar_Tarefa", resourceCulture);
            }
        }
        
        internal static string Abr {
            get {
                return ResourceManager.GetString("Abr", resourceCulture);
            }
        }
        
        internal static string Abra_ou_arraste_um_arquivo_aqui {
            get {
                return ResourceManager.GetString("Abra_ou_arraste_um_arquivo_aqui", resourceCulture);
            }
        }
        
        internal static string Abrangencia {
            get {
                return ResourceManager.GetString("Abrangencia", resourceCulture);
            }
        }
        
        internal static string Abrangencia_temporal_total {
            get {
                return ResourceManager.GetString("Abrangencia_temporal_total", resourceCulture);
            }
        }
        
        internal static string Abrangencia_temporal_unitaria {
            get {
                return ResourceManager.GetString("Abrangencia_temporal_unitaria", resourceCulture);
            }
        }
        
        internal static string Abril {
            get {
                return ResourceManager.GetString("Abril", resourceCulture);
            }
        }
        
        internal static string Abrir {
            get {
                return ResourceManager.GetString("Abrir", resourceCulture);
            }
        }
        
        internal static string Abrir_Arquivo {
            get {
                return ResourceManager.GetString("Abrir_Arquivo", resourceCulture);
            }
        }
        
        internal static string Abrir_arquivo_de_autenticacao {
            get {
                return ResourceManager.GetString("Abrir_arquivo_de_autenticacao", resourceCulture);
            }
        }
        
        internal static string Abrir_Arquivo_de_Solicitacao {
            get {
                return ResourceManager.GetString("Abrir_Arquivo_de_Solicitacao", resourceCulture);
            }
        }
        
        internal static string Abrir_Arquivo_ML {
            get {
                return ResourceManager.GetString("Abrir_Arquivo_ML", resourceCulture);
            }
        }
        
        internal static string Abrir_Detalhes {
            get {
                return ResourceManager.GetString("Abrir_Detalhes", resourceCulture);
            }
        }
        
        internal static string Abrir_do_Banco {
            get {
                return ResourceManager.GetString("Abrir_do_Banco", resourceCulture);
            }
        }
        
        internal static string Abrir_do_Banco_Mini {
            get {
                return ResourceManager.GetString("Abrir_do_Banco_Mini", resourceCulture);
            }
        }
        
        internal static string Abrir_do_Banco_ML {
            get {
                return ResourceManager.GetString("Abrir_do_Banco_ML", resourceCulture);
            }
        }
        
        internal static string Abrir_Lote {
            get {
                return ResourceManager.GetString("Abrir_Lote", resourceCulture);
            }
        }
        
        internal static string Abrir_Modelo_ML {
            get {
                return ResourceManager.GetString("Abrir_Modelo_ML", resourceCulture);
            }
        }
        
        internal static string Abrir_Modelo_no_Banco {
            get {
                return ResourceManager.GetString("Abrir_Modelo_no_Banco", resourceCulture);
            }
        }
        
        internal static string Abrir_na_pasta {
            get {
                return ResourceManager.GetString("Abrir_na_pasta", resourceCulture);
            }
        }
        
        internal static string Abrir_o_modelo_em_modo_somente_leitura {
            get {
                return ResourceManager.GetString("Abrir_o_modelo_em_modo_somente_leitura", resourceCulture);
            }
        }
        
        internal static string Abrir_TP {
            get {
                return ResourceManager.GetString("Abrir_TP", resourceCulture);
            }
        }
        
        internal static string Abrir_Visao_Geral {
            get {
                return ResourceManager.GetString("Abrir_Visao_Geral", resourceCulture);
            }
        }
        
        internal static string Acao {
            get {
                return ResourceManager.GetString("Acao", resourceCulture);
            }
        }
        
        internal static string Acao_mais_realizada {
            get {
                return ResourceManager.GetString("Acao_mais_realizada", resourceCulture);
            }
        }
        
        internal static string Acao_para_registros_duplicados {
            get {
                return ResourceManager.GetString("Acao_para_registros_duplicados", resourceCulture);
            }
        }
        
        internal static string Acao_Solicitada_DP {
            get {
                return ResourceManager.GetString("Acao_Solicitada_DP", resourceCulture);
            }
        }
        
        internal static string Aceitar {
            get {
                return ResourceManager.GetString("Aceitar", resourceCulture);
            }
        }
        
        internal static string Aceitar_Alteracoes_ML {
            get {
                return ResourceManager.GetString("Aceitar_Alteracoes_ML", resourceCulture);
            }
        }
        
        internal static string Acessibilidade {
            get {
                return ResourceManager.GetString("Acessibilidade", resourceCulture);
            }
        }
        
        internal static string Acessibilidade_DP {
            get {
                return ResourceManager.GetString("Acessibilidade_DP", resourceCulture);
            }
        }
        
        internal static string Acesso_negado {
            get {
                return ResourceManager.GetString("Acesso_negado", resourceCulture);
            }
        }
        
        internal static string Acima {
            get {
                return ResourceManager.GetString("Acima", resourceCulture);
            }
        }
        
        internal static string AcimaExterno {
            get {
                return ResourceManager.GetString("AcimaExterno", resourceCulture);
            }
        }
        
        internal static string AcimaInterno {
            get {
                return ResourceManager.GetString("AcimaInterno", resourceCulture);
            }
        }
        
        internal static string Acoes {
            get {
                return ResourceManager.GetString("Acoes", resourceCulture);
            }
        }
        
        internal static string Acoes_no_Banco {
            get {
                return ResourceManager.GetString("Acoes_no_Banco", resourceCulture);
            }
        }
        
        internal static string Acoes_por_Ferramenta {
            get {
                return ResourceManager.GetString("Acoes_por_Ferramenta", resourceCulture);
            }
        }
        
        internal static string Acoes_por_IP {
            get {
                return ResourceManager.GetString("Acoes_por_IP", resourceCulture);
            }
        }
        
        internal static string Acoes_Utilizadas {
            get {
                return ResourceManager.GetString("Acoes_Utilizadas", resourceCulture);
            }
        }
        
        internal static string Adicionando {
            get {
                return ResourceManager.GetString("Adicionando", resourceCulture);
            }
        }
        
        internal static string Adicionar {
            get {
                return ResourceManager.GetString("Adicionar", resourceCulture);
            }
        }
        
        internal static string Adicionar_a_selecao {
            get {
                return ResourceManager.GetString("Adicionar_a_selecao", resourceCulture);
            }
        }
        
        internal static string Adicionar_a_Selecao_ML {
            get {
                return ResourceManager.GetString("Adicionar_a_Selecao_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_a_um_conjunto_existente {
            get {
                return ResourceManager.GetString("Adicionar_a_um_conjunto_existente", resourceCulture);
            }
        }
        
        internal static string Adicionar_ao_Conjunto {
            get {
                return ResourceManager.GetString("Adicionar_ao_Conjunto", resourceCulture);
            }
        }
        
        internal static string Adicionar_ao_Conjunto_ML {
            get {
                return ResourceManager.GetString("Adicionar_ao_Conjunto_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_Arquivo {
            get {
                return ResourceManager.GetString("Adicionar_Arquivo", resourceCulture);
            }
        }
        
        internal static string Adicionar_Arquivo_de_Importacao_ML {
            get {
                return ResourceManager.GetString("Adicionar_Arquivo_de_Importacao_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_Arquivo_UL {
            get {
                return ResourceManager.GetString("Adicionar_Arquivo_UL", resourceCulture);
            }
        }
        
        internal static string Adicionar_Atributo {
            get {
                return ResourceManager.GetString("Adicionar_Atributo", resourceCulture);
            }
        }
        
        internal static string Adicionar_Atributo_Encadeado {
            get {
                return ResourceManager.GetString("Adicionar_Atributo_Encadeado", resourceCulture);
            }
        }
        
        internal static string Adicionar_Atributo_Encadeado_ML {
            get {
                return ResourceManager.GetString("Adicionar_Atributo_Encadeado_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_Camada {
            get {
                return ResourceManager.GetString("Adicionar_Camada", resourceCulture);
            }
        }
        
        internal static string Adicionar_Camada_de_Cidade {
            get {
                return ResourceManager.GetString("Adicionar_Camada_de_Cidade", resourceCulture);
            }
        }
        
        internal static string Adicionar_Camada_ML {
            get {
                return ResourceManager.GetString("Adicionar_Camada_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_Caso_Relacionado {
            get {
                return ResourceManager.GetString("Adicionar_Caso_Relacionado", resourceCulture);
            }
        }
        
        internal static string Adicionar_Chave_Primaria {
            get {
                return ResourceManager.GetString("Adicionar_Chave_Primaria", resourceCulture);
            }
        }
        
        internal static string Adicionar_Comentarios {
            get {
                return ResourceManager.GetString("Adicionar_Comentarios", resourceCulture);
            }
        }
        
        internal static string Adicionar_condicao {
            get {
                return ResourceManager.GetString("Adicionar_condicao", resourceCulture);
            }
        }
        
        internal static string Adicionar_Dados_no_Conjunto {
            get {
                return ResourceManager.GetString("Adicionar_Dados_no_Conjunto", resourceCulture);
            }
        }
        
        internal static string Adicionar_Dispositivo_ML {
            get {
                return ResourceManager.GetString("Adicionar_Dispositivo_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_Documento {
            get {
                return ResourceManager.GetString("Adicionar_Documento", resourceCulture);
            }
        }
        
        internal static string Adicionar_Endereco_ML {
            get {
                return ResourceManager.GetString("Adicionar_Endereco_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_Entidade {
            get {
                return ResourceManager.GetString("Adicionar_Entidade", resourceCulture);
            }
        }
        
        internal static string Adicionar_Entidade_Alvo {
            get {
                return ResourceManager.GetString("Adicionar_Entidade_Alvo", resourceCulture);
            }
        }
        
        internal static string Adicionar_ERB {
            get {
                return ResourceManager.GetString("Adicionar_ERB", resourceCulture);
            }
        }
        
        internal static string Adicionar_Gateway {
            get {
                return ResourceManager.GetString("Adicionar_Gateway", resourceCulture);
            }
        }
        
        internal static string Adicionar_Grupo {
            get {
                return ResourceManager.GetString("Adicionar_Grupo", resourceCulture);
            }
        }
        
        internal static string Adicionar_Grupo_ML {
            get {
                return ResourceManager.GetString("Adicionar_Grupo_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_Icone {
            get {
                return ResourceManager.GetString("Adicionar_Icone", resourceCulture);
            }
        }
        
        internal static string Adicionar_Imagem_ML {
            get {
                return ResourceManager.GetString("Adicionar_Imagem_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_Integrante_Externo {
            get {
                return ResourceManager.GetString("Adicionar_Integrante_Externo", resourceCulture);
            }
        }
        
        internal static string Adicionar_Ligacao {
            get {
                return ResourceManager.GetString("Adicionar_Ligacao", resourceCulture);
            }
        }
        
        internal static string Adicionar_Lista {
            get {
                return ResourceManager.GetString("Adicionar_Lista", resourceCulture);
            }
        }
        
        internal static string Adicionar_prefixo {
            get {
                return ResourceManager.GetString("Adicionar_prefixo", resourceCulture);
            }
        }
        
        internal static string Adicionar_relacao {
            get {
                return ResourceManager.GetString("Adicionar_relacao", resourceCulture);
            }
        }
        
        internal static string Adicionar_Requisicao {
            get {
                return ResourceManager.GetString("Adicionar_Requisicao", resourceCulture);
            }
        }
        
        internal static string Adicionar_Resultado_em {
            get {
                return ResourceManager.GetString("Adicionar_Resultado_em", resourceCulture);
            }
        }
        
        internal static string Adicionar_Subfluxo {
            get {
                return ResourceManager.GetString("Adicionar_Subfluxo", resourceCulture);
            }
        }
        
        internal static string Adicionar_subgrupo {
            get {
                return ResourceManager.GetString("Adicionar_subgrupo", resourceCulture);
            }
        }
        
        internal static string Adicionar_sufixo {
            get {
                return ResourceManager.GetString("Adicionar_sufixo", resourceCulture);
            }
        }
        
        internal static string Adicionar_Tabela {
            get {
                return ResourceManager.GetString("Adicionar_Tabela", resourceCulture);
            }
        }
        
        internal static string Adicionar_Tarefa {
            get {
                return ResourceManager.GetString("Adicionar_Tarefa", resourceCulture);
            }
        }
        
        internal static string Adicionar_Texto_ML {
            get {
                return ResourceManager.GetString("Adicionar_Texto_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_Usuario {
            get {
                return ResourceManager.GetString("Adicionar_Usuario", resourceCulture);
            }
        }
        
        internal static string Adicionar_Usuario_Active_Directory {
            get {
                return ResourceManager.GetString("Adicionar_Usuario_Active_Directory", resourceCulture);
            }
        }
        
        internal static string Adicionar_Usuario_ML {
            get {
                return ResourceManager.GetString("Adicionar_Usuario_ML", resourceCulture);
            }
        }
        
        internal static string Adicionar_WebService {
            get {
                return ResourceManager.GetString("Adicionar_WebService", resourceCulture);
            }
        }
        
        internal static string Adicione_arquivos_relacionados_a_conclusao_do_caso {
            get {
                return ResourceManager.GetString("Adicione_arquivos_relacionados_a_conclusao_do_caso", resourceCulture);
            }
        }
        
        internal static string Adicione_extracoes_ou_abra_ambiente_de_analise {
            get {
                return ResourceManager.GetString("Adicione_extracoes_ou_abra_ambiente_de_analise", resourceCulture);
            }
        }
        
        internal static string Adicione_ou_arraste_acoes_aqui {
            get {
                return ResourceManager.GetString("Adicione_ou_arraste_acoes_aqui", resourceCulture);
            }
        }
        
        internal static string Adicione_ou_arraste_arquivos_aqui {
            get {
                return ResourceManager.GetString("Adicione_ou_arraste_arquivos_aqui", resourceCulture);
            }
        }
        
        internal static string Administracao_de_Arquivos {
            get {
                return ResourceManager.GetString("Administracao_de_Arquivos", resourceCulture);
            }
        }
        
        internal static string Administracao_de_Grupos_de_Licencas {
            get {
                return ResourceManager.GetString("Administracao_de_Grupos_de_Licencas", resourceCulture);
            }
        }
        
        internal static string Administracao_de_Grupos_e_Usuarios {
            get {
                return ResourceManager.GetString("Administracao_de_Grupos_e_Usuarios", resourceCulture);
            }
        }
        
        internal static string Administracao_Publica {
            get {
                return ResourceManager.GetString("Administracao_Publica", resourceCulture);
            }
        }
        
        internal static string AdministracaoDeUsuarios {
            get {
                return ResourceManager.GetString("AdministracaoDeUsuarios", resourceCulture);
            }
        }
        
        internal static string Administrador {
            get {
                return ResourceManager.GetString("Administrador", resourceCulture);
            }
        }
        
        internal static string Administrador_de_Equipes {
            get {
                return ResourceManager.GetString("Administrador_de_Equipes", resourceCulture);
            }
        }
        
        internal static string Administrador_de_Licencas {
            get {
                return ResourceManager.GetString("Administrador_de_Licencas", resourceCulture);
            }
        }
        
        internal static string Administrador_de_Usuarios_E_Grupos {
            get {
                return ResourceManager.GetString("Administrador_de_Usuarios_E_Grupos", resourceCulture);
            }
        }
        
        internal static string AdministradorDeLicencas {
            get {
                return ResourceManager.GetString("AdministradorDeLicencas", resourceCulture);
            }
        }
        
        internal static string Administradores {
            get {
                return ResourceManager.GetString("Administradores", resourceCulture);
            }
        }
        
        internal static string Administrar {
            get {
                return ResourceManager.GetString("Administrar", resourceCulture);
            }
        }
        
        internal static string Administrar_Equipes_ML {
            get {
                return ResourceManager.GetString("Administrar_Equipes_ML", resourceCulture);
            }
        }
        
        internal static string Administrar_Servidores_Caseboard {
            get {
                return ResourceManager.GetString("Administrar_Servidores_Caseboard", resourceCulture);
            }
        }
        
        internal static string Administrar_Usuarios {
            get {
                return ResourceManager.GetString("Administrar_Usuarios", resourceCulture);
            }
        }
        
        internal static string Advogado {
            get {
                return ResourceManager.GetString("Advogado", resourceCulture);
            }
        }
        
        internal static string Africano {
            get {
                return ResourceManager.GetString("Africano", resourceCulture);
            }
        }
        
        internal static string Agencia {
            get {
                return ResourceManager.GetString("Agencia", resourceCulture);
            }
        }
        
        internal static string Agencias {
            get {
                return ResourceManager.GetString("Agencias", resourceCulture);
            }
        }
        
        internal static string Agenda_de_Tarefas {
            get {
                return ResourceManager.GetString("Agenda_de_Tarefas", resourceCulture);
            }
        }
        
        internal static string Ago {
            get {
                return ResourceManager.GetString("Ago", resourceCulture);
            }
        }
        
        internal static string Agosto {
            get {
                return ResourceManager.GetString("Agosto", resourceCulture);
            }
        }
        
        internal static string Agrupamento {
            get {
                return ResourceManager.GetString("Agrupamento", resourceCulture);
            }
        }
        
        internal static string Agrupamento_Temporal {
            get {
                return ResourceManager.GetString("Agrupamento_Temporal", resourceCulture);
            }
        }
        
        internal static string Agrupamento_Temporal_ML {
            get {
                return ResourceManager.GetString("Agrupamento_Temporal_ML", resourceCulture);
            }
        }
        
        internal static string Aguardando_Resposta {
            get {
                return ResourceManager.GetString("Aguardando_Resposta", resourceCulture);
            }
        }
        
        internal static string Ajustar_pela_Selecao_ML {
            get {
                return ResourceManager.GetString("Ajustar_pela_Selecao_ML", resourceCulture);
            }
        }
        
        internal static string Alemao {
            get {
                return ResourceManager.GetString("Alemao", resourceCulture);
            }
        }
        
        internal static string Alertas {
            get {
                return ResourceManager.GetString("Alertas", resourceCulture);
            }
        }
        
        internal static string Alfabetico_crescente {
            get {
                return ResourceManager.GetString("Alfabetico_crescente", resourceCulture);
            }
        }
        
        internal static string Alfabetico_decrescente {
            get {
                return ResourceManager.GetString("Alfabetico_decrescente", resourceCulture);
            }
        }
        
        internal static string Alinhamento {
            get {
                return ResourceManager.GetString("Alinhamento", resourceCulture);
            }
        }
        
        internal static string Alinhar_a_Direita {
            get {
                return ResourceManager.GetString("Alinhar_a_Direita", resourceCulture);
            }
        }
        
        internal static string Alinhar_a_Direita_ML {
            get {
                return ResourceManager.GetString("Alinhar_a_Direita_ML", resourceCulture);
            }
        }
        
        internal static string Alinhar_a_Esquerda {
            get {
                return ResourceManager.GetString("Alinhar_a_Esquerda", resourceCulture);
            }
        }
        
        internal static string Alinhar_a_Esquerda_ML {
            get {
                return ResourceManager.GetString("Alinhar_a_Esquerda_ML", resourceCulture);
            }
        }
        
        internal static string Alinhar_Abaixo {
            get {
                return ResourceManager.GetString("Alinhar_Abaixo", resourceCulture);
            }
        }
        
        internal static string Alinhar_Acima {
            get {
                return ResourceManager.GetString("Alinhar_Acima", resourceCulture);
            }
        }
        
        internal static string Alinhar_ao_Centro {
            get {
                return ResourceManager.GetString("Alinhar_ao_Centro", resourceCulture);
            }
        }
        
        internal static string Alinhar_ao_Centro_ML {
            get {
                return ResourceManager.GetString("Alinhar_ao_Centro_ML", resourceCulture);
            }
        }
        
        internal static string Alinhar_ao_Meio {
            get {
                return ResourceManager.GetString("Alinhar_ao_Meio", resourceCulture);
            }
        }
        
        internal static string Alinhar_na_Horizontal {
            get {
                return ResourceManager.GetString("Alinhar_na_Horizontal", resourceCulture);
            }
        }
        
        internal static string Alinhar_na_Horizontal_ML {
            get {
                return ResourceManager.GetString("Alinhar_na_Horizontal_ML", resourceCulture);
            }
        }
        
        internal static string Alinhar_na_Vertical {
            get {
                return ResourceManager.GetString("Alinhar_na_Vertical", resourceCulture);
            }
        }
        
        internal static string Alinhar_na_Vertical_ML {
            get {
                return ResourceManager.GetString("Alinhar_na_Vertical_ML", resourceCulture);
            }
        }
        
        internal static string Alinhar_pela_Selecao {
            get {
                return ResourceManager.GetString("Alinhar_pela_Selecao", resourceCulture);
            }
        }
        
        internal static string Alinhar_pela_Selecao_ML {
            get {
                return ResourceManager.GetString("Alinhar_pela_Selecao_ML", resourceCulture);
            }
        }
        
        internal static string Alocacao_de_Recursos {
            get {
                return ResourceManager.GetString("Alocacao_de_Recursos", resourceCulture);
            }
        }
        
        internal static string Alteracoes {
            get {
                return ResourceManager.GetString("Alteracoes", resourceCulture);
            }
        }
        
        internal static string Alterado_em {
            get {
                return ResourceManager.GetString("Alterado_em", resourceCulture);
            }
        }
        
        internal static string Alterado_por {
            get {
                return ResourceManager.GetString("Alterado_por", resourceCulture);
            }
        }
        
        internal static string Alterando_acessibilidade_do_conjunto_P0_P1 {
            get {
                return ResourceManager.GetString("Alterando_acessibilidade_do_conjunto_P0_P1", resourceCulture);
            }
        }
        
        internal static string Alterando_entidade_na_base_Colab {
            get {
                return ResourceManager.GetString("Alterando_entidade_na_base_Colab", resourceCulture);
            }
        }
        
        internal static string Alterando_ligacao_na_base_Colab {
            get {
                return ResourceManager.GetString("Alterando_ligacao_na_base_Colab", resourceCulture);
            }
        }
        
        internal static string Alterar {
            get {
                return ResourceManager.GetString("Alterar", resourceCulture);
            }
        }
        
        internal static string Alterar_Acessibilidade {
            get {
                return ResourceManager.GetString("Alterar_Acessibilidade", resourceCulture);
            }
        }
        
        internal static string Alterar_Caso {
            get {
                return ResourceManager.GetString("Alterar_Caso", resourceCulture);
            }
        }
        
        internal static string Alterar_Cor {
            get {
                return ResourceManager.GetString("Alterar_Cor", resourceCulture);
            }
        }
        
        internal static string Alterar_Entidade {
            get {
                return ResourceManager.GetString("Alterar_Entidade", resourceCulture);
            }
        }
        
        internal static string Alterar_Icone {
            get {
                return ResourceManager.GetString("Alterar_Icone", resourceCulture);
            }
        }
        
        internal static string Alterar_Icone_ML {
            get {
                return ResourceManager.GetString("Alterar_Icone_ML", resourceCulture);
            }
        }
        
        internal static string Alterar_Imagem_ML {
            get {
                return ResourceManager.GetString("Alterar_Imagem_ML", resourceCulture);
            }
        }
        
        internal static string Alterar_Ligacao {
            get {
                return ResourceManager.GetString("Alterar_Ligacao", resourceCulture);
            }
        }
        
        internal static string Alterar_maiusculas_e_minusculas {
            get {
                return ResourceManager.GetString("Alterar_maiusculas_e_minusculas", resourceCulture);
            }
        }
        
        internal static string Alterar_nome_do_grupo {
            get {
                return ResourceManager.GetString("Alterar_nome_do_grupo", resourceCulture);
            }
        }
        
        internal static string Alterar_para_DP {
            get {
                return ResourceManager.GetString("Alterar_para_DP", resourceCulture);
            }
        }
        
        internal static string Alterar_Prazo {
            get {
                return ResourceManager.GetString("Alterar_Prazo", resourceCulture);
            }
        }
        
        internal static string Alterar_Prazo_da_Tarefa {
            get {
                return ResourceManager.GetString("Alterar_Prazo_da_Tarefa", resourceCulture);
            }
        }
        
        internal static string Alterar_Prazo_ML {
            get {
                return ResourceManager.GetString("Alterar_Prazo_ML", resourceCulture);
            }
        }
        
        internal static string Alterar_Prioridade_da_Tarefa {
            get {
                return ResourceManager.GetString("Alterar_Prioridade_da_Tarefa", resourceCulture);
            }
        }
        
        internal static string Alterar_Prioridade_ML {
            get {
                return ResourceManager.GetString("Alterar_Prioridade_ML", resourceCulture);
            }
        }
        
        internal static string Alterar_Privilegio {
            get {
                return ResourceManager.GetString("Alterar_Privilegio", resourceCulture);
            }
        }
        
        internal static string Alterar_senha_no_primeiro_login {
            get {
                return ResourceManager.GetString("Alterar_senha_no_primeiro_login", resourceCulture);
            }
        }
        
        internal static string Alterar_Status {
            get {
                return ResourceManager.GetString("Alterar_Status", resourceCulture);
            }
        }
        
        internal static string Alterar_Tamanho_ML {
            get {
                return ResourceManager.GetString("Alterar_Tamanho_ML", resourceCulture);
            }
        }
        
        internal static string Altitude {
            get {
                return ResourceManager.GetString("Altitude", resourceCulture);
            }
        }
        
        internal static string Altura_ideal_DP {
            get {
                return ResourceManager.GetString("Altura_ideal_DP", resourceCulture);
            }
        }
        
        internal static string Alvo {
            get {
                return ResourceManager.GetString("Alvo", resourceCulture);
            }
        }
        
        internal static string Alvos {
            get {
                return ResourceManager.GetString("Alvos", resourceCulture);
            }
        }
        
        internal static string Alvos_Envolvidos {
            get {
                return ResourceManager.GetString("Alvos_Envolvidos", resourceCulture);
            }
        }
        
        internal static string Ambiente {
            get {
                return ResourceManager.GetString("Ambiente", resourceCulture);
            }
        }
        
        internal static string Ambiente_de_Registros {
            get {
                return ResourceManager.GetString("Ambiente_de_Registros", resourceCulture);
            }
        }
        
        internal static string Ambos {
            get {
                return ResourceManager.GetString("Ambos", resourceCulture);
            }
        }
        
        internal static string Amigo {
            get {
                return ResourceManager.GetString("Amigo", resourceCulture);
            }
        }
        
        internal static string Amigos {
            get {
                return ResourceManager.GetString("Amigos", resourceCulture);
            }
        }
        
        internal static string Amizade {
            get {
                return ResourceManager.GetString("Amizade", resourceCulture);
            }
        }
        
        internal static string AMPM {
            get {
                return ResourceManager.GetString("AMPM", resourceCulture);
            }
        }
        
        internal static string Analfabeto {
            get {
                return ResourceManager.GetString("Analfabeto", resourceCulture);
            }
        }
        
        internal static string Analisar_Clusters_de_Faces {
            get {
                return ResourceManager.GetString("Analisar_Clusters_de_Faces", resourceCulture);
            }
        }
        
        internal static string Analisar_Vinculos_ML {
            get {
                return ResourceManager.GetString("Analisar_Vinculos_ML", resourceCulture);
            }
        }
    }
}
