/*
 * Filters the selected operation's imported phone-call and SMS links by the date, duration and
 * message rules picked in a filter dialog. For each link that passes, it also gathers the owner,
 * ERB and IMEI links that touch its first endpoint. The resulting entity and link lists go to the
 * tool named by the Ferramenta argument. Every branch appends to two local lists, entidades and
 * ligacoes, through EntidadeHelper and LigacaoHelper, reading links from OperacaoSelecionada. Call
 * links are scanned before SMS links. Only the Conjuntos tool demands a nonzero IdBanco on every
 * object, offering check-in or dropping the rest before passing the lists on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using _solrezo.Caseboard.Entities;
using Convert = System.Convert;

namespace _solrezo.Caseboard.UI.Analise
{
  public partial class AnaliseOperacoesTelefonicas
  {
    /// <summary>
    /// Runs the whole flow in one pass: license check, filter dialog, call scan, SMS scan, then
    /// dispatch on ferramenta; it returns nothing and reports results only by opening a window.
    /// </summary>
    private void FiltrarOperacaoTelefonica(Ferramenta ferramenta)
    {
      // Returns before any dialog appears when the license does not cover the chosen tool.
      if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
        return;

      var filtro = new FiltroOperacaoTelefonica();

      // A cancelled or closed dialog (false or null result) ends the method with nothing gathered
      // or shown.
      if (!filtro.ShowDialog().GetValueOrDefault()) return;

      var dataInicial    = filtro.DataInicial;
      var dataFinal      = filtro.DataFinal;
      var dataPrimeiroSMS = filtro.DataPrimeiroSMS;
      var dataUltimoSMS  = filtro.DataUltimoSMS;
      var duracao        = filtro.Operador;
      // An empty Duracao or Duracao2 becomes 0, and 0 is what the range test below treats as "not
      // set"; Convert.ToInt32 throws FormatException on text that is not an integer.
      var duracao0       = !string.IsNullOrEmpty(filtro.Duracao) ? Convert.ToInt32(filtro.Duracao) : 0;
      var duracao20      = !string.IsNullOrEmpty(filtro.Duracao2) ? Convert.ToInt32(filtro.Duracao2) : 0;
      var operadorsms    = filtro.OperadorSMS;
      var conteudo       = filtro.Conteudo;

      // Unset dates keep the default DateTime, which is never compared because every date test
      // first checks its source string.
      DateTime dtInicio = new DateTime();
      DateTime dtFim = new DateTime();

      if (!string.IsNullOrEmpty(dataInicial))
      {
        // DateTime.Parse uses the current culture and throws FormatException on text it cannot
        // read.
        dtInicio = DateTime.Parse(dataInicial);
      }

      if (!string.IsNullOrEmpty(dataFinal))
      {
        dtFim = DateTime.Parse(dataFinal);
      }

      DateTime dtPrimeiroSMS = new DateTime();
      DateTime dtUltimoSMS = new DateTime();

      if (!string.IsNullOrEmpty(dataPrimeiroSMS))
      {
        dtPrimeiroSMS = DateTime.Parse(dataPrimeiroSMS);
      }

      if (!string.IsNullOrEmpty(dataUltimoSMS))
      {
        dtUltimoSMS = DateTime.Parse(dataUltimoSMS);
      }

      var entidades = new List<Entidade>();

      var ligacoes = new List<Ligacao>();

      // Call links are picked by link model name and copied into a list once, so the loop works on
      // a fixed snapshot.
      var ligacoesImportadasTel = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloChamadaTelefonica.Nome).ToList();

      // The whole call loop depends on this flag: with it off, no call link, call endpoint or
      // related link from calls is gathered.
      if (filtro.EnviarChamadaTelefonica)
        foreach (var ligacao in ligacoesImportadasTel)
        {
          // The date comes back as text; when it is missing or empty the link passes every date
          // test below.
          var auxdatahoraTel = OperacoesTelefonicasHelper.GetAtributoDaLigacao(ligacao, "Data/Hora", "Chamada Telefônica");

          //FILTRO DE FAIXA DE DATAS
          if (!string.IsNullOrEmpty(dataInicial) && !string.IsNullOrEmpty(dataFinal))
          {
            // Each bound applies only when its string was filled in, and both are inclusive, e.g.
            // with 01/03 to 31/03 a call on 15/04 is skipped at the next line while one on 31/03
            // at midnight passes.
            if (!string.IsNullOrEmpty(auxdatahoraTel) && DateTime.Parse(auxdatahoraTel) < dtInicio) continue;
            if (!string.IsNullOrEmpty(auxdatahoraTel) && DateTime.Parse(auxdatahoraTel) > dtFim) continue;
          }
          else if (!string.IsNullOrEmpty(dataInicial))
          {
            if (!string.IsNullOrEmpty(auxdatahoraTel) && DateTime.Parse(auxdatahoraTel) < dtInicio) continue;
          }
          else if (!string.IsNullOrEmpty(dataFinal))
          {
            if (!string.IsNullOrEmpty(auxdatahoraTel) && DateTime.Parse(auxdatahoraTel) > dtFim) continue;
          }

          // The call's Duração attribute is converted to an integer and compared with the dialog
          // values.
          var auxduracaoTel = Convert.ToInt32(OperacoesTelefonicasHelper.GetAtributoDaLigacao(ligacao, "Duração", "Chamada Telefônica"));

          //FILTRO DE OPERADORES DE DURAÇÃO
          if (duracao0 > 0 && duracao20 > 0)
          {
            // When both durations are above zero the operator is ignored and the range is
            // inclusive: with 10 and 60, calls of 10 and 60 are kept and 61 is skipped.
            if (auxduracaoTel < duracao0 || auxduracaoTel > duracao20) continue;
          }
          else
          {
            // The operator is matched against the label for the current language, so it only
            // matches if the dialog returned that same localized text; e.g. Maior_que with 30
            // skips 30 and keeps 31.
            if (duracao == Languages.Lang.Label("Maior_que"))
            {
              if (auxduracaoTel <= duracao0) continue;
            }
            else if (duracao == Languages.Lang.Label("Menor_que"))
            {
              if (auxduracaoTel >= duracao0) continue;
            }
            else if (duracao == Languages.Lang.Label("Maior_ou_igual_a"))
            {
              if (auxduracaoTel < duracao0) continue;
            }
            else if (duracao == Languages.Lang.Label("Menor_ou_igual_a"))
            {
              if (auxduracaoTel > duracao0) continue;
            }
            else if (duracao == Languages.Lang.Label("Igual_a") && auxduracaoTel != duracao0)
            {
              // An operator matching none of these labels applies no duration filter.
              continue;
            }
          }

          var telefonea = ligacao.EntidadeA;
          var telefoneb = ligacao.EntidadeB;

          // The helper's return value replaces each endpoint reference, so the IdBanco comparisons
          // that follow use the entity it returns.
          telefonea = EntidadeHelper.AdicionarEntidadeNaLista(entidades, telefonea);
          telefoneb = EntidadeHelper.AdicionarEntidadeNaLista(entidades, telefoneb);

          // INCLUIR LIGAÇÃO COM PROPRIETÁRIO DETECTADO PF
          if (filtro.EnviarPessoaFisica)
          {
            // Only owner links with telefonea at either end are selected, not those of telefoneb;
            // the query is lazy and is re-run each time it is enumerated below.
            var ligacoesp = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome && (x.EntidadeA.IdBanco == telefonea.IdBanco || x.EntidadeB.IdBanco == telefonea.IdBanco));

            // Of the four projections, the first two exclude telefonea and test the model of
            // EntidadeA, the last two exclude telefoneb and test the model of EntidadeB, each
            // selecting the end named in its Select.
            var pfa = ligacoesp.Where(x => x.EntidadeA.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome).Select(ent => ent.EntidadeA);

            var pfa2 = ligacoesp.Where(x => x.EntidadeB.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome).Select(ent => ent.EntidadeB);

            var pfa3 = ligacoesp.Where(x => x.EntidadeA.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome).Select(ent => ent.EntidadeA);

            var pfa4 = ligacoesp.Where(x => x.EntidadeB.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome).Select(ent => ent.EntidadeB);

            // Union drops repeated entities using Entidade's own equality before they reach the
            // helper.
            var pf = pfa.Union(pfa2);

            var pf2 = pfa3.Union(pfa4);

            foreach (var p in pf)
            {
              EntidadeHelper.AdicionarEntidadeNaLista(entidades, p);
            }

            foreach (var p in pf2)
            {
              EntidadeHelper.AdicionarEntidadeNaLista(entidades, p);
            }

            // Every owner link touching telefonea is merged and added, whatever the model of its
            // other end; the model test above only decides which entities were added separately,
            // and they are in entidades before the merge runs.
            foreach (var lig in ligacoesp)
            {
              MesclarEntidadesNasLigacoes(lig, entidades);

              LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, lig);
            }
          }

          if (filtro.EnviarPessoaJuridica)
          {
            // Same pattern as the PF block, with the PJ entity model in the projections.
            var ligacoesc = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome && (x.EntidadeA.IdBanco == telefonea.IdBanco || x.EntidadeB.IdBanco == telefonea.IdBanco));

            var pja = ligacoesc.Where(x => x.EntidadeA.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome).Select(ent => ent.EntidadeA);

            var pja2 = ligacoesc.Where(x => x.EntidadeB.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome).Select(ent => ent.EntidadeB);

            var pja3 = ligacoesc.Where(x => x.EntidadeA.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome).Select(ent => ent.EntidadeA);

            var pja4 = ligacoesc.Where(x => x.EntidadeB.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome).Select(ent => ent.EntidadeB);

            var pj = pja.Union(pja2);

            var pj2 = pja3.Union(pja4);

            foreach (var p in pj)
            {
              EntidadeHelper.AdicionarEntidadeNaLista(entidades, p);
            }

            foreach (var p in pj2)
            {
              EntidadeHelper.AdicionarEntidadeNaLista(entidades, p);
            }

            foreach (var lig in ligacoesc)
            {
              MesclarEntidadesNasLigacoes(lig, entidades);

              LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, lig);
            }
          }

          // INCLUIR LIGAÇÃO COM VERIFICAÇÃO DE ERB
          if (filtro.EnviarERB)
          {
            // Same pattern again, using links of the ERB-use model and entities of the ERB model.
            var ligacoesb = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoERB.Nome && (x.EntidadeA.IdBanco == telefonea.IdBanco || x.EntidadeB.IdBanco == telefonea.IdBanco));

            var erba = ligacoesb.Where(x => x.EntidadeA.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(ent => ent.EntidadeA);

            var erba2 = ligacoesb.Where(x => x.EntidadeB.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(ent => ent.EntidadeB);

            var erba5 = ligacoesb.Where(x => x.EntidadeA.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(ent => ent.EntidadeA);
            var erba4 = ligacoesb.Where(x => x.EntidadeB.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(ent => ent.EntidadeB);

            var erb = erba.Union(erba2);
            var erb2 = erba5.Union(erba4);

            foreach (var e in erb)
            {
              EntidadeHelper.AdicionarEntidadeNaLista(entidades, e);
            }

            foreach (var e in erb2)
            {
              EntidadeHelper.AdicionarEntidadeNaLista(entidades, e);
            }

            foreach (var lig in ligacoesb)
            {
              MesclarEntidadesNasLigacoes(lig, entidades);

              LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, lig);
            }
          }

          // INCLUIR LIGAÇÃO COM VERIFICAÇÃO DE IMEI
          if (filtro.EnviarIMEI)
          {
            // Same pattern for links of the IMEI-use model and entities of the IMEI model.
            var ligacoesd = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoIMEI.Nome && (x.EntidadeA.IdBanco == telefonea.IdBanco || x.EntidadeB.IdBanco == telefonea.IdBanco));

            var imeia = ligacoesd.Where(x => x.EntidadeA.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome).Select(ent => ent.EntidadeA);

            var imeia2 = ligacoesd.Where(x => x.EntidadeB.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome).Select(ent => ent.EntidadeB);

            var imeia5 = ligacoesd.Where(x => x.EntidadeA.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome).Select(ent => ent.EntidadeA);
            var imeia4 = ligacoesd.Where(x => x.EntidadeB.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome).Select(ent => ent.EntidadeB);

            var imei = imeia.Union(imeia2);
            var imei2 = imeia5.Union(imeia4);

            foreach (var i in imei)
            {
              EntidadeHelper.AdicionarEntidadeNaLista(entidades, i);
            }

            foreach (var i in imei2)
            {
              EntidadeHelper.AdicionarEntidadeNaLista(entidades, i);
            }

            foreach (var lig in ligacoesd)
            {
              MesclarEntidadesNasLigacoes(lig, entidades);

              LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, lig);
            }
          }

          if (filtro.EnviarChamadaTelefonica)
          {
            // The call link itself is added after all its related links.
            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacao);
          }
        }

      // Unlike the call scan, this loop is not gated by EnviarSMS: endpoints and related links are
      // gathered for each SMS that passes the filters, and only the SMS link itself depends on the
      // flag.
      var ligacoesImportadasSMS = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloSMS.Nome).ToList();

      foreach (var ligacao in ligacoesImportadasSMS)
      {
        // SMS dates come from the Data de Envio attribute and are bounded by their own pair of
        // dialog dates, independent of the call range.
        var auxdatahoraSMS = OperacoesTelefonicasHelper.GetAtributoDaLigacao(ligacao, "Data de Envio", "SMS");

        //FILTRO DE FAIXA DE DATAS
        if (!string.IsNullOrEmpty(dataPrimeiroSMS) && !string.IsNullOrEmpty(dataUltimoSMS))
        {
          // Same inclusive bound rules as for calls; an SMS without a send date passes.
          if (!string.IsNullOrEmpty(auxdatahoraSMS) && DateTime.Parse(auxdatahoraSMS) < dtPrimeiroSMS) continue;
          if (!string.IsNullOrEmpty(auxdatahoraSMS) && DateTime.Parse(auxdatahoraSMS) > dtUltimoSMS) continue;
        }
        else if (!string.IsNullOrEmpty(dataPrimeiroSMS))
        {
            if (!string.IsNullOrEmpty(auxdatahoraSMS) && DateTime.Parse(auxdatahoraSMS) < dtPrimeiroSMS) continue;
        }
        else if (!string.IsNullOrEmpty(dataUltimoSMS))
        {
            if (!string.IsNullOrEmpty(auxdatahoraSMS) && DateTime.Parse(auxdatahoraSMS) > dtUltimoSMS) continue;
        }

        // The message text is read once and tested by the content operator below.
        var auxmensagemSMS = OperacoesTelefonicasHelper.GetAtributoDaLigacao(ligacao, "Mensagem", "SMS");

        //FILTRO DE OPERADORES DE CONTEÚDO
        if (!string.IsNullOrEmpty(conteudo))
        {
          // The content filter runs only when conteudo is non-empty, so Esta_vazio and
          // Nao_esta_vazio are only reached when some content was typed; an unmatched operator
          // filters nothing.
          if (operadorsms == Languages.Lang.Label("Igual_a"))
          {
            if (auxmensagemSMS != conteudo) continue;
          }
          else if (operadorsms == Languages.Lang.Label("Diferente_de"))
          {
            if (auxmensagemSMS == conteudo) continue;
          }
          else if (operadorsms == Languages.Lang.Label("Contem"))
          {
            // Contains is a case-sensitive ordinal match, e.g. content "pix" does not match a
            // message with "PIX".
            if (!auxmensagemSMS.Contains(conteudo)) continue;
          }
          else if (operadorsms == Languages.Lang.Label("Nao_contem"))
          {
            if (auxmensagemSMS.Contains(conteudo)) continue;
          }
          else if (operadorsms == Languages.Lang.Label("Comeca_com"))
          {
            // StartsWith and EndsWith with a single string argument compare using the current
            // culture.
            if (!auxmensagemSMS.StartsWith(conteudo)) continue;
          }
          else if (operadorsms == Languages.Lang.Label("Nao_comeca_com"))
          {
            if (auxmensagemSMS.StartsWith(conteudo)) continue;
          }
          else if (operadorsms == Languages.Lang.Label("Esta_vazio"))
          {
            if (!string.IsNullOrEmpty(auxmensagemSMS)) continue;
          }
          else if (operadorsms == Languages.Lang.Label("Nao_esta_vazio"))
          {
            if (string.IsNullOrEmpty(auxmensagemSMS)) continue;
          }
          else if (operadorsms == Languages.Lang.Label("Termina_com"))
          {
            if (!auxmensagemSMS.EndsWith(conteudo)) continue;
          }
          else if (operadorsms == Languages.Lang.Label("Nao_termina_com"))
          {
            if (auxmensagemSMS.EndsWith(conteudo)) continue;
          }
        }

        var telefonea = ligacao.EntidadeA;
        var telefoneb = ligacao.EntidadeB;

        // Endpoints are registered exactly as in the call loop, and the returned references drive
        // the related-link queries.
        telefonea = EntidadeHelper.AdicionarEntidadeNaLista(entidades, telefonea);
        telefoneb = EntidadeHelper.AdicionarEntidadeNaLista(entidades, telefoneb);

        // INCLUIR LIGAÇÃO COM PROPRIETÁRIO DETECTADO PF
        if (filtro.EnviarPessoaFisica)
        {
          // Related-link gathering repeats the call loop's PF, PJ, ERB and IMEI blocks unchanged,
          // now keyed to the SMS endpoints.
          var ligacoesp = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome && (x.EntidadeA.IdBanco == telefonea.IdBanco || x.EntidadeB.IdBanco == telefonea.IdBanco));

          var pfa = ligacoesp.Where(x => x.EntidadeA.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome).Select(ent => ent.EntidadeA);

          var pfa2 = ligacoesp.Where(x => x.EntidadeB.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome).Select(ent => ent.EntidadeB);

          var pfa3 = ligacoesp.Where(x => x.EntidadeA.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome).Select(ent => ent.EntidadeA);

          var pfa4 = ligacoesp.Where(x => x.EntidadeB.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome).Select(ent => ent.EntidadeB);

          var pf = pfa.Union(pfa2);

          var pf2 = pfa3.Union(pfa4);

          foreach (var p in pf)
          {
            EntidadeHelper.AdicionarEntidadeNaLista(entidades, p);
          }

          foreach (var p in pf2)
          {
            EntidadeHelper.AdicionarEntidadeNaLista(entidades, p);
          }

          foreach (var lig in ligacoesp)
          {
            MesclarEntidadesNasLigacoes(lig, entidades);

            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, lig);
          }
        }

        if (filtro.EnviarPessoaJuridica)
        {
          var ligacoesc = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome && (x.EntidadeA.IdBanco == telefonea.IdBanco || x.EntidadeB.IdBanco == telefonea.IdBanco));

          var pja = ligacoesc.Where(x => x.EntidadeA.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome).Select(ent => ent.EntidadeA);

          var pja2 = ligacoesc.Where(x => x.EntidadeB.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome).Select(ent => ent.EntidadeB);

          var pja3 = ligacoesc.Where(x => x.EntidadeA.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome).Select(ent => ent.EntidadeA);

          var pja4 = ligacoesc.Where(x => x.EntidadeB.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome).Select(ent => ent.EntidadeB);

          var pj = pja.Union(pja2);

          var pj2 = pja3.Union(pja4);

          foreach (var p in pj)
          {
            EntidadeHelper.AdicionarEntidadeNaLista(entidades, p);
          }

          foreach (var p in pj2)
          {
            EntidadeHelper.AdicionarEntidadeNaLista(entidades, p);
          }

          foreach (var lig in ligacoesc)
          {
            MesclarEntidadesNasLigacoes(lig, entidades);

            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, lig);
          }
        }

        // INCLUIR LIGAÇÃO COM VERIFICAÇÃO DE ERB
        if (filtro.EnviarERB)
        {
          var ligacoesb = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoERB.Nome && (x.EntidadeA.IdBanco == telefonea.IdBanco || x.EntidadeB.IdBanco == telefonea.IdBanco));

          var erba = ligacoesb.Where(x => x.EntidadeA.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(ent => ent.EntidadeA);

          var erba2 = ligacoesb.Where(x => x.EntidadeB.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(ent => ent.EntidadeB);

          var erba5 = ligacoesb.Where(x => x.EntidadeA.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(ent => ent.EntidadeA);
          var erba4 = ligacoesb.Where(x => x.EntidadeB.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(ent => ent.EntidadeB);

          var erb = erba.Union(erba2);
          var erb2 = erba5.Union(erba4);

          foreach (var e in erb)
          {
            EntidadeHelper.AdicionarEntidadeNaLista(entidades, e);
          }

          foreach (var e in erb2)
          {
            EntidadeHelper.AdicionarEntidadeNaLista(entidades, e);
          }

          foreach (var lig in ligacoesb)
          {
            MesclarEntidadesNasLigacoes(lig, entidades);

            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, lig);
          }
        }

        // INCLUIR LIGAÇÃO COM VERIFICAÇÃO DE IMEI
        if (filtro.EnviarIMEI)
        {
          var ligacoesd = OperacaoSelecionada.LigacoesImportadas.Where(x => x.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoIMEI.Nome && (x.EntidadeA.IdBanco == telefonea.IdBanco || x.EntidadeB.IdBanco == telefonea.IdBanco));

          var imeia = ligacoesd.Where(x => x.EntidadeA.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome).Select(ent => ent.EntidadeA);

          var imeia2 = ligacoesd.Where(x => x.EntidadeB.IdBanco != telefonea.IdBanco && x.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome).Select(ent => ent.EntidadeB);

          var imeia5 = ligacoesd.Where(x => x.EntidadeA.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome).Select(ent => ent.EntidadeA);
          var imeia4 = ligacoesd.Where(x => x.EntidadeB.IdBanco != telefoneb.IdBanco && x.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome).Select(ent => ent.EntidadeB);

          var imei = imeia.Union(imeia2);
          var imei2 = imeia5.Union(imeia4);

          foreach (var i in imei)
          {
            EntidadeHelper.AdicionarEntidadeNaLista(entidades, i);
          }

          foreach (var i in imei2)
          {
            EntidadeHelper.AdicionarEntidadeNaLista(entidades, i);
          }

          foreach (var lig in ligacoesd)
          {
            MesclarEntidadesNasLigacoes(lig, entidades);

            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, lig);
          }
        }

        if (filtro.EnviarSMS)
        {
          // Adds the SMS link only when requested; its endpoints and related links were added
          // above either way.
          LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacao);
        }
      }

      // A Ferramenta value not listed here opens nothing, and the gathered lists are discarded.
      switch (ferramenta)
      {
        case Ferramenta.AnaliseDeVinculos:
          // Opens without blocking; this method returns while the window stays open.
          var janelaAnaliseDeVinculos = new AnaliseDeVinculos(entidades, ligacoes);
          janelaAnaliseDeVinculos.Show();
          break;

        case Ferramenta.Conjuntos:
          List<Entidade> entidadesSemIdBanco;
          List<Ligacao> ligacoesSemIdBanco;

          // An IdBanco of 0 marks an object this code treats as not yet stored, which the
          // Conjuntos tool does not accept.
          entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
          ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

          var existeOjetosSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();

          // Repeats the options dialog until the user cancels, chooses to ignore, or a check-in
          // leaves no zero-IdBanco object; confirming with neither option checked shows the dialog
          // again.
          while (existeOjetosSemIdBanco)
          {
            var opcoes = new OpcoesDeCheckinOjetosSemIdBanco();

            // Cancelling stops the loop, and the objects still without IdBanco are dropped below.
            if (!opcoes.ShowDialog().GetValueOrDefault())
            {
              existeOjetosSemIdBanco = false;
            }
            else if (opcoes.rbIgnorarObjetosSemIdBanco.IsChecked.GetValueOrDefault())
            {
              existeOjetosSemIdBanco = false;
            }
            else if (opcoes.rbRealizarCheckin.IsChecked.GetValueOrDefault())
            {
              // Without a logged-in user the method returns at once, and no set window is opened.
              if (!App.VerificaSeUsuarioEstaLogado())
                return;

              // Check-in is shown modally with only the zero-IdBanco objects and AnaliseDeVinculos
              // as its tool value.
              var checkin = new Checkin(entidadesSemIdBanco, ligacoesSemIdBanco, Ferramenta.AnaliseDeVinculos, null, false)
              {
                Owner = this
              };
              checkin.ShowDialog();

              // Copies IdBanco back from the check-in result by matching HashDiscriminadores; a
              // link with no match keeps its current value, so one found with IdBanco 42 gets 42
              // and others keep 0.
              foreach (var ligacao in ligacoes)
              {
                ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig =>
                  lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;
              }

              // Entities are recounted by their current IdBanco, but this method copies values
              // back to links only.
              entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
              ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

              existeOjetosSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
            }
          }

          // Whatever still has IdBanco 0 after the loop is removed before the lists are passed on.
          foreach (var entidade in entidadesSemIdBanco)
          {
            entidades.Remove(entidade);
          }

          foreach (var ligacao in ligacoesSemIdBanco)
          {
            ligacoes.Remove(ligacao);
          }

          var adicionarDados = new AdicionarDadosNoConjunto(entidades, ligacoes)
          {
            Owner = this
          };
          // Shown modally, so the method finishes only after this window closes.
          adicionarDados.ShowDialog();
          break;

        case Ferramenta.Mapa:
          // The map window receives null as its first argument, followed by the two lists.
          var janelaMapa = new MapaMain(null, entidades, ligacoes);
          janelaMapa.Show();
          break;

        case Ferramenta.Grafico:
          // The chart and temporal-pattern windows receive both lists and open without blocking.
          var janelaGrafico = new GraficoMain(entidades, ligacoes);
          janelaGrafico.Show();
          break;

        case Ferramenta.PadroesTemporais:
          var janelaPadroesTemporais = new PadroesTemporais(entidades, ligacoes);
          janelaPadroesTemporais.Show();
          break;
      }
    }
  }
}
