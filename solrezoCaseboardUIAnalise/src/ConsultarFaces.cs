using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    //-Consulta na BISuspeitos(default, qq pesquisa devolve resultados)
    //-Consulta na BIGeral (default, qq pesquisa devolve resultados)
    //-Consulta dentro do Caseboard/Cliente/Pesquisa/Entidade(Determinística)
    //-Consulta em Pastas
    //-Consulta em VIdeos
    internal static class ConsultarFaces
    {
        #region Comparar base de Inteligencia

        // Em caso de Grupos e BancoGeral verifica toda a BI
        // Em caso de Pesquisa e Vídeos só verifica as faces retiradas e faz a comparação

        #region Grupos e Base Inteligencia

        internal static List<FotoFaceSemelhanca> CompararFacesDaBaseDeInteligencia(FotoFacePesquisa fotoFacePesquisa, ItemFotoFace item, ParametrosPesquisaFaces parametros)
        {
            // ItemConjunto and ItemPesquisa are checked first. Any other item type falls through
            // to the comparison against the general photo database.
            if (item is ItemConjunto)
            {
                return ReconhecimentoFacialHelper.GetSemelhancaFotoface(fotoFacePesquisa.Face, item, parametros.Tolerancia, parametros.Corte);
            }
            //Item Pesquisa
            else if (item is ItemPesquisa)
            {
                return CompararFacesDaPesquisa(fotoFacePesquisa.Face, item, parametros);
            }

            //Chama banco geral passando limite como limite
            return FotoFaceBO.GetComparacaoComBancoDeFotos(fotoFacePesquisa.Face, parametros.Tolerancia, parametros.Corte, parametros.Limite, App.Modelo, App.UsuarioLogado, Ferramenta.ReconhecimentoFacial, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
        }

        #endregion

        internal static List<FotoFaceSemelhanca> CompararFacesDasPastas(FotoFacePesquisa fotoFacePesquisa, ItemFotoFace item, ParametrosPesquisaFaces parametros)
        {
            //item sempre será converido em FotoFaceShared
            return ReconhecimentoFacialHelper.GetSemelhancaFotoface(fotoFacePesquisa.Face, item, parametros.Tolerancia, parametros.Corte);
        }

        internal static List<FotoFaceSemelhanca> CompararFacesDosVideos(FotoFacePesquisa fotoFacePesquisa, ItemFotoFace item, ParametrosPesquisaFaces parametros)
        {
            //item sempre será converido em FotoFaceShared
            return ReconhecimentoFacialHelper.GetSemelhancaFotoface(fotoFacePesquisa.Face, item, parametros.Tolerancia, parametros.Corte);
        }

        /// <summary>
        /// Runs the saved search against the Caseboard database first, so that ListaFaces reflects
        /// the entities and links it loads.
        /// </summary>
        private static  List<FotoFaceSemelhanca> CompararFacesDaPesquisa(FotoFace face, ItemFotoFace item, ParametrosPesquisaFaces parametros)
        {
            var resultado = new List<FotoFaceSemelhanca>();
            // Assumes the item is an ItemPesquisa. The only shown caller checks that before
            // calling.
            var itemPesquisa = item as ItemPesquisa;

            //carregar os resultado da pesquisa
            var res = new PesquisaVisual(itemPesquisa.Pesquisa, null).PesquisarBancoCaseboard(null);
            itemPesquisa.Entidades = res.Item1;
            itemPesquisa.Ligacoes = res.Item2;
            
            foreach (_solrezo.Caseboard.Entities.FotoFace fotoFace in itemPesquisa.ListaFaces)
            {
                // Adds one similarity result per face in the search, compared against the searched
                // face with the same tolerance and cut-off.
                resultado.Add(ReconhecimentoFacialHelper.GetSemelhancaFotoface(face, fotoFace, parametros.Tolerancia, parametros.Corte));
            }

            return resultado;
        }
        #endregion

    }

    /// <summary>
    /// These values are passed unchanged to every comparison. Limite is used only by the
    /// general-database query.
    /// </summary>
    public class ParametrosPesquisaFaces
    {
        public double Tolerancia { get; set; }
        public int Corte { get; set; }
        public int Limite { get; set; }
    }

}
