namespace _solrezo.Languages {
    internal partial class Labels {

        internal static string Data_de_Fim_Previsto {
            get {
                return ResourceManager.GetString("Data_de_Fim_Previsto", resourceCulture);
            }
        }

        internal static string Data_de_Fim_Previsto_DP {
            get {
                return ResourceManager.GetString("Data_de_Fim_Previsto_DP", resourceCulture);
            }
        }

        internal static string Data_de_Geracao_do_Arquivo {
            get {
                return ResourceManager.GetString("Data_de_Geracao_do_Arquivo", resourceCulture);
            }
        }

        internal static string Data_de_Inicio {
            get {
                return ResourceManager.GetString("Data_de_Inicio", resourceCulture);
            }
        }

        internal static string Data_de_Inicio_da_Carga {
            get {
                return ResourceManager.GetString("Data_de_Inicio_da_Carga", resourceCulture);
            }
        }
        
        internal static string Data_de_Inicio_do_Afastamento {
            get {
                return ResourceManager.GetString("Data_de_Inicio_do_Afastamento", resourceCulture);
            }
        }

        internal static string Data_de_Inicio_DP {
            get {
                return ResourceManager.GetString("Data_de_Inicio_DP", resourceCulture);
            }
        }

        internal static string Data_de_Modificacao_DP {
            get {
                return ResourceManager.GetString("Data_de_Modificacao_DP", resourceCulture);
            }
        }

        internal static string Data_de_Nascimento {
            get {
                return ResourceManager.GetString("Data_de_Nascimento", resourceCulture);
            }
        }

        internal static string Data_de_Resposta_DP {
            get {
                return ResourceManager.GetString("Data_de_Resposta_DP", resourceCulture);
            }
        }

        internal static string Data_de_Termino_DP {
            get {
                return ResourceManager.GetString("Data_de_Termino_DP", resourceCulture);
            }
        }

        internal static string Data_de_Validade {
            get {
                return ResourceManager.GetString("Data_de_Validade", resourceCulture);
            }
        }

        internal static string Data_do_Oficio {
            get {
                return ResourceManager.GetString("Data_do_Oficio", resourceCulture);
            }
        }

        internal static string Data_do_Ultimo_Acesso {
            get {
                return ResourceManager.GetString("Data_do_Ultimo_Acesso", resourceCulture);
            }
        }

        internal static string Data_DP {
            get {
                return ResourceManager.GetString("Data_DP", resourceCulture);
            }
        }
        
        internal static string Data_e_Hora {
            get {
                return ResourceManager.GetString("Data_e_Hora", resourceCulture);
            }
        }

        internal static string Data_Envio {
            get {
                return ResourceManager.GetString("Data_Envio", resourceCulture);
            }
        }

        internal static string Data_Fim {
            get {
                return ResourceManager.GetString("Data_Fim", resourceCulture);
            }
        }

        internal static string Data_Final {
            get {
                return ResourceManager.GetString("Data_Final", resourceCulture);
            }
        }

        internal static string Data_Final_DP {
            get {
                return ResourceManager.GetString("Data_Final_DP", resourceCulture);
            }
        }

        internal static string Data_Hora {
            get {
                return ResourceManager.GetString("Data_Hora", resourceCulture);
            }
        }

        internal static string Data_Hora_publicacao {
            get {
                return ResourceManager.GetString("Data/Hora_publicacao", resourceCulture);
            }
        }

        internal static string Data_Inicial {
            get {
                return ResourceManager.GetString("Data_Inicial", resourceCulture);
            }
        }

        internal static string Data_Inicio {
            get {
                return ResourceManager.GetString("Data_Inicio", resourceCulture);
            }
        }

        internal static string Data_Modificacao {
            get {
                return ResourceManager.GetString("Data_Modificacao", resourceCulture);
            }
        }

        internal static string Data_Prevista_de_Fim {
            get {
                return ResourceManager.GetString("Data_Prevista_de_Fim", resourceCulture);
            }
        }

        internal static string Data_Prevista_de_Fim_DP {
            get {
                return ResourceManager.GetString("Data_Prevista_de_Fim_DP", resourceCulture);
            }
        }

