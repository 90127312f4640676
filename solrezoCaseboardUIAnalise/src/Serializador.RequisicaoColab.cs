/*
 * Turns a board's visual links into JSON for a collaboration request, and rebuilds a board and its
 * visual search conditions from such a request. On the way out, SerializarLigacaoVisualRequisicao
 * writes the link's layout, its label's position and format, its multiplicity and its corners, and
 * nests the underlying link built by SerializarLigacaoRequisicao. On the way in,
 * DesserializarPesquisaRequisicaoColab first rebuilds the board, reading entities before links so
 * each link can find its two endpoints by GUID, and only then matches each condition's object GUID
 * against what is now on the board. Link types and attributes are looked up again in App.Modelo by
 * name or semantic type, and a lookup that finds nothing throws a localized Exception.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Caseboard.UI.Analise;
using _solrezo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {
        /// <summary>
        /// Serializa a Ligação Visual para o envio da requisição.
        /// </summary>
        /// <param name="ligacaoVisual">Ligação Visual.</param>
        /// <returns>JSON serializado da Ligação Visual.</returns>
        public static JObject SerializarLigacaoVisualRequisicao(LigacaoVisual ligacaoVisual)
        {
            // Cria objeto raiz do "LinkVisual"
            JObject jRoot = new JObject();

            // Armazena os GUIDs da Entidade A e B para posterior vinculação com a Ligação
            jRoot["GuidEntidadeA"] = ligacaoVisual.EntidadeVisualA.Entidade.Guid;
            // These endpoint GUIDs are what DesserializarBoardRequisicao uses to find the matching
            // EntidadeVisual pair among the entities it has already rebuilt. The nested Ligacao
            // object also carries its own copy of them.
            jRoot["GuidEntidadeB"] = ligacaoVisual.EntidadeVisualB.Entidade.Guid;
            jRoot["UnicaLigacaoEntreAeB"] = ligacaoVisual.UnicaLigacaoEntreAeB;
            jRoot["Posicao"] = ligacaoVisual.Posicao;
            jRoot["DistanciaDasEntidades"] = ligacaoVisual.DistanciaDasEntidades;
            jRoot["DistanciaEntreAsLinhas"] = ligacaoVisual.DistanciaEntreAsLinhas;
            jRoot["ExibirEtiqueta"] = ligacaoVisual.ExibirEtiqueta;

            // Serializa objeto Etiqueta Visual da Ligação Visual
            jRoot["PosicaoTopLeftEtiqueta"] = ligacaoVisual.EtiquetaVisual.PosicaoTopLeft.X + ";" + ligacaoVisual.EtiquetaVisual.PosicaoTopLeft.Y;
            // Each point is stored as one "X;Y" string, for example (12.5, 40) becomes "12.5;40",
            // and the reader splits it on ';'. Both sides format and parse the doubles with the
            // current culture, so a value reads back as written only when both ends use the same
            // decimal separator.
            jRoot["PosicaoTopLeftSuperiorEtiqueta"] = ligacaoVisual.EtiquetaVisual.PosicaoTopLeftSuperior.X + ";" + ligacaoVisual.EtiquetaVisual.PosicaoTopLeftSuperior.Y;
            jRoot["PosicaoTopLeftInferiorEtiqueta"] = ligacaoVisual.EtiquetaVisual.PosicaoTopLeftInferior.X + ";" + ligacaoVisual.EtiquetaVisual.PosicaoTopLeftInferior.Y;
            jRoot["PosicaoProporcionalEntrePontos"] = ligacaoVisual.EtiquetaVisual.PosicaoProporcionalEntrePontos;
            // Only the font family name is kept. The reader builds a new Typeface from that name,
            // so bold and italic travel separately in the Negrito and Italico flags.
            jRoot["FonteEtiqueta"] = ligacaoVisual.EtiquetaVisual.Fonte.FontFamily.ToString();
            jRoot["TamanhoFonteEtiqueta"] = ligacaoVisual.EtiquetaVisual.TamanhoFonte;
            // Colors travel as hex strings from ImagemHelper.GetHexadecimal, and the reader turns
            // them back into brushes with GetBrushFromHex.
            jRoot["CorEtiqueta"] = ImagemHelper.GetHexadecimal(ligacaoVisual.EtiquetaVisual.Cor);
            jRoot["Negrito"] = ligacaoVisual.EtiquetaVisual.Negrito;
            jRoot["Italico"] = ligacaoVisual.EtiquetaVisual.Italico;
            jRoot["Sublinhado"] = ligacaoVisual.EtiquetaVisual.Sublinhado;
            jRoot["Tachado"] = ligacaoVisual.EtiquetaVisual.Tachado;
            // Enums are written as their integer value and cast straight back on reading, so the
            // numeric values of Alinhamento and Multiplicidade must match on both ends.
            jRoot["Alinhamento"] = (int)ligacaoVisual.EtiquetaVisual.Alinhamento;

            // Serializa objeto Multiplicidade da Ligação Visual
            jRoot["Multiplicidade"] = (int)ligacaoVisual.Multiplicidade;
            // On reading, a missing or empty parameter object becomes null rather than an empty
            // parameter set.
            jRoot["MultiplicidadeParametros"] = SerializarMultiplicidadeParametros(ligacaoVisual.MultiplicidadeParametros);

            // The reader treats a missing Visivel key as visible, so JSON written before this key
            // existed still shows the link.
            jRoot["Visivel"] = ligacaoVisual.Visivel;

            // Serializa objeto Ligação de Entidades
            jRoot["Ligacao"] = SerializarLigacaoRequisicao(ligacaoVisual.Ligacao);

            // Serializa objeto Cantos
            JArray jCantosVisuais = new JArray();
            // Corners are written in list order, and the reader appends them in the same order, so
            // the path of the line is kept.
            foreach (CantoVisual cantoVisual in ligacaoVisual.CantosVisuais)
            {
                jCantosVisuais.Add(SerializarCantoVisual(cantoVisual));
            }
            jRoot["CantosVisuais"] = jCantosVisuais;

            // Retorna o objeto root com todos os seus filhos
            return jRoot;
        }

        /// <summary>
        /// Serializa a Ligação para o envio da requisição.
        /// </summary>
        /// <param name="ligacao">Ligação</param>
        /// <returns>JSON serializado da Ligação.</returns>
        private static JToken SerializarLigacaoRequisicao(Ligacao ligacao)
        {
            // Preenche o JSON básico da Ligação
            JObject jLigacao = new JObject
            {
                ["Nome"] = ligacao.LigacaoModelo.Nome,
                ["Guid"] = ligacao.Guid,
                ["IdBanco"] = ligacao.IdBanco,
                ["IDAux"] = ligacao.IDAux,
                ["EtiquetaPersonalizada"] = ligacao.EtiquetaPersonalizada,
                ["HashDiscriminadores"] = ligacao.HashDiscriminadores,
                ["IdsBancosTemporarios"] = ligacao.IdsBancosTemporarios,
                ["GuidEntidadeA"] = ligacao.EntidadeA.Guid,
                ["GuidEntidadeB"] = ligacao.EntidadeB.Guid,
                ["Cor"] = ImagemHelper.GetHexadecimal(ligacao.Cor),
                ["CorContornoSetas"] = ImagemHelper.GetHexadecimal(ligacao.CorContornoSetas),
                ["CorPreenchimentoSetas"] = ImagemHelper.GetHexadecimal(ligacao.CorPreenchimentoSetas),
                ["Espessura"] = ligacao.Espessura,
                ["Direcao"] = ligacao.Direcao,
                ["EstiloDaLinha"] = (int)ligacao.EstiloDaLinha
            };

            // Serializa os atributos da Ligação
            JObject jAtributos = ligacao.GetJAtributos();
            // GetJAtributos returns one object holding several attribute groups. Only these three
            // keys are copied into the flat link JSON, and any other key it holds is dropped.
            jLigacao["AtributosPadrao"] = jAtributos["AtributosPadrao"];
            jLigacao["AtributosEspecificos"] = jAtributos["AtributosEspecificos"];
            jLigacao["ChavesBasesIntegradas"] = jAtributos["ChavesBasesIntegradas"];
            // The semantic type comes from the model, not from the link.
            // DesserializarLigacaoRequisicao uses it to find the model link again, unless the name
            // is "lGenerica".
            jLigacao["TipoSemantico"] = ligacao.LigacaoModelo.TipoSemantico;

            // Retorna json da ligação
            return jLigacao;
        }

        /// <summary>
        /// Entry point for a collaboration request. It fills the given board, which should already
        /// be reset as DesserializarBoardRequisicao requires. It then appends conditions to the
        /// given collection without clearing it first.
        /// </summary>
        public static void DesserializarPesquisaRequisicaoColab(Board board,
                                                          ObservableCollection<PesquisaVisualCondicao> condicoes,
                                                          JObject jPesquisaVisual)
        {
            // The catch only rethrows with a bare throw, which keeps the original stack trace. Any
            // failure, including the localized exceptions below, reaches the caller unchanged.
            try
            {
                // Desserializa o Board
                DesserializarBoardRequisicao(board, jPesquisaVisual);

                // The lists are read back from BoardVirtual after InserirLote, so conditions can
                // only point to objects that were actually inserted. OfType drops any stored value
                // that is not an EntidadeVisual.
                List<Entidade> entidades = (from ev in board.BoardVisual.BoardVirtual.EntidadesVisuais.Values.OfType<EntidadeVisual>()
                                            select ev.Entidade).ToList();

                // The same applies to links: only LigacaoVisual values on the board are searched,
                // and their underlying Ligacao is what a condition is matched against.
                List<Ligacao> ligacoes = (from lv in board.BoardVisual.BoardVirtual.LigacoesVisuais.Values.OfType<LigacaoVisual>()
                                          select lv.Ligacao).ToList();

                // Desserializa Condições da Pesquisa.
                DesserializarCondicoesPesquisaRequisicao(jPesquisaVisual, entidades, ligacoes, condicoes);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Desserializa as condições de pesquisa da pesquisa visual.
        /// </summary>
        /// <param name="jPesquisaVisual">JSON da pesquisa visual.</param>
        /// <param name="entidades">Entidades da pesquisa visual.</param>
        /// <param name="ligacoes">Ligacoes da pesquisa visual.</param>
        /// <param name="condicoes">Condições da pesquisa visual.</param>
        /// <returns>Lista de condições da pesquisa visual.</returns>
        private static ObservableCollection<PesquisaVisualCondicao> DesserializarCondicoesPesquisaRequisicao(JObject jPesquisaVisual, List<Entidade> entidades, List<Ligacao> ligacoes, ObservableCollection<PesquisaVisualCondicao> condicoes)
        {
            // The Condicoes array is required. Each element is cast to JObject, so an element that
            // is not a JSON object fails the cast.
            foreach (JObject jCondicao in (JArray)jPesquisaVisual["Condicoes"])
            {
                List<AtributoModelo> attsPadroesObjComAtt = new List<AtributoModelo>();
                List<AtributoModelo> attsEspecificosObjComAtt = new List<AtributoModelo>();

                // The same GUID is looked up among both entities and links. The entity is checked
                // first, so it wins if both lists held that GUID.
                Entidade entidade = entidades.FirstOrDefault(ent => ent.Guid == jCondicao["GuidObjeto"].ToString());
                Ligacao ligacao = ligacoes.FirstOrDefault(lig => lig.Guid == jCondicao["GuidObjeto"].ToString());

                PesquisaVisualCondicao condicao;

                if (entidade != null)
                {
                    (attsPadroesObjComAtt, attsEspecificosObjComAtt) = AtributoHelper.PreencherListaDeAtributosDoObjeto(entidade, false);
                    // PreencherListaDeAtributosDoObjeto returns the object's standard and specific
                    // attribute lists as a tuple, and these become the condition's choices.
                    condicao = new PesquisaVisualCondicao(attsPadroesObjComAtt, attsEspecificosObjComAtt) { Objeto = entidade };
                }
                else if (ligacao != null)
                {
                    (attsPadroesObjComAtt, attsEspecificosObjComAtt) = AtributoHelper.PreencherListaDeAtributosDoObjeto(ligacao, false);
                    condicao = new PesquisaVisualCondicao(attsPadroesObjComAtt, attsEspecificosObjComAtt) { Objeto = ligacao };
                }
                else
                {
                    // A GUID that matches neither list aborts the whole loop. Conditions added in
                    // earlier passes stay in the collection.
                    throw new Exception(Lang.Message("Erro_ao_desserializar_condicoes_da_pesquisa_visual"));
                }
                // The id is parsed from its string form, so a non-numeric value throws a
                // FormatException.
                condicao.IdCondicao = Convert.ToInt32(jCondicao["IdCondicao"].ToString());

                string tipoSemantico = jCondicao["TipoSemantico"].ToString();

                // NomeObjeto holds the model name of the object's type, not a display name. The
                // lookups in App.Modelo below depend on it.
                condicao.NomeObjeto = condicao.Objeto is Entidade ? ((Entidade)condicao.Objeto).EntidadeModelo.Nome : ((Ligacao)condicao.Objeto).LigacaoModelo.Nome;

                condicao.Tipo = condicao.Tipo = EnumsTransform.GetEnumTipoCondicaoBusca(jCondicao["Tipo"].ToString());
                // Selecionado is the only optional condition field here, and it defaults to false
                // when absent.
                condicao.Selecionado = jCondicao["Selecionado"] != null ? Convert.ToBoolean(jCondicao["Selecionado"]) : false;
                // The ! operator only quiets the compiler. If the key is absent, calling ToString
                // on the null token throws, so EOu and the fields after it are required.
                condicao.EOu = jCondicao["EOu"]!.ToString();
                condicao.AbreParenteses = jCondicao["AbreParenteses"]!.ToString();

                String nomeObj = String.Empty;
                if(condicao.Objeto is Entidade)
                {
                    // The attribute is found by semantic type within the model type that has the
                    // same name. nomeObj is the display name and is used only in the error message
                    // below.
                    condicao.Atributo = App.Modelo.Entidades.FirstOrDefault(ent => ent.Nome == condicao.NomeObjeto).Atributos.FirstOrDefault(atr => atr.TipoSemantico == tipoSemantico);
                    nomeObj = App.Modelo.Entidades.FirstOrDefault(ent => ent.Nome == condicao.NomeObjeto)?.NomeExibicao;
                }
                else
                {
                    condicao.Atributo = App.Modelo.Ligacoes.FirstOrDefault(lig => lig.Nome == condicao.NomeObjeto).Atributos.FirstOrDefault(atr => atr.TipoSemantico == tipoSemantico);
                    nomeObj = App.Modelo.Ligacoes.FirstOrDefault(lig => lig.Nome == condicao.NomeObjeto)?.NomeExibicao;
                }
                // The current data model may no longer hold an attribute with this semantic type.
                // Rejecting the request here keeps a condition from being built without an
                // attribute.
                if (condicao.Atributo is null)
                {
                    throw new Exception(Lang.Message("Nao_foi_possivel_executar_a_requisicao_O_tipo_semantico_P0_do_objeto_P1_nao_pode_ser_encontrado_no_modelo_de_dados_atual", tipoSemantico, nomeObj));
                }

                // Operator, values, score and parentheses are copied as plain strings with no
                // checking. They are read exactly as the JSON gives them.
                condicao.Operador = jCondicao["Operador"]!.ToString();
                condicao.Valor1 = jCondicao["Valor1"]!.ToString();
                condicao.Valor2 = jCondicao["Valor2"]!.ToString();
                condicao.Pontuacao = jCondicao["Pontuacao"]!.ToString();
                condicao.FechaParenteses = jCondicao["FechaParenteses"]!.ToString();

                // A condition is added only after every field is set and both lookups have passed.
                condicoes.Add(condicao);
            }

            // The return value is the same collection the caller passed in, now with the new
            // conditions appended.
            return condicoes;
        }

        /// <summary>
        /// Tenha certeza que o Board está resetado antes de executar esse método.
        /// Por exemplo: DesserializarBoard(null);
        /// </summary>
        /// <param name="board">Board instanciado</param>
        /// <param name="jBoard">O objeto raiz do JSON do Board a ser desserializado</param>
        private static void DesserializarBoardRequisicao(Board board, JObject jBoard)
        {
            try
            {
                // The header fields use ?. so an absent key gives null. Convert.ToInt32 of a null
                // string returns 0, and Convert.ToDateTime of a null string returns
                // DateTime.MinValue.
                board.IdModelo = jBoard["IdModelo"]?.ToString();
                board.VersaoModelo = Convert.ToInt32(jBoard["VersaoModelo"]?.ToString());
                board.Nome = jBoard["Nome"]?.ToString();
                board.Path = jBoard["Path"]?.ToString();
                board.PasswordCriptografia = jBoard["PasswordCriptografia"]?.ToString();
                board.DataHoraCriacao = Convert.ToDateTime(jBoard["DataHoraCriacao"]?.ToString());
                board.UsuarioIdCriacao = Convert.ToInt32(jBoard["UsuarioIdCriacao"]?.ToString());
                board.DataHoraAlteracao = Convert.ToDateTime(jBoard["DataHoraAlteracao"]?.ToString());
                board.UsuarioIdAlteracao = Convert.ToInt32(jBoard["UsuarioIdAlteracao"]?.ToString());

                // Unlike the header fields, the board bounds are required. Each one is an "X;Y"
                // string split into two doubles.
                string[] pointLeftTop = jBoard["BoardVisual_PontoLeftTop"].ToString().Split(";");
                board.BoardVisual.PontoLeftTop = new System.Windows.Point(Convert.ToDouble(pointLeftTop[0]),
                                                                               Convert.ToDouble(pointLeftTop[1]));
                string[] pontoRightBottom = jBoard["BoardVisual_PontoRightBottom"].ToString().Split(";");
                board.BoardVisual.PontoRightBottom = new System.Windows.Point(Convert.ToDouble(pontoRightBottom[0]),
                                                                                    Convert.ToDouble(pontoRightBottom[1]));

                // All entities are rebuilt before any link, because each link needs its two
                // endpoint EntidadeVisual objects already in this list.
                List<EntidadeVisual> listaVisualEntidades = new List<EntidadeVisual>();
                foreach (JToken jEntidadeVisual in (JArray)jBoard["EntidadesVisuais"])
                {
                    EntidadeVisual item = DesserializarEntidadeVisualRequisicao((JObject)jEntidadeVisual);
                    listaVisualEntidades.Add(item);
                }

                List<LigacaoVisual> listaVisualLigacoes = new List<LigacaoVisual>();
                foreach (JObject jLigacaoVisual in (JArray)jBoard["LigacoesVisuais"])
                {
                    // Endpoints are found only among entities in this same JSON. A link is
                    // therefore expected to reference two entities that are also present in
                    // EntidadesVisuais.
                    EntidadeVisual entidadeVisualA = listaVisualEntidades.FirstOrDefault(ent => ent.Entidade.Guid == jLigacaoVisual["GuidEntidadeA"].ToString());
                    EntidadeVisual entidadeVisualB = listaVisualEntidades.FirstOrDefault(ent => ent.Entidade.Guid == jLigacaoVisual["GuidEntidadeB"].ToString());

                    LigacaoVisual item = DesserializarLigacaoVisualRequisicao(jLigacaoVisual,
                                                                              entidadeVisualA,
                                                                              entidadeVisualB);
                    listaVisualLigacoes.Add(item);
                }
                // Entities and links are inserted together in one batch, after both lists are
                // complete.
                board.InserirLote(listaVisualEntidades, listaVisualLigacoes, false);
                board.BoardVisual.InvalidateMeasure();
                //Aqui é necessário o re-posicionamento dos objetos no grafo para que na funcionalidade de Salvar Figura/Primeiro Plano
                //não traga objetos espalhados e a posição das imagens que compoem a figura fique incorreta.
                board.CalcularPosicaoDoBoardVisualEReposicionaObjetos(false);
                // This runs after the objects have been repositioned, so the scroll area is worked
                // out from their final positions.
                board.CalcularQuadradoImaginarioEInvalidaScroll();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Desserializa a Ligação Visual da requisição.
        /// </summary>
        /// <param name="jLigacaoVisual">JSON da Ligação Visual.</param>
        /// <param name="entidadeVisualA">Entidade Visual A</param>
        /// <param name="entidadeVisualB">Entidade Visual B</param>
        /// <returns>Ligação Visual</returns>
        private static LigacaoVisual DesserializarLigacaoVisualRequisicao(JObject jLigacaoVisual,
                                                                          EntidadeVisual entidadeVisualA,
                                                                          EntidadeVisual entidadeVisualB)
        {
            // Desserializa a Ligação
            LigacaoVisual item = new LigacaoVisual(DesserializarLigacaoRequisicao(jLigacaoVisual["Ligacao"],
                                                                                  entidadeVisualA.Entidade,
                                                                                  entidadeVisualB.Entidade), entidadeVisualA, entidadeVisualB, true);
            // The new link is registered in the LigacoesVisuais of both endpoints. The entity side
            // can then find its links even though the constructor already received both entities.
            entidadeVisualA.LigacoesVisuais.Add(item);
            entidadeVisualB.LigacoesVisuais.Add(item);

            // Convert.ToBoolean and Convert.ToInt32 of a missing key receive null. They return
            // false and 0, so absent layout fields fall back to those values instead of failing.
            item.UnicaLigacaoEntreAeB = Convert.ToBoolean(jLigacaoVisual["UnicaLigacaoEntreAeB"]);
            item.Posicao = Convert.ToInt32(jLigacaoVisual["Posicao"]);
            item.DistanciaDasEntidades = Convert.ToInt32(jLigacaoVisual["DistanciaDasEntidades"]);
            item.DistanciaEntreAsLinhas = Convert.ToInt32(jLigacaoVisual["DistanciaEntreAsLinhas"]);
            item.ExibirEtiqueta = Convert.ToBoolean(jLigacaoVisual["ExibirEtiqueta"]);

            // Determina as posições da Etiqueta
            string[] posicaoTopLeftEtiqueta = jLigacaoVisual["PosicaoTopLeftEtiqueta"].ToString().Split(';');
            // The three label anchors all use the "X;Y" format written by
            // SerializarLigacaoVisualRequisicao. Index 0 holds X and index 1 holds Y.
            item.EtiquetaVisual.PosicaoTopLeft = new System.Windows.Point(Convert.ToDouble(posicaoTopLeftEtiqueta[0]),
                                                                               Convert.ToDouble(posicaoTopLeftEtiqueta[1]));

            string[] posicaoTopLeftSuperiorEtiqueta = jLigacaoVisual["PosicaoTopLeftSuperiorEtiqueta"].ToString().Split(';');
            item.EtiquetaVisual.PosicaoTopLeftSuperior = new System.Windows.Point(Convert.ToDouble(posicaoTopLeftSuperiorEtiqueta[0]),
                                                                                       Convert.ToDouble(posicaoTopLeftSuperiorEtiqueta[1]));

            string[] posicaoTopLeftInferiorEtiqueta = jLigacaoVisual["PosicaoTopLeftInferiorEtiqueta"].ToString().Split(';');
            item.EtiquetaVisual.PosicaoTopLeftInferior = new System.Windows.Point(Convert.ToDouble(posicaoTopLeftInferiorEtiqueta[0]),
                                                                                       Convert.ToDouble(posicaoTopLeftInferiorEtiqueta[1]));

            // This is the label's proportional position between the link's points, stored as a
            // plain double.
            item.EtiquetaVisual.PosicaoProporcionalEntrePontos = Convert.ToDouble(jLigacaoVisual["PosicaoProporcionalEntrePontos"]);

            // Formato da Etiqueta
            item.EtiquetaVisual.Fonte = new Typeface(jLigacaoVisual["FonteEtiqueta"].ToString());
            // The font size is read back as an int.
            item.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(jLigacaoVisual["TamanhoFonteEtiqueta"]);
            item.EtiquetaVisual.Cor = ImagemHelper.GetBrushFromHex(jLigacaoVisual["CorEtiqueta"].ToString());
            item.EtiquetaVisual.Negrito = Convert.ToBoolean(jLigacaoVisual["Negrito"]);
            item.EtiquetaVisual.Italico = Convert.ToBoolean(jLigacaoVisual["Italico"]);
            item.EtiquetaVisual.Sublinhado = Convert.ToBoolean(jLigacaoVisual["Sublinhado"]);
            item.EtiquetaVisual.Tachado = Convert.ToBoolean(jLigacaoVisual["Tachado"]);
            // The integer is cast straight back to Alinhamento, and a value with no matching
            // member is still accepted by the cast.
            item.EtiquetaVisual.Alinhamento = (Alinhamento)Convert.ToInt32(jLigacaoVisual["Alinhamento"]);

            // Determina a Multiplicidade
            item.Multiplicidade = (Multiplicidade)Convert.ToInt32(jLigacaoVisual["Multiplicidade"]);
            // This parameter block is optional. When its key is absent or its object is empty, the
            // parameters are set to null.
            item.MultiplicidadeParametros = jLigacaoVisual["MultiplicidadeParametros"]?.HasValues == true ? DesserializarMultiplicidadeParametros((JObject)jLigacaoVisual["MultiplicidadeParametros"]) : null;

            // Desserializa a visibilidade da Ligação no Board Visual
            item.Visivel = (jLigacaoVisual["Visivel"] != null) ? Convert.ToBoolean(jLigacaoVisual["Visivel"]) : true;

            // Desserializa os Cantos da Linha se houver
            foreach (JObject jCanto in (JArray)jLigacaoVisual["CantosVisuais"])
            {
                // Each corner is built with the link as its owner and added in array order. The
                // CantosVisuais array is required, though it may be empty.
                item.CantosVisuais.Add(DesserializarCantoVisual(item, jCanto));
            }

            // Retorna a Ligacao já desserializada.
            return item;
        }

        /// <summary>
        /// Desserializa uma Ligação do requisição.
        /// </summary>
        /// <param name="jLigacao">JSON Token da Ligação</param>
        /// <param name="entidadeA">Entidade A da Ligação</param>
        /// <param name="entidadeB">Entidade B da Ligação</param>
        /// <returns>Ligação desserializada</returns>
        private static Ligacao DesserializarLigacaoRequisicao(JToken jLigacao, Entidade entidadeA, Entidade entidadeB)
        {
            // The constructor also receives the raw token, and the fields read below are set on
            // the object after it is built.
            Ligacao item = new Ligacao(jLigacao, entidadeA, entidadeB);

            item.Guid = jLigacao["Guid"].ToString();
            // The ids, label, hash and color fields use no ?. so each of these keys must be
            // present in the link JSON.
            item.IdBanco = Convert.ToInt32(jLigacao["IdBanco"].ToString());
            item.IDAux = Convert.ToInt32(jLigacao["IDAux"].ToString());
            item.EtiquetaPersonalizada = jLigacao["EtiquetaPersonalizada"].ToString();
            item.HashDiscriminadores = jLigacao["HashDiscriminadores"].ToString();
            item.IdsBancosTemporarios = jLigacao["IdsBancosTemporarios"].ToString();

            item.Cor = ImagemHelper.GetBrushFromHex(jLigacao["Cor"].ToString());
            item.CorContornoSetas = ImagemHelper.GetBrushFromHex(jLigacao["CorContornoSetas"].ToString());
            item.CorPreenchimentoSetas = ImagemHelper.GetBrushFromHex(jLigacao["CorPreenchimentoSetas"].ToString());
            item.Espessura = Convert.ToInt32(jLigacao["Espessura"].ToString());
            item.Direcao = jLigacao["Direcao"].ToString();
            item.EstiloDaLinha = (EstiloLinha)Convert.ToInt32(jLigacao["EstiloDaLinha"].ToString());

            // Pega tipo semantico da Ligação para buscar no Modelo corrente.
            string tipoSemantico = jLigacao["TipoSemantico"].ToString();

            // A link whose name is "lGenerica" is bound to the model's generic link, whatever its
            // semantic type is.
            if (jLigacao["Nome"].ToString() == "lGenerica")
            {
                item.LigacaoModelo = App.Modelo.LigacaoGenerica;
            }
            else
            {
                // Any other link gets the first model link with the same semantic type, so the
                // JSON's own Nome is not used here.
                item.LigacaoModelo = App.Modelo.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == tipoSemantico);
            }

            // If the current model has no link type with that semantic type, the request is
            // rejected. A link without a model is never returned.
            if (item.LigacaoModelo is null)
            {
                throw new Exception(Lang.Message("Nao_foi_possivel_executar_a_requisicao_O_tipo_semantico_P0_nao_pode_ser_encontrado_no_modelo_de_dados_atual", tipoSemantico));
            }
            return item;
        }
    }
}
