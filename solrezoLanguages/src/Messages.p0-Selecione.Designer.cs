namespace _solrezo.Languages {
    internal partial class Messages {
        
        /// <summary>
        /// The key begins with "p0", which matches the other format-style names in this class.
        /// Whether the text holds a placeholder depends on the resource entry, not on this
        /// accessor.
        /// </summary>
        internal static string p0_entidades_ligacoes_estao_sem_atributo_de_data_e_hora_configurados_e_foram_enviadas_para_o_final_da_ordenacao {
            get {
                // The key is split across two literals that are joined at compile time. The
                // resource entry must match the joined text, with no space or separator at the
                // split point.
                return ResourceManager.GetString("p0_entidades_ligacoes_estao_sem_atributo_de_data_e_hora_configurados_e_foram_enviadas_" +
                        "para_o_final_da_ordenacao", resourceCulture);
            }
        }
        
        internal static string p0_entidades_ligacoes_estao_sem_data_e_hora_e_foram_enviadas_para_o_final_da_ordenacao {
            get {
                // Appending an empty literal leaves the key unchanged. The lookup uses the full
                // name written in the first literal.
                return ResourceManager.GetString("p0_entidades_ligacoes_estao_sem_data_e_hora_e_foram_enviadas_para_o_final_da_ordenacao" +
                        "", resourceCulture);
            }
        }
        
        internal static string p0_hashes_iguais_encontradas {
            get {
                // The key starts with "p0", which matches the format-style names elsewhere in this
                // class. Callers that substitute a value need the resource text to hold a matching
                // placeholder.
                return ResourceManager.GetString("p0_hashes_iguais_encontradas", resourceCulture);
            }
        }
        
        internal static string Para_configurar_uma_direcao_a_partir_do_arquivo_de_dados_selecione_a_opcao_Do_arquivo_de_dados {
            get {
                return ResourceManager.GetString("Para_configurar_uma_direcao_a_partir_do_arquivo_de_dados_selecione_a_opcao_Do_arquivo" +
                        "_de_dados", resourceCulture);
            }
        }
        
        internal static string Para_identificar_caminho_selecione_apenas_duas_entidades {
            // Differs from the next key only by "apenas". The two are separate entries and must
            // not be merged.
            get {
                return ResourceManager.GetString("Para_identificar_caminho_selecione_apenas_duas_entidades", resourceCulture);
            }
        }
        
        internal static string Para_identificar_caminho_selecione_duas_entidades {
            // This entry is separate from the "apenas" variant above, so each key resolves on its
            // own.
            get {
                return ResourceManager.GetString("Para_identificar_caminho_selecione_duas_entidades", resourceCulture);
            }
        }
        
        internal static string Para_o_tipo_de_grafico_P0_nao_e_possivel_criar_Linhas_de_Tendencia {
            // The "P0" in the key is part of the name only. This accessor passes no arguments when
            // it reads the text.
            get {
                return ResourceManager.GetString("Para_o_tipo_de_grafico_P0_nao_e_possivel_criar_Linhas_de_Tendencia", resourceCulture);
            }
        }
        
        internal static string Para_solucionar_este_problema_DP {
            // The key suffix "DP" is part of the resource name and must be kept exactly when the
            // key is looked up.
            get {
                return ResourceManager.GetString("Para_solucionar_este_problema_DP", resourceCulture);
            }
        }
        
        internal static string Parenteses_aberto_nao_foi_fechado_corretamente {
            // Parenthesis-balance error for an unclosed opening parenthesis. Its counterpart for
            // an unmatched closing parenthesis follows.
            get {
                return ResourceManager.GetString("Parenteses_aberto_nao_foi_fechado_corretamente", resourceCulture);
            }
        }
        
        internal static string Parenteses_fechado_nao_foi_aberto_corretamente {
            // Counterpart of the message above, for a closing parenthesis with no opening one.
            get {
                return ResourceManager.GetString("Parenteses_fechado_nao_foi_aberto_corretamente", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read-only accessor for the localized text. Like every accessor here, it returns null
        /// when no entry with this key exists for the culture or any fallback culture.
        /// </summary>
        internal static string Pasta_de_icones_nao_encontrada_ {
            get {
                // The lookup key ends with a period while the property name ends with an
                // underscore. The key must match the resource entry character for character, so
                // the key must not be renamed to follow the property.
                return ResourceManager.GetString("Pasta_de_icones_nao_encontrada.", resourceCulture);
            }
        }
        
        internal static string Pastas_publicas_nao_podem_ser_realocadas {
            get {
                return ResourceManager.GetString("Pastas_publicas_nao_podem_ser_realocadas", resourceCulture);
            }
        }
        
        internal static string Percentual_Corte {
            get {
                return ResourceManager.GetString("Percentual_Corte", resourceCulture);
            }
        }
        
        internal static string Perfil_Atualizado {
            get {
                return ResourceManager.GetString("Perfil_Atualizado", resourceCulture);
            }
        }
        
        internal static string Perfil_nao_encontrado {
            get {
                return ResourceManager.GetString("Perfil_nao_encontrado", resourceCulture);
            }
        }
        
        internal static string Perfil_nao_pode_ser_nulo {
            get {
                return ResourceManager.GetString("Perfil_nao_pode_ser_nulo", resourceCulture);
            }
        }
        
        internal static string Pesquisa_nao_pode_ser_vazia {
            get {
                return ResourceManager.GetString("Pesquisa_nao_pode_ser_vazia", resourceCulture);
            }
        }
        
        internal static string Pesquisando_Digitais {
            get {
                return ResourceManager.GetString("Pesquisando_Digitais", resourceCulture);
            }
        }
        
        internal static string Pesquisando_em_p0 {
            // Key named with "p0". The returned text is read as-is; any substitution is up to the
            // caller.
            get {
                return ResourceManager.GetString("Pesquisando_em_p0", resourceCulture);
            }
        }
        
        internal static string Pesquisando_FotoFace {
            get {
                return ResourceManager.GetString("Pesquisando_FotoFace", resourceCulture);
            }
        }
        
        internal static string Pesquisando_nas_bases_de_inteligencia {
            get {
                return ResourceManager.GetString("Pesquisando_nas_bases_de_inteligencia", resourceCulture);
            }
        }
        
        internal static string Pesquisando_nas_bases_integradas {
            get {
                return ResourceManager.GetString("Pesquisando_nas_bases_integradas", resourceCulture);
            }
        }
        
        internal static string Pesquisando_nos_bancos_temporarios {
            get {
                return ResourceManager.GetString("Pesquisando_nos_bancos_temporarios", resourceCulture);
            }
        }
        
        internal static string Pesquisas_com_condicao_de_conjuntos_somente_podem_ser_realizadas_na_base_de_inteligencia_Selecione_somente_a_base_de_inteligencia_para_realizar_esta_pesquisa {
            get {
                // The two literals join into one key. A break in the middle of a word
                // ("inteligenc" + "ia") is still a single continuous key.
                return ResourceManager.GetString("Pesquisas_com_condicao_de_conjuntos_somente_podem_ser_realizadas_na_base_de_inteligenc" +
                        "ia_Selecione_somente_a_base_de_inteligencia_para_realizar_esta_pesquisa", resourceCulture);
            }
        }
        
        internal static string Por_favor_insira_dois_conjuntos_ou_mais_para_realizar_esta_operacao {
            get {
                return ResourceManager.GetString("Por_favor_insira_dois_conjuntos_ou_mais_para_realizar_esta_operacao", resourceCulture);
            }
        }
        
        internal static string Por_favor_insira_um_nome_para_o_conjunto {
            get {
                return ResourceManager.GetString("Por_favor_insira_um_nome_para_o_conjunto", resourceCulture);
            }
        }
        
        internal static string Por_favor_preencha_os_campos_obrigatorios {
            get {
                return ResourceManager.GetString("Por_favor_preencha_os_campos_obrigatorios", resourceCulture);
            }
        }
        
        internal static string Por_favor_selecione_ao_menos_um_item {
            get {
                return ResourceManager.GetString("Por_favor_selecione_ao_menos_um_item", resourceCulture);
            }
        }
        
        internal static string Por_favor_selecione_os_itens_que_deseja_remover {
            get {
                return ResourceManager.GetString("Por_favor_selecione_os_itens_que_deseja_remover", resourceCulture);
            }
        }
        
        internal static string Por_favor_selecione_um_conjunto {
            get {
                return ResourceManager.GetString("Por_favor_selecione_um_conjunto", resourceCulture);
            }
        }
        
        internal static string Por_favor_selecione_um_item_da_TreeView {
            get {
                return ResourceManager.GetString("Por_favor_selecione_um_item_da_TreeView", resourceCulture);
            }
        }
        
        internal static string Por_favor_selecione_um_nivel_abaixo_da_TreeView {
            get {
                return ResourceManager.GetString("Por_favor_selecione_um_nivel_abaixo_da_TreeView", resourceCulture);
            }
        }
        
        internal static string Por_favor_selecione_um_nivel_acima_da_TreeView {
            get {
                return ResourceManager.GetString("Por_favor_selecione_um_nivel_acima_da_TreeView", resourceCulture);
            }
        }
        
        internal static string Por_favor_selecione_uma_camada {
            get {
                return ResourceManager.GetString("Por_favor_selecione_uma_camada", resourceCulture);
            }
        }
        
        internal static string Prazo_alterado_com_sucesso {
            get {
                // Separate from the task-deadline message that follows.
                return ResourceManager.GetString("Prazo_alterado_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Prazo_de_execucao_da_tarefa_alterado {
            get {
                // Distinct entry for the task execution deadline.
                return ResourceManager.GetString("Prazo_de_execucao_da_tarefa_alterado", resourceCulture);
            }
        }
        
        /// <summary>
        /// Accessor whose property name and resource key differ in their trailing characters.
        /// </summary>
        internal static string Preencha_corretamente_todas_as_informacoes_necessarias_para___ {
            get {
                // The key ends with three periods, which the property name turns into underscores.
                // The resource entry has to keep the periods.
                return ResourceManager.GetString("Preencha_corretamente_todas_as_informacoes_necessarias_para...", resourceCulture);
            }
        }
        
        internal static string Preencha_o_campo_endereco_ou_os_campos_de_Latitude_e_Longitude {
            get {
                return ResourceManager.GetString("Preencha_o_campo_endereco_ou_os_campos_de_Latitude_e_Longitude", resourceCulture);
            }
        }
        
        internal static string Preencha_o_campo_nome {
            get {
                return ResourceManager.GetString("Preencha_o_campo_nome", resourceCulture);
            }
        }
        
        internal static string Preencha_o_Numero_da_OAB_e_a_UF_separados_por_Barra {
            get {
                return ResourceManager.GetString("Preencha_o_Numero_da_OAB_e_a_UF_separados_por_Barra", resourceCulture);
            }
        }
        
        internal static string Preencha_os_campos_da_requisicao_P0_para_continuar {
            get {
                // Key with "P0" in the middle. The returned text is not formatted here.
                return ResourceManager.GetString("Preencha_os_campos_da_requisicao_P0_para_continuar", resourceCulture);
            }
        }
        
        internal static string Preencha_os_campos_de_autenticacao {
            get {
                return ResourceManager.GetString("Preencha_os_campos_de_autenticacao", resourceCulture);
            }
        }
        
        internal static string Preencha_todos_os_campos {
            get {
                return ResourceManager.GetString("Preencha_todos_os_campos", resourceCulture);
            }
        }
        
        internal static string Preencha_um_dos_campos_no_item_4_das_copnfiguracoes_antes_de_continuar {
            get {
                // The key keeps this exact spelling. Correcting the word in the key alone would
                // stop the lookup from finding the existing entry.
                return ResourceManager.GetString("Preencha_um_dos_campos_no_item_4_das_copnfiguracoes_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Preencha_um_valor_para_a_consulta_antes_de_continuar {
            get {
                return ResourceManager.GetString("Preencha_um_valor_para_a_consulta_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Preparando_dados_para_saida {
            get {
                return ResourceManager.GetString("Preparando_dados_para_saida", resourceCulture);
            }
        }
        
        internal static string Prioridade_alterada_com_sucesso {
            get {
                // This entry is separate from the task-specific priority message below, even
                // though the texts may be alike.
                return ResourceManager.GetString("Prioridade_alterada_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Prioridade_da_tarefa_alterada_com_sucesso {
            get {
                // Kept apart from the general priority message, so the two can be translated
                // differently.
                return ResourceManager.GetString("Prioridade_da_tarefa_alterada_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Processando_Arquivos__p0_de_p1_ {
            get {
                // The key contains parentheses that the property name replaces with underscores. A
                // key copied from the property name would miss the entry.
                return ResourceManager.GetString("Processando_Arquivos_(p0_de_p1)", resourceCulture);
            }
        }
        
        internal static string Processando_Faces__p0_de_p1_ {
            get {
                // The parentheses in the key are kept literally, unlike in the property name.
                return ResourceManager.GetString("Processando_Faces_(p0_de_p1)", resourceCulture);
            }
        }
        
        internal static string Processando_Hashes__p0_de_p1_ {
            get {
                // The key uses "(p0_de_p1)" in the resource. The property name cannot contain
                // parentheses, so the two differ.
                return ResourceManager.GetString("Processando_Hashes_(p0_de_p1)", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key uses uppercase "P0" and "P1" while similar keys nearby use lowercase. Each
        /// lookup must use its own exact casing.
        /// </summary>
        internal static string Processando_metadados_P0_de_P1 {
            get {
                return ResourceManager.GetString("Processando_metadados_P0_de_P1", resourceCulture);
            }
        }
        
        internal static string Processando_OCR_p0_de_p1 {
            get {
                // The key uses "p0_de_p1" without parentheses, unlike the other progress keys.
                // Each one must be looked up with its own form.
                return ResourceManager.GetString("Processando_OCR_p0_de_p1", resourceCulture);
            }
        }
        
        internal static string Processando_p0 {
            get {
                // Short progress key ending in "p0". The text is returned raw.
                return ResourceManager.GetString("Processando_p0", resourceCulture);
            }
        }
        
        internal static string Propriedade_ja_existe {
            get {
                return ResourceManager.GetString("Propriedade_ja_existe", resourceCulture);
            }
        }
        
        internal static string Quantidade_de_colunas_invalida {
            get {
                return ResourceManager.GetString("Quantidade_de_colunas_invalida", resourceCulture);
            }
        }
        
        internal static string Realmente_deseja_limpar_o_mapa {
            get {
                return ResourceManager.GetString("Realmente_deseja_limpar_o_mapa", resourceCulture);
            }
        }
        
        internal static string Realmente_deseja_salvar_os_dados_no_conjunto_p0 {
            get {
                // Confirmation text whose key includes "p0". This getter does no formatting.
                return ResourceManager.GetString("Realmente_deseja_salvar_os_dados_no_conjunto_p0", resourceCulture);
            }
        }
        
        internal static string Recuperando_as_digitais_do_Banco_de_Inteligencia {
            get {
                return ResourceManager.GetString("Recuperando_as_digitais_do_Banco_de_Inteligencia", resourceCulture);
            }
        }
        
        internal static string Recuperando_registros {
            get {
                return ResourceManager.GetString("Recuperando_registros", resourceCulture);
            }
        }
        
        internal static string Recuperando_registros_filtrados {
            get {
                return ResourceManager.GetString("Recuperando_registros_filtrados", resourceCulture);
            }
        }
        
        internal static string Relacao_com_o_caso_P0_removida {
            get {
                // The key has uppercase "P0". This getter returns the raw text without
                // substituting anything.
                return ResourceManager.GetString("Relacao_com_o_caso_P0_removida", resourceCulture);
            }
        }
        
        internal static string Remocao_de_Itens {
            get {
                return ResourceManager.GetString("Remocao_de_Itens", resourceCulture);
            }
        }
        
        internal static string Remocao_realizada_com_sucesso {
            get {
                return ResourceManager.GetString("Remocao_realizada_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Remova_a_contagem_destas_entidades_PV {
            get {
                // The "PV" suffix is part of the key. It is looked up exactly as written.
                return ResourceManager.GetString("Remova_a_contagem_destas_entidades_PV", resourceCulture);
            }
        }
        
        internal static string Remova_a_soma_dessas_entidades_PV {
            get {
                // This key also keeps its "PV" suffix. It differs from the count key above only in
                // wording.
                return ResourceManager.GetString("Remova_a_soma_dessas_entidades_PV", resourceCulture);
            }
        }
        
        internal static string Remover_da_lista_ML {
            get {
                // The "ML" suffix belongs to the key and must match the resource entry.
                return ResourceManager.GetString("Remover_da_lista_ML", resourceCulture);
            }
        }
        
        internal static string Remover_e_excluir_arquivo_ML {
            get {
                // The key includes the "ML" suffix. Dropping it would miss the entry.
                return ResourceManager.GetString("Remover_e_excluir_arquivo_ML", resourceCulture);
            }
        }
        
        internal static string Representa_a_execucao_de_uma_tarefa_dentro_do_processo {
            get {
                return ResourceManager.GetString("Representa_a_execucao_de_uma_tarefa_dentro_do_processo", resourceCulture);
            }
        }
        
        internal static string Representa_o_final_de_um_fluxo_de_processo {
            get {
                return ResourceManager.GetString("Representa_o_final_de_um_fluxo_de_processo", resourceCulture);
            }
        }
        
        internal static string Representa_o_inicio_de_um_fluxo_de_processo {
            get {
                return ResourceManager.GetString("Representa_o_inicio_de_um_fluxo_de_processo", resourceCulture);
            }
        }
        
        internal static string Representa_o_local_de_armazenamento_de_dados_durante_o_fluxo {
            get {
                return ResourceManager.GetString("Representa_o_local_de_armazenamento_de_dados_durante_o_fluxo", resourceCulture);
            }
        }
        
        internal static string Representa_objetos_de_dados_gerados_ou_consumidos_durante_o_fluxo {
            get {
                return ResourceManager.GetString("Representa_objetos_de_dados_gerados_ou_consumidos_durante_o_fluxo", resourceCulture);
            }
        }
        
        internal static string Representa_um_fato_ocorrido_durante_um_processo {
            get {
                return ResourceManager.GetString("Representa_um_fato_ocorrido_durante_um_processo", resourceCulture);
            }
        }
        
        internal static string Representa_um_ponto_de_controle_de_fluxo_no_processo {
            get {
                return ResourceManager.GetString("Representa_um_ponto_de_controle_de_fluxo_no_processo", resourceCulture);
            }
        }
        
        internal static string Representa_uma_mensagem_gerada_durante_o_fluxo {
            get {
                return ResourceManager.GetString("Representa_uma_mensagem_gerada_durante_o_fluxo", resourceCulture);
            }
        }
        
        internal static string Requisicao_cadastrada_com_sucesso {
            get {
                return ResourceManager.GetString("Requisicao_cadastrada_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Resposta_cadastrada_com_sucesso {
            get {
                return ResourceManager.GetString("Resposta_cadastrada_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Salvando_os_dados_capturados {
            get {
                return ResourceManager.GetString("Salvando_os_dados_capturados", resourceCulture);
            }
        }
        
        internal static string Salvo_com_sucesso {
            get {
                return ResourceManager.GetString("Salvo_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        /// Any change to the accented character would produce a different key and the lookup would
        /// fail.
        /// </summary>
        internal static string Se_você_abrir_um_novo_schema_perdera_os_dados_nao_salvos_no_schema_atual_ {
            get {
                // Both the key and the property name contain the accented "ê". The key also ends
                // with a period that the identifier cannot carry.
                return ResourceManager.GetString("Se_você_abrir_um_novo_schema_perdera_os_dados_nao_salvos_no_schema_atual.", resourceCulture);
            }
        }
        
        internal static string Selecionar_os_valores_maiores_que {
            get {
                return ResourceManager.GetString("Selecionar_os_valores_maiores_que", resourceCulture);
            }
        }
        
        internal static string Selecionar_os_valores_menores_que {
            get {
                return ResourceManager.GetString("Selecionar_os_valores_menores_que", resourceCulture);
            }
        }
        
        internal static string Selecione_a_area_que_deseja_realizar_a_pesquisa {
            get {
                return ResourceManager.GetString("Selecione_a_area_que_deseja_realizar_a_pesquisa", resourceCulture);
            }
        }
        
        internal static string Selecione_a_evidencia_a_ser_removida {
            get {
                return ResourceManager.GetString("Selecione_a_evidencia_a_ser_removida", resourceCulture);
            }
        }
        
        internal static string Selecione_ao_menos_duas_entidades_para_mesclar {
            get {
                return ResourceManager.GetString("Selecione_ao_menos_duas_entidades_para_mesclar", resourceCulture);
            }
        }
        
        internal static string Selecione_ao_menos_um_Caso_Simba_para_analise_no_explorador_SIMBA {
            get {
                return ResourceManager.GetString("Selecione_ao_menos_um_Caso_Simba_para_analise_no_explorador_SIMBA", resourceCulture);
            }
        }
        
        internal static string Selecione_ao_menos_um_item_da_lista_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_ao_menos_um_item_da_lista_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_ao_menos_um_tipo_de_arquivo_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_ao_menos_um_tipo_de_arquivo_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_ao_menos_uma_conta_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_ao_menos_uma_conta_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_dois_conjuntos_ou_mais {
            get {
                return ResourceManager.GetString("Selecione_dois_conjuntos_ou_mais", resourceCulture);
            }
        }
        
        internal static string Selecione_entidades_e_ou_ligacoes_antes_de_utlizar_esta_funcao {
            get {
                // The key is used exactly as written. Any spelling change has to be made in the
                // resource file as well.
                return ResourceManager.GetString("Selecione_entidades_e_ou_ligacoes_antes_de_utlizar_esta_funcao", resourceCulture);
            }
        }
        
        internal static string Selecione_o_periodo_do_prazo_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_o_periodo_do_prazo_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_o_tipo_de_equipe_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_o_tipo_de_equipe_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_o_tipo_de_pesquisa {
            get {
                return ResourceManager.GetString("Selecione_o_tipo_de_pesquisa", resourceCulture);
            }
        }
        
        internal static string Selecione_os_tipos_de_transacao_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_os_tipos_de_transacao_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_1_registro_Log_para_exportar {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_1_registro_Log_para_exportar", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_um_banco_para_executar_uma_Pesquisa_ {
            get {
                // The key ends with a period and the property with an underscore. Only the key's
                // form matters to the resource lookup.
                return ResourceManager.GetString("Selecione_pelo_menos_um_banco_para_executar_uma_Pesquisa.", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_um_dispositivo_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_um_dispositivo_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_um_dos_resultados_da_pesquisa {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_um_dos_resultados_da_pesquisa", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_um_tipo_de_dado_para_enviar {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_um_tipo_de_dado_para_enviar", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_um_usuario_Colab_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_um_usuario_Colab_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_um_usuario_da_lista_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_um_usuario_da_lista_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_um_usuario_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_um_usuario_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_um_usuario_para_enviar_a_requisicao {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_um_usuario_para_enviar_a_requisicao", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_um_usuario_para_gerar_a_chave_de_acesso_Colab {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_um_usuario_para_gerar_a_chave_de_acesso_Colab", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_uma_das_opcoes_no_item_3_das_configuracoes_antes_de_continuar {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_uma_das_opcoes_no_item_3_das_configuracoes_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_uma_entidade_e_uma_ligacao_para_explodir {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_uma_entidade_e_uma_ligacao_para_explodir", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_uma_entidade_em_cada_grupo_de_entidades {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_uma_entidade_em_cada_grupo_de_entidades", resourceCulture);
            }
        }
        
        internal static string Selecione_pelo_menos_uma_fonte_de_dados {
            get {
                return ResourceManager.GetString("Selecione_pelo_menos_uma_fonte_de_dados", resourceCulture);
            }
        }
        
        internal static string Selecione_somente_uma_entidade_ou_uma_ligacao_para_Copiar_Formatacao {
            get {
                return ResourceManager.GetString("Selecione_somente_uma_entidade_ou_uma_ligacao_para_Copiar_Formatacao", resourceCulture);
            }
        }
        
        internal static string Selecione_um_arquivo_de_pesquisa_visual_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_um_arquivo_de_pesquisa_visual_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_um_arquivo_para_abrir {
            get {
                return ResourceManager.GetString("Selecione_um_arquivo_para_abrir", resourceCulture);
            }
        }
        
        internal static string Selecione_um_atributo_para_as_condicoes_de_atributos {
            get {
                return ResourceManager.GetString("Selecione_um_atributo_para_as_condicoes_de_atributos", resourceCulture);
            }
        }
        
        internal static string Selecione_um_atributo_para_as_condicoes_de_soma_de_atrubutos_numericos {
            get {
                // The key spelling must stay identical to the resource entry. Changing it only
                // here would make the getter return null.
                return ResourceManager.GetString("Selecione_um_atributo_para_as_condicoes_de_soma_de_atrubutos_numericos", resourceCulture);
            }
        }
        
        internal static string Selecione_um_campo_da_entidade_para_a_consulta_antes_de_continuar {
            get {
                return ResourceManager.GetString("Selecione_um_campo_da_entidade_para_a_consulta_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_um_campo_hora_associado_a_este_campo_antes_de_continuar {
            get {
                return ResourceManager.GetString("Selecione_um_campo_hora_associado_a_este_campo_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_um_conjunto_antes_de_continuar {
            get {
                return ResourceManager.GetString("Selecione_um_conjunto_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_um_Estado {
            get {
                return ResourceManager.GetString("Selecione_um_Estado", resourceCulture);
            }
        }
        
        internal static string Selecione_um_filtro_para_pesquisar {
            get {
                return ResourceManager.GetString("Selecione_um_filtro_para_pesquisar", resourceCulture);
            }
        }
        
        internal static string Selecione_um_grupo_para_editar {
            get {
                return ResourceManager.GetString("Selecione_um_grupo_para_editar", resourceCulture);
            }
        }
        
        internal static string Selecione_um_grupo_para_excluir {
            get {
                return ResourceManager.GetString("Selecione_um_grupo_para_excluir", resourceCulture);
            }
        }
        
        internal static string Selecione_um_indicador_para_distancia_temporal_dos_itens {
            get {
                return ResourceManager.GetString("Selecione_um_indicador_para_distancia_temporal_dos_itens", resourceCulture);
            }
        }
        
        internal static string Selecione_um_item_para_remover_ {
            get {
                // The trailing period belongs to the key. The underscore in the property name is
                // there only because identifiers cannot contain a period.
                return ResourceManager.GetString("Selecione_um_item_para_remover.", resourceCulture);
            }
        }
        
        internal static string Selecione_um_operador_para_a_contagem_de_objetos {
            get {
                return ResourceManager.GetString("Selecione_um_operador_para_a_contagem_de_objetos", resourceCulture);
            }
        }
        
        internal static string Selecione_um_operador_para_as_condicoes_de_atributos {
            get {
                return ResourceManager.GetString("Selecione_um_operador_para_as_condicoes_de_atributos", resourceCulture);
            }
        }
        
        internal static string Selecione_um_operador_para_as_condicoes_de_soma_de_atributos_numericos {
            get {
                return ResourceManager.GetString("Selecione_um_operador_para_as_condicoes_de_soma_de_atributos_numericos", resourceCulture);
            }
        }
        
        internal static string Selecione_um_tipo_de_documento_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_um_tipo_de_documento_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_um_tipo_de_objeto_do_campo_Tipos_do_Objeto {
            get {
                return ResourceManager.GetString("Selecione_um_tipo_de_objeto_do_campo_Tipos_do_Objeto", resourceCulture);
            }
        }
        
        internal static string Selecione_um_usuario_do_campo_Usuarios {
            get {
                return ResourceManager.GetString("Selecione_um_usuario_do_campo_Usuarios", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_acao {
            get {
                return ResourceManager.GetString("Selecione_uma_acao", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_acao_no_campo_Nome_da_Acao {
            get {
                return ResourceManager.GetString("Selecione_uma_acao_no_campo_Nome_da_Acao", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_acao_para_incluir {
            get {
                return ResourceManager.GetString("Selecione_uma_acao_para_incluir", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_camada_do_tipo_Marcador_para_realizar_a_importacao {
            get {
                return ResourceManager.GetString("Selecione_uma_camada_do_tipo_Marcador_para_realizar_a_importacao", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_centralidade_antes_de_aplicar {
            get {
                return ResourceManager.GetString("Selecione_uma_centralidade_antes_de_aplicar", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_Cidade {
            get {
                return ResourceManager.GetString("Selecione_uma_Cidade", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_coluna_de_referencia_antes_de_continuar {
            get {
                return ResourceManager.GetString("Selecione_uma_coluna_de_referencia_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_coluna_no_campo_Nome_da_Coluna {
            get {
                return ResourceManager.GetString("Selecione_uma_coluna_no_campo_Nome_da_Coluna", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_das_opcoes_abaixo_ao_encontrar_um_registro_correspondente_no_Banco_de_Dados {
            get {
                // The split falls inside "Dados". The joined key is what must exist in the
                // resource file.
                return ResourceManager.GetString("Selecione_uma_das_opcoes_abaixo_ao_encontrar_um_registro_correspondente_no_Banco_de_Da" +
                        "dos", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_entidade_da_lista_Entidades_e_Ligacoes {
            get {
                return ResourceManager.GetString("Selecione_uma_entidade_da_lista_Entidades_e_Ligacoes", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_Entidade_Modelo_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_uma_Entidade_Modelo_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_Entidade_ou_Ligacao {
            get {
                return ResourceManager.GetString("Selecione_uma_Entidade_ou_Ligacao", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_entidade_ou_ligacao_da_lista_Entidades_e_Ligacoes {
            get {
                return ResourceManager.GetString("Selecione_uma_entidade_ou_ligacao_da_lista_Entidades_e_Ligacoes", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_entidade_para_a_consulta_antes_de_continuar {
            get {
                return ResourceManager.GetString("Selecione_uma_entidade_para_a_consulta_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_equipe_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_uma_equipe_para_continuar", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_evidencia_para_processar_p0 {
            // The key ends in "p0". The text comes back unformatted.
            get {
                return ResourceManager.GetString("Selecione_uma_evidencia_para_processar_p0", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_ferramenta {
            get {
                return ResourceManager.GetString("Selecione_uma_ferramenta", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_ferramenta_do_campo_Ferramentas {
            get {
                return ResourceManager.GetString("Selecione_uma_ferramenta_do_campo_Ferramentas", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_ligacao_na_lista_antes_de_confirmar {
            get {
                return ResourceManager.GetString("Selecione_uma_ligacao_na_lista_antes_de_confirmar", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_opcao_de_capitalizacao_no_campo_Opcoes {
            get {
                return ResourceManager.GetString("Selecione_uma_opcao_de_capitalizacao_no_campo_Opcoes", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_opcao_no_campo_Completar {
            get {
                return ResourceManager.GetString("Selecione_uma_opcao_no_campo_Completar", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_opcao_no_campo_Formato_do_grau_de_origem {
            get {
                return ResourceManager.GetString("Selecione_uma_opcao_no_campo_Formato_do_grau_de_origem", resourceCulture);
            }
        }
        
        internal static string Selecione_uma_opcao_no_campo_Nome_da_coluna_2 {
            // The trailing "2" is part of the key. It must be kept exactly so this entry resolves
            // separately from any similar key.
            get {
                return ResourceManager.GetString("Selecione_uma_opcao_no_campo_Nome_da_coluna_2", resourceCulture);
            }
        }
    }
}
