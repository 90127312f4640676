namespace _solrezo.Languages {
    internal partial class Labels {
        
        internal static string Natureza {
            get {
                return ResourceManager.GetString("Natureza", resourceCulture);
            }
        }
        
        internal static string Natureza_do_Saldo {
            get {
                return ResourceManager.GetString("Natureza_do_Saldo", resourceCulture);
            }
        }
        
        internal static string Navegador {
            get {
                return ResourceManager.GetString("Navegador", resourceCulture);
            }
        }
        
        internal static string Navegador_Samsung {
            get {
                return ResourceManager.GetString("Navegador_Samsung", resourceCulture);
            }
        }
        
        internal static string Neighborhood {
            get {
                return ResourceManager.GetString("Neighborhood", resourceCulture);
            }
        }
        
        internal static string Neighborhood_Coreness {
            get {
                return ResourceManager.GetString("Neighborhood_Coreness", resourceCulture);
            }
        }
        
        internal static string Neighborhood_Coreness_Extended {
            get {
                return ResourceManager.GetString("Neighborhood_Coreness_Extended", resourceCulture);
            }
        }
        
        internal static string Nenhum_arquivo_selecionado {
            get {
                return ResourceManager.GetString("Nenhum_arquivo_selecionado", resourceCulture);
            }
        }
        
        internal static string Nenhum_atributo_configurado {
            get {
                return ResourceManager.GetString("Nenhum_atributo_configurado", resourceCulture);
            }
        }
        
        internal static string Nenhum_grafico_selecionado {
            get {
                return ResourceManager.GetString("Nenhum_grafico_selecionado", resourceCulture);
            }
        }
        
        internal static string Nenhum_Item_Selecionado {
            get {
                return ResourceManager.GetString("Nenhum_Item_Selecionado", resourceCulture);
            }
        }
        
        internal static string Nenhum_resultado_encontrado {
            get {
                return ResourceManager.GetString("Nenhum_resultado_encontrado", resourceCulture);
            }
        }
        
        internal static string Nenhum_resultado_para_os_atributos_inseridos {
            get {
                return ResourceManager.GetString("Nenhum_resultado_para_os_atributos_inseridos", resourceCulture);
            }
        }
        
        internal static string Nenhuma {
            get {
                return ResourceManager.GetString("Nenhuma", resourceCulture);
            }
        }
        
        internal static string Nenhuma_conclusao_de_caso_pendente_para_sua_equipe {
            get {
                return ResourceManager.GetString("Nenhuma_conclusao_de_caso_pendente_para_sua_equipe", resourceCulture);
            }
        }
        
        internal static string Nenhuma_configuracao_de_atributos_encontrada {
            get {
                return ResourceManager.GetString("Nenhuma_configuracao_de_atributos_encontrada", resourceCulture);
            }
        }
        
        internal static string Nenhuma_face_selecionada {
            get {
                return ResourceManager.GetString("Nenhuma_face_selecionada", resourceCulture);
            }
        }
        
        internal static string Nenhuma_tarefa_associada_aos_atributos_inseridos {
            get {
                return ResourceManager.GetString("Nenhuma_tarefa_associada_aos_atributos_inseridos", resourceCulture);
            }
        }
        
        internal static string Neto {
            get {
                return ResourceManager.GetString("Neto", resourceCulture);
            }
        }
        
        internal static string no_maximo {
            get {
                return ResourceManager.GetString("no_maximo", resourceCulture);
            }
        }
        
        internal static string no_minimo {
            get {
                return ResourceManager.GetString("no_minimo", resourceCulture);
            }
        }
        
        internal static string Nome {
            get {
                return ResourceManager.GetString("Nome", resourceCulture);
            }
        }
        
        internal static string Nome_Completo {
            get {
                return ResourceManager.GetString("Nome_Completo", resourceCulture);
            }
        }
        
        internal static string Nome_da_Acao {
            get {
                return ResourceManager.GetString("Nome_da_Acao", resourceCulture);
            }
        }
        
        internal static string Nome_da_Agencia {
            get {
                return ResourceManager.GetString("Nome_da_Agencia", resourceCulture);
            }
        }
        
        internal static string Nome_da_coluna {
            get {
                return ResourceManager.GetString("Nome_da_coluna", resourceCulture);
            }
        }
        
        internal static string Nome_da_coluna_1 {
            get {
                return ResourceManager.GetString("Nome_da_coluna_1", resourceCulture);
            }
        }
        
        internal static string Nome_da_coluna_2 {
            get {
                return ResourceManager.GetString("Nome_da_coluna_2", resourceCulture);
            }
        }
        
        internal static string Nome_da_coluna_com_as_direcoes {
            get {
                return ResourceManager.GetString("Nome_da_coluna_com_as_direcoes", resourceCulture);
            }
        }
        
        internal static string Nome_da_Configuracao {
            get {
                return ResourceManager.GetString("Nome_da_Configuracao", resourceCulture);
            }
        }
        
        internal static string Nome_da_Entidade {
            get {
                return ResourceManager.GetString("Nome_da_Entidade", resourceCulture);
            }
        }
        
        internal static string Nome_da_Equipe {
            get {
                return ResourceManager.GetString("Nome_da_Equipe", resourceCulture);
            }
        }
        
        internal static string Nome_da_Instituicao {
            get {
                return ResourceManager.GetString("Nome_da_Instituicao", resourceCulture);
            }
        }
        
        internal static string Nome_da_Ligacao {
            get {
                return ResourceManager.GetString("Nome_da_Ligacao", resourceCulture);
            }
        }
        
        internal static string Nome_da_Lista {
            get {
                return ResourceManager.GetString("Nome_da_Lista", resourceCulture);
            }
        }
        
        internal static string Nome_da_nova_coluna {
            get {
                return ResourceManager.GetString("Nome_da_nova_coluna", resourceCulture);
            }
        }
        
        internal static string Nome_da_nova_coluna_1 {
            get {
                return ResourceManager.GetString("Nome_da_nova_coluna_1", resourceCulture);
            }
        }
        
        internal static string Nome_da_nova_coluna_2 {
            get {
                return ResourceManager.GetString("Nome_da_nova_coluna_2", resourceCulture);
            }
        }
        
        internal static string Nome_da_Paleta {
            get {
                return ResourceManager.GetString("Nome_da_Paleta", resourceCulture);
            }
        }
        
        internal static string Nome_da_Pasta {
            get {
                return ResourceManager.GetString("Nome_da_Pasta", resourceCulture);
            }
        }
        
        internal static string Nome_da_Pesquisa_Visual {
            get {
                return ResourceManager.GetString("Nome_da_Pesquisa_Visual", resourceCulture);
            }
        }
        
        internal static string Nome_da_Pesquisa_Visual_Pontuada {
            get {
                return ResourceManager.GetString("Nome_da_Pesquisa_Visual_Pontuada", resourceCulture);
            }
        }
        
        internal static string Nome_da_Tabela {
            get {
                return ResourceManager.GetString("Nome_da_Tabela", resourceCulture);
            }
        }
        
        internal static string Nome_da_Tarefa {
            get {
                return ResourceManager.GetString("Nome_da_Tarefa", resourceCulture);
            }
        }
        
        internal static string Nome_de_Exibicao {
            get {
                return ResourceManager.GetString("Nome_de_Exibicao", resourceCulture);
            }
        }
        
        internal static string Nome_de_Usuario_Crescente {
            get {
                return ResourceManager.GetString("Nome_de_Usuario_Crescente", resourceCulture);
            }
        }
        
        internal static string Nome_de_Usuario_Decrescente {
            get {
                return ResourceManager.GetString("Nome_de_Usuario_Decrescente", resourceCulture);
            }
        }
        
        internal static string Nome_do_arquivo {
            get {
                return ResourceManager.GetString("Nome_do_arquivo", resourceCulture);
            }
        }
        
        internal static string Nome_do_arquivo_DOISPONTOS {
            get {
                return ResourceManager.GetString("Nome_do_arquivo_DOISPONTOS", resourceCulture);
            }
        }
        
        internal static string Nome_do_Arquivo_DP {
            get {
                return ResourceManager.GetString("Nome_do_Arquivo_DP", resourceCulture);
            }
        }
        
        internal static string Nome_do_Banco {
            get {
                return ResourceManager.GetString("Nome_do_Banco", resourceCulture);
            }
        }
        
        internal static string Nome_do_Banco_Atendimento {
            get {
                return ResourceManager.GetString("Nome_do_Banco_Atendimento", resourceCulture);
            }
        }
        
        internal static string Nome_do_Caso {
            get {
                return ResourceManager.GetString("Nome_do_Caso", resourceCulture);
            }
        }
        
        internal static string Nome_do_Computador {
            get {
                return ResourceManager.GetString("Nome_do_Computador", resourceCulture);
            }
        }
        
        internal static string Nome_do_Conjunto {
            get {
                return ResourceManager.GetString("Nome_do_Conjunto", resourceCulture);
            }
        }
        
        internal static string Nome_do_Contato {
            get {
                return ResourceManager.GetString("Nome_do_Contato", resourceCulture);
            }
        }
        
        internal static string Nome_do_Documento {
            get {
                return ResourceManager.GetString("Nome_do_Documento", resourceCulture);
            }
        }
        
        internal static string Nome_do_Funcionário_Responsável {
            get {
                return ResourceManager.GetString("Nome_do_Funcionário_Responsável", resourceCulture);
            }
        }
        
        internal static string Nome_do_Grafico {
            get {
                return ResourceManager.GetString("Nome_do_Grafico", resourceCulture);
            }
        }
        
        internal static string Nome_do_grupo {
            get {
                return ResourceManager.GetString("Nome_do_grupo", resourceCulture);
            }
        }
        
        internal static string Nome_do_Investigado {
            get {
                return ResourceManager.GetString("Nome_do_Investigado", resourceCulture);
            }
        }
        
        internal static string Nome_do_Magistrado {
            get {
                return ResourceManager.GetString("Nome_do_Magistrado", resourceCulture);
            }
        }
        
        internal static string Nome_do_Mapa {
            get {
                return ResourceManager.GetString("Nome_do_Mapa", resourceCulture);
            }
        }
        
        internal static string Nome_do_Modelo {
            get {
                return ResourceManager.GetString("Nome_do_Modelo", resourceCulture);
            }
        }
        
        internal static string Nome_do_Objeto {
            get {
                return ResourceManager.GetString("Nome_do_Objeto", resourceCulture);
            }
        }
        
        internal static string Nome_do_Tribunal {
            get {
                return ResourceManager.GetString("Nome_do_Tribunal", resourceCulture);
            }
        }
        
        internal static string Nome_do_Usuario {
            get {
                return ResourceManager.GetString("Nome_do_Usuario", resourceCulture);
            }
        }
        
        internal static string Nome_Doc_de_Identificacao {
            get {
                return ResourceManager.GetString("Nome_Doc_de_Identificacao", resourceCulture);
            }
        }
        
        internal static string Nome_DP {
            get {
                return ResourceManager.GetString("Nome_DP", resourceCulture);
            }
        }
        
        internal static string Nome_para_Conexao {
            get {
                return ResourceManager.GetString("Nome_para_Conexao", resourceCulture);
            }
        }
        
        internal static string Nome_Usuario {
            get {
                return ResourceManager.GetString("Nome_Usuario", resourceCulture);
            }
        }
        
        internal static string Normalizado {
            get {
                return ResourceManager.GetString("Normalizado", resourceCulture);
            }
        }
        
        internal static string Norte_Americano {
            get {
                return ResourceManager.GetString("Norte_Americano", resourceCulture);
            }
        }
        
        internal static string Nota {
            get {
                return ResourceManager.GetString("Nota", resourceCulture);
            }
        }
        
        internal static string Notas {
            get {
                return ResourceManager.GetString("Notas", resourceCulture);
            }
        }
        
        internal static string Notas_de_Atualizaçao_DP {
            get {
                return ResourceManager.GetString("Notas_de_Atualizaçao_DP", resourceCulture);
            }
        }
        
        internal static string Noticias {
            get {
                return ResourceManager.GetString("Noticias", resourceCulture);
            }
        }
        
        internal static string Notificacao {
            get {
                return ResourceManager.GetString("Notificacao", resourceCulture);
            }
        }
        
        internal static string Notificacoes {
            get {
                return ResourceManager.GetString("Notificacoes", resourceCulture);
            }
        }
        
        internal static string Nov {
            get {
                return ResourceManager.GetString("Nov", resourceCulture);
            }
        }
        
        internal static string Nova {
            get {
                return ResourceManager.GetString("Nova", resourceCulture);
            }
        }
        
        internal static string Nova_Aba {
            get {
                return ResourceManager.GetString("Nova_Aba", resourceCulture);
            }
        }
        
        internal static string Nova_Entidade {
            get {
                return ResourceManager.GetString("Nova_Entidade", resourceCulture);
            }
        }
        
        internal static string Nova_Entidade_Principal_ML {
            get {
                return ResourceManager.GetString("Nova_Entidade_Principal_ML", resourceCulture);
            }
        }
        
        internal static string Nova_Ligacao {
            get {
                return ResourceManager.GetString("Nova_Ligacao", resourceCulture);
            }
        }
        
        internal static string Nova_Lista {
            get {
                return ResourceManager.GetString("Nova_Lista", resourceCulture);
            }
        }
        
        internal static string Nova_Pasta {
            get {
                return ResourceManager.GetString("Nova_Pasta", resourceCulture);
            }
        }
        
        internal static string Nova_Pasta_ML {
            get {
                return ResourceManager.GetString("Nova_Pasta_ML", resourceCulture);
            }
        }
        
        internal static string Nova_Pesquisa {
            get {
                return ResourceManager.GetString("Nova_Pesquisa", resourceCulture);
            }
        }
        
        internal static string Nova_Requisicao {
            get {
                return ResourceManager.GetString("Nova_Requisicao", resourceCulture);
            }
        }
        
        internal static string Nova_Senha {
            get {
                return ResourceManager.GetString("Nova_Senha", resourceCulture);
            }
        }
        
        internal static string Novembro {
            get {
                return ResourceManager.GetString("Novembro", resourceCulture);
            }
        }
        
        internal static string Novo {
            get {
                return ResourceManager.GetString("Novo", resourceCulture);
            }
        }
        
        internal static string Novo_a_partir_de_modelo {
            get {
                return ResourceManager.GetString("Novo_a_partir_de_modelo", resourceCulture);
            }
        }
        
        internal static string Novo_a_Partir_de_Selecao_ML {
            get {
                return ResourceManager.GetString("Novo_a_Partir_de_Selecao_ML", resourceCulture);
            }
        }
        
        internal static string Novo_Atributo {
            get {
                return ResourceManager.GetString("Novo_Atributo", resourceCulture);
            }
        }
        
        internal static string Novo_Caso {
            get {
                return ResourceManager.GetString("Novo_Caso", resourceCulture);
            }
        }
        
        internal static string Novo_Caso_ML {
            get {
                return ResourceManager.GetString("Novo_Caso_ML", resourceCulture);
            }
        }
        
        internal static string Novo_Conjunto {
            get {
                return ResourceManager.GetString("Novo_Conjunto", resourceCulture);
            }
        }
        
        internal static string Novo_Conjunto_ML {
            get {
                return ResourceManager.GetString("Novo_Conjunto_ML", resourceCulture);
            }
        }
        
        internal static string Novo_diagrama {
            get {
                return ResourceManager.GetString("Novo_diagrama", resourceCulture);
            }
        }
        
        internal static string Novo_Diagrama_ML {
            get {
                return ResourceManager.GetString("Novo_Diagrama_ML", resourceCulture);
            }
        }
        
        internal static string Novo_Dispositivo {
            get {
                return ResourceManager.GetString("Novo_Dispositivo", resourceCulture);
            }
        }
        
        internal static string Novo_Grafico {
            get {
                return ResourceManager.GetString("Novo_Grafico", resourceCulture);
            }
        }
        
        internal static string Novo_Grupo {
            get {
                return ResourceManager.GetString("Novo_Grupo", resourceCulture);
            }
        }
        
        internal static string Novo_Mapa {
            get {
                return ResourceManager.GetString("Novo_Mapa", resourceCulture);
            }
        }
        
        internal static string Novo_Modelo {
            get {
                return ResourceManager.GetString("Novo_Modelo", resourceCulture);
            }
        }
        
        internal static string Novo_Modelo_Caseboard {
            get {
                return ResourceManager.GetString("Novo_Modelo_Caseboard", resourceCulture);
            }
        }
        
        internal static string Novo_Modelo_de_Fluxo {
            get {
                return ResourceManager.GetString("Novo_Modelo_de_Fluxo", resourceCulture);
            }
        }
        
        internal static string Novo_Processo {
            get {
                return ResourceManager.GetString("Novo_Processo", resourceCulture);
            }
        }
        
        internal static string Novos_registros {
            get {
                return ResourceManager.GetString("Novos_registros", resourceCulture);
            }
        }
        
        internal static string Nucleo_central {
            get {
                return ResourceManager.GetString("Nucleo_central", resourceCulture);
            }
        }
        
        internal static string Nucleo_central_e_periferias {
            get {
                return ResourceManager.GetString("Nucleo_central_e_periferias", resourceCulture);
            }
        }
        
        internal static string Nucleo_Central_e_Periferias_ML {
            get {
                return ResourceManager.GetString("Nucleo_Central_e_Periferias_ML", resourceCulture);
            }
        }
        
        internal static string Nulo {
            get {
                return ResourceManager.GetString("Nulo", resourceCulture);
            }
        }
        
        internal static string Numero {
            get {
                return ResourceManager.GetString("Numero", resourceCulture);
            }
        }
        
        internal static string Numero_da_Conta {
            get {
                return ResourceManager.GetString("Numero_da_Conta", resourceCulture);
            }
        }
        
        internal static string Numero_da_Vara {
            get {
                return ResourceManager.GetString("Numero_da_Vara", resourceCulture);
            }
        }
        
        internal static string Numero_de_Casos {
            get {
                return ResourceManager.GetString("Numero_de_Casos", resourceCulture);
            }
        }
        
        internal static string Numero_de_evidencia {
            get {
                return ResourceManager.GetString("Numero_de_evidencia", resourceCulture);
            }
        }
        
        internal static string Numero_Decimal {
            get {
                return ResourceManager.GetString("Numero_Decimal", resourceCulture);
            }
        }
        
        internal static string Numero_do_Atendimento {
            get {
                return ResourceManager.GetString("Numero_do_Atendimento", resourceCulture);
            }
        }
        
        internal static string Numero_do_Banco {
            get {
                return ResourceManager.GetString("Numero_do_Banco", resourceCulture);
            }
        }
        
        internal static string Numero_do_Caso {
            get {
                return ResourceManager.GetString("Numero_do_Caso", resourceCulture);
            }
        }
        
        internal static string Numero_do_Correio_BACEN {
            get {
                return ResourceManager.GetString("Numero_do_Correio_BACEN", resourceCulture);
            }
        }
        
        internal static string Numero_do_Documento {
            get {
                return ResourceManager.GetString("Numero_do_Documento", resourceCulture);
            }
        }
        
        internal static string Numero_do_Oficio {
            get {
                return ResourceManager.GetString("Numero_do_Oficio", resourceCulture);
            }
        }
        
        internal static string Numero_do_Processo {
            get {
                return ResourceManager.GetString("Numero_do_Processo", resourceCulture);
            }
        }
        
        internal static string Numero_Doc_de_Identificacao {
            get {
                return ResourceManager.GetString("Numero_Doc_de_Identificacao", resourceCulture);
            }
        }
        
        internal static string Numero_Inteiro {
            get {
                return ResourceManager.GetString("Numero_Inteiro", resourceCulture);
            }
        }
        
        internal static string Numero_Longo {
            get {
                return ResourceManager.GetString("Numero_Longo", resourceCulture);
            }
        }
        
        internal static string Numero_maximo_de_colunas_DP {
            get {
                return ResourceManager.GetString("Numero_maximo_de_colunas_DP", resourceCulture);
            }
        }
        
        internal static string Numero_maximo_de_linhas_DP {
            get {
                return ResourceManager.GetString("Numero_maximo_de_linhas_DP", resourceCulture);
            }
        }
        
        internal static string NumeroDecimal {
            get {
                return ResourceManager.GetString("NumeroDecimal", resourceCulture);
            }
        }
        
        internal static string NumeroInteiro {
            get {
                return ResourceManager.GetString("NumeroInteiro", resourceCulture);
            }
        }
        
        internal static string Numeros {
            get {
                return ResourceManager.GetString("Numeros", resourceCulture);
            }
        }
        
        internal static string O_Caseboard_precisa_ser_ativado_ {
            get {
                return ResourceManager.GetString("O_Caseboard_precisa_ser_ativado.", resourceCulture);
            }
        }
        
        internal static string O_que_deseja_fazer_agora {
            get {
                return ResourceManager.GetString("O_que_deseja_fazer_agora", resourceCulture);
            }
        }
        
        internal static string O_Servidor_de_Licencas_precisa_ser_ativado {
            get {
                return ResourceManager.GetString("O_Servidor_de_Licencas_precisa_ser_ativado", resourceCulture);
            }
        }
        
        internal static string Obito {
            get {
                return ResourceManager.GetString("Obito", resourceCulture);
            }
        }
        
        internal static string Objeto {
            get {
                return ResourceManager.GetString("Objeto", resourceCulture);
            }
        }
        
        internal static string Objeto_de_Dados {
            get {
                return ResourceManager.GetString("Objeto_de_Dados", resourceCulture);
            }
        }
        
        internal static string Objeto_incompativel {
            get {
                return ResourceManager.GetString("Objeto_incompativel", resourceCulture);
            }
        }
        
        internal static string Objetos {
            get {
                return ResourceManager.GetString("Objetos", resourceCulture);
            }
        }
        
        internal static string Objetos_de {
            get {
                return ResourceManager.GetString("Objetos_de", resourceCulture);
            }
        }
        
        internal static string Objetos_Para {
            get {
                return ResourceManager.GetString("Objetos_Para", resourceCulture);
            }
        }
        
        internal static string Obrigatorio {
            get {
                return ResourceManager.GetString("Obrigatorio", resourceCulture);
            }
        }
        
        internal static string Observacao {
            get {
                return ResourceManager.GetString("Observacao", resourceCulture);
            }
        }
        
        internal static string Obter_Dados {
            get {
                return ResourceManager.GetString("Obter_Dados", resourceCulture);
            }
        }
        
        internal static string Ocorrencias {
            get {
                return ResourceManager.GetString("Ocorrencias", resourceCulture);
            }
        }
        
        internal static string OCR {
            get {
                return ResourceManager.GetString("OCR", resourceCulture);
            }
        }
        
        internal static string Ocultar_na_saida_da_pesquisa {
            get {
                return ResourceManager.GetString("Ocultar_na_saida_da_pesquisa", resourceCulture);
            }
        }
        
        internal static string Opacidade {
            get {
                return ResourceManager.GetString("Opacidade", resourceCulture);
            }
        }
        
        internal static string Opcao_de_Proxy {
            get {
                return ResourceManager.GetString("Opcao_de_Proxy", resourceCulture);
            }
        }
        
        internal static string Opcoes {
            get {
                return ResourceManager.GetString("Opcoes", resourceCulture);
            }
        }
        
        internal static string Opcoes_da_Conexao_e_do_Modelo_Caseboard {
            get {
                return ResourceManager.GetString("Opcoes_da_Conexao_e_do_Modelo_Caseboard", resourceCulture);
            }
        }
        
        internal static string Opcoes_de_checkin_ML {
            get {
                return ResourceManager.GetString("Opcoes_de_checkin_ML", resourceCulture);
            }
        }
        
        internal static string Opcoes_de_conjunto {
            get {
                return ResourceManager.GetString("Opcoes_de_conjunto", resourceCulture);
            }
        }
        
        internal static string Opcoes_de_conjuntos_para_os_dados_do_chechin {
            get {
                return ResourceManager.GetString("Opcoes_de_conjuntos_para_os_dados_do_chechin", resourceCulture);
            }
        }
        
        internal static string Opcoes_para_abrir_modelo_Caseboard {
            get {
                return ResourceManager.GetString("Opcoes_para_abrir_modelo_Caseboard", resourceCulture);
            }
        }
        
        internal static string Operacao {
            get {
                return ResourceManager.GetString("Operacao", resourceCulture);
            }
        }
        
        internal static string Operacao_em_Conjuntos {
            get {
                return ResourceManager.GetString("Operacao_em_Conjuntos", resourceCulture);
            }
        }
        
        internal static string Operacao_em_Conjuntos_ML {
            get {
                return ResourceManager.GetString("Operacao_em_Conjuntos_ML", resourceCulture);
            }
        }
        
        internal static string Operacoes {
            get {
                return ResourceManager.GetString("Operacoes", resourceCulture);
            }
        }
        
        internal static string Operacoes_Manuais {
            get {
                return ResourceManager.GetString("Operacoes_Manuais", resourceCulture);
            }
        }
        
        internal static string Operador {
            get {
                return ResourceManager.GetString("Operador", resourceCulture);
            }
        }
        
        internal static string Oracle {
            get {
                return ResourceManager.GetString("Oracle", resourceCulture);
            }
        }
        
        internal static string Ordem {
            get {
                return ResourceManager.GetString("Ordem", resourceCulture);
            }
        }
        
        internal static string Ordem_Cronologica {
            get {
                return ResourceManager.GetString("Ordem_Cronologica", resourceCulture);
            }
        }
        
        internal static string Ordem_Polinomial {
            get {
                return ResourceManager.GetString("Ordem_Polinomial", resourceCulture);
            }
        }
        
        internal static string OrdemCronologica {
            get {
                return ResourceManager.GetString("OrdemCronologica", resourceCulture);
            }
        }
        
        internal static string Ordenacao {
            get {
                return ResourceManager.GetString("Ordenacao", resourceCulture);
            }
        }
        
        internal static string Ordenar {
            get {
                return ResourceManager.GetString("Ordenar", resourceCulture);
            }
        }
        
        internal static string Ordenar_grafico_por_TP {
            get {
                return ResourceManager.GetString("Ordenar_grafico_por_TP", resourceCulture);
            }
        }
        
        internal static string Ordenar_por {
            get {
                return ResourceManager.GetString("Ordenar_por", resourceCulture);
            }
        }
        
        internal static string Ordenar_por_TP {
            get {
                return ResourceManager.GetString("Ordenar_por_TP", resourceCulture);
            }
        }
        
        internal static string Organizacao {
            get {
                return ResourceManager.GetString("Organizacao", resourceCulture);
            }
        }
        
        internal static string Organizacao_Nao_Governamental {
            get {
                return ResourceManager.GetString("Organizacao_Nao_Governamental", resourceCulture);
            }
        }
        
        internal static string Organizando_arquivos_TP {
            get {
                return ResourceManager.GetString("Organizando_arquivos_TP", resourceCulture);
            }
        }
        
        internal static string Organizar {
            get {
                return ResourceManager.GetString("Organizar", resourceCulture);
            }
        }
        
        internal static string Organograma_das_Tarefas {
            get {
                return ResourceManager.GetString("Organograma_das_Tarefas", resourceCulture);
            }
        }
        
        internal static string Origem {
            get {
                return ResourceManager.GetString("Origem", resourceCulture);
            }
        }
        
        internal static string Origem_Destino {
            get {
                return ResourceManager.GetString("Origem_Destino", resourceCulture);
            }
        }
        
        internal static string Origem_Destino_Identificados_por_Caso {
            get {
                return ResourceManager.GetString("Origem_Destino_Identificados_por_Caso", resourceCulture);
            }
        }
        
        internal static string Origem_Destino_por_Investigado {
            get {
                return ResourceManager.GetString("Origem_Destino_por_Investigado", resourceCulture);
            }
        }
        
        internal static string Origem_DP {
            get {
                return ResourceManager.GetString("Origem_DP", resourceCulture);
            }
        }
        
        internal static string Origem_para_Destino {
            get {
                return ResourceManager.GetString("Origem_para_Destino", resourceCulture);
            }
        }
        
        internal static string Origem_para_destino_ {
            get {
                return ResourceManager.GetString("Origem_para_destino_", resourceCulture);
            }
        }
        
        internal static string Origem_para_Destino_sem_simbolo {
            get {
                return ResourceManager.GetString("Origem_para_Destino_sem_simbolo", resourceCulture);
            }
        }
        
        internal static string Origem_por_Caso {
            get {
                return ResourceManager.GetString("Origem_por_Caso", resourceCulture);
            }
        }
        
        internal static string Os_atributos_da_tarefa_sao_inseridos_conforme_configuracao_feita_no_modelo_de_dados_e_vinculados_a_uma_entidade_que_devera_ser_inserida_no_banco_de_analise {
            get {
                return ResourceManager.GetString("Os_atributos_da_tarefa_sao_inseridos_conforme_configuracao_feita_no_modelo_de_dados_" +
                        "e_vinculados_a_uma_entidade_que_devera_ser_inserida_no_banco_de_analise", resourceCulture);
            }
        }
        
        internal static string Os_usuarios_Caseboard_podem_ter_o_acesso_a_determinadas_ferramentas_segmentadas_por_este_ambiente_de_configuracao {
            get {
                return ResourceManager.GetString("Os_usuarios_Caseboard_podem_ter_o_acesso_a_determinadas_ferramentas_segmentadas_por_e" +
                        "ste_ambiente_de_configuracao", resourceCulture);
            }
        }
        
        internal static string Ou {
            get {
                return ResourceManager.GetString("Ou", resourceCulture);
            }
        }
        
        internal static string Out {
            get {
                return ResourceManager.GetString("Out", resourceCulture);
            }
        }
        
        internal static string Outro {
            get {
                return ResourceManager.GetString("Outro", resourceCulture);
            }
        }
        
        internal static string Outros {
            get {
                return ResourceManager.GetString("Outros", resourceCulture);
            }
        }
        
        internal static string Outros_arquivos_anexados_a_tarefa {
            get {
                return ResourceManager.GetString("Outros_arquivos_anexados_a_tarefa", resourceCulture);
            }
        }
        
        internal static string Outros_atributos {
            get {
                return ResourceManager.GetString("Outros_atributos", resourceCulture);
            }
        }
        
        internal static string Outubro {
            get {
                return ResourceManager.GetString("Outubro", resourceCulture);
            }
        }
        
        internal static string p_sem_etiqueta_p {
            get {
                return ResourceManager.GetString("p_sem_etiqueta_p", resourceCulture);
            }
        }
        
        internal static string p0_bases_selecionadas {
            get {
                return ResourceManager.GetString("p0_bases_selecionadas", resourceCulture);
            }
        }
        
        internal static string P0_bpm {
            get {
                return ResourceManager.GetString("P0_bpm", resourceCulture);
            }
        }
        
        internal static string P0_Centimetros {
            get {
                return ResourceManager.GetString("P0_Centimetros", resourceCulture);
            }
        }
        
        internal static string P0_de_P1_P2 {
            get {
                return ResourceManager.GetString("P0_de_P1_P2", resourceCulture);
            }
        }
        
        internal static string P0_Dias_P1_Horas_e_P2_Minutos {
            get {
                return ResourceManager.GetString("P0_Dias_P1_Horas_e_P2_Minutos", resourceCulture);
            }
        }
        
        internal static string P0_Horas_e_P1_Minutos {
            get {
                return ResourceManager.GetString("P0_Horas_e_P1_Minutos", resourceCulture);
            }
        }
        
        internal static string P0_imagens_selecionadas {
            get {
                return ResourceManager.GetString("P0_imagens_selecionadas", resourceCulture);
            }
        }
        
        internal static string P0_itens_selecionados {
            get {
                return ResourceManager.GetString("P0_itens_selecionados", resourceCulture);
            }
        }
        
        internal static string P0_kcal {
            get {
                return ResourceManager.GetString("P0_kcal", resourceCulture);
            }
        }
        
        internal static string P0_Lances_de_Escada {
            get {
                return ResourceManager.GetString("P0_Lances_de_Escada", resourceCulture);
            }
        }
        
        internal static string p0_linhas {
            get {
                return ResourceManager.GetString("p0_linhas", resourceCulture);
            }
        }
        
        internal static string P0_Metros {
            get {
                return ResourceManager.GetString("P0_Metros", resourceCulture);
            }
        }
        
        internal static string P0_nova_resposta {
            get {
                return ResourceManager.GetString("P0_nova_resposta", resourceCulture);
            }
        }
        
        internal static string P0_novas_respostas {
            get {
                return ResourceManager.GetString("P0_novas_respostas", resourceCulture);
            }
        }
        
        internal static string P0_Passos {
            get {
                return ResourceManager.GetString("P0_Passos", resourceCulture);
            }
        }
        
        internal static string P0_Passos_P1_Metros {
            get {
                return ResourceManager.GetString("P0_Passos_P1_Metros", resourceCulture);
            }
        }
        
        internal static string P0_Quilos {
            get {
                return ResourceManager.GetString("P0_Quilos", resourceCulture);
            }
        }
        
        internal static string P0_resposta {
            get {
                return ResourceManager.GetString("P0_resposta", resourceCulture);
            }
        }
    }
}
