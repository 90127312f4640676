namespace _solrezo.Languages {
    internal partial class Messages {
        
        internal static string Conteudo_entre_parenteses_nao_pode_ser_vazio {
            get {
                return ResourceManager.GetString("Conteudo_entre_parenteses_nao_pode_ser_vazio", resourceCulture);
            }
        }
        
        internal static string Credencial_alterada_com_sucesso {
            get {
                return ResourceManager.GetString("Credencial_alterada_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Credencial_removida_com_sucesso {
            get {
                return ResourceManager.GetString("Credencial_removida_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Credencial_salva_com_sucesso {
            get {
                return ResourceManager.GetString("Credencial_salva_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Criar_conjunto_unico_msg {
            get {
                return ResourceManager.GetString("Criar_conjunto_unico_msg", resourceCulture);
            }
        }
        
        internal static string Criar_conjuntos_msg {
            get {
                return ResourceManager.GetString("Criar_conjuntos_msg", resourceCulture);
            }
        }
        
        internal static string Dados_de_conexao_incompletos_Revisar_conexao_para_continuar_ {
            get {
                return ResourceManager.GetString("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar.", resourceCulture);
            }
        }
        
        internal static string Dados_exportados_com_sucesso {
            get {
                return ResourceManager.GetString("Dados_exportados_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Dados_insuficientes_para_realizar_a_operacao {
            get {
                return ResourceManager.GetString("Dados_insuficientes_para_realizar_a_operacao", resourceCulture);
            }
        }
        
        internal static string Data_final_nao_pode_ser_menor_que_a_data_inicial {
            get {
                return ResourceManager.GetString("Data_final_nao_pode_ser_menor_que_a_data_inicial", resourceCulture);
            }
        }
        
        internal static string Defina_a_extensao_do_documento_para_continuar {
            get {
                return ResourceManager.GetString("Defina_a_extensao_do_documento_para_continuar", resourceCulture);
            }
        }
        
        internal static string Defina_ao_menos_um_lider_na_equipe_para_continuar {
            get {
                return ResourceManager.GetString("Defina_ao_menos_um_lider_na_equipe_para_continuar", resourceCulture);
            }
        }
        
        internal static string Defina_o_nome_do_tipo_de_documento_para_continuar {
            get {
                return ResourceManager.GetString("Defina_o_nome_do_tipo_de_documento_para_continuar", resourceCulture);
            }
        }
        
        internal static string Defina_o_periodo_do_prazo_de_notificacao_para_continuar {
            get {
                return ResourceManager.GetString("Defina_o_periodo_do_prazo_de_notificacao_para_continuar", resourceCulture);
            }
        }
        
        internal static string Defina_o_periodo_do_prazo_para_continuar {
            get {
                return ResourceManager.GetString("Defina_o_periodo_do_prazo_para_continuar", resourceCulture);
            }
        }
        
        internal static string Defina_o_tipo_de_Gateway_para_continuar {
            get {
                return ResourceManager.GetString("Defina_o_tipo_de_Gateway_para_continuar", resourceCulture);
            }
        }
        
        internal static string Defina_o_tipo_de_ligacao_para_continuar {
            get {
                return ResourceManager.GetString("Defina_o_tipo_de_ligacao_para_continuar", resourceCulture);
            }
        }
        
        internal static string Defina_pelo_menos_um_item_como_saida_da_pesquisa_antes_de_executar_a_pesquisa {
            get {
                return ResourceManager.GetString("Defina_pelo_menos_um_item_como_saida_da_pesquisa_antes_de_executar_a_pesquisa", resourceCulture);
            }
        }
        
        internal static string Defina_uma_chave_primaria_antes_de_aplicar {
            get {
                return ResourceManager.GetString("Defina_uma_chave_primaria_antes_de_aplicar", resourceCulture);
            }
        }
        
        internal static string Definir_a_conexao_P0_como_padrao {
            get {
                return ResourceManager.GetString("Definir_a_conexao_P0_como_padrao", resourceCulture);
            }
        }
        
        internal static string Depois_de_finalizada_a_exclusao_do_banco_de_dados_nao_pode_ser_desfeita_Deseja_continuar {
            get {
                return ResourceManager.GetString("Depois_de_finalizada_a_exclusao_do_banco_de_dados_nao_pode_ser_desfeita_Deseja_" +
                        "continuar", resourceCulture);
            }
        }
        
        internal static string Derrubando_Licenca_do_usuario {
            get {
                return ResourceManager.GetString("Derrubando_Licenca_do_usuario", resourceCulture);
            }
        }
        
        internal static string Desbloqueando_Usuario {
            get {
                return ResourceManager.GetString("Desbloqueando_Usuario", resourceCulture);
            }
        }
        
        internal static string Desculpe_mas_todas_as_licencas_disponiveis_estao_sendo_utilizadas_Deseja_abrir_o_Administrador_de_Licencas_para_liberar_uma_licenca {
            get {
                return ResourceManager.GetString("Desculpe_mas_todas_as_licencas_disponiveis_estao_sendo_utilizadas_Deseja_abrir_o" +
                        "_Administrador_de_Licencas_para_liberar_uma_licenca", resourceCulture);
            }
        }
        
        internal static string Desculpe_mas_todas_as_licencas_disponiveis_estao_sendo_utilizadas_Entre_em_contato_com_um_administrador_do_Caseboard_para_verificar_a_possibilidade_de_liberar_uma_licenca {
            get {
                return ResourceManager.GetString("Desculpe_mas_todas_as_licencas_disponiveis_estao_sendo_utilizadas_Entre_em_contat" +
                        "o_com_um_administrador_do_Caseboard_para_verificar_a_possibilidade_de_liberar_u" +
                        "ma_licenca", resourceCulture);
            }
        }
        
        internal static string Desculpe_você_precisa_ter_perfil_de_administrador_para_acessar_essa_ferramenta {
            get {
                return ResourceManager.GetString("Desculpe_você_precisa_ter_perfil_de_administrador_para_acessar_essa_ferramenta", resourceCulture);
            }
        }
        
        internal static string Deseja_adicionar_uma_nova_Entidade_Ligada_a_Entidade_Principal {
            get {
                return ResourceManager.GetString("Deseja_adicionar_uma_nova_Entidade_Ligada_a_Entidade_Principal", resourceCulture);
            }
        }
        
        internal static string Deseja_adicionar_uma_nova_Entidade_Ligada_a_Entidade_Principal_Voce_perdera_as_alteracoes_feitas_ML {
            get {
                return ResourceManager.GetString("Deseja_adicionar_uma_nova_Entidade_Ligada_a_Entidade_Principal_Voce_perdera_as_al" +
                        "teracoes_feitas_ML", resourceCulture);
            }
        }
        
        internal static string Deseja_alterar_a_conexao_ao_banco_de_licencas {
            get {
                return ResourceManager.GetString("Deseja_alterar_a_conexao_ao_banco_de_licencas", resourceCulture);
            }
        }
        
        internal static string Deseja_alterar_privilegio_para_o_usuario_selecionado {
            get {
                return ResourceManager.GetString("Deseja_alterar_privilegio_para_o_usuario_selecionado", resourceCulture);
            }
        }
        
        internal static string Deseja_apagar_todas_as_configuracoes {
            get {
                return ResourceManager.GetString("Deseja_apagar_todas_as_configuracoes", resourceCulture);
            }
        }
        
        internal static string Deseja_aplicar_as_alteracoes_feitas_ao_fluxo_do_caso {
            get {
                return ResourceManager.GetString("Deseja_aplicar_as_alteracoes_feitas_ao_fluxo_do_caso", resourceCulture);
            }
        }
        
        internal static string Deseja_aplicar_as_configuracoes_de_usuarios_Colab_no_banco {
            get {
                return ResourceManager.GetString("Deseja_aplicar_as_configuracoes_de_usuarios_Colab_no_banco", resourceCulture);
            }
        }
        
        internal static string Deseja_atualizar_o_banco_de_dados_para_a_versao_8_conforme_o_modelo {
            get {
                return ResourceManager.GetString("Deseja_atualizar_o_banco_de_dados_para_a_versao_8_conforme_o_modelo", resourceCulture);
            }
        }
        
        internal static string Deseja_criar_uma_nova_Entidade_principal {
            get {
                return ResourceManager.GetString("Deseja_criar_uma_nova_Entidade_principal", resourceCulture);
            }
        }
        
        internal static string Deseja_criar_uma_nova_Entidade_Principal_Voce_perdera_todos_os_dados_nao_salvos_ML {
            get {
                return ResourceManager.GetString("Deseja_criar_uma_nova_Entidade_Principal_Voce_perdera_todos_os_dados_nao_salvos_ML", resourceCulture);
            }
        }
        
        internal static string Deseja_desconectar {
            get {
                return ResourceManager.GetString("Deseja_desconectar", resourceCulture);
            }
        }
        
        internal static string Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Analise_de_Vinculos {
            get {
                return ResourceManager.GetString("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Analise_de_Vincul" +
                        "os", resourceCulture);
            }
        }
        
        internal static string Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Checkin {
            get {
                return ResourceManager.GetString("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Checkin", resourceCulture);
            }
        }
        
        internal static string Deseja_enviar_informacoes_de_Endereco_e_Telefone_das_Pessoas_para_Analise_de_Vinculos {
            get {
                return ResourceManager.GetString("Deseja_enviar_informacoes_de_Endereco_e_Telefone_das_Pessoas_para_Analise_de_Vinc" +
                        "ulos", resourceCulture);
            }
        }
        
        internal static string Deseja_excluir_permanentemente_a_requisicao_selecionada_Esta_acao_nao_pode_ser_revertida {
            get {
                return ResourceManager.GetString("Deseja_excluir_permanentemente_a_requisicao_selecionada_Esta_acao_nao_pode_ser_re" +
                        "vertida", resourceCulture);
            }
        }
        
        internal static string Deseja_gravar_os_dados_selecionados_no_banco_de_dados_Caseboard {
            get {
                return ResourceManager.GetString("Deseja_gravar_os_dados_selecionados_no_banco_de_dados_Caseboard", resourceCulture);
            }
        }
        
        internal static string Deseja_incluir_consultas_bilhetadas_online {
            get {
                return ResourceManager.GetString("Deseja_incluir_consultas_bilhetadas_online", resourceCulture);
            }
        }
        
        internal static string Deseja_inserir_uma_licenca_offline {
            get {
                return ResourceManager.GetString("Deseja_inserir_uma_licenca_offline", resourceCulture);
            }
        }
        
        internal static string Deseja_manter_as_alteracoes_visuais_dos_objetos {
            get {
                return ResourceManager.GetString("Deseja_manter_as_alteracoes_visuais_dos_objetos", resourceCulture);
            }
        }
        
        internal static string Deseja_mudar_a_Entidade_principal_Voce_perdera_todas_as_informacoes_inseridas_nos_campos_ML {
            get {
                return ResourceManager.GetString("Deseja_mudar_a_Entidade_principal_Voce_perdera_todas_as_informacoes_inseridas_nos" +
                        "_campos_ML", resourceCulture);
            }
        }
        
        internal static string Deseja_Prosseguir {
            get {
                return ResourceManager.GetString("Deseja_Prosseguir", resourceCulture);
            }
        }
        
        internal static string Deseja_prosseguir_com_a_exclusao {
            get {
                return ResourceManager.GetString("Deseja_prosseguir_com_a_exclusao", resourceCulture);
            }
        }
        
        internal static string Deseja_prosseguir_com_a_explosao_e_ignorar_os_itens_cujas_bases_nao_estao_conectadas {
            get {
                return ResourceManager.GetString("Deseja_prosseguir_com_a_explosao_e_ignorar_os_itens_cujas_bases_nao_estao_conecta" +
                        "das", resourceCulture);
            }
        }
        
        internal static string Deseja_remover_este_item_da_lista {
            get {
                return ResourceManager.GetString("Deseja_remover_este_item_da_lista", resourceCulture);
            }
        }
        
        internal static string Deseja_remover_este_usuario_da_lista_de_usuarios_de_sua_rede_Colab {
            get {
                return ResourceManager.GetString("Deseja_remover_este_usuario_da_lista_de_usuarios_de_sua_rede_Colab", resourceCulture);
            }
        }
        
        internal static string Deseja_remover_o_tipo_de_documento_da_lista_Essa_acao_sera_executada_no_banco_de_dados {
            get {
                return ResourceManager.GetString("Deseja_remover_o_tipo_de_documento_da_lista_Essa_acao_sera_executada_no_banco_de_" +
                        "dados", resourceCulture);
            }
        }
        
        internal static string Deseja_retirar_o_nome_dos_campos_ja_utilizados {
            get {
                return ResourceManager.GetString("Deseja_retirar_o_nome_dos_campos_ja_utilizados", resourceCulture);
            }
        }
        
        internal static string Deseja_sair_do_modo_avancado {
            get {
                return ResourceManager.GetString("Deseja_sair_do_modo_avancado", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar {
            get {
                return ResourceManager.GetString("Deseja_salvar", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_a_importacao_antes_de_abrir_outro_arquivo {
            get {
                return ResourceManager.GetString("Deseja_salvar_a_importacao_antes_de_abrir_outro_arquivo", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_a_pesquisa_atual_antes_de_continuar {
            get {
                return ResourceManager.GetString("Deseja_salvar_a_pesquisa_atual_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_antes_de_abrir {
            get {
                return ResourceManager.GetString("Deseja_salvar_antes_de_abrir", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_antes_de_sair {
            get {
                return ResourceManager.GetString("Deseja_salvar_antes_de_sair", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_as_alteracoes_antes_de_continuar_a_importacao {
            get {
                return ResourceManager.GetString("Deseja_salvar_as_alteracoes_antes_de_continuar_a_importacao", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_as_alteracoes_antes_de_fechar {
            get {
                return ResourceManager.GetString("Deseja_salvar_as_alteracoes_antes_de_fechar", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_as_alteracoes_no_modelo_antes_de_Fechar {
            get {
                return ResourceManager.GetString("Deseja_salvar_as_alteracoes_no_modelo_antes_de_Fechar", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_as_configuracoes_antes_de_continuar {
            get {
                return ResourceManager.GetString("Deseja_salvar_as_configuracoes_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_o_diagrama {
            get {
                return ResourceManager.GetString("Deseja_salvar_o_diagrama", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_o_mapa_atual_antes_de_continuar {
            get {
                return ResourceManager.GetString("Deseja_salvar_o_mapa_atual_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_o_modelo_atual_antes_de_continuar {
            get {
                return ResourceManager.GetString("Deseja_salvar_o_modelo_atual_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_o_modelo_de_importacao_atual {
            get {
                return ResourceManager.GetString("Deseja_salvar_o_modelo_de_importacao_atual", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_o_modelo_de_processo_atual_antes_de_continuar {
            get {
                return ResourceManager.GetString("Deseja_salvar_o_modelo_de_processo_atual_antes_de_continuar", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_o_schema_atual_antes_de_abrir_um_novo_schema {
            get {
                return ResourceManager.GetString("Deseja_salvar_o_schema_atual_antes_de_abrir_um_novo_schema", resourceCulture);
            }
        }
        
        internal static string Deseja_salvar_suas_alteracoes_neste_arquivo {
            get {
                return ResourceManager.GetString("Deseja_salvar_suas_alteracoes_neste_arquivo", resourceCulture);
            }
        }
        
        internal static string Deseja_transformar_esta_entidade_em_um_objeto_alvo_do_caso {
            get {
                return ResourceManager.GetString("Deseja_transformar_esta_entidade_em_um_objeto_alvo_do_caso", resourceCulture);
            }
        }
        
        internal static string Deseja_transformar_esta_entidade_em_um_objeto_envolvido_no_caso {
            get {
                return ResourceManager.GetString("Deseja_transformar_esta_entidade_em_um_objeto_envolvido_no_caso", resourceCulture);
            }
        }
        
        internal static string Deve_associar_ao_menos_uma_coluna_a_um_campo_para_aplicar_as_configuracoes {
            get {
                return ResourceManager.GetString("Deve_associar_ao_menos_uma_coluna_a_um_campo_para_aplicar_as_configuracoes", resourceCulture);
            }
        }
        
        internal static string Deve_possuir_data_ou_hora_para_editar_formatacao {
            get {
                return ResourceManager.GetString("Deve_possuir_data_ou_hora_para_editar_formatacao", resourceCulture);
            }
        }
        
        internal static string Deve_possuir_data_ou_hora_para_poder_aplicar {
            get {
                return ResourceManager.GetString("Deve_possuir_data_ou_hora_para_poder_aplicar", resourceCulture);
            }
        }
        
        internal static string Deve_ser_criado_ao_menos_uma_Entidade_para_pode_usar_a_integracao_ {
            get {
                return ResourceManager.GetString("Deve_ser_criado_ao_menos_uma_Entidade_para_pode_usar_a_integracao.", resourceCulture);
            }
        }
        
        internal static string Deve_ser_criado_ao_menos_uma_Ligacao_para_pode_usar_a_integracao_ {
            get {
                return ResourceManager.GetString("Deve_ser_criado_ao_menos_uma_Ligacao_para_pode_usar_a_integracao.", resourceCulture);
            }
        }
        
        internal static string Digite_a_Senha {
            get {
                return ResourceManager.GetString("Digite_a_Senha", resourceCulture);
            }
        }
        
        internal static string Digite_a_senha_para_continuar {
            get {
                return ResourceManager.GetString("Digite_a_senha_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_campo_de_prazo_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_campo_de_prazo_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_nome_da_documentacao_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_nome_da_documentacao_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_nome_da_insituicao_ou_selecione_uma_da_lista_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_nome_da_insituicao_ou_selecione_uma_da_lista_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_nome_da_insituicao_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_nome_da_insituicao_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_nome_da_requisicao_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_nome_da_requisicao_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_nome_da_tarefa_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_nome_da_tarefa_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_nome_do_dominio_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_nome_do_dominio_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_nome_do_objeto_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_nome_do_objeto_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_nome_ou_selecione_na_lista_a_instituicao_a_qual_voce_pertence {
            get {
                return ResourceManager.GetString("Digite_o_nome_ou_selecione_na_lista_a_instituicao_a_qual_voce_pertence", resourceCulture);
            }
        }
        
        internal static string Digite_o_prazo_da_tarefa_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_prazo_da_tarefa_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_prazo_de_notificacao_da_tarefa_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_prazo_de_notificacao_da_tarefa_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_tamanho_minimo_dos_arquivos_a_serem_processados_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_tamanho_minimo_dos_arquivos_a_serem_processados_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_o_usuario_do_dominio_para_continuar {
            get {
                return ResourceManager.GetString("Digite_o_usuario_do_dominio_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_um_comentario_para_continuar {
            get {
                return ResourceManager.GetString("Digite_um_comentario_para_continuar", resourceCulture);
            }
        }
        
        internal static string Digite_um_tamanho_minimo_para_os_arquivos {
            get {
                return ResourceManager.GetString("Digite_um_tamanho_minimo_para_os_arquivos", resourceCulture);
            }
        }
        
        internal static string Digite_um_valor_para_a_contagem_de_objetos {
            get {
                return ResourceManager.GetString("Digite_um_valor_para_a_contagem_de_objetos", resourceCulture);
            }
        }
        
        internal static string Digite_uma_resposta_para_a_requisicao_para_continuar {
            get {
                return ResourceManager.GetString("Digite_uma_resposta_para_a_requisicao_para_continuar", resourceCulture);
            }
        }
        
        internal static string Divisao_de_fases_no_fluxo_Horizontal {
            get {
                return ResourceManager.GetString("Divisao_de_fases_no_fluxo_Horizontal", resourceCulture);
            }
        }
        
        internal static string Divisao_de_fases_no_fluxo_Vertical {
            get {
                return ResourceManager.GetString("Divisao_de_fases_no_fluxo_Vertical", resourceCulture);
            }
        }
        
        internal static string Documento_P0_anexado_a_tarefa_P1 {
            get {
                return ResourceManager.GetString("Documento_P0_anexado_a_tarefa_P1", resourceCulture);
            }
        }
        
        internal static string Documento_P0_removido_da_tarefa_P1 {
            get {
                return ResourceManager.GetString("Documento_P0_removido_da_tarefa_P1", resourceCulture);
            }
        }
        
        internal static string E_necessario_ao_menos_um_item_adicionado_a_Lista_ {
            get {
                return ResourceManager.GetString("E_necessario_ao_menos_um_item_adicionado_a_Lista.", resourceCulture);
            }
        }
        
        internal static string E_necessario_aplicar_o_script_base_ {
            get {
                return ResourceManager.GetString("E_necessario_aplicar_o_script_base.", resourceCulture);
            }
        }
        
        internal static string E_necessario_informar_a_entidade_A {
            get {
                return ResourceManager.GetString("E_necessario_informar_a_entidade_A", resourceCulture);
            }
        }
        
        internal static string E_necessario_informar_a_entidade_B {
            get {
                return ResourceManager.GetString("E_necessario_informar_a_entidade_B", resourceCulture);
            }
        }
        
        internal static string E_necessario_objetos_para_criar_ligacoes_ {
            get {
                return ResourceManager.GetString("E_necessario_objetos_para_criar_ligacoes.", resourceCulture);
            }
        }
        
        internal static string E_necessario_preencher_todos_os_campos_do_servidor_de_Analise_para_continuar_ {
            get {
                return ResourceManager.GetString("E_necessario_preencher_todos_os_campos_do_servidor_de_Analise_para_continuar.", resourceCulture);
            }
        }
        
        internal static string E_necessario_preencher_todos_os_campos_do_servidor_de_Historico_para_continuar_ {
            get {
                return ResourceManager.GetString("E_necessario_preencher_todos_os_campos_do_servidor_de_Historico_para_continuar.", resourceCulture);
            }
        }
        
        internal static string E_necessario_preencher_todos_os_campos_para_continuar_ {
            get {
                return ResourceManager.GetString("E_necessario_preencher_todos_os_campos_para_continuar.", resourceCulture);
            }
        }
        
        internal static string E_necessario_ser_um_administrador_da_rede_Colab_para_continuar {
            get {
                return ResourceManager.GetString("E_necessario_ser_um_administrador_da_rede_Colab_para_continuar", resourceCulture);
            }
        }
        
        internal static string E_necessario_ter_um_nome_ {
            get {
                return ResourceManager.GetString("E_necessario_ter_um_nome.", resourceCulture);
            }
        }
        
        internal static string E_necessario_um_nome_ {
            get {
                return ResourceManager.GetString("E_necessario_um_nome.", resourceCulture);
            }
        }
        
        internal static string E_preciso_criar_um_modelo_antes_de_inserir_uma_entidade {
            get {
                return ResourceManager.GetString("E_preciso_criar_um_modelo_antes_de_inserir_uma_entidade", resourceCulture);
            }
        }
        
        internal static string E_preciso_primeiro_associar_um_tipo_semantico_para_a_Entidade_antes_de_associar_o_tipo_semantico_ao_Atributo {
            get {
                return ResourceManager.GetString("E_preciso_primeiro_associar_um_tipo_semantico_para_a_Entidade_antes_de_associar_o" +
                        "_tipo_semantico_ao_Atributo", resourceCulture);
            }
        }
        
        internal static string E_preciso_primeiro_associar_um_tipo_semantico_para_a_Ligacao_antes_de_associar_o_tipo_semantico_ao_Atributo {
            get {
                return ResourceManager.GetString("E_preciso_primeiro_associar_um_tipo_semantico_para_a_Ligacao_antes_de_associar_o_t" +
                        "ipo_semantico_ao_Atributo", resourceCulture);
            }
        }
        
        internal static string E_preciso_selecionar_uma_Direcao {
            get {
                return ResourceManager.GetString("E_preciso_selecionar_uma_Direcao", resourceCulture);
            }
        }
        
        internal static string Em_desenvolvimento {
            get {
                return ResourceManager.GetString("Em_desenvolvimento", resourceCulture);
            }
        }
        
        internal static string Endereco_invalido_O_endereco_precisa_ser_preenchido_completamente_e_ter_as_informacoes_separadas_por_virgula___ {
            get {
                return ResourceManager.GetString("Endereco_invalido_O_endereco_precisa_ser_preenchido_completamente_e_ter_as_inform" +
                        "acoes_separadas_por_virgula...", resourceCulture);
            }
        }
        
        internal static string Entidade_ja_existe_ {
            get {
                return ResourceManager.GetString("Entidade_ja_existe.", resourceCulture);
            }
        }
        
        internal static string Envie_a_Chave_de_Exclusao_forcada_solrezo {
            get {
                return ResourceManager.GetString("Envie_a_Chave_de_Exclusao_forcada_solrezo", resourceCulture);
            }
        }
        
        internal static string Envie_o_Codigo_de_Exclusao_para_seu_administrador_de_licencas {
            get {
                return ResourceManager.GetString("Envie_o_Codigo_de_Exclusao_para_seu_administrador_de_licencas", resourceCulture);
            }
        }
        
        internal static string Erro {
            get {
                return ResourceManager.GetString("Erro", resourceCulture);
            }
        }
        
        internal static string Erro__P0 {
            get {
                return ResourceManager.GetString("Erro:_P0", resourceCulture);
            }
        }
        
        internal static string Erro_2319_Contatar_o_suporte_solreZo {
            get {
                return ResourceManager.GetString("Erro_2319_Contatar_o_suporte_solreZo", resourceCulture);
            }
        }
        
        internal static string Erro_ao_abrir_arquivo_do_banco {
            get {
                return ResourceManager.GetString("Erro_ao_abrir_arquivo_do_banco", resourceCulture);
            }
        }
        
        internal static string Erro_ao_abrir_o_arquivo {
            get {
                return ResourceManager.GetString("Erro_ao_abrir_o_arquivo", resourceCulture);
            }
        }
        
        internal static string Erro_ao_abrir_o_arquivo_p0 {
            get {
                return ResourceManager.GetString("Erro_ao_abrir_o_arquivo_p0", resourceCulture);
            }
        }
        
        internal static string Erro_ao_alterar_usuario {
            get {
                return ResourceManager.GetString("Erro_ao_alterar_usuario", resourceCulture);
            }
        }
        
        internal static string Erro_ao_aplicar_mascara {
            get {
                return ResourceManager.GetString("Erro_ao_aplicar_mascara", resourceCulture);
            }
        }
        
        internal static string Erro_ao_buscar_endereco {
            get {
                return ResourceManager.GetString("Erro_ao_buscar_endereco", resourceCulture);
            }
        }
        
        internal static string Erro_ao_carregar_arquivo_de_modelo {
            get {
                return ResourceManager.GetString("Erro_ao_carregar_arquivo_de_modelo", resourceCulture);
            }
        }
        
        internal static string Erro_ao_carregar_configuracoes_ {
            get {
                return ResourceManager.GetString("Erro_ao_carregar_configuracoes.", resourceCulture);
            }
        }
        
        internal static string Erro_ao_carregar_os_dados_do_arquivo_p0 {
            get {
                return ResourceManager.GetString("Erro_ao_carregar_os_dados_do_arquivo_p0", resourceCulture);
            }
        }
        
        internal static string Erro_ao_checar_a_versao_do_schema_ {
            get {
                return ResourceManager.GetString("Erro_ao_checar_a_versao_do_schema.", resourceCulture);
            }
        }
        
        internal static string Erro_ao_conectar_Verifique_os_campos_de_Login_Senha_ou_Chave {
            get {
                return ResourceManager.GetString("Erro_ao_conectar_Verifique_os_campos_de_Login_Senha_ou_Chave", resourceCulture);
            }
        }
        
        internal static string Erro_ao_converter {
            get {
                return ResourceManager.GetString("Erro_ao_converter", resourceCulture);
            }
        }
        
        internal static string Erro_ao_converter_data_hora {
            get {
                return ResourceManager.GetString("Erro_ao_converter_data_hora", resourceCulture);
            }
        }
        
        internal static string Erro_ao_converter_o_valor_p0_para_graus_decimais {
            get {
                return ResourceManager.GetString("Erro_ao_converter_o_valor_p0_para_graus_decimais", resourceCulture);
            }
        }
        
        internal static string Erro_ao_criar_o_banco_Colab {
            get {
                return ResourceManager.GetString("Erro_ao_criar_o_banco_Colab", resourceCulture);
            }
        }
        
        internal static string Erro_ao_criar_o_banco_de_analise {
            get {
                return ResourceManager.GetString("Erro_ao_criar_o_banco_de_analise", resourceCulture);
            }
        }
        
        internal static string Erro_ao_criar_o_banco_historico {
            get {
                return ResourceManager.GetString("Erro_ao_criar_o_banco_historico", resourceCulture);
            }
        }
        
        internal static string Erro_ao_criar_os_grupos_P0 {
            get {
                return ResourceManager.GetString("Erro_ao_criar_os_grupos_P0", resourceCulture);
            }
        }
        
        internal static string Erro_ao_desserializar_condicoes_da_pesquisa_visual {
            get {
                return ResourceManager.GetString("Erro_ao_desserializar_condicoes_da_pesquisa_visual", resourceCulture);
            }
        }
        
        internal static string Erro_ao_duplicar_o_grafico {
            get {
                return ResourceManager.GetString("Erro_ao_duplicar_o_grafico", resourceCulture);
            }
        }
        
        internal static string Erro_ao_excluir_a_digital {
            get {
                return ResourceManager.GetString("Erro_ao_excluir_a_digital", resourceCulture);
            }
        }
    }
}