        internal static string Data_Prevista_de_Inicio {
            get {
                return ResourceManager.GetString("Data_Prevista_de_Inicio", resourceCulture);
            }
        }

        internal static string Data_Recebimento {
            get {
                return ResourceManager.GetString("Data_Recebimento", resourceCulture);
            }
        }

        internal static string Data_Ultimo_Acesso {
            get {
                return ResourceManager.GetString("Data_Ultimo_Acesso", resourceCulture);
            }
        }
        
        internal static string DataHora {
            get {
                return ResourceManager.GetString("DataHora", resourceCulture);
            }
        }
        
        internal static string DDMMAA {
            get {
                return ResourceManager.GetString("DDMMAA", resourceCulture);
            }
        }
        
        internal static string DDMMYY {
            get {
                return ResourceManager.GetString("DDMMYY", resourceCulture);
            }
        }
        
        internal static string DDYYMM {
            get {
                return ResourceManager.GetString("DDYYMM", resourceCulture);
            }
        }
        
        internal static string De {
            get {
                return ResourceManager.GetString("De", resourceCulture);
            }
        }

        internal static string Debito {
            get {
                return ResourceManager.GetString("Debito", resourceCulture);
            }
        }
        
        internal static string Decrescente {
            get {
                return ResourceManager.GetString("Decrescente", resourceCulture);
            }
        }

        internal static string Defina_uma_Equipe {
            get {
                return ResourceManager.GetString("Defina_uma_Equipe", resourceCulture);
            }
        }
        
        internal static string Definicao_de_Subfluxo {
            get {
                return ResourceManager.GetString("Definicao_de_Subfluxo", resourceCulture);
            }
        }

        internal static string Definicao_de_Subfluxo_DP {
            get {
                return ResourceManager.GetString("Definicao_de_Subfluxo_DP", resourceCulture);
            }
        }
        
        internal static string Definindo_a_Estrutura {
            get {
                return ResourceManager.GetString("Definindo_a_Estrutura", resourceCulture);
            }
        }

        internal static string Definir_Atributo_DataHora {
            get {
                return ResourceManager.GetString("Definir_Atributo_DataHora", resourceCulture);
            }
        }

        internal static string Definir_campo_data {
            get {
                return ResourceManager.GetString("Definir_campo_data", resourceCulture);
            }
        }

        internal static string Definir_campo_data_hora {
            get {
                return ResourceManager.GetString("Definir_campo_data/hora", resourceCulture);
            }
        }

        internal static string Definir_campo_hora {
            get {
                return ResourceManager.GetString("Definir_campo_hora", resourceCulture);
            }
        }

        internal static string Definir_como_Alvo {
            get {
                return ResourceManager.GetString("Definir_como_Alvo", resourceCulture);
            }
        }

        internal static string Definir_como_Entidade_Principal {
            get {
                return ResourceManager.GetString("Definir_como_Entidade_Principal", resourceCulture);
            }
        }

        internal static string Definir_como_Envolvido {
            get {
                return ResourceManager.GetString("Definir_como_Envolvido", resourceCulture);
            }
        }

        internal static string Definir_como_imagem_de_exibicao {
            get {
                return ResourceManager.GetString("Definir_como_imagem_de_exibicao", resourceCulture);
            }
        }

        internal static string Definir_como_Padrao {
            get {
                return ResourceManager.GetString("Definir_como_Padrao", resourceCulture);
            }
        }

        internal static string Definir_como_Padrao_ML {
            get {
                return ResourceManager.GetString("Definir_como_Padrao_ML", resourceCulture);
            }
        }

        internal static string Definir_como_saida_da_pesquisa {
            get {
                return ResourceManager.GetString("Definir_como_saida_da_pesquisa", resourceCulture);
            }
        }

        internal static string Definir_Diretorio {
            get {
                return ResourceManager.GetString("Definir_Diretorio", resourceCulture);
            }
        }

        internal static string Definir_Etiqueta_Padrao {
            get {
                return ResourceManager.GetString("Definir_Etiqueta_Padrao", resourceCulture);
            }
        }

        internal static string Definir_Etiquetas_da_Caixa_de_Evento {
            get {
                return ResourceManager.GetString("Definir_Etiquetas_da_Caixa_de_Evento", resourceCulture);
            }
        }

