namespace _solrezo.Languages {
    internal partial class Labels {
        
        /// <summary>
        ///   Looks up a localized string similar to DP.
        /// </summary>
        internal static string Ligacoes_DP {
            get {
                return ResourceManager.GetString("Ligacoes_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ligações e entidades ligadas.
        /// </summary>
        internal static string Ligacoes_e_entidades_ligadas {
            get {
                return ResourceManager.GetString("Ligacoes_e_entidades_ligadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ligações e entidades ligadas.
        /// </summary>
        internal static string Ligacoes_e_entidades_ligadas_ML {
            get {
                return ResourceManager.GetString("Ligacoes_e_entidades_ligadas_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Em comum.
        /// </summary>
        internal static string Ligacoes_em_comum {
            get {
                return ResourceManager.GetString("Ligacoes_em_comum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entrando.
        /// </summary>
        internal static string Ligacoes_entrando {
            get {
                return ResourceManager.GetString("Ligacoes_entrando", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entre os selecionados.
        /// </summary>
        internal static string Ligacoes_entre_os_selecionados {
            get {
                return ResourceManager.GetString("Ligacoes_entre_os_selecionados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entre os selecionados.
        /// </summary>
        internal static string Ligacoes_entre_os_selecionados_ML {
            get {
                return ResourceManager.GetString("Ligacoes_entre_os_selecionados_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ligações (min).
        /// </summary>
        internal static string ligacoes_min {
            get {
                return ResourceManager.GetString("ligacoes_min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ligações por repetição.
        /// </summary>
        internal static string Ligacoes_por_Repeticao {
            get {
                return ResourceManager.GetString("Ligacoes_por_Repeticao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saindo.
        /// </summary>
        internal static string Ligacoes_saindo {
            get {
                return ResourceManager.GetString("Ligacoes_saindo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ligações selecionadas.
        /// </summary>
        internal static string Ligacoes_Selecionadas {
            get {
                return ResourceManager.GetString("Ligacoes_Selecionadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ligações sem direção.
        /// </summary>
        internal static string Ligacoes_sem_direcao {
            get {
                return ResourceManager.GetString("Ligacoes_sem_direcao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ligações do WhatsApp.
        /// </summary>
        internal static string Ligacoes_WhatsApp {
            get {
                return ResourceManager.GetString("Ligacoes_WhatsApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ligado a Entidade Principal.
        /// </summary>
        internal static string Ligado_a_Entidade_Principal {
            get {
                return ResourceManager.GetString("Ligado_a_Entidade_Principal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Likes.
        /// </summary>
        internal static string Likes {
            get {
                return ResourceManager.GetString("Likes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limiar.
        /// </summary>
        internal static string Limiar {
            get {
                return ResourceManager.GetString("Limiar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limite de tentativas.
        /// </summary>
        internal static string Limite_de_tentativas {
            get {
                return ResourceManager.GetString("Limite_de_tentativas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limpar.
        /// </summary>
        internal static string Limpar {
            get {
                return ResourceManager.GetString("Limpar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limpar Campos.
        /// </summary>
        internal static string Limpar_Campos_ML {
            get {
                return ResourceManager.GetString("Limpar_Campos_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limpar Configuração.
        /// </summary>
        internal static string Limpar_Configuracao {
            get {
                return ResourceManager.GetString("Limpar_Configuracao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limpar filtros.
        /// </summary>
        internal static string Limpar_filtros {
            get {
                return ResourceManager.GetString("Limpar_filtros", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limpar Mapa.
        /// </summary>
        internal static string Limpar_Mapa_ML {
            get {
                return ResourceManager.GetString("Limpar_Mapa_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linear.
        /// </summary>
        internal static string Linear {
            get {
                return ResourceManager.GetString("Linear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linha.
        /// </summary>
        internal static string Linha {
            get {
                return ResourceManager.GetString("Linha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linha de tema.
        /// </summary>
        internal static string Linha_de_Tema {
            get {
                return ResourceManager.GetString("Linha_de_Tema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linha do Tempo.
        /// </summary>
        internal static string Linha_do_Tempo {
            get {
                return ResourceManager.GetString("Linha_do_Tempo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linha do tempo de ações.
        /// </summary>
        internal static string Linha_do_tempo_de_acoes {
            get {
                return ResourceManager.GetString("Linha_do_tempo_de_acoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linha&lt;br&gt;Borda.
        /// </summary>
        internal static string Linha_Outline {
            get {
                return ResourceManager.GetString("Linha_Outline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linhas.
        /// </summary>
        internal static string Linhas {
            get {
                return ResourceManager.GetString("Linhas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linhas de tema.
        /// </summary>
        internal static string Linhas_de_Tema {
            get {
                return ResourceManager.GetString("Linhas_de_Tema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Link do evento.
        /// </summary>
        internal static string Link_do_Evento {
            get {
                return ResourceManager.GetString("Link_do_Evento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linkedin.
        /// </summary>
        internal static string Linkedin {
            get {
                return ResourceManager.GetString("Linkedin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista.
        /// </summary>
        internal static string Lista {
            get {
                return ResourceManager.GetString("Lista", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista de Anotações.
        /// </summary>
        internal static string Lista_de_Anotacoes {
            get {
                return ResourceManager.GetString("Lista_de_Anotacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista de Arquivos.
        /// </summary>
        internal static string Lista_de_Arquivos {
            get {
                return ResourceManager.GetString("Lista_de_Arquivos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista de Entidades.
        /// </summary>
        internal static string Lista_de_Entidades {
            get {
                return ResourceManager.GetString("Lista_de_Entidades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista de Itens.
        /// </summary>
        internal static string Lista_de_Itens {
            get {
                return ResourceManager.GetString("Lista_de_Itens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista de Ligações.
        /// </summary>
        internal static string Lista_de_Ligacoes {
            get {
                return ResourceManager.GetString("Lista_de_Ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista de objetos.
        /// </summary>
        internal static string Lista_de_objetos {
            get {
                return ResourceManager.GetString("Lista_de_objetos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista de Seleção.
        /// </summary>
        internal static string Lista_de_Selecao {
            get {
                return ResourceManager.GetString("Lista_de_Selecao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista de Tipos.
        /// </summary>
        internal static string Lista_de_Tipos {
            get {
                return ResourceManager.GetString("Lista_de_Tipos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lista de Usuários.
        /// </summary>
        internal static string Lista_de_Usuarios {
            get {
                return ResourceManager.GetString("Lista_de_Usuarios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Listar.
        /// </summary>
        internal static string Listar {
            get {
                return ResourceManager.GetString("Listar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Listar Entidades e Ligações.
        /// </summary>
        internal static string Listar_Entidades_e_Ligacoes {
            get {
                return ResourceManager.GetString("Listar_Entidades_e_Ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Listar Entidades e Ligações.
        /// </summary>
        internal static string Listar_Entidades_e_Ligacoes_ML {
            get {
                return ResourceManager.GetString("Listar_Entidades_e_Ligacoes_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Listas de Seleção.
        /// </summary>
        internal static string Listas_de_Selecao {
            get {
                return ResourceManager.GetString("Listas_de_Selecao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lite.
        /// </summary>
        internal static string Lite {
            get {
                return ResourceManager.GetString("Lite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locais GPS.
        /// </summary>
        internal static string Locais_GPS {
            get {
                return ResourceManager.GetString("Locais_GPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local da Imagem.
        /// </summary>
        internal static string Local_da_Imagem {
            get {
                return ResourceManager.GetString("Local_da_Imagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local da Transação.
        /// </summary>
        internal static string Local_da_Transacao {
            get {
                return ResourceManager.GetString("Local_da_Transacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local do Facebook.
        /// </summary>
        internal static string Local_Facebook {
            get {
                return ResourceManager.GetString("Local_Facebook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locale.
        /// </summary>
        internal static string Locale {
            get {
                return ResourceManager.GetString("Locale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Localização.
        /// </summary>
        internal static string Localizacao {
            get {
                return ResourceManager.GetString("Localizacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Localização do WhatsApp.
        /// </summary>
        internal static string Localizacao_WhatsApp {
            get {
                return ResourceManager.GetString("Localizacao_WhatsApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Localizações.
        /// </summary>
        internal static string Localizacoes {
            get {
                return ResourceManager.GetString("Localizacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Localizações GPS.
        /// </summary>
        internal static string Localizacoes_GPS {
            get {
                return ResourceManager.GetString("Localizacoes_GPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log.
        /// </summary>
        internal static string Log {
            get {
                return ResourceManager.GetString("Log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log de Ações.
        /// </summary>
        internal static string Log_de_Acoes {
            get {
                return ResourceManager.GetString("Log_de_Acoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log de Erros.
        /// </summary>
        internal static string Log_de_Erros {
            get {
                return ResourceManager.GetString("Log_de_Erros", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logarítmica.
        /// </summary>
        internal static string Logaritmica {
            get {
                return ResourceManager.GetString("Logaritmica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login.
        /// </summary>
        internal static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login do Usuário.
        /// </summary>
        internal static string Login_Usuario {
            get {
                return ResourceManager.GetString("Login_Usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logins.
        /// </summary>
        internal static string Logins {
            get {
                return ResourceManager.GetString("Logins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logout.
        /// </summary>
        internal static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logradouro.
        /// </summary>
        internal static string Logradouro {
            get {
                return ResourceManager.GetString("Logradouro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Longitude.
        /// </summary>
        internal static string Longitude {
            get {
                return ResourceManager.GetString("Longitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Louvain.
        /// </summary>
        internal static string Louvain {
            get {
                return ResourceManager.GetString("Louvain", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mãe.
        /// </summary>
        internal static string Mae {
            get {
                return ResourceManager.GetString("Mae", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to mai.
        /// </summary>
        internal static string Mai {
            get {
                return ResourceManager.GetString("Mai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maio.
        /// </summary>
        internal static string Maio {
            get {
                return ResourceManager.GetString("Maio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maior ou igual a.
        /// </summary>
        internal static string Maior_ou_igual_a {
            get {
                return ResourceManager.GetString("Maior_ou_igual_a", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maior que.
        /// </summary>
        internal static string Maior_que {
            get {
                return ResourceManager.GetString("Maior_que", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to maiores valores.
        /// </summary>
        internal static string maiores_valores {
            get {
                return ResourceManager.GetString("maiores_valores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mais cores.
        /// </summary>
        internal static string Mais_Cores_ppp {
            get {
                return ResourceManager.GetString("Mais_Cores_ppp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mais zoom.
        /// </summary>
        internal static string Mais_zoom {
            get {
                return ResourceManager.GetString("Mais_zoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual.
        /// </summary>
        internal static string Manual {
            get {
                return ResourceManager.GetString("Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapa.
        /// </summary>
        internal static string Mapa {
            get {
                return ResourceManager.GetString("Mapa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapa de calor.
        /// </summary>
        internal static string Mapa_Calor {
            get {
                return ResourceManager.GetString("Mapa_Calor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapa Mental.
        /// </summary>
        internal static string Mapa_Mental {
            get {
                return ResourceManager.GetString("Mapa_Mental", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapa Mental.
        /// </summary>
        internal static string Mapa_Mental_ML {
            get {
                return ResourceManager.GetString("Mapa_Mental_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapas.
        /// </summary>
        internal static string Mapas {
            get {
                return ResourceManager.GetString("Mapas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapas do Bing.
        /// </summary>
        internal static string Mapas_Bing {
            get {
                return ResourceManager.GetString("Mapas_Bing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapas do Google.
        /// </summary>
        internal static string Mapas_Google {
            get {
                return ResourceManager.GetString("Mapas_Google", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapas do Here.
        /// </summary>
        internal static string Mapas_Here {
            get {
                return ResourceManager.GetString("Mapas_Here", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mar.
        /// </summary>
        internal static string Mar {
            get {
                return ResourceManager.GetString("Mar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marca D&apos;Agua.
        /// </summary>
        internal static string Marca_Dagua {
            get {
                return ResourceManager.GetString("Marca_Dagua", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marcado.
        /// </summary>
        internal static string Marcado {
            get {
                return ResourceManager.GetString("Marcado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marcador.
        /// </summary>
        internal static string Marcador {
            get {
                return ResourceManager.GetString("Marcador", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marcadores.
        /// </summary>
        internal static string Marcadores {
            get {
                return ResourceManager.GetString("Marcadores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marcados.
        /// </summary>
        internal static string Marcados {
            get {
                return ResourceManager.GetString("Marcados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marcar como lida.
        /// </summary>
        internal static string Marcar_como_lida {
            get {
                return ResourceManager.GetString("Marcar_como_lida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marcar como não lida.
        /// </summary>
        internal static string Marcar_como_nao_lida {
            get {
                return ResourceManager.GetString("Marcar_como_nao_lida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marcar Todas.
        /// </summary>
        internal static string Marcar_Todas {
            get {
                return ResourceManager.GetString("Marcar_Todas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Março.
        /// </summary>
        internal static string Marco {
            get {
                return ResourceManager.GetString("Marco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Margem Lateral.
        /// </summary>
        internal static string Margem_Lateral {
            get {
                return ResourceManager.GetString("Margem_Lateral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Margem Superior.
        /// </summary>
        internal static string Margem_Superior {
            get {
                return ResourceManager.GetString("Margem_Superior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Máscara.
        /// </summary>
        internal static string Mascara {
            get {
                return ResourceManager.GetString("Mascara", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Máximo.
        /// </summary>
        internal static string Maximo {
            get {
                return ResourceManager.GetString("Maximo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Máximo de entidades ligadas.
        /// </summary>
        internal static string Maximo_de_entidades_ligadas {
            get {
                return ResourceManager.GetString("Maximo_de_entidades_ligadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Máximo de Ligações.
        /// </summary>
        internal static string Maximo_de_ligacoes {
            get {
                return ResourceManager.GetString("Maximo_de_ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limite máximo de resultados da pesquisa.
        /// </summary>
        internal static string Maximo_de_resultados_ML {
            get {
                return ResourceManager.GetString("Maximo_de_resultados_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Média.
        /// </summary>
        internal static string Media {
            get {
                return ResourceManager.GetString("Media", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Média de ligações por entidade.
        /// </summary>
        internal static string Media_de_ligacoes_por_entidade {
            get {
                return ResourceManager.GetString("Media_de_ligacoes_por_entidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Média Empresa.
        /// </summary>
        internal static string Media_Empresa {
            get {
                return ResourceManager.GetString("Media_Empresa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mediana.
        /// </summary>
        internal static string Mediana {
            get {
                return ResourceManager.GetString("Mediana", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Médio Completo.
        /// </summary>
        internal static string Medio_Completo {
            get {
                return ResourceManager.GetString("Medio_Completo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Médio Incompleto.
        /// </summary>
        internal static string Medio_Incompleto {
            get {
                return ResourceManager.GetString("Medio_Incompleto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Membro de Equipe.
        /// </summary>
        internal static string Membro_de_Equipe {
            get {
                return ResourceManager.GetString("Membro_de_Equipe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Memorando.
        /// </summary>
        internal static string Memorando {
            get {
                return ResourceManager.GetString("Memorando", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Menor ou igual a.
        /// </summary>
        internal static string Menor_ou_igual_a {
            get {
                return ResourceManager.GetString("Menor_ou_igual_a", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Menor que.
        /// </summary>
        internal static string Menor_que {
            get {
                return ResourceManager.GetString("Menor_que", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to menores valores.
        /// </summary>
        internal static string menores_valores {
            get {
                return ResourceManager.GetString("menores_valores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Menos zoom.
        /// </summary>
        internal static string Menos_zoom {
            get {
                return ResourceManager.GetString("Menos_zoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagem.
        /// </summary>
        internal static string Mensagem {
            get {
                return ResourceManager.GetString("Mensagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagem do Sistema.
        /// </summary>
        internal static string Mensagem_do_Sistema {
            get {
                return ResourceManager.GetString("Mensagem_do_Sistema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagem SMS.
        /// </summary>
        internal static string Mensagem_SMS {
            get {
                return ResourceManager.GetString("Mensagem_SMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagens.
        /// </summary>
        internal static string Mensagens {
            get {
                return ResourceManager.GetString("Mensagens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagens do Instagram.
        /// </summary>
        internal static string Mensagens_do_Instagram {
            get {
                return ResourceManager.GetString("Mensagens_do_Instagram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagens do Messenger.
        /// </summary>
        internal static string Mensagens_do_Messenger {
            get {
                return ResourceManager.GetString("Mensagens_do_Messenger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagens do TikTok.
        /// </summary>
        internal static string Mensagens_do_TikTok {
            get {
                return ResourceManager.GetString("Mensagens_do_TikTok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagens do WhatsApp.
        /// </summary>
        internal static string Mensagens_do_WhatsApp {
            get {
                return ResourceManager.GetString("Mensagens_do_WhatsApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagens do Instagram.
        /// </summary>
        internal static string Mensagens_Instagram {
            get {
                return ResourceManager.GetString("Mensagens_Instagram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagens SMS.
        /// </summary>
        internal static string Mensagens_SMS {
            get {
                return ResourceManager.GetString("Mensagens_SMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagens do WhatsApp.
        /// </summary>
        internal static string Mensagens_WhatsApp {
            get {
                return ResourceManager.GetString("Mensagens_WhatsApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mês.
        /// </summary>
        internal static string Mes {
            get {
                return ResourceManager.GetString("Mes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mês com Dias.
        /// </summary>
        internal static string Mes_com_Dias {
            get {
                return ResourceManager.GetString("Mes_com_Dias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mês com zero a esquerda.
        /// </summary>
        internal static string Mes_com_zero_a_esquerda {
            get {
                return ResourceManager.GetString("Mes_com_zero_a_esquerda", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mês de Aniversário.
        /// </summary>
        internal static string Mes_de_Aniversario {
            get {
                return ResourceManager.GetString("Mes_de_Aniversario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mês/Ano.
        /// </summary>
        internal static string MesAno {
            get {
                return ResourceManager.GetString("MesAno", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesclar.
        /// </summary>
        internal static string Mesclar {
            get {
                return ResourceManager.GetString("Mesclar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesclar dados.
        /// </summary>
        internal static string Mesclar_dados {
            get {
                return ResourceManager.GetString("Mesclar_dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesclar Entidades.
        /// </summary>
        internal static string Mesclar_Entidades {
            get {
                return ResourceManager.GetString("Mesclar_Entidades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesclar no Banco.
        /// </summary>
        internal static string Mesclar_no_Banco {
            get {
                return ResourceManager.GetString("Mesclar_no_Banco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesclar no banco.
        /// </summary>
        internal static string Mesclar_no_banco_min {
            get {
                return ResourceManager.GetString("Mesclar_no_banco_min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesclar no Banco.
        /// </summary>
        internal static string Mesclar_no_Banco_ML {
            get {
                return ResourceManager.GetString("Mesclar_no_Banco_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesclar no Board.
        /// </summary>
        internal static string Mesclar_no_Board {
            get {
                return ResourceManager.GetString("Mesclar_no_Board", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesclar no Board.
        /// </summary>
        internal static string Mesclar_no_Board_ML {
            get {
                return ResourceManager.GetString("Mesclar_no_Board_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesclar no diagrama.
        /// </summary>
        internal static string Mesclar_no_diagrama {
            get {
                return ResourceManager.GetString("Mesclar_no_diagrama", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meses.
        /// </summary>
        internal static string Meses {
            get {
                return ResourceManager.GetString("Meses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messenger.
        /// </summary>
        internal static string Messenger {
            get {
                return ResourceManager.GetString("Messenger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Metadados.
        /// </summary>
        internal static string Metadados {
            get {
                return ResourceManager.GetString("Metadados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Metadados Disponíveis.
        /// </summary>
        internal static string Metadados_Disponiveis {
            get {
                return ResourceManager.GetString("Metadados_Disponiveis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Metadados exportados do arquivo {0} em {1}.
        /// </summary>
        internal static string Metadados_exportados_do_arquivo_P0_em_P1 {
            get {
                return ResourceManager.GetString("Metadados_exportados_do_arquivo_P0_em_P1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Esse arquivo não possui metadados processados e analisados pelo sistema..
        /// </summary>
        internal static string Metadados_nao_processados_para_este_arquivo {
            get {
                return ResourceManager.GetString("Metadados_nao_processados_para_este_arquivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Método.
        /// </summary>
        internal static string Metodo {
            get {
                return ResourceManager.GetString("Metodo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Métodos de centralidade.
        /// </summary>
        internal static string Metodos_de_centralidade {
            get {
                return ResourceManager.GetString("Metodos_de_centralidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Métrica.
        /// </summary>
        internal static string Metrica {
            get {
                return ResourceManager.GetString("Metrica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Métricas.
        /// </summary>
        internal static string Metricas {
            get {
                return ResourceManager.GetString("Metricas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Métricas baseadas em vizinhos.
        /// </summary>
        internal static string Metricas_baseadas_em_vizinhos {
            get {
                return ResourceManager.GetString("Metricas_baseadas_em_vizinhos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meus Arquivos.
        /// </summary>
        internal static string Meus_Arquivos {
            get {
                return ResourceManager.GetString("Meus_Arquivos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meus Conjuntos.
        /// </summary>
        internal static string Meus_Conjuntos {
            get {
                return ResourceManager.GetString("Meus_Conjuntos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microempresa.
        /// </summary>
        internal static string Microempresa {
            get {
                return ResourceManager.GetString("Microempresa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microempresa Individual.
        /// </summary>
        internal static string Microempresa_Individual {
            get {
                return ResourceManager.GetString("Microempresa_Individual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mídia.
        /// </summary>
        internal static string Midia {
            get {
                return ResourceManager.GetString("Midia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Migração.
        /// </summary>
        internal static string Migracao {
            get {
                return ResourceManager.GetString("Migracao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Migração de Banco de Dados.
        /// </summary>
        internal static string Migracao_de_Banco_de_Dados {
            get {
                return ResourceManager.GetString("Migracao_de_Banco_de_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Migrando entidades de Dirty Pages para tratamento no Board.
        /// </summary>
        internal static string Migrando_Entidades_DP {
            get {
                return ResourceManager.GetString("Migrando_Entidades_DP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Migrar.
        /// </summary>
        internal static string Migrar {
            get {
                return ResourceManager.GetString("Migrar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Migrar Dados.
        /// </summary>
        internal static string Migrar_Dados {
            get {
                return ResourceManager.GetString("Migrar_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Migrar Modelo.
        /// </summary>
        internal static string Migrar_modelo {
            get {
                return ResourceManager.GetString("Migrar_modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minhas Conexões.
        /// </summary>
        internal static string Minhas_Conexoes {
            get {
                return ResourceManager.GetString("Minhas_Conexoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minhas Requisições.
        /// </summary>
        internal static string Minhas_Requisicoes {
            get {
                return ResourceManager.GetString("Minhas_Requisicoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minhas Tarefas.
        /// </summary>
        internal static string Minhas_Tarefas {
            get {
                return ResourceManager.GetString("Minhas_Tarefas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abre livete para mostrar as Minhas Tarefas.
        /// </summary>
        internal static string Minhas_Tarefas_ML {
            get {
                return ResourceManager.GetString("Minhas_Tarefas_ML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimizar.
        /// </summary>
        internal static string Minimizar {
            get {
                return ResourceManager.GetString("Minimizar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mínimo.
        /// </summary>
        internal static string Minimo {
            get {
                return ResourceManager.GetString("Minimo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mínimo de entidades ligadas.
        /// </summary>
        internal static string Minimo_de_entidades_ligadas {
            get {
                return ResourceManager.GetString("Minimo_de_entidades_ligadas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mínimo de Itens em Padrões.
        /// </summary>
        internal static string Minimo_de_Itens_no_Padrao {
            get {
                return ResourceManager.GetString("Minimo_de_Itens_no_Padrao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mínimo de Ligações.
        /// </summary>
        internal static string Minimo_de_ligacoes {
            get {
                return ResourceManager.GetString("Minimo_de_ligacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minutos.
        /// </summary>
        internal static string Minutos {
            get {
                return ResourceManager.GetString("Minutos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dia/Mês/Ano.
        /// </summary>
        internal static string MMDDYY {
            get {
                return ResourceManager.GetString("MMDDYY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mês/Ano/Dia.
        /// </summary>
        internal static string MMYYDD {
            get {
                return ResourceManager.GetString("MMYYDD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Moda.
        /// </summary>
        internal static string Moda {
            get {
                return ResourceManager.GetString("Moda", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo.
        /// </summary>
        internal static string Modelo {
            get {
                return ResourceManager.GetString("Modelo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo Atual.
        /// </summary>
        internal static string Modelo_Atual {
            get {
                return ResourceManager.GetString("Modelo_Atual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo Colab.
        /// </summary>
        internal static string Modelo_Colab {
            get {
                return ResourceManager.GetString("Modelo_Colab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo Comparado.
        /// </summary>
        internal static string Modelo_Comparado {
            get {
                return ResourceManager.GetString("Modelo_Comparado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo de Dados.
        /// </summary>
        internal static string Modelo_de_Dados {
            get {
                return ResourceManager.GetString("Modelo_de_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo de Gráfico.
        /// </summary>
        internal static string Modelo_de_Grafico {
            get {
                return ResourceManager.GetString("Modelo_de_Grafico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo do Banco de Dados.
        /// </summary>
        internal static string Modelo_do_Banco_de_Dados {
            get {
                return ResourceManager.GetString("Modelo_do_Banco_de_Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo não Salvo.
        /// </summary>
        internal static string Modelo_Nao_Salvo {
            get {
                return ResourceManager.GetString("Modelo_Nao_Salvo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo Padrão.
        /// </summary>
        internal static string Modelo_Padrao {
            get {
                return ResourceManager.GetString("Modelo_Padrao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelo Workflow.
        /// </summary>
        internal static string Modelo_Workflow {
            get {
                return ResourceManager.GetString("Modelo_Workflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelos.
        /// </summary>
        internal static string Modelos {
            get {
                return ResourceManager.GetString("Modelos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modelos e Equipes.
        /// </summary>
        internal static string Modelos_e_Equipes {
            get {
                return ResourceManager.GetString("Modelos_e_Equipes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modo arrastar.
        /// </summary>
        internal static string Modo_arrastar {
            get {
                return ResourceManager.GetString("Modo_arrastar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modo clicar.
        /// </summary>
        internal static string Modo_clicar {
            get {
                return ResourceManager.GetString("Modo_clicar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modo de Visualização.
        /// </summary>
        internal static string Modo_de_Visualizacao {
            get {
                return ResourceManager.GetString("Modo_de_Visualizacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monocromático.
        /// </summary>
        internal static string Monocromatico {
            get {
                return ResourceManager.GetString("Monocromatico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Morou/Mora.
        /// </summary>
        internal static string Morou_Mora {
            get {
                return ResourceManager.GetString("Morou_Mora", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mostrar atributos vazios.
        /// </summary>
        internal static string Mostrar_atributos_vazios {
            get {
                return ResourceManager.GetString("Mostrar_atributos_vazios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mostrar Etiqueta.
        /// </summary>
        internal static string Mostrar_Etiqueta {
            get {
                return ResourceManager.GetString("Mostrar_Etiqueta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mostrar Etiquetas.
        /// </summary>
        internal static string Mostrar_Etiquetas {
            get {
                return ResourceManager.GetString("Mostrar_Etiquetas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mostrar no diagrama.
        /// </summary>
        internal static string Mostrar_no_diagrama {
            get {
                return ResourceManager.GetString("Mostrar_no_diagrama", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mostrar nomes dos atributos.
        /// </summary>
        internal static string Mostrar_nomes_dos_atributos {
            get {
                return ResourceManager.GetString("Mostrar_nomes_dos_atributos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mostrar pontos das faces.
        /// </summary>
        internal static string Mostrar_pontos_das_faces {
            get {
                return ResourceManager.GetString("Mostrar_pontos_das_faces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Moto.
        /// </summary>
        internal static string Moto {
            get {
                return ResourceManager.GetString("Moto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Movimentação da Conta.
        /// </summary>
        internal static string Movimentacao_da_Conta {
            get {
                return ResourceManager.GetString("Movimentacao_da_Conta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Múltipla.
        /// </summary>
        internal static string Multipla {
            get {
                return ResourceManager.GetString("Multipla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiplicidade.
        /// </summary>
        internal static string Multiplicidade {
            get {
                return ResourceManager.GetString("Multiplicidade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mensagens.
        /// </summary>
        internal static string N_Mensagens {
            get {
                return ResourceManager.GetString("N_Mensagens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Participantes.
        /// </summary>
        internal static string N_Participantes {
            get {
                return ResourceManager.GetString("N_Participantes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não.
        /// </summary>
        internal static string Nao {
            get {
                return ResourceManager.GetString("Nao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não alterar.
        /// </summary>
        internal static string Nao_Alterar {
            get {
                return ResourceManager.GetString("Nao_Alterar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não alterar.
        /// </summary>
        internal static string Nao_alterar_min {
            get {
                return ResourceManager.GetString("Nao_alterar_min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não atendida.
        /// </summary>
        internal static string Nao_Atendida {
            get {
                return ResourceManager.GetString("Nao_Atendida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Autenticado.
        /// </summary>
        internal static string Nao_Autenticado {
            get {
                return ResourceManager.GetString("Nao_Autenticado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não começa com.
        /// </summary>
        internal static string Nao_comeca_com {
            get {
                return ResourceManager.GetString("Nao_comeca_com", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não concluída.
        /// </summary>
        internal static string Nao_Concluida {
            get {
                return ResourceManager.GetString("Nao_Concluida", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Conectado.
        /// </summary>
        internal static string Nao_Conectado {
            get {
                return ResourceManager.GetString("Nao_Conectado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Contar.
        /// </summary>
        internal static string Nao_Contar {
            get {
                return ResourceManager.GetString("Nao_Contar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não contém.
        /// </summary>
        internal static string Nao_contem {
            get {
                return ResourceManager.GetString("Nao_contem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não conter parte do nome de usuário.
        /// </summary>
        internal static string Nao_conter_parte_do_nome_de_usuario {
            get {
                return ResourceManager.GetString("Nao_conter_parte_do_nome_de_usuario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não criar conjuntos.
        /// </summary>
        internal static string Nao_criar_conjuntos {
            get {
                return ResourceManager.GetString("Nao_criar_conjuntos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não está vazio.
        /// </summary>
        internal static string Nao_esta_vazio {
            get {
                return ResourceManager.GetString("Nao_esta_vazio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não foi encontrada uma digital na imagem.
        /// </summary>
        internal static string Nao_foi_encontrada_uma_digital_na_imagem {
            get {
                return ResourceManager.GetString("Nao_foi_encontrada_uma_digital_na_imagem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não há informações sobre alvos envolvidos neste caso em específico..
        /// </summary>
        internal static string Nao_ha_informacoes_sobre_alvos_envolvidos_neste_caso {
            get {
                return ResourceManager.GetString("Nao_ha_informacoes_sobre_alvos_envolvidos_neste_caso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Identificado.
        /// </summary>
        internal static string Nao_Identificado {
            get {
                return ResourceManager.GetString("Nao_Identificado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não informado.
        /// </summary>
        internal static string Nao_informado {
            get {
                return ResourceManager.GetString("Nao_informado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não iniciada.
        /// </summary>
        internal static string Nao_Iniciada {
            get {
                return ResourceManager.GetString("Nao_Iniciada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Investigados.
        /// </summary>
        internal static string Nao_Investigados {
            get {
                return ResourceManager.GetString("Nao_Investigados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Mesclar.
        /// </summary>
        internal static string Nao_Mesclar {
            get {
                return ResourceManager.GetString("Nao_Mesclar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não ordenado.
        /// </summary>
        internal static string Nao_ordenado {
            get {
                return ResourceManager.GetString("Nao_ordenado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Ordenar.
        /// </summary>
        internal static string Nao_Ordenar {
            get {
                return ResourceManager.GetString("Nao_Ordenar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Remover.
        /// </summary>
        internal static string Nao_Remover {
            get {
                return ResourceManager.GetString("Nao_Remover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Salvo.
        /// </summary>
        internal static string Nao_Salvo {
            get {
                return ResourceManager.GetString("Nao_Salvo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não termina com.
        /// </summary>
        internal static string Nao_termina_com {
            get {
                return ResourceManager.GetString("Nao_termina_com", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não usar.
        /// </summary>
        internal static string Nao_usar {
            get {
                return ResourceManager.GetString("Nao_usar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não usar tabela.
        /// </summary>
        internal static string Nao_usar_tabela {
            get {
                return ResourceManager.GetString("Nao_usar_tabela", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Visualizar.
        /// </summary>
        internal static string Nao_Visualizar {
            get {
                return ResourceManager.GetString("Nao_Visualizar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Não Ordenar.
        /// </summary>
        internal static string NaoOrdenar {
            get {
                return ResourceManager.GetString("NaoOrdenar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nativo.
        /// </summary>
        internal static string Nativo {
            get {
                return ResourceManager.GetString("Nativo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nativo Android.
        /// </summary>
        internal static string Nativo_Android {
            get {
                return ResourceManager.GetString("Nativo_Android", resourceCulture);
            }
        }
    }
}
