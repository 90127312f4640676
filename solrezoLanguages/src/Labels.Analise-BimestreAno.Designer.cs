namespace _solrezo.Languages {
    internal partial class Labels {

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Analise.
        /// </summary>
        internal static string Analise {
            get {
                return ResourceManager.GetString("Analise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Análise de Cluster ML.
        /// </summary>
        internal static string Analise_de_Cluster_ML {
            get {
                return ResourceManager.GetString("Analise_de_Cluster_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Análise de Dados.
        /// </summary>
        internal static string Analise_de_Dados {
            get {
                return ResourceManager.GetString("Analise_de_Dados", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Análise de Vínculos.
        /// </summary>
        internal static string Analise_de_Vinculos {
            get {
                return ResourceManager.GetString("Analise_de_Vinculos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Análise de Vínculos com Origem/Destino.
        /// </summary>
        internal static string Analise_de_Vinculos_com_Origem_Destino {
            get {
                return ResourceManager.GetString("Analise_de_Vinculos_com_Origem_Destino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Análise de Vínculos ML.
        /// </summary>
        internal static string Analise_de_Vinculos_ML {
            get {
                return ResourceManager.GetString("Analise_de_Vinculos_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Android.
        /// </summary>
        internal static string Android {
            get {
                return ResourceManager.GetString("Android", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Anexar Arquivo.
        /// </summary>
        internal static string Anexar_Arquivo {
            get {
                return ResourceManager.GetString("Anexar_Arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Anexo.
        /// </summary>
        internal static string Anexo {
            get {
                return ResourceManager.GetString("Anexo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Anexo de Resposta.
        /// </summary>
        internal static string Anexo_de_Resposta_Colab {
            get {
                return ResourceManager.GetString("Anexo_de_Resposta_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Anexo Preferencial.
        /// </summary>
        internal static string Anexo_Preferencial {
            get {
                return ResourceManager.GetString("Anexo_Preferencial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Anexos.
        /// </summary>
        internal static string Anexos {
            get {
                return ResourceManager.GetString("Anexos", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Angolano.
        /// </summary>
        internal static string Angolano {
            get {
                return ResourceManager.GetString("Angolano", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ângulo da Etiqueta.
        /// </summary>
        internal static string Angulo_da_Etiqueta {
            get {
                return ResourceManager.GetString("Angulo_da_Etiqueta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ângulo do Rótulo.
        /// </summary>
        internal static string Angulo_do_Rotulo {
            get {
                return ResourceManager.GetString("Angulo_do_Rotulo", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ano.
        /// </summary>
        internal static string Ano {
            get {
                return ResourceManager.GetString("Ano", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ano com 2 dígitos.
        /// </summary>
        internal static string Ano_com_2_digitos {
            get {
                return ResourceManager.GetString("Ano_com_2_digitos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ano com 4 dígitos.
        /// </summary>
        internal static string Ano_com_4_digitos {
            get {
                return ResourceManager.GetString("Ano_com_4_digitos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ano e Mês.
        /// </summary>
        internal static string Ano_com_Meses {
            get {
                return ResourceManager.GetString("Ano_com_Meses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Anos.
        /// </summary>
        internal static string Anos {
            get {
                return ResourceManager.GetString("Anos", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Anotacao.
        /// </summary>
        internal static string Anotacao {
            get {
                return ResourceManager.GetString("Anotacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Anotação.
        /// </summary>
        internal static string Anotação {
            get {
                return ResourceManager.GetString("Anotação", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Anotacoes.
        /// </summary>
        internal static string Anotacoes {
            get {
                return ResourceManager.GetString("Anotacoes", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Apenas Contas com Movimentação.
        /// </summary>
        internal static string Apenas_Contas_com_Movimentacao {
            get {
                return ResourceManager.GetString("Apenas_Contas_com_Movimentacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicando ações nas colunas.
        /// </summary>
        internal static string Aplicando_acoes_nas_colunas {
            get {
                return ResourceManager.GetString("Aplicando_acoes_nas_colunas", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar.
        /// </summary>
        internal static string Aplicar {
            get {
                return ResourceManager.GetString("Aplicar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar contagem.
        /// </summary>
        internal static string Aplicar_contagem {
            get {
                return ResourceManager.GetString("Aplicar_contagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar Layout.
        /// </summary>
        internal static string Aplicar_Layout {
            get {
                return ResourceManager.GetString("Aplicar_Layout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar máscara.
        /// </summary>
        internal static string Aplicar_mascara {
            get {
                return ResourceManager.GetString("Aplicar_mascara", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar no Banco.
        /// </summary>
        internal static string Aplicar_no_Banco {
            get {
                return ResourceManager.GetString("Aplicar_no_Banco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar nos Bancos.
        /// </summary>
        internal static string Aplicar_nos_Bancos {
            get {
                return ResourceManager.GetString("Aplicar_nos_Bancos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar padrão.
        /// </summary>
        internal static string Aplicar_padrao {
            get {
                return ResourceManager.GetString("Aplicar_padrao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar regras.
        /// </summary>
        internal static string Aplicar_regras {
            get {
                return ResourceManager.GetString("Aplicar_regras", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar Script.
        /// </summary>
        internal static string Aplicar_Script {
            get {
                return ResourceManager.GetString("Aplicar_Script", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar trim.
        /// </summary>
        internal static string Aplicar_trim {
            get {
                return ResourceManager.GetString("Aplicar_trim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicativo.
        /// </summary>
        internal static string Aplicativo {
            get {
                return ResourceManager.GetString("Aplicativo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicativo Instalado.
        /// </summary>
        internal static string Aplicativo_Instalado {
            get {
                return ResourceManager.GetString("Aplicativo_Instalado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicativos Instalados.
        /// </summary>
        internal static string Aplicativos_Instalados {
            get {
                return ResourceManager.GetString("Aplicativos_Instalados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aquário.
        /// </summary>
        internal static string Aquario {
            get {
                return ResourceManager.GetString("Aquario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aquisição da licença Caseboard com acesso a todos os recursos da aplicação com exceção do Gestor de Casos e o Colab.
        /// </summary>
        internal static string Aquisicao_da_licenca_Caseboard_com_acesso_a_todos_os_recursos_da_aplicacao_com_excecao_do_Gestor_de_Casos_e_o_Colab {
            get {
                return ResourceManager.GetString("Aquisicao_da_licenca_Caseboard_com_acesso_a_todos_os_recursos_da_aplicacao_com_excecao" +
                        "_do_Gestor_de_Casos_e_o_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Area.
        /// </summary>
        internal static string Area {
            get {
                return ResourceManager.GetString("Area", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Area de Transferência.
        /// </summary>
        internal static string Area_de_Transferencia {
            get {
                return ResourceManager.GetString("Area_de_Transferencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Area de Transferência ML.
        /// </summary>
        internal static string Area_de_Transferencia_ML {
            get {
                return ResourceManager.GetString("Area_de_Transferencia_ML", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Argentino.
        /// </summary>
        internal static string Argentino {
            get {
                return ResourceManager.GetString("Argentino", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aries.
        /// </summary>
        internal static string Aries {
            get {
                return ResourceManager.GetString("Aries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Armazenamento de Dados.
        /// </summary>
        internal static string Armazenamento_de_Dados {
            get {
                return ResourceManager.GetString("Armazenamento_de_Dados", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivado.
        /// </summary>
        internal static string Arquivado {
            get {
                return ResourceManager.GetString("Arquivado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivar.
        /// </summary>
        internal static string Arquivar {
            get {
                return ResourceManager.GetString("Arquivar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo.
        /// </summary>
        internal static string Arquivo {
            get {
                return ResourceManager.GetString("Arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo CSV.
        /// </summary>
        internal static string Arquivo_CSV {
            get {
                return ResourceManager.GetString("Arquivo_CSV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Áudio.
        /// </summary>
        internal static string Arquivo_de_Audio {
            get {
                return ResourceManager.GetString("Arquivo_de_Audio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Banco de Dados MS Access (.mdb ou .accdb).
        /// </summary>
        internal static string Arquivo_de_Banco_de_Dados_Accesss {
            get {
                return ResourceManager.GetString("Arquivo_de_Banco_de_Dados_Accesss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Banco de Dados Caseboard.
        /// </summary>
        internal static string Arquivo_de_Banco_de_Dados_Caseboard {
            get {
                return ResourceManager.GetString("Arquivo_de_Banco_de_Dados_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Banco de Dados Caseboard (.4sbd).
        /// </summary>
        internal static string Arquivo_de_Banco_de_Dados_Caseboard_solrezoBD_4db {
            get {
                return ResourceManager.GetString("Arquivo_de_Banco_de_Dados_Caseboard_solrezoBD_4db", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Banco de Dados Colab.
        /// </summary>
        internal static string Arquivo_de_Banco_de_Dados_Colab {
            get {
                return ResourceManager.GetString("Arquivo_de_Banco_de_Dados_Colab", resourceCulture);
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
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Banco de Dados Temporário Caseboard.
        /// </summary>
        internal static string Arquivo_de_Banco_de_Dados_Temporario_Caseboard {
            get {
                return ResourceManager.GetString("Arquivo_de_Banco_de_Dados_Temporario_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo da Base Integrada Caseboard.
        /// </summary>
        internal static string Arquivo_de_Base_Integrada_Caseboard {
            get {
                return ResourceManager.GetString("Arquivo_de_Base_Integrada_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Conclusão.
        /// </summary>
        internal static string Arquivo_de_Conclusao {
            get {
                return ResourceManager.GetString("Arquivo_de_Conclusao", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Diagrama Caseboard (.caseboard .cbb).
        /// </summary>
        internal static string Arquivo_de_Diagrama_Caseboard_cbb {
            get {
                return ResourceManager.GetString("Arquivo_de_Diagrama_Caseboard_cbb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Estrutura de Pastas de Workflow.
        /// </summary>
        internal static string Arquivo_de_Estrutura_de_Pastas_Workflow {
            get {
                return ResourceManager.GetString("Arquivo_de_Estrutura_de_Pastas_Workflow", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Explorado de Celulares Caseboard (.caseboard .cbe).
        /// </summary>
        internal static string Arquivo_de_Explorado_de_Celulares_Caseboard_cbe {
            get {
                return ResourceManager.GetString("Arquivo_de_Explorado_de_Celulares_Caseboard_cbe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Gráfico Caseboard.
        /// </summary>
        internal static string Arquivo_de_Grafico_Caseboard {
            get {
                return ResourceManager.GetString("Arquivo_de_Grafico_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Imagem.
        /// </summary>
        internal static string Arquivo_de_Imagem {
            get {
                return ResourceManager.GetString("Arquivo_de_Imagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Imagem (*.jpg).
        /// </summary>
        internal static string Arquivo_de_Imagem_jpg {
            get {
                return ResourceManager.GetString("Arquivo_de_Imagem_jpg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Importação.
        /// </summary>
        internal static string Arquivo_de_Importacao {
            get {
                return ResourceManager.GetString("Arquivo_de_Importacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Importação em Lote.
        /// </summary>
        internal static string Arquivo_de_Importacao_em_Lote {
            get {
                return ResourceManager.GetString("Arquivo_de_Importacao_em_Lote", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Mapa Caseboard (.xml).
        /// </summary>
        internal static string Arquivo_de_Mapa_Caseboard {
            get {
                return ResourceManager.GetString("Arquivo_de_Mapa_Caseboard", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Midia.
        /// </summary>
        internal static string Arquivo_de_Midia {
            get {
                return ResourceManager.GetString("Arquivo_de_Midia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Modelo de Dados Caseboard (.solrezo).
        /// </summary>
        internal static string Arquivo_de_Modelo_de_Dados_Caseboard_solrezo {
            get {
                return ResourceManager.GetString("Arquivo_de_Modelo_de_Dados_Caseboard_solrezo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Modelo de Dados Caseboard (.mcb .mcl).
        /// </summary>
        internal static string Arquivo_de_Modelo_de_Dados_Caseboard_mcb {
            get {
                return ResourceManager.GetString("Arquivo_de_Modelo_de_Dados_Caseboard_mcb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Modelo de Gráfico Caseboard.
        /// </summary>
        internal static string Arquivo_de_Modelo_de_Grafico_Caseboard {
            get {
                return ResourceManager.GetString("Arquivo_de_Modelo_de_Grafico_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de origem.
        /// </summary>
        internal static string Arquivo_de_Origem {
            get {
                return ResourceManager.GetString("Arquivo_de_Origem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a arquivo de solicitacao de Acesso ao Colab.
        /// </summary>
        internal static string Arquivo_de_Solicitacao_de_Acesso_Colab {
            get {
                return ResourceManager.GetString("Arquivo_de_Solicitacao_de_Acesso_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de substituição.
        /// </summary>
        internal static string Arquivo_de_substituicao {
            get {
                return ResourceManager.GetString("Arquivo_de_substituicao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Texto.
        /// </summary>
        internal static string Arquivo_de_Texto {
            get {
                return ResourceManager.GetString("Arquivo_de_Texto", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de Vídeo.
        /// </summary>
        internal static string Arquivo_de_Video {
            get {
                return ResourceManager.GetString("Arquivo_de_Video", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de WebService Caseboard (*.json).
        /// </summary>
        internal static string Arquivo_de_WebService_Caseboard {
            get {
                return ResourceManager.GetString("Arquivo_de_WebService_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo de WorkFlow Caseboard.
        /// </summary>
        internal static string Arquivo_de_WorkFlow_Caseboard {
            get {
                return ResourceManager.GetString("Arquivo_de_WorkFlow_Caseboard", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo do MS Excel.
        /// </summary>
        internal static string Arquivo_do_MS_Excel {
            get {
                return ResourceManager.GetString("Arquivo_do_MS_Excel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo do MS Word.
        /// </summary>
        internal static string Arquivo_do_MS_Word {
            get {
                return ResourceManager.GetString("Arquivo_do_MS_Word", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo _DP  .
        /// </summary>
        internal static string Arquivo_DP {
            get {
                return ResourceManager.GetString("Arquivo_DP", resourceCulture);
            }
        }


        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo MS Excel.
        /// </summary>
        internal static string Arquivo_MS_Excel {
            get {
                return ResourceManager.GetString("Arquivo_MS_Excel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo Origem.
        /// </summary>
        internal static string Arquivo_Origem {
            get {
                return ResourceManager.GetString("Arquivo_Origem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo Público.
        /// </summary>
        internal static string Arquivo_Publico {
            get {
                return ResourceManager.GetString("Arquivo_Publico", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivo Origem.
        /// </summary>
        internal static string ArquivoOrigem {
            get {
                return ResourceManager.GetString("ArquivoOrigem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos.
        /// </summary>
        internal static string Arquivos {
            get {
                return ResourceManager.GetString("Arquivos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos Anexados.
        /// </summary>
        internal static string Arquivos_Anexados {
            get {
                return ResourceManager.GetString("Arquivos_Anexados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos Caseboard.
        /// </summary>
        internal static string Arquivos_Caseboard {
            get {
                return ResourceManager.GetString("Arquivos_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos de Conclusão.
        /// </summary>
        internal static string Arquivos_de_Conclusao {
            get {
                return ResourceManager.GetString("Arquivos_de_Conclusao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos de Dados.
        /// </summary>
        internal static string Arquivos_de_Dados {
            get {
                return ResourceManager.GetString("Arquivos_de_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos de Imagem.
        /// </summary>
        internal static string Arquivos_de_Imagem {
            get {
                return ResourceManager.GetString("Arquivos_de_Imagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos de Importação.
        /// </summary>
        internal static string Arquivos_de_Importacao {
            get {
                return ResourceManager.GetString("Arquivos_de_Importacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos de Importação Caseboard.
        /// </summary>
        internal static string Arquivos_de_Importacao_Caseboard {
            get {
                return ResourceManager.GetString("Arquivos_de_Importacao_Caseboard", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos de Mapa.
        /// </summary>
        internal static string Arquivos_de_Mapa {
            get {
                return ResourceManager.GetString("Arquivos_de_Mapa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos do Explorador.
        /// </summary>
        internal static string Arquivos_do_Explorador {
            get {
                return ResourceManager.GetString("Arquivos_do_Explorador", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos encontrados.
        /// </summary>
        internal static string Arquivos_encontrados {
            get {
                return ResourceManager.GetString("Arquivos_encontrados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos Globais.
        /// </summary>
        internal static string Arquivos_Globais {
            get {
                return ResourceManager.GetString("Arquivos_Globais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos Públicos.
        /// </summary>
        internal static string Arquivos_Publicos {
            get {
                return ResourceManager.GetString("Arquivos_Publicos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos Publicos de Machine Learning.
        /// </summary>
        internal static string Arquivos_Publicos_ML {
            get {
                return ResourceManager.GetString("Arquivos_Publicos_ML", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arquivos selecionados.
        /// </summary>
        internal static string Arquivos_selecionados {
            get {
                return ResourceManager.GetString("Arquivos_selecionados", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arraste um conjunto aqui.
        /// </summary>
        internal static string Arraste_um_conjunto_aqui {
            get {
                return ResourceManager.GetString("Arraste_um_conjunto_aqui", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arraste um item disponível aqui.
        /// </summary>
        internal static string Arraste_um_item_disponivel_aqui {
            get {
                return ResourceManager.GetString("Arraste_um_item_disponivel_aqui", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arraste uma Entidade Principal aqui.
        /// </summary>
        internal static string Arraste_uma_Entidade_Principal_aqui {
            get {
                return ResourceManager.GetString("Arraste_uma_Entidade_Principal_aqui", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arraste uma Entidade Secundária aqui.
        /// </summary>
        internal static string Arraste_uma_Entidade_Secundaria_aqui {
            get {
                return ResourceManager.GetString("Arraste_uma_Entidade_Secundaria_aqui", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arraste usuários aqui para configurar o acesso no Colab.
        /// </summary>
        internal static string Arraste_usuarios_aqui_para_configurar_o_acesso_Colab {
            get {
                return ResourceManager.GetString("Arraste_usuarios_aqui_para_configurar_o_acesso_Colab", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Arrumar.
        /// </summary>
        internal static string Arrumar {
            get {
                return ResourceManager.GetString("Arrumar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Árvore.
        /// </summary>
        internal static string Arvore {
            get {
                return ResourceManager.GetString("Arvore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As políticas de senha aplicam regras para a criação de senhas dos usuários Caseboard. Você pode personalizar estas regras nesta janela..
        /// </summary>
        internal static string As_politicas_de_senha_aplicam_regras_para_a_criacao_de_senhas_dos_suarios_Caseboard_Voce_pode_personalizar_estas_regras_nesta_janela {
            get {
                return ResourceManager.GetString("As_politicas_de_senha_aplicam_regras_para_a_criacao_de_senhas_dos_suarios_Caseboard_Voc" +
                        "e_pode_personalizar_estas_regras_nesta_janela", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a As seguintes versões do Caseboard estão disponíveis para uso no Detetive Particular.
        /// </summary>
        internal static string As_seguintes_versoes_do_Caseboard_estao_disponiveis_para_uso_DP {
            get {
                return ResourceManager.GetString("As_seguintes_versoes_do_Caseboard_estao_disponiveis_para_uso_DP", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Asiatico.
        /// </summary>
        internal static string Asiatico {
            get {
                return ResourceManager.GetString("Asiatico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Assistente de Criação de Novo Caso.
        /// </summary>
        internal static string Assistente_de_Criacao_de_Novo_Caso {
            get {
                return ResourceManager.GetString("Assistente_de_Criacao_de_Novo_Caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ate.
        /// </summary>
        internal static string Ate {
            get {
                return ResourceManager.GetString("Ate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a De Atenuar os itens não selecionados no Grafo e na Árvore de Itens.
        /// </summary>
        internal static string Atenuar_nao_selecionados {
            get {
                return ResourceManager.GetString("Atenuar_nao_selecionados", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativacao.
        /// </summary>
        internal static string Ativacao {
            get {
                return ResourceManager.GetString("Ativacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativação de Licença Offline.
        /// </summary>
        internal static string Ativacao_de_Licenca_Offline {
            get {
                return ResourceManager.GetString("Ativacao_de_Licenca_Offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativação do Servidor de Licenças.
        /// </summary>
        internal static string Ativacao_Servidor_de_Licencas {
            get {
                return ResourceManager.GetString("Ativacao_Servidor_de_Licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativar.
        /// </summary>
        internal static string Ativar {
            get {
                return ResourceManager.GetString("Ativar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativar Servidor.
        /// </summary>
        internal static string Ativar_Servidor {
            get {
                return ResourceManager.GetString("Ativar_Servidor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativas.
        /// </summary>
        internal static string Ativas {
            get {
                return ResourceManager.GetString("Ativas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atividades.
        /// </summary>
        internal static string Atividades {
            get {
                return ResourceManager.GetString("Atividades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativos.
        /// </summary>
        internal static string Ativos {
            get {
                return ResourceManager.GetString("Ativos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atrasada.
        /// </summary>
        internal static string Atrasada {
            get {
                return ResourceManager.GetString("Atrasada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atrasadas.
        /// </summary>
        internal static string Atrasadas {
            get {
                return ResourceManager.GetString("Atrasadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atrasado.
        /// </summary>
        internal static string Atrasado {
            get {
                return ResourceManager.GetString("Atrasado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atrasados.
        /// </summary>
        internal static string Atrasados {
            get {
                return ResourceManager.GetString("Atrasados", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributo.
        /// </summary>
        internal static string Atributo {
            get {
                return ResourceManager.GetString("Atributo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributo Comparado.
        /// </summary>
        internal static string Atributo_Comparado {
            get {
                return ResourceManager.GetString("Atributo_Comparado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributo somado.
        /// </summary>
        internal static string Atributo_somado {
            get {
                return ResourceManager.GetString("Atributo_somado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos.
        /// </summary>
        internal static string Atributos {
            get {
                return ResourceManager.GetString("Atributos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos tipo Data.
        /// </summary>
        internal static string Atributos_Data {
            get {
                return ResourceManager.GetString("Atributos_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos tipo Data e Hora.
        /// </summary>
        internal static string Atributos_Data_e_Hora {
            get {
                return ResourceManager.GetString("Atributos_Data_e_Hora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos Data e Hora.
        /// </summary>
        internal static string Atributos_Data_Hora {
            get {
                return ResourceManager.GetString("Atributos_Data_Hora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos Discriminadores.
        /// </summary>
        internal static string Atributos_Discriminadores {
            get {
                return ResourceManager.GetString("Atributos_Discriminadores", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos do Tipo Data.
        /// </summary>
        internal static string Atributos_do_Tipo_Data {
            get {
                return ResourceManager.GetString("Atributos_do_Tipo_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos do Tipo Data e Hora.
        /// </summary>
        internal static string Atributos_do_Tipo_Data_e_Hora {
            get {
                return ResourceManager.GetString("Atributos_do_Tipo_Data_e_Hora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos do Tipo Hora.
        /// </summary>
        internal static string Atributos_do_Tipo_Hora {
            get {
                return ResourceManager.GetString("Atributos_do_Tipo_Hora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos Hora.
        /// </summary>
        internal static string Atributos_Hora {
            get {
                return ResourceManager.GetString("Atributos_Hora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos Obrigatórios.
        /// </summary>
        internal static string Atributos_Obrigatorios {
            get {
                return ResourceManager.GetString("Atributos_Obrigatorios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atributos Preenchidos.
        /// </summary>
        internal static string Atributos_Preenchidos {
            get {
                return ResourceManager.GetString("Atributos_Preenchidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atuais.
        /// </summary>
        internal static string Atuais {
            get {
                return ResourceManager.GetString("Atuais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atual.
        /// </summary>
        internal static string Atual {
            get {
                return ResourceManager.GetString("Atual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atualizado.
        /// </summary>
        internal static string Atualizado {
            get {
                return ResourceManager.GetString("Atualizado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atualizar.
        /// </summary>
        internal static string Atualizar {
            get {
                return ResourceManager.GetString("Atualizar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atualizar modelo.
        /// </summary>
        internal static string Atualizar_modelo {
            get {
                return ResourceManager.GetString("Atualizar_modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atualizar Perfil.
        /// </summary>
        internal static string Atualizar_Perfil {
            get {
                return ResourceManager.GetString("Atualizar_Perfil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atualizar posições.
        /// </summary>
        internal static string Atualizar_posicoes {
            get {
                return ResourceManager.GetString("Atualizar_posicoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atualizar somente dados em branco no banco.
        /// </summary>
        internal static string Atualizar_somente_dados_em_branco_no_banco {
            get {
                return ResourceManager.GetString("Atualizar_somente_dados_em_branco_no_banco", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Áudio.
        /// </summary>
        internal static string Audio {
            get {
                return ResourceManager.GetString("Audio", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Audios.
        /// </summary>
        internal static string Audios {
            get {
                return ResourceManager.GetString("Audios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Áudios do WhatsApp.
        /// </summary>
        internal static string Audios_do_WhatsApp {
            get {
                return ResourceManager.GetString("Audios_do_WhatsApp", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Autenticacao.
        /// </summary>
        internal static string Autenticacao_Colab {
            get {
                return ResourceManager.GetString("Autenticacao_Colab", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Authorization.
        /// </summary>
        internal static string Authorization {
            get {
                return ResourceManager.GetString("Authorization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Autocompletar.
        /// </summary>
        internal static string Autocompletar {
            get {
                return ResourceManager.GetString("Autocompletar", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Automatico.
        /// </summary>
        internal static string Automatico {
            get {
                return ResourceManager.GetString("Automatico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Autopreenchimento.
        /// </summary>
        internal static string Autopreenchimento {
            get {
                return ResourceManager.GetString("Autopreenchimento", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Avançado.
        /// </summary>
        internal static string Avancado {
            get {
                return ResourceManager.GetString("Avancado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Avos.
        /// </summary>
        internal static string Avos {
            get {
                return ResourceManager.GetString("Avos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Azimute.
        /// </summary>
        internal static string Azimute {
            get {
                return ResourceManager.GetString("Azimute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Azul.
        /// </summary>
        internal static string Azul {
            get {
                return ResourceManager.GetString("Azul", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bairro.
        /// </summary>
        internal static string Bairro {
            get {
                return ResourceManager.GetString("Bairro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Baixar Imagens.
        /// </summary>
        internal static string Baixar_Imagens {
            get {
                return ResourceManager.GetString("Baixar_Imagens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Baixar Videos.
        /// </summary>
        internal static string Baixar_Videos {
            get {
                return ResourceManager.GetString("Baixar_Videos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco.
        /// </summary>
        internal static string Banco {
            get {
                return ResourceManager.GetString("Banco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco Analise.
        /// </summary>
        internal static string Banco_Analise {
            get {
                return ResourceManager.GetString("Banco_Analise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco Caseboard.
        /// </summary>
        internal static string Banco_Caseboard {
            get {
                return ResourceManager.GetString("Banco_Caseboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco Caseboard ML.
        /// </summary>
        internal static string Banco_Caseboard_ML {
            get {
                return ResourceManager.GetString("Banco_Caseboard_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco Colab ML.
        /// </summary>
        internal static string Banco_Colab_ML {
            get {
                return ResourceManager.GetString("Banco_Colab_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados.
        /// </summary>
        internal static string Banco_de_Dados {
            get {
                return ResourceManager.GetString("Banco_de_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados de Análise.
        /// </summary>
        internal static string Banco_de_Dados_Analise {
            get {
                return ResourceManager.GetString("Banco_de_Dados_Analise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados Colab.
        /// </summary>
        internal static string Banco_de_Dados_Colab {
            get {
                return ResourceManager.GetString("Banco_de_Dados_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados Colab ML.
        /// </summary>
        internal static string Banco_de_Dados_Colab_ML {
            get {
                return ResourceManager.GetString("Banco_de_Dados_Colab_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados de Histórico.
        /// </summary>
        internal static string Banco_de_Dados_de_Historico {
            get {
                return ResourceManager.GetString("Banco_de_Dados_de_Historico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados de Inteligência ML.
        /// </summary>
        internal static string Banco_de_Dados_de_Inteligencia_ML {
            get {
                return ResourceManager.GetString("Banco_de_Dados_de_Inteligencia_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados de Licenças.
        /// </summary>
        internal static string Banco_de_Dados_de_Licencas {
            get {
                return ResourceManager.GetString("Banco_de_Dados_de_Licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados Principal.
        /// </summary>
        internal static string Banco_de_Dados_Principal {
            get {
                return ResourceManager.GetString("Banco_de_Dados_Principal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de dados de Redes Sociais.
        /// </summary>
        internal static string Banco_de_dados_Redes_Sociais {
            get {
                return ResourceManager.GetString("Banco_de_dados_Redes_Sociais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados Simba.
        /// </summary>
        internal static string Banco_de_Dados_Simba {
            get {
                return ResourceManager.GetString("Banco_de_Dados_Simba", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados Sittel.
        /// </summary>
        internal static string Banco_de_Dados_Sittel {
            get {
                return ResourceManager.GetString("Banco_de_Dados_Sittel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Dados Temporário ML.
        /// </summary>
        internal static string Banco_de_Dados_Temporario_ML {
            get {
                return ResourceManager.GetString("Banco_de_Dados_Temporario_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Inteligencia.
        /// </summary>
        internal static string Banco_de_Inteligencia {
            get {
                return ResourceManager.GetString("Banco_de_Inteligencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Inteligência Compartilhada ML.
        /// </summary>
        internal static string Banco_de_Inteligencia_Compartilhada_ML {
            get {
                return ResourceManager.GetString("Banco_de_Inteligencia_Compartilhada_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco de Inteligência Principal ML.
        /// </summary>
        internal static string Banco_de_Inteligencia_ML {
            get {
                return ResourceManager.GetString("Banco_de_Inteligencia_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco_Licencas.
        /// </summary>
        internal static string Banco_Licencas {
            get {
                return ResourceManager.GetString("Banco_Licencas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco Temporário.
        /// </summary>
        internal static string Banco_Temporario {
            get {
                return ResourceManager.GetString("Banco_Temporario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Banco Temporário ML.
        /// </summary>
        internal static string Banco_Temporario_ML {
            get {
                return ResourceManager.GetString("Banco_Temporario_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bancos.
        /// </summary>
        internal static string Bancos {
            get {
                return ResourceManager.GetString("Bancos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bancos de Dados.
        /// </summary>
        internal static string Bancos_de_Dados {
            get {
                return ResourceManager.GetString("Bancos_de_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bancos Temporarios.
        /// </summary>
        internal static string Bancos_Temporarios {
            get {
                return ResourceManager.GetString("Bancos_Temporarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Barras.
        /// </summary>
        internal static string Barras {
            get {
                return ResourceManager.GetString("Barras", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Barras Colunas.
        /// </summary>
        internal static string Barras_Colunas {
            get {
                return ResourceManager.GetString("Barras_Colunas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Base de Dados.
        /// </summary>
        internal static string Base_de_Dados {
            get {
                return ResourceManager.GetString("Base_de_Dados", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Base de Inteligência.
        /// </summary>
        internal static string Base_de_Inteligencia {
            get {
                return ResourceManager.GetString("Base_de_Inteligencia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A partir dos itens acessíveis.
        /// </summary>
        internal static string Baseado_em_acessibilidade {
            get {
                return ResourceManager.GetString("Baseado_em_acessibilidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A partir das ligações marcadas como PT (Positiva).
        /// </summary>
        internal static string Baseado_em_feedback {
            get {
                return ResourceManager.GetString("Baseado_em_feedback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Baseado no caminho mais curto.
        /// </summary>
        internal static string Baseado_no_caminho_mais_curto {
            get {
                return ResourceManager.GetString("Baseado_no_caminho_mais_curto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bases Integradas.
        /// </summary>
        internal static string Bases_Integradas {
            get {
                return ResourceManager.GetString("Bases_Integradas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bancos de Dados Integrados ML.
        /// </summary>
        internal static string Bases_Integradas_ML {
            get {
                return ResourceManager.GetString("Bases_Integradas_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bases Temporarias.
        /// </summary>
        internal static string Bases_Temporarias {
            get {
                return ResourceManager.GetString("Bases_Temporarias", resourceCulture);
            }
        }

        internal static string Batimentos_Cardiacos {
            get {
                return ResourceManager.GetString("Batimentos_Cardiacos", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Belga.
        /// </summary>
        internal static string Belga {
            get {
                return ResourceManager.GetString("Belga", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Beneficiario.
        /// </summary>
        internal static string Beneficiario {
            get {
                return ResourceManager.GetString("Beneficiario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Betweenness.
        /// </summary>
        internal static string Betweenness {
            get {
                return ResourceManager.GetString("Betweenness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Biblioteca Semantica.
        /// </summary>
        internal static string Biblioteca_Semantica {
            get {
                return ResourceManager.GetString("Biblioteca_Semantica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bicicleta.
        /// </summary>
        internal static string Bicicleta {
            get {
                return ResourceManager.GetString("Bicicleta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bidirecional.
        /// </summary>
        internal static string Bidirecional {
            get {
                return ResourceManager.GetString("Bidirecional", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bidirecional &lt;-&gt;.
        /// </summary>
        internal static string Bidirecional_ {
            get {
                return ResourceManager.GetString("Bidirecional_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bidirecional (sem simbolo).
        /// </summary>
        internal static string Bidirecional_sem_simbolo {
            get {
                return ResourceManager.GetString("Bidirecional_sem_simbolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bifurcacao.
        /// </summary>
        internal static string Bifurcacao {
            get {
                return ResourceManager.GetString("Bifurcacao", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bifurcacoes.
        /// </summary>
        internal static string Bifurcacoes {
            get {
                return ResourceManager.GetString("Bifurcacoes", resourceCulture);
            }
        }

        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bimestre.
        /// </summary>
        internal static string Bimestre {
            get {
                return ResourceManager.GetString("Bimestre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bimestre/Ano.
        /// </summary>
        internal static string BimestreAno {
            get {
                return ResourceManager.GetString("BimestreAno", resourceCulture);
            }
        }
    }
}
