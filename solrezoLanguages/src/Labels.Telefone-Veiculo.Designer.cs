namespace _solrezo.Languages {
    internal partial class Labels {
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Telefone do Funcionario Responsavel.
        /// </summary>
        internal static string Telefone_do_Funcionario_Responsavel {
            get {
                return ResourceManager.GetString("Telefone_do_Funcionario_Responsavel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Telefone DP.
        /// </summary>
        internal static string Telefone_DP {
            get {
                return ResourceManager.GetString("Telefone_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Telefones.
        /// </summary>
        internal static string Telefones {
            get {
                return ResourceManager.GetString("Telefones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Telegram.
        /// </summary>
        internal static string Telegram {
            get {
                return ResourceManager.GetString("Telegram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Temas.
        /// </summary>
        internal static string Temas {
            get {
                return ResourceManager.GetString("Temas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo.
        /// </summary>
        internal static string Tempo {
            get {
                return ResourceManager.GetString("Tempo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo de Execução.
        /// </summary>
        internal static string Tempo_de_Execucao {
            get {
                return ResourceManager.GetString("Tempo_de_Execucao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo de Execução DP.
        /// </summary>
        internal static string Tempo_de_Execucao_DP {
            get {
                return ResourceManager.GetString("Tempo_de_Execucao_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo entre os frames MS.
        /// </summary>
        internal static string Tempo_entre_os_frames_MS {
            get {
                return ResourceManager.GetString("Tempo_entre_os_frames_MS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo Estimado de Conclusão DP.
        /// </summary>
        internal static string Tempo_Estimado_de_Conclusao_DP {
            get {
                return ResourceManager.GetString("Tempo_Estimado_de_Conclusao_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo Estimado de Execução.
        /// </summary>
        internal static string Tempo_Estimado_de_Execucao {
            get {
                return ResourceManager.GetString("Tempo_Estimado_de_Execucao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo Medio de Execução.
        /// </summary>
        internal static string Tempo_Medio_de_Execucao {
            get {
                return ResourceManager.GetString("Tempo_Medio_de_Execucao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo Restante.
        /// </summary>
        internal static string Tempo_Restante {
            get {
                return ResourceManager.GetString("Tempo_Restante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo Restante DP.
        /// </summary>
        internal static string Tempo_Restante_DP {
            get {
                return ResourceManager.GetString("Tempo_Restante_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tempo Total.
        /// </summary>
        internal static string Tempo_Total {
            get {
                return ResourceManager.GetString("Tempo_Total", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Temporario.
        /// </summary>
        internal static string Temporario {
            get {
                return ResourceManager.GetString("Temporario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tentativas.
        /// </summary>
        internal static string Tentativas {
            get {
                return ResourceManager.GetString("Tentativas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Terça-feira.
        /// </summary>
        internal static string Terca_feira {
            get {
                return ResourceManager.GetString("Terca_feira", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de TercaFeira.
        /// </summary>
        internal static string TercaFeira {
            get {
                return ResourceManager.GetString("TercaFeira", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Termina com.
        /// </summary>
        internal static string Termina_com {
            get {
                return ResourceManager.GetString("Termina_com", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Terminacoes.
        /// </summary>
        internal static string Terminacoes {
            get {
                return ResourceManager.GetString("Terminacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Termino em.
        /// </summary>
        internal static string Termino_em {
            get {
                return ResourceManager.GetString("Termino_em", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Testar.
        /// </summary>
        internal static string Testar {
            get {
                return ResourceManager.GetString("Testar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Testar Conexão.
        /// </summary>
        internal static string Testar_Conexao {
            get {
                return ResourceManager.GetString("Testar_Conexao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Testar Requisição.
        /// </summary>
        internal static string Testar_Requisicao {
            get {
                return ResourceManager.GetString("Testar_Requisicao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Texto.
        /// </summary>
        internal static string Texto {
            get {
                return ResourceManager.GetString("Texto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Texto de Descricao.
        /// </summary>
        internal static string Texto_de_Descricao {
            get {
                return ResourceManager.GetString("Texto_de_Descricao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Texto Marca Dagua ML.
        /// </summary>
        internal static string Texto_Marca_Dagua_ML {
            get {
                return ResourceManager.GetString("Texto_Marca_Dagua_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Texto separador das colunas.
        /// </summary>
        internal static string Texto_separador_das_colunas {
            get {
                return ResourceManager.GetString("Texto_separador_das_colunas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Textos.
        /// </summary>
        internal static string Textos {
            get {
                return ResourceManager.GetString("Textos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de TikTok.
        /// </summary>
        internal static string TikTok {
            get {
                return ResourceManager.GetString("TikTok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tio.
        /// </summary>
        internal static string Tio {
            get {
                return ResourceManager.GetString("Tio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo.
        /// </summary>
        internal static string Tipo {
            get {
                return ResourceManager.GetString("Tipo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Contato.
        /// </summary>
        internal static string Tipo_Contato {
            get {
                return ResourceManager.GetString("Tipo_Contato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Conta.
        /// </summary>
        internal static string Tipo_de_Conta {
            get {
                return ResourceManager.GetString("Tipo_de_Conta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Contrato DP.
        /// </summary>
        internal static string Tipo_de_Contrato_DP {
            get {
                return ResourceManager.GetString("Tipo_de_Contrato_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Destaque.
        /// </summary>
        internal static string Tipo_de_Destaque {
            get {
                return ResourceManager.GetString("Tipo_de_Destaque", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Documento.
        /// </summary>
        internal static string Tipo_de_Documento {
            get {
                return ResourceManager.GetString("Tipo_de_Documento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Entidade.
        /// </summary>
        internal static string Tipo_de_Entidade {
            get {
                return ResourceManager.GetString("Tipo_de_Entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Equipe.
        /// </summary>
        internal static string Tipo_de_Equipe {
            get {
                return ResourceManager.GetString("Tipo_de_Equipe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Fonte.
        /// </summary>
        internal static string Tipo_de_Fonte {
            get {
                return ResourceManager.GetString("Tipo_de_Fonte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Gateway.
        /// </summary>
        internal static string Tipo_de_Gateway {
            get {
                return ResourceManager.GetString("Tipo_de_Gateway", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Gateway DP.
        /// </summary>
        internal static string Tipo_de_Gateway_DP {
            get {
                return ResourceManager.GetString("Tipo_de_Gateway_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Grafico.
        /// </summary>
        internal static string Tipo_de_Grafico {
            get {
                return ResourceManager.GetString("Tipo_de_Grafico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Lancamento.
        /// </summary>
        internal static string Tipo_de_Lancamento {
            get {
                return ResourceManager.GetString("Tipo_de_Lancamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Ligacao.
        /// </summary>
        internal static string Tipo_de_Ligacao {
            get {
                return ResourceManager.GetString("Tipo_de_Ligacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Linha.
        /// </summary>
        internal static string Tipo_de_Linha {
            get {
                return ResourceManager.GetString("Tipo_de_Linha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Linha de Tendencia.
        /// </summary>
        internal static string Tipo_de_Linha_de_Tendencia {
            get {
                return ResourceManager.GetString("Tipo_de_Linha_de_Tendencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Modelo.
        /// </summary>
        internal static string Tipo_de_Modelo {
            get {
                return ResourceManager.GetString("Tipo_de_Modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Modelo DP.
        /// </summary>
        internal static string Tipo_de_Modelo_DP {
            get {
                return ResourceManager.GetString("Tipo_de_Modelo_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Objeto DP.
        /// </summary>
        internal static string Tipo_de_Objeto_DP {
            get {
                return ResourceManager.GetString("Tipo_de_Objeto_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Pesquisa.
        /// </summary>
        internal static string Tipo_de_Pesquisa {
            get {
                return ResourceManager.GetString("Tipo_de_Pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Seleção.
        /// </summary>
        internal static string Tipo_de_Selecao {
            get {
                return ResourceManager.GetString("Tipo_de_Selecao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Tarefa.
        /// </summary>
        internal static string Tipo_de_Tarefa {
            get {
                return ResourceManager.GetString("Tipo_de_Tarefa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Tarefa DP.
        /// </summary>
        internal static string Tipo_de_Tarefa_DP {
            get {
                return ResourceManager.GetString("Tipo_de_Tarefa_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo de Transporte.
        /// </summary>
        internal static string Tipo_de_Transporte {
            get {
                return ResourceManager.GetString("Tipo_de_Transporte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo Trim.
        /// </summary>
        internal static string Tipo_de_Trim {
            get {
                return ResourceManager.GetString("Tipo_de_Trim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo do Banco de Dados.
        /// </summary>
        internal static string Tipo_do_Banco_de_Dados {
            get {
                return ResourceManager.GetString("Tipo_do_Banco_de_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo do Documento.
        /// </summary>
        internal static string Tipo_do_Documento {
            get {
                return ResourceManager.GetString("Tipo_do_Documento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo do Objeto.
        /// </summary>
        internal static string Tipo_do_Objeto {
            get {
                return ResourceManager.GetString("Tipo_do_Objeto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo DP.
        /// </summary>
        internal static string Tipo_DP {
            get {
                return ResourceManager.GetString("Tipo_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo Semantico.
        /// </summary>
        internal static string Tipo_Semantico {
            get {
                return ResourceManager.GetString("Tipo_Semantico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipo Semantico DP.
        /// </summary>
        internal static string Tipo_Semantico_DP {
            get {
                return ResourceManager.GetString("Tipo_Semantico_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Conta.
        /// </summary>
        internal static string Tipos_de_Conta {
            get {
                return ResourceManager.GetString("Tipos_de_Conta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Documento.
        /// </summary>
        internal static string Tipos_de_Documento {
            get {
                return ResourceManager.GetString("Tipos_de_Documento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Documento ML.
        /// </summary>
        internal static string Tipos_de_Documento_ML {
            get {
                return ResourceManager.GetString("Tipos_de_Documento_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Documentos.
        /// </summary>
        internal static string Tipos_de_Documentos {
            get {
                return ResourceManager.GetString("Tipos_de_Documentos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Entidade.
        /// </summary>
        internal static string Tipos_de_Entidade {
            get {
                return ResourceManager.GetString("Tipos_de_Entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Entidades Ligadas.
        /// </summary>
        internal static string Tipos_de_Entidades_Ligadas {
            get {
                return ResourceManager.GetString("Tipos_de_Entidades_Ligadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Entidades Ligadas ML.
        /// </summary>
        internal static string Tipos_de_Entidades_Ligadas_ML {
            get {
                return ResourceManager.GetString("Tipos_de_Entidades_Ligadas_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Grafico.
        /// </summary>
        internal static string Tipos_de_Grafico {
            get {
                return ResourceManager.GetString("Tipos_de_Grafico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Ligacao.
        /// </summary>
        internal static string Tipos_de_Ligacao {
            get {
                return ResourceManager.GetString("Tipos_de_Ligacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Ligacoes.
        /// </summary>
        internal static string Tipos_de_Ligacoes {
            get {
                return ResourceManager.GetString("Tipos_de_Ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Ligacoes ML.
        /// </summary>
        internal static string Tipos_de_Ligacoes_ML {
            get {
                return ResourceManager.GetString("Tipos_de_Ligacoes_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tipos de Mapa.
        /// </summary>
        internal static string Tipos_de_Mapa {
            get {
                return ResourceManager.GetString("Tipos_de_Mapa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Titular de Conta.
        /// </summary>
        internal static string Titular_de_Conta {
            get {
                return ResourceManager.GetString("Titular_de_Conta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Titulo.
        /// </summary>
        internal static string Titulo {
            get {
                return ResourceManager.GetString("Titulo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Titulo do Grafico.
        /// </summary>
        internal static string Titulo_do_Grafico {
            get {
                return ResourceManager.GetString("Titulo_do_Grafico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todas.
        /// </summary>
        internal static string Todas {
            get {
                return ResourceManager.GetString("Todas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todas as entidades.
        /// </summary>
        internal static string Todas_as_entidades {
            get {
                return ResourceManager.GetString("Todas_as_entidades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todas as Ferramentas.
        /// </summary>
        internal static string Todas_as_Ferramentas {
            get {
                return ResourceManager.GetString("Todas_as_Ferramentas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todas as ligacoes.
        /// </summary>
        internal static string Todas_as_ligacoes {
            get {
                return ResourceManager.GetString("Todas_as_ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todas as Tarefas.
        /// </summary>
        internal static string Todas_as_Tarefas {
            get {
                return ResourceManager.GetString("Todas_as_Tarefas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todas Entidades.
        /// </summary>
        internal static string Todas_Entidades {
            get {
                return ResourceManager.GetString("Todas_Entidades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todas Ligacoes.
        /// </summary>
        internal static string Todas_Ligacoes {
            get {
                return ResourceManager.GetString("Todas_Ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todos.
        /// </summary>
        internal static string Todos {
            get {
                return ResourceManager.GetString("Todos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todos os Arquivos.
        /// </summary>
        internal static string Todos_os_Arquivos {
            get {
                return ResourceManager.GetString("Todos_os_Arquivos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todos os Casos.
        /// </summary>
        internal static string Todos_os_Casos {
            get {
                return ResourceManager.GetString("Todos_os_Casos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Todos os Usuarios.
        /// </summary>
        internal static string Todos_os_Usuarios {
            get {
                return ResourceManager.GetString("Todos_os_Usuarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Token.
        /// </summary>
        internal static string Token {
            get {
                return ResourceManager.GetString("Token", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tons pastel claro.
        /// </summary>
        internal static string Tons_pastel_claro {
            get {
                return ResourceManager.GetString("Tons_pastel_claro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tons pastel escuro.
        /// </summary>
        internal static string Tons_pastel_escuro {
            get {
                return ResourceManager.GetString("Tons_pastel_escuro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tornar privado.
        /// </summary>
        internal static string Tornar_privado {
            get {
                return ResourceManager.GetString("Tornar_privado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tornar publico.
        /// </summary>
        internal static string Tornar_publico {
            get {
                return ResourceManager.GetString("Tornar_publico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tornar publico e editavel.
        /// </summary>
        internal static string Tornar_publico_e_editavel {
            get {
                return ResourceManager.GetString("Tornar_publico_e_editavel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tornar publico e nao editavel.
        /// </summary>
        internal static string Tornar_publico_e_nao_editavel {
            get {
                return ResourceManager.GetString("Tornar_publico_e_nao_editavel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total.
        /// </summary>
        internal static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de arquivos analisados DP.
        /// </summary>
        internal static string Total_de_arquivos_analisados_DP {
            get {
                return ResourceManager.GetString("Total_de_arquivos_analisados_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de arquivos com faces DP.
        /// </summary>
        internal static string Total_de_arquivos_com_faces_DP {
            get {
                return ResourceManager.GetString("Total_de_arquivos_com_faces_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de arquivos com objetos DP.
        /// </summary>
        internal static string Total_de_arquivos_com_objetos_DP {
            get {
                return ResourceManager.GetString("Total_de_arquivos_com_objetos_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de arquivos DP.
        /// </summary>
        internal static string Total_de_arquivos_DP {
            get {
                return ResourceManager.GetString("Total_de_arquivos_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de Casos.
        /// </summary>
        internal static string Total_de_Casos {
            get {
                return ResourceManager.GetString("Total_de_Casos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de entidades DP.
        /// </summary>
        internal static string Total_de_entidades_DP {
            get {
                return ResourceManager.GetString("Total_de_entidades_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de Entradas.
        /// </summary>
        internal static string Total_de_Entradas {
            get {
                return ResourceManager.GetString("Total_de_Entradas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de Entradas-Saidas.
        /// </summary>
        internal static string Total_de_Entradas_Saidas {
            get {
                return ResourceManager.GetString("Total_de_Entradas_Saidas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de Envolvidos no Caso.
        /// </summary>
        internal static string Total_de_Envolvidos_no_Caso {
            get {
                return ResourceManager.GetString("Total_de_Envolvidos_no_Caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de faces encontradas DP.
        /// </summary>
        internal static string Total_de_faces_encontradas_DP {
            get {
                return ResourceManager.GetString("Total_de_faces_encontradas_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de Licenças.
        /// </summary>
        internal static string Total_de_Licencas {
            get {
                return ResourceManager.GetString("Total_de_Licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de ligacoes DP.
        /// </summary>
        internal static string Total_de_ligacoes_DP {
            get {
                return ResourceManager.GetString("Total_de_ligacoes_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de objetos encontrados DP.
        /// </summary>
        internal static string Total_de_objetos_encontrados_DP {
            get {
                return ResourceManager.GetString("Total_de_objetos_encontrados_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de Registros.
        /// </summary>
        internal static string Total_de_Registros {
            get {
                return ResourceManager.GetString("Total_de_Registros", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de Saidas.
        /// </summary>
        internal static string Total_de_Saidas {
            get {
                return ResourceManager.GetString("Total_de_Saidas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de Tarefas.
        /// </summary>
        internal static string Total_de_Tarefas {
            get {
                return ResourceManager.GetString("Total_de_Tarefas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total de Usuarios.
        /// </summary>
        internal static string Total_de_Usuarios {
            get {
                return ResourceManager.GetString("Total_de_Usuarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Total DP.
        /// </summary>
        internal static string Total_DP {
            get {
                return ResourceManager.GetString("Total_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Touro.
        /// </summary>
        internal static string Touro {
            get {
                return ResourceManager.GetString("Touro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Trabalho.
        /// </summary>
        internal static string Trabalho {
            get {
                return ResourceManager.GetString("Trabalho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Trabalhou-Trabalha.
        /// </summary>
        internal static string Trabalhou_Trabalha {
            get {
                return ResourceManager.GetString("Trabalhou_Trabalha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Transacao Financeira.
        /// </summary>
        internal static string Transacao_Financeira {
            get {
                return ResourceManager.GetString("Transacao_Financeira", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Transacoes com Origem-Destino.
        /// </summary>
        internal static string Transacoes_com_Origem_Destino {
            get {
                return ResourceManager.GetString("Transacoes_com_Origem_Destino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Transacoes Financeiras.
        /// </summary>
        internal static string Transacoes_Financeiras {
            get {
                return ResourceManager.GetString("Transacoes_Financeiras", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Transacoes para Analise de Vinculos ML.
        /// </summary>
        internal static string Transacoes_para_Analise_de_Vinculos_ML {
            get {
                return ResourceManager.GetString("Transacoes_para_Analise_de_Vinculos_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Transacoes para Grafico ML.
        /// </summary>
        internal static string Transacoes_para_Grafico_ML {
            get {
                return ResourceManager.GetString("Transacoes_para_Grafico_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Transacoes para Padroes Temporais ML.
        /// </summary>
        internal static string Transacoes_para_Padroes_Temporais_ML {
            get {
                return ResourceManager.GetString("Transacoes_para_Padroes_Temporais_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Transformar o arquivo em um novo modelo Caseboard.
        /// </summary>
        internal static string Transformar_o_arquivo_em_um_novo_modelo_Caseboard {
            get {
                return ResourceManager.GetString("Transformar_o_arquivo_em_um_novo_modelo_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Trazer para Frente.
        /// </summary>
        internal static string Trazer_para_Frente {
            get {
                return ResourceManager.GetString("Trazer_para_Frente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Trazer para Frente ML.
        /// </summary>
        internal static string Trazer_para_Frente_ML {
            get {
                return ResourceManager.GetString("Trazer_para_Frente_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Treino.
        /// </summary>
        internal static string Treino {
            get {
                return ResourceManager.GetString("Treino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Triangulo.
        /// </summary>
        internal static string Triangulo {
            get {
                return ResourceManager.GetString("Triangulo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Trimestre.
        /// </summary>
        internal static string Trimestre {
            get {
                return ResourceManager.GetString("Trimestre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de TrimestreAno.
        /// </summary>
        internal static string TrimestreAno {
            get {
                return ResourceManager.GetString("TrimestreAno", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Trocar de Usuario ML.
        /// </summary>
        internal static string Trocar_de_Usuario_ML {
            get {
                return ResourceManager.GetString("Trocar_de_Usuario_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Trocar Usuario.
        /// </summary>
        internal static string Trocar_Usuario {
            get {
                return ResourceManager.GetString("Trocar_Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Trocar Usuario da Tarefa.
        /// </summary>
        internal static string Trocar_Usuario_da_Tarefa {
            get {
                return ResourceManager.GetString("Trocar_Usuario_da_Tarefa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Truncar.
        /// </summary>
        internal static string Truncar {
            get {
                return ResourceManager.GetString("Truncar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tudo.
        /// </summary>
        internal static string Tudo {
            get {
                return ResourceManager.GetString("Tudo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de TUDO EM MAIUSCULAS.
        /// </summary>
        internal static string TUDO_EM_MAIUSCULAS {
            get {
                return ResourceManager.GetString("TUDO_EM_MAIUSCULAS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de tudo em minusculas.
        /// </summary>
        internal static string tudo_em_minusculas {
            get {
                return ResourceManager.GetString("tudo_em_minusculas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Tweets.
        /// </summary>
        internal static string Tweets {
            get {
                return ResourceManager.GetString("Tweets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Twitter.
        /// </summary>
        internal static string Twitter {
            get {
                return ResourceManager.GetString("Twitter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de TXT.
        /// </summary>
        internal static string TXT {
            get {
                return ResourceManager.GetString("TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Uber.
        /// </summary>
        internal static string Uber {
            get {
                return ResourceManager.GetString("Uber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de UF.
        /// </summary>
        internal static string UF {
            get {
                return ResourceManager.GetString("UF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ult Atividade.
        /// </summary>
        internal static string Ult_Atividade {
            get {
                return ResourceManager.GetString("Ult_Atividade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima Alteracao.
        /// </summary>
        internal static string Ultima_Alteracao {
            get {
                return ResourceManager.GetString("Ultima_Alteracao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima Alteracao DP.
        /// </summary>
        internal static string Ultima_Alteracao_DP {
            get {
                return ResourceManager.GetString("Ultima_Alteracao_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima atividade.
        /// </summary>
        internal static string Ultima_atividade {
            get {
                return ResourceManager.GetString("Ultima_atividade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima Atividade abv.
        /// </summary>
        internal static string Ultima_Atividade_abv {
            get {
                return ResourceManager.GetString("Ultima_Atividade_abv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima conexao automatica.
        /// </summary>
        internal static string Ultima_conexa_automatica {
            get {
                return ResourceManager.GetString("Ultima_conexa_automatica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima conexao automatica ABV.
        /// </summary>
        internal static string Ultima_conexa_automatica_ABV {
            get {
                return ResourceManager.GetString("Ultima_conexa_automatica_ABV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima conexao.
        /// </summary>
        internal static string Ultima_conexao {
            get {
                return ResourceManager.GetString("Ultima_conexao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima conexao ABV.
        /// </summary>
        internal static string Ultima_conexao_ABV {
            get {
                return ResourceManager.GetString("Ultima_conexao_ABV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima Mensagem.
        /// </summary>
        internal static string Ultima_Mensagem {
            get {
                return ResourceManager.GetString("Ultima_Mensagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima Sincronizacao.
        /// </summary>
        internal static string Ultima_Sincronizacao {
            get {
                return ResourceManager.GetString("Ultima_Sincronizacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima Verificacao.
        /// </summary>
        internal static string Ultima_Verificacao {
            get {
                return ResourceManager.GetString("Ultima_Verificacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultima Visita.
        /// </summary>
        internal static string Ultima_Visita {
            get {
                return ResourceManager.GetString("Ultima_Visita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultimo Acesso.
        /// </summary>
        internal static string Ultimo_Acesso {
            get {
                return ResourceManager.GetString("Ultimo_Acesso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultimo Checkin.
        /// </summary>
        internal static string Ultimo_Checkin {
            get {
                return ResourceManager.GetString("Ultimo_Checkin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultimo Contato.
        /// </summary>
        internal static string Ultimo_Contato {
            get {
                return ResourceManager.GetString("Ultimo_Contato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultimos 30 Dias.
        /// </summary>
        internal static string Ultimos_30_Dias {
            get {
                return ResourceManager.GetString("Ultimos_30_Dias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Ultimos 7 Dias.
        /// </summary>
        internal static string Ultimos_7_Dias {
            get {
                return ResourceManager.GetString("Ultimos_7_Dias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Uniao.
        /// </summary>
        internal static string Uniao {
            get {
                return ResourceManager.GetString("Uniao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Unica.
        /// </summary>
        internal static string Unica {
            get {
                return ResourceManager.GetString("Unica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Unica com soma.
        /// </summary>
        internal static string Unica_com_soma {
            get {
                return ResourceManager.GetString("Unica_com_soma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Unir colunas.
        /// </summary>
        internal static string Unir_colunas {
            get {
                return ResourceManager.GetString("Unir_colunas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de URL.
        /// </summary>
        internal static string URL {
            get {
                return ResourceManager.GetString("URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de URL Params.
        /// </summary>
        internal static string URL_Params {
            get {
                return ResourceManager.GetString("URL_Params", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Url Perfil.
        /// </summary>
        internal static string Url_Perfil {
            get {
                return ResourceManager.GetString("Url_Perfil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Uruguaio.
        /// </summary>
        internal static string Uruguaio {
            get {
                return ResourceManager.GetString("Uruguaio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usar dados do conjunto.
        /// </summary>
        internal static string Usar_dados_do_conjunto {
            get {
                return ResourceManager.GetString("Usar_dados_do_conjunto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usar Entidade.
        /// </summary>
        internal static string Usar_Entidade {
            get {
                return ResourceManager.GetString("Usar_Entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usar etiqueta padrao.
        /// </summary>
        internal static string Usar_etiqueta_padrao {
            get {
                return ResourceManager.GetString("Usar_etiqueta_padrao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usar idioma do Windows.
        /// </summary>
        internal static string Usar_idioma_do_Windows {
            get {
                return ResourceManager.GetString("Usar_idioma_do_Windows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usar Ligacao.
        /// </summary>
        internal static string Usar_Ligacao {
            get {
                return ResourceManager.GetString("Usar_Ligacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usar Proxy.
        /// </summary>
        internal static string Usar_Proxy {
            get {
                return ResourceManager.GetString("Usar_Proxy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usar Seguranca Integrada.
        /// </summary>
        internal static string Usar_Seguranca_Integrada {
            get {
                return ResourceManager.GetString("Usar_Seguranca_Integrada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario.
        /// </summary>
        internal static string Usuario {
            get {
                return ResourceManager.GetString("Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario Active Directory.
        /// </summary>
        internal static string Usuario_Active_Directory {
            get {
                return ResourceManager.GetString("Usuario_Active_Directory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario Caseboard.
        /// </summary>
        internal static string Usuario_Caseboard {
            get {
                return ResourceManager.GetString("Usuario_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario Colab.
        /// </summary>
        internal static string Usuario_Colab {
            get {
                return ResourceManager.GetString("Usuario_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario da Carga.
        /// </summary>
        internal static string Usuario_da_Carga {
            get {
                return ResourceManager.GetString("Usuario_da_Carga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario de Alteracao.
        /// </summary>
        internal static string Usuario_de_Alteracao {
            get {
                return ResourceManager.GetString("Usuario_de_Alteracao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario de Criacao.
        /// </summary>
        internal static string Usuario_de_Criacao {
            get {
                return ResourceManager.GetString("Usuario_de_Criacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario DP.
        /// </summary>
        internal static string Usuario_DP {
            get {
                return ResourceManager.GetString("Usuario_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario mais ativo.
        /// </summary>
        internal static string Usuario_mais_ativo {
            get {
                return ResourceManager.GetString("Usuario_mais_ativo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario Messenger.
        /// </summary>
        internal static string Usuario_Messenger {
            get {
                return ResourceManager.GetString("Usuario_Messenger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario Proprietario.
        /// </summary>
        internal static string Usuario_Proprietario {
            get {
                return ResourceManager.GetString("Usuario_Proprietario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario Solicitante DP.
        /// </summary>
        internal static string Usuario_Solicitante_DP {
            get {
                return ResourceManager.GetString("Usuario_Solicitante_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario Tarefa.
        /// </summary>
        internal static string Usuario_Tarefa {
            get {
                return ResourceManager.GetString("Usuario_Tarefa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuario e obrigatorio.
        /// </summary>
        internal static string UsuarioObrigatorio {
            get {
                return ResourceManager.GetString("UsuarioObrigatorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuarios.
        /// </summary>
        internal static string Usuarios {
            get {
                return ResourceManager.GetString("Usuarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuarios Caseboard Local.
        /// </summary>
        internal static string Usuarios_Caseboard_Local {
            get {
                return ResourceManager.GetString("Usuarios_Caseboard_Local", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuarios Colab.
        /// </summary>
        internal static string Usuarios_Colab {
            get {
                return ResourceManager.GetString("Usuarios_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuarios Colab ML.
        /// </summary>
        internal static string Usuarios_Colab_ML {
            get {
                return ResourceManager.GetString("Usuarios_Colab_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuarios da Equipe.
        /// </summary>
        internal static string Usuarios_da_Equipe {
            get {
                return ResourceManager.GetString("Usuarios_da_Equipe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuarios da Requisicao.
        /// </summary>
        internal static string Usuarios_da_Requisicao {
            get {
                return ResourceManager.GetString("Usuarios_da_Requisicao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuarios de P0.
        /// </summary>
        internal static string Usuarios_de_P0 {
            get {
                return ResourceManager.GetString("Usuarios_de_P0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Usuarios do Servidor.
        /// </summary>
        internal static string Usuarios_do_Servidor {
            get {
                return ResourceManager.GetString("Usuarios_do_Servidor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Utilizar DSN Data Source Name.
        /// </summary>
        internal static string Utilizar_DSN_Data_Source_Name {
            get {
                return ResourceManager.GetString("Utilizar_DSN_Data_Source_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Validade.
        /// </summary>
        internal static string Validade {
            get {
                return ResourceManager.GetString("Validade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Validade da Licenca DP.
        /// </summary>
        internal static string Validade_da_Licenca_DP {
            get {
                return ResourceManager.GetString("Validade_da_Licenca_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Validade (dias).
        /// </summary>
        internal static string Validade_DIAS {
            get {
                return ResourceManager.GetString("Validade_DIAS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Validar.
        /// </summary>
        internal static string Validar {
            get {
                return ResourceManager.GetString("Validar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Validar Integridade.
        /// </summary>
        internal static string Validar_Integridade {
            get {
                return ResourceManager.GetString("Validar_Integridade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Validar Modelo.
        /// </summary>
        internal static string Validar_Modelo {
            get {
                return ResourceManager.GetString("Validar_Modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Validar Semantica ML.
        /// </summary>
        internal static string Validar_Semantica_ML {
            get {
                return ResourceManager.GetString("Validar_Semantica_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Validar Tipos Semanticos ML.
        /// </summary>
        internal static string Validar_Tipos_Semanticos_ML {
            get {
                return ResourceManager.GetString("Validar_Tipos_Semanticos_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valido.
        /// </summary>
        internal static string Valido {
            get {
                return ResourceManager.GetString("Valido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor.
        /// </summary>
        internal static string Valor {
            get {
                return ResourceManager.GetString("Valor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor 1.
        /// </summary>
        internal static string Valor_1 {
            get {
                return ResourceManager.GetString("Valor_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor 2.
        /// </summary>
        internal static string Valor_2 {
            get {
                return ResourceManager.GetString("Valor_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor da Pesquisa.
        /// </summary>
        internal static string Valor_da_Pesquisa {
            get {
                return ResourceManager.GetString("Valor_da_Pesquisa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor da Renda .
        /// </summary>
        internal static string Valor_da_Renda {
            get {
                return ResourceManager.GetString("Valor_da_Renda", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor da Transacao.
        /// </summary>
        internal static string Valor_da_Transacao {
            get {
                return ResourceManager.GetString("Valor_da_Transacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor do Parametro.
        /// </summary>
        internal static string Valor_do_Parametro {
            get {
                return ResourceManager.GetString("Valor_do_Parametro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor do Saldo.
        /// </summary>
        internal static string Valor_do_Saldo {
            get {
                return ResourceManager.GetString("Valor_do_Saldo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor DP.
        /// </summary>
        internal static string Valor_DP {
            get {
                return ResourceManager.GetString("Valor_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Valor Inicial.
        /// </summary>
        internal static string Valor_Inicial {
            get {
                return ResourceManager.GetString("Valor_Inicial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de valor_numerico.
        /// </summary>
        internal static string valor_numerico {
            get {
                return ResourceManager.GetString("valor_numerico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Variancia.
        /// </summary>
        internal static string Variancia {
            get {
                return ResourceManager.GetString("Variancia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Variaveis.
        /// </summary>
        internal static string Variaveis {
            get {
                return ResourceManager.GetString("Variaveis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Variaveis de Ambiente.
        /// </summary>
        internal static string Variaveis_de_Ambiente {
            get {
                return ResourceManager.GetString("Variaveis_de_Ambiente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Vazio em.
        /// </summary>
        internal static string Vazio_EM {
            get {
                return ResourceManager.GetString("Vazio_EM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres de localização de Veiculo.
        /// </summary>
        internal static string Veiculo {
            get {
                return ResourceManager.GetString("Veiculo", resourceCulture);
            }
        }
    }
}
