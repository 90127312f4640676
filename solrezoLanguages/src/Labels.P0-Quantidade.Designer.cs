using System.Text;

namespace _solrezo.Languages
{
    internal partial class Labels
    {
        /// <summary>
        /// Every getter in this class calls ResourceManager.GetString on each read and caches
        /// nothing, so a change to resourceCulture or to the UI culture shows up on the next read.
        /// The key string must match the entry name in the resource file exactly. If a property is
        /// renamed, its key literal has to stay as it is, or the resource entry must be renamed
        /// with it. GetString returns null when the key is found in neither the requested culture
        /// nor any fallback culture, so callers can get null here instead of an exception.
        /// </summary>
        internal static string P0_respostas
        {
            get
            {
                // When resourceCulture is null, GetString uses the current UI culture of the
                // calling thread. Lookup then falls back from the specific culture to its neutral
                // parent and finally to the neutral resources.
                return ResourceManager.GetString("P0_respostas", resourceCulture);
            }
        }

        internal static string Padrao
        {
            get
            {
                return ResourceManager.GetString("Padrao", resourceCulture);
            }
        }

        internal static string Padrao_Contem_Todos_os_Itens
        {
            get
            {
                return ResourceManager.GetString("Padrao_Contem_Todos_os_Itens", resourceCulture);
            }
        }

        internal static string Padrao_p0
        {
            get
            {
                // The p0 suffix is part of the key name. Whatever placeholder the text holds is
                // filled in by the caller, not by this getter.
                return ResourceManager.GetString("Padrao_p0", resourceCulture);
            }
        }

        internal static string Padroes_Encontrados
        {
            get
            {
                return ResourceManager.GetString("Padroes_Encontrados", resourceCulture);
            }
        }

        internal static string Padroes_Temporais
        {
            get
            {
                return ResourceManager.GetString("Padroes_Temporais", resourceCulture);
            }
        }

        /// <summary>
        /// Keys ending in _ML are separate entries from their shorter counterparts, such as
        /// Padroes_Temporais here. Each needs its own translation, and editing one never changes
        /// the other.
        /// </summary>
        internal static string Padroes_Temporais_ML
        {
            get
            {
                return ResourceManager.GetString("Padroes_Temporais_ML", resourceCulture);
            }
        }

        internal static string Padronizar_nomes_dos_casos
        {
            get
            {
                return ResourceManager.GetString("Padronizar_nomes_dos_casos", resourceCulture);
            }
        }

        internal static string Page_Rank
        {
            get
            {
                return ResourceManager.GetString("Page_Rank", resourceCulture);
            }
        }

        internal static string Pagina_em_arquivo
        {
            get
            {
                return ResourceManager.GetString("Pagina_em_arquivo", resourceCulture);
            }
        }

        internal static string Pagina_Inicial
        {
            get
            {
                return ResourceManager.GetString("Pagina_Inicial", resourceCulture);
            }
        }

        internal static string Pagina_Principal
        {
            get
            {
                return ResourceManager.GetString("Pagina_Principal", resourceCulture);
            }
        }

        internal static string Pai
        {
            get
            {
                return ResourceManager.GetString("Pai", resourceCulture);
            }
        }

        internal static string Pais
        {
            get
            {
                return ResourceManager.GetString("Pais", resourceCulture);
            }
        }

        internal static string Palavra
        {
            get
            {
                return ResourceManager.GetString("Palavra", resourceCulture);
            }
        }

        internal static string Paleta_base
        {
            get
            {
                return ResourceManager.GetString("Paleta_base", resourceCulture);
            }
        }

        internal static string Paleta_de_Cores
        {
            get
            {
                return ResourceManager.GetString("Paleta_de_Cores", resourceCulture);
            }
        }

        internal static string Paleta_de_Icones
        {
            get
            {
                return ResourceManager.GetString("Paleta_de_Icones", resourceCulture);
            }
        }

        internal static string Paletas
        {
            get
            {
                return ResourceManager.GetString("Paletas", resourceCulture);
            }
        }

        internal static string Paletas_de_Cores
        {
            get
            {
                return ResourceManager.GetString("Paletas_de_Cores", resourceCulture);
            }
        }

