/*
 * Builds a tooltip FlowDocument that lists an Entidade's visible attribute values as "name: value"
 * lines. First come the visible custom attributes of the entity's model, taken from App.Modelo by
 * the model name, and then the visible default attributes. Attributes whose value is null or empty
 * are skipped. Both loops share one parameter object, and only its AtributoModelo changes per
 * attribute.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI
{
    public class ConverterToolTipEntidade : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                FlowDocument flow = new FlowDocument();

                Entidade entidade = value as Entidade;

                if (entidade == null)
                    return null;

                // Called before any attribute value is read.
                entidade.GetJAtributos();

                // Asks for masked values returned as strings; this instance is reused for every
                // attribute.
                AtributoHelperGetParametros param = new AtributoHelperGetParametros() { AplicarMascara = true, RetornarComoString = true };

                List<AtributoModelo> attributosPessoalizados = new List<AtributoModelo>();
                List<AtributoModelo> atributosDefault = new List<AtributoModelo>();

                List<AtributoModelo> attributesCustomizados = EntidadeModeloHelper.GetAtributos(App.Modelo, entidade.EntidadeModelo.Nome);

                atributosDefault = AtributoHelper.GetAtributosPadraoEntidade().Where(atr => atr.Visivel).ToList();

                string extraInfo = string.Empty;

                foreach (AtributoModelo attr in attributesCustomizados.Where((atr) => atr.Visivel))
                {
                    param.AtributoModelo = attr;
                    string data = EntidadeHelper.GetValorAtributo(entidade, param)?.ToString();
                    if (!string.IsNullOrEmpty(data))
                    {
                        // For FotoIdentificacao, Arquivo and Digital types, the stored value is
                        // replaced by the localized Preenchido label.
                        if ((attr.Tipo == TipoDeDado.FotoIdentificacao) || (attr.Tipo == TipoDeDado.Arquivo) || (attr.Tipo == TipoDeDado.Digital))
                            data = Lang.Label("Preenchido");
                        // Only the Run's text is used, so the bold weight never reaches the
                        // output, which is plain text.
                        Run nome = new Run(attr.NomeExibicao) { FontWeight = FontWeights.Bold };
                        // For example, an attribute shown as Idade with value 30 appends "Idade:
                        // 30" followed by a newline.
                        extraInfo = extraInfo + nome.Text + ": " + data + "\n";
                    }
                }

                foreach (AtributoModelo attrCustom in atributosDefault.Where(atr => atr.Visivel))
                {
                    param.AtributoModelo = attrCustom;
                    string data = EntidadeHelper.GetValorAtributo(entidade, param)?.ToString();
                    if (!string.IsNullOrEmpty(data))
                    {
                        extraInfo += attrCustom.NomeExibicao + ": " + data + "\n";
                    }
                }

                // The document returned holds the text gathered in extraInfo as one paragraph.
                flow.Blocks.Add(new Paragraph(new Run(extraInfo.TrimEnd('\n'))));
                // An entity with no non-empty visible values still yields a document with one
                // empty paragraph.
                return flow;
            }
            catch (Exception ex)
            {
                // Any failure, such as an entity without EntidadeModelo, is shown, and the tooltip
                // gets null.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
