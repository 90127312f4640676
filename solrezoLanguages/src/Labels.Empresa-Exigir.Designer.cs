namespace _solrezo.Languages {
    internal partial class Labels {
        internal static string Empresa_Privada_SA {
            get {
                return ResourceManager.GetString("Empresa_Privada_SA", resourceCulture);
            }
        }
        internal static string Empresa_Privada_SS {
            get {
                return ResourceManager.GetString("Empresa_Privada_SS", resourceCulture);
            }
        }
        internal static string Empresa_Publica {
            get {
                return ResourceManager.GetString("Empresa_Publica", resourceCulture);
            }
        }
        internal static string Encerrar {
            get {
                return ResourceManager.GetString("Encerrar", resourceCulture);
            }
        }
        internal static string Endereco {
            get {
                return ResourceManager.GetString("Endereco", resourceCulture);
            }
        }
        internal static string Endereco_Ligacao {
            get {
                return ResourceManager.GetString("Endereco_Ligacao", resourceCulture);
            }
        }
        internal static string Enderecos {
            get {
                return ResourceManager.GetString("Enderecos", resourceCulture);
            }
        }
        internal static string Enderecos_nao_encontrados {
            get {
                return ResourceManager.GetString("Enderecos_nao_encontrados", resourceCulture);
            }
        }
        internal static string Energia_Ativa {
            get {
                return ResourceManager.GetString("Energia_Ativa", resourceCulture);
            }
        }
        internal static string Energia_de_Resistencia {
            get {
                return ResourceManager.GetString("Energia_de_Resistencia", resourceCulture);
            }
        }
        internal static string Engrenagem {
            get {
                return ResourceManager.GetString("Engrenagem", resourceCulture);
            }
        }
        internal static string Enriquecimento_de_Dados {
            get {
                return ResourceManager.GetString("Enriquecimento_de_Dados", resourceCulture);
            }
        }
        internal static string Enriquecimento_de_Dados_BCI {
            get {
                return ResourceManager.GetString("Enriquecimento_de_Dados_BCI", resourceCulture);
            }
        }
        internal static string Enriquecimento_de_Dados_Diretrix {
            get {
                return ResourceManager.GetString("Enriquecimento_de_Dados_Diretrix", resourceCulture);
            }
        }
        internal static string Enriquecimento_de_Dados_ML {
            get {
                return ResourceManager.GetString("Enriquecimento_de_Dados_ML", resourceCulture);
            }
        }
        internal static string Enriquecimento_de_Dados_UnitFour {
            get {
                return ResourceManager.GetString("Enriquecimento_de_Dados_UnitFour", resourceCulture);
            }
        }
        internal static string Enterprise {
            get {
                return ResourceManager.GetString("Enterprise", resourceCulture);
            }
        }
        internal static string Enterprise_DP {
            get {
                return ResourceManager.GetString("Enterprise_DP", resourceCulture);
            }
        }
        internal static string Entidade {
            get {
                return ResourceManager.GetString("Entidade", resourceCulture);
            }
        }
        internal static string Entidade_A {
            get {
                return ResourceManager.GetString("Entidade_A", resourceCulture);
            }
        }
        internal static string Entidade_B {
            get {
                return ResourceManager.GetString("Entidade_B", resourceCulture);
            }
        }
        internal static string Entidade_Colab {
            get {
                return ResourceManager.GetString("Entidade_Colab", resourceCulture);
            }
        }
        internal static string Entidade_Colab_DP {
            get {
                return ResourceManager.GetString("Entidade_Colab_DP", resourceCulture);
            }
        }
        internal static string Entidade_Correspondente_DP {
            get {
                return ResourceManager.GetString("Entidade_Correspondente_DP", resourceCulture);
            }
        }
        internal static string Entidade_Destino {
            get {
                return ResourceManager.GetString("Entidade_Destino", resourceCulture);
            }
        }
        internal static string Entidade_Ligacao {
            get {
                return ResourceManager.GetString("Entidade_Ligacao", resourceCulture);
            }
        }
        internal static string entidade_MIN {
            get {
                return ResourceManager.GetString("entidade_MIN", resourceCulture);
            }
        }
        internal static string Entidade_Modelo {
            get {
                return ResourceManager.GetString("Entidade_Modelo", resourceCulture);
            }
        }
        internal static string Entidade_Origem {
            get {
                return ResourceManager.GetString("Entidade_Origem", resourceCulture);
            }
        }
        internal static string Entidade_Principal {
            get {
                return ResourceManager.GetString("Entidade_Principal", resourceCulture);
            }
        }
        internal static string EntidadeA_x_EntidadeB {
            get {
                return ResourceManager.GetString("EntidadeA_x_EntidadeB", resourceCulture);
            }
        }
        internal static string EntidadeA_x_Ligacao {
            get {
                return ResourceManager.GetString("EntidadeA_x_Ligacao", resourceCulture);
            }
        }
        internal static string Entidades {
            get {
                return ResourceManager.GetString("Entidades", resourceCulture);
            }
        }
        internal static string Entidades_A {
            get {
                return ResourceManager.GetString("Entidades_A", resourceCulture);
            }
        }
        internal static string Entidades_B {
            get {
                return ResourceManager.GetString("Entidades_B", resourceCulture);
            }
        }
        internal static string Entidades_do_Diagrama {
            get {
                return ResourceManager.GetString("Entidades_do_Diagrama", resourceCulture);
            }
        }
        internal static string Entidades_DP {
            get {
                return ResourceManager.GetString("Entidades_DP", resourceCulture);
            }
        }
        internal static string Entidades_e_Ligacoes {
            get {
                return ResourceManager.GetString("Entidades_e_Ligacoes", resourceCulture);
            }
        }
        internal static string Entidades_Ligadas {
            get {
                return ResourceManager.GetString("Entidades_Ligadas", resourceCulture);
            }
        }
        internal static string Entidades_ligadas_min {
            get {
                return ResourceManager.GetString("Entidades_ligadas_min", resourceCulture);
            }
        }
        internal static string entidades_ligadas_min2 {
            get {
                return ResourceManager.GetString("entidades_ligadas_min2", resourceCulture);
            }
        }
        internal static string Entidades_Ligadas_ML {
            get {
                return ResourceManager.GetString("Entidades_Ligadas_ML", resourceCulture);
            }
        }
        internal static string Entidades_ligadas_Mm {
            get {
                return ResourceManager.GetString("Entidades_ligadas_Mm", resourceCulture);
            }
        }
        internal static string entidades_min {
            get {
                return ResourceManager.GetString("entidades_min", resourceCulture);
            }
        }
        internal static string Entidades_por_Repeticao {
            get {
                return ResourceManager.GetString("Entidades_por_Repeticao", resourceCulture);
            }
        }
        internal static string Entidades_Selecionadas {
            get {
                return ResourceManager.GetString("Entidades_Selecionadas", resourceCulture);
            }
        }
        internal static string Entidades_selecionadas_min {
            get {
                return ResourceManager.GetString("Entidades_selecionadas_min", resourceCulture);
            }
        }
        internal static string Entrada {
            get {
                return ResourceManager.GetString("Entrada", resourceCulture);
            }
        }
        internal static string Entrada_seta {
            get {
                return ResourceManager.GetString("Entrada_seta", resourceCulture);
            }
        }
        internal static string Entre {
            get {
                return ResourceManager.GetString("Entre", resourceCulture);
            }
        }
        internal static string Entre_Investigados {
            get {
                return ResourceManager.GetString("Entre_Investigados", resourceCulture);
            }
        }
        internal static string Enviada {
            get {
                return ResourceManager.GetString("Enviada", resourceCulture);
            }
        }
        internal static string Enviada_para {
            get {
                return ResourceManager.GetString("Enviada_para", resourceCulture);
            }
        }
        internal static string Enviada_para_DP {
            get {
                return ResourceManager.GetString("Enviada_para_DP", resourceCulture);
            }
        }
        internal static string Enviada_por_DP {
            get {
                return ResourceManager.GetString("Enviada_por_DP", resourceCulture);
            }
        }
        internal static string Enviadas {
            get {
                return ResourceManager.GetString("Enviadas", resourceCulture);
            }
        }
        internal static string Enviado_por {
            get {
                return ResourceManager.GetString("Enviado_por", resourceCulture);
            }
        }
        internal static string Enviar {
            get {
                return ResourceManager.GetString("Enviar", resourceCulture);
            }
        }
        internal static string Enviar_Dados {
            get {
                return ResourceManager.GetString("Enviar_Dados", resourceCulture);
            }
        }
        internal static string Enviar_dados_para {
            get {
                return ResourceManager.GetString("Enviar_dados_para", resourceCulture);
            }
        }
        internal static string Enviar_Extrato_para_Analise_de_Vinculos {
            get {
                return ResourceManager.GetString("Enviar_Extrato_para_Analise_de_Vinculos", resourceCulture);
            }
        }
        internal static string Enviar_Extrato_para_o_Grafico {
            get {
                return ResourceManager.GetString("Enviar_Extrato_para_o_Grafico", resourceCulture);
            }
        }
        internal static string Enviar_Extratos_para {
            get {
                return ResourceManager.GetString("Enviar_Extratos_para", resourceCulture);
            }
        }
        internal static string Enviar_Faces_Capturadas_ML {
            get {
                return ResourceManager.GetString("Enviar_Faces_Capturadas_ML", resourceCulture);
            }
        }
        internal static string Enviar_para {
            get {
                return ResourceManager.GetString("Enviar_para", resourceCulture);
            }
        }
        internal static string Enviar_Para_ {
            get {
                return ResourceManager.GetString("Enviar_Para_", resourceCulture);
            }
        }
        internal static string Enviar_para_Analise_de_Vinculos_ML {
            get {
                return ResourceManager.GetString("Enviar_para_Analise_de_Vinculos_ML", resourceCulture);
            }
        }
        internal static string Enviar_para_Ferramenta {
            get {
                return ResourceManager.GetString("Enviar_para_Ferramenta", resourceCulture);
            }
        }
        internal static string Enviar_para_Grafico {
            get {
                return ResourceManager.GetString("Enviar_para_Grafico", resourceCulture);
            }
        }
        internal static string Enviar_para_Grafico_ML {
            get {
                return ResourceManager.GetString("Enviar_para_Grafico_ML", resourceCulture);
            }
        }
        internal static string Enviar_para_Mapa {
            get {
                return ResourceManager.GetString("Enviar_para_Mapa", resourceCulture);
            }
        }
        internal static string Enviar_para_Mapa_ML {
            get {
                return ResourceManager.GetString("Enviar_para_Mapa_ML", resourceCulture);
            }
        }
        internal static string Enviar_para_P0 {
            get {
                return ResourceManager.GetString("Enviar_para_P0", resourceCulture);
            }
        }
        internal static string Enviar_para_Padroes_Temporais {
            get {
                return ResourceManager.GetString("Enviar_para_Padroes_Temporais", resourceCulture);
            }
        }
        internal static string Enviar_para_Padroes_Temporais_ML {
            get {
                return ResourceManager.GetString("Enviar_para_Padroes_Temporais_ML", resourceCulture);
            }
        }
        internal static string Enviar_para_Reconhecimento_Facial {
            get {
                return ResourceManager.GetString("Enviar_para_Reconhecimento_Facial", resourceCulture);
            }
        }
        internal static string Enviar_para_Reconhecimento_Facial_ML {
            get {
                return ResourceManager.GetString("Enviar_para_Reconhecimento_Facial_ML", resourceCulture);
            }
        }
        internal static string Enviar_para_Tras {
            get {
                return ResourceManager.GetString("Enviar_para_Tras", resourceCulture);
            }
        }
        internal static string Enviar_para_Tras_ML {
            get {
                return ResourceManager.GetString("Enviar_para_Tras_ML", resourceCulture);
            }
        }
        internal static string Enviar_selecioados_para {
            get {
                return ResourceManager.GetString("Enviar_selecioados_para", resourceCulture);
            }
        }
        internal static string Enviar_Selecionado_e_Filhos_para_Analise_de_Vinculos {
            get {
                return ResourceManager.GetString("Enviar_Selecionado_e_Filhos_para_Analise_de_Vinculos", resourceCulture);
            }
        }
        internal static string Enviar_Selecionado_para_Analise_de_Vinculos {
            get {
                return ResourceManager.GetString("Enviar_Selecionado_para_Analise_de_Vinculos", resourceCulture);
            }
        }
        internal static string Enviar_selecionados_para {
            get {
                return ResourceManager.GetString("Enviar_selecionados_para", resourceCulture);
            }
        }
        internal static string Enviar_Selecionados_para_Analise_de_Vinculos {
            get {
                return ResourceManager.GetString("Enviar_Selecionados_para_Analise_de_Vinculos", resourceCulture);
            }
        }
        internal static string Enviar_Somente_Filhos_para_Analise_de_Vinculos {
            get {
                return ResourceManager.GetString("Enviar_Somente_Filhos_para_Analise_de_Vinculos", resourceCulture);
            }
        }
        internal static string Envolvidos {
            get {
                return ResourceManager.GetString("Envolvidos", resourceCulture);
            }
        }
        internal static string Equatoriano {
            get {
                return ResourceManager.GetString("Equatoriano", resourceCulture);
            }
        }
        internal static string Equipe {
            get {
                return ResourceManager.GetString("Equipe", resourceCulture);
            }
        }
        internal static string Equipe_DP {
            get {
                return ResourceManager.GetString("Equipe_DP", resourceCulture);
            }
        }
        internal static string Equipe_Tarefa {
            get {
                return ResourceManager.GetString("Equipe_Tarefa", resourceCulture);
            }
        }
        internal static string Equipes {
            get {
                return ResourceManager.GetString("Equipes", resourceCulture);
            }
        }
        internal static string Equipes_Configuradas {
            get {
                return ResourceManager.GetString("Equipes_Configuradas", resourceCulture);
            }
        }
        internal static string ERB {
            get {
                return ResourceManager.GetString("ERB", resourceCulture);
            }
        }
        internal static string ERB_Importada {
            get {
                return ResourceManager.GetString("ERB_Importada", resourceCulture);
            }
        }
        internal static string Erro {
            get {
                return ResourceManager.GetString("Erro", resourceCulture);
            }
        }
        internal static string Erro_ao_salvar {
            get {
                return ResourceManager.GetString("Erro_ao_salvar", resourceCulture);
            }
        }
        internal static string Escala_de_Tempo {
            get {
                return ResourceManager.GetString("Escala_de_Tempo", resourceCulture);
            }
        }
        internal static string Escolher_arquivo {
            get {
                return ResourceManager.GetString("Escolher_arquivo", resourceCulture);
            }
        }
        internal static string Escolher_papel_timbrado {
            get {
                return ResourceManager.GetString("Escolher_papel_timbrado", resourceCulture);
            }
        }
        internal static string Escolher_Proxima_Tarefa {
            get {
                return ResourceManager.GetString("Escolher_Proxima_Tarefa", resourceCulture);
            }
        }
        internal static string Escolher_um_modelo_pronto_para_o_subfluxo {
            get {
                return ResourceManager.GetString("Escolher_um_modelo_pronto_para_o_subfluxo", resourceCulture);
            }
        }
        internal static string Escorpiao {
            get {
                return ResourceManager.GetString("Escorpiao", resourceCulture);
            }
        }
        internal static string Escudo {
            get {
                return ResourceManager.GetString("Escudo", resourceCulture);
            }
        }
        internal static string Esp {
            get {
                return ResourceManager.GetString("Esp", resourceCulture);
            }
        }
        internal static string Espacar_Mais_na_Horizontal {
            get {
                return ResourceManager.GetString("Espacar_Mais_na_Horizontal", resourceCulture);
            }
        }
        internal static string Espacar_Mais_na_Vertical {
            get {
                return ResourceManager.GetString("Espacar_Mais_na_Vertical", resourceCulture);
            }
        }
        internal static string Espacar_Menos_na_Horizontal {
            get {
                return ResourceManager.GetString("Espacar_Menos_na_Horizontal", resourceCulture);
            }
        }
        internal static string Espacar_Menos_na_Vertical {
            get {
                return ResourceManager.GetString("Espacar_Menos_na_Vertical", resourceCulture);
            }
        }
        internal static string Espacar_na_Horizontal {
            get {
                return ResourceManager.GetString("Espacar_na_Horizontal", resourceCulture);
            }
        }
        internal static string Espacar_na_Horizontal_ML {
            get {
                return ResourceManager.GetString("Espacar_na_Horizontal_ML", resourceCulture);
            }
        }
        internal static string Espacar_na_Vertical {
            get {
                return ResourceManager.GetString("Espacar_na_Vertical", resourceCulture);
            }
        }
        internal static string Espacar_na_Vertical_ML {
            get {
                return ResourceManager.GetString("Espacar_na_Vertical_ML", resourceCulture);
            }
        }
        internal static string Espaco {
            get {
                return ResourceManager.GetString("Espaco", resourceCulture);
            }
        }
        internal static string Espanhol {
            get {
                return ResourceManager.GetString("Espanhol", resourceCulture);
            }
        }
        internal static string Especificos {
            get {
                return ResourceManager.GetString("Especificos", resourceCulture);
            }
        }
        internal static string Espessura {
            get {
                return ResourceManager.GetString("Espessura", resourceCulture);
            }
        }
        internal static string Espessura_da_Ligacao {
            get {
                return ResourceManager.GetString("Espessura_da_Ligacao", resourceCulture);
            }
        }
        internal static string Espessura_da_Linha {
            get {
                return ResourceManager.GetString("Espessura_da_Linha", resourceCulture);
            }
        }
        internal static string Espessura_Padrao {
            get {
                return ResourceManager.GetString("Espessura_Padrao", resourceCulture);
            }
        }
        internal static string Esquema_de_Gestao {
            get {
                return ResourceManager.GetString("Esquema_de_Gestao", resourceCulture);
            }
        }
        internal static string Esquerda {
            get {
                return ResourceManager.GetString("Esquerda", resourceCulture);
            }
        }
        internal static string esta_com {
            get {
                return ResourceManager.GetString("esta_com", resourceCulture);
            }
        }
        internal static string Esta_mensagem_foi_deletada {
            get {
                return ResourceManager.GetString("Esta_mensagem_foi_deletada", resourceCulture);
            }
        }
        internal static string Esta_na_lista {
            get {
                return ResourceManager.GetString("Esta_na_lista", resourceCulture);
            }
        }
        internal static string Esta_opcao_quando_habilitada_permite_que_o_usuario_insira_os_mesmos_atributos_para_todos_os_arquivos {
            get {
                return ResourceManager.GetString("Esta_opcao_quando_habilitada_permite_que_o_usuario_insira_os_mesmos_atributos_para_todos_os_arquivos", resourceCulture);
            }
        }
        internal static string Esta_vazio {
            get {
                return ResourceManager.GetString("Esta_vazio", resourceCulture);
            }
        }
        internal static string Estado {
            get {
                return ResourceManager.GetString("Estado", resourceCulture);
            }
        }
        internal static string Estilo {
            get {
                return ResourceManager.GetString("Estilo", resourceCulture);
            }
        }
        internal static string Estilo_da_Linha {
            get {
                return ResourceManager.GetString("Estilo_da_Linha", resourceCulture);
            }
        }
        internal static string Estilo_Direcao {
            get {
                return ResourceManager.GetString("Estilo_Direcao", resourceCulture);
            }
        }
        internal static string Estilo_do_Icone {
            get {
                return ResourceManager.GetString("Estilo_do_Icone", resourceCulture);
            }
        }
        internal static string Estilo_Padrao {
            get {
                return ResourceManager.GetString("Estilo_Padrao", resourceCulture);
            }
        }
        internal static string Estrela {
            get {
                return ResourceManager.GetString("Estrela", resourceCulture);
            }
        }
        internal static string Estrutura {
            get {
                return ResourceManager.GetString("Estrutura", resourceCulture);
            }
        }
        internal static string Estrutura_da_Configuracao {
            get {
                return ResourceManager.GetString("Estrutura_da_Configuracao", resourceCulture);
            }
        }
        internal static string Estrutura_da_Pesquisa {
            get {
                return ResourceManager.GetString("Estrutura_da_Pesquisa", resourceCulture);
            }
        }
        internal static string Estrutura_da_Resposta {
            get {
                return ResourceManager.GetString("Estrutura_da_Resposta", resourceCulture);
            }
        }
        internal static string Estrutura_de_Analise {
            get {
                return ResourceManager.GetString("Estrutura_de_Analise", resourceCulture);
            }
        }
        internal static string Estrutura_de_Configuracao {
            get {
                return ResourceManager.GetString("Estrutura_de_Configuracao", resourceCulture);
            }
        }
        internal static string Estrutura_de_Importacao {
            get {
                return ResourceManager.GetString("Estrutura_de_Importacao", resourceCulture);
            }
        }
        internal static string Estrutura_de_Pastas {
            get {
                return ResourceManager.GetString("Estrutura_de_Pastas", resourceCulture);
            }
        }
        internal static string Estrutura_de_Pastas_ML {
            get {
                return ResourceManager.GetString("Estrutura_de_Pastas_ML", resourceCulture);
            }
        }
        internal static string Estrutura_do_Subfluxo {
            get {
                return ResourceManager.GetString("Estrutura_do_Subfluxo", resourceCulture);
            }
        }
        internal static string Estudou_Estuda {
            get {
                return ResourceManager.GetString("Estudou_Estuda", resourceCulture);
            }
        }
        internal static string Etiqueta {
            get {
                return ResourceManager.GetString("Etiqueta", resourceCulture);
            }
        }
        internal static string Etiqueta_Caixa_de_Evento {
            get {
                return ResourceManager.GetString("Etiqueta_Caixa_de_Evento", resourceCulture);
            }
        }
        internal static string Etiqueta_Central {
            get {
                return ResourceManager.GetString("Etiqueta_Central", resourceCulture);
            }
        }
        internal static string Etiqueta_Destino {
            get {
                return ResourceManager.GetString("Etiqueta_Destino", resourceCulture);
            }
        }
        internal static string Etiqueta_Eixo_Y {
            get {
                return ResourceManager.GetString("Etiqueta_Eixo_Y", resourceCulture);
            }
        }
        internal static string Etiqueta_Inferior {
            get {
                return ResourceManager.GetString("Etiqueta_Inferior", resourceCulture);
            }
        }
        internal static string Etiqueta_Numerica {
            get {
                return ResourceManager.GetString("Etiqueta_Numerica", resourceCulture);
            }
        }
        internal static string Etiqueta_Origem {
            get {
                return ResourceManager.GetString("Etiqueta_Origem", resourceCulture);
            }
        }
        internal static string Etiqueta_Superior {
            get {
                return ResourceManager.GetString("Etiqueta_Superior", resourceCulture);
            }
        }
        internal static string Etiquetas_da_Caixa_de_Evento {
            get {
                return ResourceManager.GetString("Etiquetas_da_Caixa_de_Evento", resourceCulture);
            }
        }
        internal static string Etiquetas_Padrao_da_Caixa_de_Evento {
            get {
                return ResourceManager.GetString("Etiquetas_Padrao_da_Caixa_de_Evento", resourceCulture);
            }
        }
        internal static string Eu {
            get {
                return ResourceManager.GetString("Eu", resourceCulture);
            }
        }
        internal static string Europeu {
            get {
                return ResourceManager.GetString("Europeu", resourceCulture);
            }
        }
        internal static string Evento {
            get {
                return ResourceManager.GetString("Evento", resourceCulture);
            }
        }
        internal static string Evento_Final {
            get {
                return ResourceManager.GetString("Evento_Final", resourceCulture);
            }
        }
        internal static string Evento_Inicial {
            get {
                return ResourceManager.GetString("Evento_Inicial", resourceCulture);
            }
        }
        internal static string Evento_Intermediario {
            get {
                return ResourceManager.GetString("Evento_Intermediario", resourceCulture);
            }
        }
        internal static string Evidencia {
            get {
                return ResourceManager.GetString("Evidencia", resourceCulture);
            }
        }
        internal static string Evidencias {
            get {
                return ResourceManager.GetString("Evidencias", resourceCulture);
            }
        }
        internal static string exatamente {
            get {
                return ResourceManager.GetString("exatamente", resourceCulture);
            }
        }
        internal static string Exato {
            get {
                return ResourceManager.GetString("Exato", resourceCulture);
            }
        }
        internal static string Excluindo_anexos_de_requisicao {
            get {
                return ResourceManager.GetString("Excluindo_anexos_de_requisicao", resourceCulture);
            }
        }
        internal static string Excluindo_requisicao_colab {
            get {
                return ResourceManager.GetString("Excluindo_requisicao_colab", resourceCulture);
            }
        }
        internal static string Excluindo_resposta_de_requisicao {
            get {
                return ResourceManager.GetString("Excluindo_resposta_de_requisicao", resourceCulture);
            }
        }
        internal static string Excluindo_todos_os_anexos_da_resposta_de_requisicao {
            get {
                return ResourceManager.GetString("Excluindo_todos_os_anexos_da_resposta_de_requisicao", resourceCulture);
            }
        }
        internal static string Excluir {
            get {
                return ResourceManager.GetString("Excluir", resourceCulture);
            }
        }
        internal static string Excluir_Chave {
            get {
                return ResourceManager.GetString("Excluir_Chave", resourceCulture);
            }
        }
        internal static string Excluir_coluna {
            get {
                return ResourceManager.GetString("Excluir_coluna", resourceCulture);
            }
        }
        internal static string Excluir_Configuracao_Bases_Integradas {
            get {
                return ResourceManager.GetString("Excluir_Configuracao_Bases_Integradas", resourceCulture);
            }
        }
        internal static string Excluir_conjunto {
            get {
                return ResourceManager.GetString("Excluir_conjunto", resourceCulture);
            }
        }
        internal static string Excluir_Conjunto_Mini {
            get {
                return ResourceManager.GetString("Excluir_Conjunto_Mini", resourceCulture);
            }
        }
        internal static string Excluir_Conjunto_ML {
            get {
                return ResourceManager.GetString("Excluir_Conjunto_ML", resourceCulture);
            }
        }
        internal static string Excluir_dados {
            get {
                return ResourceManager.GetString("Excluir_dados", resourceCulture);
            }
        }
        internal static string Excluir_Dados_do_Banco {
            get {
                return ResourceManager.GetString("Excluir_Dados_do_Banco", resourceCulture);
            }
        }
        internal static string Excluir_Dados_ML {
            get {
                return ResourceManager.GetString("Excluir_Dados_ML", resourceCulture);
            }
        }
        internal static string Excluir_Dados_Selecionados_Mini {
            get {
                return ResourceManager.GetString("Excluir_Dados_Selecionados_Mini", resourceCulture);
            }
        }
        internal static string Excluir_Dados_Tudo_Mini {
            get {
                return ResourceManager.GetString("Excluir_Dados_Tudo_Mini", resourceCulture);
            }
        }
        internal static string Excluir_do_banco {
            get {
                return ResourceManager.GetString("Excluir_do_banco", resourceCulture);
            }
        }
        internal static string Excluir_do_banco_de_dados {
            get {
                return ResourceManager.GetString("Excluir_do_banco_de_dados", resourceCulture);
            }
        }
        internal static string Excluir_em_massa {
            get {
                return ResourceManager.GetString("Excluir_em_massa", resourceCulture);
            }
        }
        internal static string Excluir_em_Massa_Mini {
            get {
                return ResourceManager.GetString("Excluir_em_Massa_Mini", resourceCulture);
            }
        }
        internal static string Excluir_Entidade_Ligada {
            get {
                return ResourceManager.GetString("Excluir_Entidade_Ligada", resourceCulture);
            }
        }
        internal static string Excluir_Entidade_Principal {
            get {
                return ResourceManager.GetString("Excluir_Entidade_Principal", resourceCulture);
            }
        }
        internal static string Excluir_Entidade_Selecionada_ML {
            get {
                return ResourceManager.GetString("Excluir_Entidade_Selecionada_ML", resourceCulture);
            }
        }
        internal static string Excluir_faces_encontradas {
            get {
                return ResourceManager.GetString("Excluir_faces_encontradas", resourceCulture);
            }
        }
        internal static string Excluir_Grupo_ML {
            get {
                return ResourceManager.GetString("Excluir_Grupo_ML", resourceCulture);
            }
        }
        internal static string Excluir_Icone {
            get {
                return ResourceManager.GetString("Excluir_Icone", resourceCulture);
            }
        }
        internal static string Excluir_Ligacao {
            get {
                return ResourceManager.GetString("Excluir_Ligacao", resourceCulture);
            }
        }
        internal static string Excluir_registros_selecionados_do_banco {
            get {
                return ResourceManager.GetString("Excluir_registros_selecionados_do_banco", resourceCulture);
            }
        }
        internal static string Excluir_Relacao {
            get {
                return ResourceManager.GetString("Excluir_Relacao", resourceCulture);
            }
        }
        internal static string Excluir_selecionados {
            get {
                return ResourceManager.GetString("Excluir_selecionados", resourceCulture);
            }
        }
        internal static string Excluir_Selecionados_Mini {
            get {
                return ResourceManager.GetString("Excluir_Selecionados_Mini", resourceCulture);
            }
        }
        internal static string Excluir_Selecionados_ML {
            get {
                return ResourceManager.GetString("Excluir_Selecionados_ML", resourceCulture);
            }
        }
        internal static string Excluir_todos {
            get {
                return ResourceManager.GetString("Excluir_todos", resourceCulture);
            }
        }
        internal static string Excluir_Todos_Mini {
            get {
                return ResourceManager.GetString("Excluir_Todos_Mini", resourceCulture);
            }
        }
        internal static string Excluir_todos_os_registros_do_banco {
            get {
                return ResourceManager.GetString("Excluir_todos_os_registros_do_banco", resourceCulture);
            }
        }
        internal static string Exclusao_de_conexao {
            get {
                return ResourceManager.GetString("Exclusao_de_conexao", resourceCulture);
            }
        }
        internal static string Exclusao_de_licenca_offline_FORCADA {
            get {
                return ResourceManager.GetString("Exclusao_de_licenca_offline_FORCADA", resourceCulture);
            }
        }
        internal static string Exclusao_Forcada {
            get {
                return ResourceManager.GetString("Exclusao_Forcada", resourceCulture);
            }
        }
        internal static string Exclusao_Licenca_Offline {
            get {
                return ResourceManager.GetString("Exclusao_Licenca_Offline", resourceCulture);
            }
        }
        internal static string Exclusao_Licenca_Offline_Forcada {
            get {
                return ResourceManager.GetString("Exclusao_Licenca_Offline_Forcada", resourceCulture);
            }
        }
        internal static string Exclusivo {
            get {
                return ResourceManager.GetString("Exclusivo", resourceCulture);
            }
        }
        internal static string Execução_de_pesquisa_em_base_integrada_P0 {
            get {
                return ResourceManager.GetString("Execução_de_pesquisa_em_base_integrada_P0", resourceCulture);
            }
        }
        internal static string Execucoes {
            get {
                return ResourceManager.GetString("Execucoes", resourceCulture);
            }
        }
        internal static string Executando_Download_TP {
            get {
                return ResourceManager.GetString("Executando_Download_TP", resourceCulture);
            }
        }
        internal static string Executar {
            get {
                return ResourceManager.GetString("Executar", resourceCulture);
            }
        }
        internal static string Executar_Importacao {
            get {
                return ResourceManager.GetString("Executar_Importacao", resourceCulture);
            }
        }
        internal static string Executar_Lote_de_Importacao {
            get {
                return ResourceManager.GetString("Executar_Lote_de_Importacao", resourceCulture);
            }
        }
        internal static string Executar_todos {
            get {
                return ResourceManager.GetString("Executar_todos", resourceCulture);
            }
        }
        internal static string Exemplo {
            get {
                return ResourceManager.GetString("Exemplo", resourceCulture);
            }
        }
        internal static string Exibicao {
            get {
                return ResourceManager.GetString("Exibicao", resourceCulture);
            }
        }
        internal static string Exigir_forca_de_senha {
            get {
                return ResourceManager.GetString("Exigir_forca_de_senha", resourceCulture);
            }
        }
    }
}
