/*
 * Dialog listing the valid temporary databases from the Caseboard configuration so the user can
 * pick one, exposed in Banco after it closes.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class BancoTemporarioSelecionar : ChromelessWindow
    {
        public BancoTemporario Banco { get; set; }
        public ObservableCollection<BancoTemporario> BancosTemporarios { get; set; }

        public BancoTemporarioSelecionar()
        {
            InitializeComponent();

            var houveAlteracao = false;

            // Iterates a ToList copy so removing entries from the configuration list does not
            // break the enumeration; only valid entries whose file no longer exists are dropped,
            // and the configuration is saved only if one was.
            foreach (var file in App.ConfiguracaoCaseboard.BancosTemporarios.Where(x => x.Valido).ToList())
            {
                if (!File.Exists(file.Path))
                {
                    App.ConfiguracaoCaseboard.BancosTemporarios.Remove(file);

                    houveAlteracao = true;
                }
            }

            if (houveAlteracao) App.SalvarArquivoConfiguracao();

            // Entries marked invalid stay in the configuration but are not shown.
            BancosTemporarios = new ObservableCollection<BancoTemporario>(App.ConfiguracaoCaseboard.BancosTemporarios.Where(x => x.Valido));

            dgConexoes.ItemsSource = BancosTemporarios;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Banco = null;

            Close();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when no row is selected, so the caller sees null in Banco both
            // then and after cancel.
            Banco = dgConexoes.SelectedItem as BancoTemporario;

            Close();
        }

    }
}
