namespace _solrezo.Languages {
    internal partial class Messages {
        
        internal static string Indique_um_valor_para_Minimo_de_itens_no_Padrao {
            get {
                return ResourceManager.GetString("Indique_um_valor_para_Minimo_de_itens_no_Padrao", resourceCulture);
            }
        }
        
        internal static string Indique_um_valor_para_Repeticoes_Minimas_do_Padrao {
            get {
                return ResourceManager.GetString("Indique_um_valor_para_Repeticoes_Minimas_do_Padrao", resourceCulture);
            }
        }
        
        internal static string Informacao_incompleta {
            get {
                return ResourceManager.GetString("Informacao_incompleta", resourceCulture);
            }
        }
        
        internal static string Informacao_necessaria_faltando_ {
            get {
                return ResourceManager.GetString("Informacao_necessaria_faltando.", resourceCulture);
            }
        }
        
        internal static string Informacoes_incompletas_ {
            get {
                return ResourceManager.GetString("Informacoes_incompletas.", resourceCulture);
            }
        }
        
        internal static string Informar_a_Chave_de_Ativacao_ {
            get {
                return ResourceManager.GetString("Informar_a_Chave_de_Ativacao.", resourceCulture);
            }
        }
        
        internal static string Informar_codigo_ativacao {
            get {
                return ResourceManager.GetString("Informar_codigo_ativacao", resourceCulture);
            }
        }
        
        internal static string Informe_a_nova_senha {
            get {
                return ResourceManager.GetString("Informe_a_nova_senha", resourceCulture);
            }
        }
        
        internal static string Informe_a_senha {
            get {
                return ResourceManager.GetString("Informe_a_senha", resourceCulture);
            }
        }
        
        internal static string Informe_a_senha_de_confirmacao {
            get {
                return ResourceManager.GetString("Informe_a_senha_de_confirmacao", resourceCulture);
            }
        }
        
        internal static string Informe_um_nome_para_a_conexao_ {
            get {
                return ResourceManager.GetString("Informe_um_nome_para_a_conexao.", resourceCulture);
            }
        }
        
        internal static string Informe_um_nome_para_o_arquivo {
            get {
                return ResourceManager.GetString("Informe_um_nome_para_o_arquivo", resourceCulture);
            }
        }
        
        internal static string Iniciando {
            get {
                return ResourceManager.GetString("Iniciando", resourceCulture);
            }
        }
        
        internal static string Inserido {
            get {
                return ResourceManager.GetString("Inserido", resourceCulture);
            }
        }
        
        internal static string Inserindo_Grupo_de_Licenca {
            get {
                return ResourceManager.GetString("Inserindo_Grupo_de_Licenca", resourceCulture);
            }
        }
        
        internal static string Inserindo_Grupo_de_Usuarios {
            get {
                return ResourceManager.GetString("Inserindo_Grupo_de_Usuarios", resourceCulture);
            }
        }
        
        internal static string Inserir_Arquivo_de_Pesquisa {
            get {
                return ResourceManager.GetString("Inserir_Arquivo_de_Pesquisa", resourceCulture);
            }
        }
        
        internal static string Inserir_Arquivo_Grafico {
            get {
                return ResourceManager.GetString("Inserir_Arquivo_Grafico", resourceCulture);
            }
        }
        
        internal static string Inserir_Board {
            get {
                return ResourceManager.GetString("Inserir_Board", resourceCulture);
            }
        }
        
        internal static string Inserir_Entidade {
            get {
                return ResourceManager.GetString("Inserir_Entidade", resourceCulture);
            }
        }
        
        internal static string Inserir_Ligacao {
            get {
                return ResourceManager.GetString("Inserir_Ligacao", resourceCulture);
            }
        }
        
        internal static string Inserir_Mapa {
            get {
                return ResourceManager.GetString("Inserir_Mapa", resourceCulture);
            }
        }
        
        internal static string Inserir_Novo_Modelo {
            get {
                return ResourceManager.GetString("Inserir_Novo_Modelo", resourceCulture);
            }
        }
        
