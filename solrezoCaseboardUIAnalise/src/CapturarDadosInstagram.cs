/*
 * Builds a PerfilInstagram for one Instagram user, starting with the profile fields. For a public
 * profile it then adds posts, followers, accounts followed, stories and highlights, and downloads
 * images and videos depending on two flags. CapturarDados is the entry point. It stores the window
 * reference, the media folder and the flags in fields, and the private steps read them later, so
 * it must run first. InstaApi is never assigned in this class, so the caller prepares it
 * beforehand. Work runs asynchronously, so every read or write of window controls goes through
 * Application.Current.Dispatcher.Invoke. Failures appear as message boxes and a null result.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using InstagramApiSharp;
using InstagramApiSharp.API;
using InstagramApiSharp.Classes;
using InstagramApiSharp.Classes.Models;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Holds per-capture state in fields: the window, the media folder and the download flags. One
    /// instance serves one capture at a time, because each call to CapturarDados overwrites that
    /// state.
    /// </summary>
    public class CapturarDadosInstagram
    {
        /// <summary>
        /// Window whose status label, progress bar, duration and date text boxes, filtroPorData
        /// flag and folder path are read throughout the capture. It is replaced only when
        /// CapturarDados receives a non-null argument.
        /// </summary>
        CapturarDados _CapturarDados;
        /// <summary>
        /// Library client used for profile, media, comment, liker, follower, story and highlight
        /// requests. Nothing here sets it, so a missing instance makes the first request fail, and
        /// CapturarDados reports that failure in a message box.
        /// </summary>
        public IInstaApi InstaApi;
        /// <summary>
        /// Folder copied from the window. It becomes the Path of every MidiaInstagram and the
        /// destination folder for DownloadMidia.
        /// </summary>
        private string pathPastaInstagram;
        /// <summary>
        /// Does no setup; all state arrives through CapturarDados.
        /// </summary>
        public CapturarDadosInstagram()
        {
        }

        /// <summary>
        /// Both flags are set again on every CapturarDados call. Images are downloaded only when
        /// _capturarImagens is true, and videos only when _capturarVideos is true.
        /// </summary>
        private bool _capturarImagens { get; set; }
        private bool _capturarVideos { get; set; }

        #region CapturarDados
        /// <summary>
        /// Runs the capture steps strictly one after another, each awaited: profile, posts,
        /// followers, following, stories, highlights. A private profile returns with only the
        /// profile fields filled. Any exception from any step discards everything gathered so far
        /// and returns null after showing a message.
        /// </summary>
        public async System.Threading.Tasks.Task<PerfilInstagram> CapturarDados(string username, CapturarDados capturarDados, bool imagens, bool videos)
        {
            try
            {
                // Invoke runs synchronously on the UI thread, so the fields and labels are set
                // before the profile request starts.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // A null argument keeps the window and folder from an earlier call.
                    if (capturarDados != null)
                    {
                        _CapturarDados = capturarDados;
                        pathPastaInstagram = _CapturarDados.pathPastaInstagram;
                    }
                    
                    _capturarImagens = imagens;
                    _capturarVideos = videos;

                    _CapturarDados.lblStatus.Content = "";
                    _CapturarDados.lblStatus.Content = Lang.Message("Instagram_P0_Capturando_dados_do_perfil", username);
                    capturarDados.ucProgressBar.tbLabel.Text = Lang.Message("Instagram_P0_Capturando_dados_do_perfil", username);
                });

                // Returns null when the user is not found or the request fails, and shows its own
                // message in that case. The null is then returned unchanged, with no further
                // steps.
                PerfilInstagram novoPerfil = await CapturarPerfil(username);

                if(novoPerfil != null)
                {
                    // Posts, followers, stories and highlights are gathered only for public
                    // profiles; a private one keeps just the fields set by CapturarPerfil.
                    if(!novoPerfil.Privado)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            _CapturarDados.lblStatus.Content = Lang.Message("Instagram_P0_Capturando_publicacoes", username);
                            _CapturarDados.ucProgressBar.tbLabel.Text = Lang.Message("Instagram_P0_Capturando_publicacoes", username);
                        });
                        // The post count from the profile, kept as a string, becomes the page size
                        // of the single post query.
                        await CapturarPublicacao(novoPerfil, novoPerfil.NumeroPublicacoes);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            _CapturarDados.ucProgressBar.tbLabel.Text = Lang.Message("Instagram_P0_Capturando_seguidores", username);
                            _CapturarDados.lblStatus.Content = Lang.Message("Instagram_P0_Capturando_seguidores", username);
                        });
                        await CapturarSeguidores(novoPerfil);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            _CapturarDados.ucProgressBar.tbLabel.Text = Lang.Message("Instagram_P0_Capturando_seguindo", username);
                            _CapturarDados.lblStatus.Content = Lang.Message("Instagram_P0_Capturando_seguindo", username);
                        });
                        await CapturarSeguindo(novoPerfil);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            _CapturarDados.ucProgressBar.tbLabel.Text = Lang.Message("Instagram_P0_Capturando_stories", username);
                            _CapturarDados.lblStatus.Content = Lang.Message("Instagram_P0_Capturando_stories", username);
                        });
                        await CapturarStories(novoPerfil);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            _CapturarDados.ucProgressBar.tbLabel.Text = Lang.Message("Instagram_P0_Capturando_destaques", username);
                            _CapturarDados.lblStatus.Content = Lang.Message("Instagram_P0_Capturando_destaques", username);
                        });
                        await CapturarDestaques(novoPerfil);
                    }
                }
                return novoPerfil;
            }
            catch (Exception e)
            {
                // Newtonsoft reports this message when a response body starts with '<' instead of
                // JSON. Such a failure, for example from the post query, is shown as the query
                // limit being exceeded.
                if (e.Message.Contains("Unexpected character encountered while parsing value: <. Path '', line 0, position 0."))
                {
                    CbMessageBox.Show(Lang.Message("Limite_de_consultas_excedido"), MessageBoxImagem.Aviso);
                }
                else
                {
                    CbMessageBox.Show(e.Message, MessageBoxImagem.Erro);
                }
                // Any failure ends the whole capture with null, even if earlier steps succeeded.
                return null;
            }
        }
        #endregion

        #region CapturarPerfil
        private async System.Threading.Tasks.Task<PerfilInstagram> CapturarPerfil(string userName)
        {
            PerfilInstagram novoPerfil = new PerfilInstagram();
            userName = userName.Replace("@", "");

            var getUser = await InstaApi.UserProcessor.GetUserInfoByUsernameAsync(userName);

            IResult<InstaUserInfo> dadosUsuario = getUser;
            if (dadosUsuario.Succeeded)
            {
                novoPerfil.InstagramID = dadosUsuario.Value.Pk.ToString();
                novoPerfil.Privado = dadosUsuario.Value.IsPrivate;
                novoPerfil.Alvo = true;
                novoPerfil.Nome = dadosUsuario.Value.FullName;
                novoPerfil.Usuario = dadosUsuario.Value.Username;
                novoPerfil.Biografia = dadosUsuario.Value.Biography;
                novoPerfil.Email = dadosUsuario.Value.PublicEmail;
                novoPerfil.LinkExterno = dadosUsuario.Value.ExternalUrl;
                novoPerfil.LinkComTema = dadosUsuario.Value.ExternalLynxUrl;
                novoPerfil.NumeroSeguidores = (int)dadosUsuario.Value.FollowerCount;
                novoPerfil.NumeroSeguindo = (int)dadosUsuario.Value.FollowingCount;
                novoPerfil.UrlFotoPerfil = dadosUsuario.Value.ProfilePicUrl;
                // DownloadImage returns null on any failure, so FotoPerfil may be null while
                // UrlFotoPerfil is set.
                novoPerfil.FotoPerfil = DownloadImage(novoPerfil.UrlFotoPerfil);
                novoPerfil.Localizacao = dadosUsuario.Value.CityName;
                // Stored as text; CapturarPublicacao later uses it as the page size.
                novoPerfil.NumeroPublicacoes = dadosUsuario.Value.MediaCount.ToString();
                novoPerfil.Telefone = dadosUsuario.Value.PublicPhoneNumber;
                
                // The public phone falls back to the contact phone when it is null or empty.
                if (string.IsNullOrEmpty(novoPerfil.Telefone))
                {
                    novoPerfil.Telefone = dadosUsuario.Value.ContactPhoneNumber;
                }
            }
            else
            {
                // A message containing "not found" gets the localized "user not found" text. Any
                // other failure shows the library's own message. Both paths return null.
                if (dadosUsuario.Info.Message.Contains("not found"))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CbMessageBox.Show(Lang.Message("Usuario_P0_nao_encontrado", "'"+ userName + "'"), MessageBoxImagem.Aviso);
                    });
                }
                else {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CbMessageBox.Show(dadosUsuario.Info.Message, MessageBoxImagem.Aviso);
                    });
                }
                return null;
            }
            return novoPerfil;
        }
        #endregion

        #region CapturarPublicacao
        /// <summary>
        /// Works in two stages. First, one GraphQL request lists post IDs, optionally filtered by
        /// date. Second, the library fetches full media for all those IDs at once. Each returned
        /// item becomes a PublicacaoInstagram with its media, comments, tagged users, likers,
        /// caption mentions and hashtags, and is appended to novoPerfil.Publicacoes.
        /// </summary>
        private async System.Threading.Tasks.Task CapturarPublicacao(PerfilInstagram novoPerfil, string quantidePublicacoes)
        {
            string InstagramID = novoPerfil.InstagramID.ToString();
            string caracter26 = "\"";
            string count = quantidePublicacoes;

            // Example: InstagramID "123" and count "40" give "id":"123","first":40,"after":null.
            // The count is left unquoted, so it is sent as a number. The braces are added when the
            // URL is built.
            string VariableData = caracter26 + "id" + caracter26 + ":" + caracter26 + InstagramID + caracter26 + "," + caracter26 + "first" + caracter26 + ":" + count + "," + caracter26 + "after" + caracter26 + ":null";


            WebClient client = new WebClient();
            // Uses the application's configured proxy, as do DownloadImage and DownloadMidia.
            client.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();

            // Runs synchronously inside the async method and is made only once, so only the posts
            // in this one response are considered. A non-JSON reply throws here, and the caller
            // reports it.
            dynamic perfilPublicacoes = JsonConvert.DeserializeObject<object>(client.DownloadString("https://instagram.com/graphql/query/?query_id=17888483320059182&variables={" + VariableData + "}"));

            // Reads data.user.edge_owner_to_timeline_media.edges. With zero edges, no posts are
            // added and no message is shown.
            dynamic getEdges = perfilPublicacoes["data"]["user"]["edge_owner_to_timeline_media"]["edges"];
            if (((JContainer)getEdges).Count > 0)
            {
                List<string> ListaPublicacoesIds = new List<string>();
                // The window's date-filter option decides whether the IDs pass through
                // FiltraPublicacoesInstagramPorData or are all taken as listed.
                if (_CapturarDados.filtroPorData)
                {
                    ListaPublicacoesIds =  FiltraPublicacoesInstagramPorData(getEdges);
                }
                else
                {
                    foreach (dynamic getNode in getEdges)
                    {
                        string novoID = getNode["node"]["id"];
                        ListaPublicacoesIds.Add(novoID);
                    }
                }

                     
                // All IDs go in one call. If it does not succeed, the method ends without adding
                // posts or showing a message.
                var resultInfo = await InstaApi.MediaProcessor.GetMediaByIdsAsync(ListaPublicacoesIds.ToArray());
                if (resultInfo.Succeeded)
                {
                    foreach (var mediaItem in resultInfo.Value)
                    {
                        PublicacaoInstagram novaPublicacao = new PublicacaoInstagram();
                        novaPublicacao.IDInstagram = mediaItem.User.Pk.ToString();
                        novaPublicacao.IDPublicacao = mediaItem.Pk;
                        novaPublicacao.Descricao = mediaItem.Caption?.Text;
                        novaPublicacao.Usuario = mediaItem.User.UserName;
                        novaPublicacao.Localizacao = mediaItem.Location?.Name;
                        novaPublicacao.DataPublicacao = mediaItem.TakenAt;
                        novaPublicacao.NumeroLikes = mediaItem.LikesCount;

                        MidiaInstagram midia = new MidiaInstagram();
                        midia.IDMidia = mediaItem.Pk;
                        midia.IDPublicacao = novaPublicacao.IDPublicacao;
                        midia.IDInstagram = mediaItem.User.Pk.ToString();
                        midia.Usuario = mediaItem.User.UserName;
                        midia.Path = pathPastaInstagram;

                        // The type is chosen by comparing the enum name as text. Image and Video
                        // add one MidiaInstagram, Carousel adds one per item, and any other type
                        // leaves the post with no media.
                        if (mediaItem.MediaType.ToString() == "Image")
                        {
                            novaPublicacao.TipoDePublicacao = TipoPublicacao.Imagem.ToString();
                            novaPublicacao.TipoDeMidia = "Imagem";

                            // Only the first entry of Images is used. Post images are kept in
                            // memory in ByteMidia, while videos are written to disk by
                            // DownloadMidia.
                            midia.UrlMidia = mediaItem.Images?[0].Uri;
                            midia.Tipo = "Image";
                            if (_capturarImagens)
                            {
                                midia.ByteMidia = DownloadImage(mediaItem.Images?[0].Uri);
                            }
                            
                            novaPublicacao.Midias.Add(midia);
                        }
                        else if (mediaItem.MediaType.ToString() == "Video")
                        {
                            midia.UrlMidia = mediaItem.Videos?[0].Uri;
                            midia.Tipo = "Video";
                            // Durations strictly between 1 and 65 seconds are labelled Reels,
                            // everything else Video. For example, 30 gives Reels, while 65 or 1
                            // gives Video.
                            if (mediaItem.VideoDuration > 1 && mediaItem.VideoDuration < 65)
                            {
                                novaPublicacao.TipoDePublicacao = TipoPublicacao.Reels.ToString(); 
                            }
                            else
                            {
                                novaPublicacao.TipoDePublicacao = TipoPublicacao.Video.ToString();
                            }
                            
                            novaPublicacao.TipoDeMidia = "Vídeo";
                            if (_capturarVideos)
                            {
                                // The text box belongs to the UI thread, so it is read through
                                // Invoke.
                                string textoDuracao = Application.Current.Dispatcher.Invoke(() => _CapturarDados.txtDuracao.Text);
                                if(!string.IsNullOrEmpty(textoDuracao))
                                {
                                    // The box holds minutes and is converted to seconds: "2" gives
                                    // 120, so a 90 s video is downloaded and a 150 s one is not.
                                    // Text that is not a number throws, ending the capture. An
                                    // empty box downloads every video.
                                    var novoTime = Convert.ToDouble(textoDuracao)*60;
                                    if (mediaItem.VideoDuration <= novoTime)
                                    {
                                        // The file is saved on disk; midia.ByteMidia stays null
                                        // for videos.
                                        DownloadMidia(novoPerfil, midia.UrlMidia, midia.Tipo, pathPastaInstagram, novaPublicacao.DataPublicacao);
                                    }
                                }
                                else
                                {
                                    DownloadMidia(novoPerfil, midia.UrlMidia, midia.Tipo, pathPastaInstagram, novaPublicacao.DataPublicacao);
                                }
                            }

                            novaPublicacao.Midias.Add(midia);
                        }
                        else if (mediaItem.MediaType.ToString() == "Carousel")
                        {
                            novaPublicacao.TipoDePublicacao = TipoPublicacao.Imagem.ToString();
                            novaPublicacao.TipoDeMidia = "Imagem";
                            // Each carousel item becomes a media entry with the post's Pk as
                            // IDMidia and type Image, taken from the item's first Images entry.
                            foreach (InstaCarouselItem item in mediaItem.Carousel)
                            {
                                MidiaInstagram midiaCarousel = new MidiaInstagram();
                                midiaCarousel.IDMidia = mediaItem.Pk;
                                midiaCarousel.IDPublicacao = novaPublicacao.IDPublicacao;
                                midiaCarousel.IDInstagram = mediaItem.User.Pk.ToString();
                                midiaCarousel.Usuario = mediaItem.User.UserName;
                                midiaCarousel.Path = pathPastaInstagram;
                                midiaCarousel.UrlMidia = item.Images?[0].Uri;
                                midiaCarousel.Tipo = "Image";
                                if (_capturarImagens)
                                {
                                    midiaCarousel.ByteMidia = DownloadImage(item.Images?[0].Uri);
                                }
                                   
                                novaPublicacao.Midias.Add(midiaCarousel);
                            }
                        }

                        // CommentsCount is compared as text, and up to 5 pages of comments are
                        // loaded. A failed or null result adds no comments.
                        if (mediaItem.CommentsCount != "0")
                        {
                            var getMediaComments = await InstaApi.CommentProcessor.GetMediaCommentsAsync(mediaItem.Pk, PaginationParameters.MaxPagesToLoad(5));
                            if (getMediaComments != null && getMediaComments.Succeeded)
                            {
                                foreach (var itemComentario in getMediaComments.Value.Comments)
                                {
                                    ComentarioInstagram comentario = new ComentarioInstagram();
                                    comentario.IDPublicacao = mediaItem.Pk;
                                    comentario.IDComentario = itemComentario.Pk.ToString();
                                    comentario.IDInstagram = itemComentario.User.Pk.ToString();
                                    comentario.Usuario = itemComentario.User.UserName;
                                    comentario.Descricao = itemComentario.Text;
                                    comentario.Data = itemComentario.CreatedAt;

                                    novaPublicacao.Comentarios.Add(comentario);
                                }
                            }
                        }

                        // Tagged users come straight from the media's UserTags. Mentions written
                        // in the caption are added later by GetMarcadosNaDescricaoDaPublicacao.
                        if (mediaItem.UserTags.Count > 0)
                        {
                            foreach (var itemMarcados in mediaItem.UserTags)
                            {
                                MarcadoInstagram marcado = new MarcadoInstagram();
                                marcado.IDPublicacao = novaPublicacao.IDPublicacao;
                                
                                marcado.Usuario = itemMarcados.User.UserName;
                                marcado.IDInstagram = itemMarcados.User.Pk.ToString();

                                novaPublicacao.Marcados.Add(marcado);
                            }
                        }

                        // Likers are requested only when the like count is positive, in one call
                        // with no pagination parameters.
                        if (mediaItem.LikesCount > 0)
                        {
                            var getLikers = await InstaApi.MediaProcessor.GetMediaLikersAsync(mediaItem.Pk);
                            if (getLikers.Succeeded)
                            {
                                foreach (var itemLiker in getLikers.Value)
                                {
                                    CurtidaInstagram curtida = new CurtidaInstagram();
                                    curtida.IDPublicacao = novaPublicacao.IDPublicacao;
                                    curtida.IDInstagram = itemLiker.Pk.ToString();
                                    curtida.Usuario = itemLiker.UserName;
                                    novaPublicacao.Curtidas.Add(curtida);
                                }
                            }
                        }
                        // Caption parsing runs only for a non-empty caption. The mention scanner
                        // also calls the hashtag scanner, so an empty caption leaves HashTags
                        // unset.
                        if (!string.IsNullOrEmpty(novaPublicacao.Descricao))
                        {
                            GetMarcadosNaDescricaoDaPublicacao(novaPublicacao);
                        }
                        // The post is added after all its lists are filled.
                        novoPerfil.Publicacoes.Add(novaPublicacao);
                    }
                }
            }
        }
        #endregion

        #region CapturarSeguidores
        /// <summary>
        /// Each follower becomes a PerfilInstagram with Alvo = false. Its photo comes from
        /// FotoComoByteArray, which yields null instead of throwing. A non-numeric InstagramID
        /// makes long.Parse throw.
        /// </summary>
        private async System.Threading.Tasks.Task CapturarSeguidores(PerfilInstagram perfil)
        {

            try
            {
                // Loads at most 10 pages of followers. A null Value returns early, leaving
                // PerfilSeguidores empty.
                var seguidores = await InstaApi.UserProcessor.GetUserFollowersByIdAsync(long.Parse(perfil.InstagramID), PaginationParameters.MaxPagesToLoad(10));
                if (seguidores.Value == null)
                {
                    return;
                }

                List<InstaUserShort> seguidor = seguidores.Value;
                foreach (InstaUserShort item in seguidor)
                {
                    PerfilInstagram novoSeguidor = new PerfilInstagram();
                    novoSeguidor.InstagramID = item.Pk.ToString();
                    novoSeguidor.Privado = item.IsPrivate;
                    novoSeguidor.Alvo = false;
                    novoSeguidor.Nome = item.FullName;
                    novoSeguidor.Usuario = item.UserName;
                    novoSeguidor.UrlFotoPerfil = item.ProfilePicUrl;
                    novoSeguidor.FotoPerfil = FotoComoByteArray(novoSeguidor.UrlFotoPerfil);

                    perfil.PerfilSeguidores.Add(novoSeguidor);
                }
            }
            catch 
            {
                // Rethrows unchanged, so any error reaches the handler in CapturarDados and ends
                // the whole capture.
                throw;
            }
            
        }
        #endregion

        #region CapturarSeguindo
        /// <summary>
        /// Same pattern as CapturarSeguidores but for accounts the profile follows: up to 10 pages,
        /// an early return on a null Value, and Alvo = false on every entry.
        /// </summary>
        private async System.Threading.Tasks.Task CapturarSeguindo(PerfilInstagram perfil)
        {
            try
            {
                var seguindo = await InstaApi.UserProcessor.GetUserFollowingByIdAsync(long.Parse(perfil.InstagramID), PaginationParameters.MaxPagesToLoad(10));
                if(seguindo.Value == null)
                {
                    return;
                }

                List<InstaUserShort> seguidor = seguindo.Value;
                foreach (InstaUserShort item in seguidor)
                {
                    PerfilInstagram novoSeguindo = new PerfilInstagram();
                    novoSeguindo.InstagramID = item.Pk.ToString();
                    
                    novoSeguindo.Nome = item.FullName;
                    novoSeguindo.Usuario = item.UserName;
                    novoSeguindo.UrlFotoPerfil = item.ProfilePicUrl;
                    novoSeguindo.FotoPerfil = FotoComoByteArray(novoSeguindo.UrlFotoPerfil);
                    novoSeguindo.Alvo = false;
                    novoSeguindo.Privado = item.IsPrivate;

                    perfil.PerfilSeguindo.Add(novoSeguindo);
                }
            }
            catch
            {
                // Rethrows unchanged to CapturarDados, like CapturarSeguidores.
                throw;
            }
        }
        #endregion

        #region CapturarStories
        /// <summary>
        /// Turns the user's current story items into publications of type Story. If the request
        /// fails, nothing is added and no message is shown.
        /// </summary>
        private async System.Threading.Tasks.Task CapturarStories(PerfilInstagram novoPerfil)
        {
            var resultInfo = await InstaApi.StoryProcessor.GetUserStoryAsync(long.Parse(novoPerfil.InstagramID));
            if (resultInfo.Succeeded)
            {
                foreach (var storyItem in resultInfo.Value.Items)
                {
                    // Items carrying any StoryFeedMedia are skipped entirely.
                    if (storyItem.StoryFeedMedia.Count == 0)
                    {
                        PublicacaoInstagram novoStory = new PublicacaoInstagram();
                        novoStory.IDInstagram = storyItem.User.Pk.ToString();
                        novoStory.IDPublicacao = storyItem.Id;
                        novoStory.Usuario = storyItem.User.UserName;
                        novoStory.DataPublicacao = storyItem.TakenAt;
                        novoStory.TipoDePublicacao = TipoPublicacao.Story.ToString();
                        novoStory.NumeroLikes = (int)storyItem.LikeCount;

                        MidiaInstagram novaMidia = new MidiaInstagram();
                        novaMidia.IDMidia = storyItem.Id;
                        novaMidia.IDInstagram = storyItem.User.Pk.ToString();
                        novaMidia.IDPublicacao = novoStory.IDPublicacao;
                        novaMidia.Path = pathPastaInstagram;
                        // MediaType 1 is handled as an image using the first ImageList entry. Any
                        // other value is handled as a video using the first VideoList entry.
                        if (storyItem.MediaType == 1)
                        {
                            novaMidia.UrlMidia = storyItem.ImageList[0].Uri;
                            novaMidia.Tipo = "Image";
                            novoStory.TipoDeMidia = "Imagem";
                            // Unlike post images, story images are written to disk through
                            // DownloadMidia, and ByteMidia is left empty.
                            if (_capturarImagens)
                            {
                                DownloadMidia(novoPerfil, novaMidia.UrlMidia, novaMidia.Tipo, pathPastaInstagram, novoStory.DataPublicacao);
                            }

                            novoStory.Midias.Add(novaMidia);
                        } else
                        {
                            novaMidia.UrlMidia = storyItem.VideoList[0].Uri;
                            novaMidia.Tipo = "Video";
                            novoStory.TipoDeMidia = "Vídeo";
                            if (_capturarVideos)
                            {
                                // The duration check and the download both run inside Invoke on
                                // the UI thread, with the same minutes-to-seconds rule as for
                                // posts.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    if (!string.IsNullOrEmpty(_CapturarDados.txtDuracao.Text))
                                    {
                                        var novoTime = Convert.ToDouble(_CapturarDados.txtDuracao.Text) * 60;
                                        if (storyItem.VideoDuration <= novoTime)
                                        {
                                            DownloadMidia(novoPerfil, novaMidia.UrlMidia, novaMidia.Tipo, pathPastaInstagram, novoStory.DataPublicacao);
                                        }
                                    }
                                    else
                                    {
                                        DownloadMidia(novoPerfil, novaMidia.UrlMidia, novaMidia.Tipo, pathPastaInstagram, novoStory.DataPublicacao);
                                    }
                                });
                            }
                            novoStory.Midias.Add(novaMidia);
                        }
                        //Curtidas
                        if (storyItem.Likers.Count > 0)
                        {
                            // Adds one like record per entry in storyItem.Likers.
                            GetCurtidasStorie(novoStory, storyItem);
                        }
                        //Localização
                        if (storyItem.StoryLocations != null && storyItem.StoryLocations.Count > 0)
                        {
                            // Only the first location's name is kept.
                            novoStory.Localizacao = storyItem.StoryLocations[0].Location.Name;
                        }

                        //Marcados
                        if (storyItem.ReelMentions.Count > 0)
                        {
                            foreach (var item in storyItem.ReelMentions)
                            {
                                MarcadoInstagram marcado = new MarcadoInstagram();
                                marcado.IDPublicacao = storyItem.Id;
                                marcado.IDInstagram = item.User.Pk.ToString();
                                marcado.Usuario = item.User.UserName;
                                novoStory.Marcados.Add(marcado);
                            }
                        }

                        // A story is added only after its media, likes, location and mentions are
                        // set.
                        novoPerfil.Publicacoes.Add(novoStory);
                    }
                }
            }
        }
        #endregion

        #region CapturarDestaques
        /// <summary>
        /// First fetches the user's highlight list, then fetches each highlight's items separately.
        /// Each item becomes a publication of type Destaque, with Usuario taken from the profile. A
        /// failed list request adds nothing, and a failed highlight is skipped without a message.
        /// </summary>
        private async System.Threading.Tasks.Task CapturarDestaques(PerfilInstagram perfil)
        {
            var resultInfo = await InstaApi.StoryProcessor.GetHighlightFeedsAsync(long.Parse(perfil.InstagramID));
            if (resultInfo.Succeeded)
            {
                foreach (var itemArquivo in resultInfo.Value.Items)
                {
                    var get = await InstaApi.StoryProcessor.GetHighlightsArchiveMediasAsync(itemArquivo.HighlightId);
                    if(get.Succeeded)
                    {
                        foreach(var destaqueItem in get.Value.Items)
                        {
                            PublicacaoInstagram novaPublicacao = new PublicacaoInstagram();
                            novaPublicacao.IDPublicacao = destaqueItem.Id;
                            novaPublicacao.IDInstagram = destaqueItem.User.Pk.ToString();
                            novaPublicacao.Usuario = perfil.Usuario;
                            novaPublicacao.TipoDePublicacao = TipoPublicacao.Destaque.ToString(); 
                            novaPublicacao.DataPublicacao = destaqueItem.TakenAt;
                            
                            if(destaqueItem.StoryLocations.Count > 0)
                            {
                                novaPublicacao.Localizacao = destaqueItem.StoryLocations[0].Location.Name; 
                            }

                            MidiaInstagram novaMidia = new MidiaInstagram();
                            novaMidia.IDMidia = destaqueItem.Id;
                            novaMidia.IDInstagram = perfil.InstagramID;
                            novaMidia.IDPublicacao = novaPublicacao.IDPublicacao;
                            novaMidia.Usuario = perfil.Usuario;
                            novaMidia.Path = pathPastaInstagram;
                            // Same split as for stories: MediaType 1 is an image, anything else a
                            // video. Image downloads follow _capturarImagens, and video downloads
                            // follow _capturarVideos and the duration limit.
                            if (destaqueItem.MediaType == 1)
                            {
                                // The ?. guards a null first element, not a missing list.
                                novaMidia.UrlMidia = destaqueItem.ImageList[0]?.Uri;
                                novaMidia.Tipo = "Image";
                                novaPublicacao.TipoDeMidia = "Imagem";
                                if (_capturarImagens)
                                {
                                    DownloadMidia(perfil, novaMidia.UrlMidia, novaMidia.Tipo, pathPastaInstagram, novaPublicacao.DataPublicacao);
                                }

                                novaPublicacao.Midias.Add(novaMidia);
                            }
                            else
                            {
                                novaMidia.UrlMidia = destaqueItem.VideoList[0]?.Uri;
                                novaMidia.Tipo = "Video";
                                novaPublicacao.TipoDeMidia = "Vídeo";
                                if (_capturarVideos)
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        if (!string.IsNullOrEmpty(_CapturarDados.txtDuracao.Text))
                                        {
                                            var novoTime = Convert.ToDouble(_CapturarDados.txtDuracao.Text) * 60;
                                            if (destaqueItem.VideoDuration <= novoTime)
                                            {
                                                DownloadMidia(perfil, novaMidia.UrlMidia, novaMidia.Tipo, pathPastaInstagram, novaPublicacao.DataPublicacao);
                                            }
                                        }
                                        else
                                        {
                                            DownloadMidia(perfil, novaMidia.UrlMidia, novaMidia.Tipo, pathPastaInstagram, novaPublicacao.DataPublicacao);
                                        }
                                    });
                                }

                                novaPublicacao.Midias.Add(novaMidia);
                            }

                            if (destaqueItem.ReelMentions.Count > 0)
                            {
                                foreach (var item in destaqueItem.ReelMentions)
                                {
                                    MarcadoInstagram marcado = new MarcadoInstagram();
                                    marcado.IDPublicacao = destaqueItem.Id;
                                    marcado.IDInstagram = item.User.Pk.ToString();
                                    marcado.Usuario = item.User.UserName;
                                    novaPublicacao.Marcados.Add(marcado);
                                }
                            }

                            if (destaqueItem.StoryHashtags.Count > 0)
                            {
                                foreach (var item in destaqueItem.StoryHashtags)
                                {
                                    // Tags build up with a trailing space: tags "a" and "b" give
                                    // "#a #b ".
                                    string txHashTags = "#" + item.Hashtag.Name;
                                    novaPublicacao.HashTags = novaPublicacao.HashTags + txHashTags + " ";
                                }
                            }

                            perfil.Publicacoes.Add(novaPublicacao);

                        }
                    }
                }
            }
        }
        #endregion

        #region MetodosAuxiliares

        /// <summary>
        /// Records one like per liker of a story. IDInstagram is copied from the story, not the
        /// liker, so only Usuario identifies who liked it.
        /// </summary>
        private void GetCurtidasStorie(PublicacaoInstagram novoStory, InstaStoryItem storyItem)
        {
            foreach (var item in storyItem.Likers)
            {
                CurtidaInstagram curtida = new CurtidaInstagram();
                curtida.IDPublicacao = novoStory.IDPublicacao;
                curtida.IDInstagram = novoStory.IDInstagram;
                curtida.Usuario = item.UserName;
                novoStory.Curtidas.Add(curtida);
            }
        }

        private void GetMarcadosNaDescricaoDaPublicacao(PublicacaoInstagram publicacao)
        {
            bool pegarNome = false;
            string textoSalvo = "";

            string descricao = publicacao.Descricao;

            for (int i = 0; i < descricao.Length; i++)
            {
                char letra = descricao[i];
                if(pegarNome)
                {
                    if(letra == ' ' || letra == '\n')
                    {
                        pegarNome = false;
                        publicacao.Marcados.Add(new MarcadoInstagram() { IDInstagram = publicacao.IDInstagram, IDPublicacao = publicacao.IDPublicacao, Usuario = textoSalvo });
                        textoSalvo = "";
                    }
                    else
                    {
                        textoSalvo = textoSalvo + letra.ToString();
                    }
                }
                if (letra == '@')
                {
                    pegarNome = true;
                    textoSalvo = "@";
                }
                
            }
            // Stores a mention still open at the end of the text. A lone trailing '@' is stored as
            // "@".
            if(textoSalvo != "")
            {
                publicacao.Marcados.Add(new MarcadoInstagram() { IDInstagram = publicacao.IDInstagram, IDPublicacao = publicacao.IDPublicacao, Usuario = textoSalvo });
            }

            // Hashtag extraction always follows, on the same caption.
            GetHashTagsNaDescricaoDaPublicacao(publicacao);
        }

        /// <summary>
        /// Uses the same scan as the mention scanner but for '#', joining tags with single spaces
        /// into a string that replaces HashTags. Example: "#sol #mar\nfim" gives "#sol #mar ". A
        /// tag at the very end gets no trailing space, so "#sol #mar" gives "#sol #mar".
        /// </summary>
        private void GetHashTagsNaDescricaoDaPublicacao(PublicacaoInstagram publicacao)
        {
            bool pegarNome = false;
            string textoSalvo = "";
            string hashTags = "";

            string descricao = publicacao.Descricao;

            for (int i = 0; i < descricao.Length; i++)
            {
                char letra = descricao[i];
                if (pegarNome)
                {
                    if (letra == ' ' || letra == '\n')
                    {
                        pegarNome = false;

                        hashTags = hashTags + textoSalvo.Trim() + " ";
                        textoSalvo = "";
                    }
                    else
                    {
                        textoSalvo = textoSalvo + letra.ToString();
                    }
                }
                if (letra == '#')
                {
                    pegarNome = true;
                    textoSalvo = "#";
                }

            }
            if (textoSalvo != "")
            {
                hashTags = hashTags + textoSalvo.Trim();
            }

            publicacao.HashTags = hashTags; 
        }

        /// <summary>
        /// Keeps the IDs of edges whose taken_at_timestamp falls inside the window's start and end
        /// dates. Both text boxes are read once on the UI thread. The dates are parsed again for
        /// each edge using the current culture.
        /// </summary>
        private List<string> FiltraPublicacoesInstagramPorData(dynamic getEdges)
        {
            List<string> novaLista = new List<string>();
            string dataInicial = Application.Current.Dispatcher.Invoke(() => _CapturarDados.txtDataInicial.Text);
            string dataFinal = Application.Current.Dispatcher.Invoke(() => _CapturarDados.txtDataFinal.Text);
            foreach (dynamic getNode in getEdges)
            {
                string novoTempo = getNode["node"]["taken_at_timestamp"];
                // The value is Unix seconds added to 1970-01-01 marked as Local, with no time-zone
                // conversion. Both range ends are inclusive: the final date's whole day is taken.
                // Text that does not parse as a date throws here.
                DateTime Date = new DateTime(1970, 01, 01, 00, 00, 00, DateTimeKind.Local).AddSeconds(Convert.ToInt32(novoTempo));
                if (Date >= Convert.ToDateTime(dataInicial) && Date < Convert.ToDateTime(dataFinal).Date.AddDays(1))
                {
                    string novoID = getNode["node"]["id"];
                    novaLista.Add(novoID);
                }
            }
            return novaLista;
        }

        /// <summary>
        /// Converts the image at the URL to bytes through ImagemHelper. Any exception yields null,
        /// so one bad photo does not stop the follower lists.
        /// </summary>
        private byte[] FotoComoByteArray(string uriImagem)
        {
            try
            {
                return ImagemHelper.imagemParaByteArray(ImagemHelper.imagemBitmapDeUriString(uriImagem));
            }
            catch
            {
                return null;
            }
            
        }
        /// <summary>
        /// Downloads the raw bytes through the configured proxy. Any failure returns null, leaving
        /// FotoPerfil or ByteMidia empty instead of failing the capture.
        /// </summary>
        private byte[] DownloadImage(string url)
        {
            try
            {
                WebClient client1 = new WebClient();
                client1.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
                return client1.DownloadData(url);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves a file named type_username_date in the given folder. The DateTime's default text,
        /// which depends on culture, has '/' replaced by '-' and ':' by '.', so a pattern like
        /// dd/MM/yyyy HH:mm:ss becomes dd-MM-yyyy HH.mm.ss. Errors are not caught here, so they
        /// propagate to CapturarDados.
        /// </summary>
        private void DownloadMidia(PerfilInstagram usuario, string urlMidia, string tipo, string path, DateTime data)
        {
            WebClient webClient = new WebClient();
            webClient.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();

            string dataFormatada = $"{data}";
            dataFormatada = dataFormatada.Replace('/', '-');
            dataFormatada = dataFormatada.Replace(':', '.');

            // "Image" files always get a .png name, and every other type gets .mp4.
            if (tipo == "Image")
            {
                webClient.DownloadFile(urlMidia, Path.Combine(path, $"{tipo}_{usuario.Usuario}_{dataFormatada}.png"));
            }
            else
            {
                webClient.DownloadFile(urlMidia, Path.Combine(path, $"{tipo}_{usuario.Usuario}_{dataFormatada}.mp4"));
            }
        }
        #endregion
    }
}
