namespace _solrezo.Languages {
    internal partial class Messages {
        
        /// <summary>
        ///   Looks up a localized string similar to Não foi possível validar sua licença dinâmica. O Caseboard será encerrado, após mais uma tentativa. Por favor salve os seus trabalhos e reinicie o Caseboard..
        /// </summary>
        internal static string Nao_foi_possivel_validar_sua_licenca_dinamica_O_Caseboard_sera_encerrado_depois_de_mais_uma_tentativa_Por_favor_salve_os_seus_trabalhos_e_reinicie_o_Caseboard {
            get {
                return ResourceManager.GetString("Nao_foi_possivel_validar_sua_licenca_dinamica_O_Caseboard_sera_encerrado_depois_de_m" +
                        "ais_uma_tentativa_Por_favor_salve_os_seus_trabalhos_e_reinicie_o_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não foram encontradas faces na imagem..
        /// </summary>
        internal static string Nao_foram_encontradas_faces_na_imagem {
            get {
                return ResourceManager.GetString("Nao_foram_encontradas_faces_na_imagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não foram encontrados cliques no diagrama atual..
        /// </summary>
        internal static string Nao_foram_encontrados_cliques_no_diagrama_atual {
            get {
                return ResourceManager.GetString("Nao_foram_encontrados_cliques_no_diagrama_atual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não foram encontrados objetos com data e hora para ordenar nas Linhas de Tema.
        /// </summary>
        internal static string Nao_foram_encontrados_objetos_com_data_e_hora_para_ordenar_nas_Linhas_de_Tema {
            get {
                return ResourceManager.GetString("Nao_foram_encontrados_objetos_com_data_e_hora_para_ordenar_nas_Linhas_de_Tema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não foram encontrados registros para a consulta solicitada..
        /// </summary>
        internal static string Nao_foram_encontrados_registros_para_a_consulta_solicitada {
            get {
                return ResourceManager.GetString("Nao_foram_encontrados_registros_para_a_consulta_solicitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há arquivos de importação para serem executados..
        /// </summary>
        internal static string Nao_ha_arquivos_de_importacao_para_serem_executados {
            get {
                return ResourceManager.GetString("Nao_ha_arquivos_de_importacao_para_serem_executados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há arquivos de importação para serem gravados..
        /// </summary>
        internal static string Nao_ha_arquivos_de_importacao_para_serem_gravados {
            get {
                return ResourceManager.GetString("Nao_ha_arquivos_de_importacao_para_serem_gravados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há entidades selecionadas..
        /// </summary>
        internal static string Nao_ha_entidades_selecionadas {
            get {
                return ResourceManager.GetString("Nao_ha_entidades_selecionadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há grupos de usuários para a segmentação..
        /// </summary>
        internal static string Nao_ha_grupos_de_usuarios_para_segmentacao {
            get {
                return ResourceManager.GetString("Nao_ha_grupos_de_usuarios_para_segmentacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há itens copiados na área de transferência.
        /// </summary>
        internal static string Nao_ha_itens_copiados_na_area_de_transferencia {
            get {
                return ResourceManager.GetString("Nao_ha_itens_copiados_na_area_de_transferencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há licença disponível. Você pode diminuir o número de licenças de outros grupos..
        /// </summary>
        internal static string Nao_ha_licenca_disponivel_Voce_pode_diminuir_o_numero_de_licencas_de_outros_grupos {
            get {
                return ResourceManager.GetString("Nao_ha_licenca_disponivel_Voce_pode_diminuir_o_numero_de_licencas_de_outros_grupos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há ligações selecionadas..
        /// </summary>
        internal static string Nao_ha_ligacoes_selecionadas {
            get {
                return ResourceManager.GetString("Nao_ha_ligacoes_selecionadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há nenhuma conexão selecionada. Selecione pelo menos uma conexão antes de pesquisar..
        /// </summary>
        internal static string Nao_ha_nenhuma_conexao_selecionada_Selecione_pelo_menos_uma_conexao_antes_de_pesquisar {
            get {
                return ResourceManager.GetString("Nao_ha_nenhuma_conexao_selecionada_Selecione_pelo_menos_uma_conexao_antes_de_pesquisa" +
                        "r", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há nenhuma fonte de dados selecionada para a pesquisa..
        /// </summary>
        internal static string Nao_ha_nenhuma_fonte_de_dados_selecionada_para_a_pesquisa {
            get {
                return ResourceManager.GetString("Nao_ha_nenhuma_fonte_de_dados_selecionada_para_a_pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nao ha uma conexao SIMBA configurada. Configure uma conexao com um servidor SIMBA para usar a ferramenta ML..
        /// </summary>
        internal static string Nao_ha_uma_conexao_SIMBA_configurada_Configure_uma_conexao_com_um_servidor_SIMBA_para_usar_a_ferramenta_ML {
            get {
                return ResourceManager.GetString("Nao_ha_uma_conexao_SIMBA_configurada_Configure_uma_conexao_com_um_servidor_SIMBA_para" +
                        "_usar_a_ferramenta_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há uma conexão válida com o servidor de licenças..
        /// </summary>
        internal static string Nao_ha_uma_conexao_valida_com_o_servidor_de_licencas {
            get {
                return ResourceManager.GetString("Nao_ha_uma_conexao_valida_com_o_servidor_de_licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há uma pasta selecionada..
        /// </summary>
        internal static string Nao_ha_uma_pasta_selecionada {
            get {
                return ResourceManager.GetString("Nao_ha_uma_pasta_selecionada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não pode finalizar a operação com abertura de parênteses..
        /// </summary>
        internal static string Nao_pode_finalizar_a_operacao_com_abertura_de_parenteses {
            get {
                return ResourceManager.GetString("Nao_pode_finalizar_a_operacao_com_abertura_de_parenteses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não pode finalizar a operação com um operador..
        /// </summary>
        internal static string Nao_pode_finalizar_a_operacao_com_um_operador {
            get {
                return ResourceManager.GetString("Nao_pode_finalizar_a_operacao_com_um_operador", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não pode iniciar a operação com fechamento de parênteses..
        /// </summary>
        internal static string Nao_pode_iniciar_a_operacao_com_fechamento_de_parenteses {
            get {
                return ResourceManager.GetString("Nao_pode_iniciar_a_operacao_com_fechamento_de_parenteses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não pode iniciar a operação com operador..
        /// </summary>
        internal static string Nao_pode_iniciar_a_operacao_com_operador {
            get {
                return ResourceManager.GetString("Nao_pode_iniciar_a_operacao_com_operador", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessaria Chave de ativacao.
        /// </summary>
        internal static string Necessaria_Chave_de_ativacao {
            get {
                return ResourceManager.GetString("Necessaria_Chave_de_ativacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to É necessário aplicar as configurações no Banco de Dados..
        /// </summary>
        internal static string Necessario_aplicar_as_configuracoes_no_banco_de_dados {
            get {
                return ResourceManager.GetString("Necessario_aplicar_as_configuracoes_no_banco_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário ativar o servidor de licenças para acessar o controle de licenças..
        /// </summary>
        internal static string Necessario_ativar_o_servidor_de_licencas_para_acessar_o_controle_de_licencas {
            get {
                return ResourceManager.GetString("Necessario_ativar_o_servidor_de_licencas_para_acessar_o_controle_de_licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário criar entidades antes de inserir ligações..
        /// </summary>
        internal static string Necessario_criar_entidades_antes_de_inserir_ligacoes {
            get {
                return ResourceManager.GetString("Necessario_criar_entidades_antes_de_inserir_ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário criar um banco de dados antes de prosseguir..
        /// </summary>
        internal static string Necessario_criar_um_banco_de_dados_antes_de_prosseguir {
            get {
                return ResourceManager.GetString("Necessario_criar_um_banco_de_dados_antes_de_prosseguir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário criar um modelo antes inserir uma lista..
        /// </summary>
        internal static string Necessario_criar_um_modelo_antes_inserir_uma_lista {
            get {
                return ResourceManager.GetString("Necessario_criar_um_modelo_antes_inserir_uma_lista", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessario informar a chave de ativacao.
        /// </summary>
        internal static string Necessario_informar_a_chave_de_ativacao {
            get {
                return ResourceManager.GetString("Necessario_informar_a_chave_de_ativacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário informar a licença offline..
        /// </summary>
        internal static string Necessario_informar_a_licenca_offline {
            get {
                return ResourceManager.GetString("Necessario_informar_a_licenca_offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário informar a senha..
        /// </summary>
        internal static string Necessario_informar_a_senha_ {
            get {
                return ResourceManager.GetString("Necessario_informar_a_senha.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário informar código de exclusão forçada.
        /// </summary>
        internal static string Necessario_informar_codigo_de_exclusao_forcada {
            get {
                return ResourceManager.GetString("Necessario_informar_codigo_de_exclusao_forcada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário informar o código de exclusão..
        /// </summary>
        internal static string Necessario_informar_o_codigo_de_exclusao {
            get {
                return ResourceManager.GetString("Necessario_informar_o_codigo_de_exclusao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário informar um nome para o conjunto..
        /// </summary>
        internal static string Necessario_informar_um_nome_para_o_conjunto {
            get {
                return ResourceManager.GetString("Necessario_informar_um_nome_para_o_conjunto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessários dois ou mais dispositivos com hashes processadas para a comparação..
        /// </summary>
        internal static string Necessarios_dois_ou_mais_dispositivos_com_hashes_processadas_para_a_comparacao {
            get {
                return ResourceManager.GetString("Necessarios_dois_ou_mais_dispositivos_com_hashes_processadas_para_a_comparacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessárias duas ou mais evidências para o processo de comparação..
        /// </summary>
        internal static string Necessarios_duas_ou_mais_evidencias_para_o_processo_de_comparacao {
            get {
                return ResourceManager.GetString("Necessarios_duas_ou_mais_evidencias_para_o_processo_de_comparacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário que todos os grupos possuam ao menos um usuário..
        /// </summary>
        internal static string Necessarios_que_todos_os_grupos_possuam_ao_menos_um_usuario {
            get {
                return ResourceManager.GetString("Necessarios_que_todos_os_grupos_possuam_ao_menos_um_usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário que todos os grupos possuam ao menos uma licença..
        /// </summary>
        internal static string Necessarios_que_todos_os_grupos_possuam_ao_menos_uma_licenca {
            get {
                return ResourceManager.GetString("Necessarios_que_todos_os_grupos_possuam_ao_menos_uma_licenca", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Necessário que todos os usuários pertençam a ao menos um grupo..
        /// </summary>
        internal static string Necessarios_que_todos_os_usuarios_pertencam_a_ao_menos_um_grupo {
            get {
                return ResourceManager.GetString("Necessarios_que_todos_os_usuarios_pertencam_a_ao_menos_um_grupo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum arquivo de Configuração de Web Services encontrado..
        /// </summary>
        internal static string Nenhum_arquivo_de_Configuracao_Web_Services_encontrado {
            get {
                return ResourceManager.GetString("Nenhum_arquivo_de_Configuracao_Web_Services_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum arquivo selecionado..
        /// </summary>
        internal static string Nenhum_arquivo_selecionado {
            get {
                return ResourceManager.GetString("Nenhum_arquivo_selecionado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum banco temporário disponível para o checkin..
        /// </summary>
        internal static string Nenhum_banco_temporario_disponivel_para_o_checkin {
            get {
                return ResourceManager.GetString("Nenhum_banco_temporario_disponivel_para_o_checkin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum banco temporário selecionado para a sincronização..
        /// </summary>
        internal static string Nenhum_banco_temporario_selecionado_para_a_sincronizacao {
            get {
                return ResourceManager.GetString("Nenhum_banco_temporario_selecionado_para_a_sincronizacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum campo de data/hora foi indicado nos objetos disponíveis.
        /// </summary>
        internal static string Nenhum_campo_de_data_hora_foi_indicado_nos_objetos_disponiveis {
            get {
                return ResourceManager.GetString("Nenhum_campo_de_data/hora_foi_indicado_nos_objetos_disponiveis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum campo hora foi associado ao campo .
        /// </summary>
        internal static string Nenhum_campo_hora_foi_associado_ao_campo_ {
            get {
                return ResourceManager.GetString("Nenhum_campo_hora_foi_associado_ao_campo_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum campo hora foi associado ao campo {0} no objeto {1}..
        /// </summary>
        internal static string Nenhum_campo_hora_foi_associado_ao_campo_p0_no_objeto_p1 {
            get {
                return ResourceManager.GetString("Nenhum_campo_hora_foi_associado_ao_campo_p0_no_objeto_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum conjunto selecionado para checkin..
        /// </summary>
        internal static string Nenhum_conjunto_selecionado_para_checkin {
            get {
                return ResourceManager.GetString("Nenhum_conjunto_selecionado_para_checkin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum dado a ser enviado..
        /// </summary>
        internal static string Nenhum_dado_a_ser_enviado {
            get {
                return ResourceManager.GetString("Nenhum_dado_a_ser_enviado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum endereço encontrado, tente outros termos.
        /// </summary>
        internal static string Nenhum_endereco_encontrado {
            get {
                return ResourceManager.GetString("Nenhum_endereco_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum gráfico disponível para exportar como imagem.
        /// </summary>
        internal static string Nenhum_grafico_disponivel_para_exportar_como_imagem {
            get {
                return ResourceManager.GetString("Nenhum_grafico_disponivel_para_exportar_como_imagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum gráfico inserido para configurar..
        /// </summary>
        internal static string Nenhum_grafico_inserido_para_configurar {
            get {
                return ResourceManager.GetString("Nenhum_grafico_inserido_para_configurar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum ícone selecionado para a tag..
        /// </summary>
        internal static string Nenhum_icone_selecionado {
            get {
                return ResourceManager.GetString("Nenhum_icone_selecionado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum Item foi encontrado para ser enviado..
        /// </summary>
        internal static string Nenhum_item_foi_encontrado_para_ser_enviado {
            get {
                return ResourceManager.GetString("Nenhum_item_foi_encontrado_para_ser_enviado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum Modelo aberto..
        /// </summary>
        internal static string Nenhum_Modelo_aberto {
            get {
                return ResourceManager.GetString("Nenhum_Modelo_aberto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum Modelo ativo..
        /// </summary>
        internal static string Nenhum_Modelo_ativo {
            get {
                return ResourceManager.GetString("Nenhum_Modelo_ativo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum objeto foi selecionado.
        /// </summary>
        internal static string Nenhum_objeto_foi_selecionado {
            get {
                return ResourceManager.GetString("Nenhum_objeto_foi_selecionado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum objeto novo encontrado no banco de dados.
        /// </summary>
        internal static string Nenhum_objeto_novo_encontrado_no_banco_de_dados {
            get {
                return ResourceManager.GetString("Nenhum_objeto_novo_encontrado_no_banco_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum {0} encontrado nos arquivos do dispositivo.
        /// </summary>
        internal static string Nenhum_p0_encontrado_nos_arquivos_do_dispositivo {
            get {
                return ResourceManager.GetString("Nenhum_p0_encontrado_nos_arquivos_do_dispositivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum padrão foi encontrado..
        /// </summary>
        internal static string Nenhum_padrao_foi_encontrado {
            get {
                return ResourceManager.GetString("Nenhum_padrao_foi_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum registro foi selecionado.
        /// </summary>
        internal static string Nenhum_registro_foi_selecionado {
            get {
                return ResourceManager.GetString("Nenhum_registro_foi_selecionado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum resultado de operação encontrado..
        /// </summary>
        internal static string Nenhum_resultado_de_operacao_encontrado {
            get {
                return ResourceManager.GetString("Nenhum_resultado_de_operacao_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum resultado encontrado..
        /// </summary>
        internal static string Nenhum_resultado_encontrado {
            get {
                return ResourceManager.GetString("Nenhum_resultado_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum resultado para os paramêtros informados..
        /// </summary>
        internal static string Nenhum_resultado_para_os_parametros_informados {
            get {
                return ResourceManager.GetString("Nenhum_resultado_para_os_parametros_informados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum servidor de licenças conectado..
        /// </summary>
        internal static string Nenhum_servidor_de_licencas_conectado {
            get {
                return ResourceManager.GetString("Nenhum_servidor_de_licencas_conectado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum valor informado para o filtro.
        /// </summary>
        internal static string Nenhum_valor_informado_para_o_filtro {
            get {
                return ResourceManager.GetString("Nenhum_valor_informado_para_o_filtro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhum vídeo selecionado para o processamento..
        /// </summary>
        internal static string Nenhum_video_selecionado_para_o_processamento {
            get {
                return ResourceManager.GetString("Nenhum_video_selecionado_para_o_processamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão a um banco de dados Colab configurada. Deseja configurar agora?.
        /// </summary>
        internal static string Nenhuma_conexao_a_um_banco_de_dados_Colab_configurada_Deseja_configurar_agora {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_a_um_banco_de_dados_Colab_configurada_Deseja_configurar_agora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão com banco de dados ativa..
        /// </summary>
        internal static string Nenhuma_conexao_com_banco_de_dados_ativa {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_com_banco_de_dados_ativa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão de base integrada esta aberta. Por favor, conecte-se a alguma base e tente novamente..
        /// </summary>
        internal static string Nenhuma_conexao_de_base_integrada_esta_aberta_Por_favor_conecte_se_a_alguma_base_e_tente_novamente {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_de_base_integrada_esta_aberta_Por_favor_conecte_se_a_alguma_base_e_tent" +
                        "e_novamente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão na lista para exportar..
        /// </summary>
        internal static string Nenhuma_conexao_na_lista_para_exportar_ {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_na_lista_para_exportar.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão na lista para testar..
        /// </summary>
        internal static string Nenhuma_conexao_na_lista_para_testar_ {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_na_lista_para_testar.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão selecionada para definir como padrão..
        /// </summary>
        internal static string Nenhuma_conexao_selecionada_para_definir_como_padrao_ {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_selecionada_para_definir_como_padrao.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão selecionada para edição..
        /// </summary>
        internal static string Nenhuma_conexao_selecionada_para_edicao_ {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_selecionada_para_edicao.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão selecionada para exclusão..
        /// </summary>
        internal static string Nenhuma_conexao_selecionada_para_exclusao_ {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_selecionada_para_exclusao.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão selecionada para exportar..
        /// </summary>
        internal static string Nenhuma_conexao_selecionada_para_exportar_ {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_selecionada_para_exportar.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma conexão selecionada para renomear..
        /// </summary>
        internal static string Nenhuma_conexao_selecionada_para_renomear_ {
            get {
                return ResourceManager.GetString("Nenhuma_conexao_selecionada_para_renomear.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma configuração de acesso a uma rede Colab encotrada. Conecte-se a um servidor Colab para continuar..
        /// </summary>
        internal static string Nenhuma_configuracao_de_acesso_a_uma_rede_Colab_encontrada_Conecte_se_a_um_servidor_Colab_para_continuar {
            get {
                return ResourceManager.GetString("Nenhuma_configuracao_de_acesso_a_uma_rede_Colab_encontrada_Conecte_se_a_um_servidor_C" +
                        "olab_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma correspondência apontada para este objeto..
        /// </summary>
        internal static string Nenhuma_correspondencia_apontada_para_este_objeto {
            get {
                return ResourceManager.GetString("Nenhuma_correspondencia_apontada_para_este_objeto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma das entidades selecionadas são oriundas de alguma base integrada..
        /// </summary>
        internal static string Nenhuma_das_entidades_selecionadas_sao_oriundas_de_alguma_base_integrada {
            get {
                return ResourceManager.GetString("Nenhuma_das_entidades_selecionadas_sao_oriundas_de_alguma_base_integrada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma digital para comparação..
        /// </summary>
        internal static string Nenhuma_digital_para_comparacao {
            get {
                return ResourceManager.GetString("Nenhuma_digital_para_comparacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma digital selecionada para comparação..
        /// </summary>
        internal static string Nenhuma_digital_selecionada_para_comparacao {
            get {
                return ResourceManager.GetString("Nenhuma_digital_selecionada_para_comparacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma estrutura de resposta ativa..
        /// </summary>
        internal static string Nenhuma_estrutura_de_resposta_ativa {
            get {
                return ResourceManager.GetString("Nenhuma_estrutura_de_resposta_ativa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma evidência selecionada para a comparação..
        /// </summary>
        internal static string Nenhuma_evidencia_selecionada_para_a_comparacao {
            get {
                return ResourceManager.GetString("Nenhuma_evidencia_selecionada_para_a_comparacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma evidecia selecionada para o processo..
        /// </summary>
        internal static string Nenhuma_evidencia_selecionada_para_o_processo {
            get {
                return ResourceManager.GetString("Nenhuma_evidencia_selecionada_para_o_processo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma face encontrada na imagem selecionada..
        /// </summary>
        internal static string Nenhuma_face_encontrada_na_imagem_selecionada {
            get {
                return ResourceManager.GetString("Nenhuma_face_encontrada_na_imagem_selecionada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma face encontrada para a seleção..
        /// </summary>
        internal static string Nenhuma_face_encontrada_para_a_selecao {
            get {
                return ResourceManager.GetString("Nenhuma_face_encontrada_para_a_selecao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma face na lista de faces para a pesquisa em vídeo..
        /// </summary>
        internal static string Nenhuma_face_na_lista_de_faces_para_a_pesquisa_em_video {
            get {
                return ResourceManager.GetString("Nenhuma_face_na_lista_de_faces_para_a_pesquisa_em_video", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma face selecionada..
        /// </summary>
        internal static string Nenhuma_face_selecionada {
            get {
                return ResourceManager.GetString("Nenhuma_face_selecionada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma face selecionada para comparar com o vídeo selecionado..
        /// </summary>
        internal static string Nenhuma_face_selecionada_para_comparar_com_o_video_selecionado {
            get {
                return ResourceManager.GetString("Nenhuma_face_selecionada_para_comparar_com_o_video_selecionado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma informação para ser salva..
        /// </summary>
        internal static string Nenhuma_informacao_para_ser_salva {
            get {
                return ResourceManager.GetString("Nenhuma_informacao_para_ser_salva", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma licença offline compatível.
        /// </summary>
        internal static string Nenhuma_licenca_offline_compativel {
            get {
                return ResourceManager.GetString("Nenhuma_licenca_offline_compativel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma {0} encontrada nos arquivos do dispositivo.
        /// </summary>
        internal static string Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo {
            get {
                return ResourceManager.GetString("Nenhuma_p0_encontrada_nos_arquivos_do_dispositivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma pasta foi selecionada..
        /// </summary>
        internal static string Nenhuma_pasta_foi_selecionada {
            get {
                return ResourceManager.GetString("Nenhuma_pasta_foi_selecionada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma tabela ou view selecinada..
        /// </summary>
        internal static string Nenhuma_tabela_ou_view_selecinada {
            get {
                return ResourceManager.GetString("Nenhuma_tabela_ou_view_selecinada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nenhuma transação financeira foi encontrada para as contas deste caso..
        /// </summary>
        internal static string Nenhuma_transacao_financeira_foi_encontrada_para_as_contas_deste_caso {
            get {
                return ResourceManager.GetString("Nenhuma_transacao_financeira_foi_encontrada_para_as_contas_deste_caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No(a) Objeto ({1}).
        /// </summary>
        internal static string No_objeto {
            get {
                return ResourceManager.GetString("No_objeto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nome da camada já existe.
        /// </summary>
        internal static string Nome_da_camada_ja_existe {
            get {
                return ResourceManager.GetString("Nome_da_camada_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nome da entidade já existe.
        /// </summary>
        internal static string Nome_da_entidade_ja_existe {
            get {
                return ResourceManager.GetString("Nome_da_entidade_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nome da ligação já existe.
        /// </summary>
        internal static string Nome_da_ligacao_ja_existe {
            get {
                return ResourceManager.GetString("Nome_da_ligacao_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nome da tabela não pode ser vazio para Recuperar Objeto.
        /// </summary>
        internal static string Nome_da_tabela_nao_pode_ser_vazio_para_Recuperar_Objeto {
            get {
                return ResourceManager.GetString("Nome_da_tabela_nao_pode_ser_vazio_para_Recuperar_Objeto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nome do atributo já existe.
        /// </summary>
        internal static string Nome_do_atributo_ja_existe {
            get {
                return ResourceManager.GetString("Nome_do_atributo_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nome do conjunto não pode estar em branco..
        /// </summary>
        internal static string Nome_do_conjunto_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("Nome_do_conjunto_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nome do grupo já existe.
        /// </summary>
        internal static string Nome_do_grupo_ja_existe {
            get {
                return ResourceManager.GetString("Nome_do_grupo_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nome incorreto..
        /// </summary>
        internal static string Nome_incorreto_ {
            get {
                return ResourceManager.GetString("Nome_incorreto.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nova Senha.
        /// </summary>
        internal static string Nova_Senha {
            get {
                return ResourceManager.GetString("Nova_Senha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Novo nome para o grupo.
        /// </summary>
        internal static string Novo_nome_para_o_grupo {
            get {
                return ResourceManager.GetString("Novo_nome_para_o_grupo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O alvo {0} {1} foi adicionado ao caso {2}.
        /// </summary>
        internal static string O_alvo_P0_P1_foi_adicionado_ao_caso_P2 {
            get {
                return ResourceManager.GetString("O_alvo_P0_P1_foi_adicionado_ao_caso_P2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O alvo {0} {1} foi removido do caso.
        /// </summary>
        internal static string O_alvo_P0_P1_foi_removido_do_caso {
            get {
                return ResourceManager.GetString("O_alvo_P0_P1_foi_removido_do_caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo foi migrado e precisa ser gravado antes de continuar..
        /// </summary>
        internal static string O_arquivo_foi_migrado_e_precisa_ser_gravado_antes_de_continuar {
            get {
                return ResourceManager.GetString("O_arquivo_foi_migrado_e_precisa_ser_gravado_antes_de_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo informado é incompátivel com o modelo de dados Caseboard atual..
        /// </summary>
        internal static string O_arquivo_informado_e_incompativel_com_o_modelo_de_dados_Caseboard_atual {
            get {
                return ResourceManager.GetString("O_arquivo_informado_e_incompativel_com_o_modelo_de_dados_Caseboard_atual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo informado foi preparado em um modelo de dados diferente do atual e não pode ser carregado..
        /// </summary>
        internal static string O_arquivo_informado_foi_preparado_em_um_modelo_de_dados_diferente_do_atual_e_nao_pode_ser_carregado {
            get {
                return ResourceManager.GetString("O_arquivo_informado_foi_preparado_em_um_modelo_de_dados_diferente_do_atual_e_nao_pode" +
                        "_ser_carregado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo informado já está na lista de Bancos Temporario.
        /// </summary>
        internal static string O_arquivo_informado_ja_esta_na_lista_de_Bancos_Temporario {
            get {
                return ResourceManager.GetString("O_arquivo_informado_ja_esta_na_lista_de_Bancos_Temporario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo informado não corresponde a um Banco Temporário referente ao Banco Caseboard atual..
        /// </summary>
        internal static string O_arquivo_informado_nao_corresponde_a_um_Banco_Temporario_referente_ao_Banco_Caseboard_atual {
            get {
                return ResourceManager.GetString("O_arquivo_informado_nao_corresponde_a_um_Banco_Temporario_referente_ao_Banco_Caseboard" +
                        "_atual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo não foi encontrado..
        /// </summary>
        internal static string O_arquivo_nao_foi_encontrado {
            get {
                return ResourceManager.GetString("O_arquivo_nao_foi_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} já está aberto em outro processo ou aplicativo e não pode ser acessado pelo Caseboard..
        /// </summary>
        internal static string O_arquivo_p0_ja_esta_aberto_em_outro_processo_ou_aplicativo_e_nao_pode_ser_acessado_pelo_Caseboard {
            get {
                return ResourceManager.GetString("O_arquivo_p0_ja_esta_aberto_em_outro_processo_ou_aplicativo_e_nao_pode_ser_acessado_p" +
                        "elo_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} já está na lista de arquivos.
        /// </summary>
        internal static string O_arquivo_p0_ja_esta_na_lista_de_arquivos {
            get {
                return ResourceManager.GetString("O_arquivo_p0_ja_esta_na_lista_de_arquivos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} já existe na pasta selecionada.
        /// </summary>
        internal static string O_arquivo_p0_ja_existe_na_pasta_selecionada {
            get {
                return ResourceManager.GetString("O_arquivo_p0_ja_existe_na_pasta_selecionada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} não foi encontrado.
        /// </summary>
        internal static string O_arquivo_p0_nao_foi_encontrado {
            get {
                return ResourceManager.GetString("O_arquivo_p0_nao_foi_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} não possui a coluna {1}.
        /// </summary>
        internal static string O_arquivo_p0_nao_possui_a_coluna_p1 {
            get {
                return ResourceManager.GetString("O_arquivo_p0_nao_possui_a_coluna_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} não possui a mesma extensão dos demais arquivos já carregados..
        /// </summary>
        internal static string O_arquivo_p0_nao_possui_a_mesma_extensao_dos_demais_arquivos_ja_carregados {
            get {
                return ResourceManager.GetString("O_arquivo_p0_nao_possui_a_mesma_extensao_dos_demais_arquivos_ja_carregados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} não possui a mesma quantidade de colunas que os demais arquivos já carregados..
        /// </summary>
        internal static string O_arquivo_p0_nao_possui_a_mesma_quantidade_de_colunas_que_os_demais_arquivos_ja_carregados {
            get {
                return ResourceManager.GetString("O_arquivo_p0_nao_possui_a_mesma_quantidade_de_colunas_que_os_demais_arquivos_ja_carregados" +
                        "", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} não possui a mesma quantidade de colunas que os demais arquivos já carregados na planilha {1}..
        /// </summary>
        internal static string O_arquivo_p0_nao_possui_a_mesma_quantidade_de_colunas_que_os_demais_arquivos_ja_carregados_na_planilha_p1 {
            get {
                return ResourceManager.GetString("O_arquivo_p0_nao_possui_a_mesma_quantidade_de_colunas_que_os_demais_arquivos_ja_carregados" +
                        "_na_planilha_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} não possui a mesma quantidade de planilhas que os demais arquivos já carregados.
        /// </summary>
        internal static string O_arquivo_p0_nao_possui_a_mesma_quantidade_de_planilhas_que_os_demais_arquivos_ja_carregados {
            get {
                return ResourceManager.GetString("O_arquivo_p0_nao_possui_a_mesma_quantidade_de_planilhas_que_os_demais_arquivos_ja_carre" +
                        "gados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo {0} não possui a planilha {1}..
        /// </summary>
        internal static string O_arquivo_p0_nao_possui_a_planilha_p1 {
            get {
                return ResourceManager.GetString("O_arquivo_p0_nao_possui_a_planilha_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo possui ações nas colunas e a alteração excluirá todas as ações das colunas. Deseja continuar?.
        /// </summary>
        internal static string O_arquivo_possui_acoes_nas_colunas_e_a_alteracao_excluira_todas_as_acoes_das_colunas_Deseja_continuar {
            get {
                return ResourceManager.GetString("O_arquivo_possui_acoes_nas_colunas_e_a_alteracao_excluira_todas_as_acoes_das_colunas_De" +
                        "seja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O arquivo selecionado contém o mesmo modelo atual. Selecione outro arquivo para continuar..
        /// </summary>
        internal static string O_arquivo_selecionado_contem_o_mesmo_modelo_atual_Selecione_outro_arquivo_para_continuar {
            get {
                return ResourceManager.GetString("O_arquivo_selecionado_contem_o_mesmo_modelo_atual_Selecione_outro_arquivo_para_continua" +
                        "r", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O atributo obrigatório {0} não pode estar vazio..
        /// </summary>
        internal static string O_atributo_obrigatorio_po_nao_pode_estar_vazio {
            get {
                return ResourceManager.GetString("O_atributo_obrigatorio_po_nao_pode_estar_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O Atributo {0} nao esta mais presente no Modelo de Dados informado..
        /// </summary>
        internal static string O_Atributo_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado {
            get {
                return ResourceManager.GetString("O_Atributo_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O Banco de Dados Caseboard foi migrado com sucesso..
        /// </summary>
        internal static string O_banco_de_dados_Caseboard_foi_migrado_com_sucesso {
            get {
                return ResourceManager.GetString("O_banco_de_dados_Caseboard_foi_migrado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O Banco de Dados Caseboard não foi atualizado conforme novo modelo.
        /// </summary>
        internal static string O_banco_de_dados_Caseboard_nao_foi_atualizado_conforme_novo_modelo {
            get {
                return ResourceManager.GetString("O_banco_de_dados_Caseboard_nao_foi_atualizado_conforme_novo_modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O banco de dados de origem da migração não está acessivel. Verifique as configurações e tente novamente..
        /// </summary>
        internal static string O_banco_de_dados_de_origem_da_migracao_nao_esta_acessivel {
            get {
                return ResourceManager.GetString("O_banco_de_dados_de_origem_da_migracao_nao_esta_acessivel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O banco de dados informado já possui tabelas e não pode ser utilizado como servidor de licenças..
        /// </summary>
        internal static string O_banco_de_dados_informado_ja_possui_tabelas_e_nao_pode_ser_utilizado_como_servidor_de_licencas {
            get {
                return ResourceManager.GetString("O_banco_de_dados_informado_ja_possui_tabelas_e_nao_pode_ser_utilizado_como_servidor_de" +
                        "_licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O banco de dados informado já possui uma licença válida. Deseja sobreescrever a licença?.
        /// </summary>
        internal static string O_banco_de_dados_informado_ja_possui_uma_licenca_valida_Deseja_sobreescrever_a_licenca {
            get {
                return ResourceManager.GetString("O_banco_de_dados_informado_ja_possui_uma_licenca_valida_Deseja_sobreescrever_a_licenca" +
                        "", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O banco de dados informado não possui uma estrutura compatível com a versão 7 do Caseboard. Ele não poderá ser migrado..
        /// </summary>
        internal static string O_banco_de_dados_informado_nao_possui_uma_estrutura_compativel_com_a_versao_7_do_Caseboard_Ele_nao_podera_ser_migrado {
            get {
                return ResourceManager.GetString("O_banco_de_dados_informado_nao_possui_uma_estrutura_compativel_com_a_versao_7_do_Casebo" +
                        "ard_Ele_nao_podera_ser_migrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O banco de dados já está na versão mais atualizada..
        /// </summary>
        internal static string O_banco_de_dados_ja_esta_na_versao_mais_atualizada {
            get {
                return ResourceManager.GetString("O_banco_de_dados_ja_esta_na_versao_mais_atualizada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O banco de dados não  esta acessivel.
        /// </summary>
        internal static string O_banco_de_dados_nao__esta_acessivel {
            get {
                return ResourceManager.GetString("O_banco_de_dados_nao_ esta_acessivel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O caminho foi copiado para a área de transferência ....
        /// </summary>
        internal static string O_caminho_foi_copiado_para_a_area_de_transferencia_ {
            get {
                return ResourceManager.GetString("O_caminho_foi_copiado_para_a_area_de_transferencia.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O campo Arquivo de substituição não pode estar em branco..
        /// </summary>
        internal static string O_campo_Arquivo_de_substituicao_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Arquivo_de_substituicao_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to O campo Caractere de complemento não pode estar em branco..
        /// </summary>
        internal static string O_campo_Caracter_de_complemento_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Caracter_de_complemento_nao_pode_estar_em_branco", resourceCulture);
            }
        }
    }
}
