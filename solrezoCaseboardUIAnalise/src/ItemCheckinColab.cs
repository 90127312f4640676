/*
 * Holds the data for one row that wraps an entity or link (Objeto), plus a WPF converter for that
 * row's warning kind. The row's display strings are computed on each read from Objeto, its model
 * and its endpoints, or from ObjetoModeloColab. Only Aviso and Status raise PropertyChanged when
 * set. Changing Objeto, ObjetoModeloColab, TipoAlerta or CheckinStatus does not notify bindings,
 * so those should be assigned before the row is bound. ConverterAviso turns a TipoAlerta value
 * into a localized message and works in one direction only.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemCheckinColab : INotifyPropertyChanged
    {
        public Objeto Objeto { get; set; }

        /// <summary>
        /// Any Objeto that is not an Entidade is cast to Ligacao. An object of another type makes
        /// the cast throw, and a null Objeto reaches the member access as null.
        /// </summary>
        public String Tipo
        {
            get
            {
                if (Objeto is Entidade)
                {
                    return (Objeto as Entidade).EntidadeModelo.NomeExibicao;
                }
                else
                {
                    return ((Ligacao)Objeto).LigacaoModelo.NomeExibicao;
                }
            }
        }

        /// <summary>
        /// Takes the label from the wrapped object with the same entity-or-link split as Tipo,
        /// passing true to GetEtiqueta.
        /// </summary>
        public string Etiqueta
        {
            get
            {
                if (Objeto is Entidade)
                {
                    var entidade = Objeto as Entidade;
                    return entidade.GetEtiqueta(true);
                }
                else
                {
                    var ligacao = (Ligacao)Objeto;
                    var etiqueta = ligacao.GetEtiqueta(true);

                    return etiqueta;
                }
            }
        }

        /// <summary>
        /// Gives the label of the link's EntidadeA endpoint. When Objeto is not a Ligacao it
        /// returns an empty string, so entity rows show a blank cell.
        /// </summary>
        public string EntidadeA
        {
            get
            {
                if (Objeto is Ligacao)
                {
                    var ligacao = Objeto as Ligacao;
                    var entidade = ligacao.EntidadeA;
                    return entidade.GetEtiqueta(true);
                }
                return "";
            }
        }

        /// <summary>
        /// Same as EntidadeA but for the EntidadeB endpoint.
        /// </summary>
        public string EntidadeB
        {
            get
            {
                if (Objeto is Ligacao)
                {
                    var ligacao = Objeto as Ligacao;
                    var entidade = ligacao.EntidadeB;
                    return entidade.GetEtiqueta(true);
                }
                return "";
            }
        }

        public object ObjetoModeloColab { get; set; }

        /// <summary>
        /// A null ObjetoModeloColab shows the localized "Vazio_EM" label. Any non-null value that
        /// is not an EntidadeModelo is read through `as LigacaoModelo`.
        /// </summary>
        public string NomeObjetoColab
        {
            get
            {
                if (ObjetoModeloColab != null)
                {
                    if (ObjetoModeloColab is EntidadeModelo)
                    {
                        return (ObjetoModeloColab as EntidadeModelo).NomeExibicao;
                    }
                    else
                    {
                        return (ObjetoModeloColab as LigacaoModelo).NomeExibicao;
                    }
                }
                else
                {
                    return Lang.Label("Vazio_EM");
                }
            }
        }


        /// <summary>
        /// A model whose TipoSemantico is null or empty falls back to the same "Vazio_EM" label
        /// that NomeObjetoColab uses.
        /// </summary>
        public string TipoSemantico
        {
            get
            {
                if (Objeto is Entidade)
                {
                    EntidadeModelo em = (Objeto as Entidade).EntidadeModelo;
                    if(!string.IsNullOrEmpty(em.TipoSemantico))
                    {
                        return em.TipoSemantico;
                    }
                    return Lang.Label("Vazio_EM");
                }
                else
                {
                    LigacaoModelo lm = ((Ligacao)Objeto).LigacaoModelo;
                    if (!string.IsNullOrEmpty(lm.TipoSemantico))
                    {
                        return lm.TipoSemantico;
                    }
                    return Lang.Label("Vazio_EM");
                }
            }
        }

        public AvisoTipoSemantico TipoAlerta { get; set; }

        private System.Windows.Media.ImageSource _aviso = null;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setter always raises PropertyChanged, even when the new image equals the old one.
        /// </summary>
        public System.Windows.Media.ImageSource Aviso
        {
            get { return _aviso; }
            set
            {
                _aviso = value;
                NotifyPropertyChanged("Aviso");
            }
        }

        public CheckinStatus CheckinStatus { get; set; }

        private string _status = null;

        /// <summary>
        /// Like Aviso, it notifies on every assignment, so a bound status column updates while the
        /// row is displayed.
        /// </summary>
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                NotifyPropertyChanged("Status");
            }
        }

        /// <summary>
        /// The null check skips raising the event when no handler has subscribed.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }

    public class ConverterAviso : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The value is unboxed straight to AvisoTipoSemantico, so a null or non-enum value throws.
        /// Nenhum maps to an empty string, and any enum value not listed in the switch returns
        /// null. The catch rethrows the same exception without changing it.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                switch ((AvisoTipoSemantico)value)
                {
                    case AvisoTipoSemantico.Nenhum: return string.Empty;
                    case AvisoTipoSemantico.Inexistente: return Lang.Message("Tipo_semantico_vazio");
                    case AvisoTipoSemantico.Incompativel: return Lang.Message("Objeto_com_tipo_semantico_incompativel_com_modelo_de_dados_Colab");
                    case AvisoTipoSemantico.AtributosIncompativeis: return Lang.Message("Objeto_com_atributos_incompativeis");
                    case AvisoTipoSemantico.AtributosTruncados: return Lang.Message("Objeto_com_atributos_de_tamanho_diferente_dos_correspondentes_na_base_Colab_Possivel_truncamento_de_informacoes");
                    case AvisoTipoSemantico.AtributosTipos: return Lang.Message("Objeto_com_atributos_de_tipo_diferente_dos_correspondentes_na_base_Colab");
                }
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The converter is one-way, so bindings that write back from the target fail here.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


}
