/*
 * Binds the Historico group of controls on a ConfigurarBancosDeDados window to typed connection
 * properties. Each getter reads and each setter writes the matching control, so values always
 * reflect what the window shows. Nothing is cached, and janelaBd has to be set first or every
 * access throws. The provider is held as a ProvedorCombobox item and mapped to BancoDeDados by its
 * Nome.
 */
using System.Linq;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
  public class HistoricoBD
  {

    public ConfigurarBancosDeDados janelaBd { get; set; }

    /// <summary>
    /// Passes the checkbox's three-state bool? through unchanged.
    /// </summary>
    public bool? SegurancaIntegrada 
    { 
      get
      {
        return janelaBd.ckSegurancaIntegradaHistorico.IsChecked;
      } 
      set
      {
        janelaBd.ckSegurancaIntegradaHistorico.IsChecked = value;
      }
    }

    public BancoDeDados TipoBancodeDados 
    {
      get
      {
        // Throws when no provider is selected, because Nome is read from a null SelectedValue.
        // "Postgres" and any unmatched name return Postgre.
        switch (((ProvedorCombobox)janelaBd.cbTipoBaseDeDadosHistorico.SelectedValue).Nome)
        {
          case "Oracle":
            return BancoDeDados.Oracle;

          case "SQL Server":
            return BancoDeDados.SqlServer;

          case "MySQL":
            return BancoDeDados.MySQL;

          case "Postgres":
          default:
            return BancoDeDados.Postgre;
        }
      }
      set 
      {
        // Each case casts ItemsSource to ObservableCollection<ProvedorCombobox> and picks the
        // first item with the given name, throwing if none exists. Example: Postgre selects
        // "PostgreSQL", and reading back returns Postgre via default. An enum value with no case
        // changes nothing.
        switch (value)
        {
          case BancoDeDados.Oracle:
            janelaBd.cbTipoBaseDeDadosHistorico.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosHistorico.ItemsSource).First(p => p.Nome == "Oracle");
            break;

          case BancoDeDados.SqlServer:
            janelaBd.cbTipoBaseDeDadosHistorico.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosHistorico.ItemsSource).First(p => p.Nome == "SQL Server");
            break;
          case BancoDeDados.Postgre:
            janelaBd.cbTipoBaseDeDadosHistorico.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosHistorico.ItemsSource).First(p => p.Nome == "PostgreSQL");
            break;
          case BancoDeDados.MySQL:
            janelaBd.cbTipoBaseDeDadosHistorico.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosHistorico.ItemsSource).First(p => p.Nome == "MySQL");
            break;
        }
      }
    }

    public string Servidor 
    { 
      get
      {
        return janelaBd.txtServidorHistorico.Text;
      }
      set 
      { 
        janelaBd.txtServidorHistorico.Text = value; 
      } 
    }

    /// <summary>
    /// Returned as typed, not converted to a number.
    /// </summary>
    public string Porta 
    { 
      get
      {
        return janelaBd.txtPortaHistorico.Text;
      }
      set 
      { 
        janelaBd.txtPortaHistorico.Text = value; 
      } 
    }

    public string NomeBancoDeDados 
    { 
      get
      {
        return janelaBd.txtNomeDoBancoHistorico.Text;
      }
      set 
      { 
        janelaBd.txtNomeDoBancoHistorico.Text = value; 
      } 
    }

    public string Usuario 
    { 
      get
      {
        return janelaBd.txtUsuarioHistorico.Text;
      }
      set 
      { 
        janelaBd.txtUsuarioHistorico.Text = value; 
      } 
    }
    
    /// <summary>
    /// Taken from the control's Password, not Text.
    /// </summary>
    public string Senha 
    { 
      get
      {
        return janelaBd.txtSenhaHistorico.Password;
      }
      set 
      { 
        janelaBd.txtSenhaHistorico.Password = value; 
      } 
    }
    
    public string Schema 
    { 
      get
      {
        return janelaBd.txtSchemaHistorico.Text;
      }
      set 
      { 
        janelaBd.txtSchemaHistorico.Text = value; 
      } 
    }

  }

}