        internal static string Paquistanes
        {
            get
            {
                return ResourceManager.GetString("Paquistanes", resourceCulture);
            }
        }

        internal static string Para
        {
            get
            {
                return ResourceManager.GetString("Para", resourceCulture);
            }
        }

        internal static string Para_Area_De_Transferencia
        {
            get
            {
                return ResourceManager.GetString("Para_Area_De_Transferencia", resourceCulture);
            }
        }

        internal static string Para_Area_De_Transferencia_ML
        {
            get
            {
                return ResourceManager.GetString("Para_Area_De_Transferencia_ML", resourceCulture);
            }
        }

        internal static string Para_Arquivo_ML
        {
            get
            {
                return ResourceManager.GetString("Para_Arquivo_ML", resourceCulture);
            }
        }

        internal static string Para_Clipboard_ML
        {
            get
            {
                return ResourceManager.GetString("Para_Clipboard_ML", resourceCulture);
            }
        }

        internal static string Para_Excel_ML
        {
            get
            {
                return ResourceManager.GetString("Para_Excel_ML", resourceCulture);
            }
        }

        internal static string Para_Imagem_ML
        {
            get
            {
                return ResourceManager.GetString("Para_Imagem_ML", resourceCulture);
            }
        }

        internal static string Para_saber_mais_acesse_o_site_DP
        {
            get
            {
                return ResourceManager.GetString("Para_saber_mais_acesse_o_site_DP", resourceCulture);
            }
        }

        internal static string Paraguaio
        {
            get
            {
                return ResourceManager.GetString("Paraguaio", resourceCulture);
            }
        }

        internal static string Paralelo
        {
            get
            {
                return ResourceManager.GetString("Paralelo", resourceCulture);
            }
        }

        internal static string Parametros
        {
            get
            {
                return ResourceManager.GetString("Parametros", resourceCulture);
            }
        }

        internal static string Parametros_da_Pesquisa
        {
            get
            {
                return ResourceManager.GetString("Parametros_da_Pesquisa", resourceCulture);
            }
        }

        internal static string Parametros_de_Captura
        {
            get
            {
                return ResourceManager.GetString("Parametros_de_Captura", resourceCulture);
            }
        }

        internal static string Parametros_de_Pesquisa_em_Area
        {
            get
            {
                return ResourceManager.GetString("Parametros_de_Pesquisa_em_Area", resourceCulture);
            }
        }

        /// <summary>
        /// Params and Parametros are independent keys. Each resolves to its own translated text.
        /// </summary>
        internal static string Params
        {
            get
            {
                return ResourceManager.GetString("Params", resourceCulture);
            }
        }

        internal static string Pares_de_entidades_ligadas
        {
            get
            {
                return ResourceManager.GetString("Pares_de_entidades_ligadas", resourceCulture);
            }
        }

        internal static string Participante
        {
            get
            {
                return ResourceManager.GetString("Participante", resourceCulture);
            }
        }

        internal static string Participante_da_conversa
        {
            get
            {
                return ResourceManager.GetString("Participante_da_conversa", resourceCulture);
            }
        }

        internal static string Participantes
        {
            get
            {
                return ResourceManager.GetString("Participantes", resourceCulture);
            }
        }

        /// <summary>
        /// Lookup is case-sensitive unless ResourceManager.IgnoreCase is set, so this lowercase key
        /// is distinct from any entry spelled "Passos".
        /// </summary>
        internal static string passos
        {
            get
            {
                return ResourceManager.GetString("passos", resourceCulture);
            }
        }

        internal static string Passos_e_Distancia
        {
            get
            {
                return ResourceManager.GetString("Passos_e_Distancia", resourceCulture);
            }
        }

        internal static string Pasta
        {
            get
            {
                return ResourceManager.GetString("Pasta", resourceCulture);
            }
        }

        internal static string Pasta_do_Dispositivo
        {
            get
            {
                return ResourceManager.GetString("Pasta_do_Dispositivo", resourceCulture);
            }
        }

        internal static string Pasta_Selecionada_p0
        {
            get
            {
                return ResourceManager.GetString("Pasta_Selecionada_p0", resourceCulture);
            }
        }

