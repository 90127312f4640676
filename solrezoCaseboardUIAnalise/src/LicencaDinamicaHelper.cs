/*
 * Tracks dynamic licences kept in a licence-server database for the current machine and logged-in
 * user. The constructor loads the server's records once, and only when a database name is
 * configured. Every query works on that cached list. Lookups match a licence by the machine code
 * (App.CodigoMaquina, or the hardware ID when it is empty) together with the user's login.
 * UsarLicencaDisponivel builds a licence, stores it on App.LicencaDinamica and inserts it.
 * AtualizarLicenca refreshes its check time using one random om key, and FinalizarUsoLicenca
 * releases it with all om keys and writes a logout audit entry.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Timers;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public class LicencaDinamicaHelper
    {
        /// <summary>
        /// Filled only in the constructor. With no database configured it stays empty, so the
        /// lookups below find nothing.
        /// </summary>
        List<RegistroServidorLicenca> registros = new List<RegistroServidorLicenca>();
        public LicencaDinamicaHelper()
        {
            if (!string.IsNullOrEmpty(App.ConfiguracaoCaseboard.ConexaoServidorLicencas.BancoDeDados))
            {
                registros = LicencaDinamicaBO.GetRegistrosBanco(App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
            }
        }

        public List<LicencaDinamica> GetRegistros()
        {
            // OfType keeps only records whose Objeto is a LicencaDinamica and drops every other
            // kind of record.
            return registros.Select(reg => reg.Objeto).OfType<LicencaDinamica>().ToList();
        }

        public List<string> GetRegistrosAleatorios()
        {
            // Collects the primary keys of om records only. These keys are passed whole to
            // FinalizarUsoLicenca on the server side.
            return registros.Where(reg => reg.Tipo == TipoRegistroBDLic.om).Select(ram => ram.ChavePrimaria).ToList();
        }

        public string GetRegistroAleatorio()
        {
            Random rnd = new Random();
            // Ordering by a fresh random number per element shuffles the keys, so FirstOrDefault
            // returns one at random, or null when no om record exists.
            var registrosAleatorios = registros.Where(reg => reg.Tipo == TipoRegistroBDLic.om).Select(ram => ram.ChavePrimaria).OrderBy(x => rnd.Next()).FirstOrDefault();
            return registrosAleatorios;
        }
        public LicencaDinamica GetLicencaDinamica()
        {
            // Both the machine code and the logged-in login must match. The first such record
            // wins, and the result is null when none matches.
            var lic = registros.Select(reg => reg.Objeto).OfType<LicencaDinamica>().Where(lic => lic.CodigoMaquina == GetCodigoAtivacaoMaquina() && lic.Usuario == App.UsuarioLogado.Login).FirstOrDefault();

            return lic;
        }

        public string GetPKLicencaDinamica()
        {
            // Same match as GetLicencaDinamica, but the type is checked by its simple name and the
            // record's primary key is returned instead of the object.
            var pk = registros.Where(reg => reg.Objeto.GetType().Name == "LicencaDinamica").Where(lic => ((LicencaDinamica)lic.Objeto).CodigoMaquina == GetCodigoAtivacaoMaquina() && ((LicencaDinamica)lic.Objeto).Usuario == App.UsuarioLogado.Login).FirstOrDefault().ChavePrimaria;

            return pk;
        }

        public void UsarLicencaDisponivel(IEnumerable<GrupoDeLicencas> grupoDeLicencas, string ferramentas)
        {
            int grupoDeLicencasID = 0;
            // Expects at least one group. With several, the group with the most licences is
            // chosen: groups holding 3 and 10 licences give the 10 one, and a tie keeps the
            // earlier group.
            if (grupoDeLicencas.Count() == 1)
            {
                grupoDeLicencasID = grupoDeLicencas.FirstOrDefault().GrupoID;
            }
            else
            {
                grupoDeLicencasID = grupoDeLicencas.OrderByDescending(x => x.QuantidadeLicencas).First().GrupoID;
            }


            App.LicencaDinamica = GetNovaLicenca(grupoDeLicencasID, ferramentas);

            LicencaDinamicaBO.InserirLicencaDinamica(App.ConfiguracaoCaseboard.ConexaoServidorLicencas, App.LicencaDinamica);
        }
        public void AtualizarLicenca(LicencaDinamica licencaAtual)
        {
            // The check time is set on the caller's object itself before the update is sent.
            licencaAtual.UltimaVerificacao = DateTime.Now;
            LicencaDinamicaBO.AtualizarLicencaDinamica(App.ConfiguracaoCaseboard.ConexaoServidorLicencas, licencaAtual, GetRegistroAleatorio());
        }


        public LicencaDinamica GetNovaLicenca(int grupoDeLicenca, string ferramentas)
        {
            // IP is null when no network is available or the host has no IPv4 address.
            var licenca = new LicencaDinamica
            {
                PKBanco = new Guid().ToString().Substring(0, 5),
                Usuario = App.UsuarioLogado.Login,
                GrupoDeLicencaID = grupoDeLicenca,
                IP = GetIP(),
                FerramentasDisponiveis = ferramentas,
                UltimaVerificacao = DateTime.Now,
                CodigoMaquina = GetCodigoAtivacaoMaquina(),
            };

            return licenca;
        }

        string GetCodigoAtivacaoMaquina()
        {
            string codMaquina = string.Empty;
            // A machine code already set on App takes precedence over reading the hardware ID.
            if (!string.IsNullOrEmpty(App.CodigoMaquina))
            {
                codMaquina = App.CodigoMaquina;
            }
            else
            {
                codMaquina = HardwareHelper.GetHardwareID();
            }
            return codMaquina;
        }

        static string GetIP()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
                return null;

            // Takes the first IPv4 (InterNetwork) address of the local host name and skips IPv6
            // entries.
            return Dns.GetHostEntry(Dns.GetHostName())
                      .AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork)?.ToString();
        }

        public void FinalizarUsoLicenca()
        {
            // The licence comes from the cached records and is not looked up again on the server.
            var licencaSelecionada = GetLicencaDinamica();
            LicencaDinamicaBO.FinalizarUsoLicenca(App.ConfiguracaoCaseboard.ConexaoServidorLicencas, licencaSelecionada, GetRegistrosAleatorios());
            LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, App.UsuarioLogado.UsuarioID, Lang.Label("Usuario"), Lang.Label("Logout"), Lang.Message("Logout_de_usuario"), Convert.ToInt32(Ferramenta.Logout), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorLicencas);

        }

        /// <summary>
        /// Releases a given licence. Unlike the other overload, the audit entry takes its login
        /// from the licence and passes null where that overload passes the user ID.
        /// </summary>
        internal void FinalizarUsoLicenca(LicencaDinamica licencaSelecionada)
        {
            LicencaDinamicaBO.FinalizarUsoLicenca(App.ConfiguracaoCaseboard.ConexaoServidorLicencas, licencaSelecionada, GetRegistrosAleatorios());
            LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, licencaSelecionada.Usuario, null, Lang.Label("Usuario"), Lang.Label("Logout"), Lang.Message("Logout_de_usuario"), Convert.ToInt32(Ferramenta.Logout), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
        }
    }
}
