namespace _solrezo.Languages {
    /// <summary>
    ///   Uma classe de recurso de tipo de alta segurança, para pesquisar cadeias de caracteres localizadas, etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen
    // novamente com a opção /str ou recrie o projeto do VS.
    internal partial class Messages {

        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Caracter não pode estar em branco..
        /// </summary>
        internal static string O_campo_Caracter_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Caracter_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Caracter separador não pode estar em branco..
        /// </summary>
        internal static string O_campo_Caracter_separador_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Caracter_separador_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo do Tamanho do prefixo não pode estar em branco..
        /// </summary>
        internal static string O_campo_do_Tamanho_do_prefixo_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_do_Tamanho_do_prefixo_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo do Tamanho do sufixo não pode estar em branco..
        /// </summary>
        internal static string O_campo_do_Tamanho_do_sufixo_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_do_Tamanho_do_sufixo_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Mascara não pode estar em branco..
        /// </summary>
        internal static string O_campo_Mascara_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Mascara_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo não pode ser vazio..
        /// </summary>
        internal static string O_campo_nao_pode_ser_vazio {
            get {
                return ResourceManager.GetString("O_campo_nao_pode_ser_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo nome da equipe deve ser preenchido antes de continuar..
        /// </summary>
        internal static string O_campo_nome_da_equipe_deve_ser_preenchido_antes_de_continuar {
            get {
                return ResourceManager.GetString("O_campo_nome_da_equipe_deve_ser_preenchido_antes_de_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Nome da nova coluna 1 não pode estar em branco..
        /// </summary>
        internal static string O_campo_Nome_da_nova_coluna_1_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Nome_da_nova_coluna_1_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Nome da nova coluna 2 não pode estar em branco..
        /// </summary>
        internal static string O_campo_Nome_da_nova_coluna_2_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Nome_da_nova_coluna_2_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Nome da nova coluna não pode estar em branco..
        /// </summary>
        internal static string O_campo_Nome_da_nova_coluna_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Nome_da_nova_coluna_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo nome do modelo deve ser preenchido antes de continuar..
        /// </summary>
        internal static string O_campo_nome_do_modelo_deve_ser_preenchido_antes_de_continuar {
            get {
                return ResourceManager.GetString("O_campo_nome_do_modelo_deve_ser_preenchido_antes_de_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo nome não pode estar vazio..
        /// </summary>
        internal static string O_campo_nome_nao_pode_estar_vazio {
            get {
                return ResourceManager.GetString("O_campo_nome_nao_pode_estar_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo P0 não pode estar em branco..
        /// </summary>
        internal static string O_campo_P0_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_P0_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Pesquisar por não pode estar em branco..
        /// </summary>
        internal static string O_campo_Pesquisar_por_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Pesquisar_por_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Prefixo não pode estar em branco..
        /// </summary>
        internal static string O_campo_Prefixo_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Prefixo_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Substituir por não pode estar em branco..
        /// </summary>
        internal static string O_campo_Substituir_por_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Substituir_por_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Sufixo não pode estar em branco..
        /// </summary>
        internal static string O_campo_Sufixo_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Sufixo_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Tamanho final não pode estar em branco..
        /// </summary>
        internal static string O_campo_Tamanho_final_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Tamanho_final_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O campo Texto separador das colunas não pode estar em branco..
        /// </summary>
        internal static string O_campo_Texto_separador_das_colunas_nao_pode_estar_em_branco {
            get {
                return ResourceManager.GetString("O_campo_Texto_separador_das_colunas_nao_pode_estar_em_branco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O Caseboard não reconhece a extensão do arquivo &apos;P0&apos; para ser aberto pela ferramenta..
        /// </summary>
        internal static string O_Caseboard_nao_reconhece_a_extensao_do_arquivo_P0_para_ser_aberto_pela_ferramenta {
            get {
                return ResourceManager.GetString("O_Caseboard_nao_reconhece_a_extensao_do_arquivo_P0_para_ser_aberto_pela_ferramenta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O Caseboard precisa ser &apos;ativado&apos; para poder receber notificações instantâneas sobre os casos do seu usuário.
        ///
        ///Clique aqui para ativá-lo..
        /// </summary>
        internal static string O_Caseboard_precisa_ser_ativado {
            get {
                return ResourceManager.GetString("O_Caseboard_precisa_ser_ativado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Precisa de privilegios de Administrador para poder ativar o serviço de notificação instantânea..
        /// </summary>
        internal static string O_Caseboard_precisa_ser_ativado_Administrador {
            get {
                return ResourceManager.GetString("O_Caseboard_precisa_ser_ativado_Administrador", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O Caseboard será encerrado. Abra novamente para acessar uma licença..
        /// </summary>
        internal static string O_Caseboard_sera_encerrado_Abra_novamente_para_acessar_uma_licenca {
            get {
                return ResourceManager.GetString("O_Caseboard_sera_encerrado_Abra_novamente_para_acessar_uma_licenca", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O caso {0} foi aberto. Verifique suas tarefas na agenda..
        /// </summary>
        internal static string O_caso_P0_foi_aberto_Verifique_suas_tarefas_na_agenda {
            get {
                return ResourceManager.GetString("O_caso_P0_foi_aberto_Verifique_suas_tarefas_na_agenda", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O caso {0} foi encerrado..
        /// </summary>
        internal static string O_caso_P0_foi_encerrado {
            get {
                return ResourceManager.GetString("O_caso_P0_foi_encerrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O caso {0} foi encerrado. Todas as tarefas deste caso foram finalizadas automaticamente..
        /// </summary>
        internal static string O_caso_P0_foi_encerrado_Todas_as_tarefas_deste_caso_foram_finalizadas_automaticamente {
            get {
                return ResourceManager.GetString("O_caso_P0_foi_encerrado_Todas_as_tarefas_deste_caso_foram_finalizadas_automaticamente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O caso {0} foi pausado..
        /// </summary>
        internal static string O_caso_P0_foi_pausado {
            get {
                return ResourceManager.GetString("O_caso_P0_foi_pausado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O caso {0} foi relacionado ao caso {1}..
        /// </summary>
        internal static string O_caso_P0_foi_relacionado_ao_caso_P1 {
            get {
                return ResourceManager.GetString("O_caso_P0_foi_relacionado_ao_caso_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O caso {0} foi resumido..
        /// </summary>
        internal static string O_caso_P0_foi_resumido {
            get {
                return ResourceManager.GetString("O_caso_P0_foi_resumido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O diagrama do modelo deve conter pelo menos um Evento Final. Adicione um evento final ao fluxo para continuar.ML.
        /// </summary>
        internal static string O_diagrama_do_modelo_deve_conter_pelo_menos_um_evento_final_Adicione_um_evento_final_ao_fluxo_para_continuar_ML {
            get {
                return ResourceManager.GetString("O_diagrama_do_modelo_deve_conter_pelo_menos_um_evento_final_Adicione_um_evento_final_ao_fluxo_para_continuar_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O diagrama do modelo deve conter pelo menos um Evento Inicial. Adicione um evento inicial ao fluxo para continuar.ML.
        /// </summary>
        internal static string O_diagrama_do_modelo_deve_conter_pelo_menos_um_evento_inicial_Adicione_um_evento_inicial_ao_fluxo_para_continuar_ML {
            get {
                return ResourceManager.GetString("O_diagrama_do_modelo_deve_conter_pelo_menos_um_evento_inicial_Adicione_um_evento_inic" +
                        "ial_ao_fluxo_para_continuar_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Já existe uma entidade no diagrama com os mesmos discriminadores..
        /// </summary>
        internal static string O_diagrama_ja_possui_uma_entidade_com_os_mesmos_discriminadores {
            get {
                return ResourceManager.GetString("O_diagrama_ja_possui_uma_entidade_com_os_mesmos_discriminadores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Já existe uma ligação no diagrama com os mesmos discriminadores..
        /// </summary>
        internal static string O_diagrama_ja_possui_uma_ligacao_com_os_mesmos_discriminadores {
            get {
                return ResourceManager.GetString("O_diagrama_ja_possui_uma_ligacao_com_os_mesmos_discriminadores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O diagrama não pode ser aberto, porque o modelo atual não possue a {0} {1}..
        /// </summary>
        internal static string O_diagrama_nao_pode_ser_aberto_porque_o_modelo_atual_nao_possue_a_p0_p1 {
            get {
                return ResourceManager.GetString("O_diagrama_nao_pode_ser_aberto_porque_o_modelo_atual_nao_possue_a_p0_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O diagrama não possui entidades do tipo &apos;Ícone&apos;, &apos;Linha de Tema&apos; ou &apos;Forma Geométrica&apos;..
        /// </summary>
        internal static string O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica {
            get {
                return ResourceManager.GetString("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O diretório já existe..
        /// </summary>
        internal static string O_Diretorio_ja_existe {
            get {
                return ResourceManager.GetString("O_Diretorio_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O domínio já existe..
        /// </summary>
        internal static string O_Dominio_ja_existe {
            get {
                return ResourceManager.GetString("O_Dominio_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O envolvido {0} {1} foi adicionado ao caso {2}..
        /// </summary>
        internal static string O_envolvido_P0_P1_foi_adicionado_ao_caso_P1 {
            get {
                return ResourceManager.GetString("O_envolvido_P0_P1_foi_adicionado_ao_caso_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O envolvido {0} {1} foi adicionado ao caso {2}..
        /// </summary>
        internal static string O_envolvido_P0_P1_foi_adicionado_ao_caso_P2 {
            get {
                return ResourceManager.GetString("O_envolvido_P0_P1_foi_adicionado_ao_caso_P2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O envolvido {0} {1} foi removido do caso {2}..
        /// </summary>
        internal static string O_envolvido_P0_P1_foi_removido_do_caso {
            get {
                return ResourceManager.GetString("O_envolvido_P0_P1_foi_removido_do_caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O gateway {0} no caso {1} esta pendente de uma tomada de decisão. Clique duas vezes para visualizar..
        /// </summary>
        internal static string O_gateway_P0_no_caso_P1_esta_pendente_de_uma_tomada_de_decisao_Clique_duas_vezes_para_visualizar {
            get {
                return ResourceManager.GetString("O_gateway_P0_no_caso_P1_esta_pendente_de_uma_tomada_de_decisao_Clique_duas_vezes_para" +
                        "_visualizar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O gráfico já possui duas séries no eixo X..
        /// </summary>
        internal static string O_grafico_ja_possui_duas_series_no_eixo_X {
            get {
                return ResourceManager.GetString("O_grafico_ja_possui_duas_series_no_eixo_X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O grupo não possui licenças disponíveis para criar uma licença offline..
        /// </summary>
        internal static string O_grupo_nao_possui_licencas_disponiveis_para_criar_uma_licenca_offline {
            get {
                return ResourceManager.GetString("O_grupo_nao_possui_licencas_disponiveis_para_criar_uma_licenca_offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O grupo {0} não pode ser excluído pois possui subgrupos..
        /// </summary>
        internal static string O_grupo_p0_nao_pode_ser_excluido_pois_possui_subgrupos {
            get {
                return ResourceManager.GetString("O_grupo_p0_nao_pode_ser_excluido_pois_possui_subgrupos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a ID .
        /// </summary>
        internal static string O_ID_ {
            get {
                return ResourceManager.GetString("O_ID_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O ID {0} não existe na lista de conjuntos..
        /// </summary>
        internal static string O_ID_p0_nao_existe_na_lista_de_conjuntos {
            get {
                return ResourceManager.GetString("O_ID_p0_nao_existe_na_lista_de_conjuntos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O Modelo atual não possui a mesma identificação do modelo do banco..
        /// </summary>
        internal static string O_Modelo_atual_nao_possui_a_mesma_identificacao_do_modelo_do_banco {
            get {
                return ResourceManager.GetString("O_Modelo_atual_nao_possui_a_mesma_identificacao_do_modelo_do_banco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O modelo do arquivo será aplicado na base Colab da conexão configurada..
        /// </summary>
        internal static string O_modelo_do_arquivo_sera_aplicado_na_base_Colab_da_conexao_configurada {
            get {
                return ResourceManager.GetString("O_modelo_do_arquivo_sera_aplicado_na_base_Colab_da_conexao_configurada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O modelo do arquivo será sobrescrito com o modelo armazenado na base de dados configurada. O modelo do arquivo que foi aberto será perdido..
        /// </summary>
        internal static string O_modelo_do_arquivo_sera_sobrescrito_com_o_modelo_armazenado_na_base_de_dados_configurada_O_modelo_do_arquivo_que_foi_aberto_sera_perdido {
            get {
                return ResourceManager.GetString("O_modelo_do_arquivo_sera_sobrescrito_com_o_modelo_armazenado_na_base_de_dados_config" +
                        "urada_O_modelo_do_arquivo_que_foi_aberto_sera_perdido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O modelo esta em manutenção. Aguarde até que seja liberado.
        ///
        ///OBS: Utilizado em casos hipotéticos, de emergência, quando o nome de todos os modelos precisar ser alterado em uma única transação..
        /// </summary>
        internal static string O_modelo_esta_em_manutencao_Aguarde_ate_que_seja_liberado {
            get {
                return ResourceManager.GetString("O_modelo_esta_em_manutencao_Aguarde_ate_que_seja_liberado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O Modelo não pode ser aberto.
        ///
        ///Possivelmente ele foi atualizado em outra máquina ou sessão de programa..
        /// </summary>
        internal static string O_Modelo_nao_pode_ser_aberto {
            get {
                return ResourceManager.GetString("O_Modelo_nao_pode_ser_aberto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O modelo precisa conter pelo menos uma Entidade..
        /// </summary>
        internal static string O_modelo_precisa_conter_pelo_menos_uma_Entidade {
            get {
                return ResourceManager.GetString("O_modelo_precisa_conter_pelo_menos_uma_Entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O modelo será aberto em modo somente leitura e nenhuma alteração podera ser aplicada nele..
        /// </summary>
        internal static string O_modelo_sera_aberto_em_modo_somente_leitura_e_nenhuma_alteracao_podera_ser_aplicada_nele {
            get {
                return ResourceManager.GetString("O_modelo_sera_aberto_em_modo_somente_leitura_e_nenhuma_alteracao_podera_ser_aplicada_" +
                        "nele", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O nome de exibição não pode começar com números ou conter caracteres especiais &apos;@ - + = . , / % #&apos;.
        /// </summary>
        internal static string O_nome_de_exibicao_nao_pode_comecar_com_numeros_ou_conter_caracteres_especiais_ {
            get {
                return ResourceManager.GetString("O_nome_de_exibicao_nao_pode_comecar_com_numeros_ou_conter_caracteres_especiais.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O nome do serviço já existe..
        /// </summary>
        internal static string O_nome_do_servico_ja_existe {
            get {
                return ResourceManager.GetString("O_nome_do_servico_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O operador &apos;Entre&apos; exigem valores não vazios para as colunas &apos;Valor 1&apos; e &apos;Valor 2&apos;.
        /// </summary>
        internal static string O_operador_Entre_exigem_valores_nao_vazios_para_as_colunas_Valor_1_e_Valor_2 {
            get {
                return ResourceManager.GetString("O_operador_Entre_exigem_valores_nao_vazios_para_as_colunas_Valor_1_e_Valor_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O operador {0} exige um valor não vazio na coluna &apos;Valor 1&apos;..
        /// </summary>
        internal static string O_operador_p0_exige_um_valor_nao_vazio_na_coluna_Valor_1 {
            get {
                return ResourceManager.GetString("O_operador_p0_exige_um_valor_nao_vazio_na_coluna_Valor_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O operador {0} não aceita valores na coluna &apos;Valor 2&apos;..
        /// </summary>
        internal static string O_operador_p0_nao_aceita_valores_na_coluna_Valor_2 {
            get {
                return ResourceManager.GetString("O_operador_p0_nao_aceita_valores_na_coluna_Valor_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O operador {0} não aceita valores nas colunas &apos;Valor 1&apos; e &apos;Valor 2&apos;..
        /// </summary>
        internal static string O_operador_p0_nao_aceita_valores_nas_colunas_Valor_1_e_Valor_2 {
            get {
                return ResourceManager.GetString("O_operador_p0_nao_aceita_valores_nas_colunas_Valor_1_e_Valor_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O {0} não pode estar vazio..
        /// </summary>
        internal static string O_p0_nao_pode_estar_vazio {
            get {
                return ResourceManager.GetString("O_p0_nao_pode_estar_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O perfil já existe e não pode ser duplicado..
        /// </summary>
        internal static string O_perfil_ja_existe_e_nao_pode_ser_duplicado {
            get {
                return ResourceManager.GetString("O_perfil_ja_existe_e_nao_pode_ser_duplicado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O que deseja fazer agora?.
        /// </summary>
        internal static string O_que_deseja_fazer_agora {
            get {
                return ResourceManager.GetString("O_que_deseja_fazer_agora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O schema não possui nenhum objeto..
        /// </summary>
        internal static string O_schema_nao_possui_nenhum_objeto_ {
            get {
                return ResourceManager.GetString("O_schema_nao_possui_nenhum_objeto.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O schema não possui nenhuma ligação..
        /// </summary>
        internal static string O_schema_nao_possui_nenhuma_ligacao_ {
            get {
                return ResourceManager.GetString("O_schema_nao_possui_nenhuma_ligacao.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O Script Base já foi aplicado e não pode ser aplicado novamente no mesmo banco de dados..
        /// </summary>
        internal static string O_Script_Base_ja_foi_aplicado_e_nao_pode_ser_aplicado_novamente_no_mesmo_banco_de_dados_ {
            get {
                return ResourceManager.GetString("O_Script_Base_ja_foi_aplicado_e_nao_pode_ser_aplicado_novamente_no_mesmo_banco_de_dad" +
                        "os.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O &apos;Servidor de Licenças&apos; so pode ser &apos;ativado&apos; a partir da maquina que &apos;hospeda&apos; o banco de dados de licenças..
        /// </summary>
        internal static string O_Servidor_de_Licencas_so_pode_ser_ativado___ {
            get {
                return ResourceManager.GetString("O_Servidor_de_Licencas_so_pode_ser_ativado...", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O sufixo &apos;AMPM&apos; deve obrigatoriamente estar no final da mascara..
        /// </summary>
        internal static string O_sufixo_AMPM_deve_obrigatoriamente_estar_no_final_da_mascara {
            get {
                return ResourceManager.GetString("O_sufixo_AMPM_deve_obrigatoriamente_estar_no_final_da_mascara", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O tamanho da máscara não pode ser superior ao valor informado no campo &apos;Tamanho&apos;..
        /// </summary>
        internal static string O_tamanho_da_mascara_nao_pode_ser_superior_ao_valor_informado_no_campo_tamanho {
            get {
                return ResourceManager.GetString("O_tamanho_da_mascara_nao_pode_ser_superior_ao_valor_informado_no_campo_tamanho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O tamanho da propriedade nao pode ser menor que o tamanho atual..
        /// </summary>
        internal static string O_tamanho_da_propriedade_nao_pode_ser_menor_que_o_tamanho_atual_ {
            get {
                return ResourceManager.GetString("O_tamanho_da_propriedade_nao_pode_ser_menor_que_o_tamanho_atual.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O tamanho do atributo é diferente do atributo correspondente no modelo Colab..
        /// </summary>
        internal static string O_tamanho_do_atributo_e_diferente_do_atributo_correspondente_no_modelo_Colab {
            get {
                return ResourceManager.GetString("O_tamanho_do_atributo_e_diferente_do_atributo_correspondente_no_modelo_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O teste de conexão com o servidor de licenças falhou. Gostaria de verificar os parâmetros da sua conexão?.
        /// </summary>
        internal static string O_teste_de_conexao_com_o_servidor_de_licencas_falhou_Gostaria_de_verificar_os_parametros_da_sua_conexao {
            get {
                return ResourceManager.GetString("O_teste_de_conexao_com_o_servidor_de_licencas_falhou_Gostaria_de_verificar_os_parametr" +
                        "os_da_sua_conexao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O tipo de dado deste atributo é diferente do tipo correspondente no modelo Colab..
        /// </summary>
        internal static string O_tipo_de_dado_deste_atributo_e_diferente_do_tipo_correspondente_no_modelo_Colab {
            get {
                return ResourceManager.GetString("O_tipo_de_dado_deste_atributo_e_diferente_do_tipo_correspondente_no_modelo_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O total de licenças do contrato não permite a criação de mais licenças offline..
        /// </summary>
        internal static string O_total_de_licencas_do_contrato_nao_permite_a_criacao_de_mais_licencas_offline {
            get {
                return ResourceManager.GetString("O_total_de_licencas_do_contrato_nao_permite_a_criacao_de_mais_licencas_offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário atual não tem permissão para mesclar esta entidade..
        /// </summary>
        internal static string O_usuario_atual_nao_tem_permissao_para_mesclar_esta_entidade {
            get {
                return ResourceManager.GetString("O_usuario_atual_nao_tem_permissao_para_mesclar_esta_entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário já existe..
        /// </summary>
        internal static string O_usuario_ja_existe {
            get {
                return ResourceManager.GetString("O_usuario_ja_existe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário já possui uma licença em uso..
        /// </summary>
        internal static string O_usuario_ja_possui_uma_licenca_em_uso {
            get {
                return ResourceManager.GetString("O_usuario_ja_possui_uma_licenca_em_uso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário {0} esta solicitando abortar a tarefa &apos;{1}&apos;..
        /// </summary>
        internal static string O_usuario_P0_esta_solicitando_abortar_a_tarefa_P1 {
            get {
                return ResourceManager.GetString("O_usuario_P0_esta_solicitando_abortar_a_tarefa_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário {0} esta solicitando alteração de prazo para a tarefa &apos;{1}&apos;..
        /// </summary>
        internal static string O_usuario_P0_esta_solicitando_alteracao_de_prazo_para_a_tarefa_P1 {
            get {
                return ResourceManager.GetString("O_usuario_P0_esta_solicitando_alteracao_de_prazo_para_a_tarefa_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário {0} esta solicitando cancelar a tarefa &apos;{1}&apos;..
        /// </summary>
        internal static string O_usuario_P0_esta_solicitando_cancelar_a_tarefa_P1 {
            get {
                return ResourceManager.GetString("O_usuario_P0_esta_solicitando_cancelar_a_tarefa_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário {0} esta solicitando prioridade para a tarefa &apos;{1}&apos;..
        /// </summary>
        internal static string O_usuario_P0_esta_solicitando_prioridade_para_a_tarefa_P1 {
            get {
                return ResourceManager.GetString("O_usuario_P0_esta_solicitando_prioridade_para_a_tarefa_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário {0} esta solicitando uma pausa para a tarefa &apos;{1}&apos;..
        /// </summary>
        internal static string O_usuario_P0_esta_solicitando_uma_pausa_para_a_tarefa_P1 {
            get {
                return ResourceManager.GetString("O_usuario_P0_esta_solicitando_uma_pausa_para_a_tarefa_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário {0} esta solicitando uma troca de usuario para a tarefa &apos;{1}&apos;..
        /// </summary>
        internal static string O_usuario_P0_esta_solicitando_uma_troca_de_usuario_para_a_tarefa_P1 {
            get {
                return ResourceManager.GetString("O_usuario_P0_esta_solicitando_uma_troca_de_usuario_para_a_tarefa_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário precisa pertencer a pelo menos um grupo de licenças..
        /// </summary>
        internal static string O_usuario_precisa_pertencer_a_pelo_menos_um_grupo_de_licencas {
            get {
                return ResourceManager.GetString("O_usuario_precisa_pertencer_a_pelo_menos_um_grupo_de_licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O usuário precisa pertencer a pelo menos um grupo de usuario..
        /// </summary>
        internal static string O_usuario_precisa_pertencer_a_pelo_menos_um_grupo_de_usuario {
            get {
                return ResourceManager.GetString("O_usuario_precisa_pertencer_a_pelo_menos_um_grupo_de_usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O &apos;Valor 1&apos; não pode estar em branco para o operador {0}..
        /// </summary>
        internal static string O_Valor_1_nao_pode_estar_em_branco_para_o_operador_p0 {
            get {
                return ResourceManager.GetString("O_Valor_1_nao_pode_estar_em_branco_para_o_operador_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O &apos;Valor 1&apos; não pode ser igual ao &apos;Valor 2&apos; nas condições &apos;Entre&apos;..
        /// </summary>
        internal static string O_Valor_1_nao_pode_ser_igual_ao_Valor_2_nas_condicoes_Entre {
            get {
                return ResourceManager.GetString("O_Valor_1_nao_pode_ser_igual_ao_Valor_2_nas_condicoes_Entre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O &apos;Valor 1&apos; não pode ser maior que o &apos;Valor 2&apos; nas condições &apos;Entre&apos;..
        /// </summary>
        internal static string O_Valor_1_nao_pode_ser_maior_que_o_Valor_2_nas_condicoes_Entre {
            get {
                return ResourceManager.GetString("O_Valor_1_nao_pode_ser_maior_que_o_Valor_2_nas_condicoes_Entre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O &apos;Valor 1&apos; precisa ser numérico nas Condições de Soma..
        /// </summary>
        internal static string O_Valor_1_precisa_ser_numerico_nas_Condicoes_de_Soma {
            get {
                return ResourceManager.GetString("O_Valor_1_precisa_ser_numerico_nas_Condicoes_de_Soma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O &apos;Valor 2&apos; precisa ser numérico nas Condições de Soma..
        /// </summary>
        internal static string O_Valor_2_precisa_ser_numerico_nas_Condicoes_de_Soma {
            get {
                return ResourceManager.GetString("O_Valor_2_precisa_ser_numerico_nas_Condicoes_de_Soma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor do Tamanho do prefixo precisa ser maior que zero..
        /// </summary>
        internal static string O_valor_do_Tamanho_do_prefixo_precisa_ser_maior_que_zero {
            get {
                return ResourceManager.GetString("O_valor_do_Tamanho_do_prefixo_precisa_ser_maior_que_zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor do Tamanho do prefixo precisa ser numérico..
        /// </summary>
        internal static string O_valor_do_Tamanho_do_prefixo_precisa_ser_numerico {
            get {
                return ResourceManager.GetString("O_valor_do_Tamanho_do_prefixo_precisa_ser_numerico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor do Tamanho do sufixo precisa ser maior que zero..
        /// </summary>
        internal static string O_valor_do_Tamanho_do_sufixo_precisa_ser_maior_que_zero {
            get {
                return ResourceManager.GetString("O_valor_do_Tamanho_do_sufixo_precisa_ser_maior_que_zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor do Tamanho do sufixo precisa ser numérico..
        /// </summary>
        internal static string O_valor_do_Tamanho_do_sufixo_precisa_ser_numerico {
            get {
                return ResourceManager.GetString("O_valor_do_Tamanho_do_sufixo_precisa_ser_numerico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor do Tamanho do texto precisa ser maior que zero..
        /// </summary>
        internal static string O_valor_do_Tamanho_do_texto_precisa_ser_maior_que_zero {
            get {
                return ResourceManager.GetString("O_valor_do_Tamanho_do_texto_precisa_ser_maior_que_zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor do Tamanho do texto precisa ser numérico..
        /// </summary>
        internal static string O_valor_do_Tamanho_do_texto_precisa_ser_numerico {
            get {
                return ResourceManager.GetString("O_valor_do_Tamanho_do_texto_precisa_ser_numerico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor do Tamanho final precisa ser maior que zero..
        /// </summary>
        internal static string O_valor_do_Tamanho_final_precisa_ser_maior_que_zero {
            get {
                return ResourceManager.GetString("O_valor_do_Tamanho_final_precisa_ser_maior_que_zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor do Tamanho final precisa ser numérico..
        /// </summary>
        internal static string O_valor_do_Tamanho_final_precisa_ser_numerico {
            get {
                return ResourceManager.GetString("O_valor_do_Tamanho_final_precisa_ser_numerico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor já existe e não pode ser duplicado..
        /// </summary>
        internal static string O_valor_ja_existe_e_nao_pode_ser_duplicado {
            get {
                return ResourceManager.GetString("O_valor_ja_existe_e_nao_pode_ser_duplicado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor não pode ser vazio..
        /// </summary>
        internal static string O_valor_nao_pode_ser_vazio {
            get {
                return ResourceManager.GetString("O_valor_nao_pode_ser_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a O valor {0} ultrapassa o limite de caracteres definido no modelo (Tamanho máximo: {1})..
        /// </summary>
        internal static string O_valor_P0_ultrapassa_o_limite_de_caracteres_definido_no_modelo_Tamanho_máximo_P1 {
            get {
                return ResourceManager.GetString("O_valor_P0_ultrapassa_o_limite_de_caracteres_definido_no_modelo_Tamanho_máximo_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Objeto com atributos de tamanho diferente dos correspondentes na base Colab. Possivel truncamento de informações..
        /// </summary>
        internal static string Objeto_com_atributos_de_tamanho_diferente_dos_correspondentes_na_base_Colab_Possivel_truncamento_de_informacoes {
            get {
                return ResourceManager.GetString("Objeto_com_atributos_de_tamanho_diferente_dos_correspondentes_na_base_Colab_Possivel" +
                        "_truncamento_de_informacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Objeto com atributos de tipo diferente dos correspondentes na base Colab..
        /// </summary>
        internal static string Objeto_com_atributos_de_tipo_diferente_dos_correspondentes_na_base_Colab {
            get {
                return ResourceManager.GetString("Objeto_com_atributos_de_tipo_diferente_dos_correspondentes_na_base_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Objeto com atributos incompatíveis..
        /// </summary>
        internal static string Objeto_com_atributos_incompativeis {
            get {
                return ResourceManager.GetString("Objeto_com_atributos_incompativeis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Objeto com tipo semântico incompatível com modelo de dados colab..
        /// </summary>
        internal static string Objeto_com_tipo_semantico_incompativel_com_modelo_de_dados_Colab {
            get {
                return ResourceManager.GetString("Objeto_com_tipo_semantico_incompativel_com_modelo_de_dados_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Objeto já existe..
        /// </summary>
        internal static string Objeto_ja_existe_ {
            get {
                return ResourceManager.GetString("Objeto_ja_existe.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a ObjetoID não pode ser 0 para Recuperar Objeto.
        /// </summary>
        internal static string ObjetoID_nao_pode_ser_0_para_Recuperar_Objeto {
            get {
                return ResourceManager.GetString("ObjetoID_nao_pode_ser_0_para_Recuperar_Objeto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Ocorreu algum erro durante a pesquisa. Verifique os parâmetros da sua pesquisa e/ou sua conexão com o banco de dados..
        /// </summary>
        internal static string Ocorreu_algum_erro_durante_a_pesquisa_Verifique_os_parametros_da_sua_pesquisa_e_ou_sua_conexao_com_o_banco_de_dados {
            get {
                return ResourceManager.GetString("Ocorreu_algum_erro_durante_a_pesquisa_Verifique_os_parametros_da_sua_pesquisa_e_ou_su" +
                        "a_conexao_com_o_banco_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Ocorreu o seguinte erro ao ativar a licença offline:{0}..
        /// </summary>
        internal static string Ocorreu_o_seguinte_erro_ao_ativar_a_licenca_offline_P0 {
            get {
                return ResourceManager.GetString("Ocorreu_o_seguinte_erro_ao_ativar_a_licenca_offline_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Ocorreu um erro: {0}..
        /// </summary>
        internal static string Ocorreu_um_erro__P0 {
            get {
                return ResourceManager.GetString("Ocorreu_um_erro:_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Ocorreu um erro ao cadastrar a requisição {0}..
        /// </summary>
        internal static string Ocorreu_um_erro_ao_cadastrar_a_requisicao_P0 {
            get {
                return ResourceManager.GetString("Ocorreu_um_erro_ao_cadastrar_a_requisicao_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Ocorreu um erro ao gravar a Configuração da Base Integrada.
        ///
        ///Entre em contato com suporte..
        /// </summary>
        internal static string Ocorreu_um_erro_ao_gravar_a_Configuracao_da_Base_Integrada {
            get {
                return ResourceManager.GetString("Ocorreu_um_erro_ao_gravar_a_Configuracao_da_Base_Integrada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Ocorreu um erro ao montar o objeto dinamicamente (DP)..
        /// </summary>
        internal static string Ocorreu_um_erro_ao_montar_o_objeto_dinamicamente_DP {
            get {
                return ResourceManager.GetString("Ocorreu_um_erro_ao_montar_o_objeto_dinamicamente_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Ocorreu um erro durante a pesquisa..
        /// </summary>
        internal static string Ocorreu_um_erro_durante_a_pesquisa {
            get {
                return ResourceManager.GetString("Ocorreu_um_erro_durante_a_pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os arquivos fonte da importação não foram encontrados. Deseja abrir manualmente os arquivos de importação?.
        /// </summary>
        internal static string Os_arquivos_fonte_da_importacao_nao_foram_encontrados_Deseja_abrir_manualmente_os_arquivos_de_importacao {
            get {
                return ResourceManager.GetString("Os_arquivos_fonte_da_importacao_nao_foram_encontrados_Deseja_abrir_manualmente_os_arqu" +
                        "ivos_de_importacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os atributos obrigatórios precisam ser preenchidos antes de continuar..
        /// </summary>
        internal static string Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar_ {
            get {
                return ResourceManager.GetString("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os campos Usuário, Senha e Empresa precisam ser preenchidos..
        /// </summary>
        internal static string Os_campos_usuario_senha_e_empresa_precisam_ser_preenchidos {
            get {
                return ResourceManager.GetString("Os_campos_usuario_senha_e_empresa_precisam_ser_preenchidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os campos &apos;Usuario&apos;, &apos;Senha&apos; e &apos;Sigla&apos; precisam ser preenchidos..
        /// </summary>
        internal static string Os_campos_Usuario_Senha_e_Sigla_precisam_ser_preenchidos {
            get {
                return ResourceManager.GetString("Os_campos_Usuario_Senha_e_Sigla_precisam_ser_preenchidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os dispositivos selecionados já possuem metadados processados e estes serão processados novamente. Deseja prosseguir?.
        /// </summary>
        internal static string Os_dispositivos_selecionados_ja_possuem_metadados_processados_e_estes_serao_processados_novamente_Deseja_proseguir {
            get {
                return ResourceManager.GetString("Os_dispositivos_selecionados_ja_possuem_metadados_processados_e_estes_serao_processad" +
                        "os_novamente_Deseja_proseguir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os &apos;Gateways&apos; devem ser designados a uma equipe. Arraste em uma &apos;Lane&apos; para continuar..
        /// </summary>
        internal static string Os_Gateways_devem_ser_designados_a_uma_equipe_Arraste_em_uma_Lane_para_continuar {
            get {
                return ResourceManager.GetString("Os_Gateways_devem_ser_designados_a_uma_equipe_Arraste_em_uma_Lane_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os Itens Padrão utilizados precisam ser configurados completamente..
        /// </summary>
        internal static string Os_Itens_Padrao_utilizados_precisam_ser_configurados_completamente {
            get {
                return ResourceManager.GetString("Os_Itens_Padrao_utilizados_precisam_ser_configurados_completamente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os seguintes campos precisam ser preenchidos: {0}.
        /// </summary>
        internal static string Os_seguintes_campos_precisam_ser_preenchidos__P0 {
            get {
                return ResourceManager.GetString("Os_seguintes_campos_precisam_ser_preenchidos:_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os seguintes itens precisam ser revisados. Atualize os tipos semânticos para continuar.ML.
        /// </summary>
        internal static string Os_seguintes_itens_precisam_ser_revisados_Atualize_os_tipos_semanticos_para_continuar_ML {
            get {
                return ResourceManager.GetString("Os_seguintes_itens_precisam_ser_revisados_Atualize_os_tipos_semanticos_para_continuar" +
                        "_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os seguintes objetos precisam de ícones.
        /// </summary>
        internal static string Os_seguintes_objetos_precisam_de_icones {
            get {
                return ResourceManager.GetString("Os_seguintes_objetos_precisam_de_icones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Os seguintes objetos precisam de propriedades.
        /// </summary>
        internal static string Os_seguintes_objetos_precisam_de_propriedades {
            get {
                return ResourceManager.GetString("Os_seguintes_objetos_precisam_de_propriedades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a Ou remova a soma e/ou contagem das entidades ligadas a elas.
        /// </summary>
        internal static string Ou_remova_a_soma_e_ou_contagem_das_entidades_ligadas_a_elas {
            get {
                return ResourceManager.GetString("Ou_remova_a_soma_e_ou_contagem_das_entidades_ligadas_a_elas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a {0} arquivos exportados com sucesso..
        /// </summary>
        internal static string p0_arquivos_exportados_com_sucesso {
            get {
                return ResourceManager.GetString("p0_arquivos_exportados_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres localizada semelhante a {0} da evidência selecionada já foram processados..
        /// </summary>
        internal static string p0_da_evidencia_selecionada_já_foram_processados {
            get {
                return ResourceManager.GetString("p0_da_evidencia_selecionada_já_foram_processados", resourceCulture);
            }
        }
    }
}
