/*
 * Wraps the Sittel section of a ConfigurarBancosDeDados window as connection settings whose values
 * live only in the window's controls. Each accessor reads or writes one control, so janelaBd has
 * to be assigned beforehand. Provider handling knows Oracle and SQL Server by name and folds all
 * other choices into Postgre.
 */
using System.Linq;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
  public class SittelBD
  {

    public ConfigurarBancosDeDados janelaBd { get; set; }

    /// <summary>
    /// Nullable to carry the checkbox's indeterminate state as null.
    /// </summary>
    public bool? SegurancaIntegrada 
    { 
      get
      {
        return janelaBd.ckSegurancaIntegradaSittel.IsChecked;
      } 
      set
      {
        janelaBd.ckSegurancaIntegradaSittel.IsChecked = value;
      }
    }

    public BancoDeDados TipoBancodeDados 
    {
      get
      {
        // Requires a selected ProvedorCombobox, since Nome is read from SelectedValue. A MySQL
        // item, or any other unlisted one, returns Postgre.
        if(((ProvedorCombobox)janelaBd.cbTipoBaseDeDadosSittel.SelectedValue).Nome=="Oracle")
          return BancoDeDados.Oracle;
        if(((ProvedorCombobox)janelaBd.cbTipoBaseDeDadosSittel.SelectedValue).Nome=="SQL Server")
          return BancoDeDados.SqlServer;
        return BancoDeDados.Postgre;
      }
      set 
      {
        // Example: MySQL falls to the else branch and selects PostgreSQL, so the getter then
        // reports Postgre. The cast to ObservableCollection<ProvedorCombobox> and First both throw
        // if ItemsSource is another type or lacks the named item.
        if(value == BancoDeDados.Oracle)
          janelaBd.cbTipoBaseDeDadosSittel.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosSittel.ItemsSource).First(p => p.Nome == "Oracle");
        else if(value == BancoDeDados.SqlServer)
          janelaBd.cbTipoBaseDeDadosSittel.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosSittel.ItemsSource).First(p => p.Nome == "SQL Server");
        else
          janelaBd.cbTipoBaseDeDadosSittel.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosSittel.ItemsSource).First(p => p.Nome == "PostgreSQL");
      }
    }

    public string Servidor 
    { 
      get
      {
        return janelaBd.txtServidorSittel.Text;
      }
      set 
      { 
        janelaBd.txtServidorSittel.Text = value; 
      } 
    }

    /// <summary>
    /// Port text is passed through as typed, without conversion.
    /// </summary>
    public string Porta 
    { 
      get
      {
        return janelaBd.txtPortaSittel.Text;
      }
      set 
      { 
        janelaBd.txtPortaSittel.Text = value; 
      } 
    }

    public string NomeBancoDeDados 
    { 
      get
      {
        return janelaBd.txtNomeDoBancoSittel.Text;
      }
      set 
      { 
        janelaBd.txtNomeDoBancoSittel.Text = value; 
      } 
    }

    public string Usuario 
    { 
      get
      {
        return janelaBd.txtUsuarioSittel.Text;
      }
      set 
      { 
        janelaBd.txtUsuarioSittel.Text = value; 
      } 
    }
    
    /// <summary>
    /// Goes through Password instead of Text on the control.
    /// </summary>
    public string Senha 
    { 
      get
      {
        return janelaBd.txtSenhaSittel.Password;
      }
      set 
      { 
        janelaBd.txtSenhaSittel.Password = value; 
      } 
    }
    
    public string Schema 
    { 
      get
      {
        return janelaBd.txtSchemaSittel.Text;
      }
      set 
      { 
        janelaBd.txtSchemaSittel.Text = value; 
      } 
    }

  }

}
