/*
 * Sets an operation entity's flag attribute to true. The default entity's attribute whose
 * interface name matches is mapped to the operation's model attribute, its value is written as the
 * string "True" without hashing into the JSON attributes, and the attributes are stored back on
 * the entity.
 */
using _solrezo.Caseboard.Entities;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    internal static class OperacoesCaseboardHelper
    {
        internal static void SetValorTipoDeOperacaoCaseboard(Entidade entidadeOperacao, EntidadePadrao entidadePadrao, string nomeAtributoPadraoOperacao)
        {
            var atributoTipoDeOperacao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeAtributoPadraoOperacao);

            var atributoOperacao = ModeloHelper.GetAtributoModelo(entidadeOperacao.EntidadeModelo, atributoTipoDeOperacao.NomeNoCaseboard);
            // Leaves the entity untouched when its model has no such attribute.
            if (atributoOperacao == null) return;

            var jAtributos = entidadeOperacao.GetJAtributos();

            var aho = new AtributoHelperSetParametros() { GerarHash = false, AtributoModelo = atributoOperacao, ValorAtributo = true.ToString() };

            AtributoHelper.SetValorAtributo(jAtributos, aho);
            entidadeOperacao.SetJAtributos(jAtributos, true);
        }
    }
}
