using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.BLL
{
    public static partial class BancoTemporarioBO
    {

        public static (List<Entidade>, List<Ligacao>) VizinhosEmComum(List<Entidade> entidadesSelecionadas,
            Modelo modelo, Usuario usuario, BancoTemporario banco, bool completo = false)
        {
            DBHelper helper = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(banco.Path));

            List<Ligacao> retornoLigacoes = new List<Ligacao>();
            List<Entidade> retornoEntidades = new List<Entidade>();


            List<string> idsBanosTemporariosEntidades = new List<string>();


            // Pega todos os bancos de dados temporários Ids das entidades selecionadas
            foreach (var entidade in entidadesSelecionadas)
            {
                idsBanosTemporariosEntidades = idsBanosTemporariosEntidades
                    .Union(GetIdsBancoTemporario(entidade, banco.GuidBanco)).ToList();
            }
            // Comma-joined ids of every selected entity in this database; the query below takes
            // this list, and the row checks further down test membership against the same ids.
            // With no selected entity the string is empty and the query gets no ids.
            string idsbancoStr = String.Join(",",idsBanosTemporariosEntidades);

            // Buscará as ligações a partir do ID das entidades selecionadas
            DataTable tabela = new BancoTemporarioDAL(helper).BuscarEntidadesLigadas(idsbancoStr);

            foreach (DataRow row in tabela.Rows)
            {
                Entidade entidadeASerAdicionada = null;
                Entidade entidadeLigada = null;
                Ligacao ligacaoEncontrada = null;
                string idEntidadeLigada = string.Empty;
                string idLigacao = string.Empty;

                // Verifica se entidade da row('' == ented selec) já não faz parte das selecionadas inicials
                //Ex.: A|   B|  C   onde A , B e C são selecionadas, se não tratado, adicionará até D e esses vizinhos em comum
                if (!idsBanosTemporariosEntidades.Contains(row["entidadeaid"].ToString()))
                {


                    // Entities are keyed as "<GuidBanco>:<row id>", so an entity already built for
                    // an earlier row is reused instead of being read from the database again.
                    entidadeLigada = retornoEntidades.FirstOrDefault(ent => GetIdsBancoTemporario(ent, banco.GuidBanco).Contains(row["entidadeaid"].ToString()));

                    //Adicionar entidade y
                    if (entidadeLigada == null)
                    {

                        // Adicionar a entidade 
                        entidadeLigada = BancoTemporarioBO.GetEntidadePeloID(Convert.ToInt32(row["entidadeaid"]),
                            modelo, usuario, banco, helper);
                        // The id is set only when the entity is new; for a reused entity it stays
                        // empty.
                        idEntidadeLigada = row["entidadeaid"].ToString();
                    }
                    // Pegar entidade de referencia
                    entidadeASerAdicionada = entidadesSelecionadas.FirstOrDefault(x => x.IdsBancosTemporarios.Contains(banco.GuidBanco + ":" + row["entidadebid"].ToString()));

                    // Adicionar ligação
                    ligacaoEncontrada = retornoLigacoes.FirstOrDefault(lig => lig.IdsBancosTemporarios.Contains(banco.GuidBanco + ":" + row["id"].ToString()));

                    if (ligacaoEncontrada == null)
                    {
                        // FirstOrDefault gives null when no link model has this table name, and
                        // the next statement then throws on ligacaoModelo.NomeTabelaBanco.
                        LigacaoModelo ligacaoModelo = modelo.Ligacoes.FirstOrDefault(x =>
                    x.NomeTabelaBanco == row["nometabela"].ToString());

                        // Argument order follows the row: column entidadeaid is the neighbour and
                        // entidadebid the selected entity, so the link keeps the direction stored
                        // in the database.
                        ligacaoEncontrada =
                              RecuperaLigacaoPeloID(Convert.ToInt32(row["id"]), ligacaoModelo.NomeTabelaBanco, modelo, entidadeLigada,
                           entidadeASerAdicionada, usuario,
                           banco);

                        idLigacao = row["id"].ToString();
                    }

                }
                // Verifica se entidade da row('' == ented selec) já não faz parte das selecionadas inicials
                //Ex.: A|   B|  C   onde A , B e C são selecionadas, se não tratado, adicionará até D e esses vizinhos em comum
                if (!idsBanosTemporariosEntidades.Contains(row["entidadebid"].ToString()))
                {
                    entidadeLigada = retornoEntidades.FirstOrDefault(ent => GetIdsBancoTemporario(ent, banco.GuidBanco).Contains(row["entidadebid"].ToString()));

                    //Adicionar entidade y
                    if (entidadeLigada == null)
                    {

                        // Adicionar a entidade 
                        entidadeLigada = BancoTemporarioBO.GetEntidadePeloID(Convert.ToInt32(row["entidadebid"]),
                            modelo, usuario, banco, helper);
                        idEntidadeLigada = row["entidadebid"].ToString();

                    }
                    // Pegar entidade de referencia
                    entidadeASerAdicionada = entidadesSelecionadas.FirstOrDefault(x => x.IdsBancosTemporarios.Contains(banco.GuidBanco + ":" + row["entidadeaid"].ToString()));

                    // Adicionar ligação
                    ligacaoEncontrada = retornoLigacoes.FirstOrDefault(lig => lig.IdsBancosTemporarios.Contains(banco.GuidBanco + ":" + row["id"].ToString()));
                    if (ligacaoEncontrada == null)
                    {

                        LigacaoModelo ligacaoModelo = modelo.Ligacoes.FirstOrDefault(x =>
                            x.NomeTabelaBanco == row["nometabela"].ToString());

                        // Here the selected entity is on side A, so it goes first and the
                        // neighbour second, again keeping the stored direction.
                        ligacaoEncontrada =
                              RecuperaLigacaoPeloID(Convert.ToInt32(row["id"]), ligacaoModelo.NomeTabelaBanco, modelo, entidadeASerAdicionada,
                           entidadeLigada, usuario,
                           banco);

                        idLigacao = row["id"].ToString();
                    }


                }


                // Only rows where both the neighbour and the link were resolved add to the result;
                // a row whose ends are both selected leaves both null and is skipped.
                if (entidadeLigada != null && ligacaoEncontrada != null)
                {


                    //montar a lista com as entidades que entrarao no retorno
                    if (!retornoEntidades.Contains(entidadeLigada))
                    {
                        // An entity reused from an earlier row is already in the list and is
                        // not added again.
                        retornoEntidades.Add(entidadeLigada);
                    }

                    //montar a lista com as ligações que entrarao no retorno
                    if (!retornoLigacoes.Any(lig => lig.IdsBancosTemporarios.Contains(banco.GuidBanco + ":" + idLigacao)))
                    {
                        retornoLigacoes.Add(ligacaoEncontrada);
                    }


                }



            }



            // Keys of the candidate neighbours that pass the shared-neighbour test; they are used
            // below to filter both result lists.
            List<string> idsEntidadesVizinhas = new List<string>();
            for (int n = 0; n < retornoEntidades.Count; n++)
            {

                List<string> vizinhos = new List<string>();

                // Listar todos os bancos Temporarios das entidades encontradas e ter os vizinhos
                foreach (string empChave in GetIdsBancoTemporario(retornoEntidades[n], banco.GuidBanco))
                {

                    // Neighbours are read from the collected links in both directions, as the
                    // neighbour may sit on either end of a link. Keys are counted once each, so
                    // two links to the same selected entity give a count of one.
                    foreach (var vizinho in retornoLigacoes.Where(lig => GetIdsBancoTemporario(lig.EntidadeA, banco.GuidBanco).Contains(empChave)).Select(lig => lig.EntidadeB))
                    {

                        foreach (string empVizinhaIdBanco in GetIdsBancoTemporario(vizinho, banco.GuidBanco))
                        {
                            if (!vizinhos.Contains(empVizinhaIdBanco))
                            {
                                vizinhos.Add(empVizinhaIdBanco);
                            }
                        }
                    }
                    foreach (var vizinho in retornoLigacoes.Where(lig => GetIdsBancoTemporario(lig.EntidadeB, banco.GuidBanco).Contains(empChave)).Select(lig => lig.EntidadeA))
                    {
                        foreach (string empVizinhaIdBanco in GetIdsBancoTemporario(vizinho, banco.GuidBanco))
                        {
                            if (!vizinhos.Contains(empVizinhaIdBanco))
                            {
                                vizinhos.Add(empVizinhaIdBanco);
                            }
                        }
                    }




                    // Default mode keeps a candidate linked to at least two distinct selected
                    // entities. Complete mode requires links to every selected entity, e.g. 3
                    // selected entities need 3 distinct neighbour keys.
                    if (!completo)
                    {
                        if (vizinhos.Count >= 2 && !idsEntidadesVizinhas.Contains(banco.GuidBanco + ":" + empChave))
                        {
                            idsEntidadesVizinhas.Add(banco.GuidBanco + ":" + empChave);
                        }
                    }
                    else
                    {
                        // The count compares neighbour keys with selected entities one to one, so
                        // the test holds only while each selected entity has a single key in this
                        // database.
                        if (vizinhos.Count == entidadesSelecionadas.Count && !idsEntidadesVizinhas.Contains(banco.GuidBanco + ":" + empChave))
                        {
                            idsEntidadesVizinhas.Add(banco.GuidBanco + ":" + empChave);
                        }
                    }

                }


            }

         
            if (idsEntidadesVizinhas.Any())
            {
                // The filter matches the whole IdsBancosTemporarios value against the kept keys.
                // Links stay when either end is a kept neighbour.
                retornoEntidades = retornoEntidades.Where(ent => idsEntidadesVizinhas.Contains(ent.IdsBancosTemporarios)).ToList();
                retornoLigacoes = retornoLigacoes.Where(lig => idsEntidadesVizinhas.Contains(lig.EntidadeA.IdsBancosTemporarios) ||
                idsEntidadesVizinhas.Contains(lig.EntidadeB.IdsBancosTemporarios)).ToList();
            }
            else
            {
                // When no candidate passes, both lists are emptied, so the caller never gets
                // neighbours that are not shared.
                retornoEntidades = new List<Entidade>();
                retornoLigacoes = new List<Ligacao>();
            }


            return (retornoEntidades, retornoLigacoes);
        }


        /// <summary>
        /// Busca uma entidade a partir de seu id em um banco de dados temporario
        /// </summary>
        /// <param name="idEntidade">Id da Entidade a ser buscad</param>
        /// <param name="modelo">Modelo de entidades do projeto atual</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="banco">Banco de dados de origem da busca</param>
        /// <returns>Retorna uma instancia de entidade com os atributos encontrados</returns>
        public static Entidade GetEntidadePeloID(int idEntidade, Modelo modelo, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            BancoTemporarioDAL dal = new BancoTemporarioDAL(helper);
          

            DataTable tabela = dal.GetEntidadePeloID(idEntidade, true);
            // The entity model is chosen by the name of the table the DAL returns. Rows[0] assumes
            // the id exists; an unknown id throws instead of returning null.
            return EntidadeHelper.CriarEntidadeBancoTemporario(modelo.Entidades.FirstOrDefault(ent =>
                ent.NomeTabelaBanco == tabela.TableName.ToString()), usuario.UsuarioID, banco, tabela.Rows[0], null);


        }

        /// <summary>
        /// Busca uma entidade a partir de seu id em um banco de dados temporario
        /// </summary>
        /// <param name="idEntidade">Id da Entidade a ser buscad</param>
        /// <param name="entidadeModelo">Modelo da entidade do projeto atual</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="banco">Banco de dados de origem da busca</param>
        /// <returns>Retorna uma instancia de entidade com os atributos encontrados</returns>
        public static Entidade GetEntidadePeloID(int idEntidade, EntidadeModelo entidadeModelo, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            BancoTemporarioDAL dal = new BancoTemporarioDAL(helper);
            // The caller passes the model, so the table is not resolved here. Rows[0] throws when
            // the id is not found.
            return EntidadeHelper.CriarEntidadeBancoTemporario(entidadeModelo, usuario.UsuarioID, banco,
                dal.GetEntidadePeloID(idEntidade, false).Rows[0], null);
        }

        /// <summary>
        ///  Busca uma entidade a partir de seu id em um banco de dados temporário
        /// </summary>
        /// <param name="idsEntidades">Ids da Entidade a ser buscad</param>
        /// <param name="entidadeModelo">Instância do modelo de entidade do projeto atual</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="banco">Banco de dados de origem da busca</param>
        /// <returns>Retorna uma instancia de entidade com os atributos encontrados</returns>
        public static List<Entidade> GetEntidadesPeloID(List<long> idsEntidades, EntidadeModelo entidadeModelo,
            Usuario usuario, BancoTemporario banco)
        {
            List<Entidade> retorno = new List<Entidade>();
            // One connection helper is shared across the whole loop. The long ids are cast to int,
            // so values above int.MaxValue wrap around.
            DBHelper helper = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(banco.Path));
            foreach (long idEntidade in idsEntidades)
            {
                retorno.Add(GetEntidadePeloID((int)idEntidade, entidadeModelo, usuario, banco, helper));
            }

            return retorno;
        }

        /// <summary>
        /// Busca prospectiva de entidades com base nos discriminadores da entidade informada.
        /// </summary>
        public static Entidade GetEntidadesPelosDiscriminadores(Entidade entidade, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            BancoTemporarioDAL dal = new BancoTemporarioDAL(helper);
            DataTable tabela = new DataTable();
            tabela = dal.GetEntidadesPelosDiscriminadores(entidade, false);

            // No match returns null, not an empty entity, so callers must check for it.
            if (tabela.Rows.Count == 0)
            {
                return null;
            }
            return EntidadeHelper.CriarEntidadeBancoTemporario(entidade.EntidadeModelo, usuario.UsuarioID, banco,
                tabela.Rows[0], entidade.Icone);
        }

        /// <summary>
        /// Busca entidades pelos atributos
        /// </summary>
        public static List<Entidade> BuscaEntidadePelosAtributos(Entidade entidade, Modelo modelo, Usuario usuario, BancoTemporario banco)
        {
            List<Entidade> entidades = new List<Entidade>();
            // This overload builds the DAL from user and database rather than a helper. A null
            // result from the DAL gives an empty list.
            BancoTemporarioDAL dal = new BancoTemporarioDAL(usuario, banco);
            DataSet buscaEntidadePelosAtributos = dal.BuscarEntidadesPelosAtributos(entidade);



            if (buscaEntidadePelosAtributos is not null)
            {
                foreach (DataTable tbEntidade in buscaEntidadePelosAtributos.Tables)
                {
                    // Each returned table maps to the model with that table name, and that model's
                    // first icon is used. A model without icons makes First throw.
                    var entidadeModelo = modelo.Entidades.FirstOrDefault(ent =>
                        ent.NomeTabelaBanco == tbEntidade.TableName);
                    entidades.AddRange(EntidadeHelper.CriarEntidadesBancoTemporario(
                        entidadeModelo,
                        usuario?.UsuarioID, banco, tbEntidade, entidadeModelo.Icones.First()));
                }
            }
            return entidades;

        }

        /// <summary>
        /// Recupera todas as entidades do banco de dados temporário
        /// </summary>
        public static List<Entidade> GetEntidadesTodas(BancoTemporario banco, Modelo modelo, Usuario usuario)
        {

            List<Entidade> entidades = new List<Entidade>();
            DBHelper helper = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(banco.Path));
            using (BancoTemporarioDAL dal = new BancoTemporarioDAL(helper))
            {
                DataSet buscaEntidadePelosAtributos = dal.GetEntidadesTodas();
                foreach (DataTable table in buscaEntidadePelosAtributos.Tables)
                {
                    foreach (DataRow row in table.Rows)
                    {

                        // Each listed row is loaded again by id, so this costs one query per
                        // entity on the same helper.
                        entidades.Add(GetEntidadePeloID(Convert.ToInt32(row["id"]), modelo, usuario, banco, helper));
                    }
                }
            }


            return entidades;

        }

        /// <summary>
        /// Busca em banco de dados temporário entidades com base nos modelos.  
        /// </summary>
        public static List<Entidade> RecuperarEntidadesPeloNomeDaTabela(List<EntidadeModelo> entidadesModelo, Usuario usuario,
            BancoTemporario banco)
        {
            List<Entidade> entidades = new List<Entidade>();

            foreach (var entidadeModelo in entidadesModelo)
            {
                entidades.AddRange(RecuperarEntidadesPeloNomeDaTabela(entidadeModelo, usuario, banco));
            }

            return entidades;
        }


		/// <summary>
		/// Recupera uma entidade do banco temporario com base no seu modelo.
		/// </summary>
		public static List<Entidade> RecuperarEntidadesPeloNomeDaTabela(EntidadeModelo entidadeModelo, Usuario usuario,
			BancoTemporario banco)
		{
			BancoTemporarioDAL dal = new BancoTemporarioDAL(banco);

			// First takes the model's first icon and throws when the model has none.
			return EntidadeHelper.CriarEntidadesBancoTemporario(
				entidadeModelo,
				usuario.UsuarioID, banco, dal.GetEntidadePeloNomeDoBanco(entidadeModelo),
				entidadeModelo.Icones.First()).ToList();
		}

        /// <summary>
        /// Recupera uma entidade do banco temporario com base no seu modelo e latitude longiutude
        /// </summary>
        public static List<Entidade> RecuperarEntidadesPeloNomeDaTabelaELatitudeELongitude(List<EntidadeModelo> entidadesModelo, Usuario usuario,
            BancoTemporario banco, Point topLeft, Point bottomRight)
        {
            List<Entidade> entidades = new List<Entidade>();

            BancoTemporarioDAL dal = new BancoTemporarioDAL(banco);
            foreach (var entidadeModelo in entidadesModelo)
            {
                entidades.AddRange(dal.RecuperarEntidadesPeloNomeDaTabelaELatitudeELongitude(entidadeModelo, usuario, banco, topLeft, bottomRight));
            }


            return entidades;
        }


        /// <summary>
        /// Recupera as ligações do banco temporario com base no seu modelo e latitude longiutude
        /// </summary>
        public static List<Ligacao> RecuperarLigacoesPeloNomeDaTabelaELatitudeELongitude(List<LigacaoModelo> ligacoesModelo, Usuario usuarioLogado,
            BancoTemporario bancoTemporario, Point topLeft, Point rightBottom, Modelo modelo)
        {
            DBHelper helper = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(bancoTemporario.Path));
            BancoTemporarioDAL dal = new BancoTemporarioDAL(helper);
            List<Ligacao> ligacoes = new List<Ligacao>();

            foreach (var ligacaoModelo in ligacoesModelo)
            {
                foreach (DataRow row in dal.RecuperarLigacoesPeloNomeDaTabelaELatitudeELongitude(ligacaoModelo, topLeft, rightBottom).Rows)
                {
                    // Both ends are loaded by id for every link row, so an entity on many links is
                    // read once per link.
                    Entidade eA = GetEntidadePeloID(Convert.ToInt32(row["entidadeaid"]), modelo, usuarioLogado, bancoTemporario, helper);
                    Entidade eB = GetEntidadePeloID(Convert.ToInt32(row["entidadebid"]), modelo, usuarioLogado, bancoTemporario, helper);

                    ligacoes.Add(LigacaoHelper.CriarLigacao(ligacaoModelo, eA, eB, usuarioLogado.UsuarioID, row));
                }
            }

            return ligacoes;
        }

		/// <summary>
		/// Insere entidade e seus anexos.
		/// </summary>
		public static void InserirEntidade(Entidade entidade, BancoTemporario banco, DBHelper helper)
        {
            // Order matters: the cbentidade row is written first, then face photos and
            // fingerprints, and the model-specific tables last. A failure stops the remaining
            // steps, and earlier writes are not rolled back here.
            try
            {
                InserirEntidadeNaCBEntidades(entidade, helper, banco);
                InserirFotoface(entidade, helper, banco);
                InserirDigital(entidade, helper, banco);
                InserirEntidadeNasTabelasEspecificas(entidade, helper, banco);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                // The bare rethrow keeps the original exception type and stack trace after the
                // message is logged.
                throw;
            }

        }

        /// <summary>
        /// Insere uma entidade em seu respectivo banco temporário a partir de seu respectivo modelo
        /// </summary>
        private static void InserirEntidadeNasTabelasEspecificas(Entidade entidade, DBHelper dbHelper, BancoTemporario banco)
        {
            try
            {
                using (BancoTemporarioDAL dal = new BancoTemporarioDAL(dbHelper))
                {
                    dal.InserirEntidadeNasTabelasEspecificas(entidade, banco);
                }
            }
            catch (Exception e)
            {
                // Wrapping in a new Exception keeps only the message; the original type, stack
                // trace and inner exception are lost.
                throw new Exception(e.Message);
            }
        }


        /// <summary>
        /// Insere uma entidade na tb 'cbentidade'
        /// </summary>
        public static int InserirEntidadeNaCBEntidades(Entidade entidade, DBHelper dbHelper, BancoTemporario banco)
        {
            try
            {
                using (BancoTemporarioDAL dal = new BancoTemporarioDAL(dbHelper))
                {
                    // The DAL's return value is passed through; a failure is wrapped the same way
                    // as above.
                    return dal.InserirEntidadeNaCBEntidades(entidade, banco);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        ///  Insere um fotoface em um banco temporário
        /// </summary>
        private static void InserirFotoface(FotoFace fotoface, DBHelper dbHelper)
        {
            try
            {
                BancoTemporarioDAL dal = new BancoTemporarioDAL(dbHelper);
                dal.InserirFotoface(fotoface);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
