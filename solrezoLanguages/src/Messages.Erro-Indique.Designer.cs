namespace _solrezo.Languages {
    internal partial class Messages {
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao exibir campos da pesquisa.
        /// </summary>
        internal static string Erro_ao_exibir_campos_da_pesquisa {
            get {
                return ResourceManager.GetString("Erro_ao_exibir_campos_da_pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao gravar histórico.
        /// </summary>
        internal static string Erro_ao_gravar_historico {
            get {
                return ResourceManager.GetString("Erro_ao_gravar_historico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao montar campos da pesquisa.
        /// </summary>
        internal static string Erro_ao_montar_campos_da_pesquisa {
            get {
                return ResourceManager.GetString("Erro_ao_montar_campos_da_pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao montar Entidades/Ligações da requisição.
        /// </summary>
        internal static string Erro_ao_montar_Entidades_Ligacoes_da_requisicao {
            get {
                return ResourceManager.GetString("Erro_ao_montar_Entidades/Ligacoes_da_requisicao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao realizar a pesquisa.
        /// </summary>
        internal static string Erro_ao_realizar_a_pesquisa {
            get {
                return ResourceManager.GetString("Erro_ao_realizar_a_pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao realizar login no P0.
        /// </summary>
        internal static string Erro_ao_realizar_login_no_P0 {
            get {
                return ResourceManager.GetString("Erro_ao_realizar_login_no_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao realizar pesquisa da requisição P0 P1.
        /// </summary>
        internal static string Erro_ao_realizar_pesquisa_da_requisicao_p0_p1 {
            get {
                return ResourceManager.GetString("Erro_ao_realizar_pesquisa_da_requisicao_p0_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao recuperar chaves estrangeiras Verifique a configuração das ligações do modelo.
        /// </summary>
        internal static string Erro_ao_recuperar_chaves_estrangeiras_Verifique_a_configuracao_das_ligacoes_do_modelo {
            get {
                return ResourceManager.GetString("Erro_ao_recuperar_chaves_estrangeiras_Verifique_a_configuracao_das_ligacoes_do_modelo" +
                        "", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao salvar.
        /// </summary>
        internal static string Erro_ao_salvar {
            get {
                return ResourceManager.GetString("Erro_ao_salvar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao salvar configurações Caseboard.
        /// </summary>
        internal static string Erro_ao_salvar_configuracoes_Caseboard_ {
            get {
                return ResourceManager.GetString("Erro_ao_salvar_configuracoes_Caseboard.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao tentar converter P0 em P1.
        /// </summary>
        internal static string Erro_ao_tentar_converter_p0_em_p1 {
            get {
                return ResourceManager.GetString("Erro_ao_tentar_converter_p0_em_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro ao tentar limpar o mapa.
        /// </summary>
        internal static string Erro_ao_tentar_limpar_o_mapa {
            get {
                return ResourceManager.GetString("Erro_ao_tentar_limpar_o_mapa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erro na conexão com o banco de dados Verifique se todos os parâmetros estão corretos.
        /// </summary>
        internal static string Erro_na_conexao_com_o_banco_de_dados_Verifique_se_todos_os_parametros_estao_corretos {
            get {
                return ResourceManager.GetString("Erro_na_conexao_com_o_banco_de_dados_Verifique_se_todos_os_parametros_estao_corretos" +
                        "", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Especifique a extensão para continuar.
        /// </summary>
        internal static string Especifique_a_extensao_para_continuar {
            get {
                return ResourceManager.GetString("Especifique_a_extensao_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Essa ação é irreversível. Deseja realmente prosseguir?.
        /// </summary>
        internal static string Essa_acao_e_irreversivel_Deseja_realmente_prosseguir {
            get {
                return ResourceManager.GetString("Essa_acao_e_irreversivel_Deseja_realmente_prosseguir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Essa Entidade está sendo referenciada nas Ligações.
        /// </summary>
        internal static string Essa_Entidade_esta_sendo_referenciada_nas_Ligacoes {
            get {
                return ResourceManager.GetString("Essa_Entidade_esta_sendo_referenciada_nas_Ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Essa operação não pode ser cancelada.
        /// </summary>
        internal static string Essa_operacao_nao_pode_ser_cancelada {
            get {
                return ResourceManager.GetString("Essa_operacao_nao_pode_ser_cancelada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Essa operação não pode ser revertida . Deseja prosseguir?.
        /// </summary>
        internal static string Essa_operacao_nao_pode_ser_revertida_Deseja_prosseguir {
            get {
                return ResourceManager.GetString("Essa_operacao_nao_pode_ser_revertida_Deseja_prosseguir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Essas alterações serão aplicadas no banco de dados. Deseja prosseguir ?.
        /// </summary>
        internal static string Essas_alteracoes_serao_aplicadas_no_banco_de_dados_Deseja_prosseguir_ML {
            get {
                return ResourceManager.GetString("Essas_alteracoes_serao_aplicadas_no_banco_de_dados_Deseja_prosseguir_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esse Banco de Dados não possui nenhum schema..
        /// </summary>
        internal static string Esse_Banco_de_Dados_nao_possui_nenhum_schema_ {
            get {
                return ResourceManager.GetString("Esse_Banco_de_Dados_nao_possui_nenhum_schema.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esse conjunto não pode ser editado.
        /// </summary>
        internal static string Esse_conjunto_nao_pode_ser_editado {
            get {
                return ResourceManager.GetString("Esse_conjunto_nao_pode_ser_editado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esse schema não é compatível ao schema do banco..
        /// </summary>
        internal static string Esse_schema_nao_e_compativel_ao_schema_do_banco_ {
            get {
                return ResourceManager.GetString("Esse_schema_nao_e_compativel_ao_schema_do_banco.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação é irreversível. Deseja continuar?.
        /// </summary>
        internal static string Esta_acao_e_irreversivel_Deseja_continuar {
            get {
                return ResourceManager.GetString("Esta_acao_e_irreversivel_Deseja_continuar", resourceCulture);
            }
        }
        
        internal static string Esta_acao_e_irreversivel_Deseja_prosseguir_ML {
            get {
                return ResourceManager.GetString("Esta_acao_e_irreversivel_Deseja_prosseguir_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação é irreversível e irá excluir os anexos no banco de dados. Deseja prosseguir?.
        /// </summary>
        internal static string Esta_acao_e_irreversivel_e_ira_excluir_os_anexos_no_banco_de_dados_Deseja_prosseguir_ML {
            get {
                return ResourceManager.GetString("Esta_acao_e_irreversivel_e_ira_excluir_os_anexos_no_banco_de_dados_Deseja_prosseguir" +
                        "_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação irá abortar a tarefa e restaurar o estado de espera. Deseja continuar?.
        /// </summary>
        internal static string Esta_acao_ira_abortar_a_tarefa_e_restaurar_o_estado_de_espera_Deseja_continuar {
            get {
                return ResourceManager.GetString("Esta_acao_ira_abortar_a_tarefa_e_restaurar_o_estado_de_espera_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação irá cancelar a tarefa. Deseja continuar?.
        /// </summary>
        internal static string Esta_acao_ira_cancelar_a_tarefa_Deseja_continuar {
            get {
                return ResourceManager.GetString("Esta_acao_ira_cancelar_a_tarefa_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação irá cancelar todas as tarefas em andamento, e irá fechar o caso. Deseja continuar?.
        /// </summary>
        internal static string Esta_acao_ira_cancelar_todas_as_tarefas_em_andamento_e_ira_fechar_o_caso_Deseja_continuar {
            get {
                return ResourceManager.GetString("Esta_acao_ira_cancelar_todas_as_tarefas_em_andamento_e_ira_fechar_o_caso_Deseja_cont" +
                        "inuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação irá criar um novo arquivo de modelo desvinculado do banco de dados e do modelo antigo.
        /// </summary>
        internal static string Esta_acao_ira_criar_um_novo_arquivo_de_modelo_desvinculado_do_banco_de_dados_e_do_modelo_antigo {
            get {
                return ResourceManager.GetString("Esta_acao_ira_criar_um_novo_arquivo_de_modelo_desvinculado_do_banco_de_dados_e_do_mo" +
                        "delo_antigo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação irá encerrar todas as tarefas em andamento e irá fechar o caso. Deseja continuar?.
        /// </summary>
        internal static string Esta_acao_ira_encerrar_todas_as_tarefas_em_andamento_e_ira_fechar_o_caso_Deseja_continuar {
            get {
                return ResourceManager.GetString("Esta_acao_ira_encerrar_todas_as_tarefas_em_andamento_e_ira_fechar_o_caso_Deseja_cont" +
                        "inuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação irá pausar a tarefa e suas ações ficarão suspensas. Deseja continuar?.
        /// </summary>
        internal static string Esta_acao_ira_pausar_a_tarefa_e_suas_acoes_ficarao_suspensas_Deseja_continuar {
            get {
                return ResourceManager.GetString("Esta_acao_ira_pausar_a_tarefa_e_suas_acoes_ficarao_suspensas_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação já foi executada. Executar ela novamente fará com que o histórico da anterior seja perdido. Deseja executar mesmo assim?.
        /// </summary>
        internal static string Esta_acao_ja_foi_executada_Executar_ela_novamente_fara_com_que_o_historico_da_anterior_seja_perdido_Deseja_executar_mesmo_assim {
            get {
                return ResourceManager.GetString("Esta_acao_ja_foi_executada_Executar_ela_novamente_fara_com_que_o_historico_da_anteri" +
                        "or_seja_perdido_Deseja_executar_mesmo_assim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação não é reversível. Deseja prosseguir?.
        /// </summary>
        internal static string Esta_acao_nao_e_reversivel_Deseja_prosseguir_ML {
            get {
                return ResourceManager.GetString("Esta_acao_nao_e_reversivel_Deseja_prosseguir_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação não é reversível e será aplicada ao banco de dados. Deseja continuar?.
        /// </summary>
        internal static string Esta_acao_nao_e_reversivel_e_sera_aplicada_ao_banco_de_dados_Deseja_continuar {
            get {
                return ResourceManager.GetString("Esta_acao_nao_e_reversivel_e_sera_aplicada_ao_banco_de_dados_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação não pode ser executada porque esta coluna está sendo utilizada em outra Ação de Coluna. Remova o uso desta coluna antes de aplicar a ação.
        /// </summary>
        internal static string Esta_acao_nao_pode_ser_executada_porque_esta_coluna_esta_sendo_utilizada_em_outra_Acao_de_Coluna_Remova_o_uso_desta_coluna_antes_de_aplicar_a_acao {
            get {
                return ResourceManager.GetString("Esta_acao_nao_pode_ser_executada_porque_esta_coluna_esta_sendo_utilizada_em_outra_Ac" +
                        "ao_de_Coluna_Remova_o_uso_desta_coluna_antes_de_aplicar_a_acao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação não pode ser executada porque esta coluna está sendo utilizada na importação. Remova o uso desta coluna antes de aplicar a ação.
        /// </summary>
        internal static string Esta_acao_nao_pode_ser_executada_porque_esta_coluna_esta_sendo_utilizada_na_importacao_Remova_o_uso_desta_coluna_antes_de_aplicar_a_acao {
            get {
                return ResourceManager.GetString("Esta_acao_nao_pode_ser_executada_porque_esta_coluna_esta_sendo_utilizada_na_importac" +
                        "ao_Remova_o_uso_desta_coluna_antes_de_aplicar_a_acao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação não posera ser desfeita. Deseja continuar?.
        /// </summary>
        internal static string Esta_acao_nao_posera_ser_desfeita_Deseja_continuar {
            get {
                return ResourceManager.GetString("Esta_acao_nao_posera_ser_desfeita_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ação pode envolver muitos dados e levar um tempo considerável. Deseja prosseguir?.
        /// </summary>
        internal static string Esta_acao_pode_envolver_muitos_dados_e_levar_um_tempo_consideravel_Deseja_prosseguir_ML {
            get {
                return ResourceManager.GetString("Esta_acao_pode_envolver_muitos_dados_e_levar_um_tempo_consideravel_Deseja_prosseguir" +
                        "_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta base de dados não contem nenhum schema.
        /// </summary>
        internal static string Esta_base_de_dados_nao_contem_nenhum_schema_ {
            get {
                return ResourceManager.GetString("Esta_base_de_dados_nao_contem_nenhum_schema.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta entidade já possui um tipo semantico correspondente em seu modelo atual. Deseja alterar?.
        /// </summary>
        internal static string Esta_entidade_ja_possui_um_tipo_semantico_correspondente_em_seu_modelo_atual_Deseja_alterar {
            get {
                return ResourceManager.GetString("Esta_entidade_ja_possui_um_tipo_semantico_correspondente_em_seu_modelo_atual_Deseja_a" +
                        "lterar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta ligação já possui um tipo semantico correspondente em seu modelo atual. Deseja alterar?.
        /// </summary>
        internal static string Esta_ligacao_ja_possui_um_tipo_semantico_correspondente_em_seu_modelo_atual_Deseja_alterar {
            get {
                return ResourceManager.GetString("Esta_ligacao_ja_possui_um_tipo_semantico_correspondente_em_seu_modelo_atual_Deseja_al" +
                        "terar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta linha não pode ser trocada.
        /// </summary>
        internal static string Esta_linha_nao_pode_ser_trocada {
            get {
                return ResourceManager.GetString("Esta_linha_nao_pode_ser_trocada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta lista não pode ser excluida porque está em uso.
        /// </summary>
        internal static string Esta_lista_nao_pode_ser_excluida_porque_esta_em_uso {
            get {
                return ResourceManager.GetString("Esta_lista_nao_pode_ser_excluida_porque_esta_em_uso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta operação não pode ser revertida .
        /// </summary>
        internal static string Esta_operacao_nao_pode_ser_revertida_ {
            get {
                return ResourceManager.GetString("Esta_operacao_nao_pode_ser_revertida.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta pasta não pode ser excluida.
        /// </summary>
        internal static string Esta_pasta_nao_pode_ser_excluida {
            get {
                return ResourceManager.GetString("Esta_pasta_nao_pode_ser_excluida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta pasta não pode ser recortada.
        /// </summary>
        internal static string Esta_pasta_nao_pode_ser_recortada {
            get {
                return ResourceManager.GetString("Esta_pasta_nao_pode_ser_recortada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta pasta não pode ser renomeada.
        /// </summary>
        internal static string Esta_pasta_nao_pode_ser_renomeada {
            get {
                return ResourceManager.GetString("Esta_pasta_nao_pode_ser_renomeada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta requisição esta finalizada. Deseja abrir novamente para voltar a receber respostas?.
        /// </summary>
        internal static string Esta_requisicao_esta_finalizada_Deseja_abrir_novamente_para_voltar_a_receber_respostas {
            get {
                return ResourceManager.GetString("Esta_requisicao_esta_finalizada_Deseja_abrir_novamente_para_voltar_a_receber_resposta" +
                        "s", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta tarefa ainda não foi iniciada.
        /// </summary>
        internal static string Esta_tarefa_ainda_nao_foi_iniciada {
            get {
                return ResourceManager.GetString("Esta_tarefa_ainda_nao_foi_iniciada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta tarefa esta aguardando pela resposta de um gateway. no caso P0.
        /// </summary>
        internal static string Esta_tarefa_esta_aguardando_pela_resposta_de_um_gateway_no_caso_P0 {
            get {
                return ResourceManager.GetString("Esta_tarefa_esta_aguardando_pela_resposta_de_um_gateway_no_caso_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta tarefa foi cancelada.
        /// </summary>
        internal static string Esta_tarefa_foi_cancelada {
            get {
                return ResourceManager.GetString("Esta_tarefa_foi_cancelada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esta tarefa já foi finalizada.
        /// </summary>
        internal static string Esta_tarefa_ja_foi_finalizada {
            get {
                return ResourceManager.GetString("Esta_tarefa_ja_foi_finalizada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Este conjunto esta vazio.
        /// </summary>
        internal static string Este_conjunto_esta_vazio {
            get {
                return ResourceManager.GetString("Este_conjunto_esta_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Este conjunto ja existe.
        /// </summary>
        internal static string Este_conjunto_ja_existe {
            get {
                return ResourceManager.GetString("Este_conjunto_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Este conjunto já foi inserido.
        /// </summary>
        internal static string Este_conjunto_ja_foi_inserido {
            get {
                return ResourceManager.GetString("Este_conjunto_ja_foi_inserido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Este conteúdo não está disponível no momento.
        /// </summary>
        internal static string Este_conteudo_nao_esta_disponivel_no_momento {
            get {
                return ResourceManager.GetString("Este_conteudo_nao_esta_disponivel_no_momento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Este gateway já foi executado no caso. P0.
        /// </summary>
        internal static string Este_gateway_ja_foi_executado_no_caso_P0 {
            get {
                return ResourceManager.GetString("Este_gateway_ja_foi_executado_no_caso_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Este servidor já possui um modelo aplicado que é diferente do seu atual.
        /// </summary>
        internal static string Este_servidor_ja_possui_um_modelo_aplicado_que_e_diferente_do_seu_atual {
            get {
                return ResourceManager.GetString("Este_servidor_ja_possui_um_modelo_aplicado_que_e_diferente_do_seu_atual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Este tipo de camada não recebe pontos adicionais.
        /// </summary>
        internal static string Este_tipo_de_camada_nao_recebe_pontos_adicionais {
            get {
                return ResourceManager.GetString("Este_tipo_de_camada_nao_recebe_pontos_adicionais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Este usuario esta bloqueado.
        /// </summary>
        internal static string Este_usuario_esta_bloqueado {
            get {
                return ResourceManager.GetString("Este_usuario_esta_bloqueado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Estrutura carregada com sucesso.
        /// </summary>
        internal static string Estrutura_carregada_com_sucesso_IBASE {
            get {
                return ResourceManager.GetString("Estrutura_carregada_com_sucesso_IBASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Estrutura de analise esta vazia.
        /// </summary>
        internal static string Estrutura_de_analise_esta_vazia {
            get {
                return ResourceManager.GetString("Estrutura_de_analise_esta_vazia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Estrutura do caso copiada com sucesso para Área de Transferência.
        /// </summary>
        internal static string Estrutura_do_caso_copiada_com_sucesso_para_Area_de_Transferencia {
            get {
                return ResourceManager.GetString("Estrutura_do_caso_copiada_com_sucesso_para_Area_de_Transferencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Estrutura exportada com sucesso.
        /// </summary>
        internal static string Estrutura_exportada_com_sucesso {
            get {
                return ResourceManager.GetString("Estrutura_exportada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exclua uma para inserir um novo atributo.
        /// </summary>
        internal static string Exclua_uma_para_inserir_um_novo_atributo {
            get {
                return ResourceManager.GetString("Exclua_uma_para_inserir_um_novo_atributo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluido com sucesso.
        /// </summary>
        internal static string Excluido_com_sucesso {
            get {
                return ResourceManager.GetString("Excluido_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluindo Grupo de Licença.
        /// </summary>
        internal static string Excluindo_Grupo_de_Licenca {
            get {
                return ResourceManager.GetString("Excluindo_Grupo_de_Licenca", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluindo Grupo de Usuários.
        /// </summary>
        internal static string Excluindo_Grupo_de_Usuarios {
            get {
                return ResourceManager.GetString("Excluindo_Grupo_de_Usuarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluindo Licença Offline.
        /// </summary>
        internal static string Excluindo_Licenca_Offline {
            get {
                return ResourceManager.GetString("Excluindo_Licenca_Offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluir Arquivo de Pesquisa.
        /// </summary>
        internal static string Excluir_Arquivo_de_Pesquisa {
            get {
                return ResourceManager.GetString("Excluir_Arquivo_de_Pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluir Arquivo Grafico.
        /// </summary>
        internal static string Excluir_Arquivo_Grafico {
            get {
                return ResourceManager.GetString("Excluir_Arquivo_Grafico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluir Board.
        /// </summary>
        internal static string Excluir_Board {
            get {
                return ResourceManager.GetString("Excluir_Board", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluir Entidade.
        /// </summary>
        internal static string Excluir_Entidade {
            get {
                return ResourceManager.GetString("Excluir_Entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluir grupo de usuário.
        /// </summary>
        internal static string Excluir_grupo_de_usuario {
            get {
                return ResourceManager.GetString("Excluir_grupo_de_usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluir Ligação.
        /// </summary>
        internal static string Excluir_Ligacao {
            get {
                return ResourceManager.GetString("Excluir_Ligacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluir Modelo.
        /// </summary>
        internal static string Excluir_Modelo {
            get {
                return ResourceManager.GetString("Excluir_Modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excluir Web Service.
        /// </summary>
        internal static string Excluir_Web_Service {
            get {
                return ResourceManager.GetString("Excluir_Web_Service", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exclusão de Entidades e Ligações.
        /// </summary>
        internal static string Exclusao_de_conjunto {
            get {
                return ResourceManager.GetString("Exclusao_de_conjunto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exclusão de Itens no banco....
        /// </summary>
        internal static string Exclusao_de_Itens_banco {
            get {
                return ResourceManager.GetString("Exclusao_de_Itens_banco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exclusão Forçada de Licença Offline.
        /// </summary>
        internal static string Exclusao_Forcada_de_Licenca_Offline {
            get {
                return ResourceManager.GetString("Exclusao_Forcada_de_Licenca_Offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Executando Pesquisa.
        /// </summary>
        internal static string Executando_Pesquisa {
            get {
                return ResourceManager.GetString("Executando_Pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Execute o processamento de metadados para continuar.
        /// </summary>
        internal static string Execute_o_processamento_de_metadados_para_continuar {
            get {
                return ResourceManager.GetString("Execute_o_processamento_de_metadados_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existe outro atributo com o valor selecionado.
        /// </summary>
        internal static string Existe_outro_atributo_com_o_valor_selecionado {
            get {
                return ResourceManager.GetString("Existe_outro_atributo_com_o_valor_selecionado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existe um filtro utilizado que ainda não foi configurado.
        /// </summary>
        internal static string Existe_um_filtro_utilizado_que_ainda_não_foi_configurado {
            get {
                return ResourceManager.GetString("Existe_um_filtro_utilizado_que_ainda_não_foi_configurado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existe uma Ação Utilizada que ainda nao foi aplicada. Execute ou exclua esta ação antes de continuar.
        /// </summary>
        internal static string Existe_uma_Acao_Utilizada_que_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_antes_de_continuar {
            get {
                return ResourceManager.GetString("Existe_uma_Acao_Utilizada_que_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_ant" +
                        "es_de_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existem documentos a serem anexados a tarefa. Deseja continuar?.
        /// </summary>
        internal static string Existem_documentos_a_serem_anexados_a_tarefa_Deseja_continuar {
            get {
                return ResourceManager.GetString("Existem_documentos_a_serem_anexados_a_tarefa_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existem dois operadores em sequencia.
        /// </summary>
        internal static string Existem_dois_operadores_em_sequencia {
            get {
                return ResourceManager.GetString("Existem_dois_operadores_em_sequencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existem Ligacoes referenciado Entidades que foram excluidas do modelo.
        /// </summary>
        internal static string Existem_Ligacoes_referenciado_Entidades_que_foram_excluidas_do_modelo {
            get {
                return ResourceManager.GetString("Existem_Ligacoes_referenciado_Entidades_que_foram_excluidas_do_modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existem modelos incompleto no sistema. P0, Deseja continuar.
        /// </summary>
        internal static string Existem_modelos_incompleto_no_sistema_p0_Deseja_continuar {
            get {
                return ResourceManager.GetString("Existem_modelos_incompleto_no_sistema_p0_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existem Modelos incompletos.
        /// </summary>
        internal static string Existem_Modelos_incompletos {
            get {
                return ResourceManager.GetString("Existem_Modelos_incompletos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existem partes do fluxo que estão desconexas. Conecte todas as tarefas no fluxo para continuar ?.
        /// </summary>
        internal static string Existem_partes_do_fluxo_que_estao_desconexas_Conecte_todas_as_tarefas_no_fluxo_para_continuar_ML {
            get {
                return ResourceManager.GetString("Existem_partes_do_fluxo_que_estao_desconexas_Conecte_todas_as_tarefas_no_fluxo_para_c" +
                        "ontinuar_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Explodir Entidade.
        /// </summary>
        internal static string Explodir_Entidade {
            get {
                return ResourceManager.GetString("Explodir_Entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exportacao finalizada com sucesso.
        /// </summary>
        internal static string Exportacao_finalizada_com_sucesso {
            get {
                return ResourceManager.GetString("Exportacao_finalizada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extensao de arquivo invalida.
        /// </summary>
        internal static string Extensao_de_arquivo_invalida {
            get {
                return ResourceManager.GetString("Extensao_de_arquivo_invalida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Facebook. P0, Capturando amigos.
        /// </summary>
        internal static string Facebook_P0_Capturando_amigos {
            get {
                return ResourceManager.GetString("Facebook_P0_Capturando_amigos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Facebook. P0, Capturando dados do perfil.
        /// </summary>
        internal static string Facebook_P0_Capturando_dados_do_perfil {
            get {
                return ResourceManager.GetString("Facebook_P0_Capturando_dados_do_perfil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Facebook. P0, Capturando publicacoes.
        /// </summary>
        internal static string Facebook_P0_Capturando_publicacoes {
            get {
                return ResourceManager.GetString("Facebook_P0_Capturando_publicacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Facebook. P0, Capturando seguidores.
        /// </summary>
        internal static string Facebook_P0_Capturando_seguidores {
            get {
                return ResourceManager.GetString("Facebook_P0_Capturando_seguidores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Faces geradas com sucesso.
        /// </summary>
        internal static string Faces_geradas_com_sucesso {
            get {
                return ResourceManager.GetString("Faces_geradas_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Falha ao conectar no banco Colab.
        /// </summary>
        internal static string Falha_ao_conectar_no_banco_Colab {
            get {
                return ResourceManager.GetString("Falha_ao_conectar_no_banco_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Falha ao conectar nos bancos de dados.
        /// </summary>
        internal static string Falha_ao_conectar_nos_bancos_de_dados {
            get {
                return ResourceManager.GetString("Falha_ao_conectar_nos_bancos_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Falha ao converter o valor (P0) no formato (P1).
        /// </summary>
        internal static string Falha_ao_converter_o_valor_P0_no_formato_P1 {
            get {
                return ResourceManager.GetString("Falha_ao_converter_o_valor_P0_no_formato_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Falha ao realizar Login.
        /// </summary>
        internal static string Falha_ao_realizar_Login {
            get {
                return ResourceManager.GetString("Falha_ao_realizar_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Falha na reprodução.
        /// </summary>
        internal static string Falha_na_reproducao {
            get {
                return ResourceManager.GetString("Falha_na_reproducao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Favor inserir ao menos um item na lista de captura..
        /// </summary>
        internal static string Favor_inserir_ao_menos_um_item_na_lista_de_captura {
            get {
                return ResourceManager.GetString("Favor_inserir_ao_menos_um_item_na_lista_de_captura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Favor selecionar um perfil.
        /// </summary>
        internal static string Favor_selecionar_um_perfil {
            get {
                return ResourceManager.GetString("Favor_selecionar_um_perfil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Favor verificar as informações de conexão e corrigir os erros contidos..
        /// </summary>
        internal static string Favor_verificar_as_informacoes_de_conexao_e_corrigir_os_erros_contidos_ {
            get {
                return ResourceManager.GetString("Favor_verificar_as_informacoes_de_conexao_e_corrigir_os_erros_contidos.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Foi encontrado um novo modelo no servidor de dados, e ele será atualizado agora.
        /// </summary>
        internal static string Foi_encontrado_um_novo_modelo_no_servidor_de_dados_e_ele_sera_atualizado_agora {
            get {
                return ResourceManager.GetString("Foi_encontrado_um_novo_modelo_no_servidor_de_dados_e_ele_sera_atualizado_agora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Foram encontradas ações que dependem desta ação, e elas tambem serão excluídas. Deseja continuar?.
        /// </summary>
        internal static string Foram_encontradas_acoes_que_dependem_desta_acao_e_elas_tambem_serao_excluidas_Deseja_continuar {
            get {
                return ResourceManager.GetString("Foram_encontradas_acoes_que_dependem_desta_acao_e_elas_tambem_serao_excluidas_Deseja" +
                        "_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Foram encontrados p0 valores distintos para a seleção atual, e isso pode tornar o processo a partir daqui um pouco lento, Deseja continuar assim mesmo.
        /// </summary>
        internal static string Foram_encontrados_p0_valores_distintos_para_a_selecao_atual_e_isso_pode_tornar_o_processo_a_partir_daqui_um_pouco_lento_Deseja_continuar_assim_mesmo {
            get {
                return ResourceManager.GetString("Foram_encontrados_p0_valores_distintos_para_a_selecao_atual_e_isso_pode_tornar_o_pr" +
                        "ocesso_a_partir_daqui_um_pouco_lento_Deseja_continuar_assim_mesmo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Foram realizadas duas tentativas de obtenção de licença dinamica sem sucesso. O Caseboard será encerrado agora.
        /// </summary>
        internal static string Foram_realizadas_duas_tentativas_de_obtencao_de_licenca_dinamica_sem_sucesso_O_Caseboard_sera_encerrado_agora {
            get {
                return ResourceManager.GetString("Foram_realizadas_duas_tentativas_de_obtencao_de_licenca_dinamica_sem_sucesso_O_Casebo" +
                        "ard_sera_encerrado_agora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formato de arquivo incorreto..
        /// </summary>
        internal static string Formato_de_arquivo_incorreto_ {
            get {
                return ResourceManager.GetString("Formato_de_arquivo_incorreto.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formato de data invalido. Digite a data no formato dd mm aaaa.
        /// </summary>
        internal static string Formato_de_data_invalido_Digite_a_data_no_formato_dd_mm_aaaa {
            get {
                return ResourceManager.GetString("Formato_de_data_invalido_Digite_a_data_no_formato_dd_mm_aaaa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formato de hora invalido. Digite no formato HH-mm ou HH mm ss.
        /// </summary>
        internal static string Formato_de_hora_invalido_Digite_no_formato_HH_mm_ou_HH_mm_ss {
            get {
                return ResourceManager.GetString("Formato_de_hora_invalido_Digite_no_formato_HH_mm_ou_HH_mm_ss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formato invalido..
        /// </summary>
        internal static string Formato_invalido_ {
            get {
                return ResourceManager.GetString("Formato_invalido.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gerando Chave de Ativação do Caseboard.
        /// </summary>
        internal static string Gerando_Chave_de_Ativacao_do_Caseboard {
            get {
                return ResourceManager.GetString("Gerando_Chave_de_Ativacao_do_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gerando Licença Offline.
        /// </summary>
        internal static string Gerando_Licenca_Offline {
            get {
                return ResourceManager.GetString("Gerando_Licenca_Offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gravando no Banco de Dados.
        /// </summary>
        internal static string Gravando_no_Banco_de_Dados {
            get {
                return ResourceManager.GetString("Gravando_no_Banco_de_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grupo usado para representar uma equipe responsável pela execução de tarefas.
        /// </summary>
        internal static string Grupo_usado_para_representar_uma_equipe_responsavel_pela_execucao_de_tarefas {
            get {
                return ResourceManager.GetString("Grupo_usado_para_representar_uma_equipe_responsavel_pela_execucao_de_tarefas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grupos com usuarios nao podem ser excluídos.
        /// </summary>
        internal static string Grupos_com_usuarios_nao_podem_ser_excluidos {
            get {
                return ResourceManager.GetString("Grupos_com_usuarios_nao_podem_ser_excluidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Há mais de uma entidade mesclada na pesquisa visual.
        /// </summary>
        internal static string Ha_mais_de_uma_entidade_mesclada_na_pesquisa_visual {
            get {
                return ResourceManager.GetString("Ha_mais_de_uma_entidade_mesclada_na_pesquisa_visual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hashes geradas com sucesso.
        /// </summary>
        internal static string Hashes_geradas_com_sucesso {
            get {
                return ResourceManager.GetString("Hashes_geradas_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hora final não pode ser menor que hora inicio.
        /// </summary>
        internal static string Hora_final_nao_pode_ser_menor_que_hora_inicio {
            get {
                return ResourceManager.GetString("Hora_final_nao_pode_ser_menor_que_hora_inicio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Houve um erro ao salvar o arquivo de configuração Caseboard. P0.
        /// </summary>
        internal static string Houve_um_erro_ao_salvar_o_arquivo_de_configuracao_Caseboard_P0 {
            get {
                return ResourceManager.GetString("Houve_um_erro_ao_salvar_o_arquivo_de_configuracao_Caseboard_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Houve um erro ao salvar o arquivo de modelo de dados: P0.
        /// </summary>
        internal static string Houve_um_erro_ao_salvar_o_arquivo_de_modelo_de_dados_P0 {
            get {
                return ResourceManager.GetString("Houve_um_erro_ao_salvar_o_arquivo_de_modelo_de_dados_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icone já existe .
        /// </summary>
        internal static string Icone_ja_existe_ {
            get {
                return ResourceManager.GetString("Icone_ja_existe.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID da Busca não pode ser 0.
        /// </summary>
        internal static string ID_da_Busca_nao_pode_ser_0 {
            get {
                return ResourceManager.GetString("ID_da_Busca_nao_pode_ser_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID da configuração não pode ser 0.
        /// </summary>
        internal static string ID_da_configuracao_nao_pode_ser_0 {
            get {
                return ResourceManager.GetString("ID_da_configuracao_nao_pode_ser_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID da Pesquisa não pode ser menor que 0.
        /// </summary>
        internal static string ID_da_Pesquisa_nao_pode_ser_menor_que_0 {
            get {
                return ResourceManager.GetString("ID_da_Pesquisa_nao_pode_ser_menor_que_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID da Pesquisa Visual não pode ser 0.
        /// </summary>
        internal static string ID_da_Pesquisa_Visual_nao_pode_ser_0 {
            get {
                return ResourceManager.GetString("ID_da_Pesquisa_Visual_nao_pode_ser_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID do Board não pode ser 0.
        /// </summary>
        internal static string ID_do_Board_nao_pode_ser_0 {
            get {
                return ResourceManager.GetString("ID_do_Board_nao_pode_ser_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID do grupo não pode ser 0.
        /// </summary>
        internal static string ID_do_grupo_nao_pode_ser_0 {
            get {
                return ResourceManager.GetString("ID_do_grupo_nao_pode_ser_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID do Mapa não pode ser menor que 0.
        /// </summary>
        internal static string ID_do_Mapa_nao_pode_ser_menor_que_0 {
            get {
                return ResourceManager.GetString("ID_do_Mapa_nao_pode_ser_menor_que_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID do (p0) não pode ser menor que Zero.
        /// </summary>
        internal static string ID_do_p0_nao_pode_ser_menor_que_Zero {
            get {
                return ResourceManager.GetString("ID_do_p0_nao_pode_ser_menor_que_Zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID do usuario não pode ser 0.
        /// </summary>
        internal static string ID_do_usuario_nao_pode_ser_0 {
            get {
                return ResourceManager.GetString("ID_do_usuario_nao_pode_ser_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID do usuário não pode ser menor que 0.
        /// </summary>
        internal static string ID_do_usuario_nao_pode_ser_menor_que_0 {
            get {
                return ResourceManager.GetString("ID_do_usuario_nao_pode_ser_menor_que_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Imagem copiada para a área de transferencia.
        /// </summary>
        internal static string Imagem_copiada_para_a_area_de_transferencia {
            get {
                return ResourceManager.GetString("Imagem_copiada_para_a_area_de_transferencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Imagem exportada com sucesso.
        /// </summary>
        internal static string Imagem_exportada_com_sucesso {
            get {
                return ResourceManager.GetString("Imagem_exportada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Imagem salva com sucesso.
        /// </summary>
        internal static string Imagem_salva_com_sucesso {
            get {
                return ResourceManager.GetString("Imagem_salva_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importacao realizada com sucesso.
        /// </summary>
        internal static string Importacao_realizada_com_sucesso {
            get {
                return ResourceManager.GetString("Importacao_realizada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importando arquivo: P0.
        /// </summary>
        internal static string Importando_arquivo_p0 {
            get {
                return ResourceManager.GetString("Importando_arquivo_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Imprimindo Graficos.
        /// </summary>
        internal static string Imprimindo_Graficos {
            get {
                return ResourceManager.GetString("Imprimindo_Graficos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Indique um valor para distancia temporal dos itens.
        /// </summary>
        internal static string Indique_um_valor_para_distancia_temporal_dos_itens {
            get {
                return ResourceManager.GetString("Indique_um_valor_para_distancia_temporal_dos_itens", resourceCulture);
            }
        }
    }
}