        internal static string Inserir_Web_Service {
            get {
                return ResourceManager.GetString("Inserir_Web_Service", resourceCulture);
            }
        }
        
        internal static string Insira_entidades_na_lista_de_Entidades_e_Ligacoes_para_enviar_a_uma_ferramenta {
            get {
                return ResourceManager.GetString("Insira_entidades_na_lista_de_Entidades_e_Ligacoes_para_enviar_a_uma_ferramenta", resourceCulture);
            }
        }
        
        internal static string Insira_um_arquivo_de_dados_antes_de_incluir_objetos_na_importacao {
            get {
                return ResourceManager.GetString("Insira_um_arquivo_de_dados_antes_de_incluir_objetos_na_importacao", resourceCulture);
            }
        }
        
        internal static string Insira_um_nome_ao_novo_integrante_para_continuar {
            get {
                return ResourceManager.GetString("Insira_um_nome_ao_novo_integrante_para_continuar", resourceCulture);
            }
        }
        
        internal static string Insira_um_nome_para_o_arquivo {
            get {
                return ResourceManager.GetString("Insira_um_nome_para_o_arquivo", resourceCulture);
            }
        }
        
        internal static string Instagram_P0_Capturando_dados_do_perfil {
            get {
                return ResourceManager.GetString("Instagram_P0_Capturando_dados_do_perfil", resourceCulture);
            }
        }
        
        internal static string Instagram_P0_Capturando_destaques {
            get {
                return ResourceManager.GetString("Instagram_P0_Capturando_destaques", resourceCulture);
            }
        }
        
        internal static string Instagram_P0_Capturando_publicacoes {
            get {
                return ResourceManager.GetString("Instagram_P0_Capturando_publicacoes", resourceCulture);
            }
        }
        
        internal static string Instagram_P0_Capturando_seguidores {
            get {
                return ResourceManager.GetString("Instagram_P0_Capturando_seguidores", resourceCulture);
            }
        }
        
        internal static string Instagram_P0_Capturando_seguindo {
            get {
                return ResourceManager.GetString("Instagram_P0_Capturando_seguindo", resourceCulture);
            }
        }
        
        internal static string Instagram_P0_Capturando_stories {
            get {
                return ResourceManager.GetString("Instagram_P0_Capturando_stories", resourceCulture);
            }
        }
        
        internal static string Ja_existe_uma_conexao_com_mesmo_nome {
            get {
                return ResourceManager.GetString("Ja_existe_uma_conexao_com_mesmo_nome", resourceCulture);
            }
        }
        
        internal static string Ja_existe_uma_conexao_com_o_mesmo_nome_ {
            get {
                return ResourceManager.GetString("Ja_existe_uma_conexao_com_o_mesmo_nome.", resourceCulture);
            }
        }
        
        internal static string Ja_existe_uma_Lista_com_este_nome {
            get {
                return ResourceManager.GetString("Ja_existe_uma_Lista_com_este_nome", resourceCulture);
            }
        }
        
        internal static string Ja_existe_uma_paleta_com_o_mesmo_novo {
            get {
                return ResourceManager.GetString("Ja_existe_uma_paleta_com_o_mesmo_novo", resourceCulture);
            }
        }
        
        internal static string Ja_exite_um_conjunto_com_o_nome_P0 {
            get {
                return ResourceManager.GetString("Ja_exite_um_conjunto_com_o_nome_P0", resourceCulture);
            }
        }
        
