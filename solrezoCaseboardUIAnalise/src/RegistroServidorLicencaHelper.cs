/*
 * Keeps an in-memory list of license-server records, each wrapping an entity object with the
 * database action pending for it. The list is loaded from the license server at construction when
 * a server is configured and reachable. Callers add, change or remove entities through Add,
 * AlterarAcaoNoBanco and Remove, which only adjust the list and each record's pending action.
 * Nothing reaches the database until EfetivarAlteracoes sends the whole list to LicencasBO and
 * reloads it. The Get methods are LINQ queries over the wrapped objects filtered by runtime type,
 * so they see pending inserts and records marked for deletion alike.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;

#endregion

namespace _solrezo.Caseboard.UI.Analise
{
    public class RegistroServidorLicencaHelper
    {
        /// <summary>
        /// Starts empty so every query and Add works even when the constructor skips loading;
        /// EfetivarAlteracoes replaces this list with a new instance rather than clearing it.
        /// </summary>
        private List<RegistroServidorLicenca> registros = new List<RegistroServidorLicenca>();

        public RegistroServidorLicencaHelper()
        {
            // The server name is checked first so TestarConexao is not attempted when no server is
            // configured; if either check fails the helper stays empty and the Get methods return
            // empty sequences or null.
            if (!string.IsNullOrEmpty(App.ConfiguracaoCaseboard.ConexaoServidorLicencas.Servidor) &&
                ConexaoBO.TestarConexao(App.ConfiguracaoCaseboard.ConexaoServidorLicencas))
            {
                registros = LicencasBO.GetRegistrosBanco(App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
            }
        }

        /// <summary>
        /// Adds a record already built by the caller, keeping whatever Tipo and AcaoBanco it
        /// carries; no duplicate check is made, so adding the same object twice yields two records.
        /// </summary>
        public void Add(RegistroServidorLicenca novoRegistro)
        {
            registros.Add(novoRegistro);
        }

        /// <summary>
        /// Wraps an entity in a new record and picks Tipo from the runtime class name; a class name
        /// not listed leaves Tipo as the record's constructor set it. The default action is
        /// Inserir, which matters later: Remove drops Inserir records outright instead of marking
        /// them for deletion.
        /// </summary>
        public void Add(object objeto, AcaoNoBanco acaoNoBanco = AcaoNoBanco.Inserir)
        {
            var novoRegistro = new RegistroServidorLicenca();
            novoRegistro.Objeto = objeto;
            novoRegistro.AcaoBanco = acaoNoBanco;

            // Matching is by simple class Name, not full type, so any class with one of these
            // names is treated the same; a null objeto throws a NullReferenceException on GetType.
            switch (objeto.GetType().Name)
            {
                case "LicencaBancoDeLicencas":
                    novoRegistro.Tipo = TipoRegistroBDLic.ca;
                    break;
                case "Usuario":
                    novoRegistro.Tipo = TipoRegistroBDLic.io;
                    break;
                case "Grupo":
                    novoRegistro.Tipo = TipoRegistroBDLic.po;
                    break;
                case "GrupoDeLicencas":
                    novoRegistro.Tipo = TipoRegistroBDLic.gl;
                    break;
                case "LicencaOffline":
                    novoRegistro.Tipo = TipoRegistroBDLic.ne;
                    break;
                case "PoliticaDeSenha":
                    novoRegistro.Tipo = TipoRegistroBDLic.ps;
                    break;
                case "ParametrosSenha":
                    novoRegistro.Tipo = TipoRegistroBDLic.pa;
                    break;
                case "ParametrosFerramentas":
                    novoRegistro.Tipo = TipoRegistroBDLic.pf;
                    break;
            }

            registros.Add(novoRegistro);
        }

        /// <summary>
        /// Returns the first wrapped object of this type, or null when none was loaded or added;
        /// the two methods below work the same way.
        /// </summary>
        internal ParametrosSenha GetParametrosDeSenhas()
        {
            return registros.Select(gr => gr.Objeto).OfType<ParametrosSenha>().FirstOrDefault();
        }

        internal PoliticaDeSenha GetPoliticaDeSenha()
        {
            return registros.Select(gr => gr.Objeto).OfType<PoliticaDeSenha>().FirstOrDefault();
        }

        internal ParametrosFerramentas GetParametrosFerramentas()
        {
            return registros.Select(gr => gr.Objeto).OfType<ParametrosFerramentas>().FirstOrDefault();
        }

        public int GetNovoID()
        {
            return LicencasBO.GetNovoID(App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
        }

        /// <summary>
        /// Sends every record to LicencasBO, including records with no pending action, then reloads
        /// from the database. Enumerables returned earlier by the Get methods keep reading the old
        /// list, because each one captured the list instance at the time its method was called.
        /// </summary>
        public void EfetivarAlteracoes()
        {
            LicencasBO.EfetivarAlteracoes(App.ConfiguracaoCaseboard.ConexaoServidorLicencas, registros);
            registros = LicencasBO.GetRegistrosBanco(App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
        }

        public LicencaBancoDeLicencas GetLicencaBancoDeLicencas()
        {
            return registros.Select(gr => gr.Objeto).OfType<LicencaBancoDeLicencas>().FirstOrDefault();
        }

        public IEnumerable<Usuario> GetUsuarios()
        {
            return registros.Select(usr => usr.Objeto).OfType<Usuario>();
        }

        public IEnumerable<Usuario> GetUsuariosAtivos()
        {
            return registros.Select(usr => usr.Objeto).OfType<Usuario>().Where(usr => usr.Inativo == false);
        }

        public Usuario GetUsuario(int usuarioID)
        {
            return registros.Select(usr => usr.Objeto).OfType<Usuario>().Where(usu => usu.UsuarioID == usuarioID).FirstOrDefault();
        }

        /// <summary>
        /// Matches Login with ordinal, case-sensitive string equality; GetUsuarioPorNome below
        /// matches NomeCompleto instead.
        /// </summary>
        public Usuario GetUsuario(string nomeUsuario)
        {
            return registros.Select(usr => usr.Objeto).OfType<Usuario>().Where(usu => usu.Login == nomeUsuario).FirstOrDefault();
        }

        public Usuario GetUsuarioPorNome(string nomeUsuario)
        {
            return registros.Select(usr => usr.Objeto).OfType<Usuario>().Where(usu => usu.NomeCompleto == nomeUsuario).FirstOrDefault();
        }

        /// <summary>
        /// Uses First, so it throws InvalidOperationException when no Usuario is listed; for user
        /// IDs 3, 9 and 5 it returns 9.
        /// </summary>
        public int GetUsuariosUltimoID()
        {
            return registros.Select(usr => usr.Objeto).OfType<Usuario>().OrderByDescending(usu => usu.UsuarioID).First().UsuarioID;
        }

        public IEnumerable<Grupo> GetGruposDeUsuarios()
        {
            return registros.Select(gr => gr.Objeto).OfType<Grupo>();
        }

        public Grupo GetGrupoDeUsuarios(int grupoID)
        {
            return registros.Select(gr => gr.Objeto).OfType<Grupo>().Where(gru => gru.GrupoID == grupoID).FirstOrDefault();
        }

        public Grupo GetGrupoDeUsuarios(string nomeGrupo)
        {
            return registros.Select(gr => gr.Objeto).OfType<Grupo>().Where(gru => gru.Nome == nomeGrupo).FirstOrDefault();
        }

        /// <summary>
        /// Same rule as GetUsuariosUltimoID: it throws when no Grupo is listed, otherwise it
        /// returns the highest GrupoID.
        /// </summary>
        public int GetGruposDeUsuariosUltimoID()
        {
            return registros.Select(gr => gr.Objeto).OfType<Grupo>().OrderByDescending(gru => gru.GrupoID).First().GrupoID;
        }

        public IEnumerable<GrupoDeLicencas> GetGruposDeLicencas()
        {
            return registros.Select(gr => gr.Objeto).OfType<GrupoDeLicencas>();
        }

        public GrupoDeLicencas GetGrupoDeLicencas(int grupoID)
        {
            return registros.Select(gr => gr.Objeto).OfType<GrupoDeLicencas>().Where(gru => gru.GrupoID == grupoID).FirstOrDefault();
        }

        public GrupoDeLicencas GetGrupoDeLicencas(string nomeGrupo)
        {
            return registros.Select(gr => gr.Objeto).OfType<GrupoDeLicencas>().Where(gru => gru.Nome == nomeGrupo).FirstOrDefault();
        }

        /// <summary>
        /// A user may be listed in several license groups' IDUsuarios, so all of those groups are
        /// returned.
        /// </summary>
        public IEnumerable<GrupoDeLicencas> GetGrupoDeLicencasDoUsuario(int usuarioID)
        {
            return
                registros.Select(gr => gr.Objeto).OfType<GrupoDeLicencas>().Where(grp => grp.IDUsuarios.Contains(usuarioID));
        }

        /// <summary>
        /// Finds the record wrapping the same entity as objeto. The record's object must have
        /// exactly the same runtime type, so a subclass does not match, and for entity types it
        /// must have the same ID field. PoliticaDeSenha, ParametrosSenha and ParametrosFerramentas
        /// are compared by type only, so the first record of that type is returned whatever its
        /// contents. An unlisted type or no match gives null.
        /// </summary>
        public RegistroServidorLicenca GetRegistroServidorLicenca(object objeto)
        {
            var tipoRegistro = objeto.GetType();

            switch (tipoRegistro.Name)
            {
                case "LicencaBancoDeLicencas":
                    // Records with a null object are filtered out first so the GetType call in the
                    // next filter cannot throw.
                    return
                        registros.Where(rgt => rgt.Objeto != null)
                            .Where(reg => reg.Objeto.GetType() == tipoRegistro)
                            .Where(
                                regs => ((LicencaBancoDeLicencas) regs.Objeto).ID == ((LicencaBancoDeLicencas) objeto).ID)
                            .FirstOrDefault();
                case "Usuario":
                    return
                        registros.Where(rgt => rgt.Objeto != null)
                            .Where(reg => reg.Objeto.GetType() == tipoRegistro)
                            .Where(regs => ((Usuario) regs.Objeto).UsuarioID == ((Usuario) objeto).UsuarioID)
                            .FirstOrDefault();
                case "Grupo":
                    return
                        registros.Where(rgt => rgt.Objeto != null)
                            .Where(reg => reg.Objeto.GetType() == tipoRegistro)
                            .Where(regs => ((Grupo) regs.Objeto).GrupoID == ((Grupo) objeto).GrupoID)
                            .FirstOrDefault();
                case "GrupoDeLicencas":
                    return
                        registros.Where(rgt => rgt.Objeto != null)
                            .Where(reg => reg.Objeto.GetType() == tipoRegistro)
                            .Where(regs => ((GrupoDeLicencas) regs.Objeto).GrupoID == ((GrupoDeLicencas) objeto).GrupoID)
                            .FirstOrDefault();
                case "LicencaOffline":
                    return
                        registros.Where(rgt => rgt.Objeto != null)
                            .Where(reg => reg.Objeto.GetType() == tipoRegistro)
                            .Where(
                                regs => ((LicencaOffline) regs.Objeto).LicencaID == ((LicencaOffline) objeto).LicencaID)
                            .FirstOrDefault();
                case "PoliticaDeSenha":
                    return
                        registros.Where(rgt => rgt.Objeto != null)
                            .Where(reg => reg.Objeto.GetType() == tipoRegistro)
                            .FirstOrDefault();
                case "ParametrosSenha":
                    return
                        registros.Where(rgt => rgt.Objeto != null)
                            .Where(reg => reg.Objeto.GetType() == tipoRegistro)
                            .FirstOrDefault();
                case "ParametrosFerramentas":
                    return
                        registros.Where(rgt => rgt.Objeto != null)
                            .Where(reg => reg.Objeto.GetType() == tipoRegistro)
                            .FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Merges a new pending action into the existing record. A record with None takes any
        /// action, an Atualizar record gives way only to Deletar, and a record in any other state
        /// keeps its action. For example, an Inserir record changed with Atualizar stays Inserir,
        /// so the row is still inserted, now with the new data. Nothing happens when no record
        /// matches.
        /// </summary>
        public void AlterarAcaoNoBanco(object objeto, AcaoNoBanco acaoBanco)
        {
            var registro = GetRegistroServidorLicenca(objeto);

            if (registro != null)
            {
                switch (registro.AcaoBanco)
                {
                    case AcaoNoBanco.None:
                        registro.AcaoBanco = acaoBanco;
                        break;
                    case AcaoNoBanco.Atualizar:
                        if (acaoBanco == AcaoNoBanco.Deletar)
                        {
                            registro.AcaoBanco = acaoBanco;
                        }
                        break;
                }

                // The wrapped object is replaced in every matched case, so the edited instance is
                // what EfetivarAlteracoes sends even when the action did not change.
                registro.Objeto = objeto;
            }
        }

        /// <summary>
        /// Returns true only when the record was a pending insert and was dropped from the list.
        /// Any other matched record is marked Deletar and stays listed, still visible to the Get
        /// methods, and the result is false. The result is also false when no record matches.
        /// </summary>
        public bool Remove(object objeto)
        {
            var registro = GetRegistroServidorLicenca(objeto);

            if (registro != null)
            {
                if (registro.AcaoBanco == AcaoNoBanco.Inserir)
                {
                    registros.Remove(registro);
                    return true;
                }
                registro.AcaoBanco = AcaoNoBanco.Deletar;
            }
            return false;
        }

        public bool PossuiAlteracoesPendentes()
        {
            // Any record whose action is not None counts, including Deletar records left by
            // Remove.
            if (registros.Where(reg => reg.AcaoBanco != AcaoNoBanco.None).Count() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the first LicencaBancoDeLicencas ID differs from licenca.ServidorID.
        /// Otherwise it returns true only if some listed LicencaOffline has the same
        /// CodigoAtivacao. A LicencaBancoDeLicencas must be listed, because FirstOrDefault
        /// returning null makes the ID access throw.
        /// </summary>
        public bool ValidaLicencaOffLine(LicencaOffline licenca)
        {
            if (registros.Select(reg => reg.Objeto).OfType<LicencaBancoDeLicencas>().FirstOrDefault().ID != licenca.ServidorID)
            {
                return true;
            }

            if (registros.Select(reg => reg.Objeto).OfType<LicencaOffline>().Where(lic => lic.CodigoAtivacao == licenca.CodigoAtivacao).FirstOrDefault() == null)
            {
                return false;
            }

            return true;
        }

        public IEnumerable<Usuario> GetUsuariosDoGrupo(int grupoID)
        {
            // Keeps users whose GruposUsuarioPertence contains grupoID at least once.
            return registros.Select(usr => usr.Objeto).OfType<Usuario>().Where(user => user.GruposUsuarioPertence.Where(gr => gr == grupoID).Count() > 0);
        }

        public IEnumerable<Usuario> GetUsuariosDoGrupoDeLicenca(int grupoID)
        {
            // First throws InvalidOperationException if no license group has this ID; the ID list
            // is read here, while the returned user query stays deferred.
            var usuarios = registros.Select(gru => gru.Objeto).OfType<GrupoDeLicencas>().Where(gru => gru.GrupoID == grupoID).First().IDUsuarios;

            return registros.Select(usr => usr.Objeto).OfType<Usuario>().Where(usr => usuarios.Contains(usr.UsuarioID));

        }

        public IEnumerable<Grupo> GetGruposDeUsuarioDoUsuario(int usuarioID)
        {
            // First throws InvalidOperationException if no user has this ID; the groups are then
            // matched against that user's GruposUsuarioPertence.
            var grupos = registros.Select(usr => usr.Objeto).OfType<Usuario>().Where(user => user.UsuarioID == usuarioID).First().GruposUsuarioPertence;

            return registros.Select(usr => usr.Objeto).OfType<Grupo>().Where(gru => grupos.Contains(gru.GrupoID));
        }

        public LicencaOffline GetLicencaOffline(string licencaID)
        {
            // Matches by substring, not equality: licencaID "12" matches a LicencaID of "A12B",
            // and the first such license in list order is returned.
            return registros.Select(lic => lic.Objeto).OfType<LicencaOffline>().Where(lic => lic.LicencaID.Contains(licencaID)).FirstOrDefault();
        }

        public IEnumerable<LicencaOffline> GetLicencasOffline()
        {
            return registros.Select(lic => lic.Objeto).OfType<LicencaOffline>();
        }

        public IEnumerable<LicencaOffline> GetLicencasOfflineAtivas()
        {
            // The query is deferred, so it compares against the local clock each time it is
            // enumerated; a license stays active until the moment stored in DataExpiracao passes.
            return registros.Select(lic => lic.Objeto).OfType<LicencaOffline>().Where(off => off.DataExpiracao >= DateTime.Now);
        }

        public IEnumerable<LicencaOffline> GetLicencasOfflinePorGrupo(int grupoID)
        {
            return registros.Select(lic => lic.Objeto).OfType<LicencaOffline>().Where(grp => grp.GrupoDeLicencaID == grupoID);
        }

        public LicencaOffline GetLicencasOfflinePorCodigoAtivacao(string codigo)
        {
            // Unlike GetLicencaOffline, this matches the activation code by exact equality and
            // returns the first match or null.
            return registros.Select(lic => lic.Objeto).OfType<LicencaOffline>().Where(grp => grp.CodigoAtivacao == codigo).FirstOrDefault();
        }

        public IEnumerable<LicencaOffline> GetLicencasOfflinePorUsuario(int usuarioID)
        {
            return registros.Select(lic => lic.Objeto).OfType<LicencaOffline>().Where(grp => grp.UsuarioID == usuarioID);
        }
    }
}
