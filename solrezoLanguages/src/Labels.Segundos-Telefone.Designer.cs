namespace _solrezo.Languages {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Labels {

        /// <summary>
        ///   Looks up a localized string similar to Seconds.
        /// </summary>
        internal static string Segundos {
            get {
                return ResourceManager.GetString("Segundos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        internal static string Seguranca {
            get {
                return ResourceManager.GetString("Seguranca", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selection.
        /// </summary>
        internal static string Selecao {
            get {
                return ResourceManager.GetString("Selecao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to current selection.
        /// </summary>
        internal static string Selecao_atual_DP {
            get {
                return ResourceManager.GetString("Selecao_atual_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selection with parameters.
        /// </summary>
        internal static string Selecao_com_Parametros_ML {
            get {
                return ResourceManager.GetString("Selecao_com_Parametros_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to selected.
        /// </summary>
        internal static string selecionadas {
            get {
                return ResourceManager.GetString("selecionadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select.
        /// </summary>
        internal static string Selecionar {
            get {
                return ResourceManager.GetString("Selecionar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select file.
        /// </summary>
        internal static string Selecionar_Arquivo {
            get {
                return ResourceManager.GetString("Selecionar_Arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select temporary database.
        /// </summary>
        internal static string Selecionar_Banco_Temporario {
            get {
                return ResourceManager.GetString("Selecionar_Banco_Temporario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select with parameters from entities.
        /// </summary>
        internal static string Selecionar_com_Parametros_de_Entidades {
            get {
                return ResourceManager.GetString("Selecionar_com_Parametros_de_Entidades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Accounts.
        /// </summary>
        internal static string Selecionar_Contas {
            get {
                return ResourceManager.GetString("Selecionar_Contas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Entity Type.
        /// </summary>
        internal static string Selecionar_Entidade_TP {
            get {
                return ResourceManager.GetString("Selecionar_Entidade_TP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Entities.
        /// </summary>
        internal static string Selecionar_Entidades {
            get {
                return ResourceManager.GetString("Selecionar_Entidades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to select linked entities.
        /// </summary>
        internal static string Selecionar_entidades_ligadas {
            get {
                return ResourceManager.GetString("Selecionar_entidades_ligadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select entities with min.
        /// </summary>
        internal static string Selecionar_entidades_min {
            get {
                return ResourceManager.GetString("Selecionar_entidades_min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Entities with Parameters.
        /// </summary>
        internal static string Selecionar_Entidades_ML {
            get {
                return ResourceManager.GetString("Selecionar_Entidades_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Faces.
        /// </summary>
        internal static string Selecionar_Faces {
            get {
                return ResourceManager.GetString("Selecionar_Faces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Icons.
        /// </summary>
        internal static string Selecionar_Icones {
            get {
                return ResourceManager.GetString("Selecionar_Icones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to select link.
        /// </summary>
        internal static string Selecionar_ligacao {
            get {
                return ResourceManager.GetString("Selecionar_ligacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Links.
        /// </summary>
        internal static string Selecionar_Ligacoes {
            get {
                return ResourceManager.GetString("Selecionar_Ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select target links.
        /// </summary>
        internal static string Selecionar_Ligacoes_do_Alvo {
            get {
                return ResourceManager.GetString("Selecionar_Ligacoes_do_Alvo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select links and linked entities.
        /// </summary>
        internal static string Selecionar_ligacoes_e_entidades_ligadas {
            get {
                return ResourceManager.GetString("Selecionar_ligacoes_e_entidades_ligadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select links between selected.
        /// </summary>
        internal static string Selecionar_ligacoes_entre_os_selecionados {
            get {
                return ResourceManager.GetString("Selecionar_ligacoes_entre_os_selecionados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select links with min.
        /// </summary>
        internal static string Selecionar_ligacoes_min {
            get {
                return ResourceManager.GetString("Selecionar_ligacoes_min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select links with parameters.
        /// </summary>
        internal static string Selecionar_Ligacoes_ML {
            get {
                return ResourceManager.GetString("Selecionar_Ligacoes_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Template.
        /// </summary>
        internal static string Selecionar_Modelo {
            get {
                return ResourceManager.GetString("Selecionar_Modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select...
        /// </summary>
        internal static string Selecionar_os {
            get {
                return ResourceManager.GetString("Selecionar_os", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select participants.
        /// </summary>
        internal static string Selecionar_Participantes {
            get {
                return ResourceManager.GetString("Selecionar_Participantes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Folder.
        /// </summary>
        internal static string Selecionar_Pasta {
            get {
                return ResourceManager.GetString("Selecionar_Pasta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Request.
        /// </summary>
        internal static string Selecionar_Requisicao {
            get {
                return ResourceManager.GetString("Selecionar_Requisicao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Type with Parameters.
        /// </summary>
        internal static string Selecionar_Tipo_ML {
            get {
                return ResourceManager.GetString("Selecionar_Tipo_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        internal static string Selecionar_todas {
            get {
                return ResourceManager.GetString("Selecionar_todas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        internal static string Selecionar_Todas_ML {
            get {
                return ResourceManager.GetString("Selecionar_Todas_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        internal static string Selecionar_todos {
            get {
                return ResourceManager.GetString("Selecionar_todos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        internal static string Selecionar_Tudo {
            get {
                return ResourceManager.GetString("Selecionar_Tudo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        internal static string Selecionar_Tudo_ML {
            get {
                return ResourceManager.GetString("Selecionar_Tudo_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select users.
        /// </summary>
        internal static string Selecionar_Usuarios {
            get {
                return ResourceManager.GetString("Selecionar_Usuarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select neighbors.
        /// </summary>
        internal static string Selecionar_Vizinhos {
            get {
                return ResourceManager.GetString("Selecionar_Vizinhos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Entity.
        /// </summary>
        internal static string Selecione_a_entidade_principal {
            get {
                return ResourceManager.GetString("Selecione_a_entidade_principal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a File.
        /// </summary>
        internal static string Selecione_o_Arquivo {
            get {
                return ResourceManager.GetString("Selecione_o_Arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select set.
        /// </summary>
        internal static string Selecione_o_conjunto {
            get {
                return ResourceManager.GetString("Selecione_o_conjunto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select device type.
        /// </summary>
        internal static string Selecione_o_tipo_do_dispositivo {
            get {
                return ResourceManager.GetString("Selecione_o_tipo_do_dispositivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select or add Targets to view.
        /// </summary>
        internal static string Selecione_ou_Adicione_Alvos_para_visualizar {
            get {
                return ResourceManager.GetString("Selecione_ou_Adicione_Alvos_para_visualizar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select or add Cases to view.
        /// </summary>
        internal static string Selecione_ou_Adicione_Casos_para_visualizar {
            get {
                return ResourceManager.GetString("Selecione_ou_Adicione_Casos_para_visualizar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select or add Participants to view.
        /// </summary>
        internal static string Selecione_ou_Adicione_Envolvidos_para_visualizar {
            get {
                return ResourceManager.GetString("Selecione_ou_Adicione_Envolvidos_para_visualizar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a file.
        /// </summary>
        internal static string Selecione_um_arquivo {
            get {
                return ResourceManager.GetString("Selecione_um_arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a field.
        /// </summary>
        internal static string Selecione_um_campo {
            get {
                return ResourceManager.GetString("Selecione_um_campo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a SIMBA Case from the list or.
        /// </summary>
        internal static string Selecione_um_caso_SIMBA_da_lista_ou {
            get {
                return ResourceManager.GetString("Selecione_um_caso_SIMBA_da_lista_ou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a field terminator for your file.
        /// </summary>
        internal static string Selecione_um_delimitador_de_campo_para_seu_arquivo {
            get {
                return ResourceManager.GetString("Selecione_um_delimitador_de_campo_para_seu_arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a state.
        /// </summary>
        internal static string Selecione_um_Estado {
            get {
                return ResourceManager.GetString("Selecione_um_Estado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select an item.
        /// </summary>
        internal static string Selecione_um_Item {
            get {
                return ResourceManager.GetString("Selecione_um_Item", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select an item from the Group and Users tree to view details.
        /// </summary>
        internal static string Selecione_um_item_da_arvore_de_Grupos_e_Usuarios_para_visualizar_detalhes {
            get {
                return ResourceManager.GetString("Selecione_um_item_da_arvore_de_Grupos_e_Usuarios_para_visualizar_detalhes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a device analysis itemSelect an item from the Group and Users tree to view details.
        /// </summary>
        internal static string Selecione_um_item_de_analise_dos_dispositivos {
            get {
                return ResourceManager.GetString("Selecione_um_item_de_analise_dos_dispositivos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a model to compare.
        /// </summary>
        internal static string Selecione_um_modelo_para_comparar {
            get {
                return ResourceManager.GetString("Selecione_um_modelo_para_comparar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a city.
        /// </summary>
        internal static string Selecione_uma_Cidade {
            get {
                return ResourceManager.GetString("Selecione_uma_Cidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select an entity above to populate the fields on the screen.
        /// </summary>
        internal static string Selecione_uma_entidade_na_lista_acima_para_preencher_os_campos_na_tela {
            get {
                return ResourceManager.GetString("Selecione_uma_entidade_na_lista_acima_para_preencher_os_campos_na_tela", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select an Entity or Link to search.Select an entity from the search results to preview.
        /// </summary>
        internal static string Selecione_uma_Entidade_ou_Ligacao_para_pesquisar {
            get {
                return ResourceManager.GetString("Selecione_uma_Entidade_ou_Ligacao_para_pesquisar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select an entity to search by tasks.
        /// </summary>
        internal static string Selecione_uma_entidade_para_pesquisar_por_tarefas {
            get {
                return ResourceManager.GetString("Selecione_uma_entidade_para_pesquisar_por_tarefas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select an institution.
        /// </summary>
        internal static string Selecione_uma_Instituicao {
            get {
                return ResourceManager.GetString("Selecione_uma_Instituicao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a link.
        /// </summary>
        internal static string Selecione_uma_Ligacao {
            get {
                return ResourceManager.GetString("Selecione_uma_Ligacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a spreadsheet.
        /// </summary>
        internal static string Selecione_uma_planilha {
            get {
                return ResourceManager.GetString("Selecione_uma_planilha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a table.
        /// </summary>
        internal static string Selecione_uma_tabela {
            get {
                return ResourceManager.GetString("Selecione_uma_tabela", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a task.
        /// </summary>
        internal static string Selecione_uma_tarefa {
            get {
                return ResourceManager.GetString("Selecione_uma_tarefa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Color.
        /// </summary>
        internal static string Sem_Cor {
            get {
                return ResourceManager.GetString("Sem_Cor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Data.
        /// </summary>
        internal static string Sem_Dados {
            get {
                return ResourceManager.GetString("Sem_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Designation.
        /// </summary>
        internal static string Sem_Designacao {
            get {
                return ResourceManager.GetString("Sem_Designacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No direction.
        /// </summary>
        internal static string Sem_direcao {
            get {
                return ResourceManager.GetString("Sem_direcao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No direction.
        /// </summary>
        internal static string Sem_direcao_ {
            get {
                return ResourceManager.GetString("Sem_direcao_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No direction (without symbol).
        /// </summary>
        internal static string Sem_Direcao_sem_simbolo {
            get {
                return ResourceManager.GetString("Sem_Direcao_sem_simbolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Movement.
        /// </summary>
        internal static string Sem_Mov {
            get {
                return ResourceManager.GetString("Sem_Mov", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Movement.
        /// </summary>
        internal static string Sem_Movimentacao {
            get {
                return ResourceManager.GetString("Sem_Movimentacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weeks and days.
        /// </summary>
        internal static string Semana_com_Dias {
            get {
                return ResourceManager.GetString("Semana_com_Dias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weeks.
        /// </summary>
        internal static string Semanas {
            get {
                return ResourceManager.GetString("Semanas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Salton&apos;s Cosine Similarity.
        /// </summary>
        internal static string Semelhanca_do_Cosseno_de_Salton {
            get {
                return ResourceManager.GetString("Semelhanca_do_Cosseno_de_Salton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Similar.
        /// </summary>
        internal static string Semelhantes {
            get {
                return ResourceManager.GetString("Semelhantes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Half.
        /// </summary>
        internal static string Semestre {
            get {
                return ResourceManager.GetString("Semestre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Half/year.
        /// </summary>
        internal static string SemestreAno {
            get {
                return ResourceManager.GetString("SemestreAno", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        internal static string Senha {
            get {
                return ResourceManager.GetString("Senha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password - Advanced Mode.
        /// </summary>
        internal static string Senha_Modo_Avancado {
            get {
                return ResourceManager.GetString("Senha_Modo_Avancado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password is required.
        /// </summary>
        internal static string SenhaObrigatorio {
            get {
                return ResourceManager.GetString("SenhaObrigatorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensitivity.
        /// </summary>
        internal static string Sensibilidade {
            get {
                return ResourceManager.GetString("Sensibilidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Separator.
        /// </summary>
        internal static string Separador {
            get {
                return ResourceManager.GetString("Separador", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimal Mark.
        /// </summary>
        internal static string Separador_Decimal {
            get {
                return ResourceManager.GetString("Separador_Decimal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Separator between Date / Time.
        /// </summary>
        internal static string Separador_entre_data_e_hora {
            get {
                return ResourceManager.GetString("Separador_entre_data_e_hora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Series.
        /// </summary>
        internal static string Series {
            get {
                return ResourceManager.GetString("Series", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service.
        /// </summary>
        internal static string Servico {
            get {
                return ResourceManager.GetString("Servico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Services.
        /// </summary>
        internal static string Servicos {
            get {
                return ResourceManager.GetString("Servicos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server.
        /// </summary>
        internal static string Servidor {
            get {
                return ResourceManager.GetString("Servidor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collaborative server.
        /// </summary>
        internal static string Servidor_Colab {
            get {
                return ResourceManager.GetString("Servidor_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analysis server.
        /// </summary>
        internal static string Servidor_de_Analise {
            get {
                return ResourceManager.GetString("Servidor_de_Analise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data server.
        /// </summary>
        internal static string Servidor_de_Dados {
            get {
                return ResourceManager.GetString("Servidor_de_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License server.
        /// </summary>
        internal static string Servidor_de_Licencas {
            get {
                return ResourceManager.GetString("Servidor_de_Licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIMBA server.
        /// </summary>
        internal static string Servidor_Simba {
            get {
                return ResourceManager.GetString("Servidor_Simba", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sittel server.
        /// </summary>
        internal static string Servidor_Sittel {
            get {
                return ResourceManager.GetString("Servidor_Sittel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Session.
        /// </summary>
        internal static string Sessao {
            get {
                return ResourceManager.GetString("Sessao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load session.
        /// </summary>
        internal static string Sessao_da_Carga {
            get {
                return ResourceManager.GetString("Sessao_da_Carga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set.
        /// </summary>
        internal static string Set {
            get {
                return ResourceManager.GetString("Set", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solid Arrow.
        /// </summary>
        internal static string Seta_Solida {
            get {
                return ResourceManager.GetString("Seta_Solida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Septenber.
        /// </summary>
        internal static string Setembro {
            get {
                return ResourceManager.GetString("Setembro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Friday.
        /// </summary>
        internal static string Sexta_feira {
            get {
                return ResourceManager.GetString("Sexta_feira", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Friday.
        /// </summary>
        internal static string SextaFeira {
            get {
                return ResourceManager.GetString("SextaFeira", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Acronym (pt).
        /// </summary>
        internal static string Sigla_DP {
            get {
                return ResourceManager.GetString("Sigla_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string Sim {
            get {
                return ResourceManager.GetString("Sim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes/No.
        /// </summary>
        internal static string Sim_Nao {
            get {
                return ResourceManager.GetString("Sim_Nao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIMBA.
        /// </summary>
        internal static string Simba {
            get {
                return ResourceManager.GetString("Simba", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes/No.
        /// </summary>
        internal static string SimNao {
            get {
                return ResourceManager.GetString("SimNao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronized.
        /// </summary>
        internal static string Sincronizado {
            get {
                return ResourceManager.GetString("Sincronizado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync.
        /// </summary>
        internal static string Sincronizar {
            get {
                return ResourceManager.GetString("Sincronizar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.
        /// </summary>
        internal static string Sistema {
            get {
                return ResourceManager.GetString("Sistema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Website update notes from Caseboard.
        /// </summary>
        internal static string Site_de_notas_de_atualizacao_do_Casebaord {
            get {
                return ResourceManager.GetString("Site_de_notas_de_atualizacao_do_Casebaord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sittel.
        /// </summary>
        internal static string Sittel {
            get {
                return ResourceManager.GetString("Sittel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to National Revenue.
        /// </summary>
        internal static string Situacao_Receita {
            get {
                return ResourceManager.GetString("Situacao_Receita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sent Text Messages.
        /// </summary>
        internal static string SMS_Enviadas {
            get {
                return ResourceManager.GetString("SMS_Enviadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Messages Received.
        /// </summary>
        internal static string SMS_Recebidas {
            get {
                return ResourceManager.GetString("SMS_Recebidas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Messages.
        /// </summary>
        internal static string SMS_Todas {
            get {
                return ResourceManager.GetString("SMS_Todas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Snapchat.
        /// </summary>
        internal static string Snapchat {
            get {
                return ResourceManager.GetString("Snapchat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About.
        /// </summary>
        internal static string Sobre {
            get {
                return ResourceManager.GetString("Sobre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About Designer.
        /// </summary>
        internal static string Sobre_Designer {
            get {
                return ResourceManager.GetString("Sobre_Designer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About Caseboard.
        /// </summary>
        internal static string Sobre_o_Caseboard {
            get {
                return ResourceManager.GetString("Sobre_o_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About the Designer.
        /// </summary>
        internal static string Sobre_o_Designer {
            get {
                return ResourceManager.GetString("Sobre_o_Designer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overwrite template from file with database template.
        /// </summary>
        internal static string Sobrescrever_o_modelo_do_arquivo_com_o_modelo_do_banco_de_dados {
            get {
                return ResourceManager.GetString("Sobrescrever_o_modelo_do_arquivo_com_o_modelo_do_banco_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nephew.
        /// </summary>
        internal static string Sobrinho {
            get {
                return ResourceManager.GetString("Sobrinho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Partner.
        /// </summary>
        internal static string Socio {
            get {
                return ResourceManager.GetString("Socio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access Request.
        /// </summary>
        internal static string Solicitacao_de_Acesso {
            get {
                return ResourceManager.GetString("Solicitacao_de_Acesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requests.
        /// </summary>
        internal static string Solicitacoes {
            get {
                return ResourceManager.GetString("Solicitacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request.
        /// </summary>
        internal static string Solicitar {
            get {
                return ResourceManager.GetString("Solicitar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request Access with Parameters.
        /// </summary>
        internal static string Solicitar_Acesso_ML {
            get {
                return ResourceManager.GetString("Solicitar_Acesso_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request Forced Deletion.
        /// </summary>
        internal static string Solicitar_exclusao_Forcada {
            get {
                return ResourceManager.GetString("Solicitar_exclusao_Forcada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single.
        /// </summary>
        internal static string Solteiro {
            get {
                return ResourceManager.GetString("Solteiro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analytical Solutions for a Safer World.
        /// </summary>
        internal static string Solucoes_analiticas_para_um_mundo_mais_seguro {
            get {
                return ResourceManager.GetString("Solucoes_analiticas_para_um_mundo_mais_seguro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sum.
        /// </summary>
        internal static string Soma {
            get {
                return ResourceManager.GetString("Soma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sum of the Totals.
        /// </summary>
        internal static string Soma_dos_Distintos_ML {
            get {
                return ResourceManager.GetString("Soma_dos_Distintos_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sum %.
        /// </summary>
        internal static string SomaPerc {
            get {
                return ResourceManager.GetString("SomaPerc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General Sum %.
        /// </summary>
        internal static string SomaPercGeral {
            get {
                return ResourceManager.GetString("SomaPercGeral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sum % - For Group.
        /// </summary>
        internal static string SomaPercGrupo {
            get {
                return ResourceManager.GetString("SomaPercGrupo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only Team.
        /// </summary>
        internal static string Somente_Equipe {
            get {
                return ResourceManager.GetString("Somente_Equipe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only Labels.
        /// </summary>
        internal static string Somente_etiquetas {
            get {
                return ResourceManager.GetString("Somente_etiquetas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External Only.
        /// </summary>
        internal static string Somente_Externos {
            get {
                return ResourceManager.GetString("Somente_Externos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internals Only.
        /// </summary>
        internal static string Somente_Internos {
            get {
                return ResourceManager.GetString("Somente_Internos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only links.
        /// </summary>
        internal static string Somente_ligacoes {
            get {
                return ResourceManager.GetString("Somente_ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only Selected.
        /// </summary>
        internal static string Somente_selecionados {
            get {
                return ResourceManager.GetString("Somente_selecionados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only User.
        /// </summary>
        internal static string Somente_Usuario {
            get {
                return ResourceManager.GetString("Somente_Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sql Server.
        /// </summary>
        internal static string Sql_Server {
            get {
                return ResourceManager.GetString("Sql_Server", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SSID.
        /// </summary>
        internal static string SSID {
            get {
                return ResourceManager.GetString("SSID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        internal static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading status.
        /// </summary>
        internal static string Status_da_Carga {
            get {
                return ResourceManager.GetString("Status_da_Carga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status - Acronym (pt).
        /// </summary>
        internal static string Status_DP {
            get {
                return ResourceManager.GetString("Status_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stress.
        /// </summary>
        internal static string Stress {
            get {
                return ResourceManager.GetString("Stress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Underflow.
        /// </summary>
        internal static string Subfluxo {
            get {
                return ResourceManager.GetString("Subfluxo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subgraph.
        /// </summary>
        internal static string Subgraph {
            get {
                return ResourceManager.GetString("Subgraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subprocess.
        /// </summary>
        internal static string Subprocesso {
            get {
                return ResourceManager.GetString("Subprocesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expanded Subprocess.
        /// </summary>
        internal static string Subprocesso_Expandido {
            get {
                return ResourceManager.GetString("Subprocesso_Expandido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace With.
        /// </summary>
        internal static string Substituir_por {
            get {
                return ResourceManager.GetString("Substituir_por", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace Text.
        /// </summary>
        internal static string Substituir_texto {
            get {
                return ResourceManager.GetString("Substituir_texto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace Text in File.
        /// </summary>
        internal static string Substituir_texto_de_arquivo {
            get {
                return ResourceManager.GetString("Substituir_texto_de_arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace entire registration in the database.
        /// </summary>
        internal static string Substituir_todo_o_registro_no_banco {
            get {
                return ResourceManager.GetString("Substituir_todo_o_registro_no_banco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace empty values.
        /// </summary>
        internal static string Substituir_valores_vazios {
            get {
                return ResourceManager.GetString("Substituir_valores_vazios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        internal static string Sucesso {
            get {
                return ResourceManager.GetString("Sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success/Error.
        /// </summary>
        internal static string Sucesso_Erro {
            get {
                return ResourceManager.GetString("Sucesso_Erro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suffix.
        /// </summary>
        internal static string Sufixo {
            get {
                return ResourceManager.GetString("Sufixo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Swiss.
        /// </summary>
        internal static string Suico {
            get {
                return ResourceManager.GetString("Suico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to South African.
        /// </summary>
        internal static string Sulafricano {
            get {
                return ResourceManager.GetString("Sulafricano", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Summary.
        /// </summary>
        internal static string Sumario {
            get {
                return ResourceManager.GetString("Sumario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Complete Higher Education.
        /// </summary>
        internal static string Superior_Completo {
            get {
                return ResourceManager.GetString("Superior_Completo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Doctorate.
        /// </summary>
        internal static string Superior_Doutorado {
            get {
                return ResourceManager.GetString("Superior_Doutorado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incomplete Higher Education.
        /// </summary>
        internal static string Superior_Incompleto {
            get {
                return ResourceManager.GetString("Superior_Incompleto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Master&apos;s degree.
        /// </summary>
        internal static string Superior_Mestrado {
            get {
                return ResourceManager.GetString("Superior_Mestrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Posdoctoral.
        /// </summary>
        internal static string Superior_Pos_Doutorado {
            get {
                return ResourceManager.GetString("Superior_Pos_Doutorado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Postgraduate.
        /// </summary>
        internal static string Superior_Pos_Graduado {
            get {
                return ResourceManager.GetString("Superior_Pos_Graduado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete duplicate characters.
        /// </summary>
        internal static string Suprimir_caracteres_duplicados {
            get {
                return ResourceManager.GetString("Suprimir_caracteres_duplicados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suspended.
        /// </summary>
        internal static string Suspenso {
            get {
                return ResourceManager.GetString("Suspenso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table.
        /// </summary>
        internal static string Tabela {
            get {
                return ResourceManager.GetString("Tabela", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A Table.
        /// </summary>
        internal static string Tabela_A {
            get {
                return ResourceManager.GetString("Tabela_A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auxiliary Table.
        /// </summary>
        internal static string Tabela_Auxiliar {
            get {
                return ResourceManager.GetString("Tabela_Auxiliar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain Auxiliary Table.
        /// </summary>
        internal static string Tabela_Auxiliar_Dominio {
            get {
                return ResourceManager.GetString("Tabela_Auxiliar_Dominio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B Table.
        /// </summary>
        internal static string Tabela_B {
            get {
                return ResourceManager.GetString("Tabela_B", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log table.
        /// </summary>
        internal static string Tabela_de_Log {
            get {
                return ResourceManager.GetString("Tabela_de_Log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables.
        /// </summary>
        internal static string Tabelas {
            get {
                return ResourceManager.GetString("Tabelas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables and Views.
        /// </summary>
        internal static string Tabelas_e_Views {
            get {
                return ResourceManager.GetString("Tabelas_e_Views", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tab.
        /// </summary>
        internal static string Tabulacao {
            get {
                return ResourceManager.GetString("Tabulacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        internal static string Tags {
            get {
                return ResourceManager.GetString("Tags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size.
        /// </summary>
        internal static string Tamanho {
            get {
                return ResourceManager.GetString("Tamanho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size in Bytes.
        /// </summary>
        internal static string Tamanho_bytes {
            get {
                return ResourceManager.GetString("Tamanho_bytes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icon Size.
        /// </summary>
        internal static string Tamanho_do_Icone {
            get {
                return ResourceManager.GetString("Tamanho_do_Icone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icon/Image size.
        /// </summary>
        internal static string Tamanho_do_Icone_Imagem {
            get {
                return ResourceManager.GetString("Tamanho_do_Icone_Imagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pin Size.
        /// </summary>
        internal static string Tamanho_do_Pin {
            get {
                return ResourceManager.GetString("Tamanho_do_Pin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prefix size.
        /// </summary>
        internal static string Tamanho_do_prefixo {
            get {
                return ResourceManager.GetString("Tamanho_do_prefixo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suffix size.
        /// </summary>
        internal static string Tamanho_do_sufixo {
            get {
                return ResourceManager.GetString("Tamanho_do_sufixo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text size.
        /// </summary>
        internal static string Tamanho_do_texto {
            get {
                return ResourceManager.GetString("Tamanho_do_texto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Objects size.
        /// </summary>
        internal static string Tamanho_dos_objetos {
            get {
                return ResourceManager.GetString("Tamanho_dos_objetos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Final Size.
        /// </summary>
        internal static string Tamanho_final {
            get {
                return ResourceManager.GetString("Tamanho_final", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min. Size.
        /// </summary>
        internal static string Tamanho_minimo {
            get {
                return ResourceManager.GetString("Tamanho_minimo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task.
        /// </summary>
        internal static string Tarefa {
            get {
                return ResourceManager.GetString("Tarefa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task assigned to user {0}.
        /// </summary>
        internal static string Tarefa_designada_ao_usuario_P0 {
            get {
                return ResourceManager.GetString("Tarefa_designada_ao_usuario_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task {0} started successfully.
        /// </summary>
        internal static string Tarefa_P0_inicializada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_P0_inicializada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task per User.
        /// </summary>
        internal static string Tarefa_por_Usuario {
            get {
                return ResourceManager.GetString("Tarefa_por_Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks.
        /// </summary>
        internal static string Tarefas {
            get {
                return ResourceManager.GetString("Tarefas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks Scheduled.
        /// </summary>
        internal static string Tarefas_Agendadas {
            get {
                return ResourceManager.GetString("Tarefas_Agendadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks Scheduled by User.
        /// </summary>
        internal static string Tarefas_Agendadas_Por_Usuario {
            get {
                return ResourceManager.GetString("Tarefas_Agendadas_Por_Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overdue tasks.
        /// </summary>
        internal static string Tarefas_Atrasadas {
            get {
                return ResourceManager.GetString("Tarefas_Atrasadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Tasks.
        /// </summary>
        internal static string Tarefas_Atuais {
            get {
                return ResourceManager.GetString("Tarefas_Atuais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks Canceled.
        /// </summary>
        internal static string Tarefas_Canceladas {
            get {
                return ResourceManager.GetString("Tarefas_Canceladas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks completed on Time.
        /// </summary>
        internal static string Tarefas_Concluidas_Dentro_do_Prazo {
            get {
                return ResourceManager.GetString("Tarefas_Concluidas_Dentro_do_Prazo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks completed outside of time.
        /// </summary>
        internal static string Tarefas_Concluidas_Fora_do_Prazo {
            get {
                return ResourceManager.GetString("Tarefas_Concluidas_Fora_do_Prazo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks del Case.
        /// </summary>
        internal static string Tarefas_do_Caso {
            get {
                return ResourceManager.GetString("Tarefas_do_Caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ongoing tasks.
        /// </summary>
        internal static string Tarefas_em_Andamento {
            get {
                return ResourceManager.GetString("Tarefas_em_Andamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Future Tasks - Template.
        /// </summary>
        internal static string Tarefas_Futuras_Por_Modelo {
            get {
                return ResourceManager.GetString("Tarefas_Futuras_Por_Modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks Started/Completed/Late.
        /// </summary>
        internal static string Tarefas_Iniciadas_Finalizadas_Atrasadas {
            get {
                return ResourceManager.GetString("Tarefas_Iniciadas_Finalizadas_Atrasadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Good Job Tasks - Current.
        /// </summary>
        internal static string Tarefas_Modelo_Atuais {
            get {
                return ResourceManager.GetString("Tarefas_Modelo_Atuais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Good Job Tasks - History.
        /// </summary>
        internal static string Tarefas_Modelo_Historico {
            get {
                return ResourceManager.GetString("Tarefas_Modelo_Historico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suspended Tasks.
        /// </summary>
        internal static string Tarefas_Pausadas {
            get {
                return ResourceManager.GetString("Tarefas_Pausadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Team&apos;s assignments.
        /// </summary>
        internal static string Tarefas_por_Equipe {
            get {
                return ResourceManager.GetString("Tarefas_por_Equipe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks per Template.
        /// </summary>
        internal static string Tarefas_Por_Modelo {
            get {
                return ResourceManager.GetString("Tarefas_Por_Modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks per User.
        /// </summary>
        internal static string Tarefas_Por_Usuario {
            get {
                return ResourceManager.GetString("Tarefas_Por_Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks close to deadline.
        /// </summary>
        internal static string Tarefas_Proximos_do_Prazo {
            get {
                return ResourceManager.GetString("Tarefas_Proximos_do_Prazo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiring Tasks.
        /// </summary>
        internal static string Tarefas_Vencendo {
            get {
                return ResourceManager.GetString("Tarefas_Vencendo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unreleased tasks.
        /// </summary>
        internal static string Tarefas_Vencidas {
            get {
                return ResourceManager.GetString("Tarefas_Vencidas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone.
        /// </summary>
        internal static string Telefone {
            get {
                return ResourceManager.GetString("Telefone", resourceCulture);
            }
        }
    }
}
