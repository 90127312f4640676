using _solrezo.Languages;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Funções auxiliares para a manipulação do modelo
    /// </summary>
    public static class ModeloHelper
    {

        #region HelperFunctions

        /// <summary>
        /// Cria uma entidade a partir das propriedades básicas de uma entidade
        /// </summary>
        /// <param name="nomeEntidade">Nome da entidade que será exibido na interface</param>
        /// <param name="tipoSemantico">o tipo semântico é utilizado para definir em uma entidade padrão, por exemplo telefone, os atributos que são sempre necessários. Por exemplo, o atributo "número de telefone" pode ser de qualquer tipo, mas para fazer sentido, precisa ter o tipo semântico telefone.</param>
        /// <param name="corPadrao">Cor padrão em hexadecimal. Ex: #ffffff</param>
        /// <param name="formaDestaque">A forma 'destaque' é quando a entidade é selecionada no gráfico do Caseboard. Pode ser qualquer uma das constantes do enum FormasEntidades.FormaDestaque</param>
        /// <param name="formaSimplificada">A forma 'simplificada' é quando existem muitos objetos no gráfico do Caseboard e a performance começa a cair. Pode ser qualquer uma das constantes do enum FormasEntidades.FormaSimplificada</param>
        /// <returns>Retorna uma entidade populada com as propriedades necessárias</returns>
        public static EntidadeModelo CriarEntidade(string nomeEntidade, string tipoSemantico, string corPadrao, string formaDestaque, string formaSimplificada)
        {
            // Only the display name, semantic type, colour and the two shapes are set here;
            // everything else on the entity keeps its default value.
            EntidadeModelo ent = new EntidadeModelo();

            ent.NomeExibicao = nomeEntidade;
            // The table name is the display name run through the accent/space stripper with
            // "tcb_o" in front. Two display names that differ only in accents, spaces or stripped
            // characters therefore map to the same table name.
            ent.NomeTabelaBanco = "tcb_o" + UTILS.StringHelper.TiraAcentosEspacoesCaracteresIndesejados(ent.NomeExibicao);
            ent.TipoSemantico = tipoSemantico;
            ent.CorPadrao = corPadrao;
            ent.FormaDestaque = formaDestaque;
            ent.FormaSimplificada = formaSimplificada;
            // A new entity starts out flagged as having a pending change, so a freshly created
            // entity is always marked pending.
            ent.AlteracaoPendente = true;
            return ent;
        }

        /// <summary>
        /// Esta função retorna as entidades de um modelo
        /// </summary>
        /// <param name="modelo">Modelo que contém as entidades</param>
        public static List<EntidadeModelo> GetEntidades(Modelo modelo)
        {
            // Returns the model's own list rather than a copy, so anything added to or removed
            // from the result changes the model itself.
            return modelo.Entidades;
        }

        /// <summary>
        /// Esta função instancia um novo atributo de uma entidade modelo
        /// </summary>
        /// <param name="objetoModelo">Recebe a entidade modelo pai do atributo</param>
        /// <param name="nomeExibicao">O nomeExibição é o nome padrão que será reconhecido pelo usuário no Caseboard</param>
        /// <param name="tipo">Tipo de dado. Existem os seguintes tipos de dado no Caseboard:
        /// - Texto
        /// - Data
        /// - Hora
        /// - Data e Hora
        /// - Número Inteiro
        /// - Número Ponto Flutuante
        /// - Pasta
        /// - Lista
        /// - Checkbox
        /// - Link
        /// - Ícone
        /// </param>
        /// <param name="tamanho">tamanho máximo do campo para atributos do tipo Texto</param>
        /// <param name="mascara">Máscara que será aplicada no campo.
        /// As máscaras para serem aplicadas de acordo com cada tipo devem ser:
        /// - "dd/MM/yyyy" para o tipo Data
        /// - "HH:mm:ss" para o tipo Hora
        /// - "dd/MM/yyyy HH:mm:ss" para o tipo Data e Hora
        /// - "0" para o tipo Número 
        /// - "3" para o tipo Número quando precisa ser configurado para 3 casas após a vírgula
        /// </param>
        /// <param name="descricao">Descrição caso necessário</param>
        /// <param name="visivel">Atributos não visíveis são ocultados para os usuários sem permissão de alterá-los</param>
        /// <param name="indexado">Quando indexado é true, o objeto será associado a uma coluna própria da 
        /// tabela de dados no banco de dados Firebird</param>
        /// <param name="obrigatorio">Campo obrigatório</param>
        /// <param name="discriminador">Define se o atributo é discriminador da entidade</param>
        /// <param name="listaSelecao">Nome da lista utilizada quando o atributo é do tipo lista, para definir quais são as opções disponíveis para seleção</param>
        /// <param name="valorPadrao">Valor padrão do campo</param>
        /// <param name="tipoSemantico">Tipo semântico permite inserir determinados comportamentos ao atributo. Por exemplo, para um objeto do tipo Telefone, poderia ter um atributo do tipo Texto com Tipo semântico "Numero do telefone". Isso se refere ao termo numero_telefone que deve ser armazenado no nomeAtributoBanco do campo. Da mesma forma, um atributo do tipo Link padrão também seria configurado para um Objeto do tipo Telefone, com a atribuição do termo LINK_WHATSAPP no tipo semântico.</param>
        /// <param name="padrao">Define se o atributo é padrão. Quando importado da TBConfigEscritorio as informações padrão não são puxadas, para não gerar inconsistência com as informações padrão da TBLocal</param>
        /// <param name="imagemExibicao">Define se o ícone da entidade será atributo da imagem da entidade</param>
        public static AtributoModelo CriarAtributo(ObjetoModelo objetoModelo, string nomeExibicao, TipoDeDado tipo, int tamanho, string mascara, string descricao, bool visivel, bool indexado, bool obrigatorio, bool discriminador, string listaSelecao, string valorPadrao, string tipoSemantico, bool padrao = false, bool imagemExibicao = false)
        {
            AtributoModelo atr = new AtributoModelo();
            atr.NomeExibicao = nomeExibicao;
            // The database column name is the display name with accents and unwanted characters
            // removed and a "p" in front. As with entity tables, display names that differ only in
            // those characters end up with the same column name.
            atr.NomeAtributoBanco = "p" + UTILS.StringHelper.TiraAcentosEspacoesCaracteresIndesejados(nomeExibicao);
            atr.Tipo = tipo;
            atr.Descricao = descricao;
            atr.ListaDeSelecao = listaSelecao;
            atr.ValorPadrao = valorPadrao;
            atr.TipoSemantico = tipoSemantico;
            atr.Visivel = visivel;
            atr.Discriminador = discriminador;
            atr.Obrigatorio = obrigatorio;
            atr.Indexado = indexado;
            atr.Padrao = padrao;
            atr.ImagemExibicao = imagemExibicao;
            // Only Texto takes the caller's size. Lista is fixed at 255 and Memorando and Pasta
            // get -1. For every other type the tamanho argument is ignored and Tamanho keeps its
            // default.
            if (atr.Tipo == TipoDeDado.Texto)
            {
                atr.Tamanho = tamanho;
            }
            else if (atr.Tipo == TipoDeDado.Lista)
            {
                atr.Tamanho = 255;
            }
            else if (atr.Tipo == TipoDeDado.Memorando || atr.Tipo == TipoDeDado.Pasta)
            {
                atr.Tamanho = -1;
            }

            // An explicit mask always wins. The defaults below are applied only when the mask is
            // null or empty.
            atr.Mascara = mascara;

            if (string.IsNullOrEmpty(atr.Mascara))
            {
                // Only Data, Hora and DataHora get a default mask. Numeric types are left without
                // one unless the caller passes it.
                switch (atr.Tipo)
                {
                    case TipoDeDado.Data:
                        atr.Mascara = "dd/MM/yyyy";
                        break;
                    case TipoDeDado.Hora:
                        atr.Mascara = "HH:mm:ss";
                        break;
                    case TipoDeDado.DataHora:
                        atr.Mascara = "dd/MM/yyyy HH:mm:ss";
                        break;
                    default:
                        break;
                }
            }
            return atr;
        }

        /// <summary>
        /// Funcão que retorna a entidade de um modelo configurada a partir de seu nome
        /// </summary>
        /// <param name="modelo">Modelo que contém a entidade que se deseja retornar</param>
        /// <param name="nomeEntidade">Nome da entidade modelo que se deseja retornar</param>
        public static EntidadeModelo GetEntidade(Modelo modelo, string nomeEntidade)
        {
            // Matches on the internal Nome, not NomeExibicao. Returns null when nothing matches,
            // and the first match when names are duplicated.
            return modelo.Entidades.FirstOrDefault(e => e.Nome == nomeEntidade);
        }

        /// <summary>
        /// Funcão que retorna a entidade modelo de acordo com sua correspondência com a interface através do itemPadrão
        /// </summary>
        /// <param name="modelo">Modelo que contém a entidade que se deseja retornar</param>
        /// <param name="itemPadrao">ItemPadrao do arquivo JSON que importado na perspectiva</param>
        /// <param name="nomeInterface">Nome da entidade NomeInterface do arquivo JSON que se deseja retornar</param>
        public static EntidadeModelo GetEntidadePeloItemPadrao(Modelo modelo, ItemPadrao itemPadrao, string nomeInterface)
        {
            // If no standard entity has this interface name, entPadrao is null and the next line
            // throws instead of returning null.
            EntidadePadrao entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == nomeInterface);
            return GetEntidade(modelo, entPadrao.NomeNoCaseboard);
        }
        /// <summary>
        /// Retorna a entidade de acordo com o NomeExibicao
        /// </summary>
        /// <param name="modelo">Modelo que contém a entidadeModelo</param>
        /// <param name="nomeExibicaoEntidade">NomeExibicao da entidadeModelo que se deseja retornar</param>
        /// <returns></returns>
        public static EntidadeModelo GetEntidadePeloNomeDeExibicao(Modelo modelo, string nomeExibicaoEntidade)
        {
            // The comparison is exact and case-sensitive. Returns null when no entity has this
            // display name.
            return modelo.Entidades.FirstOrDefault(e => e.NomeExibicao == nomeExibicaoEntidade);
        }

        /// <summary>
        /// Funcão que retorna a ligação modelo de acordo com o NomeExibicao
        /// </summary>
        /// <param name="modelo">Modelo que contém a ligação que se deseja retornar</param>
        /// <param name="nomeExibicaoLigacao">NomeExibicao da ligacaoModelo que se deseja retornar</param>
        public static LigacaoModelo GetLigacaoPeloNomeDeExibicao(Modelo modelo, string nomeExibicaoLigacao)
        {
            // Returns null when no link has this display name, and the first one when there are
            // several.
            return modelo.Ligacoes.FirstOrDefault(e => e.NomeExibicao == nomeExibicaoLigacao);
        }

        /// <summary>
        /// Maps an interface name from the standard-items JSON to the link model through its
        /// NomeNoCaseboard. It throws when the interface name is not among the standard links.
        /// </summary>
        public static LigacaoModelo GetLigacaoPeloItemPadrao(Modelo modelo, ItemPadrao itemPadrao, string nomeInterface)
        {
            LigacaoPadrao ligPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == nomeInterface);
            return GetLigacao(modelo, ligPadrao.NomeNoCaseboard);
        }

        /// <summary>
        /// Retorna a lista de ligações internas de um Modelo
        /// </summary>
        /// <param name="modelo">Modelo que contém as ligações</param>
        public static List<LigacaoModelo> GetLigacoes(Modelo modelo)
        {
            return modelo.Ligacoes;
        }

        /// <summary>
        /// Retorna a ligação de um Modelo de acordo com o seu nome
        /// </summary>
        /// <param name="modelo">Modelo que contém as ligações</param>
        public static LigacaoModelo GetLigacao(Modelo modelo, string nomeLigacao)
        {
            // Matches on the internal Nome and returns null when nothing matches.
            return modelo.Ligacoes.Where(i => i.Nome == nomeLigacao).FirstOrDefault();
        }

        /// <summary>
        /// Retorna um atributo de uma entidade específica de acordo com o nome interno do atributo
        /// </summary>
        /// <param name="entidade">Entidade a qual pertence o atributo</param>
        /// <param name="nomeAtributo">Nome do atributo na propriedade "Nome"</param>
        public static AtributoModelo GetAtributoModelo(EntidadeModelo entidade, string nomeAtributo)
        {
            // Matches on the attribute's internal Nome, not its display name. Returns null when
            // nothing matches.
            return entidade.Atributos.FirstOrDefault(ent => ent.Nome == nomeAtributo);
        }
        /// <summary>
        /// Retorna um atributo de uma ligação específica de acordo com o nome interno do atributo
        /// </summary>
        /// <param name="ligacao">Ligação a qual pertence o atributo</param>
        /// <param name="nomeAtributo">Nome do atributo na propriedade "Nome"</param>
        public static AtributoModelo GetAtributoModelo(LigacaoModelo ligacao, string nomeAtributo)
        {
            return ligacao.Atributos.FirstOrDefault(lig => lig.Nome == nomeAtributo);
        }

        /// <summary>
        /// Retorna o caminho físico de arquivos do tipo .png que estão da pasta Icons
        /// </summary>
        /// <param name="baseDirectory">Caminho base onde o Caseboard foi instalado na máquina do usuário</param>
        private static string[] GetListaIcones(string baseDirectory)
        {

            // The resulting path contains a doubled backslash, e.g. "C:\App\Icons\\Perspectiva".
            // Windows path handling accepts this.
            string diretorioIcones = baseDirectory + "\\Icons\\";

            // The four style folders are read in a fixed order: Perspectiva, Plano, Monocromatico,
            // Linha. Each one must exist, because Directory.GetFiles throws on a missing folder.
            string[] listaIcones = Directory.GetFiles(diretorioIcones + "\\Perspectiva", "*.png", SearchOption.AllDirectories);

            listaIcones = Enumerable.Concat(listaIcones, Directory.GetFiles(diretorioIcones + "\\Plano", "*.png", SearchOption.AllDirectories)).ToArray();

            listaIcones = Enumerable.Concat(listaIcones, Directory.GetFiles(diretorioIcones + "\\Monocromatico", "*.png", SearchOption.AllDirectories)).ToArray();

            listaIcones = Enumerable.Concat(listaIcones, Directory.GetFiles(diretorioIcones + "\\Linha", "*.png", SearchOption.AllDirectories)).ToArray();

            return listaIcones;
        }

        /// <summary>
        /// Funcão que retorna os itens de uma lista de um modelo
        /// </summary>
        /// <param name="modelo">Modelo onde a lista existe</param>
        /// <param name="nomeListaModelo">Nome da lista da qual se deseja recuperar os itens</param>
        public static List<string> GetValoresLista(Modelo modelo, string nomeListaModelo)
        {
            // A missing list returns null, not an empty list, so callers must check for null.
            ListaModelo listaModelo = modelo.Listas.FirstOrDefault(lis => lis.Nome == nomeListaModelo);
            if (listaModelo == null)
            {
                //do nothing, retornar nulo
            }
            else
            {
                return listaModelo.Itens.Select(item => item.Item).ToList();
            }
            return null;
        }

        /// <summary>
        /// Função que retorna o caminho físico do ícone associado a um tipo de entidade
        /// essa imagem estará no formato .png, localizada na pasta casebaord/Icons
        /// </summary>
        /// <param name="modelo">Modelo onde a entidade existe</param>
        /// <param name="nomeExibicao">NomeExibicao do caminho da imagem da entidade</param>
        public static string GetIconeEntidade(Modelo modelo, string nomeExibicao)
        {
            EntidadeModelo entidadeModelo = modelo.Entidades.FirstOrDefault(ent => ent.NomeExibicao == nomeExibicao);
            // Uses the first entry of Icones. If an entity exists but its Icones list is empty,
            // this throws instead of returning null.
            return entidadeModelo == null ? null : entidadeModelo.Icones[0];//Icones propriedade que está retornando o link onde está localizado o ícone da entidade selecionada, e jogado na interface
        }

        #endregion
    }
}