        internal static string Degraus {
            get {
                return ResourceManager.GetString("Degraus", resourceCulture);
            }
        }
        
        internal static string Degree {
            get {
                return ResourceManager.GetString("Degree", resourceCulture);
            }
        }
        
        internal static string Delimitadores {
            get {
                return ResourceManager.GetString("Delimitadores", resourceCulture);
            }
        }
        
        internal static string Densidade {
            get {
                return ResourceManager.GetString("Densidade", resourceCulture);
            }
        }

        internal static string Dentro_do_Prazo {
            get {
                return ResourceManager.GetString("Dentro_do_Prazo", resourceCulture);
            }
        }
        
        internal static string Dentro_do_Prazo_Atrasado {
            get {
                return ResourceManager.GetString("Dentro_do_Prazo_Atrasado", resourceCulture);
            }
        }

        internal static string Dentro_do_Prazo_Atraso_Historico {
            get {
                return ResourceManager.GetString("Dentro_do_Prazo_Atraso_Historico", resourceCulture);
            }
        }

        internal static string Dependente_de_Parametro {
            get {
                return ResourceManager.GetString("Dependente_de_Parametro", resourceCulture);
            }
        }
        
        internal static string Derrubar {
            get {
                return ResourceManager.GetString("Derrubar", resourceCulture);
            }
        }

        internal static string Derrubar_licencas {
            get {
                return ResourceManager.GetString("Derrubar_licencas", resourceCulture);
            }
        }

        internal static string Desbloquear {
            get {
                return ResourceManager.GetString("Desbloquear", resourceCulture);
            }
        }

        internal static string Desbloquear_Usuario {
            get {
                return ResourceManager.GetString("Desbloquear_Usuario", resourceCulture);
            }
        }

        internal static string Desconectar {
            get {
                return ResourceManager.GetString("Desconectar", resourceCulture);
            }
        }
        
        internal static string Desconhecido {
            get {
                return ResourceManager.GetString("Desconhecido", resourceCulture);
            }
        }

        internal static string Descricao {
            get {
                return ResourceManager.GetString("Descricao", resourceCulture);
            }
        }
        
        internal static string Descricao_do_Conteudo {
            get {
                return ResourceManager.GetString("Descricao_do_Conteudo", resourceCulture);
            }
        }

        internal static string Descricao_DP {
            get {
                return ResourceManager.GetString("Descricao_DP", resourceCulture);
            }
        }
        
        internal static string Descricao_Eixo_X {
            get {
                return ResourceManager.GetString("Descricao_Eixo_X", resourceCulture);
            }
        }
        
        internal static string Descricao_Eixo_Y {
            get {
                return ResourceManager.GetString("Descricao_Eixo_Y", resourceCulture);
            }
        }
        
        internal static string Designer {
            get {
                return ResourceManager.GetString("Designer", resourceCulture);
            }
        }
        
        internal static string Deslogar_Usuario {
            get {
                return ResourceManager.GetString("Deslogar_Usuario", resourceCulture);
            }
        }

        internal static string Destacar {
            get {
                return ResourceManager.GetString("Destacar", resourceCulture);
            }
        }

        internal static string Destacar_entidades {
            get {
                return ResourceManager.GetString("Destacar_entidades", resourceCulture);
            }
        }

        internal static string Destacar_ligacoes_homofilicas {
            get {
                return ResourceManager.GetString("Destacar_ligacoes_homofilicas", resourceCulture);
            }
        }

        internal static string Destacar_Padrao_ML {
            get {
                return ResourceManager.GetString("Destacar_Padrao_ML", resourceCulture);
            }
        }

        internal static string Destacar_por {
            get {
                return ResourceManager.GetString("Destacar_por", resourceCulture);
            }
        }

        internal static string Destaque {
            get {
                return ResourceManager.GetString("Destaque", resourceCulture);
            }
        }

        internal static string Destaque_da_Entidade {
            get {
                return ResourceManager.GetString("Destaque_da_Entidade", resourceCulture);
            }
        }

        internal static string Destaque_Padrao {
            get {
                return ResourceManager.GetString("Destaque_Padrao", resourceCulture);
            }
        }

