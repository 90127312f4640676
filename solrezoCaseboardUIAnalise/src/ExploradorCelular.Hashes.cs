/*
 * Command handlers for this window that save, generate hashes, compare hashes and run a
 * property-list test, each wrapped so any exception shows in a message box under the explorer
 * title. Hash generation and comparison open modal dialogs over the devices from GetDispositivos.
 * Generation folds the dialog's pending-change flag into AlteracaoPendente. Comparison opens a
 * non-modal results window when it finds matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using _solrezo.Languages;
using _solrezo.UTILS;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using System.Windows.Controls.Ribbon;
using ExcelDataReader.Log;
using Draw = System.Drawing;
using Claunia.PropertyList;
using System.Net.NetworkInformation;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ExploradorCelular : Syncfusion.Windows.Shared.ChromelessWindow
    {
        private void btnSalvarComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SalvarArquivoComo();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void btnGerarHashes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
				GerarHashes GH = new GerarHashes(GetDispositivos());
				GH.Owner = this;
				GH.ShowDialog();
				// The OR keeps an earlier pending change from being cleared when the dialog made
				// none.
				AlteracaoPendente = AlteracaoPendente || GH.AlteracoesPendentes;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
			}
		}

        private void btnCompararHashes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
				List<Dispositivo> listaDispositivos = new List<Dispositivo>();

				// Only devices holding at least one hash qualify; three devices where one has an
				// empty ListaHashes yield two, enough to compare.
				foreach (var disp in GetDispositivos().Where(hash => hash.ListaHashes.Any()))
				{
					listaDispositivos.Add(disp);
				}

				// A comparison needs at least two qualifying devices; one or none shows a warning
				// instead.
				if (listaDispositivos.Count > 1)
				{
					CompararHashes CH = new CompararHashes(listaDispositivos);
					CH.Owner = this;
					CH.ShowDialog();

					// The results window opens only when the dialog was confirmed and found at
					// least one match; Show rather than ShowDialog leaves the explorer usable
					// meanwhile.
					if (CH.DialogResult == true)
					{
						if (CH.DicionarioHashesEncontradas.Count() > 0)
						{
							Window ExploradorHashResults = new ExploradorHashes(CH.DicionarioHashesEncontradas);
							ExploradorHashResults.Owner = this;
							ExploradorHashResults.Show();
						}
					}
				}
				else
				{
					CbMessageBox.Show(Lang.Message("Necessarios_dois_ou_mais_dispositivos_com_hashes_processadas_para_a_comparacao"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
			}
		}

		private void comandoTestes_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// The is-pattern skips the body when the parsed root is not a dictionary.
				if (PropertyListParser.Parse(new FileInfo(@"D:\Extrações Celulares\iPhone - Fulano\Apple_iPhone X (A1901)\files\Configuration\group.com.apple.Maps.plist").FullName) is NSDictionary rootDict)
				{
					// A value of another type under this key makes the cast throw, which the catch
					// below reports.
					var savedUIData = ((NSData)rootDict.ObjectForKey("Maps.MapsWidget.savedUIData"));
					var savedUIDataBytes = savedUIData.Bytes;
					string savedUIDataString = Encoding.UTF8.GetString(savedUIDataBytes);

					// The same bytes are parsed again as a nested property list whose $objects
					// array is then read.
					var savedUIDataDict = (NSDictionary)PropertyListParser.Parse(savedUIDataBytes);
					var objects = (NSArray)savedUIDataDict.ObjectForKey("$objects");
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
			}
		}
	}
}
