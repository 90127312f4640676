namespace _solrezo.Languages {
    /// <summary>
    ///   Uma classe de recurso fortemente tipada, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um membro, edite o arquivo .ResX e execute ResGen
    // novamente ou recompile o VS.
    internal partial class Messages {
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Selecione uma opção no campo Sucesso \ Erro.
        /// </summary>
        internal static string Selecione_uma_opcao_no_campo_Sucesso_Erro {
            get {
                return ResourceManager.GetString("Selecione_uma_opcao_no_campo_Sucesso_Erro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Selecione uma opção no campo Tipo de Trim.
        /// </summary>
        internal static string Selecione_uma_opcao_no_campo_Tipo_de_Trim {
            get {
                return ResourceManager.GetString("Selecione_uma_opcao_no_campo_Tipo_de_Trim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Selecione uma operação do campo Operações.
        /// </summary>
        internal static string Selecione_uma_operacao_do_campo_Operacoes {
            get {
                return ResourceManager.GetString("Selecione_uma_operacao_do_campo_Operacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Selecione uma pasta.
        /// </summary>
        internal static string Selecione_uma_pasta {
            get {
                return ResourceManager.GetString("Selecione_uma_pasta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Selecione uma requisição.
        /// </summary>
        internal static string Selecione_uma_requisicao {
            get {
                return ResourceManager.GetString("Selecione_uma_requisicao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Selecione uma requisição da lista para continuar.
        /// </summary>
        internal static string Selecione_uma_requisicao_da_lista_para_continuar {
            get {
                return ResourceManager.GetString("Selecione_uma_requisicao_da_lista_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Selecione uma Tarefa para visualizar os dados.
        /// </summary>
        internal static string Selecione_uma_Tarefa_para_visualizar_os_dados {
            get {
                return ResourceManager.GetString("Selecione_uma_Tarefa_para_visualizar_os_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sem alterações.
        /// </summary>
        internal static string Sem_alteracoes {
            get {
                return ResourceManager.GetString("Sem_alteracoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sem items abaixo.
        /// </summary>
        internal static string Sem_items_abaixo {
            get {
                return ResourceManager.GetString("Sem_items_abaixo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sem items acima.
        /// </summary>
        internal static string Sem_items_acima {
            get {
                return ResourceManager.GetString("Sem_items_acima", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sem permissão para alterar a entidade.
        /// </summary>
        internal static string Sem_permissao_para_alterar_a_entidade {
            get {
                return ResourceManager.GetString("Sem_permissao_para_alterar_a_entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sem permissão para excluir uma ou mais entidades.
        /// </summary>
        internal static string Sem_permissao_para_excluir_uma_ou_mais_entidades {
            get {
                return ResourceManager.GetString("Sem_permissao_para_excluir_uma_ou_mais_entidades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sem permissão para excluir uma ou mais ligações.
        /// </summary>
        internal static string Sem_permissao_para_excluir_uma_ou_mais_ligacoes {
            get {
                return ResourceManager.GetString("Sem_permissao_para_excluir_uma_ou_mais_ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Senha Atual.
        /// </summary>
        internal static string Senha_Atual {
            get {
                return ResourceManager.GetString("Senha_Atual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Senha Incorreta.
        /// </summary>
        internal static string Senha_Incorreta {
            get {
                return ResourceManager.GetString("Senha_Incorreta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Senha inválida.
        /// </summary>
        internal static string Senha_invalida {
            get {
                return ResourceManager.GetString("Senha_invalida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Servidor de licenças inválido. Configure uma nova conexão ao banco de licenças.
        /// </summary>
        internal static string Servidor_de_licencas_invalido_Configure_uma_nova_conexao_ao_banco_de_licencas {
            get {
                return ResourceManager.GetString("Servidor_de_licencas_invalido_Configure_uma_nova_conexao_ao_banco_de_licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Servidor de licenças inválido ou vazio.
        /// </summary>
        internal static string Servidor_de_licencas_invalido_ou_vazio {
            get {
                return ResourceManager.GetString("Servidor_de_licencas_invalido_ou_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Seu arquivo de modelo possui uma conexão colab configurada,
        ///porém o modelo de dados do banco de dados da conexão Colab é diferente do seu modelo.
        /// </summary>
        internal static string Seu_arquivo_de_modelo_possui_uma_conexao_colab_configurada_porem_o_modelo_de_dados_do_banco_de_dados_da_conexao_Colab_e_diferente_do_seu_modelo {
            get {
                return ResourceManager.GetString("Seu_arquivo_de_modelo_possui_uma_conexao_colab_configurada_porem_o_modelo_de_dados_do_banco_de_dados_da_conexao_Colab_e_diferente_do_seu_modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Seu modelo de dados atual não possui o item padrão de Gestor de Caso configurado. Configure este item padrão no seu modelo ou entre em contato com um administrador Caseboard.
        /// </summary>
        internal static string Seu_modelo_de_dados_atual_nao_possui_o_item_padrao_de_Gestor_de_Caso_configurado_Configure_este_item_padrao_no_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard {
            get {
                return ResourceManager.GetString("Seu_modelo_de_dados_atual_nao_possui_o_item_padrao_de_Gestor_de_Caso_configurado_Configure_este_item_padrao_no_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Seu modelo não possui uma configuração de itens padrão para o Explorador de Celulares. Configure seu modelo ou entre em contato com um administrador Caseboard.
        /// </summary>
        internal static string Seu_modelo_nao_possui_uma_configuracao_de_itens_padrao_para_o_Explorador_de_Celulares_Configure_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard {
            get {
                return ResourceManager.GetString("Seu_modelo_nao_possui_uma_configuracao_de_itens_padrao_para_o_Explorador_de_Celulares_Configure_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Seu modelo será atualizado! Clique &quot;OK&quot; para prosseguir..
        /// </summary>
        internal static string Seu_modelo_sera_atualizado__Clique_OK_para_prosseguir_ {
            get {
                return ResourceManager.GetString("Seu_modelo_sera_atualizado!_Clique_OK_para_prosseguir.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Seu modelo workflow está vazio. Monte um fluxo de processo para continuar.
        /// </summary>
        internal static string Seu_modelo_workflow_esta_vazio_Monte_um_fluxo_de_processo_para_continuar {
            get {
                return ResourceManager.GetString("Seu_modelo_workflow_esta_vazio_Monte_um_fluxo_de_processo_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Seu repositório de modelo está vazio!.
        /// </summary>
        internal static string Seu_repositorio_de_modelo_esta_vazio {
            get {
                return ResourceManager.GetString("Seu_repositorio_de_modelo_esta_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de aborto enviada aos administradores.
        /// </summary>
        internal static string Solicitacao_de_aborto_enviada_aos_administradores {
            get {
                return ResourceManager.GetString("Solicitacao_de_aborto_enviada_aos_administradores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de alteração de prazo enviada.
        /// </summary>
        internal static string Solicitacao_de_alteracao_de_prazo_enviada {
            get {
                return ResourceManager.GetString("Solicitacao_de_alteracao_de_prazo_enviada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de alteração de prazo enviada aos administradores.
        /// </summary>
        internal static string Solicitacao_de_alteracao_de_prazo_enviada_aos_administradores {
            get {
                return ResourceManager.GetString("Solicitacao_de_alteracao_de_prazo_enviada_aos_administradores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de cancelamento da tarefa &quot;P0&quot; aceita.
        /// </summary>
        internal static string Solicitacao_de_cancelamento_da_tarefa_P0_aceita {
            get {
                return ResourceManager.GetString("Solicitacao_de_cancelamento_da_tarefa_P0_aceita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de cancelamento enviada.
        /// </summary>
        internal static string Solicitacao_de_cancelamento_enviada {
            get {
                return ResourceManager.GetString("Solicitacao_de_cancelamento_enviada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de cancelamento enviada aos administradores.
        /// </summary>
        internal static string Solicitacao_de_cancelamento_enviada_aos_administradores {
            get {
                return ResourceManager.GetString("Solicitacao_de_cancelamento_enviada_aos_administradores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de pausa da tarefa &quot;P0&quot; aceita.
        /// </summary>
        internal static string Solicitacao_de_pausa_da_tarefa_P0_aceita {
            get {
                return ResourceManager.GetString("Solicitacao_de_pausa_da_tarefa_P0_aceita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de pausa enviada.
        /// </summary>
        internal static string Solicitacao_de_pausa_enviada {
            get {
                return ResourceManager.GetString("Solicitacao_de_pausa_enviada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de pausa enviada aos administradores.
        /// </summary>
        internal static string Solicitacao_de_pausa_enviada_aos_administradores {
            get {
                return ResourceManager.GetString("Solicitacao_de_pausa_enviada_aos_administradores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de prioridade enviada.
        /// </summary>
        internal static string Solicitacao_de_prioridade_enviada {
            get {
                return ResourceManager.GetString("Solicitacao_de_prioridade_enviada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de troca de usuário enviada.
        /// </summary>
        internal static string Solicitacao_de_troca_de_usuario_enviada {
            get {
                return ResourceManager.GetString("Solicitacao_de_troca_de_usuario_enviada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação de troca de usuário enviada aos administradores.
        /// </summary>
        internal static string Solicitacao_de_troca_de_usuario_enviada_aos_administradores {
            get {
                return ResourceManager.GetString("Solicitacao_de_troca_de_usuario_enviada_aos_administradores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação não pode ser enviada enquanto a tarefa não estiver em Andamento.
        /// </summary>
        internal static string Solicitacao_nao_pode_ser_enviada_enquanto_a_tarefa_nao_estiver_em_andamento {
            get {
                return ResourceManager.GetString("Solicitacao_nao_pode_ser_enviada_enquanto_a_tarefa_nao_estiver_em_andamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para abortar a tarefa &quot;P0&quot; aceita.
        /// </summary>
        internal static string Solicitacao_para_abortar_a_tarefa_P0_aceita {
            get {
                return ResourceManager.GetString("Solicitacao_para_abortar_a_tarefa_P0_aceita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para abortar a tarefa &quot;P0&quot; rejeitada.
        /// </summary>
        internal static string Solicitacao_para_abortar_a_tarefa_P0_rejeitada {
            get {
                return ResourceManager.GetString("Solicitacao_para_abortar_a_tarefa_P0_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para abortar tarefa rejeitada.
        /// </summary>
        internal static string Solicitacao_para_abortar_a_tarefa_rejeitada {
            get {
                return ResourceManager.GetString("Solicitacao_para_abortar_a_tarefa_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para abortar tarefa enviada.
        /// </summary>
        internal static string Solicitacao_para_abortar_tarefa_enviada {
            get {
                return ResourceManager.GetString("Solicitacao_para_abortar_tarefa_enviada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para alterar prazo da tarefa &quot;P0&quot; aceita.
        /// </summary>
        internal static string Solicitacao_para_alterar_prazo_da_tarefa_P0_aceita {
            get {
                return ResourceManager.GetString("Solicitacao_para_alterar_prazo_da_tarefa_P0_aceita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para alterar prazo da tarefa &quot;P0&quot; rejeitada.
        /// </summary>
        internal static string Solicitacao_para_alterar_prazo_da_tarefa_P0_rejeitada {
            get {
                return ResourceManager.GetString("Solicitacao_para_alterar_prazo_da_tarefa_P0_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para alterar prioridade da tarefa &quot;P0&quot; rejeitada.
        /// </summary>
        internal static string Solicitacao_para_alterar_prioridade_da_tarefa_P0_rejeitada {
            get {
                return ResourceManager.GetString("Solicitacao_para_alterar_prioridade_da_tarefa_P0_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para alterar usuário da tarefa &quot;P0&quot; rejeitada.
        /// </summary>
        internal static string Solicitacao_para_alterar_usuario_da_tarefa_P0_rejeitada {
            get {
                return ResourceManager.GetString("Solicitacao_para_alterar_usuario_da_tarefa_P0_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para cancelar a tarefa &quot;P0&quot; rejeitada.
        /// </summary>
        internal static string Solicitacao_para_cancelar_a_tarefa_P0_rejeitada {
            get {
                return ResourceManager.GetString("Solicitacao_para_cancelar_a_tarefa_P0_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para cancelar a tarefa rejeitada.
        /// </summary>
        internal static string Solicitacao_para_cancelar_a_tarefa_rejeitada {
            get {
                return ResourceManager.GetString("Solicitacao_para_cancelar_a_tarefa_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para pausar a tarefa &quot;P0&quot; rejeitada.
        /// </summary>
        internal static string Solicitacao_para_pausar_a_tarefa_P0_rejeitada {
            get {
                return ResourceManager.GetString("Solicitacao_para_pausar_a_tarefa_P0_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para pausar a tarefa rejeitada.
        /// </summary>
        internal static string Solicitacao_para_pausar_a_tarefa_rejeitada {
            get {
                return ResourceManager.GetString("Solicitacao_para_pausar_a_tarefa_rejeitada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação para priorizar a tarefa &quot;P0&quot; aceita.
        /// </summary>
        internal static string Solicitacao_para_priorizar_a_tarefa_P0_aceita {
            get {
                return ResourceManager.GetString("Solicitacao_para_priorizar_a_tarefa_P0_aceita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Solicitação prioridade enviada aos administradores.
        /// </summary>
        internal static string Solicitacao_prioridade_enviada_aos_administradores {
            get {
                return ResourceManager.GetString("Solicitacao_prioridade_enviada_aos_administradores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Somente Entidades/Ligações que possuam conexão entre si podem ser utilizadas.
        /// </summary>
        internal static string Somente_Entidades_Ligacoes_que_possuam_conexao_entre_si_podem_ser_utilizadas {
            get {
                return ResourceManager.GetString("Somente_Entidades_Ligacoes_que_possuam_conexao_entre_si_podem_ser_utilizadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Somente valores numéricos são aceitos no eixo Y.
        /// </summary>
        internal static string Somente_valores_numericos_sao_aceitos_no_eixo_Y {
            get {
                return ResourceManager.GetString("Somente_valores_numericos_sao_aceitos_no_eixo_Y", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Status alterado com sucesso.
        /// </summary>
        internal static string Status_alterado_com_sucesso {
            get {
                return ResourceManager.GetString("Status_alterado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua estrutura de pastas possui apenas a pasta raiz a ser usada nos casos. Adicione pastas a raiz para continuar.
        /// </summary>
        internal static string Sua_estrutura_de_pastas_possui_apenas_a_pasta_raiz_a_ser_usada_nos_casos_Adicione_pastas_a_raiz_para_continuar {
            get {
                return ResourceManager.GetString("Sua_estrutura_de_pastas_possui_apenas_a_pasta_raiz_a_ser_usada_nos_casos_Adicione_pastas_a_raiz_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua licença dinâmica foi revogada por um administrador. O Caseboard será encerrado agora..
        /// </summary>
        internal static string Sua_licenca_dinamica_foi_revogada_por_um_administrador_O_Caseboard_sera_encerrado_agora {
            get {
                return ResourceManager.GetString("Sua_licenca_dinamica_foi_revogada_por_um_administrador_O_Caseboard_sera_encerrado_agora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua licença dinâmica foi revogada por um administrador. O Caseboard será encerrado dentro de 5 minutos. Por favor salve os seus trabalhos e reinicie o Caseboard.
        /// </summary>
        internal static string Sua_licenca_dinamica_foi_revogada_por_um_administrador_O_Caseboard_sera_encerrado_dentro_de_5_minutos_Por_favor_salve_os_seus_trabalhos_e_reinicie_o_Caseboard {
            get {
                return ResourceManager.GetString("Sua_licenca_dinamica_foi_revogada_por_um_administrador_O_Caseboard_sera_encerrado_dentro_de_5_minutos_Por_favor_salve_os_seus_trabalhos_e_reinicie_o_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua licença em uso não pode ser derrubada.
        /// </summary>
        internal static string Sua_licenca_em_uso_nao_pode_ser_derrubada {
            get {
                return ResourceManager.GetString("Sua_licenca_em_uso_nao_pode_ser_derrubada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua licença expirou. Contate o suporte da solreZo Global para renovar sua licença.
        /// </summary>
        internal static string Sua_licenca_expirou_Contate_o_suporte_da_solreZo_Global_para_renovar_sua_licenca {
            get {
                return ResourceManager.GetString("Sua_licenca_expirou_Contate_o_suporte_da_solreZo_Global_para_renovar_sua_licenca", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua licença não permite o uso desta ferramenta. Contate seu administrador para ter acesso.
        /// </summary>
        internal static string Sua_licenca_nao_permite_o_uso_desta_ferramenta_Contate_seu_administrador_para_ter_acesso {
            get {
                return ResourceManager.GetString("Sua_licenca_nao_permite_o_uso_desta_ferramenta_Contate_seu_administrador_para_ter_acesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua licença offline expirará em {0} dias.
        /// </summary>
        internal static string Sua_licenca_offline_expirara_em_P0_dias {
            get {
                return ResourceManager.GetString("Sua_licenca_offline_expirara_em_P0_dias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua licença offline expirou.
        /// </summary>
        internal static string Sua_licenca_offline_expirou {
            get {
                return ResourceManager.GetString("Sua_licenca_offline_expirou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua licença offline foi excluída.
        /// </summary>
        internal static string Sua_licenca_offline_foi_excluida {
            get {
                return ResourceManager.GetString("Sua_licenca_offline_foi_excluida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Sua lista de usuários Colab está vazia. Adicione usuários Caseboard a sua lista para continuar.
        /// </summary>
        internal static string Sua_lista_de_usuarios_Colab_esta_vazia_Adicione_usuarios_Caseboard_a_sua_lista_para_continuar {
            get {
                return ResourceManager.GetString("Sua_lista_de_usuarios_Colab_esta_vazia_Adicione_usuarios_Caseboard_a_sua_lista_para_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tabela auxiliar Domínio.
        /// </summary>
        internal static string Tabela_Auxiliar_Dominio {
            get {
                return ResourceManager.GetString("Tabela_Auxiliar_Dominio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tabela Auxiliar &quot;P0&quot; já foi incluída.
        /// </summary>
        internal static string Tabela_Auxiliar_P0_ja_foi_incluida {
            get {
                return ResourceManager.GetString("Tabela_Auxiliar_P0_ja_foi_incluida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tabelas já existem no banco de dados.
        /// </summary>
        internal static string Tabelas_ja_existem_no_banco_de_dados {
            get {
                return ResourceManager.GetString("Tabelas_ja_existem_no_banco_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tamanho inválido.
        /// </summary>
        internal static string Tamanho_invalido {
            get {
                return ResourceManager.GetString("Tamanho_invalido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tamanho precisa ser um número entre 1 e 255.
        /// </summary>
        internal static string Tamanho_precisa_ser_um_numero_entre_1_e_255_ {
            get {
                return ResourceManager.GetString("Tamanho_precisa_ser_um_numero_entre_1_e_255.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa abortada com sucesso.
        /// </summary>
        internal static string Tarefa_abortada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_abortada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa atualizada com sucesso.
        /// </summary>
        internal static string Tarefa_atualizada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_atualizada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa cancelada com sucesso.
        /// </summary>
        internal static string Tarefa_cancelada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_cancelada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa designada ao usuário &quot;P0&quot;.
        /// </summary>
        internal static string Tarefa_designada_ao_usuario_P0 {
            get {
                return ResourceManager.GetString("Tarefa_designada_ao_usuario_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa finalizada com sucesso.
        /// </summary>
        internal static string Tarefa_finalizada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_finalizada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa iniciada com sucesso.
        /// </summary>
        internal static string Tarefa_iniciada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_iniciada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa &quot;P0&quot; criada e designada ao usuário. Verifique sua agenda.
        /// </summary>
        internal static string Tarefa_P0_criada_e_designada_ao_usuario_Verifique_sua_agenda {
            get {
                return ResourceManager.GetString("Tarefa_P0_criada_e_designada_ao_usuario_Verifique_sua_agenda", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa &quot;P0&quot; finalizada com atraso.
        /// </summary>
        internal static string Tarefa_P0_finalizada_com_atraso {
            get {
                return ResourceManager.GetString("Tarefa_P0_finalizada_com_atraso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa &quot;{0}&quot; finalizada com atraso no caso &quot;{1}&quot; pelo usuário &quot;{2}&quot;.
        /// </summary>
        internal static string Tarefa_P0_finalizada_com_atraso_no_caso_P1_pelo_usuario_P2 {
            get {
                return ResourceManager.GetString("Tarefa_P0_finalizada_com_atraso_no_caso_P1_pelo_usuario_P2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa &quot;P0&quot; finalizada com sucesso.
        /// </summary>
        internal static string Tarefa_P0_finalizada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_P0_finalizada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa &quot;P0&quot; finalizada no caso &quot;P1&quot; pelo usuário &quot;P2&quot;.
        /// </summary>
        internal static string Tarefa_P0_finalizada_no_caso_P1_pelo_usuario_P2 {
            get {
                return ResourceManager.GetString("Tarefa_P0_finalizada_no_caso_P1_pelo_usuario_P2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa &quot;P0&quot; inicializada com sucesso.
        /// </summary>
        internal static string Tarefa_P0_inicializada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_P0_inicializada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa &quot;P0&quot; inicializada no caso &quot;P1&quot; pelo usuário &quot;P2&quot;.
        /// </summary>
        internal static string Tarefa_P0_inicializada_no_caso_P1_pelo_usuario_P2 {
            get {
                return ResourceManager.GetString("Tarefa_P0_inicializada_no_caso_P1_pelo_usuario_P2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa &quot;P0&quot; removida.
        /// </summary>
        internal static string Tarefa_P0_removida {
            get {
                return ResourceManager.GetString("Tarefa_P0_removida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa pausada com sucesso.
        /// </summary>
        internal static string Tarefa_pausada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_pausada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tarefa priorizada com sucesso.
        /// </summary>
        internal static string Tarefa_priorizada_com_sucesso {
            get {
                return ResourceManager.GetString("Tarefa_priorizada_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Telefone inválido. O campo de telefone deve ser preenchido com o DDD e número sem espaços ou caracteres especiais..
        /// </summary>
        internal static string Telefone_invalido_o_campo_de_telefone_deve_ser_preenchido_com_o_ddd_e_numero_sem_espacos_ou_caracteres_especiais {
            get {
                return ResourceManager.GetString("Telefone_invalido_o_campo_de_telefone_deve_ser_preenchido_com_o_ddd_e_numero_sem_espacos_ou_caracteres_especiais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Telefone inválido. O DDD deve ser composto por dois dígitos, não iniciando com zero..
        /// </summary>
        internal static string Telefone_invalido_O_DDD_deve_ser_composto_por_dois_digitos_nao_iniciando_com_zero {
            get {
                return ResourceManager.GetString("Telefone_invalido_O_DDD_deve_ser_composto_por_dois_digitos_nao_iniciando_com_zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tem certeza que deseja excluir?.
        /// </summary>
        internal static string Tem_certeza_que_deseja_excluir {
            get {
                return ResourceManager.GetString("Tem_certeza_que_deseja_excluir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tem certeza que deseja excluir a pasta? Esta ação excluirá também o seu conteúdo e não poderá ser desfeita..
        /// </summary>
        internal static string Tem_certeza_que_deseja_excluir_a_pasta_Esta_acao_excluira_tambem_o_seu_conteudo_e_nao_podera_ser_desfeita {
            get {
                return ResourceManager.GetString("Tem_certeza_que_deseja_excluir_a_pasta_Esta_acao_excluira_tambem_o_seu_conteudo_e_nao_podera_ser_desfeita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tem certeza que deseja excluir o arquivo selecionado?.
        /// </summary>
        internal static string Tem_certeza_que_deseja_excluir_o_arquivo_selecionado {
            get {
                return ResourceManager.GetString("Tem_certeza_que_deseja_excluir_o_arquivo_selecionado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tem certeza que deseja excluir os itens selecionados?.
        /// </summary>
        internal static string Tem_certeza_que_deseja_excluir_os_itens_selecionados {
            get {
                return ResourceManager.GetString("Tem_certeza_que_deseja_excluir_os_itens_selecionados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tem certeza que deseja redefinir os valores das configurações?.
        /// </summary>
        internal static string Tem_certeza_que_deseja_redefinir_os_valores_das_configuracoes {
            get {
                return ResourceManager.GetString("Tem_certeza_que_deseja_redefinir_os_valores_das_configuracoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tem certeza que deseja remover o ícone?.
        /// </summary>
        internal static string Tem_certeza_que_deseja_remover_o_icone {
            get {
                return ResourceManager.GetString("Tem_certeza_que_deseja_remover_o_icone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a &apos;Template&apos; e/ou &apos;Extensão&apos; não podem ser vazios.
        /// </summary>
        internal static string Template_e_ou_extensao_nao_podem_ser_vazios {
            get {
                return ResourceManager.GetString("Template_e_ou_extensao_nao_podem_ser_vazios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Teste de conexão.
        /// </summary>
        internal static string Teste_de_conexao {
            get {
                return ResourceManager.GetString("Teste_de_conexao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Teste de conexão falhou.
        /// </summary>
        internal static string Teste_de_conexao_falhou {
            get {
                return ResourceManager.GetString("Teste_de_conexao_falhou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Teste de conexão: &quot;P0&quot;.
        /// </summary>
        internal static string Teste_de_conexao_P0 {
            get {
                return ResourceManager.GetString("Teste_de_conexao_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Teste de conexão realizado com sucesso.
        /// </summary>
        internal static string Teste_de_conexao_realizado_com_sucesso {
            get {
                return ResourceManager.GetString("Teste_de_conexao_realizado_com_sucesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tipo não encontrado..
        /// </summary>
        internal static string Tipo_nao_encontrado_ {
            get {
                return ResourceManager.GetString("Tipo_nao_encontrado.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Tipo semântico vazio.
        /// </summary>
        internal static string Tipo_semantico_vazio {
            get {
                return ResourceManager.GetString("Tipo_semantico_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todas as entidades do modelo precisam ter o tipo semântico definido.
        /// </summary>
        internal static string Todas_as_entidades_do_modelo_precisam_ter_o_tipo_semantico_definido {
            get {
                return ResourceManager.GetString("Todas_as_entidades_do_modelo_precisam_ter_o_tipo_semantico_definido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todas as entidades selecionadas precisam ser do mesmo tipo para poderem ser mescladas.
        /// </summary>
        internal static string Todas_as_entidades_selecionadas_precisam_ser_do_mesmo_tipo_para_poderem_ser_mescladas {
            get {
                return ResourceManager.GetString("Todas_as_entidades_selecionadas_precisam_ser_do_mesmo_tipo_para_poderem_ser_mescladas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todas as licenças devem estar vinculadas a grupos para prosseguir.
        /// </summary>
        internal static string Todas_as_licencas_devem_estar_vinculadas_a_grupos_para_prosseguir {
            get {
                return ResourceManager.GetString("Todas_as_licencas_devem_estar_vinculadas_a_grupos_para_prosseguir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todas as licenças do seu grupo de licenças estão em uso. Deseja abrir o administrador de licenças para liberar uma licença?.
        /// </summary>
        internal static string Todas_as_licencas_do_seu_grupo_de_licencas_estao_em_uso_Deseja_abrir_o_administrador_de_licencas_para_liberar_uma_licenca {
            get {
                return ResourceManager.GetString("Todas_as_licencas_do_seu_grupo_de_licencas_estao_em_uso_Deseja_abrir_o_administrador_de_licencas_para_liberar_uma_licenca", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todas as licenças do seu grupo de licenças estão em uso. Entre em contato com o administrador para recuperar uma licença.
        /// </summary>
        internal static string Todas_as_licencas_do_seu_grupo_de_licencas_estao_em_uso_Entre_em_contato_com_o_administrador_para_recuperar_uma_licenca {
            get {
                return ResourceManager.GetString("Todas_as_licencas_do_seu_grupo_de_licencas_estao_em_uso_Entre_em_contato_com_o_administrador_para_recuperar_uma_licenca", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todas as ligações do modelo precisam ter o tipo semântico definido.
        /// </summary>
        internal static string Todas_as_ligacoes_do_modelo_precisam_ter_o_tipo_semantico_definido {
            get {
                return ResourceManager.GetString("Todas_as_ligacoes_do_modelo_precisam_ter_o_tipo_semantico_definido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todos os atributos das entidades do modelo precisam ter o tipo semântico definido.
        /// </summary>
        internal static string Todos_os_atributos_das_entidades_do_modelo_precisam_ter_o_tipo_semantico_definido {
            get {
                return ResourceManager.GetString("Todos_os_atributos_das_entidades_do_modelo_precisam_ter_o_tipo_semantico_definido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todos os atributos das ligações do modelo precisam ter o tipo semântico definido.
        /// </summary>
        internal static string Todos_os_atributos_das_ligacoes_do_modelo_precisam_ter_o_tipo_semantico_definido {
            get {
                return ResourceManager.GetString("Todos_os_atributos_das_ligacoes_do_modelo_precisam_ter_o_tipo_semantico_definido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todos os campos da chave primária precisam estar preenchidos.
        /// </summary>
        internal static string Todos_os_campos_da_chave_primaria_precisam_estar_preenchidos {
            get {
                return ResourceManager.GetString("Todos_os_campos_da_chave_primaria_precisam_estar_preenchidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todos os campos devem ser preenchidos.
        /// </summary>
        internal static string Todos_os_campos_devem_ser_preenchidos {
            get {
                return ResourceManager.GetString("Todos_os_campos_devem_ser_preenchidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todos os campos obrigatórios devem estar preenchidos.
        /// </summary>
        internal static string Todos_os_campos_obrigatorios_devem_estar_preenchidos {
            get {
                return ResourceManager.GetString("Todos_os_campos_obrigatorios_devem_estar_preenchidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todos os conjuntos desta pasta já foram inseridos.
        /// </summary>
        internal static string Todos_os_conjuntos_desta_pasta_ja_foram_inseridos {
            get {
                return ResourceManager.GetString("Todos_os_conjuntos_desta_pasta_ja_foram_inseridos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Todos os dados serão perdidos!.
        /// </summary>
        internal static string Todos_os_dados_serao_perdidos_ {
            get {
                return ResourceManager.GetString("Todos_os_dados_serao_perdidos.", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Token Inválido. Verifique se todos os campos forma preenchidos corretamente.
        /// </summary>
        internal static string Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente {
            get {
                return ResourceManager.GetString("Token_Invalido_Verifique_se_todos_os_campos_forma_preenchidos_corretamente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Total de arquivos com textos extraídos: {0}.
        /// </summary>
        internal static string Total_de_arquivos_com_textos_extraidos_p0_DP {
            get {
                return ResourceManager.GetString("Total_de_arquivos_com_textos_extraidos_p0_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Total de arquivos processados: {0} de {1}.
        /// </summary>
        internal static string Total_de_arquivos_processados_p0_de_p1 {
            get {
                return ResourceManager.GetString("Total_de_arquivos_processados_p0_de_p1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Total de arquivos verificados: {0}.
        /// </summary>
        internal static string Total_de_arquivos_verificados_p0_DP {
            get {
                return ResourceManager.GetString("Total_de_arquivos_verificados_p0_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Total de Hashes encontradas: {0}.
        /// </summary>
        internal static string Total_de_Hashes_encontradas_p0 {
            get {
                return ResourceManager.GetString("Total_de_Hashes_encontradas_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Total de hashes processadas: {0}.
        /// </summary>
        internal static string Total_de_hashes_processadas_p0_DP {
            get {
                return ResourceManager.GetString("Total_de_hashes_processadas_p0_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Total de Padroes encontrados: {0}.
        /// </summary>
        internal static string Total_de_Padroes_encontrados_p0 {
            get {
                return ResourceManager.GetString("Total_de_Padroes_encontrados_p0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Transforma o modelo contido no arquivo em um novo modelo Caseboard, que precisará ser aplicado em uma nova base de dados. Este novo modelo não será mais aplicável na base de dados Caseboard configurada anteriormente.
        /// </summary>
        internal static string Transforma_o_modelo_contido_no_arquivo_em_um_novo_modelo_Caseboard_que_precisara_ser_aplicado_em_uma_nova_base_de_dados_Este_novo_modelo_nao_sera_mais_aplicavel_na_base_de_dados_Caseboard_configurada_anteriormente {
            get {
                return ResourceManager.GetString("Transforma_o_modelo_contido_no_arquivo_em_um_novo_modelo_Caseboard_que_precisara_ser_aplicado_em_uma_nova_base_de_dados_Este_novo_modelo_nao_sera_mais_aplicavel_na_base_de_dados_Caseboard_configurada_anteriormente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Twitter - {0} | Capturando dados do perfil.
        /// </summary>
        internal static string Twitter_P0_Capturando_dados_do_perfil {
            get {
                return ResourceManager.GetString("Twitter_P0_Capturando_dados_do_perfil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Twitter - {0} | Capturando Publicações.
        /// </summary>
        internal static string Twitter_P0_Capturando_publicacoes {
            get {
                return ResourceManager.GetString("Twitter_P0_Capturando_publicacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Um ou mais atributos das entidades desta pesquisa não foram configurados na base {0}. A pesquisa não será realizada nesta base de dados.
        /// </summary>
        internal static string Um_ou_mais_atributos_das_entidades_desta_pesquisa_nao_foram_configurados_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados {
            get {
                return ResourceManager.GetString("Um_ou_mais_atributos_das_entidades_desta_pesquisa_nao_foram_configurados_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Um ou mais atributos das ligações desta pesquisa não foram configurados na base {0}. A pesquisa não será realizada nesta base de dados.
        /// </summary>
        internal static string Um_ou_mais_atributos_das_ligacoes_desta_pesquisa_nao_foram_configurados_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados {
            get {
                return ResourceManager.GetString("Um_ou_mais_atributos_das_ligacoes_desta_pesquisa_nao_foram_configurados_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Um ou mais campos discriminadores não foram preenchidos. Deseja continuar mesmo assim?.
        /// </summary>
        internal static string Um_ou_mais_campos_discriminadores_nao_foram_preenchidos_Deseja_continuar_mesmo_assim {
            get {
                return ResourceManager.GetString("Um_ou_mais_campos_discriminadores_nao_foram_preenchidos_Deseja_continuar_mesmo_assim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Um ou mais campos obrigatórios não foram preenchidos.
        /// </summary>
        internal static string Um_ou_mais_campos_obrigatorios_nao_foram_preenchidos {
            get {
                return ResourceManager.GetString("Um_ou_mais_campos_obrigatorios_nao_foram_preenchidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Um usuário correspondente no banco de licenças não foi encontrado. Deseja sincronizar um novo Usuário Caseboard a este usuário do Active Directory?.
        /// </summary>
        internal static string Um_usuario_correspondente_no_banco_de_licencas_nao_foi_encontrado_Deseja_sincronizar_um_novo_Usuario_Caseboard_a_este_usuario_do_Active_Directory {
            get {
                return ResourceManager.GetString("Um_usuario_correspondente_no_banco_de_licencas_nao_foi_encontrado_Deseja_sincronizar_um_novo_Usuario_Caseboard_a_este_usuario_do_Active_Directory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Uma Ação de Coluna ainda não foi aplicada. Execute ou exclua esta ação antes de continuar.
        /// </summary>
        internal static string Uma_Acao_de_Coluna_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_antes_de_continuar {
            get {
                return ResourceManager.GetString("Uma_Acao_de_Coluna_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_antes_de_continuar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Uma chave de acesso será cadastrada no servidor Colab para o usuário &quot;P0&quot;. Deseja prosseguir?.
        /// </summary>
        internal static string Uma_chave_de_acesso_sera_cadastrada_no_servidor_Colab_para_o_usuario_P0_Deseja_prosseguir {
            get {
                return ResourceManager.GetString("Uma_chave_de_acesso_sera_cadastrada_no_servidor_Colab_para_o_usuario_P0_Deseja_prosseguir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura por uma cadeia de caracteres localizada semelhante a Uma chave de acesso será criada para cada um dos usuários selecionados. Deseja prosseguir?.
        /// </summary>
        internal static string Uma_chave_de_acesso_sera_criada_para_cada_um_dos_usuarios_selecionados_Deseja_prosseguir {
            get {
                return ResourceManager.GetString("Uma_chave_de_acesso_sera_criada_para_cada_um_dos_usuarios_selecionados_Deseja_prosseguir", resourceCulture);
            }
        }
    }
}