        internal static string Destino {
            get {
                return ResourceManager.GetString("Destino", resourceCulture);
            }
        }

        internal static string Destino_DP {
            get {
                return ResourceManager.GetString("Destino_DP", resourceCulture);
            }
        }

        internal static string Destino_para_Origem {
            get {
                return ResourceManager.GetString("Destino_para_Origem", resourceCulture);
            }
        }

        internal static string Destino_para_origem_ {
            get {
                return ResourceManager.GetString("Destino_para_origem_", resourceCulture);
            }
        }

        internal static string Destino_para_Origem_sem_simbolo {
            get {
                return ResourceManager.GetString("Destino_para_Origem_sem_simbolo", resourceCulture);
            }
        }

        internal static string Destino_por_Caso {
            get {
                return ResourceManager.GetString("Destino_por_Caso", resourceCulture);
            }
        }

        internal static string Desvio_Padrao {
            get {
                return ResourceManager.GetString("Desvio_Padrao", resourceCulture);
            }
        }
        
        internal static string Detalhe_do_Modelo {
            get {
                return ResourceManager.GetString("Detalhe_do_Modelo", resourceCulture);
            }
        }

        internal static string Detalhes {
            get {
                return ResourceManager.GetString("Detalhes", resourceCulture);
            }
        }
        
        internal static string Detalhes_da_Entidade {
            get {
                return ResourceManager.GetString("Detalhes_da_Entidade", resourceCulture);
            }
        }
        
        internal static string Detalhes_do_Objeto {
            get {
                return ResourceManager.GetString("Detalhes_do_Objeto", resourceCulture);
            }
        }

        internal static string Deteccao_de_Cliques {
            get {
                return ResourceManager.GetString("Deteccao_de_Cliques", resourceCulture);
            }
        }
        
        internal static string Deteccao_de_Cliques_ML {
            get {
                return ResourceManager.GetString("Deteccao_de_Cliques_ML", resourceCulture);
            }
        }
        
        internal static string Deteccao_de_Comunidades {
            get {
                return ResourceManager.GetString("Deteccao_de_Comunidades", resourceCulture);
            }
        }
        
        internal static string Deteccao_de_Comunidades_ML {
            get {
                return ResourceManager.GetString("Deteccao_de_Comunidades_ML", resourceCulture);
            }
        }
        
        internal static string Detectar {
            get {
                return ResourceManager.GetString("Detectar", resourceCulture);
            }
        }

        internal static string Detectar_automaticamente {
            get {
                return ResourceManager.GetString("Detectar_automaticamente", resourceCulture);
            }
        }
        
        internal static string Determinar_subfluxo_na_execucao_do_caso {
            get {
                return ResourceManager.GetString("Determinar_subfluxo_na_execucao_do_caso", resourceCulture);
            }
        }
        
        internal static string Dez {
            get {
                return ResourceManager.GetString("Dez", resourceCulture);
            }
        }
        
        internal static string Dezembro {
            get {
                return ResourceManager.GetString("Dezembro", resourceCulture);
            }
        }
        
        internal static string Dia {
            get {
                return ResourceManager.GetString("Dia", resourceCulture);
            }
        }
        
        internal static string Dia_com_Horas {
            get {
                return ResourceManager.GetString("Dia_com_Horas", resourceCulture);
            }
        }

        internal static string Dia_com_zero_a_esquerda {
            get {
                return ResourceManager.GetString("Dia_com_zero_a_esquerda", resourceCulture);
            }
        }

        internal static string Dia_da_Semana {
            get {
                return ResourceManager.GetString("Dia_da_Semana", resourceCulture);
            }
        }

        internal static string Dia_de_Aniversario {
            get {
                return ResourceManager.GetString("Dia_de_Aniversario", resourceCulture);
            }
        }
        
        internal static string Dia_Todo {
            get {
                return ResourceManager.GetString("Dia_Todo", resourceCulture);
            }
        }

        internal static string Diagnostico {
            get {
                return ResourceManager.GetString("Diagnostico", resourceCulture);
            }
        }
        
        internal static string Diagrama {
            get {
                return ResourceManager.GetString("Diagrama", resourceCulture);
            }
        }