        internal static string Pastas
        {
            get
            {
                return ResourceManager.GetString("Pastas", resourceCulture);
            }
        }

        internal static string Pastas_do_Caso
        {
            get
            {
                return ResourceManager.GetString("Pastas_do_Caso", resourceCulture);
            }
        }

        internal static string Path
        {
            get
            {
                return ResourceManager.GetString("Path", resourceCulture);
            }
        }

        internal static string Pausada
        {
            get
            {
                return ResourceManager.GetString("Pausada", resourceCulture);
            }
        }

        internal static string Pausadas
        {
            get
            {
                return ResourceManager.GetString("Pausadas", resourceCulture);
            }
        }

        internal static string Pausados
        {
            get
            {
                return ResourceManager.GetString("Pausados", resourceCulture);
            }
        }

        internal static string Pausar
        {
            get
            {
                return ResourceManager.GetString("Pausar", resourceCulture);
            }
        }

        internal static string Pausar_Tarefa
        {
            get
            {
                return ResourceManager.GetString("Pausar_Tarefa", resourceCulture);
            }
        }

        internal static string Peixes
        {
            get
            {
                return ResourceManager.GetString("Peixes", resourceCulture);
            }
        }

        internal static string Pendente
        {
            get
            {
                return ResourceManager.GetString("Pendente", resourceCulture);
            }
        }

        internal static string Pequena_Empresa
        {
            get
            {
                return ResourceManager.GetString("Pequena_Empresa", resourceCulture);
            }
        }

        internal static string Percentual_Corte
        {
            get
            {
                return ResourceManager.GetString("Percentual_Corte", resourceCulture);
            }
        }

        internal static string Perdida
        {
            get
            {
                return ResourceManager.GetString("Perdida", resourceCulture);
            }
        }

        internal static string Perfil_Facebook
        {
            get
            {
                return ResourceManager.GetString("Perfil_Facebook", resourceCulture);
            }
        }

        internal static string Perfil_Linkedin
        {
            get
            {
                return ResourceManager.GetString("Perfil_Linkedin", resourceCulture);
            }
        }

        internal static string Perfil_Privado
        {
            get
            {
                return ResourceManager.GetString("Perfil_Privado", resourceCulture);
            }
        }

        internal static string Perfis
        {
            get
            {
                return ResourceManager.GetString("Perfis", resourceCulture);
            }
        }

        internal static string Perfis_Capturados
        {
            get
            {
                return ResourceManager.GetString("Perfis_Capturados", resourceCulture);
            }
        }

        internal static string Periodo
        {
            get
            {
                return ResourceManager.GetString("Periodo", resourceCulture);
            }
        }

        /// <summary>
        /// This key differs from Periodo above only by the accented character, and the two resolve
        /// to separate resource entries. A normalising or accent-stripping rename of either one
        /// would collide with the other.
        /// </summary>
        internal static string Período
        {
            get
            {
                return ResourceManager.GetString("Período", resourceCulture);
            }
        }

        internal static string Personalizada
        {
            get
            {
                return ResourceManager.GetString("Personalizada", resourceCulture);
            }
        }

        internal static string Perspectiva
        {
            get
            {
                return ResourceManager.GetString("Perspectiva", resourceCulture);
            }
        }

        internal static string Pertinencia
        {
            get
            {
                return ResourceManager.GetString("Pertinencia", resourceCulture);
            }
        }

        internal static string Peruano
        {
            get
            {
                return ResourceManager.GetString("Peruano", resourceCulture);
            }
        }

        internal static string Pesquisa
        {
            get
            {
                return ResourceManager.GetString("Pesquisa", resourceCulture);
            }
        }

