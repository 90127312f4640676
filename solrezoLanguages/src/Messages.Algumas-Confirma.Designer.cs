namespace _solrezo.Languages {
    internal partial class Messages {
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Algumas opções de direção do seu arquivo não foram mapeadas. Deseja continuar assim mesmo?.
        /// </summary>
        internal static string Algumas_opcoes_de_direcao_do_seu_arquivo_nao_foram_mapeadas_Deseja_continuar_assim_mesmo {
            get {
                return ResourceManager.GetString("Algumas_opcoes_de_direcao_do_seu_arquivo_nao_foram_mapeadas_Deseja_continuar_assim_mesmo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alguns dos dados selecionados ainda não foram inseridos no Banco de Inteligência e portanto não podem ser inseridos em Conjuntos. O que deseja fazer com esses dados?.
        /// </summary>
        internal static string Alguns_dos_dados_selecionados_ainda_nao_foram_inseridos_no_Banco_de_Inteligencia_e_portanto_nao_podem_ser_inseridos_em_Conjuntos_O_que_deseja_fazer_com_esses_dados {
            get {
                return ResourceManager.GetString("Alguns_dos_dados_selecionados_ainda_nao_foram_inseridos_no_Banco_de_Inteligencia_" +
                        "e_portanto_nao_podem_ser_inseridos_em_Conjuntos_O_que_deseja_fazer_com_esses_d" +
                        "ados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alguns itens não poderão ser excluídos porque este usuário não possui autorização para excluí-los. Deseja continuar e excluir somente os itens permitidos?.
        /// </summary>
        internal static string Alguns_itens_nao_poderao_ser_excluidos_porque_este_usuario_nao_possui_autorizacao_para_exclui_los_Deseja_continuar_e_excluir_somente_os_itens_permitidos {
            get {
                return ResourceManager.GetString("Alguns_itens_nao_poderao_ser_excluidos_porque_este_usuario_nao_possui_autorizacao" +
                        "_para_exclui_los_Deseja_continuar_e_excluir_somente_os_itens_permitidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alguns itens selecionados estão relacionados a configurações de bases integradas que não estão conectadas.
        /// </summary>
        internal static string Alguns_itens_selecionados_estao_relacionados_a_configuracoes_debases_integradas_que_nao_estao_conectadas {
            get {
                return ResourceManager.GetString("Alguns_itens_selecionados_estao_relacionados_a_configuracoes_debases_integradas_qu" +
                        "e_nao_estao_conectadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alteração de Arquivo Privado.
        /// </summary>
        internal static string Alteracao_de_Arquivo_Privado {
            get {
                return ResourceManager.GetString("Alteracao_de_Arquivo_Privado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alteração de Arquivo Público e Editável.
        /// </summary>
        internal static string Alteracao_de_Arquivo_Publico_e_Editavel {
            get {
                return ResourceManager.GetString("Alteracao_de_Arquivo_Publico_e_Editavel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alteração de Arquivo Público e Não Editável.
        /// </summary>
        internal static string Alteracao_de_Arquivo_Publico_e_Nao_Editavel {
            get {
                return ResourceManager.GetString("Alteracao_de_Arquivo_Publico_e_Nao_Editavel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alteração de prazo de execução rejeitado.
        /// </summary>
        internal static string Alteracao_de_prazo_de_execucao_rejeitado {
            get {
                return ResourceManager.GetString("Alteracao_de_prazo_de_execucao_rejeitado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alteração de prioridade da tarefa rejeitada.
        /// </summary>
        internal static string Alteracao_de_prioridade_da_tarefa_rejeitada {
            get {
                return ResourceManager.GetString("Alteracao_de_prioridade_da_tarefa_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alteração de usuario da tarefa rejeitada.
        /// </summary>
        internal static string Alteracao_de_usuario_da_tarefa_rejeitada {
            get {
                return ResourceManager.GetString("Alteracao_de_usuario_da_tarefa_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterações aplicadas com sucesso!.
        /// </summary>
        internal static string Alteracoes_aplicadas_com_sucesso {
            get {
                return ResourceManager.GetString("Alteracoes_aplicadas_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterações realizadas com sucesso!.
        /// </summary>
        internal static string Alteracoes_realizadas_com_sucesso {
            get {
                return ResourceManager.GetString("Alteracoes_realizadas_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterando Grupo de Licença.
        /// </summary>
        internal static string Alterando_Grupo_de_Licenca {
            get {
                return ResourceManager.GetString("Alterando_Grupo_de_Licenca", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterando Grupo de Usuários.
        /// </summary>
        internal static string Alterando_Grupo_de_Usuarios {
            get {
                return ResourceManager.GetString("Alterando_Grupo_de_Usuarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterando privilégio do Usuário.
        /// </summary>
        internal static string Alterando_privilegio_do_Usuario {
            get {
                return ResourceManager.GetString("Alterando_privilegio_do_Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterando quantidade de licenças disponíveis para o grupo.
        /// </summary>
        internal static string Alterando_quantidade_de_licencas_disponiveis_para_o_grupo {
            get {
                return ResourceManager.GetString("Alterando_quantidade_de_licencas_disponiveis_para_o_grupo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar a planilha implicará na perda das configurações já realizadas. Deseja continuar?.
        /// </summary>
        internal static string Alterar_a_planilha_implicara_na_perda_das_configuracoes_ja_realizadas_Deseja_continuar {
            get {
                return ResourceManager.GetString("Alterar_a_planilha_implicara_na_perda_das_configuracoes_ja_realizadas_Deseja_conti" +
                        "nuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Arquivo de Pesquisa.
        /// </summary>
        internal static string Alterar_Arquivo_de_Pesquisa {
            get {
                return ResourceManager.GetString("Alterar_Arquivo_de_Pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Arquivo Gráfico.
        /// </summary>
        internal static string Alterar_Arquivo_Grafico {
            get {
                return ResourceManager.GetString("Alterar_Arquivo_Grafico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Board.
        /// </summary>
        internal static string Alterar_Board {
            get {
                return ResourceManager.GetString("Alterar_Board", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Configurações de Bases Integradas.
        /// </summary>
        internal static string Alterar_Configuracao_Bases_Integradas {
            get {
                return ResourceManager.GetString("Alterar_Configuracao_Bases_Integradas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Conjunto.
        /// </summary>
        internal static string Alterar_Conjunto {
            get {
                return ResourceManager.GetString("Alterar_Conjunto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Entidade.
        /// </summary>
        internal static string Alterar_Entidade {
            get {
                return ResourceManager.GetString("Alterar_Entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar este item inplicará na perda das configurações já realizadas. Deseja continuar e perder as configurações?.
        /// </summary>
        internal static string Alterar_este_item_inplicara_na_perda_das_configuracoes_ja_realizadas_Deseja_continuar_e_perder_as_configuracoes {
            get {
                return ResourceManager.GetString("Alterar_este_item_inplicara_na_perda_das_configuracoes_ja_realizadas_Deseja_contin" +
                        "uar_e_perder_as_configuracoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Ligação.
        /// </summary>
        internal static string Alterar_Ligacao {
            get {
                return ResourceManager.GetString("Alterar_Ligacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Mapa.
        /// </summary>
        internal static string Alterar_Mapa {
            get {
                return ResourceManager.GetString("Alterar_Mapa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Modelo.
        /// </summary>
        internal static string Alterar_Modelo {
            get {
                return ResourceManager.GetString("Alterar_Modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Senha.
        /// </summary>
        internal static string Alterar_Senha {
            get {
                return ResourceManager.GetString("Alterar_Senha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar Web Service.
        /// </summary>
        internal static string Alterar_Web_Service {
            get {
                return ResourceManager.GetString("Alterar_Web_Service", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ao alterar o tipo semântico de uma entidade, os tipos semânticos dos seus atributos serão perdidos..
        /// </summary>
        internal static string Ao_alterar_o_tipo_semantico_de_uma_entidade_os_tipos_semanticos_dos_seus_atributos_serao_perdidos {
            get {
                return ResourceManager.GetString("Ao_alterar_o_tipo_semantico_de_uma_entidade_os_tipos_semanticos_dos_seus_atributo" +
                        "s_serao_perdidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ao alterar o tipo semântico de uma ligação, os tipos semânticos dos seus atributos serão perdidos..
        /// </summary>
        internal static string Ao_alterar_o_tipo_semantico_de_uma_ligacao_os_tipos_semanticos_dos_seus_atributos_serao_perdidos {
            get {
                return ResourceManager.GetString("Ao_alterar_o_tipo_semantico_de_uma_ligacao_os_tipos_semanticos_dos_seus_atributos" +
                        "_serao_perdidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ao aplicar o modelo em uma base Colab você estará mudando o tipo do modelo para ser utilizado apenas em uma base Colab.  Deseja prosseguir?.
        /// </summary>
        internal static string Ao_aplicar_o_modelo_em_uma_base_Colab_voce_estara_mudando_o_tipo_do_modelo_para_ser_utilizado_apenas_emuma_base_Colab_Deseja_prosseguir {
            get {
                return ResourceManager.GetString("Ao_aplicar_o_modelo_em_uma_base_Colab_voce_estara_mudando_o_tipo_do_modelo_para_s" +
                        "er_utilizado_apenas_emuma_base_Colab_Deseja_prosseguir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ao Excluir o último arquivo de dados, a configuração de importação será toda apagada. Deseja continuar?.
        /// </summary>
        internal static string Ao_excluir_o_ultimo_arquivo_de_dados_a_configuracao_de_importacao_sera_toda_apagada_Deseja_continuar {
            get {
                return ResourceManager.GetString("Ao_excluir_o_ultimo_arquivo_de_dados_a_configuracao_de_importacao_sera_toda_apagad" +
                        "a_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ao finalizar, os usuários não poderão mais enviar respostas para esta requisição. Deseja continuar?.
        /// </summary>
        internal static string Ao_finalizar_os_usuarios_nao_poderao_mais_enviar_respostas_para_esta_requisicao_Deseja_continuar {
            get {
                return ResourceManager.GetString("Ao_finalizar_os_usuarios_nao_poderao_mais_enviar_respostas_para_esta_requisicao_De" +
                        "seja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ao menos uma série deve estar ativa.
        /// </summary>
        internal static string Ao_menos_uma_serie_deve_estar_ativa {
            get {
                return ResourceManager.GetString("Ao_menos_uma_serie_deve_estar_ativa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicado com Sucesso!.
        /// </summary>
        internal static string Aplicado_com_Sucesso_ {
            get {
                return ResourceManager.GetString("Aplicado_com_Sucesso.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo com dados incorretos ou fora dos padrões Caseboard.
        /// </summary>
        internal static string Arquivo_com_dados_incorretos_ou_fora_dos_padroes_Caseboard {
            get {
                return ResourceManager.GetString("Arquivo_com_dados_incorretos_ou_fora_dos_padroes_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo criado com sucesso.
        /// </summary>
        internal static string Arquivo_criado_com_sucesso {
            get {
                return ResourceManager.GetString("Arquivo_criado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Banco de Dados incorreto ou danificado.
        /// </summary>
        internal static string Arquivo_de_Banco_de_Dados_incorreto_ou_danificado {
            get {
                return ResourceManager.GetString("Arquivo_de_Banco_de_Dados_incorreto_ou_danificado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de banco de dados não localizado.
        /// </summary>
        internal static string Arquivo_de_banco_de_dados_nao_localizado {
            get {
                return ResourceManager.GetString("Arquivo_de_banco_de_dados_nao_localizado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Banco de Dados SQLite.
        /// </summary>
        internal static string Arquivo_de_Banco_de_Dados_SQLite {
            get {
                return ResourceManager.GetString("Arquivo_de_Banco_de_Dados_SQLite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de dados {0} não encontrado.
        /// </summary>
        internal static string Arquivo_de_dados_p0_nao_encontrado {
            get {
                return ResourceManager.GetString("Arquivo_de_dados_p0_nao_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de importação {0} não encontrado.
        /// </summary>
        internal static string Arquivo_de_importacao_p0_nao_encontrado {
            get {
                return ResourceManager.GetString("Arquivo_de_importacao_p0_nao_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de solicitação gerado com sucesso!.
        /// </summary>
        internal static string Arquivo_de_solicitacao_gerado_com_sucesso {
            get {
                return ResourceManager.GetString("Arquivo_de_solicitacao_gerado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo incorreto ou corrompido.
        /// </summary>
        internal static string Arquivo_incorreto_ou_corrompido {
            get {
                return ResourceManager.GetString("Arquivo_incorreto_ou_corrompido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo inválido.
        /// </summary>
        internal static string Arquivo_invalido {
            get {
                return ResourceManager.GetString("Arquivo_invalido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo inválido!.
        /// </summary>
        internal static string Arquivo_invalido_ {
            get {
                return ResourceManager.GetString("Arquivo_invalido.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo não encontrado.
        /// </summary>
        internal static string Arquivo_nao_encontrado {
            get {
                return ResourceManager.GetString("Arquivo_nao_encontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo não encontrado!.
        /// </summary>
        internal static string Arquivo_nao_encontrado_ {
            get {
                return ResourceManager.GetString("Arquivo_nao_encontrado.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de dados {0} vinculado a um alvo que ainda não foi inserido no banco ({1} {2}).
        /// </summary>
        internal static string Arquivo_P0_vinculado_ao_alvo_P1_P2 {
            get {
                return ResourceManager.GetString("Arquivo_P0_vinculado_ao_alvo_P1_P2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de dados {0} vinculado a um envolvido que ainda não foi inserido no banco ({1} {2}).
        /// </summary>
        internal static string Arquivo_P0_vinculado_ao_envolvido_P1_P2 {
            get {
                return ResourceManager.GetString("Arquivo_P0_vinculado_ao_envolvido_P1_P2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo removido com sucesso.
        /// </summary>
        internal static string Arquivo_removido_com_sucesso {
            get {
                return ResourceManager.GetString("Arquivo_removido_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo salvo com sucesso!.
        /// </summary>
        internal static string Arquivo_salvo_com_sucesso {
            get {
                return ResourceManager.GetString("Arquivo_salvo_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos salvos com sucesso!.
        /// </summary>
        internal static string Arquivos_salvos_com_sucesso {
            get {
                return ResourceManager.GetString("Arquivos_salvos_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arraste um atributo aqui.
        /// </summary>
        internal static string Arraste_um_atributo_aqui {
            get {
                return ResourceManager.GetString("Arraste_um_atributo_aqui", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arraste uma imagem aqui ou clique em &quot;Abrir Arquivo&quot;.
        /// </summary>
        internal static string Arraste_uma_imagem_aqui_ou_clique_em_Abrir_Arquivo {
            get {
                return ResourceManager.GetString("Arraste_uma_imagem_aqui_ou_clique_em_Abrir_Arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As alterações realizadas não serão aplicadas.
        /// </summary>
        internal static string As_alteracoes_realizadas_nao_serao_aplicadas {
            get {
                return ResourceManager.GetString("As_alteracoes_realizadas_nao_serao_aplicadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As conexões com o Servidor de dados não estão configuradas.
        /// </summary>
        internal static string As_conexoes_com_o_Servidor_de_dados_nao_estao_configuradas {
            get {
                return ResourceManager.GetString("As_conexoes_com_o_Servidor_de_dados_nao_estao_configuradas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As conexões com os bancos de dados não estão configuradas.
        /// </summary>
        internal static string As_Conexoes_com_os_bancos_de_dados_nao_estao_configuradas {
            get {
                return ResourceManager.GetString("As_Conexoes_com_os_bancos_de_dados_nao_estao_configuradas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As direções P0 e P1 estão configuradas para o mesmo valor. Cada direção deve ter um valor único..
        /// </summary>
        internal static string As_direcoes_p0_e_p1_estao_configuradas_para_o_mesmo_valor_Cada_direcao_deve_ter_um_valor_unico {
            get {
                return ResourceManager.GetString("As_direcoes_p0_e_p1_estao_configuradas_para_o_mesmo_valor_Cada_direcao_deve_ter_um" +
                        "_valor_unico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As entidades com contagem não podem estar ligadas diretamente a outras entidades que possuam condições de soma e/ou contagem.
        /// </summary>
        internal static string As_entidades_com_contagem_nao_podem_estar_ligadas_diretamente_a_outras_entidades_que_possuam_condicoes_de_soma_e_ou_contagem {
            get {
                return ResourceManager.GetString("As_entidades_com_contagem_nao_podem_estar_ligadas_diretamente_a_outras_entidades_" +
                        "que_possuam_condicoes_de_soma_e_ou_contagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As entidades com contagem precisam estar ligadas a outras entidades para que a condição seja válida.
        /// </summary>
        internal static string As_entidades_com_contagem_precisam_estar_ligadas_a_outras_entidades_para_que_a_condicao_seja_valida {
            get {
                return ResourceManager.GetString("As_entidades_com_contagem_precisam_estar_ligadas_a_outras_entidades_para_que_a_con" +
                        "dicao_seja_valida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As entidades com soma não podem estar ligadas diretamente a outras entidades que possuam condições de soma e/ou contagem.
        /// </summary>
        internal static string As_entidades_com_soma_nao_podem_estar_ligadas_diretamente_a_outras_entidades_que_possuam_condicoes_de_soma_e_ou_contagem {
            get {
                return ResourceManager.GetString("As_entidades_com_soma_nao_podem_estar_ligadas_diretamente_a_outras_entidades_que_p" +
                        "ossuam_condicoes_de_soma_e_ou_contagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As entidades com soma precisam estar ligadas a outras entidades para que a condição seja válida.
        /// </summary>
        internal static string As_entidades_com_soma_precisam_estar_ligadas_a_outras_entidades_para_que_a_condicao_seja_valida {
            get {
                return ResourceManager.GetString("As_entidades_com_soma_precisam_estar_ligadas_a_outras_entidades_para_que_a_condica" +
                        "o_seja_valida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As entidades da pesquisa devem estar ligadas de maneira que somente um grupo seja formado..
        /// </summary>
        internal static string As_entidades_da_pesquisa_devem_estar_ligadas_de_maneira_que_somente_um_grupo_seja_formado {
            get {
                return ResourceManager.GetString("As_entidades_da_pesquisa_devem_estar_ligadas_de_maneira_que_somente_um_grupo_seja_" +
                        "formado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As Entidades precisam conter pelo menos um Atributo.
        /// </summary>
        internal static string As_Entidades_precisam_conter_pelo_menos_um_Atributo {
            get {
                return ResourceManager.GetString("As_Entidades_precisam_conter_pelo_menos_um_Atributo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As Entidades precisam conter pelo menos um Ícone.
        /// </summary>
        internal static string As_Entidades_precisam_conter_pelo_menos_um_Icone {
            get {
                return ResourceManager.GetString("As_Entidades_precisam_conter_pelo_menos_um_Icone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As imagens de faces ainda não foram processadas.
        /// </summary>
        internal static string As_imagens_de_faces_ainda_nao_foram_processadas {
            get {
                return ResourceManager.GetString("As_imagens_de_faces_ainda_nao_foram_processadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a &quot;As listas&quot; nao podem ser vazias.
        /// </summary>
        internal static string As_listas_nao_podem_ser_vazias {
            get {
                return ResourceManager.GetString("As_listas_nao_podem_ser_vazias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As seguintes ligações precisam de objetos de.
        /// </summary>
        internal static string As_seguintes_ligacoes_precisam_de_objetos_de {
            get {
                return ResourceManager.GetString("As_seguintes_ligacoes_precisam_de_objetos_de", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As seguintes ligações precisam de objetos para .
        /// </summary>
        internal static string As_seguintes_ligacoes_precisam_de_objetos_para {
            get {
                return ResourceManager.GetString("As_seguintes_ligacoes_precisam_de_objetos_para", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As seguintes ligações precisam de propriedades.
        /// </summary>
        internal static string As_seguintes_ligacoes_precisam_de_propriedades {
            get {
                return ResourceManager.GetString("As_seguintes_ligacoes_precisam_de_propriedades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As senhas não conferem.
        /// </summary>
        internal static string As_senhas_nao_conferem {
            get {
                return ResourceManager.GetString("As_senhas_nao_conferem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As senhas não podem estar em branco.
        /// </summary>
        internal static string As_senhas_nao_podem_estar_em_branco {
            get {
                return ResourceManager.GetString("As_senhas_nao_podem_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As tabelas padrões não existem.
        /// </summary>
        internal static string As_tabelas_padroes_nao_existem {
            get {
                return ResourceManager.GetString("As_tabelas_padroes_nao_existem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As tarefas precisam ser designadas a uma equipe. Adicione equipes ao diagrama para continuar.
        /// </summary>
        internal static string As_tarefas_precisam_ser_designadas_a_uma_equipe_Adicione_equipes_ao_diagrama_para_continuar {
            get {
                return ResourceManager.GetString("As_tarefas_precisam_ser_designadas_a_uma_equipe_Adicione_equipes_ao_diagrama_para" +
                        "_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As tarefas precisam ser designadas a uma equipe. Arraste para uma equipe no diagrama para continuar.
        /// </summary>
        internal static string As_tarefas_precisam_ser_designadas_a_uma_equipe_Arraste_para_uma_equipe_no_diagrama_para_continuar {
            get {
                return ResourceManager.GetString("As_tarefas_precisam_ser_designadas_a_uma_equipe_Arraste_para_uma_equipe_no_diagram" +
                        "a_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atualizando Banco de Dados {0}.
        /// </summary>
        internal static string Atualizando_Banco_de_Dados_p0 {
            get {
                return ResourceManager.GetString("Atualizando_Banco_de_Dados_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de dados criado com sucesso.
        /// </summary>
        internal static string Banco_de_dados_criado_com_sucesso {
            get {
                return ResourceManager.GetString("Banco_de_dados_criado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bancos de dados sincronizados.
        /// </summary>
        internal static string Bancos_de_dados_sincronizados {
            get {
                return ResourceManager.GetString("Bancos_de_dados_sincronizados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bloqueando Usuário.
        /// </summary>
        internal static string Bloqueando_Usuario {
            get {
                return ResourceManager.GetString("Bloqueando_Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Board não pode ser vazio.
        /// </summary>
        internal static string Board_nao_pode_ser_vazio {
            get {
                return ResourceManager.GetString("Board_nao_pode_ser_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Busca não pode ser vazia.
        /// </summary>
        internal static string Busca_nao_pode_ser_vazia {
            get {
                return ResourceManager.GetString("Busca_nao_pode_ser_vazia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Buscando padrões TP.
        /// </summary>
        internal static string Buscando_padroes_TP {
            get {
                return ResourceManager.GetString("Buscando_padroes_TP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Calculando {0}.
        /// </summary>
        internal static string Calculando_p0 {
            get {
                return ResourceManager.GetString("Calculando_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Camada do tipo &apos;Cidade&apos; não pode ser duplicada.
        /// </summary>
        internal static string Camada_do_tipo_Cidade_nao_pode_ser_duplicada {
            get {
                return ResourceManager.GetString("Camada_do_tipo_Cidade_nao_pode_ser_duplicada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Caminho invalido: {0}.
        /// </summary>
        internal static string Caminho_invalido_P0 {
            get {
                return ResourceManager.GetString("Caminho_invalido_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Caminho não encontrado!.
        /// </summary>
        internal static string Caminho_nao_encontrado_ {
            get {
                return ResourceManager.GetString("Caminho_nao_encontrado.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Captura Finalizada.
        /// </summary>
        internal static string Captura_Finalizada {
            get {
                return ResourceManager.GetString("Captura_Finalizada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Captura e OCR concluídos.
        /// </summary>
        internal static string Captura_OCR_Concluida {
            get {
                return ResourceManager.GetString("Captura_OCR_Concluida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturando dados do {0}.
        /// </summary>
        internal static string Capturando_dados_do_p0 {
            get {
                return ResourceManager.GetString("Capturando_dados_do_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Caractere inválido, apos abertura de parenteses.
        /// </summary>
        internal static string Caractere_invalido_apos_abertura_de_parenteses {
            get {
                return ResourceManager.GetString("Caractere_invalido_apos_abertura_de_parenteses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Caractere inválido, apos fechamento de parenteses.
        /// </summary>
        internal static string Caractere_invalido_apos_fechamento_de_parenteses {
            get {
                return ResourceManager.GetString("Caractere_invalido_apos_fechamento_de_parenteses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Caractere inválido, após operador.
        /// </summary>
        internal static string Caractere_invalido_apos_operador {
            get {
                return ResourceManager.GetString("Caractere_invalido_apos_operador", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Carregando {0}.
        /// </summary>
        internal static string Carregando_p0 {
            get {
                return ResourceManager.GetString("Carregando_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Caso cancelado com sucesso.
        /// </summary>
        internal static string Caso_cancelado_com_sucesso {
            get {
                return ResourceManager.GetString("Caso_cancelado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Caso encerrado com sucesso.
        /// </summary>
        internal static string Caso_encerrado_com_sucesso {
            get {
                return ResourceManager.GetString("Caso_encerrado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Caso pausado com sucesso.
        /// </summary>
        internal static string Caso_pausado_com_sucesso {
            get {
                return ResourceManager.GetString("Caso_pausado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Caso resumido com sucesso.
        /// </summary>
        internal static string Caso_resumido_com_sucesso {
            get {
                return ResourceManager.GetString("Caso_resumido_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a CEP inválido! O CEP informado deve conter 8 números sem espaços ou caracteres especiais.
        /// </summary>
        internal static string CEP_invalido_O_CEP_informado_deve_conter_8_numeros_sem_espacos_ou_caracteres_especiais {
            get {
                return ResourceManager.GetString("CEP_invalido_O_CEP_informado_deve_conter_8_numeros_sem_espacos_ou_caracteres_espec" +
                        "iais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chave BCI inválida ou vencida..
        /// </summary>
        internal static string Chave_BCI_invalida_ou_vencida {
            get {
                return ResourceManager.GetString("Chave_BCI_invalida_ou_vencida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chave CrediLink não encontrada - Cadastre uma chave antes de prosseguir com a consulta.
        /// </summary>
        internal static string Chave_CrediLink_nao_encontrada {
            get {
                return ResourceManager.GetString("Chave_CrediLink_nao_encontrada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chave de acesso invalida.
        /// </summary>
        internal static string Chave_de_acesso_invalida {
            get {
                return ResourceManager.GetString("Chave_de_acesso_invalida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chave de ativação inválida!.
        /// </summary>
        internal static string Chave_de_ativacao_invalida {
            get {
                return ResourceManager.GetString("Chave_de_ativacao_invalida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chave de ativação inválida..
        /// </summary>
        internal static string Chave_de_ativacao_invalida_ {
            get {
                return ResourceManager.GetString("Chave_de_ativacao_invalida.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chave Diretrix não encontrada - Gere uma chave  antes de prosseguir com a consulta.
        /// </summary>
        internal static string Chave_Diretrix_nao_encontrada_Gere_uma_chave_antes_de_prosseguir_com_a_consulta {
            get {
                return ResourceManager.GetString("Chave_Diretrix_nao_encontrada_Gere_uma_chave_antes_de_prosseguir_com_a_consulta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chave gerada com sucesso! .
        /// </summary>
        internal static string Chave_gerada_com_sucesso {
            get {
                return ResourceManager.GetString("Chave_gerada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chave {0} não encontrada!.
        /// </summary>
        internal static string Chave_p0_nao_encontrada {
            get {
                return ResourceManager.GetString("Chave_p0_nao_encontrada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chave UnitFour não encontrada - Gere uma chave  antes de prosseguir com a consulta.
        /// </summary>
        internal static string Chave_UnitFour_nao_encontrada_Gere_uma_chave_antes_de_prosseguir_com_a_consulta {
            get {
                return ResourceManager.GetString("Chave_UnitFour_nao_encontrada_Gere_uma_chave_antes_de_prosseguir_com_a_consulta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chaves de acesso removidas com sucesso.
        /// </summary>
        internal static string Chaves_de_acesso_removidas_com_sucesso {
            get {
                return ResourceManager.GetString("Chaves_de_acesso_removidas_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Chaves de autenticação geradas com sucesso!.
        /// </summary>
        internal static string Chaves_de_autenticacao_geradas_com_sucesso {
            get {
                return ResourceManager.GetString("Chaves_de_autenticacao_geradas_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Checkin finalizado com erros.
        /// </summary>
        internal static string Checkin_finalizado_com_erros {
            get {
                return ResourceManager.GetString("Checkin_finalizado_com_erros", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Checkin finalizado com sucesso.
        /// </summary>
        internal static string Checkin_finalizado_com_sucesso {
            get {
                return ResourceManager.GetString("Checkin_finalizado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Clique em &apos;Sim&apos; para confirmar..
        /// </summary>
        internal static string Clique_em_Sim_para_confirmar_ {
            get {
                return ResourceManager.GetString("Clique_em_Sim_para_confirmar.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Clique para conversar.
        /// </summary>
        internal static string Clique_para_conversar {
            get {
                return ResourceManager.GetString("Clique_para_conversar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Código de ativaca invalido.
        /// </summary>
        internal static string Codigo_de_ativaca_invalido {
            get {
                return ResourceManager.GetString("Codigo_de_ativaca_invalido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Codigo de Exclusão forçada inválido!.
        /// </summary>
        internal static string Codigo_de_Exclusao_forcada_invalido {
            get {
                return ResourceManager.GetString("Codigo_de_Exclusao_forcada_invalido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Codigo de exclusão inválido!.
        /// </summary>
        internal static string Codigo_de_exclusao_invalido {
            get {
                return ResourceManager.GetString("Codigo_de_exclusao_invalido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Comparação concluída.
        /// </summary>
        internal static string Comparacao_concluida {
            get {
                return ResourceManager.GetString("Comparacao_concluida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Comparando com as digitais do Banco de Inteligência.
        /// </summary>
        internal static string Comparando_com_as_digitais_do_Banco_de_Inteligencia {
            get {
                return ResourceManager.GetString("Comparando_com_as_digitais_do_Banco_de_Inteligencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Comparando com as faces do Banco de Inteligência.
        /// </summary>
        internal static string Comparando_com_as_faces_do_Banco_de_Inteligencia {
            get {
                return ResourceManager.GetString("Comparando_com_as_faces_do_Banco_de_Inteligencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Comparando faces.
        /// </summary>
        internal static string Comparando_faces {
            get {
                return ResourceManager.GetString("Comparando_faces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Comparando Hashes TP.
        /// </summary>
        internal static string Comparando_Hashes_TP {
            get {
                return ResourceManager.GetString("Comparando_Hashes_TP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Conectado.
        /// </summary>
        internal static string Conectado {
            get {
                return ResourceManager.GetString("Conectado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Conexão do banco de historico não pode ser nula.
        /// </summary>
        internal static string Conexao_do_banco_de_historico_nao_pode_ser_nula {
            get {
                return ResourceManager.GetString("Conexao_do_banco_de_historico_nao_pode_ser_nula", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Todas as conexões estão prontas para uso. A seguir serão propostas algumas configurações para os bancos de dados..
        /// </summary>
        internal static string Conexao_estabelecida_com_sucesso {
            get {
                return ResourceManager.GetString("Conexao_estabelecida_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Conexão exportada com sucesso!.
        /// </summary>
        internal static string Conexao_exportada_com_sucesso {
            get {
                return ResourceManager.GetString("Conexao_exportada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Conexão não pode ser nula.
        /// </summary>
        internal static string Conexao_nao_pode_ser_nula {
            get {
                return ResourceManager.GetString("Conexao_nao_pode_ser_nula", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Configuração salva com sucesso.
        /// </summary>
        internal static string Configuracao_salva_com_sucesso {
            get {
                return ResourceManager.GetString("Configuracao_salva_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Configurações aplicadas com sucesso.
        /// </summary>
        internal static string Configuracoes_aplicadas_com_sucesso {
            get {
                return ResourceManager.GetString("Configuracoes_aplicadas_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Configure pelo menos uma direção antes de continuar..
        /// </summary>
        internal static string Configure_pelo_menos_uma_direcao_antes_de_continuar {
            get {
                return ResourceManager.GetString("Configure_pelo_menos_uma_direcao_antes_de_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a alteração no nome da conexão de {0} para {1}?.
        /// </summary>
        internal static string Confirma_a_alteracao_no_nome_da_conexao_de_P0_para_P1 {
            get {
                return ResourceManager.GetString("Confirma_a_alteracao_no_nome_da_conexao_de_P0_para_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a efetivação de todas as alterações?.
        /// </summary>
        internal static string Confirma_a_efetivacao_de_todas_as_alteracoes {
            get {
                return ResourceManager.GetString("Confirma_a_efetivacao_de_todas_as_alteracoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a EXCLUSAO da conexão &quot;{0}&quot;?.
        /// </summary>
        internal static string Confirma_a_EXCLUSAO_da_conexao_P0 {
            get {
                return ResourceManager.GetString("Confirma_a_EXCLUSAO_da_conexao_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a exclusão definitiva do arquivo de &quot;Banco de Dados Temporario&quot; ?.
        /// </summary>
        internal static string Confirma_a_exclusao_definitiva_do_arquivo_de_Banco_de_Dados_Temporario {
            get {
                return ResourceManager.GetString("Confirma_a_exclusao_definitiva_do_arquivo_de_Banco_de_Dados_Temporario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a exclusão do gráfico selecionado?.
        /// </summary>
        internal static string Confirma_a_exclusao_do_grafico_selecionado {
            get {
                return ResourceManager.GetString("Confirma_a_exclusao_do_grafico_selecionado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a exclusão do grupo?.
        /// </summary>
        internal static string Confirma_a_exclusao_do_grupo {
            get {
                return ResourceManager.GetString("Confirma_a_exclusao_do_grupo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a exclusão do grupo &apos;{0}&apos;?.
        /// </summary>
        internal static string Confirma_a_exclusao_do_grupo_P0 {
            get {
                return ResourceManager.GetString("Confirma_a_exclusao_do_grupo_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a geração?.
        /// </summary>
        internal static string Confirma_a_geracao {
            get {
                return ResourceManager.GetString("Confirma_a_geracao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a limpeza de todos os itens de integração?.
        /// </summary>
        internal static string Confirma_a_limpeza_de_todos_os_itens_de_integracao {
            get {
                return ResourceManager.GetString("Confirma_a_limpeza_de_todos_os_itens_de_integracao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a remoção da chave do serviço {0}?.
        /// </summary>
        internal static string Confirma_a_remocao_da_chave_do_servico_p0 {
            get {
                return ResourceManager.GetString("Confirma_a_remocao_da_chave_do_servico_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a remoção da credencial selecionada?.
        /// </summary>
        internal static string Confirma_a_remocao_da_credencial_selecionada {
            get {
                return ResourceManager.GetString("Confirma_a_remocao_da_credencial_selecionada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a remoção da evidência {0}?.
        /// </summary>
        internal static string Confirma_a_remocao_da_evidencia_p0 {
            get {
                return ResourceManager.GetString("Confirma_a_remocao_da_evidencia_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma a remoção do &quot;Banco de Dados Temporario&quot; da lista?.
        /// </summary>
        internal static string Confirma_a_remocao_do_Banco_de_Dados_Temporario_da_lista {
            get {
                return ResourceManager.GetString("Confirma_a_remocao_do_Banco_de_Dados_Temporario_da_lista", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma exclusão forçada da licença?.
        /// </summary>
        internal static string Confirma_exclusao_forcada_licenca_offline {
            get {
                return ResourceManager.GetString("Confirma_exclusao_forcada_licenca_offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma exclusão da licença?.
        /// </summary>
        internal static string Confirma_exclusao_licenca_offline {
            get {
                return ResourceManager.GetString("Confirma_exclusao_licenca_offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma o checkin das transações do caso?.
        /// </summary>
        internal static string Confirma_o_checkin_das_transacoes_do_caso {
            get {
                return ResourceManager.GetString("Confirma_o_checkin_das_transacoes_do_caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma o checkin dos itens da Estrutura de Analise?.
        /// </summary>
        internal static string Confirma_o_checkin_dos_itens_da_Estrutura_de_Analise {
            get {
                return ResourceManager.GetString("Confirma_o_checkin_dos_itens_da_Estrutura_de_Analise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma o envio dos itens da estrutura para Analise de Vinculos?.
        /// </summary>
        internal static string Confirma_o_envio_dos_itens_da_estrutura_para_Analise_de_Vinculos {
            get {
                return ResourceManager.GetString("Confirma_o_envio_dos_itens_da_estrutura_para_Analise_de_Vinculos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Confirma que deseja restaurar os valores padrão?.
        /// </summary>
        internal static string Confirma_que_deseja_restaurar_os_valores_padrao {
            get {
                return ResourceManager.GetString("Confirma_que_deseja_restaurar_os_valores_padrao", resourceCulture);
            }
        }
    }
}
