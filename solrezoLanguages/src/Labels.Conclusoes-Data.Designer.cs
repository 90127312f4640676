namespace _solrezo.Languages {
    internal partial class Labels {
        
        internal static string Conclusoes {
            get {
                return ResourceManager.GetString("Conclusoes", resourceCulture);
            }
        }
        
        internal static string Conclusoes_Pendentes {
            get {
                return ResourceManager.GetString("Conclusoes_Pendentes", resourceCulture);
            }
        }
        
        internal static string Condicao {
            get {
                return ResourceManager.GetString("Condicao", resourceCulture);
            }
        }
        
        internal static string Condicoes {
            get {
                return ResourceManager.GetString("Condicoes", resourceCulture);
            }
        }
        
        internal static string Condicoes_de_atributos {
            get {
                return ResourceManager.GetString("Condicoes_de_atributos", resourceCulture);
            }
        }
        
        internal static string Condicoes_de_soma {
            get {
                return ResourceManager.GetString("Condicoes_de_soma", resourceCulture);
            }
        }
        
        internal static string Condicoes_de_soma_para_atributos_numericos {
            get {
                return ResourceManager.GetString("Condicoes_de_soma_para_atributos_numericos", resourceCulture);
            }
        }
        
        internal static string Conectado {
            get {
                return ResourceManager.GetString("Conectado", resourceCulture);
            }
        }
        
        internal static string Conectar {
            get {
                return ResourceManager.GetString("Conectar", resourceCulture);
            }
        }
        
        internal static string Conectar_ao_Dominio {
            get {
                return ResourceManager.GetString("Conectar_ao_Dominio", resourceCulture);
            }
        }
        
        internal static string Conectar_ao_Servidor_de_Licencas {
            get {
                return ResourceManager.GetString("Conectar_ao_Servidor_de_Licencas", resourceCulture);
            }
        }
        
        internal static string Conectar_Banco_de_Licencas_ML {
            get {
                return ResourceManager.GetString("Conectar_Banco_de_Licencas_ML", resourceCulture);
            }
        }
        
        internal static string Conectar_Servidor_ML {
            get {
                return ResourceManager.GetString("Conectar_Servidor_ML", resourceCulture);
            }
        }
        
        internal static string Conectese_a_um_servidor_Colab {
            get {
                return ResourceManager.GetString("Conectese_a_um_servidor_Colab", resourceCulture);
            }
        }
        
        internal static string Conectese_a_um_servidor_de_licencas {
            get {
                return ResourceManager.GetString("Conectese_a_um_servidor_de_licencas", resourceCulture);
            }
        }
        
        internal static string Conexao {
            get {
                return ResourceManager.GetString("Conexao", resourceCulture);
            }
        }
        
        internal static string Conexao_Caseboard {
            get {
                return ResourceManager.GetString("Conexao_Caseboard", resourceCulture);
            }
        }
        
        internal static string Confiabilidade {
            get {
                return ResourceManager.GetString("Confiabilidade", resourceCulture);
            }
        }
        
        internal static string Configuracao {
            get {
                return ResourceManager.GetString("Configuracao", resourceCulture);
            }
        }
        
        internal static string Configuracao_Bancos {
            get {
                return ResourceManager.GetString("Configuracao_Bancos", resourceCulture);
            }
        }
        
        internal static string Configuracao_Bases_Integradas {
            get {
                return ResourceManager.GetString("Configuracao_Bases_Integradas", resourceCulture);
            }
        }
        
        internal static string Configuracao_Colab {
            get {
                return ResourceManager.GetString("Configuracao_Colab", resourceCulture);
            }
        }
        
        internal static string Configuracao_da_Acao {
            get {
                return ResourceManager.GetString("Configuracao_da_Acao", resourceCulture);
            }
        }
        
        internal static string Configuracao_de_Bancos_Caseboard {
            get {
                return ResourceManager.GetString("Configuracao_de_Bancos_Caseboard", resourceCulture);
            }
        }
        
        internal static string Configuracao_de_Bancos_de_Dados {
            get {
                return ResourceManager.GetString("Configuracao_de_Bancos_de_Dados", resourceCulture);
            }
        }
        
        internal static string Configuracao_do_Checkin {
            get {
                return ResourceManager.GetString("Configuracao_do_Checkin", resourceCulture);
            }
        }
        
        internal static string Configuracao_do_filtro {
            get {
                return ResourceManager.GetString("Configuracao_do_filtro", resourceCulture);
            }
        }
        
        internal static string Configuracao_do_Servidor_Colab {
            get {
                return ResourceManager.GetString("Configuracao_do_Servidor_Colab", resourceCulture);
            }
        }
        
        internal static string Configuracao_do_Servidor_de_Licencas {
            get {
                return ResourceManager.GetString("Configuracao_do_Servidor_de_Licencas", resourceCulture);
            }
        }
        
        internal static string Configuracao_manual {
            get {
                return ResourceManager.GetString("Configuracao_manual", resourceCulture);
            }
        }
        
        internal static string Configuracao_Padrao {
            get {
                return ResourceManager.GetString("Configuracao_Padrao", resourceCulture);
            }
        }
        
        internal static string Configuracao_Publica {
            get {
                return ResourceManager.GetString("Configuracao_Publica", resourceCulture);
            }
        }
        
        internal static string Configuracao_Web_Service {
            get {
                return ResourceManager.GetString("Configuracao_Web_Service", resourceCulture);
            }
        }
        
        internal static string Configuracoes {
            get {
                return ResourceManager.GetString("Configuracoes", resourceCulture);
            }
        }
        
        internal static string Configuracoes_do_botao {
            get {
                return ResourceManager.GetString("Configuracoes_do_botao", resourceCulture);
            }
        }
        
        internal static string Configuracoes_do_Grafico {
            get {
                return ResourceManager.GetString("Configuracoes_do_Grafico", resourceCulture);
            }
        }
        
        internal static string Configuracoes_Gerais {
            get {
                return ResourceManager.GetString("Configuracoes_Gerais", resourceCulture);
            }
        }
        
        internal static string Configuracoes_Temporais {
            get {
                return ResourceManager.GetString("Configuracoes_Temporais", resourceCulture);
            }
        }
        
        internal static string Configurador_Proxy {
            get {
                return ResourceManager.GetString("Configurador_Proxy", resourceCulture);
            }
        }
        
        internal static string Configurar {
            get {
                return ResourceManager.GetString("Configurar", resourceCulture);
            }
        }
        
        internal static string Configurar_Aquivo {
            get {
                return ResourceManager.GetString("Configurar_Aquivo", resourceCulture);
            }
        }
        
        internal static string Configurar_Atributos {
            get {
                return ResourceManager.GetString("Configurar_Atributos", resourceCulture);
            }
        }
        
        internal static string Configurar_Atributos_ML {
            get {
                return ResourceManager.GetString("Configurar_Atributos_ML", resourceCulture);
            }
        }
        
        internal static string Configurar_Bases_Integradas {
            get {
                return ResourceManager.GetString("Configurar_Bases_Integradas", resourceCulture);
            }
        }
        
        internal static string Configurar_Conexao {
            get {
                return ResourceManager.GetString("Configurar_Conexao", resourceCulture);
            }
        }
        
        internal static string Configurar_Conexao_Colab {
            get {
                return ResourceManager.GetString("Configurar_Conexao_Colab", resourceCulture);
            }
        }
        
        internal static string Configurar_Conexoes {
            get {
                return ResourceManager.GetString("Configurar_Conexoes", resourceCulture);
            }
        }
        
        internal static string Configurar_Data {
            get {
                return ResourceManager.GetString("Configurar_Data", resourceCulture);
            }
        }
        
        internal static string Configurar_Data_e_Hora_ML {
            get {
                return ResourceManager.GetString("Configurar_Data_e_Hora_ML", resourceCulture);
            }
        }
        
        internal static string Configurar_Distribuicao {
            get {
                return ResourceManager.GetString("Configurar_Distribuicao", resourceCulture);
            }
        }
        
        internal static string Configurar_Etiqueta_ML {
            get {
                return ResourceManager.GetString("Configurar_Etiqueta_ML", resourceCulture);
            }
        }
        
        internal static string Configurar_Etiqueta_Padrao {
            get {
                return ResourceManager.GetString("Configurar_Etiqueta_Padrao", resourceCulture);
            }
        }
        
        internal static string Configurar_Etiquetas {
            get {
                return ResourceManager.GetString("Configurar_Etiquetas", resourceCulture);
            }
        }
        
        internal static string Configurar_Gateway {
            get {
                return ResourceManager.GetString("Configurar_Gateway", resourceCulture);
            }
        }
        
        internal static string Configurar_Hora {
            get {
                return ResourceManager.GetString("Configurar_Hora", resourceCulture);
            }
        }
        
        internal static string Configurar_Integracao {
            get {
                return ResourceManager.GetString("Configurar_Integracao", resourceCulture);
            }
        }
        
        internal static string Configurar_Integrante {
            get {
                return ResourceManager.GetString("Configurar_Integrante", resourceCulture);
            }
        }
        
        internal static string Configurar_layouts {
            get {
                return ResourceManager.GetString("Configurar_layouts", resourceCulture);
            }
        }
        
        internal static string Configurar_Layouts_ML {
            get {
                return ResourceManager.GetString("Configurar_Layouts_ML", resourceCulture);
            }
        }
        
        internal static string Configurar_Ligacao {
            get {
                return ResourceManager.GetString("Configurar_Ligacao", resourceCulture);
            }
        }
        
        internal static string Configurar_Paletas {
            get {
                return ResourceManager.GetString("Configurar_Paletas", resourceCulture);
            }
        }
        
        internal static string Configurar_Parametros_de_Formatos {
            get {
                return ResourceManager.GetString("Configurar_Parametros_de_Formatos", resourceCulture);
            }
        }
        
        internal static string Configurar_Proxy_de_Rede {
            get {
                return ResourceManager.GetString("Configurar_Proxy_de_Rede", resourceCulture);
            }
        }
        
        internal static string Configurar_Roteador_de_Conexoes {
            get {
                return ResourceManager.GetString("Configurar_Roteador_de_Conexoes", resourceCulture);
            }
        }
        
        internal static string Configurar_Tipo {
            get {
                return ResourceManager.GetString("Configurar_Tipo", resourceCulture);
            }
        }
        
        internal static string Configurar_Tipo_Semantico {
            get {
                return ResourceManager.GetString("Configurar_Tipo_Semantico", resourceCulture);
            }
        }
        
        internal static string Configurar_uma_conexao_com_o_banco_de_dados {
            get {
                return ResourceManager.GetString("Configurar_uma_conexao_com_o_banco_de_dados", resourceCulture);
            }
        }
        
        internal static string Configurar_Usuarios_Colab {
            get {
                return ResourceManager.GetString("Configurar_Usuarios_Colab", resourceCulture);
            }
        }
        
        internal static string Configurar_Usuarios_ML {
            get {
                return ResourceManager.GetString("Configurar_Usuarios_ML", resourceCulture);
            }
        }
        
        internal static string Configurar_Web_Proxy {
            get {
                return ResourceManager.GetString("Configurar_Web_Proxy", resourceCulture);
            }
        }
        
        internal static string Configurar_Web_Services {
            get {
                return ResourceManager.GetString("Configurar_Web_Services", resourceCulture);
            }
        }
        
        internal static string Configure_os_atributos_de_tarefa_no_modelo_de_fluxo_ou_edite_o_fluxo_do_caso {
            get {
                return ResourceManager.GetString("Configure_os_atributos_de_tarefa_no_modelo_de_fluxo_ou_edite_o_fluxo_do_caso", resourceCulture);
            }
        }
        
        internal static string Confirmacao {
            get {
                return ResourceManager.GetString("Confirmacao", resourceCulture);
            }
        }
        
        internal static string Confirmar {
            get {
                return ResourceManager.GetString("Confirmar", resourceCulture);
            }
        }
        
        internal static string Confirmar_SenhaObrigatorio {
            get {
                return ResourceManager.GetString("Confirmar_SenhaObrigatorio", resourceCulture);
            }
        }
        
        internal static string Confirme_a_Senha {
            get {
                return ResourceManager.GetString("Confirme_a_Senha", resourceCulture);
            }
        }
        
        internal static string Congoles {
            get {
                return ResourceManager.GetString("Congoles", resourceCulture);
            }
        }
        
        internal static string Conjuge {
            get {
                return ResourceManager.GetString("Conjuge", resourceCulture);
            }
        }
        
        internal static string Conjunto {
            get {
                return ResourceManager.GetString("Conjunto", resourceCulture);
            }
        }
        
        internal static string Conjunto_existente {
            get {
                return ResourceManager.GetString("Conjunto_existente", resourceCulture);
            }
        }
        
        internal static string Conjunto_Existente_ML {
            get {
                return ResourceManager.GetString("Conjunto_Existente_ML", resourceCulture);
            }
        }
        
        internal static string Conjuntos {
            get {
                return ResourceManager.GetString("Conjuntos", resourceCulture);
            }
        }
        
        internal static string Conjuntos_Caseboard {
            get {
                return ResourceManager.GetString("Conjuntos_Caseboard", resourceCulture);
            }
        }
        
        internal static string Conjuntos_DP {
            get {
                return ResourceManager.GetString("Conjuntos_DP", resourceCulture);
            }
        }
        
        internal static string Conjuntos_Publicos {
            get {
                return ResourceManager.GetString("Conjuntos_Publicos", resourceCulture);
            }
        }
        
        internal static string Consulta {
            get {
                return ResourceManager.GetString("Consulta", resourceCulture);
            }
        }
        
        internal static string Consultar {
            get {
                return ResourceManager.GetString("Consultar", resourceCulture);
            }
        }
        
        internal static string Consultar_Dominio {
            get {
                return ResourceManager.GetString("Consultar_Dominio", resourceCulture);
            }
        }
        
        internal static string Consultar_em_P0 {
            get {
                return ResourceManager.GetString("Consultar_em_P0", resourceCulture);
            }
        }
        
        internal static string Conta {
            get {
                return ResourceManager.GetString("Conta", resourceCulture);
            }
        }
        
        internal static string Conta_Bancaria {
            get {
                return ResourceManager.GetString("Conta_Bancaria", resourceCulture);
            }
        }
        
        internal static string Contagem {
            get {
                return ResourceManager.GetString("Contagem", resourceCulture);
            }
        }
        
        internal static string Contagem_DP {
            get {
                return ResourceManager.GetString("Contagem_DP", resourceCulture);
            }
        }
        
        internal static string ContagemPerc {
            get {
                return ResourceManager.GetString("ContagemPerc", resourceCulture);
            }
        }
        
        internal static string ContagemPercGeral {
            get {
                return ResourceManager.GetString("ContagemPercGeral", resourceCulture);
            }
        }
        
        internal static string ContagemPercGrupo {
            get {
                return ResourceManager.GetString("ContagemPercGrupo", resourceCulture);
            }
        }
        
        internal static string Contar_itens {
            get {
                return ResourceManager.GetString("Contar_itens", resourceCulture);
            }
        }
        
        internal static string Contas {
            get {
                return ResourceManager.GetString("Contas", resourceCulture);
            }
        }
        
        internal static string Contas_com_Movimentacao {
            get {
                return ResourceManager.GetString("Contas_com_Movimentacao", resourceCulture);
            }
        }
        
        internal static string Contas_de_Usuario {
            get {
                return ResourceManager.GetString("Contas_de_Usuario", resourceCulture);
            }
        }
        
        internal static string Contas_do_Usuario {
            get {
                return ResourceManager.GetString("Contas_do_Usuario", resourceCulture);
            }
        }
        
        internal static string Contas_Usuario {
            get {
                return ResourceManager.GetString("Contas_Usuario", resourceCulture);
            }
        }
        
        internal static string Contato {
            get {
                return ResourceManager.GetString("Contato", resourceCulture);
            }
        }
        
        internal static string Contato_DP {
            get {
                return ResourceManager.GetString("Contato_DP", resourceCulture);
            }
        }
        
        internal static string Contato_Facebook_Messenger {
            get {
                return ResourceManager.GetString("Contato_Facebook_Messenger", resourceCulture);
            }
        }
        
        internal static string Contato_Snapchat {
            get {
                return ResourceManager.GetString("Contato_Snapchat", resourceCulture);
            }
        }
        
        internal static string Contato_Telegram {
            get {
                return ResourceManager.GetString("Contato_Telegram", resourceCulture);
            }
        }
        
        internal static string Contato_WhatApp {
            get {
                return ResourceManager.GetString("Contato_WhatApp", resourceCulture);
            }
        }
        
        internal static string Contatos {
            get {
                return ResourceManager.GetString("Contatos", resourceCulture);
            }
        }
        
        internal static string Contatos_do_Dispositivo {
            get {
                return ResourceManager.GetString("Contatos_do_Dispositivo", resourceCulture);
            }
        }
        
        internal static string Contatos_do_Facebook {
            get {
                return ResourceManager.GetString("Contatos_do_Facebook", resourceCulture);
            }
        }
        
        internal static string Contatos_do_Snapchat {
            get {
                return ResourceManager.GetString("Contatos_do_Snapchat", resourceCulture);
            }
        }
        
        internal static string Contatos_do_Telefone {
            get {
                return ResourceManager.GetString("Contatos_do_Telefone", resourceCulture);
            }
        }
        
        internal static string Contatos_do_Telegram {
            get {
                return ResourceManager.GetString("Contatos_do_Telegram", resourceCulture);
            }
        }
        
        internal static string Contatos_do_WhatsApp {
            get {
                return ResourceManager.GetString("Contatos_do_WhatsApp", resourceCulture);
            }
        }
        
        internal static string Contatos_Facebook {
            get {
                return ResourceManager.GetString("Contatos_Facebook", resourceCulture);
            }
        }
        
        internal static string Contatos_Nativos {
            get {
                return ResourceManager.GetString("Contatos_Nativos", resourceCulture);
            }
        }
        
        internal static string Contem {
            get {
                return ResourceManager.GetString("Contem", resourceCulture);
            }
        }
        
        internal static string Conteudo {
            get {
                return ResourceManager.GetString("Conteudo", resourceCulture);
            }
        }
        
        internal static string Continuar {
            get {
                return ResourceManager.GetString("Continuar", resourceCulture);
            }
        }
        
        internal static string Continuar_e_configurar_nova_conexao_em_banco_Colab {
            get {
                return ResourceManager.GetString("Continuar_e_configurar_nova_conexao_em_banco_Colab", resourceCulture);
            }
        }
        
        internal static string Conversas {
            get {
                return ResourceManager.GetString("Conversas", resourceCulture);
            }
        }
        
        internal static string Conversas_iMessage {
            get {
                return ResourceManager.GetString("Conversas_iMessage", resourceCulture);
            }
        }
        
        internal static string Conversas_Instagram {
            get {
                return ResourceManager.GetString("Conversas_Instagram", resourceCulture);
            }
        }
        
        internal static string Conversas_WhatsApp {
            get {
                return ResourceManager.GetString("Conversas_WhatsApp", resourceCulture);
            }
        }
        
        internal static string Converter_para_grau_decimal {
            get {
                return ResourceManager.GetString("Converter_para_grau_decimal", resourceCulture);
            }
        }
        
        internal static string Coockies {
            get {
                return ResourceManager.GetString("Coockies", resourceCulture);
            }
        }
        
        internal static string Cookies {
            get {
                return ResourceManager.GetString("Cookies", resourceCulture);
            }
        }
        
        internal static string Copia {
            get {
                return ResourceManager.GetString("Copia", resourceCulture);
            }
        }
        
        internal static string Copia_de {
            get {
                return ResourceManager.GetString("Copia_de", resourceCulture);
            }
        }
        
        internal static string Copiar {
            get {
                return ResourceManager.GetString("Copiar", resourceCulture);
            }
        }
        
        internal static string Copiar_Arquivo_ML {
            get {
                return ResourceManager.GetString("Copiar_Arquivo_ML", resourceCulture);
            }
        }
        
        internal static string Copiar_de_Analise {
            get {
                return ResourceManager.GetString("Copiar_de_Analise", resourceCulture);
            }
        }
        
        internal static string Copiar_Formatacao {
            get {
                return ResourceManager.GetString("Copiar_Formatacao", resourceCulture);
            }
        }
        
        internal static string Copiar_Pasta_ML {
            get {
                return ResourceManager.GetString("Copiar_Pasta_ML", resourceCulture);
            }
        }
        
        internal static string Cor {
            get {
                return ResourceManager.GetString("Cor", resourceCulture);
            }
        }
        
        internal static string Cor_da_Ligacao {
            get {
                return ResourceManager.GetString("Cor_da_Ligacao", resourceCulture);
            }
        }
        
        internal static string Cor_da_Linha {
            get {
                return ResourceManager.GetString("Cor_da_Linha", resourceCulture);
            }
        }
        
        internal static string Cor_do_Destaque {
            get {
                return ResourceManager.GetString("Cor_do_Destaque", resourceCulture);
            }
        }
        
        internal static string Cor_Padrao {
            get {
                return ResourceManager.GetString("Cor_Padrao", resourceCulture);
            }
        }
        
        internal static string Cor_Unica {
            get {
                return ResourceManager.GetString("Cor_Unica", resourceCulture);
            }
        }
        
        internal static string Cores_do_Tema {
            get {
                return ResourceManager.GetString("Cores_do_Tema", resourceCulture);
            }
        }
        
        internal static string Cores_dp {
            get {
                return ResourceManager.GetString("Cores_dp", resourceCulture);
            }
        }
        
        internal static string Cores_Padrao {
            get {
                return ResourceManager.GetString("Cores_Padrao", resourceCulture);
            }
        }
        
        internal static string Corpo {
            get {
                return ResourceManager.GetString("Corpo", resourceCulture);
            }
        }
        
        internal static string Corpo_da_Mensagem {
            get {
                return ResourceManager.GetString("Corpo_da_Mensagem", resourceCulture);
            }
        }
        
        internal static string Correlacionado {
            get {
                return ResourceManager.GetString("Correlacionado", resourceCulture);
            }
        }
        
        internal static string Corrente {
            get {
                return ResourceManager.GetString("Corrente", resourceCulture);
            }
        }
        
        internal static string CPF {
            get {
                return ResourceManager.GetString("CPF", resourceCulture);
            }
        }
        
        internal static string CPF_CNPJ {
            get {
                return ResourceManager.GetString("CPF_CNPJ", resourceCulture);
            }
        }
        
        internal static string Credenciais_de_Acesso {
            get {
                return ResourceManager.GetString("Credenciais_de_Acesso", resourceCulture);
            }
        }
        
        internal static string Credencial {
            get {
                return ResourceManager.GetString("Credencial", resourceCulture);
            }
        }
        
        internal static string Credibilidade {
            get {
                return ResourceManager.GetString("Credibilidade", resourceCulture);
            }
        }
        
        internal static string Credito {
            get {
                return ResourceManager.GetString("Credito", resourceCulture);
            }
        }
        
        internal static string Crescente {
            get {
                return ResourceManager.GetString("Crescente", resourceCulture);
            }
        }
        
        internal static string Criacao {
            get {
                return ResourceManager.GetString("Criacao", resourceCulture);
            }
        }
        
        internal static string Criado_em {
            get {
                return ResourceManager.GetString("Criado_em", resourceCulture);
            }
        }
        
        internal static string Criado_por {
            get {
                return ResourceManager.GetString("Criado_por", resourceCulture);
            }
        }
        
        internal static string Criando_conjuntos_TP {
            get {
                return ResourceManager.GetString("Criando_conjuntos_TP", resourceCulture);
            }
        }
        
        internal static string Criando_um_novo_caso {
            get {
                return ResourceManager.GetString("Criando_um_novo_caso", resourceCulture);
            }
        }
        
        internal static string Criar {
            get {
                return ResourceManager.GetString("Criar", resourceCulture);
            }
        }
        
        internal static string Criar_Atributo_Automaticamente {
            get {
                return ResourceManager.GetString("Criar_Atributo_Automaticamente", resourceCulture);
            }
        }
        
        internal static string Criar_conjunto_unico {
            get {
                return ResourceManager.GetString("Criar_conjunto_unico", resourceCulture);
            }
        }
        
        internal static string Criar_conjuntos {
            get {
                return ResourceManager.GetString("Criar_conjuntos", resourceCulture);
            }
        }
        
        internal static string Criar_entidade_automaticamente {
            get {
                return ResourceManager.GetString("Criar_entidade_automaticamente", resourceCulture);
            }
        }
        
        internal static string Criar_entidade_automaticamente_EM {
            get {
                return ResourceManager.GetString("Criar_entidade_automaticamente_EM", resourceCulture);
            }
        }
        
        internal static string Criar_ligacao_automaticamente {
            get {
                return ResourceManager.GetString("Criar_ligacao_automaticamente", resourceCulture);
            }
        }
        
        internal static string Criar_ligacao_automaticamente_EM {
            get {
                return ResourceManager.GetString("Criar_ligacao_automaticamente_EM", resourceCulture);
            }
        }
        
        internal static string Criar_novo_conjunto {
            get {
                return ResourceManager.GetString("Criar_novo_conjunto", resourceCulture);
            }
        }
        
        internal static string Criar_pasta_raiz_baseada_no_nome_do_caso {
            get {
                return ResourceManager.GetString("Criar_pasta_raiz_baseada_no_nome_do_caso", resourceCulture);
            }
        }
        
        internal static string Criar_Relatorio_ML {
            get {
                return ResourceManager.GetString("Criar_Relatorio_ML", resourceCulture);
            }
        }
        
        internal static string Crie_um_novo_modelo_de_fluxo_ou_abra_um_modelo_existente {
            get {
                return ResourceManager.GetString("Crie_um_novo_modelo_de_fluxo_ou_abra_um_modelo_existente", resourceCulture);
            }
        }
        
        internal static string Cronograma_de_Usuarios {
            get {
                return ResourceManager.GetString("Cronograma_de_Usuarios", resourceCulture);
            }
        }
        
        internal static string CSV {
            get {
                return ResourceManager.GetString("CSV", resourceCulture);
            }
        }
        
        internal static string Curso {
            get {
                return ResourceManager.GetString("Curso", resourceCulture);
            }
        }
        
        internal static string Curtida {
            get {
                return ResourceManager.GetString("Curtida", resourceCulture);
            }
        }
        
        internal static string Curtidas {
            get {
                return ResourceManager.GetString("Curtidas", resourceCulture);
            }
        }
        
        internal static string Curvas {
            get {
                return ResourceManager.GetString("Curvas", resourceCulture);
            }
        }
        
        internal static string Custom_DP {
            get {
                return ResourceManager.GetString("Custom_DP", resourceCulture);
            }
        }
        
        internal static string Customizado {
            get {
                return ResourceManager.GetString("Customizado", resourceCulture);
            }
        }
        
        internal static string Da_direita_para_a_esquerda {
            get {
                return ResourceManager.GetString("Da_direita_para_a_esquerda", resourceCulture);
            }
        }
        
        internal static string Da_esquerda_para_a_direita {
            get {
                return ResourceManager.GetString("Da_esquerda_para_a_direita", resourceCulture);
            }
        }
        
        internal static string Dados {
            get {
                return ResourceManager.GetString("Dados", resourceCulture);
            }
        }
        
        internal static string Dados_Analisados {
            get {
                return ResourceManager.GetString("Dados_Analisados", resourceCulture);
            }
        }
        
        internal static string Dados_Capturados {
            get {
                return ResourceManager.GetString("Dados_Capturados", resourceCulture);
            }
        }
        
        internal static string Dados_da_Equipe {
            get {
                return ResourceManager.GetString("Dados_da_Equipe", resourceCulture);
            }
        }
        
        internal static string Dados_da_Tarefa {
            get {
                return ResourceManager.GetString("Dados_da_Tarefa", resourceCulture);
            }
        }
        
        internal static string Dados_de_Arquivos {
            get {
                return ResourceManager.GetString("Dados_de_Arquivos", resourceCulture);
            }
        }
        
        internal static string Dados_de_Modelos_e_Equipes {
            get {
                return ResourceManager.GetString("Dados_de_Modelos_e_Equipes", resourceCulture);
            }
        }
        
        internal static string Dados_de_Usuarios {
            get {
                return ResourceManager.GetString("Dados_de_Usuarios", resourceCulture);
            }
        }
        
        internal static string Dados_do_Servidor {
            get {
                return ResourceManager.GetString("Dados_do_Servidor", resourceCulture);
            }
        }
        
        internal static string Dados_do_Usuario {
            get {
                return ResourceManager.GetString("Dados_do_Usuario", resourceCulture);
            }
        }
        
        internal static string Dados_Gerais {
            get {
                return ResourceManager.GetString("Dados_Gerais", resourceCulture);
            }
        }
        
        internal static string Dados_sem_Identificacao_no_Banco {
            get {
                return ResourceManager.GetString("Dados_sem_Identificacao_no_Banco", resourceCulture);
            }
        }
        
        internal static string Dados_Sociais {
            get {
                return ResourceManager.GetString("Dados_Sociais", resourceCulture);
            }
        }
        
        internal static string das_entidades_com_ML {
            get {
                return ResourceManager.GetString("das_entidades_com_ML", resourceCulture);
            }
        }
        
        internal static string Dashboard {
            get {
                return ResourceManager.GetString("Dashboard", resourceCulture);
            }
        }
        
        internal static string Dashboard_de_Casos {
            get {
                return ResourceManager.GetString("Dashboard_de_Casos", resourceCulture);
            }
        }
        
        internal static string Dashboard_de_Tarefas {
            get {
                return ResourceManager.GetString("Dashboard_de_Tarefas", resourceCulture);
            }
        }
        
        internal static string Dashboard_Geral {
            get {
                return ResourceManager.GetString("Dashboard_Geral", resourceCulture);
            }
        }
        
        internal static string Dashboard_Visao_Geral {
            get {
                return ResourceManager.GetString("Dashboard_Visao_Geral", resourceCulture);
            }
        }
        
        internal static string Data {
            get {
                return ResourceManager.GetString("Data", resourceCulture);
            }
        }
        
        internal static string Data_Alteracao {
            get {
                return ResourceManager.GetString("Data_Alteracao", resourceCulture);
            }
        }
        
        internal static string Data_Criacao {
            get {
                return ResourceManager.GetString("Data_Criacao", resourceCulture);
            }
        }
        
        internal static string Data_Criacao_DP {
            get {
                return ResourceManager.GetString("Data_Criacao_DP", resourceCulture);
            }
        }
        
        internal static string Data_da_Mensagem {
            get {
                return ResourceManager.GetString("Data_da_Mensagem", resourceCulture);
            }
        }
        
        internal static string Data_da_Modificacao {
            get {
                return ResourceManager.GetString("Data_da_Modificacao", resourceCulture);
            }
        }
        
        internal static string Data_da_Solicitacao_DP {
            get {
                return ResourceManager.GetString("Data_da_Solicitacao_DP", resourceCulture);
            }
        }
        
        internal static string Data_da_Transacao {
            get {
                return ResourceManager.GetString("Data_da_Transacao", resourceCulture);
            }
        }
        
        internal static string Data_de_Abertura {
            get {
                return ResourceManager.GetString("Data_de_Abertura", resourceCulture);
            }
        }
        
        internal static string Data_de_Alteracao {
            get {
                return ResourceManager.GetString("Data_de_Alteracao", resourceCulture);
            }
        }
        
        internal static string Data_de_Ativacao_DP {
            get {
                return ResourceManager.GetString("Data_de_Ativacao_DP", resourceCulture);
            }
        }
        
        internal static string Data_de_Atualizacao_da_Renda {
            get {
                return ResourceManager.GetString("Data_de_Atualizacao_da_Renda", resourceCulture);
            }
        }
        
        internal static string Data_de_Criacao {
            get {
                return ResourceManager.GetString("Data_de_Criacao", resourceCulture);
            }
        }
        
        internal static string Data_de_Criacao_DP {
            get {
                return ResourceManager.GetString("Data_de_Criacao_DP", resourceCulture);
            }
        }
        
        internal static string Data_de_Criação_DP {
            get {
                return ResourceManager.GetString("Data_de_Criação_DP", resourceCulture);
            }
        }
        
        internal static string Data_de_Encerramento {
            get {
                return ResourceManager.GetString("Data_de_Encerramento", resourceCulture);
            }
        }
        
        internal static string Data_de_Expiracao {
            get {
                return ResourceManager.GetString("Data_de_Expiracao", resourceCulture);
            }
        }
        
        internal static string Data_de_Fechamento {
            get {
                return ResourceManager.GetString("Data_de_Fechamento", resourceCulture);
            }
        }
        
        internal static string Data_de_Fim {
            get {
                return ResourceManager.GetString("Data_de_Fim", resourceCulture);
            }
        }
        
        internal static string Data_de_Fim_da_Carga {
            get {
                return ResourceManager.GetString("Data_de_Fim_da_Carga", resourceCulture);
            }
        }
        
        internal static string Data_de_Fim_do_Afastamento {
            get {
                return ResourceManager.GetString("Data_de_Fim_do_Afastamento", resourceCulture);
            }
        }
        
        internal static string Data_de_Fim_DP {
            get {
                return ResourceManager.GetString("Data_de_Fim_DP", resourceCulture);
            }
        }
    }
}