        internal static string Diagrama_do_Caso {
            get {
                return ResourceManager.GetString("Diagrama_do_Caso", resourceCulture);
            }
        }

        internal static string Diagrama_do_Processo {
            get {
                return ResourceManager.GetString("Diagrama_do_Processo", resourceCulture);
            }
        }

        internal static string Diagrama_todo {
            get {
                return ResourceManager.GetString("Diagrama_todo", resourceCulture);
            }
        }

        internal static string DiaMes {
            get {
                return ResourceManager.GetString("DiaMes", resourceCulture);
            }
        }

        internal static string Diametro_da_rede {
            get {
                return ResourceManager.GetString("Diametro_da_rede", resourceCulture);
            }
        }
        
        internal static string Dias {
            get {
                return ResourceManager.GetString("Dias", resourceCulture);
            }
        }
        
        internal static string DiaSemana {
            get {
                return ResourceManager.GetString("DiaSemana", resourceCulture);
            }
        }

        internal static string Dica {
            get {
                return ResourceManager.GetString("Dica", resourceCulture);
            }
        }

        internal static string Dica_DP {
            get {
                return ResourceManager.GetString("Dica_DP", resourceCulture);
            }
        }

        internal static string Dicionario_do_Usuario {
            get {
                return ResourceManager.GetString("Dicionario_do_Usuario", resourceCulture);
            }
        }
        
        internal static string Diferente_de {
            get {
                return ResourceManager.GetString("Diferente_de", resourceCulture);
            }
        }
        
        internal static string Digitais {
            get {
                return ResourceManager.GetString("Digitais", resourceCulture);
            }
        }
        
        internal static string Digital {
            get {
                return ResourceManager.GetString("Digital", resourceCulture);
            }
        }
        
        internal static string Direcao {
            get {
                return ResourceManager.GetString("Direcao", resourceCulture);
            }
        }

        internal static string Direcao_da_Ligacao {
            get {
                return ResourceManager.GetString("Direcao_da_Ligacao", resourceCulture);
            }
        }

        internal static string Direcao_dos_valores_nao_encontrados {
            get {
                return ResourceManager.GetString("Direcao_dos_valores_nao_encontrados", resourceCulture);
            }
        }

        internal static string Direcao_Padrao {
            get {
                return ResourceManager.GetString("Direcao_Padrao", resourceCulture);
            }
        }
        
        internal static string Direcionada {
            get {
                return ResourceManager.GetString("Direcionada", resourceCulture);
            }
        }
        
        internal static string Direcionada_com_soma {
            get {
                return ResourceManager.GetString("Direcionada_com_soma", resourceCulture);
            }
        }
        
        internal static string Direita {
            get {
                return ResourceManager.GetString("Direita", resourceCulture);
            }
        }
        
        internal static string Direta {
            get {
                return ResourceManager.GetString("Direta", resourceCulture);
            }
        }

        internal static string Diretorio_de_Referencia {
            get {
                return ResourceManager.GetString("Diretorio_de_Referencia", resourceCulture);
            }
        }

        internal static string Discriminador {
            get {
                return ResourceManager.GetString("Discriminador", resourceCulture);
            }
        }
        
        internal static string Discriminadores {
            get {
                return ResourceManager.GetString("Discriminadores", resourceCulture);
            }
        }
        
        internal static string Discriminadores_agrupados {
            get {
                return ResourceManager.GetString("Discriminadores_agrupados", resourceCulture);
            }
        }

        internal static string Discriminadores_agrupados_e_etiquetas {
            get {
                return ResourceManager.GetString("Discriminadores_agrupados_e_etiquetas", resourceCulture);
            }
        }

        internal static string Discriminadores_customizados {
            get {
                return ResourceManager.GetString("Discriminadores_customizados", resourceCulture);
            }
        }

        internal static string Discriminadores_separados {
            get {
                return ResourceManager.GetString("Discriminadores_separados", resourceCulture);
            }
        }
        
        internal static string Discriminadores_separados_e_etiquetas {
            get {
                return ResourceManager.GetString("Discriminadores_separados_e_etiquetas", resourceCulture);
            }
        }
        
