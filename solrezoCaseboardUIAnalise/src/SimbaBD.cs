/*
 * Maps the Simba controls of a ConfigurarBancosDeDados window to connection properties, forwarding
 * each get and set straight to a control. No state is kept here, so janelaBd must be set first.
 * TipoBancodeDados recognises only Oracle and SQL Server by name and treats every other case as
 * Postgre.
 */
using System.Linq;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
  public class SimbaBD
  {

    public ConfigurarBancosDeDados janelaBd { get; set; }

    /// <summary>
    /// bool? mirrors IsChecked, so an indeterminate checkbox reads as null.
    /// </summary>
    public bool? SegurancaIntegrada 
    { 
      get
      {
        return janelaBd.ckSegurancaIntegradaSimba.IsChecked;
      } 
      set
      {
        janelaBd.ckSegurancaIntegradaSimba.IsChecked = value;
      }
    }

    public BancoDeDados TipoBancodeDados 
    {
      get
      {
        // No selection makes the cast yield null and Nome throw. Any name other than Oracle or SQL
        // Server, MySQL included, returns Postgre.
        if(((ProvedorCombobox)janelaBd.cbTipoBaseDeDadosSimba.SelectedValue).Nome=="Oracle")
          return BancoDeDados.Oracle;
        if(((ProvedorCombobox)janelaBd.cbTipoBaseDeDadosSimba.SelectedValue).Nome=="SQL Server")
          return BancoDeDados.SqlServer;
        return BancoDeDados.Postgre;
      }
      set 
      {
        // Anything but Oracle or SqlServer selects the PostgreSQL item, so setting MySQL and
        // reading back gives Postgre. ItemsSource must be an
        // ObservableCollection<ProvedorCombobox> holding the named item, or the cast or First
        // throws.
        if(value == BancoDeDados.Oracle)
          janelaBd.cbTipoBaseDeDadosSimba.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosSimba.ItemsSource).First(p => p.Nome == "Oracle");
        else if(value == BancoDeDados.SqlServer)
          janelaBd.cbTipoBaseDeDadosSimba.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosSimba.ItemsSource).First(p => p.Nome == "SQL Server");
        else
          janelaBd.cbTipoBaseDeDadosSimba.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<ProvedorCombobox>)janelaBd.cbTipoBaseDeDadosSimba.ItemsSource).First(p => p.Nome == "PostgreSQL");
      }
    }

    public string Servidor 
    { 
      get
      {
        return janelaBd.txtServidorSimba.Text;
      }
      set 
      { 
        janelaBd.txtServidorSimba.Text = value; 
      } 
    }

    /// <summary>
    /// Stored and returned as unparsed text.
    /// </summary>
    public string Porta 
    { 
      get
      {
        return janelaBd.txtPortaSimba.Text;
      }
      set 
      { 
        janelaBd.txtPortaSimba.Text = value; 
      } 
    }

    public string NomeBancoDeDados 
    { 
      get
      {
        return janelaBd.txtNomeDoBancoSimba.Text;
      }
      set 
      { 
        janelaBd.txtNomeDoBancoSimba.Text = value; 
      } 
    }

    public string Usuario 
    { 
      get
      {
        return janelaBd.txtUsuarioSimba.Text;
      }
      set 
      { 
        janelaBd.txtUsuarioSimba.Text = value; 
      } 
    }
    
    public string Senha 
    { 
      get
      {
        return janelaBd.txtSenhaSimba.Password;
      }
      set 
      { 
        janelaBd.txtSenhaSimba.Password = value; 
      } 
    }
    
    public string Schema 
    { 
      get
      {
        return janelaBd.txtSchemaSimba.Text;
      }
      set 
      { 
        janelaBd.txtSchemaSimba.Text = value; 
      } 
    }

  }

}
