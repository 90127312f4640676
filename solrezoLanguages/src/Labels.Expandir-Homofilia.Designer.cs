namespace _solrezo.Languages {
    using System;
    
    
    internal partial class Labels {
        
        internal static string Expandir {
            get {
                return ResourceManager.GetString("Expandir", resourceCulture);
            }
        }
        
        internal static string Expandir_selacao_das_entidades_selecionadas {
            get {
                return ResourceManager.GetString("Expandir_selacao_das_entidades_selecionadas", resourceCulture);
            }
        }
        
        internal static string Expandir_selecao {
            get {
                return ResourceManager.GetString("Expandir_selecao", resourceCulture);
            }
        }
        
        internal static string Expandir_Visualizacao {
            get {
                return ResourceManager.GetString("Expandir_Visualizacao", resourceCulture);
            }
        }
        
        internal static string Expiracao_de_Suporte_DP {
            get {
                return ResourceManager.GetString("Expiracao_de_Suporte_DP", resourceCulture);
            }
        }
        
        internal static string Explodir {
            get {
                return ResourceManager.GetString("Explodir", resourceCulture);
            }
        }
        
        internal static string Explodir_Banco_Caseboard {
            get {
                return ResourceManager.GetString("Explodir_Banco_Caseboard", resourceCulture);
            }
        }
        
        internal static string Explodir_com_condicoes {
            get {
                return ResourceManager.GetString("Explodir_com_condicoes", resourceCulture);
            }
        }
        
        internal static string Explodir_com_filtro {
            get {
                return ResourceManager.GetString("Explodir_com_filtro", resourceCulture);
            }
        }
        
        internal static string Explodir_com_Filtro_MAI {
            get {
                return ResourceManager.GetString("Explodir_com_Filtro_MAI", resourceCulture);
            }
        }
        
        internal static string Explodir_Enriquecimento {
            get {
                return ResourceManager.GetString("Explodir_Enriquecimento", resourceCulture);
            }
        }
        
        internal static string Explodir_Simba {
            get {
                return ResourceManager.GetString("Explodir_Simba", resourceCulture);
            }
        }
        
        internal static string Explorador {
            get {
                return ResourceManager.GetString("Explorador", resourceCulture);
            }
        }
        
        internal static string Explorador_Arquivos {
            get {
                return ResourceManager.GetString("Explorador_Arquivos", resourceCulture);
            }
        }
        
        internal static string Explorador_Caseboard {
            get {
                return ResourceManager.GetString("Explorador_Caseboard", resourceCulture);
            }
        }
        
        internal static string Explorador_Caseboard_ML {
            get {
                return ResourceManager.GetString("Explorador_Caseboard_ML", resourceCulture);
            }
        }
        
        internal static string Explorador_de_Celulares {
            get {
                return ResourceManager.GetString("Explorador_de_Celulares", resourceCulture);
            }
        }
        
        internal static string Explorador_SIMBA_ML {
            get {
                return ResourceManager.GetString("Explorador_SIMBA_ML", resourceCulture);
            }
        }
        
        internal static string Explorar {
            get {
                return ResourceManager.GetString("Explorar", resourceCulture);
            }
        }
        
        internal static string Explorar_Metadados {
            get {
                return ResourceManager.GetString("Explorar_Metadados", resourceCulture);
            }
        }
        
        internal static string Exponencial {
            get {
                return ResourceManager.GetString("Exponencial", resourceCulture);
            }
        }
        
        internal static string Exportacao {
            get {
                return ResourceManager.GetString("Exportacao", resourceCulture);
            }
        }
        
        internal static string exportado_cb {
            get {
                return ResourceManager.GetString("exportado_cb", resourceCulture);
            }
        }
        
        internal static string Exportar {
            get {
                return ResourceManager.GetString("Exportar", resourceCulture);
            }
        }
        
        internal static string Exportar_Arquivo_Unificado {
            get {
                return ResourceManager.GetString("Exportar_Arquivo_Unificado", resourceCulture);
            }
        }
        
        internal static string Exportar_Arquivos {
            get {
                return ResourceManager.GetString("Exportar_Arquivos", resourceCulture);
            }
        }
        
        internal static string Exportar_Dados {
            get {
                return ResourceManager.GetString("Exportar_Dados", resourceCulture);
            }
        }
        
        internal static string Exportar_Dados_ML {
            get {
                return ResourceManager.GetString("Exportar_Dados_ML", resourceCulture);
            }
        }
        
        internal static string Exportar_Extratos_para_Arquivo {
            get {
                return ResourceManager.GetString("Exportar_Extratos_para_Arquivo", resourceCulture);
            }
        }
        
        internal static string Exportar_Extratos_para_Arquivos_Separados {
            get {
                return ResourceManager.GetString("Exportar_Extratos_para_Arquivos_Separados", resourceCulture);
            }
        }
        
        internal static string Exportar_Imagem {
            get {
                return ResourceManager.GetString("Exportar_Imagem", resourceCulture);
            }
        }
        
        internal static string Exportar_Imagem_ML {
            get {
                return ResourceManager.GetString("Exportar_Imagem_ML", resourceCulture);
            }
        }
        
        internal static string Exportar_para_Excel_ML {
            get {
                return ResourceManager.GetString("Exportar_para_Excel_ML", resourceCulture);
            }
        }
        
        internal static string Exportar_para_Imagem_ML {
            get {
                return ResourceManager.GetString("Exportar_para_Imagem_ML", resourceCulture);
            }
        }
        
        internal static string Exportar_Tabela_ML {
            get {
                return ResourceManager.GetString("Exportar_Tabela_ML", resourceCulture);
            }
        }
        
        internal static string Exportar_Todas {
            get {
                return ResourceManager.GetString("Exportar_Todas", resourceCulture);
            }
        }
        
        internal static string Extender_a_Direita {
            get {
                return ResourceManager.GetString("Extender_a_Direita", resourceCulture);
            }
        }
        
        internal static string Extender_a_Esquerda {
            get {
                return ResourceManager.GetString("Extender_a_Esquerda", resourceCulture);
            }
        }
        
        internal static string Extender_Selecao_das_Entidades {
            get {
                return ResourceManager.GetString("Extender_Selecao_das_Entidades", resourceCulture);
            }
        }
        
        internal static string Extender_Selecao_das_Entidades_Selecionadas {
            get {
                return ResourceManager.GetString("Extender_Selecao_das_Entidades_Selecionadas", resourceCulture);
            }
        }
        
        internal static string Extensao {
            get {
                return ResourceManager.GetString("Extensao", resourceCulture);
            }
        }
        
        internal static string Extensao_do_Rotulo {
            get {
                return ResourceManager.GetString("Extensao_do_Rotulo", resourceCulture);
            }
        }
        
        internal static string Extensoes {
            get {
                return ResourceManager.GetString("Extensoes", resourceCulture);
            }
        }
        
        internal static string Externas {
            get {
                return ResourceManager.GetString("Externas", resourceCulture);
            }
        }
        
        internal static string Externo {
            get {
                return ResourceManager.GetString("Externo", resourceCulture);
            }
        }
        
        internal static string Extrato {
            get {
                return ResourceManager.GetString("Extrato", resourceCulture);
            }
        }
        
        internal static string Extratos_por_Conta_ML {
            get {
                return ResourceManager.GetString("Extratos_por_Conta_ML", resourceCulture);
            }
        }
        
        internal static string Face_Processada {
            get {
                return ResourceManager.GetString("Face_Processada", resourceCulture);
            }
        }
        
        internal static string Facebook {
            get {
                return ResourceManager.GetString("Facebook", resourceCulture);
            }
        }
        
        internal static string Facebook_Messenger {
            get {
                return ResourceManager.GetString("Facebook_Messenger", resourceCulture);
            }
        }
        
        internal static string Faces {
            get {
                return ResourceManager.GetString("Faces", resourceCulture);
            }
        }
        
        internal static string FaceTime {
            get {
                return ResourceManager.GetString("FaceTime", resourceCulture);
            }
        }
        
        internal static string Falecido {
            get {
                return ResourceManager.GetString("Falecido", resourceCulture);
            }
        }
        
        internal static string Falha_na_Conexao {
            get {
                return ResourceManager.GetString("Falha_na_Conexao", resourceCulture);
            }
        }
        
        internal static string Familiar {
            get {
                return ResourceManager.GetString("Familiar", resourceCulture);
            }
        }
        
        internal static string Fase_1 {
            get {
                return ResourceManager.GetString("Fase_1", resourceCulture);
            }
        }
        
        internal static string Fase_Horizontal {
            get {
                return ResourceManager.GetString("Fase_Horizontal", resourceCulture);
            }
        }
        
        internal static string Fase_Vertical {
            get {
                return ResourceManager.GetString("Fase_Vertical", resourceCulture);
            }
        }
        
        internal static string Fast_greedy {
            get {
                return ResourceManager.GetString("Fast_greedy", resourceCulture);
            }
        }
        
        internal static string Fator_de_distanciamento_entre_os_niveis_DP {
            get {
                return ResourceManager.GetString("Fator_de_distanciamento_entre_os_niveis_DP", resourceCulture);
            }
        }
        
        internal static string Fator_multiplicador_DP {
            get {
                return ResourceManager.GetString("Fator_multiplicador_DP", resourceCulture);
            }
        }
        
        internal static string Fechar {
            get {
                return ResourceManager.GetString("Fechar", resourceCulture);
            }
        }
        
        internal static string Ferramenta {
            get {
                return ResourceManager.GetString("Ferramenta", resourceCulture);
            }
        }
        
        internal static string Ferramenta_com_mais_acoes {
            get {
                return ResourceManager.GetString("Ferramenta_com_mais_acoes", resourceCulture);
            }
        }
        
        internal static string Ferramentas {
            get {
                return ResourceManager.GetString("Ferramentas", resourceCulture);
            }
        }
        
        internal static string Ferramentas_Disponiveis {
            get {
                return ResourceManager.GetString("Ferramentas_Disponiveis", resourceCulture);
            }
        }
        
        internal static string Fev {
            get {
                return ResourceManager.GetString("Fev", resourceCulture);
            }
        }
        
        internal static string Fevereiro {
            get {
                return ResourceManager.GetString("Fevereiro", resourceCulture);
            }
        }
        
        internal static string Filho {
            get {
                return ResourceManager.GetString("Filho", resourceCulture);
            }
        }
        
        internal static string Filhos {
            get {
                return ResourceManager.GetString("Filhos", resourceCulture);
            }
        }
        
        internal static string Filtra_Casos_TP {
            get {
                return ResourceManager.GetString("Filtra_Casos_TP", resourceCulture);
            }
        }
        
        internal static string Filtrar_arquivos {
            get {
                return ResourceManager.GetString("Filtrar_arquivos", resourceCulture);
            }
        }
        
        internal static string Filtrar_direcao_das_ligacoes {
            get {
                return ResourceManager.GetString("Filtrar_direcao_das_ligacoes", resourceCulture);
            }
        }
        
        internal static string Filtrar_Diretorio {
            get {
                return ResourceManager.GetString("Filtrar_Diretorio", resourceCulture);
            }
        }
        
        internal static string Filtrar_entidades_de_destino {
            get {
                return ResourceManager.GetString("Filtrar_entidades_de_destino", resourceCulture);
            }
        }
        
        internal static string Filtrar_entidades_de_origem {
            get {
                return ResourceManager.GetString("Filtrar_entidades_de_origem", resourceCulture);
            }
        }
        
        internal static string Filtrar_entidades_do_modelo {
            get {
                return ResourceManager.GetString("Filtrar_entidades_do_modelo", resourceCulture);
            }
        }
        
        internal static string Filtrar_Extensao {
            get {
                return ResourceManager.GetString("Filtrar_Extensao", resourceCulture);
            }
        }
        
        internal static string Filtrar_ligacoes {
            get {
                return ResourceManager.GetString("Filtrar_ligacoes", resourceCulture);
            }
        }
        
        internal static string Filtrar_ligacoes_do_modelo {
            get {
                return ResourceManager.GetString("Filtrar_ligacoes_do_modelo", resourceCulture);
            }
        }
        
        internal static string Filtrar_por_Caso {
            get {
                return ResourceManager.GetString("Filtrar_por_Caso", resourceCulture);
            }
        }
        
        internal static string Filtrar_por_Data {
            get {
                return ResourceManager.GetString("Filtrar_por_Data", resourceCulture);
            }
        }
        
        internal static string Filtrar_por_Ferramenta {
            get {
                return ResourceManager.GetString("Filtrar_por_Ferramenta", resourceCulture);
            }
        }
        
        internal static string Filtrar_Registros {
            get {
                return ResourceManager.GetString("Filtrar_Registros", resourceCulture);
            }
        }
        
        internal static string Filtrar_Tarefas {
            get {
                return ResourceManager.GetString("Filtrar_Tarefas", resourceCulture);
            }
        }
        
        internal static string Filtrar_tipo_de_entidade {
            get {
                return ResourceManager.GetString("Filtrar_tipo_de_entidade", resourceCulture);
            }
        }
        
        internal static string Filtrar_tipo_de_entidade_de_destino {
            get {
                return ResourceManager.GetString("Filtrar_tipo_de_entidade_de_destino", resourceCulture);
            }
        }
        
        internal static string Filtrar_tipo_de_entidade_de_origem {
            get {
                return ResourceManager.GetString("Filtrar_tipo_de_entidade_de_origem", resourceCulture);
            }
        }
        
        internal static string Filtrar_Transacoes {
            get {
                return ResourceManager.GetString("Filtrar_Transacoes", resourceCulture);
            }
        }
        
        internal static string Filtrar_Usuarios {
            get {
                return ResourceManager.GetString("Filtrar_Usuarios", resourceCulture);
            }
        }
        
        internal static string Filtrar_valores {
            get {
                return ResourceManager.GetString("Filtrar_valores", resourceCulture);
            }
        }
        
        internal static string Filtro {
            get {
                return ResourceManager.GetString("Filtro", resourceCulture);
            }
        }
        
        internal static string Filtro_de_conjunto {
            get {
                return ResourceManager.GetString("Filtro_de_conjunto", resourceCulture);
            }
        }
        
        internal static string Filtro_por_Dominio {
            get {
                return ResourceManager.GetString("Filtro_por_Dominio", resourceCulture);
            }
        }
        
        internal static string Filtros {
            get {
                return ResourceManager.GetString("Filtros", resourceCulture);
            }
        }
        
        internal static string Filtros_disponiveis {
            get {
                return ResourceManager.GetString("Filtros_disponiveis", resourceCulture);
            }
        }
        
        internal static string Filtros_utilizados {
            get {
                return ResourceManager.GetString("Filtros_utilizados", resourceCulture);
            }
        }
        
        internal static string Fim_Escala_Automatico {
            get {
                return ResourceManager.GetString("Fim_Escala_Automatico", resourceCulture);
            }
        }
        
        internal static string Finalizada {
            get {
                return ResourceManager.GetString("Finalizada", resourceCulture);
            }
        }
        
        internal static string Finalizada_com_Atraso {
            get {
                return ResourceManager.GetString("Finalizada_com_Atraso", resourceCulture);
            }
        }
        
        internal static string Finalizadas {
            get {
                return ResourceManager.GetString("Finalizadas", resourceCulture);
            }
        }
        
        internal static string Finalizadas_com_Atraso {
            get {
                return ResourceManager.GetString("Finalizadas_com_Atraso", resourceCulture);
            }
        }
        
        internal static string Finalizadas_no_Prazo {
            get {
                return ResourceManager.GetString("Finalizadas_no_Prazo", resourceCulture);
            }
        }
        
        internal static string Finalizado {
            get {
                return ResourceManager.GetString("Finalizado", resourceCulture);
            }
        }
        
        internal static string Finalizado_com_Atraso {
            get {
                return ResourceManager.GetString("Finalizado_com_Atraso", resourceCulture);
            }
        }
        
        internal static string Finalizados {
            get {
                return ResourceManager.GetString("Finalizados", resourceCulture);
            }
        }
        
        internal static string Finalizados_com_Atraso {
            get {
                return ResourceManager.GetString("Finalizados_com_Atraso", resourceCulture);
            }
        }
        
        internal static string Finalizar {
            get {
                return ResourceManager.GetString("Finalizar", resourceCulture);
            }
        }
        
        internal static string Finalizar_Importacao {
            get {
                return ResourceManager.GetString("Finalizar_Importacao", resourceCulture);
            }
        }
        
        internal static string Fluxo {
            get {
                return ResourceManager.GetString("Fluxo", resourceCulture);
            }
        }
        
        internal static string Fluxo_de_Caso {
            get {
                return ResourceManager.GetString("Fluxo_de_Caso", resourceCulture);
            }
        }
        
        internal static string Fluxo_do_Caso {
            get {
                return ResourceManager.GetString("Fluxo_do_Caso", resourceCulture);
            }
        }
        
        internal static string Focar {
            get {
                return ResourceManager.GetString("Focar", resourceCulture);
            }
        }
        
        internal static string Fonte {
            get {
                return ResourceManager.GetString("Fonte", resourceCulture);
            }
        }
        
        internal static string Fonte_de_Dados {
            get {
                return ResourceManager.GetString("Fonte_de_Dados", resourceCulture);
            }
        }
        
        internal static string Fontes_Abertas {
            get {
                return ResourceManager.GetString("Fontes_Abertas", resourceCulture);
            }
        }
        
        internal static string Fontes_de_Dados {
            get {
                return ResourceManager.GetString("Fontes_de_Dados", resourceCulture);
            }
        }
        
        internal static string Forma_do_Destaque {
            get {
                return ResourceManager.GetString("Forma_do_Destaque", resourceCulture);
            }
        }
        
        internal static string Forma_Geometrica {
            get {
                return ResourceManager.GetString("Forma_Geometrica", resourceCulture);
            }
        }
        
        internal static string Forma_Padrao {
            get {
                return ResourceManager.GetString("Forma_Padrao", resourceCulture);
            }
        }
        
        internal static string Formas {
            get {
                return ResourceManager.GetString("Formas", resourceCulture);
            }
        }
        
        internal static string Formatacao {
            get {
                return ResourceManager.GetString("Formatacao", resourceCulture);
            }
        }
        
        internal static string Formatar_Caixa_de_Evento {
            get {
                return ResourceManager.GetString("Formatar_Caixa_de_Evento", resourceCulture);
            }
        }
        
        internal static string Formatar_Dados {
            get {
                return ResourceManager.GetString("Formatar_Dados", resourceCulture);
            }
        }
        
        internal static string Formatar_Destaque {
            get {
                return ResourceManager.GetString("Formatar_Destaque", resourceCulture);
            }
        }
        
        internal static string Formatar_Etiqueta {
            get {
                return ResourceManager.GetString("Formatar_Etiqueta", resourceCulture);
            }
        }
        
        internal static string Formatar_Forma {
            get {
                return ResourceManager.GetString("Formatar_Forma", resourceCulture);
            }
        }
        
        internal static string Formatar_Ligacao {
            get {
                return ResourceManager.GetString("Formatar_Ligacao", resourceCulture);
            }
        }
        
        internal static string Formatar_Linha_de_Tema {
            get {
                return ResourceManager.GetString("Formatar_Linha_de_Tema", resourceCulture);
            }
        }
        
        internal static string Formate_as_configuracoes_de_data_e_hora {
            get {
                return ResourceManager.GetString("Formate_as_configuracoes_de_data_e_hora", resourceCulture);
            }
        }
        
        internal static string Formato {
            get {
                return ResourceManager.GetString("Formato", resourceCulture);
            }
        }
        
        internal static string Formato_do_grau_de_origem {
            get {
                return ResourceManager.GetString("Formato_do_grau_de_origem", resourceCulture);
            }
        }
        
        internal static string Forte {
            get {
                return ResourceManager.GetString("Forte", resourceCulture);
            }
        }
        
        internal static string Foto {
            get {
                return ResourceManager.GetString("Foto", resourceCulture);
            }
        }
        
        internal static string Foto_de_Identificacao {
            get {
                return ResourceManager.GetString("Foto_de_Identificacao", resourceCulture);
            }
        }
        
        internal static string FotoFace {
            get {
                return ResourceManager.GetString("FotoFace", resourceCulture);
            }
        }
        
        internal static string Fotos {
            get {
                return ResourceManager.GetString("Fotos", resourceCulture);
            }
        }
        
        internal static string Fraca {
            get {
                return ResourceManager.GetString("Fraca", resourceCulture);
            }
        }
        
        internal static string Frances {
            get {
                return ResourceManager.GetString("Frances", resourceCulture);
            }
        }
        
        internal static string Frequencia {
            get {
                return ResourceManager.GetString("Frequencia", resourceCulture);
            }
        }
        
        internal static string Funcao {
            get {
                return ResourceManager.GetString("Funcao", resourceCulture);
            }
        }
        
        internal static string Funcao_Exercida {
            get {
                return ResourceManager.GetString("Funcao_Exercida", resourceCulture);
            }
        }
        
        internal static string Functional {
            get {
                return ResourceManager.GetString("Functional", resourceCulture);
            }
        }
        
        internal static string Fundamental_Completo {
            get {
                return ResourceManager.GetString("Fundamental_Completo", resourceCulture);
            }
        }
        
        internal static string Fundamental_Incompleto {
            get {
                return ResourceManager.GetString("Fundamental_Incompleto", resourceCulture);
            }
        }
        
        internal static string Funil {
            get {
                return ResourceManager.GetString("Funil", resourceCulture);
            }
        }
        
        internal static string Gateway {
            get {
                return ResourceManager.GetString("Gateway", resourceCulture);
            }
        }
        
        internal static string Gemeos {
            get {
                return ResourceManager.GetString("Gemeos", resourceCulture);
            }
        }
        
        internal static string Generica {
            get {
                return ResourceManager.GetString("Generica", resourceCulture);
            }
        }
        
        internal static string Genérica {
            get {
                return ResourceManager.GetString("Genérica", resourceCulture);
            }
        }
        
        internal static string Generico {
            get {
                return ResourceManager.GetString("Generico", resourceCulture);
            }
        }
        
        internal static string Genero {
            get {
                return ResourceManager.GetString("Genero", resourceCulture);
            }
        }
        
        internal static string Geral {
            get {
                return ResourceManager.GetString("Geral", resourceCulture);
            }
        }
        
        internal static string Gerando_nova_chave_de_acesso {
            get {
                return ResourceManager.GetString("Gerando_nova_chave_de_acesso", resourceCulture);
            }
        }
        
        internal static string Gerar {
            get {
                return ResourceManager.GetString("Gerar", resourceCulture);
            }
        }
        
        internal static string Gerar_Arquivo {
            get {
                return ResourceManager.GetString("Gerar_Arquivo", resourceCulture);
            }
        }
        
        internal static string Gerar_Arquivo_de_Solicitacao_de_Acesso {
            get {
                return ResourceManager.GetString("Gerar_Arquivo_de_Solicitacao_de_Acesso", resourceCulture);
            }
        }
        
        internal static string Gerar_Chave {
            get {
                return ResourceManager.GetString("Gerar_Chave", resourceCulture);
            }
        }
        
        internal static string Gerar_Chave_de_Ativacao_ML {
            get {
                return ResourceManager.GetString("Gerar_Chave_de_Ativacao_ML", resourceCulture);
            }
        }
        
        internal static string Gerar_Chave_ML {
            get {
                return ResourceManager.GetString("Gerar_Chave_ML", resourceCulture);
            }
        }
        
        internal static string Gerar_CloudTag_ML {
            get {
                return ResourceManager.GetString("Gerar_CloudTag_ML", resourceCulture);
            }
        }
        
        internal static string Gerar_Convite_ML {
            get {
                return ResourceManager.GetString("Gerar_Convite_ML", resourceCulture);
            }
        }
        
        internal static string Gerar_Hashes {
            get {
                return ResourceManager.GetString("Gerar_Hashes", resourceCulture);
            }
        }
        
        internal static string Gerar_Licenca_Offline {
            get {
                return ResourceManager.GetString("Gerar_Licenca_Offline", resourceCulture);
            }
        }
        
        internal static string Gerenciamento {
            get {
                return ResourceManager.GetString("Gerenciamento", resourceCulture);
            }
        }
        
        internal static string Gerenciar {
            get {
                return ResourceManager.GetString("Gerenciar", resourceCulture);
            }
        }
        
        internal static string Gerenciar_Modelos_ML {
            get {
                return ResourceManager.GetString("Gerenciar_Modelos_ML", resourceCulture);
            }
        }
        
        internal static string Gerenciar_Senhas {
            get {
                return ResourceManager.GetString("Gerenciar_Senhas", resourceCulture);
            }
        }
        
        internal static string Gerenciar_Senhas_ML {
            get {
                return ResourceManager.GetString("Gerenciar_Senhas_ML", resourceCulture);
            }
        }
        
        internal static string Gerenciar_Usuarios_Colab {
            get {
                return ResourceManager.GetString("Gerenciar_Usuarios_Colab", resourceCulture);
            }
        }
        
        internal static string Gestao_de_Casos {
            get {
                return ResourceManager.GetString("Gestao_de_Casos", resourceCulture);
            }
        }
        
        internal static string Gestor_de_Caso {
            get {
                return ResourceManager.GetString("Gestor_de_Caso", resourceCulture);
            }
        }
        
        internal static string Gestor_de_Casos {
            get {
                return ResourceManager.GetString("Gestor_de_Casos", resourceCulture);
            }
        }
        
        internal static string Gestor_de_Casos_DP {
            get {
                return ResourceManager.GetString("Gestor_de_Casos_DP", resourceCulture);
            }
        }
        
        internal static string GestorDeCasos {
            get {
                return ResourceManager.GetString("GestorDeCasos", resourceCulture);
            }
        }
        
        internal static string Girar_imagem {
            get {
                return ResourceManager.GetString("Girar_imagem", resourceCulture);
            }
        }
        
        internal static string Girvan_Newman {
            get {
                return ResourceManager.GetString("Girvan_Newman", resourceCulture);
            }
        }
        
        internal static string Google {
            get {
                return ResourceManager.GetString("Google", resourceCulture);
            }
        }
        
        internal static string Google_Hibrido_ML {
            get {
                return ResourceManager.GetString("Google_Hibrido_ML", resourceCulture);
            }
        }
        
        internal static string Google_Maps {
            get {
                return ResourceManager.GetString("Google_Maps", resourceCulture);
            }
        }
        
        internal static string Google_Satelite_ML {
            get {
                return ResourceManager.GetString("Google_Satelite_ML", resourceCulture);
            }
        }
        
        internal static string Grafico {
            get {
                return ResourceManager.GetString("Grafico", resourceCulture);
            }
        }
        
        internal static string Grafico_Modelo {
            get {
                return ResourceManager.GetString("Grafico_Modelo", resourceCulture);
            }
        }
        
        internal static string Graficos {
            get {
                return ResourceManager.GetString("Graficos", resourceCulture);
            }
        }
        
        internal static string Grande_Empresa {
            get {
                return ResourceManager.GetString("Grande_Empresa", resourceCulture);
            }
        }
        
        internal static string Grau_medio_ligacoes_por_entidade {
            get {
                return ResourceManager.GetString("Grau_medio_ligacoes_por_entidade", resourceCulture);
            }
        }
        
        internal static string graus_decimais {
            get {
                return ResourceManager.GetString("graus_decimais", resourceCulture);
            }
        }
        
        internal static string Gravacoes {
            get {
                return ResourceManager.GetString("Gravacoes", resourceCulture);
            }
        }
        
        internal static string Gravando_as_Entidades {
            get {
                return ResourceManager.GetString("Gravando_as_Entidades", resourceCulture);
            }
        }
        
        internal static string Gravando_as_Ligacoes {
            get {
                return ResourceManager.GetString("Gravando_as_Ligacoes", resourceCulture);
            }
        }
        
        internal static string Gravar_historico {
            get {
                return ResourceManager.GetString("Gravar_historico", resourceCulture);
            }
        }
        
        internal static string Grupo {
            get {
                return ResourceManager.GetString("Grupo", resourceCulture);
            }
        }
        
        internal static string Grupo_Active_Directory {
            get {
                return ResourceManager.GetString("Grupo_Active_Directory", resourceCulture);
            }
        }
        
        internal static string Grupo_de_licenca {
            get {
                return ResourceManager.GetString("Grupo_de_licenca", resourceCulture);
            }
        }
        
        internal static string Grupo_de_Licencas {
            get {
                return ResourceManager.GetString("Grupo_de_Licencas", resourceCulture);
            }
        }
        
        internal static string Grupo_de_Usuarios {
            get {
                return ResourceManager.GetString("Grupo_de_Usuarios", resourceCulture);
            }
        }
        
        internal static string Grupos {
            get {
                return ResourceManager.GetString("Grupos", resourceCulture);
            }
        }
        
        internal static string Grupos_conectados {
            get {
                return ResourceManager.GetString("Grupos_conectados", resourceCulture);
            }
        }
        
        internal static string Grupos_de_Conversas {
            get {
                return ResourceManager.GetString("Grupos_de_Conversas", resourceCulture);
            }
        }
        
        internal static string Grupos_de_Licenca {
            get {
                return ResourceManager.GetString("Grupos_de_Licenca", resourceCulture);
            }
        }
        
        internal static string Grupos_de_Licencas {
            get {
                return ResourceManager.GetString("Grupos_de_Licencas", resourceCulture);
            }
        }
        
        internal static string Grupos_de_Trabalho {
            get {
                return ResourceManager.GetString("Grupos_de_Trabalho", resourceCulture);
            }
        }
        
        internal static string Grupos_de_Usuario {
            get {
                return ResourceManager.GetString("Grupos_de_Usuario", resourceCulture);
            }
        }
        
        internal static string Grupos_de_Usuarios {
            get {
                return ResourceManager.GetString("Grupos_de_Usuarios", resourceCulture);
            }
        }
        
        internal static string Grupos_e_Usuarios {
            get {
                return ResourceManager.GetString("Grupos_e_Usuarios", resourceCulture);
            }
        }
        
        internal static string Guid {
            get {
                return ResourceManager.GetString("Guid", resourceCulture);
            }
        }
        
        internal static string Habilita_roteador_de_conexoes {
            get {
                return ResourceManager.GetString("Habilita_roteador_de_conexoes", resourceCulture);
            }
        }
        
        internal static string Habilitar_Barra_de_Rolagem {
            get {
                return ResourceManager.GetString("Habilitar_Barra_de_Rolagem", resourceCulture);
            }
        }
        
        internal static string Habilitar_Roteador_de_Conexoes {
            get {
                return ResourceManager.GetString("Habilitar_Roteador_de_Conexoes", resourceCulture);
            }
        }
        
        internal static string Haitiano {
            get {
                return ResourceManager.GetString("Haitiano", resourceCulture);
            }
        }
        
        internal static string Hash {
            get {
                return ResourceManager.GetString("Hash", resourceCulture);
            }
        }
        
        internal static string Hash_de_Arquivos {
            get {
                return ResourceManager.GetString("Hash_de_Arquivos", resourceCulture);
            }
        }
        
        internal static string Hashes {
            get {
                return ResourceManager.GetString("Hashes", resourceCulture);
            }
        }
        
        internal static string Hashes_Arquivos_Dispostivos {
            get {
                return ResourceManager.GetString("Hashes_Arquivos_Dispostivos", resourceCulture);
            }
        }
        
        internal static string Hashes_processadas_com_sucesso {
            get {
                return ResourceManager.GetString("Hashes_processadas_com_sucesso", resourceCulture);
            }
        }
        
        internal static string Header {
            get {
                return ResourceManager.GetString("Header", resourceCulture);
            }
        }
        
        internal static string Headers {
            get {
                return ResourceManager.GetString("Headers", resourceCulture);
            }
        }
        
        internal static string Here_Hibrido_ML {
            get {
                return ResourceManager.GetString("Here_Hibrido_ML", resourceCulture);
            }
        }
        
        internal static string Here_Mapa {
            get {
                return ResourceManager.GetString("Here_Mapa", resourceCulture);
            }
        }
        
        internal static string Here_Satelite_ML {
            get {
                return ResourceManager.GetString("Here_Satelite_ML", resourceCulture);
            }
        }
        
        internal static string Hierarquia {
            get {
                return ResourceManager.GetString("Hierarquia", resourceCulture);
            }
        }
        
        internal static string Hiperlink {
            get {
                return ResourceManager.GetString("Hiperlink", resourceCulture);
            }
        }
        
        internal static string Historico {
            get {
                return ResourceManager.GetString("Historico", resourceCulture);
            }
        }
        
        internal static string Historico_de_Acoes {
            get {
                return ResourceManager.GetString("Historico_de_Acoes", resourceCulture);
            }
        }
        
        internal static string Historico_de_Nagevacao {
            get {
                return ResourceManager.GetString("Historico_de_Nagevacao", resourceCulture);
            }
        }
        
        internal static string Historico_de_Navegacao {
            get {
                return ResourceManager.GetString("Historico_de_Navegacao", resourceCulture);
            }
        }
        
        internal static string Historico_Web {
            get {
                return ResourceManager.GetString("Historico_Web", resourceCulture);
            }
        }
        
        internal static string Homofilia {
            get {
                return ResourceManager.GetString("Homofilia", resourceCulture);
            }
        }
    }
}