        internal static string Dispersao {
            get {
                return ResourceManager.GetString("Dispersao", resourceCulture);
            }
        }

        internal static string Dispositivo {
            get {
                return ResourceManager.GetString("Dispositivo", resourceCulture);
            }
        }

        internal static string Dispositivos {
            get {
                return ResourceManager.GetString("Dispositivos", resourceCulture);
            }
        }

        internal static string Dispositivos_Bluetooth {
            get {
                return ResourceManager.GetString("Dispositivos_Bluetooth", resourceCulture);
            }
        }

        internal static string Distancia {
            get {
                return ResourceManager.GetString("Distancia", resourceCulture);
            }
        }
        
        internal static string Distancia_Borda_Superior {
            get {
                return ResourceManager.GetString("Distancia_Borda_Superior", resourceCulture);
            }
        }
        
        internal static string Distancia_Bordas_Laterais {
            get {
                return ResourceManager.GetString("Distancia_Bordas_Laterais", resourceCulture);
            }
        }
        
        internal static string Distancia_das_Entidades {
            get {
                return ResourceManager.GetString("Distancia_das_Entidades", resourceCulture);
            }
        }

        internal static string Distancia_entre_Ligacoes {
            get {
                return ResourceManager.GetString("Distancia_entre_Ligacoes", resourceCulture);
            }
        }
        
        internal static string Distancia_entre_os_grupos_DP {
            get {
                return ResourceManager.GetString("Distancia_entre_os_grupos_DP", resourceCulture);
            }
        }

        internal static string Distancia_entre_os_itens_DP {
            get {
                return ResourceManager.GetString("Distancia_entre_os_itens_DP", resourceCulture);
            }
        }

        internal static string Distancia_horizontal_entre_os_itens_DP {
            get {
                return ResourceManager.GetString("Distancia_horizontal_entre_os_itens_DP", resourceCulture);
            }
        }

        internal static string Distancia_Temporal {
            get {
                return ResourceManager.GetString("Distancia_Temporal", resourceCulture);
            }
        }

        internal static string Distancia_temporal_do_agrupamento_DP {
            get {
                return ResourceManager.GetString("Distancia_temporal_do_agrupamento_DP", resourceCulture);
            }
        }

        internal static string Distancia_Total {
            get {
                return ResourceManager.GetString("Distancia_Total", resourceCulture);
            }
        }

        internal static string Distancia_vertical_entre_os_itens_DP {
            get {
                return ResourceManager.GetString("Distancia_vertical_entre_os_itens_DP", resourceCulture);
            }
        }

        internal static string Distanciar_pelas_entidades {
            get {
                return ResourceManager.GetString("Distanciar_pelas_entidades", resourceCulture);
            }
        }

        internal static string Distanciar_pelas_linhas {
            get {
                return ResourceManager.GetString("Distanciar_pelas_linhas", resourceCulture);
            }
        }
        
        internal static string Distancias {
            get {
                return ResourceManager.GetString("Distancias", resourceCulture);
            }
        }

        internal static string Distinto {
            get {
                return ResourceManager.GetString("Distinto", resourceCulture);
            }
        }
        
        internal static string Distribuir_Horizontalmente_ML {
            get {
                return ResourceManager.GetString("Distribuir_Horizontalmente_ML", resourceCulture);
            }
        }
        
        internal static string Distribuir_Verticalmente_ML {
            get {
                return ResourceManager.GetString("Distribuir_Verticalmente_ML", resourceCulture);
            }
        }
        
        internal static string Dividir_coluna {
            get {
                return ResourceManager.GetString("Dividir_coluna", resourceCulture);
            }
        }
        
        internal static string Divorciado {
            get {
                return ResourceManager.GetString("Divorciado", resourceCulture);
            }
        }
        
        internal static string Do_arquivo_de_dados {
            get {
                return ResourceManager.GetString("Do_arquivo_de_dados", resourceCulture);
            }
        }

        internal static string Documentacao_a_ser_produzida {
            get {
                return ResourceManager.GetString("Documentacao_a_ser_produzida", resourceCulture);
            }
        }

        internal static string Documentacao_da_Tarefa {
            get {
                return ResourceManager.GetString("Documentacao_da_Tarefa", resourceCulture);
            }
        }