        internal static string Pesquisa_DP
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_DP", resourceCulture);
            }
        }

        internal static string Pesquisa_em_Arquivo
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_em_Arquivo", resourceCulture);
            }
        }

        internal static string Pesquisa_em_Arquivos
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_em_Arquivos", resourceCulture);
            }
        }

        internal static string Pesquisa_em_Arquivos_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_em_Arquivos_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_em_Cluster_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_em_Cluster_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_em_Fontes_Abertas
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_em_Fontes_Abertas", resourceCulture);
            }
        }

        internal static string Pesquisa_em_Fontes_Abertas_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_em_Fontes_Abertas_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_em_Video_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_em_Video_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_Pontuada
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Pontuada", resourceCulture);
            }
        }

        internal static string Pesquisa_Rapida
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Rapida", resourceCulture);
            }
        }

        internal static string Pesquisa_Rapida_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Rapida_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_Rapida_no_Banco_de_Dados
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Rapida_no_Banco_de_Dados", resourceCulture);
            }
        }

        internal static string Pesquisa_Rapida_no_Banco_de_Dados_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Rapida_no_Banco_de_Dados_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_Rapida_no_Board
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Rapida_no_Board", resourceCulture);
            }
        }

        internal static string Pesquisa_Rapida_no_Board_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Rapida_no_Board_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_Banco_Temporario
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_Banco_Temporario", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_Banco_Temporario_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_Banco_Temporario_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_Bases_Integradas
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_Bases_Integradas", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_Bases_Integradas_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_Bases_Integradas_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_Board
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_Board", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_Board_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_Board_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_Pontuada
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_Pontuada", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_Pontuada_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_Pontuada_ML", resourceCulture);
            }
        }

        internal static string Pesquisa_Visual_Publica
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Visual_Publica", resourceCulture);
            }
        }

        internal static string Pesquisa_Web
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Web", resourceCulture);
            }
        }

        internal static string Pesquisa_Web_Services
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Web_Services", resourceCulture);
            }
        }

        internal static string Pesquisa_Web_Services_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisa_Web_Services_ML", resourceCulture);
            }
        }

        internal static string Pesquisando_na_base_Colab
        {
            get
            {
                return ResourceManager.GetString("Pesquisando_na_base_Colab", resourceCulture);
            }
        }

        internal static string Pesquisando_TP
        {
            get
            {
                return ResourceManager.GetString("Pesquisando_TP", resourceCulture);
            }
        }

        internal static string Pesquisar
        {
            get
            {
                return ResourceManager.GetString("Pesquisar", resourceCulture);
            }
        }

        internal static string Pesquisar_Arquivos
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_Arquivos", resourceCulture);
            }
        }

        internal static string Pesquisar_Casos
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_Casos", resourceCulture);
            }
        }

        internal static string Pesquisar_com
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_com", resourceCulture);
            }
        }

        internal static string Pesquisar_como_Tabela_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_como_Tabela_ML", resourceCulture);
            }
        }

        internal static string Pesquisar_em
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_em", resourceCulture);
            }
        }

        internal static string Pesquisar_em_Area_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_em_Area_ML", resourceCulture);
            }
        }

        internal static string Pesquisar_em_Cluster_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_em_Cluster_ML", resourceCulture);
            }
        }

        internal static string Pesquisar_em_Video_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_em_Video_ML", resourceCulture);
            }
        }

        internal static string Pesquisar_na_web
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_na_web", resourceCulture);
            }
        }

        internal static string Pesquisar_no_Banco_de_Inteligencia_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_no_Banco_de_Inteligencia_ML", resourceCulture);
            }
        }

        internal static string Pesquisar_no_Banco_Temporario_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_no_Banco_Temporario_ML", resourceCulture);
            }
        }

        internal static string Pesquisar_nos_Dispositivos_ML
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_nos_Dispositivos_ML", resourceCulture);
            }
        }

        internal static string Pesquisar_OCR
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_OCR", resourceCulture);
            }
        }

        internal static string Pesquisar_por
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_por", resourceCulture);
            }
        }

        internal static string Pesquisar_registros_semelhantes
        {
            get
            {
                return ResourceManager.GetString("Pesquisar_registros_semelhantes", resourceCulture);
            }
        }

        internal static string Pesquisas
        {
            get
            {
                return ResourceManager.GetString("Pesquisas", resourceCulture);
            }
        }

        internal static string Pessoa_Fisica
        {
            get
            {
                return ResourceManager.GetString("Pessoa_Fisica", resourceCulture);
            }
        }

        internal static string Pessoa_Juridica
        {
            get
            {
                return ResourceManager.GetString("Pessoa_Juridica", resourceCulture);
            }
        }

        internal static string Pessoas
        {
            get
            {
                return ResourceManager.GetString("Pessoas", resourceCulture);
            }
        }

        internal static string Pessoas_Investigadas
        {
            get
            {
                return ResourceManager.GetString("Pessoas_Investigadas", resourceCulture);
            }
        }

        internal static string Pessoas_Sem_CPF_CNPJ_Identificados
        {
            get
            {
                return ResourceManager.GetString("Pessoas_Sem_CPF_CNPJ_Identificados", resourceCulture);
            }
        }

        internal static string Piramide
        {
            get
            {
                return ResourceManager.GetString("Piramide", resourceCulture);
            }
        }

        internal static string Pizza
        {
            get
            {
                return ResourceManager.GetString("Pizza", resourceCulture);
            }
        }

        internal static string Planilhas
        {
            get
            {
                return ResourceManager.GetString("Planilhas", resourceCulture);
            }
        }

        internal static string Plano
        {
            get
            {
                return ResourceManager.GetString("Plano", resourceCulture);
            }
        }

        internal static string Play_Store
        {
            get
            {
                return ResourceManager.GetString("Play_Store", resourceCulture);
            }
        }

        internal static string Poligono
        {
            get
            {
                return ResourceManager.GetString("Poligono", resourceCulture);
            }
        }

        internal static string Polinomial
        {
            get
            {
                return ResourceManager.GetString("Polinomial", resourceCulture);
            }
        }

        internal static string Politica_de_Regras
        {
            get
            {
                return ResourceManager.GetString("Politica_de_Regras", resourceCulture);
            }
        }

        internal static string Ponto_de_milhar
        {
            get
            {
                return ResourceManager.GetString("Ponto_de_milhar", resourceCulture);
            }
        }

        internal static string Ponto_e_virgula
        {
            get
            {
                return ResourceManager.GetString("Ponto_e_virgula", resourceCulture);
            }
        }

        internal static string Pontos
        {
            get
            {
                return ResourceManager.GetString("Pontos", resourceCulture);
            }
        }

        internal static string Pontos_de_Interesse
        {
            get
            {
                return ResourceManager.GetString("Pontos_de_Interesse", resourceCulture);
            }
        }

        internal static string Pontuacao
        {
            get
            {
                return ResourceManager.GetString("Pontuacao", resourceCulture);
            }
        }

        internal static string Pontuada
        {
            get
            {
                return ResourceManager.GetString("Pontuada", resourceCulture);
            }
        }

        internal static string Porta
        {
            get
            {
                return ResourceManager.GetString("Porta", resourceCulture);
            }
        }

        internal static string Portugues
        {
            get
            {
                return ResourceManager.GetString("Portugues", resourceCulture);
            }
        }

        internal static string Posicao
        {
            get
            {
                return ResourceManager.GetString("Posicao", resourceCulture);
            }
        }

        internal static string Posicao_da_Legenda
        {
            get
            {
                return ResourceManager.GetString("Posicao_da_Legenda", resourceCulture);
            }
        }

        internal static string Posicao_Horizontal
        {
            get
            {
                return ResourceManager.GetString("Posicao_Horizontal", resourceCulture);
            }
        }

        internal static string Posicao_Vertical
        {
            get
            {
                return ResourceManager.GetString("Posicao_Vertical", resourceCulture);
            }
        }

        internal static string Possui_Alarme
        {
            get
            {
                return ResourceManager.GetString("Possui_Alarme", resourceCulture);
            }
        }

        internal static string Possui_data
        {
            get
            {
                return ResourceManager.GetString("Possui_data", resourceCulture);
            }
        }

        internal static string Possui_hora
        {
            get
            {
                return ResourceManager.GetString("Possui_hora", resourceCulture);
            }
        }

        internal static string Postagens
        {
            get
            {
                return ResourceManager.GetString("Postagens", resourceCulture);
            }
        }

        internal static string Postgre
        {
            get
            {
                return ResourceManager.GetString("Postgre", resourceCulture);
            }
        }

        internal static string Potencia
        {
            get
            {
                return ResourceManager.GetString("Potencia", resourceCulture);
            }
        }

        internal static string Poupanca
        {
            get
            {
                return ResourceManager.GetString("Poupanca", resourceCulture);
            }
        }

        internal static string Prazo
        {
            get
            {
                return ResourceManager.GetString("Prazo", resourceCulture);
            }
        }

        internal static string Prazo_Atual
        {
            get
            {
                return ResourceManager.GetString("Prazo_Atual", resourceCulture);
            }
        }

        internal static string Prazo_Atual_DP
        {
            get
            {
                return ResourceManager.GetString("Prazo_Atual_DP", resourceCulture);
            }
        }

        internal static string Prazo_da_Tarefa_DP
        {
            get
            {
                return ResourceManager.GetString("Prazo_da_Tarefa_DP", resourceCulture);
            }
        }

        internal static string Prazo_de_Execucao
        {
            get
            {
                return ResourceManager.GetString("Prazo_de_Execucao", resourceCulture);
            }
        }

        internal static string Prazo_de_Notificacao
        {
            get
            {
                return ResourceManager.GetString("Prazo_de_Notificacao", resourceCulture);
            }
        }

        internal static string Prazo_Sugerido_DP
        {
            get
            {
                return ResourceManager.GetString("Prazo_Sugerido_DP", resourceCulture);
            }
        }

        internal static string Predicao_de_Ligacoes
        {
            get
            {
                return ResourceManager.GetString("Predicao_de_Ligacoes", resourceCulture);
            }
        }

        /// <summary>
        /// The _MIN suffix marks yet another key, distinct from both Predicao_de_Ligacoes and
        /// Predicao_de_Ligacoes_ML.
        /// </summary>
        internal static string Predicao_de_ligacoes_MIN
        {
            get
            {
                return ResourceManager.GetString("Predicao_de_ligacoes_MIN", resourceCulture);
            }
        }

        internal static string Predicao_de_Ligacoes_ML
        {
            get
            {
                return ResourceManager.GetString("Predicao_de_Ligacoes_ML", resourceCulture);
            }
        }

        internal static string Preenchido
        {
            get
            {
                return ResourceManager.GetString("Preenchido", resourceCulture);
            }
        }

        internal static string Prefixo
        {
            get
            {
                return ResourceManager.GetString("Prefixo", resourceCulture);
            }
        }

        internal static string Preparado
        {
            get
            {
                return ResourceManager.GetString("Preparado", resourceCulture);
            }
        }

        internal static string Preparando_dados_TP
        {
            get
            {
                return ResourceManager.GetString("Preparando_dados_TP", resourceCulture);
            }
        }

        internal static string Preparando_objetos
        {
            get
            {
                return ResourceManager.GetString("Preparando_objetos", resourceCulture);
            }
        }

        internal static string Preparando_Tabelas_Temporarias
        {
            get
            {
                return ResourceManager.GetString("Preparando_Tabelas_Temporarias", resourceCulture);
            }
        }

        internal static string Preparar_Objetos
        {
            get
            {
                return ResourceManager.GetString("Preparar_Objetos", resourceCulture);
            }
        }

        internal static string Preview_da_Tarefa
        {
            get
            {
                return ResourceManager.GetString("Preview_da_Tarefa", resourceCulture);
            }
        }

        internal static string Preview_do_Gateway
        {
            get
            {
                return ResourceManager.GetString("Preview_do_Gateway", resourceCulture);
            }
        }

        internal static string Previsao_de_Fim
        {
            get
            {
                return ResourceManager.GetString("Previsao_de_Fim", resourceCulture);
            }
        }

        internal static string Previsao_de_Termino
        {
            get
            {
                return ResourceManager.GetString("Previsao_de_Termino", resourceCulture);
            }
        }

        internal static string Prim_Atividade
        {
            get
            {
                return ResourceManager.GetString("Prim_Atividade", resourceCulture);
            }
        }

        internal static string Primario_Completo
        {
            get
            {
                return ResourceManager.GetString("Primario_Completo", resourceCulture);
            }
        }

        internal static string Primario_Incompleto
        {
            get
            {
                return ResourceManager.GetString("Primario_Incompleto", resourceCulture);
            }
        }

        internal static string Primeira_atividade
        {
            get
            {
                return ResourceManager.GetString("Primeira_atividade", resourceCulture);
            }
        }

        internal static string Primeira_Atividade_Abv
        {
            get
            {
                return ResourceManager.GetString("Primeira_Atividade_Abv", resourceCulture);
            }
        }

        internal static string Primeira_letra_da_frase_em_maiuscula
        {
            get
            {
                return ResourceManager.GetString("Primeira_letra_da_frase_em_maiuscula", resourceCulture);
            }
        }

        internal static string Primeira_Letra_Das_Palavras_Em_Maiuscula
        {
            get
            {
                return ResourceManager.GetString("Primeira_Letra_Das_Palavras_Em_Maiuscula", resourceCulture);
            }
        }

        internal static string Primeira_linha_contem_nomes_de_campo
        {
            get
            {
                return ResourceManager.GetString("Primeira_linha_contem_nomes_de_campo", resourceCulture);
            }
        }

        internal static string Primeira_Mensagem
        {
            get
            {
                return ResourceManager.GetString("Primeira_Mensagem", resourceCulture);
            }
        }

        internal static string Primeira_periferia
        {
            get
            {
                return ResourceManager.GetString("Primeira_periferia", resourceCulture);
            }
        }

        internal static string Primo
        {
            get
            {
                return ResourceManager.GetString("Primo", resourceCulture);
            }
        }

        internal static string Principal
        {
            get
            {
                return ResourceManager.GetString("Principal", resourceCulture);
            }
        }

        internal static string Priorizar_banco_Caseboard
        {
            get
            {
                return ResourceManager.GetString("Priorizar_banco_Caseboard", resourceCulture);
            }
        }

        internal static string Priorizar_banco_temporario
        {
            get
            {
                return ResourceManager.GetString("Priorizar_banco_temporario", resourceCulture);
            }
        }

        internal static string Priorizar_dados_do_banco
        {
            get
            {
                return ResourceManager.GetString("Priorizar_dados_do_banco", resourceCulture);
            }
        }

        internal static string Priorizar_dados_do_checkin
        {
            get
            {
                return ResourceManager.GetString("Priorizar_dados_do_checkin", resourceCulture);
            }
        }

        internal static string Privacidade
        {
            get
            {
                return ResourceManager.GetString("Privacidade", resourceCulture);
            }
        }

        internal static string Privado
        {
            get
            {
                return ResourceManager.GetString("Privado", resourceCulture);
            }
        }

        internal static string Pro
        {
            get
            {
                return ResourceManager.GetString("Pro", resourceCulture);
            }
        }

        internal static string Pro_DP
        {
            get
            {
                return ResourceManager.GetString("Pro_DP", resourceCulture);
            }
        }

        internal static string Processamento
        {
            get
            {
                return ResourceManager.GetString("Processamento", resourceCulture);
            }
        }

        internal static string Processando
        {
            get
            {
                return ResourceManager.GetString("Processando", resourceCulture);
            }
        }

        internal static string Processando_faces_P0_de_P1
        {
            get
            {
                // The text is returned as stored, with no formatting applied here. Any values
                // inserted into it are supplied by the caller.
                return ResourceManager.GetString("Processando_faces_P0_de_P1", resourceCulture);
            }
        }

        internal static string Processando_TP
        {
            get
            {
                return ResourceManager.GetString("Processando_TP", resourceCulture);
            }
        }

        internal static string Processar
        {
            get
            {
                return ResourceManager.GetString("Processar", resourceCulture);
            }
        }

        internal static string Processar_Busca_de_Faces
        {
            get
            {
                return ResourceManager.GetString("Processar_Busca_de_Faces", resourceCulture);
            }
        }

        internal static string Processar_Deteccao_de_Objetos
        {
            get
            {
                return ResourceManager.GetString("Processar_Deteccao_de_Objetos", resourceCulture);
            }
        }

        internal static string Processar_Faces
        {
            get
            {
                return ResourceManager.GetString("Processar_Faces", resourceCulture);
            }
        }

        internal static string Processar_Metadados
        {
            get
            {
                return ResourceManager.GetString("Processar_Metadados", resourceCulture);
            }
        }

        internal static string Processar_OCR
        {
            get
            {
                return ResourceManager.GetString("Processar_OCR", resourceCulture);
            }
        }

        internal static string Processar_video
        {
            get
            {
                return ResourceManager.GetString("Processar_video", resourceCulture);
            }
        }

        internal static string Processo_Finalizado
        {
            get
            {
                return ResourceManager.GetString("Processo_Finalizado", resourceCulture);
            }
        }

        internal static string Procurar_Icones
        {
            get
            {
                return ResourceManager.GetString("Procurar_Icones", resourceCulture);
            }
        }

        internal static string Profissional
        {
            get
            {
                return ResourceManager.GetString("Profissional", resourceCulture);
            }
        }

        internal static string Progresso
        {
            get
            {
                return ResourceManager.GetString("Progresso", resourceCulture);
            }
        }

        internal static string Pronto_para_checkin
        {
            get
            {
                return ResourceManager.GetString("Pronto_para_checkin", resourceCulture);
            }
        }

        internal static string Proporcao
        {
            get
            {
                return ResourceManager.GetString("Proporcao", resourceCulture);
            }
        }

        internal static string Propriedades
        {
            get
            {
                return ResourceManager.GetString("Propriedades", resourceCulture);
            }
        }

        internal static string Propriedades_da_ligacao
        {
            get
            {
                return ResourceManager.GetString("Propriedades_da_ligacao", resourceCulture);
            }
        }

        /// <summary>
        /// The key literal must keep the exact spelling of the resource entry name, even where it
        /// looks misspelt. Correcting it here alone would make the lookup return null.
        /// </summary>
        internal static string Propriedades_Regrassao
        {
            get
            {
                return ResourceManager.GetString("Propriedades_Regrassao", resourceCulture);
            }
        }

        internal static string Proprietario
        {
            get
            {
                return ResourceManager.GetString("Proprietario", resourceCulture);
            }
        }

        internal static string Provedor
        {
            get
            {
                return ResourceManager.GetString("Provedor", resourceCulture);
            }
        }

        internal static string Proximo
        {
            get
            {
                return ResourceManager.GetString("Proximo", resourceCulture);
            }
        }

        internal static string Proxy
        {
            get
            {
                return ResourceManager.GetString("Proxy", resourceCulture);
            }
        }

        internal static string Publicacao
        {
            get
            {
                return ResourceManager.GetString("Publicacao", resourceCulture);
            }
        }

        internal static string Publicacao_p0
        {
            get
            {
                return ResourceManager.GetString("Publicacao_p0", resourceCulture);
            }
        }

        internal static string Publicacoes
        {
            get
            {
                return ResourceManager.GetString("Publicacoes", resourceCulture);
            }
        }

        internal static string Publico
        {
            get
            {
                return ResourceManager.GetString("Publico", resourceCulture);
            }
        }

        internal static string Publico_e_editavel
        {
            get
            {
                return ResourceManager.GetString("Publico_e_editavel", resourceCulture);
            }
        }

        internal static string Publico_e_nao_editavel
        {
            get
            {
                return ResourceManager.GetString("Publico_e_nao_editavel", resourceCulture);
            }
        }

        internal static string Publico_Editavel_ML
        {
            get
            {
                return ResourceManager.GetString("Publico_Editavel_ML", resourceCulture);
            }
        }

        internal static string Publico_Nao_Editavel_ML
        {
            get
            {
                return ResourceManager.GetString("Publico_Nao_Editavel_ML", resourceCulture);
            }
        }

        internal static string Quadrado
        {
            get
            {
                return ResourceManager.GetString("Quadrado", resourceCulture);
            }
        }

        internal static string Qualificador_de_texto
        {
            get
            {
                return ResourceManager.GetString("Qualificador_de_texto", resourceCulture);
            }
        }

        internal static string Quantidade
        {
            // The getters here only read resources and never write shared state. Any thread-safety
            // therefore comes from ResourceManager itself, not from this class.
            get
            {
                return ResourceManager.GetString("Quantidade", resourceCulture);
            }
        }
    }
}
