#pragma warning disable 1591

namespace _solrezo.Languages {
    
    
    internal partial class Labels {

        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Conversas por ABV.
        /// </summary>
        internal static string Quantidade_Conversas_ABV {
            get {
                return ResourceManager.GetString("Quantidade_Conversas_ABV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade crescente.
        /// </summary>
        internal static string Quantidade_crescente {
            get {
                return ResourceManager.GetString("Quantidade_crescente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Casos por Ano.
        /// </summary>
        internal static string Quantidade_de_Casos_por_Ano {
            get {
                return ResourceManager.GetString("Quantidade_de_Casos_por_Ano", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Contas.
        /// </summary>
        internal static string Quantidade_de_Contas {
            get {
                return ResourceManager.GetString("Quantidade_de_Contas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Licenças com D.P.
        /// </summary>
        internal static string Quantidade_de_Licencas_DP {
            get {
                return ResourceManager.GetString("Quantidade_de_Licencas_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de mensagens.
        /// </summary>
        internal static string Quantidade_de_mensagens {
            get {
                return ResourceManager.GetString("Quantidade_de_mensagens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de mensagens por ABV.
        /// </summary>
        internal static string Quantidade_de_mensagens_ABV {
            get {
                return ResourceManager.GetString("Quantidade_de_mensagens_ABV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Origem/Destino por Investigado.
        /// </summary>
        internal static string Quantidade_de_Origem_Destino_por_Investigado {
            get {
                return ResourceManager.GetString("Quantidade_de_Origem_Destino_por_Investigado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de participantes.
        /// </summary>
        internal static string Quantidade_de_participantes {
            get {
                return ResourceManager.GetString("Quantidade_de_participantes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de participantes por ABV.
        /// </summary>
        internal static string Quantidade_de_participantes_ABV {
            get {
                return ResourceManager.GetString("Quantidade_de_participantes_ABV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Tarefas.
        /// </summary>
        internal static string Quantidade_de_Tarefas {
            get {
                return ResourceManager.GetString("Quantidade_de_Tarefas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Tarefas (Asc).
        /// </summary>
        internal static string Quantidade_de_Tarefas_Crescente {
            get {
                return ResourceManager.GetString("Quantidade_de_Tarefas_Crescente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Transações.
        /// </summary>
        internal static string Quantidade_de_Transacoes {
            get {
                return ResourceManager.GetString("Quantidade_de_Transacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Usuários.
        /// </summary>
        internal static string Quantidade_de_Usuarios {
            get {
                return ResourceManager.GetString("Quantidade_de_Usuarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade decrescente.
        /// </summary>
        internal static string Quantidade_decrescente {
            get {
                return ResourceManager.GetString("Quantidade_decrescente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de D.P.
        /// </summary>
        internal static string Quantidade_DP {
            get {
                return ResourceManager.GetString("Quantidade_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Mensagens por A.B.V..
        /// </summary>
        internal static string Quantidade_Mensagens_ABV {
            get {
                return ResourceManager.GetString("Quantidade_Mensagens_ABV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quarta-feira.
        /// </summary>
        internal static string Quarta_feira {
            get {
                return ResourceManager.GetString("Quarta_feira", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quarta-feira.
        /// </summary>
        internal static string QuartaFeira {
            get {
                return ResourceManager.GetString("QuartaFeira", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quinta-feira.
        /// </summary>
        internal static string Quinta_feira {
            get {
                return ResourceManager.GetString("Quinta_feira", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quinta-feira.
        /// </summary>
        internal static string QuintaFeria {
            get {
                return ResourceManager.GetString("QuintaFeria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Quantidade de Tarefas (Desc).
        /// </summary>
        internal static string Qunatidade_de_Tarefas_Decrescente {
            get {
                return ResourceManager.GetString("Qunatidade_de_Tarefas_Decrescente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Raia Horizontal.
        /// </summary>
        internal static string Raia_Horizontal {
            get {
                return ResourceManager.GetString("Raia_Horizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Raia Vertical.
        /// </summary>
        internal static string Raia_Vertical {
            get {
                return ResourceManager.GetString("Raia_Vertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Raio.
        /// </summary>
        internal static string Raio {
            get {
                return ResourceManager.GetString("Raio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Raiz.
        /// </summary>
        internal static string Raiz {
            get {
                return ResourceManager.GetString("Raiz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Razão Social.
        /// </summary>
        internal static string Razao_Social {
            get {
                return ResourceManager.GetString("Razao_Social", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizando comparação de faces na base de análise.
        /// </summary>
        internal static string Realizando_comparacao_de_faces_na_base_de_analise {
            get {
                return ResourceManager.GetString("Realizando_comparacao_de_faces_na_base_de_analise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizar Chamada.
        /// </summary>
        internal static string Realizar_Chamada {
            get {
                return ResourceManager.GetString("Realizar_Chamada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizar Checkin.
        /// </summary>
        internal static string Realizar_Checkin {
            get {
                return ResourceManager.GetString("Realizar_Checkin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizar checkin do extrato.
        /// </summary>
        internal static string Realizar_Checkin_do_Extrato {
            get {
                return ResourceManager.GetString("Realizar_Checkin_do_Extrato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizar checkin do item.
        /// </summary>
        internal static string Realizar_Checkin_do_Item {
            get {
                return ResourceManager.GetString("Realizar_Checkin_do_Item", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizar checkin do item e dos filhos.
        /// </summary>
        internal static string Realizar_Checkin_do_Item_e_dos_Filhos {
            get {
                return ResourceManager.GetString("Realizar_Checkin_do_Item_e_dos_Filhos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizar checkin dos filhos.
        /// </summary>
        internal static string Realizar_Checkin_dos_Filhos {
            get {
                return ResourceManager.GetString("Realizar_Checkin_dos_Filhos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizar checkin dos itens selecionados.
        /// </summary>
        internal static string Realizar_Checkin_dos_Itens_Selecionados {
            get {
                return ResourceManager.GetString("Realizar_Checkin_dos_Itens_Selecionados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizar o checkin dos dados novos.
        /// </summary>
        internal static string Realizar_o_checkin_dos_dados_novos {
            get {
                return ResourceManager.GetString("Realizar_o_checkin_dos_dados_novos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Realizar Operaçoes. Algoritmos de Machine Learning.
        /// </summary>
        internal static string Realizar_Operaçoes_ML {
            get {
                return ResourceManager.GetString("Realizar_Operaçoes_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recebida.
        /// </summary>
        internal static string Recebida {
            get {
                return ResourceManager.GetString("Recebida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recebidas.
        /// </summary>
        internal static string Recebidas {
            get {
                return ResourceManager.GetString("Recebidas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recentemente Usadas.
        /// </summary>
        internal static string Recentemente_Usadas {
            get {
                return ResourceManager.GetString("Recentemente_Usadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Reconfigurar a conexao com o banco de dados.
        /// </summary>
        internal static string Reconfigurar_a_conexao_com_o_banco_de_dados {
            get {
                return ResourceManager.GetString("Reconfigurar_a_conexao_com_o_banco_de_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Reconhecimento de Digitais.
        /// </summary>
        internal static string Reconhecimento_de_Digitais {
            get {
                return ResourceManager.GetString("Reconhecimento_de_Digitais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Reconhecimento de Digitais.
        /// </summary>
        internal static string Reconhecimento_de_Digitais_ML {
            get {
                return ResourceManager.GetString("Reconhecimento_de_Digitais_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Reconhecimento de Padroes Temporais.
        /// </summary>
        internal static string Reconhecimento_de_Padroes_Temporais {
            get {
                return ResourceManager.GetString("Reconhecimento_de_Padroes_Temporais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Reconhecimento Facial.
        /// </summary>
        internal static string Reconhecimento_Facial {
            get {
                return ResourceManager.GetString("Reconhecimento_Facial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Reconhecimento Facial.
        /// </summary>
        internal static string Reconhecimento_Facial_ML {
            get {
                return ResourceManager.GetString("Reconhecimento_Facial_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recortar.
        /// </summary>
        internal static string Recortar {
            get {
                return ResourceManager.GetString("Recortar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recuperando arquivos do dispositivo Android (P0).
        /// </summary>
        internal static string Recuperando_arquivos_do_dispositivo_Android_P0 {
            get {
                return ResourceManager.GetString("Recuperando_arquivos_do_dispositivo_Android_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recuperando arquivos do dispositivo Iphone (P0).
        /// </summary>
        internal static string Recuperando_arquivos_do_dispositivo_Iphone_P0 {
            get {
                return ResourceManager.GetString("Recuperando_arquivos_do_dispositivo_Iphone_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recuperando contatos do dispositivo Android (P0).
        /// </summary>
        internal static string Recuperando_contatos_do_dispositivo_Android_P0 {
            get {
                return ResourceManager.GetString("Recuperando_contatos_do_dispositivo_Android_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recuperando contatos do dispositivo Iphone (P0).
        /// </summary>
        internal static string Recuperando_contatos_do_dispositivo_Iphone_P0 {
            get {
                return ResourceManager.GetString("Recuperando_contatos_do_dispositivo_Iphone_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recuperar em Arquivo.
        /// </summary>
        internal static string Recuperar_em_Arquivo {
            get {
                return ResourceManager.GetString("Recuperar_em_Arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Recuperar Schema.
        /// </summary>
        internal static string Recuperar_Schema {
            get {
                return ResourceManager.GetString("Recuperar_Schema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Rede Wireless.
        /// </summary>
        internal static string Rede_Wireless {
            get {
                return ResourceManager.GetString("Rede_Wireless", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Redes Sociais.
        /// </summary>
        internal static string Redes_Sociais {
            get {
                return ResourceManager.GetString("Redes_Sociais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Redes Wireless.
        /// </summary>
        internal static string Redes_Wireless {
            get {
                return ResourceManager.GetString("Redes_Wireless", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Reenviar Email.
        /// </summary>
        internal static string Reenviar_Email {
            get {
                return ResourceManager.GetString("Reenviar_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Reenviar (P0).
        /// </summary>
        internal static string Reenviar_P0 {
            get {
                return ResourceManager.GetString("Reenviar_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Registro de Contas.
        /// </summary>
        internal static string Registro_de_Contas {
            get {
                return ResourceManager.GetString("Registro_de_Contas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Registro de Histórico.
        /// </summary>
        internal static string Registro_de_Historico {
            get {
                return ResourceManager.GetString("Registro_de_Historico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Registro de Ligações.
        /// </summary>
        internal static string Registro_de_Ligacoes {
            get {
                return ResourceManager.GetString("Registro_de_Ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Registro Log.
        /// </summary>
        internal static string Registro_Log {
            get {
                return ResourceManager.GetString("Registro_Log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Registros atualizados.
        /// </summary>
        internal static string Registros_atualizados {
            get {
                return ResourceManager.GetString("Registros_atualizados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Registros de Log.
        /// </summary>
        internal static string Registros_de_Log {
            get {
                return ResourceManager.GetString("Registros_de_Log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Registros ignorados.
        /// </summary>
        internal static string Registros_ignorados {
            get {
                return ResourceManager.GetString("Registros_ignorados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Registros log.
        /// </summary>
        internal static string Registros_log {
            get {
                return ResourceManager.GetString("Registros_log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Registros processados.
        /// </summary>
        internal static string Registros_processados {
            get {
                return ResourceManager.GetString("Registros_processados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Regra de Negócio.
        /// </summary>
        internal static string Regra_de_Negocio {
            get {
                return ResourceManager.GetString("Regra_de_Negocio", resourceCulture);
            }
        }
        
        internal static string Regressao {
            get {
                return ResourceManager.GetString("Regressao", resourceCulture);
            }
        }
        
        internal static string Regressao_Linear {
            get {
                return ResourceManager.GetString("Regressao_Linear", resourceCulture);
            }
        }
        
        internal static string Regular {
            get {
                return ResourceManager.GetString("Regular", resourceCulture);
            }
        }
        
        internal static string Rejeitada {
            get {
                return ResourceManager.GetString("Rejeitada", resourceCulture);
            }
        }
        
        internal static string Rejeitar {
            get {
                return ResourceManager.GetString("Rejeitar", resourceCulture);
            }
        }
        
        internal static string Relacao {
            get {
                return ResourceManager.GetString("Relacao", resourceCulture);
            }
        }
        
        internal static string Relacionamento {
            get {
                return ResourceManager.GetString("Relacionamento", resourceCulture);
            }
        }
        
        internal static string Relatorio {
            get {
                return ResourceManager.GetString("Relatorio", resourceCulture);
            }
        }
        
        internal static string Relatorio_Word {
            get {
                return ResourceManager.GetString("Relatorio_Word", resourceCulture);
            }
        }
        
        internal static string Relatorio_Word_ML {
            get {
                return ResourceManager.GetString("Relatorio_Word_ML", resourceCulture);
            }
        }
        
        internal static string Relevancia {
            get {
                return ResourceManager.GetString("Relevancia", resourceCulture);
            }
        }
        
        internal static string Remontando_ambiente_de_extracao {
            get {
                return ResourceManager.GetString("Remontando_ambiente_de_extracao", resourceCulture);
            }
        }
        
        internal static string Remover {
            get {
                return ResourceManager.GetString("Remover", resourceCulture);
            }
        }
        
        internal static string Remover_Arquivo {
            get {
                return ResourceManager.GetString("Remover_Arquivo", resourceCulture);
            }
        }
        
        internal static string Remover_Ator {
            get {
                return ResourceManager.GetString("Remover_Ator", resourceCulture);
            }
        }
        
        internal static string Remover_da_Lista_ML {
            get {
                return ResourceManager.GetString("Remover_da_Lista_ML", resourceCulture);
            }
        }
        
        internal static string Remover_da_selecao {
            get {
                return ResourceManager.GetString("Remover_da_selecao", resourceCulture);
            }
        }
        
        internal static string Remover_da_selecao_de_caminhos {
            get {
                return ResourceManager.GetString("Remover_da_selecao_de_caminhos", resourceCulture);
            }
        }
        
        internal static string Remover_da_Selecao_ML {
            get {
                return ResourceManager.GetString("Remover_da_Selecao_ML", resourceCulture);
            }
        }
        
        internal static string Remover_Dados_do_Conjunto {
            get {
                return ResourceManager.GetString("Remover_Dados_do_Conjunto", resourceCulture);
            }
        }
        
        internal static string Remover_das_Entidades_ML {
            get {
                return ResourceManager.GetString("Remover_das_Entidades_ML", resourceCulture);
            }
        }
        
        internal static string Remover_das_Ligacoes_ML {
            get {
                return ResourceManager.GetString("Remover_das_Ligacoes_ML", resourceCulture);
            }
        }
        
        internal static string Remover_Definicao {
            get {
                return ResourceManager.GetString("Remover_Definicao", resourceCulture);
            }
        }
        
        internal static string Remover_Destaque {
            get {
                return ResourceManager.GetString("Remover_Destaque", resourceCulture);
            }
        }
        
        internal static string Remover_Destaque_ML {
            get {
                return ResourceManager.GetString("Remover_Destaque_ML", resourceCulture);
            }
        }
        
        internal static string Remover_Dispositivo_ML {
            get {
                return ResourceManager.GetString("Remover_Dispositivo_ML", resourceCulture);
            }
        }
        
        internal static string Remover_e_Excluir_Arquivo_ML {
            get {
                return ResourceManager.GetString("Remover_e_Excluir_Arquivo_ML", resourceCulture);
            }
        }
        
        internal static string Remover_Entidade {
            get {
                return ResourceManager.GetString("Remover_Entidade", resourceCulture);
            }
        }
        
        internal static string Remover_entidades {
            get {
                return ResourceManager.GetString("Remover_entidades", resourceCulture);
            }
        }
        
        internal static string Remover_Ligacao {
            get {
                return ResourceManager.GetString("Remover_Ligacao", resourceCulture);
            }
        }
        
        internal static string Remover_ligacoes {
            get {
                return ResourceManager.GetString("Remover_ligacoes", resourceCulture);
            }
        }
        
        internal static string Remover_prefixo {
            get {
                return ResourceManager.GetString("Remover_prefixo", resourceCulture);
            }
        }
        
        internal static string Remover_prefixo_de_tamanho_fixo {
            get {
                return ResourceManager.GetString("Remover_prefixo_de_tamanho_fixo", resourceCulture);
            }
        }
        
        internal static string Remover_Regrassao {
            get {
                return ResourceManager.GetString("Remover_Regrassao", resourceCulture);
            }
        }
        
        internal static string Remover_Requisicao {
            get {
                return ResourceManager.GetString("Remover_Requisicao", resourceCulture);
            }
        }
        
        internal static string Remover_selecao {
            get {
                return ResourceManager.GetString("Remover_selecao", resourceCulture);
            }
        }
        
        internal static string Remover_Selecao_MAI {
            get {
                return ResourceManager.GetString("Remover_Selecao_MAI", resourceCulture);
            }
        }
        
        internal static string Remover_Selecao_ML {
            get {
                return ResourceManager.GetString("Remover_Selecao_ML", resourceCulture);
            }
        }
        
        internal static string Remover_Selecionado_com_Filhos {
            get {
                return ResourceManager.GetString("Remover_Selecionado_com_Filhos", resourceCulture);
            }
        }
        
        internal static string Remover_selecionados {
            get {
                return ResourceManager.GetString("Remover_selecionados", resourceCulture);
            }
        }
        
        internal static string Remover_selecionados_do_conjunto {
            get {
                return ResourceManager.GetString("Remover_selecionados_do_conjunto", resourceCulture);
            }
        }
        
        internal static string Remover_Selecionados_Mini {
            get {
                return ResourceManager.GetString("Remover_Selecionados_Mini", resourceCulture);
            }
        }
        
        internal static string Remover_Servico {
            get {
                return ResourceManager.GetString("Remover_Servico", resourceCulture);
            }
        }
        
        internal static string Remover_Somente_Selecionado {
            get {
                return ResourceManager.GetString("Remover_Somente_Selecionado", resourceCulture);
            }
        }
        
        internal static string Remover_sufixo {
            get {
                return ResourceManager.GetString("Remover_sufixo", resourceCulture);
            }
        }
        
        internal static string Remover_sufixo_de_tamanho_fixo {
            get {
                return ResourceManager.GetString("Remover_sufixo_de_tamanho_fixo", resourceCulture);
            }
        }
        
        internal static string Remover_tabela {
            get {
                return ResourceManager.GetString("Remover_tabela", resourceCulture);
            }
        }
        
        internal static string Remover_Tipo_ML {
            get {
                return ResourceManager.GetString("Remover_Tipo_ML", resourceCulture);
            }
        }
        
        internal static string Remover_todos {
            get {
                return ResourceManager.GetString("Remover_todos", resourceCulture);
            }
        }
        
        internal static string Remover_Todos_Mini {
            get {
                return ResourceManager.GetString("Remover_Todos_Mini", resourceCulture);
            }
        }
        
        internal static string Remover_todos_os_itens_do_conjunto {
            get {
                return ResourceManager.GetString("Remover_todos_os_itens_do_conjunto", resourceCulture);
            }
        }
        
        internal static string Remover_Tudo {
            get {
                return ResourceManager.GetString("Remover_Tudo", resourceCulture);
            }
        }
        
        internal static string Remover_Tudo_ML {
            get {
                return ResourceManager.GetString("Remover_Tudo_ML", resourceCulture);
            }
        }
        
        internal static string Remover_usuario {
            get {
                return ResourceManager.GetString("Remover_usuario", resourceCulture);
            }
        }
        
        internal static string Renomear {
            get {
                return ResourceManager.GetString("Renomear", resourceCulture);
            }
        }
        
        internal static string Renomear_Arquivo_ML {
            get {
                return ResourceManager.GetString("Renomear_Arquivo_ML", resourceCulture);
            }
        }
        
        internal static string Renomear_Conjunto {
            get {
                return ResourceManager.GetString("Renomear_Conjunto", resourceCulture);
            }
        }
        
        internal static string Renomear_grupo {
            get {
                return ResourceManager.GetString("Renomear_grupo", resourceCulture);
            }
        }
        
        internal static string Renomear_Pasta_ML {
            get {
                return ResourceManager.GetString("Renomear_Pasta_ML", resourceCulture);
            }
        }
        
        internal static string Reordenacao {
            get {
                return ResourceManager.GetString("Reordenacao", resourceCulture);
            }
        }
        
        internal static string Reordenar_Atributos {
            get {
                return ResourceManager.GetString("Reordenar_Atributos", resourceCulture);
            }
        }
        
        internal static string Repete {
            get {
                return ResourceManager.GetString("Repete", resourceCulture);
            }
        }
        
        internal static string Repete_Data {
            get {
                return ResourceManager.GetString("Repete_Data", resourceCulture);
            }
        }
        
        internal static string Repeticao {
            get {
                return ResourceManager.GetString("Repeticao", resourceCulture);
            }
        }
        
        internal static string Repeticoes {
            get {
                return ResourceManager.GetString("Repeticoes", resourceCulture);
            }
        }
        
        internal static string Repeticoes_Minimas_no_Padrao {
            get {
                return ResourceManager.GetString("Repeticoes_Minimas_no_Padrao", resourceCulture);
            }
        }
        
        internal static string Reprocessar_Imagem_ML {
            get {
                return ResourceManager.GetString("Reprocessar_Imagem_ML", resourceCulture);
            }
        }
        
        internal static string Reproduzir {
            get {
                return ResourceManager.GetString("Reproduzir", resourceCulture);
            }
        }
        
        internal static string Requisicao {
            get {
                return ResourceManager.GetString("Requisicao", resourceCulture);
            }
        }
        
        internal static string Requisicao_Colab {
            get {
                return ResourceManager.GetString("Requisicao_Colab", resourceCulture);
            }
        }
        
        internal static string Requisicoes {
            get {
                return ResourceManager.GetString("Requisicoes", resourceCulture);
            }
        }
        
        internal static string Requisicoes_Respostas {
            get {
                return ResourceManager.GetString("Requisicoes_Respostas", resourceCulture);
            }
        }
        
        internal static string Responder {
            get {
                return ResourceManager.GetString("Responder", resourceCulture);
            }
        }
        
        internal static string Responder_Requisicao {
            get {
                return ResourceManager.GetString("Responder_Requisicao", resourceCulture);
            }
        }
        
        internal static string Respondida {
            get {
                return ResourceManager.GetString("Respondida", resourceCulture);
            }
        }
        
        internal static string Responsaveis_DP {
            get {
                return ResourceManager.GetString("Responsaveis_DP", resourceCulture);
            }
        }
        
        internal static string Responsavel {
            get {
                return ResourceManager.GetString("Responsavel", resourceCulture);
            }
        }
        
        internal static string Resposta {
            get {
                return ResourceManager.GetString("Resposta", resourceCulture);
            }
        }
        
        internal static string Resposta_Colab {
            get {
                return ResourceManager.GetString("Resposta_Colab", resourceCulture);
            }
        }
        
        internal static string Resposta_DP {
            get {
                return ResourceManager.GetString("Resposta_DP", resourceCulture);
            }
        }
        
        internal static string Respostas {
            get {
                return ResourceManager.GetString("Respostas", resourceCulture);
            }
        }
        
        internal static string Restaurar {
            get {
                return ResourceManager.GetString("Restaurar", resourceCulture);
            }
        }
        
        internal static string Restaurar_Padrao {
            get {
                return ResourceManager.GetString("Restaurar_Padrao", resourceCulture);
            }
        }
        
        internal static string Restaurar_Padrao_Visual_ML {
            get {
                return ResourceManager.GetString("Restaurar_Padrao_Visual_ML", resourceCulture);
            }
        }
        
        internal static string Restaurar_Padroes {
            get {
                return ResourceManager.GetString("Restaurar_Padroes", resourceCulture);
            }
        }
        
        internal static string Restaurar_Visual {
            get {
                return ResourceManager.GetString("Restaurar_Visual", resourceCulture);
            }
        }
        
        internal static string Restaurar_visual_original {
            get {
                return ResourceManager.GetString("Restaurar_visual_original", resourceCulture);
            }
        }
        
        internal static string Resultado {
            get {
                return ResourceManager.GetString("Resultado", resourceCulture);
            }
        }
        
        internal static string Resultado_da_Pesquisa {
            get {
                return ResourceManager.GetString("Resultado_da_Pesquisa", resourceCulture);
            }
        }
        
        internal static string Resultados {
            get {
                return ResourceManager.GetString("Resultados", resourceCulture);
            }
        }
        
        internal static string Resultados_da_pesquisa {
            get {
                return ResourceManager.GetString("Resultados_da_pesquisa", resourceCulture);
            }
        }
        
        internal static string Resumo {
            get {
                return ResourceManager.GetString("Resumo", resourceCulture);
            }
        }
        
        internal static string Resumo_da_Importacao {
            get {
                return ResourceManager.GetString("Resumo_da_Importacao", resourceCulture);
            }
        }
        
        internal static string Resumo_de_Tarefas {
            get {
                return ResourceManager.GetString("Resumo_de_Tarefas", resourceCulture);
            }
        }
        
        internal static string Resumo_dos_Casos {
            get {
                return ResourceManager.GetString("Resumo_dos_Casos", resourceCulture);
            }
        }
        
        internal static string Right_Join {
            get {
                return ResourceManager.GetString("Right_Join", resourceCulture);
            }
        }
        
        internal static string Risca_do_Traco {
            get {
                return ResourceManager.GetString("Risca_do_Traco", resourceCulture);
            }
        }
        
        internal static string Rosa {
            get {
                return ResourceManager.GetString("Rosa", resourceCulture);
            }
        }
        
        internal static string Rota {
            get {
                return ResourceManager.GetString("Rota", resourceCulture);
            }
        }
        
        internal static string Roteador_de_Conexoes {
            get {
                return ResourceManager.GetString("Roteador_de_Conexoes", resourceCulture);
            }
        }
        
        internal static string Rotulos {
            get {
                return ResourceManager.GetString("Rotulos", resourceCulture);
            }
        }
        
        internal static string Rua {
            get {
                return ResourceManager.GetString("Rua", resourceCulture);
            }
        }
        
        internal static string Russo {
            get {
                return ResourceManager.GetString("Russo", resourceCulture);
            }
        }
        
        internal static string SaaS_Software_as_a_Service {
            get {
                return ResourceManager.GetString("SaaS_Software_as_a_Service", resourceCulture);
            }
        }
        
        internal static string Sabado {
            get {
                return ResourceManager.GetString("Sabado", resourceCulture);
            }
        }
        
        internal static string Sagitario {
            get {
                return ResourceManager.GetString("Sagitario", resourceCulture);
            }
        }
        
        internal static string Saida {
            get {
                return ResourceManager.GetString("Saida", resourceCulture);
            }
        }
        
        internal static string Saida_da_Pesquisa {
            get {
                return ResourceManager.GetString("Saida_da_Pesquisa", resourceCulture);
            }
        }
        
        internal static string Saida_de_Dados {
            get {
                return ResourceManager.GetString("Saida_de_Dados", resourceCulture);
            }
        }
        
        internal static string Saida_seta {
            get {
                return ResourceManager.GetString("Saida_seta", resourceCulture);
            }
        }
        
        internal static string Sair {
            get {
                return ResourceManager.GetString("Sair", resourceCulture);
            }
        }
        
        internal static string Sair_Caseboard {
            get {
                return ResourceManager.GetString("Sair_Caseboard", resourceCulture);
            }
        }
        
        internal static string Sair_sem_salvar {
            get {
                return ResourceManager.GetString("Sair_sem_salvar", resourceCulture);
            }
        }
        
        internal static string Salvar {
            get {
                return ResourceManager.GetString("Salvar", resourceCulture);
            }
        }
        
        internal static string Salvar_alteracoes {
            get {
                return ResourceManager.GetString("Salvar_alteracoes", resourceCulture);
            }
        }
        
        internal static string Salvar_Arquivo {
            get {
                return ResourceManager.GetString("Salvar_Arquivo", resourceCulture);
            }
        }
        
        internal static string Salvar_Arquivo_Como {
            get {
                return ResourceManager.GetString("Salvar_Arquivo_Como", resourceCulture);
            }
        }
        
        internal static string Salvar_Arquivo_Como_ML {
            get {
                return ResourceManager.GetString("Salvar_Arquivo_Como_ML", resourceCulture);
            }
        }
        
        internal static string Salvar_Arquivo_ML {
            get {
                return ResourceManager.GetString("Salvar_Arquivo_ML", resourceCulture);
            }
        }
        
        internal static string Salvar_Arquivos {
            get {
                return ResourceManager.GetString("Salvar_Arquivos", resourceCulture);
            }
        }
        
        internal static string Salvar_Arquivos_ML {
            get {
                return ResourceManager.GetString("Salvar_Arquivos_ML", resourceCulture);
            }
        }
        
        internal static string Salvar_como {
            get {
                return ResourceManager.GetString("Salvar_como", resourceCulture);
            }
        }
        
        internal static string Salvar_como_ML {
            get {
                return ResourceManager.GetString("Salvar_como_ML", resourceCulture);
            }
        }
        
        internal static string Salvar_Imagem {
            get {
                return ResourceManager.GetString("Salvar_Imagem", resourceCulture);
            }
        }
        
        internal static string Salvar_Lote {
            get {
                return ResourceManager.GetString("Salvar_Lote", resourceCulture);
            }
        }
        
        internal static string Salvar_Lote_como {
            get {
                return ResourceManager.GetString("Salvar_Lote_como", resourceCulture);
            }
        }
        
        internal static string Salvar_Modelo_Como_ML {
            get {
                return ResourceManager.GetString("Salvar_Modelo_Como_ML", resourceCulture);
            }
        }
        
        internal static string Salvar_Modelo_ML {
            get {
                return ResourceManager.GetString("Salvar_Modelo_ML", resourceCulture);
            }
        }
        
        internal static string Salvar_Modelo_no_Banco {
            get {
                return ResourceManager.GetString("Salvar_Modelo_no_Banco", resourceCulture);
            }
        }
        
        internal static string Salvar_Modelo_no_Banco_como {
            get {
                return ResourceManager.GetString("Salvar_Modelo_no_Banco_como", resourceCulture);
            }
        }
        
        internal static string Salvar_no_Banco {
            get {
                return ResourceManager.GetString("Salvar_no_Banco", resourceCulture);
            }
        }
        
        internal static string Salvar_no_Banco_Como {
            get {
                return ResourceManager.GetString("Salvar_no_Banco_Como", resourceCulture);
            }
        }
        
        internal static string Salvar_no_Banco_Como_Mini {
            get {
                return ResourceManager.GetString("Salvar_no_Banco_Como_Mini", resourceCulture);
            }
        }
        
        internal static string Salvar_no_Banco_Como_ML {
            get {
                return ResourceManager.GetString("Salvar_no_Banco_Como_ML", resourceCulture);
            }
        }
        
        internal static string Salvar_no_Banco_de_Dados {
            get {
                return ResourceManager.GetString("Salvar_no_Banco_de_Dados", resourceCulture);
            }
        }
        
        internal static string Salvar_no_Banco_Mini {
            get {
                return ResourceManager.GetString("Salvar_no_Banco_Mini", resourceCulture);
            }
        }
        
        internal static string Salvar_no_Banco_ML {
            get {
                return ResourceManager.GetString("Salvar_no_Banco_ML", resourceCulture);
            }
        }
        
        internal static string Salvar_Pesquisa_Visual {
            get {
                return ResourceManager.GetString("Salvar_Pesquisa_Visual", resourceCulture);
            }
        }
        
        internal static string Salvos {
            get {
                return ResourceManager.GetString("Salvos", resourceCulture);
            }
        }
        
        internal static string Schema {
            get {
                return ResourceManager.GetString("Schema", resourceCulture);
            }
        }
        
        internal static string Schema_Invalido {
            get {
                return ResourceManager.GetString("Schema_Invalido", resourceCulture);
            }
        }
        
        internal static string Script {
            get {
                return ResourceManager.GetString("Script", resourceCulture);
            }
        }
        
        internal static string Segmentacao {
            get {
                return ResourceManager.GetString("Segmentacao", resourceCulture);
            }
        }
        
        internal static string Segmentacao_do_Caso {
            get {
                return ResourceManager.GetString("Segmentacao_do_Caso", resourceCulture);
            }
        }
        
        internal static string Segmentacao_dos_Dados {
            get {
                return ResourceManager.GetString("Segmentacao_dos_Dados", resourceCulture);
            }
        }
        
        internal static string Segmentacao_dos_Dados_ML {
            get {
                return ResourceManager.GetString("Segmentacao_dos_Dados_ML", resourceCulture);
            }
        }
        
        internal static string Seguidor {
            get {
                return ResourceManager.GetString("Seguidor", resourceCulture);
            }
        }
        
        internal static string Seguidor_a_ {
            get {
                return ResourceManager.GetString("Seguidor(a)", resourceCulture);
            }
        }
        
        internal static string Seguidores {
            get {
                return ResourceManager.GetString("Seguidores", resourceCulture);
            }
        }
        
        internal static string Seguindo {
            get {
                return ResourceManager.GetString("Seguindo", resourceCulture);
            }
        }
        
        internal static string Segunda_feira {
            get {
                return ResourceManager.GetString("Segunda_feira", resourceCulture);
            }
        }
        
        internal static string Segunda_periferia {
            get {
                return ResourceManager.GetString("Segunda_periferia", resourceCulture);
            }
        }
        
        internal static string SegundaFeira {
            get {
                return ResourceManager.GetString("SegundaFeira", resourceCulture);
            }
        }
    }
}