        internal static string Documento {
            get {
                return ResourceManager.GetString("Documento", resourceCulture);
            }
        }

        internal static string Documentos {
            get {
                return ResourceManager.GetString("Documentos", resourceCulture);
            }
        }

        internal static string Documentos_Gerados {
            get {
                return ResourceManager.GetString("Documentos_Gerados", resourceCulture);
            }
        }
        
        internal static string Domingo {
            get {
                return ResourceManager.GetString("Domingo", resourceCulture);
            }
        }
        
        internal static string Dominio {
            get {
                return ResourceManager.GetString("Dominio", resourceCulture);
            }
        }
        
        internal static string Dominios {
            get {
                return ResourceManager.GetString("Dominios", resourceCulture);
            }
        }
        
        internal static string Doughnut {
            get {
                return ResourceManager.GetString("Doughnut", resourceCulture);
            }
        }
        
        internal static string Duplicacao {
            get {
                return ResourceManager.GetString("Duplicacao", resourceCulture);
            }
        }
        
        internal static string Duplicando_entidade_ligacao_do_conjunto_P0_P1_para_o_conjunto_P2_P3 {
            get {
                return ResourceManager.GetString("Duplicando_entidade_ligacao_do_conjunto_P0_P1_para_o_conjunto_P2_P3", resourceCulture);
            }
        }
        
        internal static string Duplicar {
            get {
                return ResourceManager.GetString("Duplicar", resourceCulture);
            }
        }

        internal static string Duplicar_coluna {
            get {
                return ResourceManager.GetString("Duplicar_coluna", resourceCulture);
            }
        }

        internal static string Duplicar_Conjunto {
            get {
                return ResourceManager.GetString("Duplicar_Conjunto", resourceCulture);
            }
        }

        internal static string Duracao {
            get {
                return ResourceManager.GetString("Duracao", resourceCulture);
            }
        }
        
        internal static string Duracao_Video {
            get {
                return ResourceManager.GetString("Duracao_Video", resourceCulture);
            }
        }

        internal static string E {
            get {
                return ResourceManager.GetString("E", resourceCulture);
            }
        }
        
        internal static string E_mail {
            get {
                return ResourceManager.GetString("E-mail", resourceCulture);
            }
        }
        
        internal static string e_MIN {
            get {
                return ResourceManager.GetString("e_MIN", resourceCulture);
            }
        }

        internal static string E_Ou {
            get {
                return ResourceManager.GetString("E_Ou", resourceCulture);
            }
        }

        internal static string Eccentricity {
            get {
                return ResourceManager.GetString("Eccentricity", resourceCulture);
            }
        }
        
        internal static string Edicao {
            get {
                return ResourceManager.GetString("Edicao", resourceCulture);
            }
        }

        internal static string Editando {
            get {
                return ResourceManager.GetString("Editando", resourceCulture);
            }
        }
        
        internal static string Editando_Ligacao {
            get {
                return ResourceManager.GetString("Editando_Ligacao", resourceCulture);
            }
        }
        
        internal static string Editar {
            get {
                return ResourceManager.GetString("Editar", resourceCulture);
            }
        }

        internal static string Editar_Atributo {
            get {
                return ResourceManager.GetString("Editar_Atributo", resourceCulture);
            }
        }
        
        internal static string Editar_entidade {
            get {
                return ResourceManager.GetString("Editar_entidade", resourceCulture);
            }
        }
        
        internal static string Editar_Grupo {
            get {
                return ResourceManager.GetString("Editar_Grupo", resourceCulture);
            }
        }

        internal static string Editar_Grupo_ML {
            get {
                return ResourceManager.GetString("Editar_Grupo_ML", resourceCulture);
            }
        }

        internal static string Editar_ligacao {
            get {
                return ResourceManager.GetString("Editar_ligacao", resourceCulture);
            }
        }
        
        internal static string Editar_Requisicao {
            get {
                return ResourceManager.GetString("Editar_Requisicao", resourceCulture);
            }
        }

        internal static string Editar_Segmentacao {
            get {
                return ResourceManager.GetString("Editar_Segmentacao", resourceCulture);
            }
        }

