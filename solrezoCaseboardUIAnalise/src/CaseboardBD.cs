/*
 * Exposes the Caseboard section of a ConfigurarBancosDeDados window as connection settings. It
 * reads and writes the window's controls directly and keeps no state of its own. janelaBd must be
 * assigned before any other property is used, since every accessor goes through it.
 * TipoBancodeDados converts between the combo box's ProvedorCombobox items and BancoDeDados values
 * by matching item names.
 */
using System.Linq;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
  public class CaseboardBD
  {

    public ConfigurarBancosDeDados janelaBd { get; set; }

    /// <summary>
    /// Nullable because IsChecked is bool?, so an indeterminate checkbox comes through as null.
    /// </summary>
    public bool? SegurancaIntegrada 
    { 
      get
      {
        return janelaBd.ckSegurancaIntegradaCaseboard.IsChecked;
      } 
      set
      {
        janelaBd.ckSegurancaIntegradaCaseboard.IsChecked = value;
      }
    }

    public BancoDeDados TipoBancodeDados 
    {
      get
      {
        // Requires a selection: with none, SelectedValue is null and reading Nome throws. Unlisted
        // names hit default, so an item named PostgreSQL yields Postgre.
        switch (((ProvedorCombobox)janelaBd.cbTipoBaseDeDadosCaseboard.SelectedValue).Nome)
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
        // Finds the item by name in ItemsSource, which must be an
        // ObservableCollection<ProvedorCombobox>; First throws if no item matches. Setting Postgre
        // selects PostgreSQL, which the getter maps back to Postgre through default. Values
        // outside the switch leave the selection as it was.
        switch (value)
        {
          case BancoDeDados.Oracle:
            janelaBd.cbTipoBaseDeDadosCaseboard.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosCaseboard.ItemsSource).First(p => p.Nome == "Oracle");
            break;

          case BancoDeDados.SqlServer:
            janelaBd.cbTipoBaseDeDadosCaseboard.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosCaseboard.ItemsSource).First(p => p.Nome == "SQL Server");
            break;
          case BancoDeDados.Postgre:
            janelaBd.cbTipoBaseDeDadosCaseboard.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosCaseboard.ItemsSource).First(p => p.Nome == "PostgreSQL");
            break;
          case BancoDeDados.MySQL:
            janelaBd.cbTipoBaseDeDadosCaseboard.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosCaseboard.ItemsSource).First(p => p.Nome == "MySQL");
            break;
        }
      }
    }

    public string Servidor 
    { 
      get
      {
        return janelaBd.txtServidorCaseboard.Text;
      }
      set 
      { 
        janelaBd.txtServidorCaseboard.Text = value; 
      } 
    }

    /// <summary>
    /// Kept as raw text; nothing here parses or checks the port.
    /// </summary>
    public string Porta 
    { 
      get
      {
        return janelaBd.txtPortaCaseboard.Text;
      }
      set 
      { 
        janelaBd.txtPortaCaseboard.Text = value; 
      } 
    }

    public string NomeBancoDeDados 
    { 
      get
      {
        return janelaBd.txtNomeDoBancoCaseboard.Text;
      }
      set 
      { 
        janelaBd.txtNomeDoBancoCaseboard.Text = value; 
      } 
    }

    public string Usuario 
    { 
      get
      {
        return janelaBd.txtUsuarioCaseboard.Text;
      }
      set 
      { 
        janelaBd.txtUsuarioCaseboard.Text = value; 
      } 
    }
    
    /// <summary>
    /// Reads the control's Password property instead of Text.
    /// </summary>
    public string Senha 
    { 
      get
      {
        return janelaBd.txtSenhaCaseboard.Password;
      }
      set 
      { 
        janelaBd.txtSenhaCaseboard.Password = value; 
      } 
    }
    
    public string Schema 
    { 
      get
      {
        return janelaBd.txtSchemaCaseboard.Text;
      }
      set 
      { 
        janelaBd.txtSchemaCaseboard.Text = value; 
      } 
    }

  }

}
