/*
 * Shows a tooltip for one entity: an icon, the display name of its model, and a rich text box with
 * one bold "Name: value" line per attribute. The entity comes from the EntidadeAssociada
 * dependency property. It must be set before Loaded fires, because the three fill methods run only
 * then, and each returns without changes if it is null. Attribute lines list the model's own
 * visible attributes first, then the visible default entity attributes. Any exception while
 * filling is shown in a message box and goes no further.
 */
using _solrezo.Caseboard.Entities;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCToolTipObjeto : UserControl
    {
        #region Properties

        /// <summary>
        /// Registered as "EntidadeAssociada", so bindings use that name, not the field's. There is
        /// no default value and no change callback, so setting it after load does not redraw the
        /// tooltip.
        /// </summary>
        public static readonly DependencyProperty EntidadeBinding =
           DependencyProperty.Register("EntidadeAssociada",
               typeof(Entidade),
               typeof(UCToolTipObjeto));

        /// <summary>
        /// Wrapper whose get and set go through the dependency property, so bindings and code see
        /// the same value.
        /// </summary>
        public Entidade EntidadeAssociada
        {
            get
            {
                return (Entidade)GetValue(EntidadeBinding);
            }
            set
            {
                SetValue(EntidadeBinding, value);
            }
        }

        #endregion Properties


        public UCToolTipObjeto()
        {
            InitializeComponent();
        }


        #region Preenchimento

        /// <summary>
        /// Rebuilds the rich text document in two passes, reusing one parameter object for every
        /// value lookup.
        /// </summary>
        private void PreencherAtributosEntidade()
        {
            if (EntidadeAssociada == null)
                return;

            List<AtributoModelo> AtributosVisiveisPreenchidos = new List<AtributoModelo>();
            // Attributes of this entity's model type, looked up in App.Modelo by the model's name.
            List<AtributoModelo> AtributosComuns = EntidadeModeloHelper.GetAtributos(App.Modelo, EntidadeAssociada.EntidadeModelo.Nome);

            // Default entity attributes, narrowed to those marked visible.
            AtributosVisiveisPreenchidos = AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => { return atr.Visivel; }).ToList();

            // Selecting everything and setting the selection text to empty wipes the document, so
            // a repeated call starts over instead of appending.
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";
            //quando crio um material design, o css dele aplica um espaçamento entre os parágrafos. Assim, como troquei os textblock pela richtextbox, eu preciso definir o tamanho do espaçmento para preencher as label
            float EspacamentoParaPreenchimentoDasLabels = 7F;

            // Shared by both loops; only AtributoModelo changes per attribute, and every value
            // comes back masked and as a string.
            AtributoHelperGetParametros param = new AtributoHelperGetParametros();
            param.AplicarMascara = true;
            param.RetornarComoString = true;

            foreach (var attrComum in AtributosComuns.Where(atr => { return atr.Visivel; }))
            {
                param.AtributoModelo = attrComum;

                // A null value stays null through ?. and then fails the empty check below.
                var attrValor = EntidadeHelper.GetValorAtributo(EntidadeAssociada, param)?.ToString();

                Paragraph p = new Paragraph();
                p.LineHeight = EspacamentoParaPreenchimentoDasLabels;

                p.Inlines.Add(new Bold(new Run(attrComum.NomeExibicao + ": ")));
                // Attributes whose value is null or empty get no line; the paragraph built for
                // them is dropped.
                if (!string.IsNullOrEmpty(attrValor))
                {
                    // Photo, file and fingerprint-type values are not printed; the line shows the
                    // localized "Preenchido" label instead.
                    if (attrComum.Tipo == TipoDeDado.FotoIdentificacao || attrComum.Tipo == TipoDeDado.Arquivo || attrComum.Tipo == TipoDeDado.Digital)
                    {
                        attrValor = Lang.Label("Preenchido");
                    }
                    p.Inlines.Add(new Run(attrValor));

                    rtbVisualizadorDados.Document.Blocks.Add(p);
                }
            }

            // Second pass over the default attributes; here values are shown exactly as returned,
            // with no label substitution.
            foreach (var attrComum in AtributosVisiveisPreenchidos.Where(atr => { return atr.Visivel; }))
            {
                param.AtributoModelo = attrComum;

                var attrValor = EntidadeHelper.GetValorAtributo(EntidadeAssociada, param)?.ToString();

                Paragraph p = new Paragraph();
                p.LineHeight = EspacamentoParaPreenchimentoDasLabels;

                p.Inlines.Add(new Bold(new Run(attrComum.NomeExibicao + ": ")));
                if (!string.IsNullOrEmpty(attrValor))
                {
                    p.Inlines.Add(new Run(attrValor));

                    rtbVisualizadorDados.Document.Blocks.Add(p);
                }
            }
        }

        /// <summary>
        /// Shows the display name of the entity's model, not a label of the entity itself.
        /// </summary>
        private void PreencherNomeEntidadeModelo()
        {
            if (EntidadeAssociada == null)
                return;

            tbNomeEntidade.Text = EntidadeAssociada.EntidadeModelo.NomeExibicao;
        }

        private void PreencherIcone()
        {
            if (EntidadeAssociada == null)
                return;

            imgIcone.Source = IconeHelper.GetIcone(EntidadeAssociada.Icone);
        }

        #endregion Preenchimento

        #region Events

        /// <summary>
        /// Order matters only for failure: if the icon lookup throws, the name and attribute lines
        /// are never filled.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherIcone();
                PreencherNomeEntidadeModelo();
                PreencherAtributosEntidade();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion Events
    }
}
