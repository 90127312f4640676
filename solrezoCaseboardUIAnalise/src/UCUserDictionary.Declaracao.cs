using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System.Data.SQLite;
using System.Dynamic;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ucUserDictionary.xaml
    /// </summary>
    public partial class UCUserDictionary : UserControl
    {
      
    }
}