        internal static string Licenca_aplicada_com_sucesso {
            get {
                return ResourceManager.GetString("Licenca_aplicada_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Licenca_atualizada_com_sucesso {
            get {
                return ResourceManager.GetString("Licenca_atualizada_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Licenca_invalida_ou_vazia {
            get {
                return ResourceManager.GetString("Licenca_invalida_ou_vazia", resourceCulture);
            }
        }
        
        internal static string Licenca_offline_ativaca_com_sucesso {
            get {
                return ResourceManager.GetString("Licenca_offline_ativaca_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Licenca_offline_ativada_com_sucesso_O_Caseboard_sera_encerrado_agora {
            get {
                return ResourceManager.GetString("Licenca_offline_ativada_com_sucesso_O_Caseboard_sera_encerrado_agora", resourceCulture);
            }
        }
        
        internal static string Licenca_offline_excluida_com_sucesso {
            get {
                return ResourceManager.GetString("Licenca_offline_excluida_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Licenca_offline_invalida {
            get {
                return ResourceManager.GetString("Licenca_offline_invalida", resourceCulture);
            }
        }
        
        internal static string Ligacao_ja_existe_ {
            get {
                return ResourceManager.GetString("Ligacao_ja_existe.", resourceCulture);
            }
        }
        
        internal static string Ligacao_precisa_ter_pelo_menos_1_objeto_de_ {
            get {
                return ResourceManager.GetString("Ligacao_precisa_ter_pelo_menos_1_objeto_de.", resourceCulture);
            }
        }
        
        internal static string Ligacao_precisa_ter_pelo_menos_1_objeto_para_ {
            get {
                return ResourceManager.GetString("Ligacao_precisa_ter_pelo_menos_1_objeto_para.", resourceCulture);
            }
        }
        
        internal static string Limite_de_consultas_excedido {
            get {
                return ResourceManager.GetString("Limite_de_consultas_excedido", resourceCulture);
            }
        }
        
        internal static string Limpeza_Itens_Integracao {
            get {
                return ResourceManager.GetString("Limpeza_Itens_Integracao", resourceCulture);
            }
        }
        
        internal static string Limpeza_realizada_com_sucesso {
            get {
                return ResourceManager.GetString("Limpeza_realizada_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Lista_de_dispositivos_vazia {
            get {
                return ResourceManager.GetString("Lista_de_dispositivos_vazia", resourceCulture);
            }
        }
        
        internal static string Lista_de_itens_para_checkin_vazia {
            get {
                return ResourceManager.GetString("Lista_de_itens_para_checkin_vazia", resourceCulture);
            }
        }
        
        internal static string Lista_de_ObjetosID_nao_pode_ser_vazia_para_Recuperar_Objeto {
            get {
                return ResourceManager.GetString("Lista_de_ObjetosID_nao_pode_ser_vazia_para_Recuperar_Objeto", resourceCulture);
            }
        }
        
        internal static string Login_de_usuario {
            get {
                return ResourceManager.GetString("Login_de_usuario", resourceCulture);
            }
        }
        
        internal static string Login_e_ou_senha_em_brancos {
            get {
                return ResourceManager.GetString("Login_e_ou_senha_em_brancos", resourceCulture);
            }
        }
        
        internal static string Login_necessario_para_acessar_a_ferramenta {
            get {
                return ResourceManager.GetString("Login_necessario_para_acessar_a_ferramenta", resourceCulture);
            }
        }
        
        internal static string Logout_de_usuario {
            get {
                return ResourceManager.GetString("Logout_de_usuario", resourceCulture);
            }
        }
        
        internal static string Mapa_nao_pode_ser_vazio {
            get {
                return ResourceManager.GetString("Mapa_nao_pode_ser_vazio", resourceCulture);
            }
        }
        
        internal static string Mascara_invalida_Milisegundos_deve_ser_precedida_por_s {
            get {
                return ResourceManager.GetString("Mascara_invalida_Milisegundos_deve_ser_precedida_por_s", resourceCulture);
            }
        }
        
        internal static string Mascara_invalida_para_o_tipo_p0 {
            get {
                return ResourceManager.GetString("Mascara_invalida_para_o_tipo_p0", resourceCulture);
            }
        }
        
        internal static string Metadados_processados_com_sucesso {
            get {
                return ResourceManager.GetString("Metadados_processados_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Metodo_AplicarScriptBancoHIstorico {
            get {
                return ResourceManager.GetString("Metodo_AplicarScriptBancoHIstorico", resourceCulture);
            }
        }
        
        internal static string Metodo_AplicarScriptCriacaoBanco {
            get {
                return ResourceManager.GetString("Metodo_AplicarScriptCriacaoBanco", resourceCulture);
            }
        }
        
        internal static string Metodo_VerificaSeTabelasExistem {
            get {
                return ResourceManager.GetString("Metodo_VerificaSeTabelasExistem", resourceCulture);
            }
        }
        
        internal static string Metodo_VerificaSeTabelasHistoricoExistem {
            get {
                return ResourceManager.GetString("Metodo_VerificaSeTabelasHistoricoExistem", resourceCulture);
            }
        }
        
        internal static string Migrando_Dados_Basicos_das_Ligacoes {
            get {
                return ResourceManager.GetString("Migrando_Dados_Basicos_das_Ligacoes", resourceCulture);
            }
        }
        
        internal static string Migrando_Ligacoes {
            get {
                return ResourceManager.GetString("Migrando_Ligacoes", resourceCulture);
            }
        }
        
        internal static string Modelo_aplicado_no_banco_de_dados_com_sucesso {
            get {
                return ResourceManager.GetString("Modelo_aplicado_no_banco_de_dados_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Modelo_atualizado_com_sucesso_ {
            get {
                return ResourceManager.GetString("Modelo_atualizado_com_sucesso.", resourceCulture);
            }
        }
        
        internal static string Modelo_exportado_com_sucesso {
            get {
                return ResourceManager.GetString("Modelo_exportado_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Modelo_Invalido {
            get {
                return ResourceManager.GetString("Modelo_Invalido", resourceCulture);
            }
        }
        
        internal static string Modelo_nao_encontrado {
            get {
                return ResourceManager.GetString("Modelo_nao_encontrado", resourceCulture);
            }
        }
        
        internal static string Modelo_validado_com_sucesso {
            get {
                return ResourceManager.GetString("Modelo_validado_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Modelo_Valido {
            get {
                return ResourceManager.GetString("Modelo_Valido", resourceCulture);
            }
        }
        
        internal static string Montando_resultados {
            get {
                return ResourceManager.GetString("Montando_resultados", resourceCulture);
            }
        }
        
        internal static string Nao_conectado {
            get {
                return ResourceManager.GetString("Nao_conectado", resourceCulture);
            }
        }
        
        internal static string Nao_contem_icones_ {
            get {
                return ResourceManager.GetString("Nao_contem_icones.", resourceCulture);
            }
        }
        
        internal static string Nao_criar_conjuntos_msg {
            get {
                return ResourceManager.GetString("Nao_criar_conjuntos_msg", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_abrir_ou_fechar_parenteses_em_linhas_com_condicoes_vazias {
            get {
                return ResourceManager.GetString("Nao_e_possivel_abrir_ou_fechar_parenteses_em_linhas_com_condicoes_vazias", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_adicionar_um_icone_que_ja_existe_ {
            get {
                return ResourceManager.GetString("Nao_e_possivel_adicionar_um_icone_que_ja_existe.", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_adicionar_um_objeto_que_ja_existe_ {
            get {
                return ResourceManager.GetString("Nao_e_possivel_adicionar_um_objeto_que_ja_existe.", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_adicionar_uma_entidade_que_ja_existe_ {
            get {
                return ResourceManager.GetString("Nao_e_possivel_adicionar_uma_entidade_que_ja_existe.", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_adicionar_uma_ligacao_que_ja_existe_ {
            get {
                return ResourceManager.GetString("Nao_e_possivel_adicionar_uma_ligacao_que_ja_existe.", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_adicionar_uma_propriedade_que_ja_existe_ {
            get {
                return ResourceManager.GetString("Nao_e_possivel_adicionar_uma_propriedade_que_ja_existe.", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_alterar_a_acessibilidade_de_arquivos_de_outros_usuarios {
            get {
                return ResourceManager.GetString("Nao_e_possivel_alterar_a_acessibilidade_de_arquivos_de_outros_usuarios", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_aplicar_o_schema_com_uma_versao_desatualizada___ {
            get {
                return ResourceManager.GetString("Nao_e_possivel_aplicar_o_schema_com_uma_versao_desatualizada...", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_aplicar_regressao_em_um_grafico_com_duas_series_no_eixo_X {
            get {
                return ResourceManager.GetString("Nao_e_possivel_aplicar_regressao_em_um_grafico_com_duas_series_no_eixo_X", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_colar_dados_nas_pastas_publicas {
            get {
                return ResourceManager.GetString("Nao_e_possivel_colar_dados_nas_pastas_publicas", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_colar_uma_pasta_recortada_dentro_dela_mesma {
            get {
                return ResourceManager.GetString("Nao_e_possivel_colar_uma_pasta_recortada_dentro_dela_mesma", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_conectar_se_ao_banco_de_dados_com_as_informacoes_de_conexao_preenchidas_ {
            get {
                return ResourceManager.GetString("Nao_e_possivel_conectar-se_ao_banco_de_dados_com_as_informacoes_de_conexao_preenchidas.", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_criar_a_coluna_p0_porque_ja_existe_uma_coluna_com_este_nome {
            get {
                return ResourceManager.GetString("Nao_e_possivel_criar_a_coluna_p0_porque_ja_existe_uma_coluna_com_este_nome", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_criar_a_coluna_p0_porquea_ja_existe_uma_coluna_com_este_nome {
            get {
                return ResourceManager.GetString("Nao_e_possivel_criar_a_coluna_p0_porquea_ja_existe_uma_coluna_com_este_nome", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_criar_uma_entidade_visual_com_uma_entidade_nula {
            get {
                return ResourceManager.GetString("Nao_e_possivel_criar_uma_entidade_visual_com_uma_entidade_nula", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_criar_uma_entidade_visual_com_uma_entidade_sem_imagem_de_exibicao {
            get {
                return ResourceManager.GetString("Nao_e_possivel_criar_uma_entidade_visual_com_uma_entidade_sem_imagem_de_exibicao", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_editar_tarefas_que_ja_foram_concluídas_ou_que_estao_em_andamento {
            get {
                return ResourceManager.GetString("Nao_e_possivel_editar_tarefas_que_ja_foram_concluídas_ou_que_estao_em_andamento", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_excluir_dados_das_pastas_publicas {
            get {
                return ResourceManager.GetString("Nao_e_possivel_excluir_dados_das_pastas_publicas", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_executar_uma_importacao_vazia {
            get {
                return ResourceManager.GetString("Nao_e_possivel_executar_uma_importacao_vazia", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_incluir_pastas_no_diretorio_publico {
            get {
                return ResourceManager.GetString("Nao_e_possivel_incluir_pastas_no_diretorio_publico", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_iniciar_esta_tarefa_Existem_tarefas_anteriores_que_nao_foram_finalizadas {
            get {
                return ResourceManager.GetString("Nao_e_possivel_iniciar_esta_tarefa_Existem_tarefas_anteriores_que_nao_foram_finalizadas", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_iniciar_esta_tarefa_Existem_tarefas_anteriores_que_nao_foram_finalizadas_ML {
            get {
                return ResourceManager.GetString("Nao_e_possivel_iniciar_esta_tarefa_Existem_tarefas_anteriores_que_nao_foram_finalizadas_ML", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_iniciar_uma_tarefa_ja_finalizada {
            get {
                return ResourceManager.GetString("Nao_e_possivel_iniciar_uma_tarefa_ja_finalizada", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_iniciar_uma_tarefa_ja_inicializada {
            get {
                return ResourceManager.GetString("Nao_e_possivel_iniciar_uma_tarefa_ja_inicializada", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_inserir_dados_nos_conjuntos_publicos {
            get {
                return ResourceManager.GetString("Nao_e_possivel_inserir_dados_nos_conjuntos_publicos", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_ligar_uma_entidade_a_ela_mesma {
            get {
                return ResourceManager.GetString("Nao_e_possivel_ligar_uma_entidade_a_ela_mesma", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_recortar_dados_das_pastas_publicas {
            get {
                return ResourceManager.GetString("Nao_e_possivel_recortar_dados_das_pastas_publicas", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_responder_a_uma_requisicao_criada_pelo_usuario {
            get {
                return ResourceManager.GetString("Nao_e_possivel_responder_a_uma_requisicao_criada_pelo_usuario", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_salvar_arquivos_nas_pastas_publicas_Selecione_outra_pasta_antes_de_salvar {
            get {
                return ResourceManager.GetString("Nao_e_possivel_salvar_arquivos_nas_pastas_publicas_Selecione_outra_pasta_antes_de_salvar", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_salvar_objetos_nao_serializaveis {
            get {
                return ResourceManager.GetString("Nao_e_possivel_salvar_objetos_nao_serializaveis", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_salvar_uma_Busca_Visual_vazia {
            get {
                return ResourceManager.GetString("Nao_e_possivel_salvar_uma_Busca_Visual_vazia", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_salvar_uma_configuracao_de_Bases_Integradas_vazia {
            get {
                return ResourceManager.GetString("Nao_e_possivel_salvar_uma_configuracao_de_Bases_Integradas_vazia", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_salvar_uma_importacao_vazia {
            get {
                return ResourceManager.GetString("Nao_e_possivel_salvar_uma_importacao_vazia", resourceCulture);
            }
        }
        
        internal static string Nao_e_possivel_salvar_uma_pesquisa_vazia {
            get {
                return ResourceManager.GetString("Nao_e_possivel_salvar_uma_pesquisa_vazia", resourceCulture);
            }
        }
        
        internal static string Nao_existem_alteracoespendentes {
            get {
                return ResourceManager.GetString("Nao_existem_alteracoespendentes", resourceCulture);
            }
        }
        
        internal static string Nao_existem_arquivos_anexados_a_resposta_Deseja_prosseguir {
            get {
                return ResourceManager.GetString("Nao_existem_arquivos_anexados_a_resposta_Deseja_prosseguir", resourceCulture);
            }
        }
        
        internal static string Nao_existem_arquivos_na_requisicao_a_serem_salvos_na_maquina {
            get {
                return ResourceManager.GetString("Nao_existem_arquivos_na_requisicao_a_serem_salvos_na_maquina", resourceCulture);
            }
        }
        
        internal static string Nao_existem_arquivos_na_resposta_a_serem_salvos_na_maquina {
            get {
                return ResourceManager.GetString("Nao_existem_arquivos_na_resposta_a_serem_salvos_na_maquina", resourceCulture);
            }
        }
        
        internal static string Nao_existem_metricas_para_um_diagrama_vazio {
            get {
                return ResourceManager.GetString("Nao_existem_metricas_para_um_diagrama_vazio", resourceCulture);
            }
        }
        
        internal static string Nao_existem_objetos_no_diagrama {
            get {
                return ResourceManager.GetString("Nao_existem_objetos_no_diagrama", resourceCulture);
            }
        }
        
        internal static string Nao_existem_parametros_cadastrados_para_esta_requisicao {
            get {
                return ResourceManager.GetString("Nao_existem_parametros_cadastrados_para_esta_requisicao", resourceCulture);
            }
        }
        
        internal static string Nao_foi_encontrada_uma_conexao_com_o_servidor_de_licencas_Deseja_configuirar_uma_conexao_agora {
            get {
                return ResourceManager.GetString("Nao_foi_encontrada_uma_conexao_com_o_servidor_de_licencas_Deseja_configuirar_uma_conexao_agora", resourceCulture);
            }
        }
        
        internal static string Nao_foi_encontrada_uma_configuracao_p0_de_Itens_Padrao_no_Designer {
            get {
                return ResourceManager.GetString("Nao_foi_encontrada_uma_configuracao_p0_de_Itens_Padrao_no_Designer", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_abrir_este_arquivo_P0 {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_abrir_este_arquivo_P0", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_abrir_o_arquivo_selecionado {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_abrir_o_arquivo_selecionado", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_abrir_o_arquivo_selecionado_P0 {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_abrir_o_arquivo_selecionado_P0", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_aplicar_o_modelo_Verifique_a_conexao_com_o_banco_de_dados_e_se_as_configuracoes_iniciais_foram_aplicadas {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_aplicar_o_modelo_Verifique_a_conexao_com_o_banco_de_dados_e_se_as_configuracoes_iniciais_foram_aplicadas", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_autenticar_o_acesso_ao_servidor_Colab_Solicite_acesso_a_um_administrador_da_rede_Colab {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_autenticar_o_acesso_ao_servidor_Colab_Solicite_acesso_a_um_administrador_da_rede_Colab", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_carregar_a_lista_de_grupos_de_usuarios {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_carregar_a_lista_de_grupos_de_usuarios", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_carregar_a_lista_de_grupos_e_usuarios {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_carregar_a_lista_de_grupos_e_usuarios", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_carregar_a_lista_de_usuarios {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_carregar_a_lista_de_usuarios", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_carregar_o_Json_DP {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_carregar_o_Json_DP", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_criar_a_ligacao_automaticamente_Configure_as_seguintes_entidades_do_provedor_P0 {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_criar_a_ligacao_automaticamente_Configure_as_seguintes_entidades_do_provedor_P0", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_encontrar_o_objeto {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_encontrar_o_objeto", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_estabelecer_conexao_com_a_base_Colab_para_aplicar_as_configuracoes {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_estabelecer_conexao_com_a_base_Colab_para_aplicar_as_configuracoes", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_estabelecer_conexao_com_o_servidor_Colab {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_estabelecer_conexao_com_o_servidor_Colab", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_estabelecer_conexao_com_uma_base_Colab_Chave_de_autenticacao_invalida {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_estabelecer_conexao_com_uma_base_Colab_Chave_de_autenticacao_invalida", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_estabelecer_uma_conexao_com_uma_base_SIMBA_Verifique_suas_configuracoes_de_conexao_para_continuar {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_estabelecer_uma_conexao_com_uma_base_SIMBA_Verifique_suas_configuracoes_de_conexao_para_continuar", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_executar_a_requisicao_O_tipo_semantico_P0_do_objeto_P1_nao_pode_ser_encontrado_no_modelo_de_dados_atual {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_executar_a_requisicao_O_tipo_semantico_P0_do_objeto_P1_nao_pode_ser_encontrado_no_modelo_de_dados_atual", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_executar_a_requisicao_O_tipo_semantico_P0_nao_pode_ser_encontrado_no_modelo_de_dados_atual {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_executar_a_requisicao_O_tipo_semantico_P0_nao_pode_ser_encontrado_no_modelo_de_dados_atual", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_exluir_o_banco_de_dados {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_exluir_o_banco_de_dados", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_gerar_o_arquivo_de_Banco_de_Dados_Temporario {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_gerar_o_arquivo_de_Banco_de_Dados_Temporario", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_identificar_o_tipo_de_dado_ {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_identificar_o_tipo_de_dado.", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_localizar_o_objeto_na_tabela_cbObjetos {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_localizar_o_objeto_na_tabela_cbObjetos", resourceCulture);
            }
        }
        
        internal static string Nao_foi_possivel_validar_sua_licenca_dinamica_O_Caseboard_sera_encerrado_depois_de_mais_duas_tentativas_Por_favor_salve_os_seus_trabalhos_e_reinicie_o_Caseboard {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_validar_sua_licenca_dinamica_O_Caseboard_sera_encerrado_depois_de_mais_duas_tentativas_Por_favor_salve_os_seus_trabalhos_e_reinicie_o_Caseboard", resourceCulture);
            }
        }
    }
}
