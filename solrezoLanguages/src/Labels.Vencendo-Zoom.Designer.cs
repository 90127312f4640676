namespace _solrezo.Languages {
    internal partial class Labels {
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vencendo.
        /// </summary>
        internal static string Vencendo {
            get {
                return ResourceManager.GetString("Vencendo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Venezuelano.
        /// </summary>
        internal static string Venezuelano {
            get {
                return ResourceManager.GetString("Venezuelano", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ver Detalhes.
        /// </summary>
        internal static string Ver_Detalhes {
            get {
                return ResourceManager.GetString("Ver_Detalhes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ver mais stories.
        /// </summary>
        internal static string Ver_mais_stories {
            get {
                return ResourceManager.GetString("Ver_mais_stories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ver no Diagrama ML.
        /// </summary>
        internal static string Ver_no_Diagrama_ML {
            get {
                return ResourceManager.GetString("Ver_no_Diagrama_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Verde.
        /// </summary>
        internal static string Verde {
            get {
                return ResourceManager.GetString("Verde", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Verificar Conta.
        /// </summary>
        internal static string Verificar_Conta {
            get {
                return ResourceManager.GetString("Verificar_Conta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Verificar Tipo Semantico.
        /// </summary>
        internal static string Verificar_Tipo_Semantico {
            get {
                return ResourceManager.GetString("Verificar_Tipo_Semantico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vermelho.
        /// </summary>
        internal static string Vermelho {
            get {
                return ResourceManager.GetString("Vermelho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Versão Produto.
        /// </summary>
        internal static string Versao {
            get {
                return ResourceManager.GetString("Versao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Versão Caseboard Cellebrite.
        /// </summary>
        internal static string Versao_Caseboard_DP {
            get {
                return ResourceManager.GetString("Versao_Caseboard_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Versão Cellebrite.
        /// </summary>
        internal static string Versao_DP {
            get {
                return ResourceManager.GetString("Versao_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Versão personalizada da licença Caseboard com as ferramentas disponíveis determinadas pelo contratante.
        /// </summary>
        internal static string Versao_personalizada_da_licenca_Caseboard_com_as_ferramentas_disponiveis_determinadas_pelo_contratante {
            get {
                return ResourceManager.GetString("Versao_personalizada_da_licenca_Caseboard_com_as_ferramentas_disponiveis_determinadas_pelo_con" +
                        "tratante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vertical.
        /// </summary>
        internal static string Vertical {
            get {
                return ResourceManager.GetString("Vertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vertical por Grupos.
        /// </summary>
        internal static string Vertical_por_Grupos {
            get {
                return ResourceManager.GetString("Vertical_por_Grupos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vertical por Grupos.
        /// </summary>
        internal static string Vertical_por_Grupos_ML {
            get {
                return ResourceManager.GetString("Vertical_por_Grupos_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vídeos.
        /// </summary>
        internal static string Videos {
            get {
                return ResourceManager.GetString("Videos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Views.
        /// </summary>
        internal static string Views {
            get {
                return ResourceManager.GetString("Views", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vínculo no Caso.
        /// </summary>
        internal static string Vinculo_no_Caso {
            get {
                return ResourceManager.GetString("Vinculo_no_Caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Virgem.
        /// </summary>
        internal static string Virgem {
            get {
                return ResourceManager.GetString("Virgem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vírgula.
        /// </summary>
        internal static string Virgula {
            get {
                return ResourceManager.GetString("Virgula", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visão Geral.
        /// </summary>
        internal static string Visao_Geral {
            get {
                return ResourceManager.GetString("Visao_Geral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visitas.
        /// </summary>
        internal static string Visitas {
            get {
                return ResourceManager.GetString("Visitas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visíveis.
        /// </summary>
        internal static string Visiveis {
            get {
                return ResourceManager.GetString("Visiveis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visível.
        /// </summary>
        internal static string Visivel {
            get {
                return ResourceManager.GetString("Visivel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visuais.
        /// </summary>
        internal static string Visuais {
            get {
                return ResourceManager.GetString("Visuais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visualização dos Dados.
        /// </summary>
        internal static string Visualizacao_dos_Dados {
            get {
                return ResourceManager.GetString("Visualizacao_dos_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visualizando Detalhes.
        /// </summary>
        internal static string Visualizando_Detalhes {
            get {
                return ResourceManager.GetString("Visualizando_Detalhes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visualizar.
        /// </summary>
        internal static string Visualizar {
            get {
                return ResourceManager.GetString("Visualizar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visualizar Comparação.
        /// </summary>
        internal static string Visualizar_Comparacao {
            get {
                return ResourceManager.GetString("Visualizar_Comparacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visualizar Dados.
        /// </summary>
        internal static string Visualizar_Dados {
            get {
                return ResourceManager.GetString("Visualizar_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visualizar Minúcias.
        /// </summary>
        internal static string Visualizar_Minucias {
            get {
                return ResourceManager.GetString("Visualizar_Minucias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visualizar no Street View.
        /// </summary>
        internal static string Visualizar_no_Street_View {
            get {
                return ResourceManager.GetString("Visualizar_no_Street_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Visualizar Seleção.
        /// </summary>
        internal static string Visualizar_Selecao_ML {
            get {
                return ResourceManager.GetString("Visualizar_Selecao_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Viúvo.
        /// </summary>
        internal static string Viuvo {
            get {
                return ResourceManager.GetString("Viuvo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vizinhos em Comum.
        /// </summary>
        internal static string Vizinhos_Comuns {
            get {
                return ResourceManager.GetString("Vizinhos_Comuns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vizinhos em comum.
        /// </summary>
        internal static string Vizinhos_em_comum {
            get {
                return ResourceManager.GetString("Vizinhos_em_comum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vizinhos em comum completo.
        /// </summary>
        internal static string Vizinhos_em_comum_completo_ML {
            get {
                return ResourceManager.GetString("Vizinhos_em_comum_completo_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Vizinhos em Comum.
        /// </summary>
        internal static string Vizinhos_em_Comum_ML {
            get {
                return ResourceManager.GetString("Vizinhos_em_Comum_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Voltar.
        /// </summary>
        internal static string Voltar {
            get {
                return ResourceManager.GetString("Voltar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Volume de Entradas por Caso.
        /// </summary>
        internal static string Volume_de_Entradas_por_Caso {
            get {
                return ResourceManager.GetString("Volume_de_Entradas_por_Caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Volume de Movimentações por Banco.
        /// </summary>
        internal static string Volume_de_Movimentacoes_por_Banco {
            get {
                return ResourceManager.GetString("Volume_de_Movimentacoes_por_Banco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Volume de Movimentações por Caso.
        /// </summary>
        internal static string Volume_de_Movimentacoes_por_Caso {
            get {
                return ResourceManager.GetString("Volume_de_Movimentacoes_por_Caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Volume de Saída por Caso.
        /// </summary>
        internal static string Volume_de_Saida_por_Caso {
            get {
                return ResourceManager.GetString("Volume_de_Saida_por_Caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Volume de Transações por Conta.
        /// </summary>
        internal static string Volume_de_Transacoes_por_Conta {
            get {
                return ResourceManager.GetString("Volume_de_Transacoes_por_Conta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Volume de Transações por Investigado.
        /// </summary>
        internal static string Volume_de_Transacoes_por_Investigado {
            get {
                return ResourceManager.GetString("Volume_de_Transacoes_por_Investigado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Volume em Milhões.
        /// </summary>
        internal static string Volume_Em_Milhoes {
            get {
                return ResourceManager.GetString("Volume_Em_Milhoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Volume Total das Transações.
        /// </summary>
        internal static string Volume_Total_das_Transacoes {
            get {
                return ResourceManager.GetString("Volume_Total_das_Transacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Waze.
        /// </summary>
        internal static string Waze {
            get {
                return ResourceManager.GetString("Waze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Web.
        /// </summary>
        internal static string Web {
            get {
                return ResourceManager.GetString("Web", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Web Services.
        /// </summary>
        internal static string Web_Services {
            get {
                return ResourceManager.GetString("Web_Services", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a WebBrowser.
        /// </summary>
        internal static string WebBrowser {
            get {
                return ResourceManager.GetString("WebBrowser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a WebSite.
        /// </summary>
        internal static string WebSite {
            get {
                return ResourceManager.GetString("WebSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a WhatsApp.
        /// </summary>
        internal static string WhatsApp {
            get {
                return ResourceManager.GetString("WhatsApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a WhatsApp Audio.
        /// </summary>
        internal static string WhatsApp_Audio {
            get {
                return ResourceManager.GetString("WhatsApp_Audio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a WhatsAppAudio.
        /// </summary>
        internal static string WhatsAppAudio {
            get {
                return ResourceManager.GetString("WhatsAppAudio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Workflow.
        /// </summary>
        internal static string Workflow {
            get {
                return ResourceManager.GetString("Workflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a XLSX.
        /// </summary>
        internal static string XLSX {
            get {
                return ResourceManager.GetString("XLSX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a YYDDMM.
        /// </summary>
        internal static string YYDDMM {
            get {
                return ResourceManager.GetString("YYDDMM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a YYMMDD.
        /// </summary>
        internal static string YYMMDD {
            get {
                return ResourceManager.GetString("YYMMDD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Zoom 100%.
        /// </summary>
        internal static string Zoom_100 {
            get {
                return ResourceManager.GetString("Zoom_100", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Zoom em tudo.
        /// </summary>
        internal static string Zoom_em_tudo {
            get {
                return ResourceManager.GetString("Zoom_em_tudo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Zoom Imagem.
        /// </summary>
        internal static string Zoom_Imagem {
            get {
                return ResourceManager.GetString("Zoom_Imagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Zoom na altura.
        /// </summary>
        internal static string Zoom_na_altura {
            get {
                return ResourceManager.GetString("Zoom_na_altura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Zoom na largura.
        /// </summary>
        internal static string Zoom_na_largura {
            get {
                return ResourceManager.GetString("Zoom_na_largura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Zoom nos selecionados.
        /// </summary>
        internal static string Zoom_nos_selecionados {
            get {
                return ResourceManager.GetString("Zoom_nos_selecionados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Zoom nos Selecionados.
        /// </summary>
        internal static string Zoom_nos_Selecionados_ML {
            get {
                return ResourceManager.GetString("Zoom_nos_Selecionados_ML", resourceCulture);
            }
        }
    }
}
