/*
 * Row models that turn an entity or a link into display columns. Every property reads its wrapped
 * EntidadeVisual or LigacaoVisual when it is accessed, so values reflect the current board state
 * and nothing is cached. The constructors set only the source attribute, so the wrapped visual
 * object must be assigned before any other column is read. Fonte resolves that configurable
 * attribute to a masked string taken from the object's own attributes.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ListarEntidade
    {
        public EntidadeVisual EntidadeVisual { get; set; }
        public string Tipo { get { return this.EntidadeVisual.Entidade.EntidadeModelo.NomeExibicao; } }
        public string Etiqueta { get { return this.EntidadeVisual.Entidade.GetEtiqueta(true); } }
        /// <summary>
        /// Counts every link, so two links to the same neighbour count twice.
        /// </summary>
        public int Ligacoes { get { return this.EntidadeVisual.LigacoesVisuais.Count; } }
        /// <summary>
        /// Counts distinct neighbours by entity Guid, always taking the link end that is not this
        /// entity. For example, links to X, X and Y give Ligacoes 3 but EntidadesLigadas 2. A link
        /// with this entity on both ends counts the entity itself once.
        /// </summary>
        public int EntidadesLigadas
        {
            get
            {
                int total = 0;
                List<string> guidsAdicionados = new List<string>();
                foreach (LigacaoVisual ligVis in this.EntidadeVisual.LigacoesVisuais)
                {
                    if (ligVis.EntidadeVisualA == this.EntidadeVisual)
                    {
                        if (!guidsAdicionados.Contains(ligVis.EntidadeVisualB.Entidade.Guid))
                        {
                            guidsAdicionados.Add(ligVis.EntidadeVisualB.Entidade.Guid);
                            total++;
                        }
                    }
                    else
                    {
                        if (!guidsAdicionados.Contains(ligVis.EntidadeVisualA.Entidade.Guid))
                        {
                            guidsAdicionados.Add(ligVis.EntidadeVisualA.Entidade.Guid);
                            total++;
                        }
                    }
                }
                return total;
            }
        }
        /// <summary>
        /// Number of distinct link model names among this entity's links.
        /// </summary>
        public int TiposLigacoes { get { return this.EntidadeVisual.LigacoesVisuais.GroupBy(lig => lig.Ligacao.LigacaoModelo.Nome).Count(); } }
        /// <summary>
        /// Number of distinct entity model names found at the far end of this entity's links.
        /// </summary>
        public int TiposEntidadesLigadas { get { return this.EntidadeVisual.LigacoesVisuais.GroupBy(lig => lig.EntidadeVisualA == this.EntidadeVisual ? lig.EntidadeVisualB.Entidade.EntidadeModelo.Nome : lig.EntidadeVisualA.Entidade.EntidadeModelo.Nome).Count(); } }
        public AtributoModelo AtributoFonte { get; set; }
        /// <summary>
        /// Masked string value of AtributoFonte read from the entity's attributes, or null when the
        /// helper returns null.
        /// </summary>
        public string Fonte
        {
            get
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
                {
                    AplicarMascara = true,
                    RetornarComoString = true,
                    NomeObjeto = this.EntidadeVisual.Entidade.EntidadeModelo.Nome,
                    AtributoModelo = this.AtributoFonte
                };

                return AtributoHelper.GetValorAtributo(this.EntidadeVisual.Entidade.GetJAtributos(), parametros)?.ToString();
            }
        }

        public ListarEntidade(AtributoModelo fonte)
        {
            this.AtributoFonte = fonte;
        }
    }

    public class ListarLigacao
    {
        public LigacaoVisual LigacaoVisual { get; set; }
        public string Tipo { get { return this.LigacaoVisual.Ligacao.LigacaoModelo.NomeExibicao; } }
        public string Etiqueta { get { return this.LigacaoVisual.Ligacao.GetEtiqueta(true); }  }
        /// <summary>
        /// Parses the label with the current culture, so a separator such as "12,5" reads
        /// differently depending on the locale; a non-numeric or null label gives 0, for example
        /// "abc" gives 0.
        /// </summary>
        public double EtiquetaNumerica 
        {
            get
            {
                if (!double.TryParse(this.Etiqueta, out double resultado))
                {
                    resultado = 0;
                }

                return resultado;
            }
        }
        /// <summary>
        /// Origin is always end A and destination is always end B, whatever Direcao says; the arrow
        /// is exposed separately through Direcao.
        /// </summary>
        public string EntidadeOrigem { get { return this.LigacaoVisual.EntidadeVisualA.Entidade.EntidadeModelo.NomeExibicao; } }
        public string EtiquetaOrigem { get { return this.LigacaoVisual.EntidadeVisualA.Entidade.GetEtiqueta(true); } }
        public string Direcao { get { return this.LigacaoVisual.Ligacao.Direcao; } }
        public string EntidadeDestino { get { return this.LigacaoVisual.EntidadeVisualB.Entidade.EntidadeModelo.NomeExibicao;  } }
        public string EtiquetaDestino { get { return this.LigacaoVisual.EntidadeVisualB.Entidade.GetEtiqueta(true); } }
        public AtributoModelo AtributoFonte { get; set; }
        /// <summary>
        /// Same lookup as the entity's Fonte, but it uses the link model's name and the link's own
        /// attributes.
        /// </summary>
        public string Fonte
        {
            get
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
                {
                    AplicarMascara = true,
                    RetornarComoString = true,
                    NomeObjeto = this.LigacaoVisual.Ligacao.LigacaoModelo.Nome,
                    AtributoModelo = this.AtributoFonte
                };

                return AtributoHelper.GetValorAtributo(this.LigacaoVisual.Ligacao.GetJAtributos(), parametros)?.ToString();
            }
        }

        public ListarLigacao(AtributoModelo fonte)
        {
            this.AtributoFonte = fonte;
        }
    }
}