        internal static string Editar_selecionados {
            get {
                return ResourceManager.GetString("Editar_selecionados", resourceCulture);
            }
        }
        
        internal static string Editar_Usuario {
            get {
                return ResourceManager.GetString("Editar_Usuario", resourceCulture);
            }
        }

        internal static string Editar_Web_Service {
            get {
                return ResourceManager.GetString("Editar_Web_Service", resourceCulture);
            }
        }

        internal static string Editavel {
            get {
                return ResourceManager.GetString("Editavel", resourceCulture);
            }
        }

        internal static string Educational {
            get {
                return ResourceManager.GetString("Educational", resourceCulture);
            }
        }

        internal static string Efetuada {
            get {
                return ResourceManager.GetString("Efetuada", resourceCulture);
            }
        }
        
        internal static string Eigenvector {
            get {
                return ResourceManager.GetString("Eigenvector", resourceCulture);
            }
        }

        internal static string Eixo_de_Ordenacao {
            get {
                return ResourceManager.GetString("Eixo_de_Ordenacao", resourceCulture);
            }
        }
        
        internal static string Eixo_X {
            get {
                return ResourceManager.GetString("Eixo_X", resourceCulture);
            }
        }
        
        internal static string Eixo_Y {
            get {
                return ResourceManager.GetString("Eixo_Y", resourceCulture);
            }
        }

        internal static string Elemento_de_contraste {
            get {
                return ResourceManager.GetString("Elemento_de_contraste", resourceCulture);
            }
        }

        internal static string Em_Andamento {
            get {
                return ResourceManager.GetString("Em_Andamento", resourceCulture);
            }
        }
        
        internal static string Em_Bilhoes {
            get {
                return ResourceManager.GetString("Em_Bilhoes", resourceCulture);
            }
        }

        internal static string Em_Branco {
            get {
                return ResourceManager.GetString("Em_Branco", resourceCulture);
            }
        }

        internal static string Em_Dia {
            get {
                return ResourceManager.GetString("Em_Dia", resourceCulture);
            }
        }

        internal static string Em_Espera {
            get {
                return ResourceManager.GetString("Em_Espera", resourceCulture);
            }
        }

        internal static string Em_Espera_Por_Gateway {
            get {
                return ResourceManager.GetString("Em_Espera_Por_Gateway", resourceCulture);
            }
        }

        internal static string Em_Finalizacao {
            get {
                return ResourceManager.GetString("Em_Finalizacao", resourceCulture);
            }
        }
        
        internal static string Em_Mil {
            get {
                return ResourceManager.GetString("Em_Mil", resourceCulture);
            }
        }
        
        internal static string Em_Milhoes {
            get {
                return ResourceManager.GetString("Em_Milhoes", resourceCulture);
            }
        }

        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }

        internal static string Email_DP {
            get {
                return ResourceManager.GetString("Email_DP", resourceCulture);
            }
        }

        internal static string Emails {
            get {
                return ResourceManager.GetString("Emails", resourceCulture);
            }
        }
        
        internal static string Empilhados {
            get {
                return ResourceManager.GetString("Empilhados", resourceCulture);
            }
        }

        internal static string Empregado {
            get {
                return ResourceManager.GetString("Empregado", resourceCulture);
            }
        }

        internal static string Empresa {
            get {
                return ResourceManager.GetString("Empresa", resourceCulture);
            }
        }

        internal static string Empresa_Privada {
            get {
                return ResourceManager.GetString("Empresa_Privada", resourceCulture);
            }
        }

        internal static string Empresa_Privada_Eireli {
            get {
                return ResourceManager.GetString("Empresa_Privada_Eireli", resourceCulture);
            }
        }

        internal static string Empresa_Privada_FII {
            get {
                return ResourceManager.GetString("Empresa_Privada_FII", resourceCulture);
            }
        }

        internal static string Empresa_Privada_Limitada {
            get {
                return ResourceManager.GetString("Empresa_Privada_Limitada", resourceCulture);
            }
        }

        internal static string Empresa_Privada_MEI {
            get {
                return ResourceManager.GetString("Empresa_Privada_MEI", resourceCulture);
            }
        }
    }
}
