namespace _solrezo.Languages {
    /// <summary>
    ///   Uma classe de recurso fortemente tipada, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente,
    // ou reconstrua o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("_solrezo.Languages.Messages", typeof(Messages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que utilizam esta classe de recurso fortemente tipada.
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
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a {0} não é do mesmo tipo da propriedade.
        /// </summary>
        internal static string _0__nao_e_do_mesmo_tipo_da_propriedade {
            get {
                return ResourceManager.GetString("{0}_nao_e_do_mesmo_tipo_da_propriedade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a 1 entidade de ligação está sem atributo de data e hora configurado e foi enviado para o final da ordenação.
        /// </summary>
        internal static string _1_entidade_ligacao_esta_sem_atributo_de_data_e_hora_configurado_e_foi_enviado_para_o_final_da_ordenacao {
            get {
                return ResourceManager.GetString("1_entidade_ligacao_esta_sem_atributo_de_data_e_hora_configurado_e_foi_enviado_p" +
                        "ara_o_final_da_ordenacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a 1 entidade de ligação está sem data e hora e foi enviada para o final da ordenação.
        /// </summary>
        internal static string _1_entidade_ligacao_esta_sem_data_e_hora_e_foi_enviada_para_o_final_da_ordenacao {
            get {
                return ResourceManager.GetString("1_entidade_ligacao_esta_sem_data_e_hora_e_foi_enviada_para_o_final_da_ordenacao" +
                        "", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a  não existe na lista de conjuntos.
        /// </summary>
        internal static string _nao_existe_na_lista_de_conjuntos {
            get {
                return ResourceManager.GetString("_nao_existe_na_lista_de_conjuntos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A ação atual ainda não foi aplicada.
        ///Execute ou exclua esta ação antes de continuar.
        ///.
        /// </summary>
        internal static string A_acao_atual_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_antes_de_continuar {
            get {
                return ResourceManager.GetString("A_acao_atual_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_antes_de_contin" +
                        "uar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A ação selecionada não pode ser reposiciona porque possui dependência de uma ação anterior a ele..
        /// </summary>
        internal static string A_acao_selecionada_nao_pode_ser_reposiciona_porque_possui_dependencia_de_uma_acao_anterior {
            get {
                return ResourceManager.GetString("A_acao_selecionada_nao_pode_ser_reposiciona_porque_possui_dependencia_de_uma_ac" +
                        "ao_anterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A ação selecionada não pode ser reposiciona porque uma ação seguinte é dependente dela..
        /// </summary>
        internal static string A_acao_selecionada_nao_pode_ser_reposiciona_porque_uma_acao_seguinte_e_dependente_dela {
            get {
                return ResourceManager.GetString("A_acao_selecionada_nao_pode_ser_reposiciona_porque_uma_acao_seguinte_e_depende" +
                        "nte_dela", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Chave de ativação informada está incorreta.
        /// </summary>
        internal static string A_Chave_de_ativacao_informada_esta_incorreta {
            get {
                return ResourceManager.GetString("A_Chave_de_ativacao_informada_esta_incorreta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A chave offline não corresponde com esta ativação do Caseboard.
        /// </summary>
        internal static string A_chave_offline_nao_corresponde_com_esta_ativacao_do_Caseboard {
            get {
                return ResourceManager.GetString("A_chave_offline_nao_corresponde_com_esta_ativacao_do_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Coluna 1 e a Coluna 2 não podem ter o mesmo nome.
        /// </summary>
        internal static string A_Coluna_1_e_a_Coluna_2_nao_podem_ter_o_mesmo_nome {
            get {
                return ResourceManager.GetString("A_Coluna_1_e_a_Coluna_2_nao_podem_ter_o_mesmo_nome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A conexão com a base de dados Colab não esta configurada.
        /// </summary>
        internal static string A_conexao_com_a_base_de_dados_Colab_nao_esta_configurada {
            get {
                return ResourceManager.GetString("A_conexao_com_a_base_de_dados_Colab_nao_esta_configurada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A conexão com a base de dados falhou.
        /// </summary>
        internal static string A_conexao_com_a_base_de_dados_falhou {
            get {
                return ResourceManager.GetString("A_conexao_com_a_base_de_dados_falhou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A conexão com o banco de dados falhou.
        /// </summary>
        internal static string A_conexao_com_o_banco_de_dados_falhou {
            get {
                return ResourceManager.GetString("A_conexao_com_o_banco_de_dados_falhou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A conexão com o banco de dados falhou..
        /// </summary>
        internal static string A_conexao_com_o_banco_de_dados_falhou_ {
            get {
                return ResourceManager.GetString("A_conexao_com_o_banco_de_dados_falhou.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A conexão com o banco de dados falhou. O banco de dados não foi migrado para a versão 8 e não poderá ser migrado posteriormente utilizando este novo modelo..
        /// </summary>
        internal static string A_conexao_com_o_banco_de_dados_falhou_O_banco_de_dados_nao_foi_migrado_para_a_versao_8_e_nao_podera_ser_migrado_posteriormente_utilizando_este_novo_modelo {
            get {
                return ResourceManager.GetString("A_conexao_com_o_banco_de_dados_falhou_O_banco_de_dados_nao_foi_migrado_para_a_" +
                        "versao_8_e_nao_podera_ser_migrado_posteriormente_utilizando_este_novo_modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A conexão com o banco de licenças falhou. Caso a reconexão falhe novamente em 5 minutos, o Caseboard será encerrado..
        /// </summary>
        internal static string A_conexao_com_o_banco_de_licencas_falhou_Caso_a_reconexao_falhe_novamente_em_5_minutos_o_Caseboard_sera_encerrado {
            get {
                return ResourceManager.GetString("A_conexao_com_o_banco_de_licencas_falhou_Caso_a_reconexao_falhe_novamente_em_5" +
                        "_minutos_o_Caseboard_sera_encerrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A conexão com o banco de licenças falhou. O Caseboard será encerrado agora..
        /// </summary>
        internal static string A_conexao_com_o_banco_de_licencas_falhou_O_Caseboard_sera_encerrado_agora {
            get {
                return ResourceManager.GetString("A_conexao_com_o_banco_de_licencas_falhou_O_Caseboard_sera_encerrado_agora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A conexão com o servidor de licenças não esta configurada.
        /// </summary>
        internal static string A_conexao_com_o_servidor_de_licencas_nao_esta_configurada {
            get {
                return ResourceManager.GetString("A_conexao_com_o_servidor_de_licencas_nao_esta_configurada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A conexão não pode ser nula.
        /// </summary>
        internal static string A_conexao_nao_pode_ser_nula {
            get {
                return ResourceManager.GetString("A_conexao_nao_pode_ser_nula", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A configuração de Data/Hora do atributo {0} não foi realizada.
        /// </summary>
        internal static string A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada {
            get {
                return ResourceManager.GetString("A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A configuração de importação não pode ser aberta sem arquivos fonte válidos.
        /// </summary>
        internal static string A_configuracao_de_importacao_nao_pode_ser_aberta_sem_arquivos_fonte_validos {
            get {
                return ResourceManager.GetString("A_configuracao_de_importacao_nao_pode_ser_aberta_sem_arquivos_fonte_validos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A configuração dos arquivos de dados são diferentes
        ///Se continuar as entidades e ligações serão excluidas. Deseja continuar?.
        /// </summary>
        internal static string A_configuracao_dos_arquivos_de_dados_sao_diferentes_Se_continuar_as_entidades_e_ligacoes_serao_excluidas_Deseja_continuar {
            get {
                return ResourceManager.GetString("A_configuracao_dos_arquivos_de_dados_sao_diferentes_Se_continuar_as_entidades_e" +
                        "_ligacoes_serao_excluidas_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A consulta de Veículos Online tem um custo de {0}.698 por consulta. Deseja incluir este item na consulta?.
        /// </summary>
        internal static string A_consulta_de_Veiculos_Online_tem_um_custo_de_rs698_por_consulta_Deseja_incluir_este_item_na_consulta {
            get {
                return ResourceManager.GetString("A_consulta_de_Veiculos_Online_tem_um_custo_de_rs698_por_consulta_Deseja_inclui" +
                        "r_este_item_na_consulta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A consulta no domínio {0} não retornou resultados.
        /// </summary>
        internal static string A_consulta_no_dominio_P0_nao_retornou_resultados {
            get {
                return ResourceManager.GetString("A_consulta_no_dominio_P0_nao_retornou_resultados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A consulta {0} não disponibiliza pesquisa por {1}.
        /// </summary>
        internal static string A_consulta_p0_nao_disponibiliza_pesquisa_por_p1 {
            get {
                return ResourceManager.GetString("A_consulta_p0_nao_disponibiliza_pesquisa_por_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A contagem de objetos não aceita deiferente de zero.
        /// </summary>
        internal static string A_contagem_de_objetos_nao_aceita_deiferente_de_zero {
            get {
                return ResourceManager.GetString("A_contagem_de_objetos_nao_aceita_deiferente_de_zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A contagem de objetos não pode ser menor do que zero.
        /// </summary>
        internal static string A_contagem_de_objetos_nao_pode_ser_menor_do_que_zero {
            get {
                return ResourceManager.GetString("A_contagem_de_objetos_nao_pode_ser_menor_do_que_zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A CrediLink não realiza pesquisa via endereco.
        /// </summary>
        internal static string A_CrediLink_nao_realiza_pesquisa_via_endereco {
            get {
                return ResourceManager.GetString("A_CrediLink_nao_realiza_pesquisa_via_endereco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Data Inicial não pode ser maior que a Data Final. {0}.
        /// </summary>
        internal static string A_Data_Inicial_nao_pode_ser_maior_que_a_Data_Final_P0 {
            get {
                return ResourceManager.GetString("A_Data_Inicial_nao_pode_ser_maior_que_a_Data_Final_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A direção da ligação está configurada como &quot;do Arquivo de Dados&quot;, porém não foi configurado corretamente.  Verifique a configuração antes de continuar!.
        /// </summary>
        internal static string A_direcao_da_ligacao_esta_configurada_como_do_arquivo_de_dados_porem_nao_foi_configurado_corretamente_Verifique_a_configuracao_antes_de_continuar {
            get {
                return ResourceManager.GetString("A_direcao_da_ligacao_esta_configurada_como_do_arquivo_de_dados_porem_nao_foi_c" +
                        "onfigurado_corretamente_Verifique_a_configuracao_antes_de_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A entidade a ser adicionada já existe na árvore de Entidades e Ligações.
        /// </summary>
        internal static string A_entidade_a_ser_adicionada_ja_existe_na_arvore_de_Entidades_e_Ligacoes {
            get {
                return ResourceManager.GetString("A_entidade_a_ser_adicionada_ja_existe_na_arvore_de_Entidades_e_Ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A entidade já existe na árvore de alvos.
        /// </summary>
        internal static string A_entidade_ja_existe_na_arvore_de_alvos {
            get {
                return ResourceManager.GetString("A_entidade_ja_existe_na_arvore_de_alvos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A entidade já possui um atributo definido como imagem de exibição.Desejar redefinir a imagem de exibição para a entidade?.
        /// </summary>
        internal static string A_entidade_ja_possui_um_atributo_definido_como_imagem_de_exibicao_Desejar_redefinir_a_imagem_de_exibicao_para_a_entidade {
            get {
                return ResourceManager.GetString("A_entidade_ja_possui_um_atributo_definido_como_imagem_de_exibicao_Desejar_rede" +
                        "finir_a_imagem_de_exibicao_para_a_entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A entidade não esta ligada a outras entidades..
        /// </summary>
        internal static string A_entidade_nao_esta_ligada_a_outras_entidades_ {
            get {
                return ResourceManager.GetString("A_entidade_nao_esta_ligada_a_outras_entidades.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Entidade não possui atributos..
        /// </summary>
        internal static string A_Entidade_nao_possui_atributos_ {
            get {
                return ResourceManager.GetString("A_Entidade_nao_possui_atributos.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A entidade não possui ligações..
        /// </summary>
        internal static string A_entidade_nao_possui_ligacoes_ {
            get {
                return ResourceManager.GetString("A_entidade_nao_possui_ligacoes.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Entidade {0} não esta mais presente no Modelo de Dados informado.
        /// </summary>
        internal static string A_Entidade_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado {
            get {
                return ResourceManager.GetString("A_Entidade_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A entidade {0} {1} foi redefinido como alvo do caso.
        /// </summary>
        internal static string A_entidade_P0_P1_foi_redefinido_como_alvo_do_caso {
            get {
                return ResourceManager.GetString("A_entidade_P0_P1_foi_redefinido_como_alvo_do_caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A entidade {0} {1} foi redefinido como envolvido no caso.
        /// </summary>
        internal static string A_entidade_P0_P1_foi_redefinido_como_envolvido_no_caso {
            get {
                return ResourceManager.GetString("A_entidade_P0_P1_foi_redefinido_como_envolvido_no_caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A entidade {0} não foi criada pois todos os atributos estavam em branco..
        /// </summary>
        internal static string A_entidade_po_nao_foi_criada_pois_todos_os_atributos_estavam_em_branco {
            get {
                return ResourceManager.GetString("A_entidade_po_nao_foi_criada_pois_todos_os_atributos_estavam_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Entidade selecionada já possui um Atributo de mesmo nome.
        /// </summary>
        internal static string A_Entidade_selecionada_ja_possui_um_Atributo_de_mesmo_nome {
            get {
                return ResourceManager.GetString("A_Entidade_selecionada_ja_possui_um_Atributo_de_mesmo_nome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A estrutura de análise do Explorador é inválida!
        ///Insira os itens &quot;Conta e/ou Alvo&quot;, para continuar...
        ///.
        /// </summary>
        internal static string A_estrutura_de_analise_do_explorador_e_invalida_Insira_os_itens_Conta_e_ou_Alvo_para_continuar_ML {
            get {
                return ResourceManager.GetString("A_estrutura_de_analise_do_explorador_e_invalida_Insira_os_itens_Conta_e_ou_Alv" +
                        "o_para_continuar_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A estrutura de análise esta vazia. Insira itens na estrutura antes de continuar...
        ///.
        /// </summary>
        internal static string A_estrutura_de_analise_esta_vazia_Insira_itens_na_estrutura_antes_de_continuar_ML {
            get {
                return ResourceManager.GetString("A_estrutura_de_analise_esta_vazia_Insira_itens_na_estrutura_antes_de_continuar_" +
                        "ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A estrutura de análise esta vazia!
        ///Insira os itens &quot;Conta e/ou Alvo&quot;, para continuar...
        ///.
        /// </summary>
        internal static string A_estrutura_de_analise_esta_vazia_Insira_os_itens_Conta_e_ou_Alvo_para_continuar_ML {
            get {
                return ResourceManager.GetString("A_estrutura_de_analise_esta_vazia_Insira_os_itens_Conta_e_ou_Alvo_para_contin" +
                        "uar_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A extensao dos arquivos são diferente.
        ///Se continuar ira deletar todas as configurações anteriores do board
        ///. Deseja Continuar? .
        /// </summary>
        internal static string A_extensao_dos_arquivos_sao_diferente_Se_continuar_ira_deletar_todas_as_configuracoes_anteriores_do_board_Deseja_Continuar {
            get {
                return ResourceManager.GetString("A_extensao_dos_arquivos_sao_diferente_Se_continuar_ira_deletar_todas_as_config" +
                        "uracoes_anteriores_do_board_Deseja_Continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Extensão já existe!.
        /// </summary>
        internal static string A_Extensao_ja_existe {
            get {
                return ResourceManager.GetString("A_Extensao_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A identificação do modelo do seu arquivo não é a mesma do banco de dados.
        /// </summary>
        internal static string A_identificacao_do_modelo_do_seu_arquivo_nao_e_a_mesma_do_banco_de_dados {
            get {
                return ResourceManager.GetString("A_identificacao_do_modelo_do_seu_arquivo_nao_e_a_mesma_do_banco_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Ligação {0} não esta mais presente no Modelo de Dados informado.
        /// </summary>
        internal static string A_Ligacao_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado {
            get {
                return ResourceManager.GetString("A_Ligacao_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Ligação selecionada já possui um Atributo com mesmo nome.
        /// </summary>
        internal static string A_Ligacao_selecionada_ja_possui_um_Atributo_com_mesmo_nome {
            get {
                return ResourceManager.GetString("A_Ligacao_selecionada_ja_possui_um_Atributo_com_mesmo_nome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A máquina já possui uma licença offline ativa. Deseja substituir a licença atual?.
        /// </summary>
        internal static string A_maquina_ja_possui_uma_licenca_offline_ativa_Deseja_substituir_a_licenca_atual {
            get {
                return ResourceManager.GetString("A_maquina_ja_possui_uma_licenca_offline_ativa_Deseja_substituir_a_licenca_atual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A máquina possui uma licença offline ativa. Deseja excluir a licença atual?.
        /// </summary>
        internal static string A_maquina_possui_uma_licenca_offline_ativa_Deseja_excluir_a_licenca_atual {
            get {
                return ResourceManager.GetString("A_maquina_possui_uma_licenca_offline_ativa_Deseja_excluir_a_licenca_atual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A nova senha não confere com a senha de confirmação.
        /// </summary>
        internal static string A_nova_senha_nao_confere_com_a_senha_de_confirmacao {
            get {
                return ResourceManager.GetString("A_nova_senha_nao_confere_com_a_senha_de_confirmacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pasta {0} já existe.
        /// </summary>
        internal static string A_pasta_p0_ja_existe {
            get {
                return ResourceManager.GetString("A_pasta_p0_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa CrediLink não disponibiliza pesquisa por identificação de veículos.
        /// </summary>
        internal static string A_pesquisa_CrediLink_nao_disponibiliza_pesquisa_por_identificacao_de_veiculos {
            get {
                return ResourceManager.GetString("A_pesquisa_CrediLink_nao_disponibiliza_pesquisa_por_identificacao_de_veiculos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa deve conter pelo menos um item marcado como saída.
        /// </summary>
        internal static string A_pesquisa_deve_conter_pelo_menos_um_item_marcado_como_saida {
            get {
                return ResourceManager.GetString("A_pesquisa_deve_conter_pelo_menos_um_item_marcado_como_saida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa Diretrix não disponibiliza pesquisa por dados de Veículo.
        /// </summary>
        internal static string A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_dados_de_Veiculo {
            get {
                return ResourceManager.GetString("A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_dados_de_Veiculo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa Diretrix não disponibiliza pesquisa por Endereco.
        /// </summary>
        internal static string A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_Endereco {
            get {
                return ResourceManager.GetString("A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_Endereco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa Diretrix não disponibiliza pesquisa por Nome de Pessoa.
        /// </summary>
        internal static string A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_Nome_de_Pessoa {
            get {
                return ResourceManager.GetString("A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_Nome_de_Pessoa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa Diretrix não disponibiliza pesquisa por Numero de Telefone.
        /// </summary>
        internal static string A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_Numero_de_Telefone {
            get {
                return ResourceManager.GetString("A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_Numero_de_Telefone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa Diretrix não disponibiliza pesquisa por Razao Social de Empresa.
        /// </summary>
        internal static string A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_Razao_Social_de_Empresa {
            get {
                return ResourceManager.GetString("A_pesquisa_Diretrix_nao_disponibiliza_pesquisa_por_Razao_Social_de_Empresa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa esta vazia! Adicione algum item antes de executar a pesquisa.
        /// </summary>
        internal static string A_pesquisa_esta_vazia_Adicione_algum_item_antes_de_executar_a_pesquisa {
            get {
                return ResourceManager.GetString("A_pesquisa_esta_vazia_Adicione_algum_item_antes_de_executar_a_pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa não retornou dados.
        /// </summary>
        internal static string A_pesquisa_nao_retornou_dados {
            get {
                return ResourceManager.GetString("A_pesquisa_nao_retornou_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa não retornou nenhum resultado.
        /// </summary>
        internal static string A_pesquisa_nao_retornou_nenhum_resultado {
            get {
                return ResourceManager.GetString("A_pesquisa_nao_retornou_nenhum_resultado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa não retornou nenhuma resposta.
        /// </summary>
        internal static string A_pesquisa_nao_retornou_nenhuma_resposta {
            get {
                return ResourceManager.GetString("A_pesquisa_nao_retornou_nenhuma_resposta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa {0} não disponibiliza pesquisa por {1}.
        /// </summary>
        internal static string A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1 {
            get {
                return ResourceManager.GetString("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Pesquisa Pontuada exige que pelo menos um dos itens tenha uma pontuação associada! Insira pontuações para um ou mais itens, antes de executar a pesquisa..
        /// </summary>
        internal static string A_Pesquisa_Pontuada_exige_que_pelo_menos_um_dos_itens_tenha_uma_pontuacao_associada_Insira_pontuacoes_para_um_ou_mais_itens_antes_de_executar_a_pesquisa {
            get {
                return ResourceManager.GetString("A_Pesquisa_Pontuada_exige_que_pelo_menos_um_dos_itens_tenha_uma_pontuacao_asso" +
                        "ciada_Insira_pontuacoes_para_um_ou_mais_itens_antes_de_executar_a_pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A pesquisa UnitFour não disponibiliza pesquisa por identificação de veículos. Somente por CPF ou CNPJ de proprietarios..
        /// </summary>
        internal static string A_pesquisa_UnitFour_nao_disponibiliza_pesquisa_por_identificacao_de_veiculos_somente_por_CPF_ou_CNPJ_de_proprietarios {
            get {
                return ResourceManager.GetString("A_pesquisa_UnitFour_nao_disponibiliza_pesquisa_por_identificacao_de_veiculos_so" +
                        "mente_por_CPF_ou_CNPJ_de_proprietarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A planilha atual possui ações nas colunas.
        ///A alteração excluira todas as ações das colunas.
        ///Deseja continuar?.
        /// </summary>
        internal static string A_planilha_atual_possui_acoes_nas_colunas_A_alteracao_excluira_todas_as_acoes_das_colunas_Deseja_continuar {
            get {
                return ResourceManager.GetString("A_planilha_atual_possui_acoes_nas_colunas_A_alteracao_excluira_todas_as_acoes_" +
                        "das_colunas_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A planilha {0} não possui a coluna {1} no arquivo {2}.
        /// </summary>
        internal static string A_planilha_p0_nao_possui_a_coluna_p1_no_arquivo_P2 {
            get {
                return ResourceManager.GetString("A_planilha_p0_nao_possui_a_coluna_p1_no_arquivo_P2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Pontuacao não pode estar vazia!.
        /// </summary>
        internal static string A_Pontuacao_nao_pode_estar_vazia {
            get {
                return ResourceManager.GetString("A_Pontuacao_nao_pode_estar_vazia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Pontuacao não pode receber zero!.
        /// </summary>
        internal static string A_Pontuacao_nao_pode_receber_zero {
            get {
                return ResourceManager.GetString("A_Pontuacao_nao_pode_receber_zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A prioridade da tarefa será alterada. Deseja pausar as demais tarefas em andamento do usuário?.
        /// </summary>
        internal static string A_prioridade_da_tarefa_sera_alterada_Deseja_pausar_as_demais_tarefas_em_andamento_do_usuario {
            get {
                return ResourceManager.GetString("A_prioridade_da_tarefa_sera_alterada_Deseja_pausar_as_demais_tarefas_em_andamen" +
                        "to_do_usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A quantidade de documentos requerida já foi adicionada.
        /// </summary>
        internal static string A_quantidade_de_documentos_requerida_ja_foi_adicionada {
            get {
                return ResourceManager.GetString("A_quantidade_de_documentos_requerida_ja_foi_adicionada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A quantidade de licenças do grupo não pode ser menor que a quantidade de licenças offline.
        /// </summary>
        internal static string A_quantidade_de_licencas_do_grupo_nao_pode_ser_menor_que_a_quantidade_de_licencas_offline {
            get {
                return ResourceManager.GetString("A_quantidade_de_licencas_do_grupo_nao_pode_ser_menor_que_a_quantidade_de_licen" +
                        "cas_offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A quantidade de linhas por item excedeu o limite de 65.000 registros!.
        /// </summary>
        internal static string A_quantidade_de_linhas_por_item_excedeu_o_limite_de_65_000_registros_ {
            get {
                return ResourceManager.GetString("A_quantidade_de_linhas_por_item_excedeu_o_limite_de_65.000_registros.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A quantidade de parenteses abertos nas condições de atributos esta maior do que a quantidade de parenteses fechados.
        /// </summary>
        internal static string A_quantidade_de_parenteses_abertos_nas_condicoes_de_atributos_esta_maior_do_que_a_quantidade_de_parenteses_fechados {
            get {
                return ResourceManager.GetString("A_quantidade_de_parenteses_abertos_nas_condicoes_de_atributos_esta_maior_do_que" +
                        "_a_quantidade_de_parenteses_fechados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A quantidade de parenteses abertos nas condições de atributos esta menor do que a quantidade de parenteses fechados.
        /// </summary>
        internal static string A_quantidade_de_parenteses_abertos_nas_condicoes_de_atributos_esta_menor_do_que_a_quantidade_de_parenteses_fechados {
            get {
                return ResourceManager.GetString("A_quantidade_de_parenteses_abertos_nas_condicoes_de_atributos_esta_menor_do_que" +
                        "_a_quantidade_de_parenteses_fechados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A quantidade de parenteses abertos nas condições de soma de atributos numéricos esta maior do que a quantidade de parenteses fechados.
        /// </summary>
        internal static string A_quantidade_de_parenteses_abertos_nas_condicoes_de_soma_de_atributos_numericos_esta_maior_do_que_a_quantidade_de_parenteses_fechados {
            get {
                return ResourceManager.GetString("A_quantidade_de_parenteses_abertos_nas_condicoes_de_soma_de_atributos_numericos" +
                        "_esta_maior_do_que_a_quantidade_de_parenteses_fechados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A quantidade de parenteses abertos nas condições de soma de atributos numéricos esta menor do que a quantidade de parenteses fechados.
        /// </summary>
        internal static string A_quantidade_de_parenteses_abertos_nas_condicoes_de_soma_de_atributos_numericos_esta_menor_do_que_a_quantidade_de_parenteses_fechados {
            get {
                return ResourceManager.GetString("A_quantidade_de_parenteses_abertos_nas_condicoes_de_soma_de_atributos_numericos" +
                        "_esta_menor_do_que_a_quantidade_de_parenteses_fechados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A quantidade mínima de itens em um padrão não pode ser menor que 2.
        /// </summary>
        internal static string A_quantidade_minima_de_itens_em_um_padrao_nao_pode_ser_menor_que_2 {
            get {
                return ResourceManager.GetString("A_quantidade_minima_de_itens_em_um_padrao_nao_pode_ser_menor_que_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A quantidade mínima de repetições de um padrão não pode ser menor que 2.
        /// </summary>
        internal static string A_quantidade_minima_de_repeticoes_de_um_padrao_nao_pode_ser_menor_que_2 {
            get {
                return ResourceManager.GetString("A_quantidade_minima_de_repeticoes_de_um_padrao_nao_pode_ser_menor_que_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As quantidades de Linhas X Colunas deve ser superior a quantidade de graficos.
        /// </summary>
        internal static string A_quantidades_de_Linhas_Colunas_deve_ser_superior_a_quantidade_de_graficos {
            get {
                return ResourceManager.GetString("A_quantidades_de_Linhas_Colunas_deve_ser_superior_a_quantidade_de_graficos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A requisição foi finalizada.
        /// </summary>
        internal static string A_requisicao_foi_finalizada {
            get {
                return ResourceManager.GetString("A_requisicao_foi_finalizada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A senha informada não confere.
        /// </summary>
        internal static string A_senha_informada_não_confere {
            get {
                return ResourceManager.GetString("A_senha_informada_não_confere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tabela não foi encontrada..
        /// </summary>
        internal static string A_tabela_nao_foi_encontrada_ {
            get {
                return ResourceManager.GetString("A_tabela_nao_foi_encontrada.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa deve ser iniciada para adicionar documentos.
        /// </summary>
        internal static string A_tarefa_deve_ser_iniciada_para_adicionar_documentos {
            get {
                return ResourceManager.GetString("A_tarefa_deve_ser_iniciada_para_adicionar_documentos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa já foi finalizada.
        /// </summary>
        internal static string A_tarefa_ja_foi_finalizada {
            get {
                return ResourceManager.GetString("A_tarefa_ja_foi_finalizada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa não pode ser finalizada enquanto não for inicializada.
        /// </summary>
        internal static string A_tarefa_nao_pode_ser_finalizada_enquanto_nao_for_inicializada {
            get {
                return ResourceManager.GetString("A_tarefa_nao_pode_ser_finalizada_enquanto_nao_for_inicializada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa {0} esta atrasada!
        ///Clique para visualizar a tarefa.
        ///.
        /// </summary>
        internal static string A_tarefa_P0_esta_atrasada_Clique_para_visualizar_a_tarefa {
            get {
                return ResourceManager.GetString("A_tarefa_P0_esta_atrasada_Clique_para_visualizar_a_tarefa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa {0} esta pronta para ser iniciada
        ///Clique para visualizar a tarefa. 
        ///.
        /// </summary>
        internal static string A_tarefa_P0_esta_pronta_para_ser_iniciada_Clique_para_visualizar_a_tarefa {
            get {
                return ResourceManager.GetString("A_tarefa_P0_esta_pronta_para_ser_iniciada_Clique_para_visualizar_a_tarefa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa {0} esta proxima de iniciar. Verifique sua agenda..
        /// </summary>
        internal static string A_tarefa_P0_esta_proxima_de_iniciar_Verifique_sua_agenda {
            get {
                return ResourceManager.GetString("A_tarefa_P0_esta_proxima_de_iniciar_Verifique_sua_agenda", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa {0} esta proxima de vencer o seu prazo de execução!
        ///Clique para visualizar a tarefa..
        /// </summary>
        internal static string A_tarefa_P0_esta_proxima_de_vencer_seu_prazo_de_execucao_Clique_para_visualizar_a_tarefa {
            get {
                return ResourceManager.GetString("A_tarefa_P0_esta_proxima_de_vencer_seu_prazo_de_execucao_Clique_para_visualizar" +
                        "_a_tarefa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Tarefa {0} foi abortada com sucesso!.
        /// </summary>
        internal static string A_tarefa_P0_foi_abortada_com_sucesso {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_abortada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa {0} foi atribuida.
        ///Verifique sua agenda..
        /// </summary>
        internal static string A_tarefa_P0_foi_atribuida_Verifique_sua_agenda {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_atribuida_Verifique_sua_agenda", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Tarefa {0} foi cancelada automaticamente!.
        /// </summary>
        internal static string A_tarefa_P0_foi_cancelada_automaticamente {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_cancelada_automaticamente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Tarefa {0} foi cancelada com sucesso!.
        /// </summary>
        internal static string A_tarefa_P0_foi_cancelada_com_sucesso {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_cancelada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa {0} foi encerrada automaticamente!.
        /// </summary>
        internal static string A_tarefa_P0_foi_encerrada_automaticamente {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_encerrada_automaticamente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A tarefa {0} foi iniciada automaticamente!
        ///Verifique sua agenda.
        ///.
        /// </summary>
        internal static string A_tarefa_P0_foi_iniciada_automaticamente_Verifique_sua_agenda {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_iniciada_automaticamente_Verifique_sua_agenda", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Tarefa {0} foi pausada..
        /// </summary>
        internal static string A_tarefa_P0_foi_pausada {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_pausada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Tarefa {0} foi pausada com sucesso!.
        /// </summary>
        internal static string A_tarefa_P0_foi_pausada_com_sucesso {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_pausada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A Tarefa {0} foi priorizada com sucesso!.
        /// </summary>
        internal static string A_tarefa_P0_foi_priorizada_com_sucesso {
            get {
                return ResourceManager.GetString("A_tarefa_P0_foi_priorizada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A versão do modelo no banco de dados é diferente da versão deste arquivo.
        ///O seu arquivo precisa ser atualizado.
        ///Deseja continuar?.
        /// </summary>
        internal static string A_versao_do_modelo_no_banco_de_dados_e_diferente_da_versão_deste_arquivo_O_seu_arquivo_precisa_ser_atualizado_Deseja_continuar {
            get {
                return ResourceManager.GetString("A_versao_do_modelo_no_banco_de_dados_e_diferente_da_versão_deste_arquivo_O_seu" +
                        "_arquivo_precisa_ser_atualizado_Deseja_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Abertura incorreta de parenteses após ID.
        /// </summary>
        internal static string Abertura_incorreta_de_parenteses_apos_ID {
            get {
                return ResourceManager.GetString("Abertura_incorreta_de_parenteses_apos_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Abre a janela de configuração de banco de dados do Caseboard para que eu possa inserir uma configuração valida.
        /// </summary>
        internal static string Abre_a_janela_de_configuracao_de_banco_de_dados_do_Caseboard_para_que_eu_possa_inserir_uma_configuracao_valida {
            get {
                return ResourceManager.GetString("Abre_a_janela_de_configuracao_de_banco_de_dados_do_Caseboard_para_que_eu_possa" +
                        "_inserir_uma_configuracao_valida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Abrindo Arquivo.
        /// </summary>
        internal static string Abrindo_Arquivo {
            get {
                return ResourceManager.GetString("Abrindo_Arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Abrir a janela de comparação de modelos para equiparar tipos semanticos no seu modelo com o modelo Colab.
        /// </summary>
        internal static string Abrir_a_janela_de_comparacao_de_modelos_para_equiparar_tipos_semanticos_no_seu_modelo_com_o_modelo_Colab {
            get {
                return ResourceManager.GetString("Abrir_a_janela_de_comparacao_de_modelos_para_equiparar_tipos_semanticos_no_seu_" +
                        "modelo_com_o_modelo_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Abrir caso no Explorador SIMBA.
        /// </summary>
        internal static string Abrir_caso_no_Explorador_SIMBA {
            get {
                return ResourceManager.GetString("Abrir_caso_no_Explorador_SIMBA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ação não permitida ao usuário que recebe a requisição.
        /// </summary>
        internal static string Acao_nao_permitida_ao_usuario_que_recebe_a_requisicao {
            get {
                return ResourceManager.GetString("Acao_nao_permitida_ao_usuario_que_recebe_a_requisicao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A acessibilidade do arquivo {0} foi alterada com sucesso!.
        /// </summary>
        internal static string Acessibilidade_alterada_com_sucesso {
            get {
                return ResourceManager.GetString("Acessibilidade_alterada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adiciona uma anotacao no diagrama de fluxo.
        /// </summary>
        internal static string Adiciona_uma_anotacao_no_diagrama_de_fluxo {
            get {
                return ResourceManager.GetString("Adiciona_uma_anotacao_no_diagrama_de_fluxo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionando Usuario.
        /// </summary>
        internal static string Adicionando_Usuario {
            get {
                return ResourceManager.GetString("Adicionando_Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicione dispositivos para continuar....
        /// </summary>
        internal static string Adicione_dispositivos_para_continuar {
            get {
                return ResourceManager.GetString("Adicione_dispositivos_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicione ou Selecione Atores para configuraçao.
        /// </summary>
        internal static string Adicione_ou_Selecione_Atores_para_configuracao {
            get {
                return ResourceManager.GetString("Adicione_ou_Selecione_Atores_para_configuracao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Algo deu errado. Não foi possivel renomear o arquivo.
        /// </summary>
        internal static string Algo_deu_errado_Nao_foi_possivel_renomear_o_arquivo {
            get {
                return ResourceManager.GetString("Algo_deu_errado_Nao_foi_possivel_renomear_o_arquivo", resourceCulture);
            }
        }
    }
}
