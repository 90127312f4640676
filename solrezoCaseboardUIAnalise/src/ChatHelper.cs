/*
 * Turns chat and SMS message records into what a WPF conversation view shows: the bubble template,
 * a thumbnail or icon, its size and visibility, the body text, the linked file and a formatted
 * date. Media lookups go through ChatHelper.GetArquivoDaString, which matches the file name in a
 * stored path against the file list of the hosting control passed as converter parameter
 * (UCConversasWhatsApp or UCChats). For ".mp4" paths it also reads file metadata to check the real
 * type. Three converters show an error box and rethrow, two show it and return a fallback, and the
 * date converter has no handler.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using _solrezo.UTILS;
using _solrezo.Languages;
using MetadataExtractor;

namespace _solrezo.Caseboard.UI.Analise
{
  public static class ChatHelper
  {
    /// <summary>
    /// Finds the first entry in listaArquivos whose Name equals the last backslash-separated
    /// segment of localNoBD, e.g. "C:\dados\foto.jpg" gives "foto.jpg". A path with only forward
    /// slashes keeps its whole text as the name. Null or empty input, or any exception, yields
    /// null.
    /// </summary>
    public static FileInfo GetArquivoDaString(string localNoBD, ObservableCollection<FileInfo> listaArquivos)
    {
      try
      {
        if (!string.IsNullOrEmpty(localNoBD))
        {
          // The FileInfo is built only to read Extension. The comparison is case-sensitive, so
          // ".MP4" takes the plain name match. A constructor exception on a bad path is caught
          // below and yields null.
          System.IO.FileInfo fileTemp = new System.IO.FileInfo(localNoBD);
          string arquivoNovaString = localNoBD.Split('\\').Last();
          if (fileTemp.Extension == ".mp4")
          {
            // If the metadata of the file at localNoBD does not report mp4, only a same-named list
            // entry whose own metadata says ".mp4" is accepted. This includes a missing file,
            // where the read fails and "" is returned. Each candidate is read from disk inside
            // FirstOrDefault.
            if (GetMIMEType(fileTemp) != fileTemp.Extension)
              return listaArquivos.Where(x => x.Name == arquivoNovaString).FirstOrDefault(x => GetMIMEType(x) == ".mp4");
            else
              return listaArquivos.Where(x => x.Name == arquivoNovaString).FirstOrDefault();
          }
          else
            return listaArquivos.Where(x => x.Name == arquivoNovaString).FirstOrDefault();
        }
        else
          return null;

      }
      catch (Exception)
      {
        return null;
      }
    }
    /// <summary>
    /// Returns "." plus the "Expected File Name Extension" description from the MetadataExtractor
    /// "File Type" directory, e.g. "mp4" gives ".mp4". With no such directory the ?. yields null
    /// and the result is ".". A missing tag makes First throw, and read failures also give "". To
    /// callers, any of these means "not mp4".
    /// </summary>
    public static string GetMIMEType(FileInfo fileInfo)
    {
      try
      {
        var file = ImageMetadataReader.ReadMetadata(fileInfo.FullName).FirstOrDefault(d => d.Name == "File Type")?.Tags.First(x => x.Name == "Expected File Name Extension").Description;
        return "." + file;
      }
      catch
      {
        return "";
      }
    }
  }
  /// <summary>
  /// Picks the sent or received bubble by walking up from container to a Grid named grdWhatsApp or
  /// grdSMS. The item must sit inside that grid, and the grid or its ancestors must define both
  /// templates. Items of any other type get null.
  /// </summary>
  public class SeletorMensagens : DataTemplateSelector
  {
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (item is ChatMensagens)
      {
        ChatMensagens mensagem = item as ChatMensagens;
        Grid grdWhatsApp = ObjetoVisualHelper.LocalizarParentPorNome<Grid>(container, "grdWhatsApp");
        if (mensagem.Enviada)
          return grdWhatsApp.FindResource("templateEnviada") as DataTemplate;
        else
          return grdWhatsApp.FindResource("templateRecebida") as DataTemplate;
      }
      else if (item is SMSMensagens)
      {
        SMSMensagens mensagem = item as SMSMensagens;
        Grid grdSMS = ObjetoVisualHelper.LocalizarParentPorNome<Grid>(container, "grdSMS");
        // Direction is compared with the localized label text, so EnviadaRecebida must hold
        // exactly the current language's "Recebida" string. Any other value, including null,
        // selects the sent template.
        if (mensagem.EnviadaRecebida == Lang.Label("Recebida"))
          return grdSMS.FindResource("templateRecebida") as DataTemplate;
        else
          return grdSMS.FindResource("templateEnviada") as DataTemplate;
      }
      else
      {
        return null;
      }

    }
  }
  public class ConverterImagemMensagem : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        ChatMensagens mensagem = value as ChatMensagens;
        // Any parameter that is not a UCConversasWhatsApp is cast with as to UCChats. Another type
        // gives null, and the ListaArquivos access throws into the handler below.
        ObservableCollection<FileInfo> listaArquivos = parameter is UCConversasWhatsApp ? (parameter as UCConversasWhatsApp).ListaArquivos : (parameter as UCChats).ListaArquivos;
        switch (mensagem.Tipo)
        {
          case "Objeto Deletado":
          case "Texto":
          case "Chamada de Video":
          case "Reaction":
          case "Sistema":
          case "EventoGrupo":
            return null;
          case "Midia":
          case "Sticker":
          case "Imagem":
          case "Link":
          case "Xma Media":
            // Order of attempts: decode the media file at 60x60. If that returns null and Thumb is
            // set, try the list file named by Thumb's last '/' segment. With no media file, try
            // Thumb, then byteThumb at 100x100, then the generic image icon. When Thumb is set but
            // not found, byteThumb is not tried. When decoding fails and no thumbnail file
            // matches, the result is null, not the icon.
            FileInfo fileImagem = ChatHelper.GetArquivoDaString(mensagem.Midia, listaArquivos);
            if (fileImagem != null)
            {
              var imgMidia = ImagemHelper.imagemBitmapDeUriString(fileImagem.FullName, 60, 60);
              if (imgMidia == null && !string.IsNullOrEmpty(mensagem.Thumb))
              {
                // Thumb is split on '/', while Midia paths are split on '\\' inside
                // GetArquivoDaString.
                fileImagem = listaArquivos.FirstOrDefault(arq => arq.Name == mensagem.Thumb.Split('/').Last());
                if (fileImagem != null)
                  return ImagemHelper.imagemBitmapDeUriString(fileImagem.FullName, 60, 60);
              }
              return imgMidia;
            }
            else if (!string.IsNullOrEmpty(mensagem.Thumb))
            {
              fileImagem = listaArquivos.FirstOrDefault(arq => arq.Name == mensagem.Thumb.Split('/').Last());
              if (fileImagem != null)
                return ImagemHelper.imagemBitmapDeUriString(fileImagem.FullName, 60, 60);
            }
            else if (mensagem.byteThumb != null)
            {
              return ImagemHelper.ByteArrayToBitmapImage(mensagem.byteThumb, 100, 100);
            }
            return Application.Current.Resources["Ico_ArquivosDeDadosImagens"] as ImageSource;
          // For videos only the thumbnail file is decoded, never the video itself; otherwise the
          // video icon is returned.
          case "Video":
            if (!string.IsNullOrEmpty(mensagem.Thumb))
            {
              FileInfo fileOriginal = listaArquivos.FirstOrDefault(arq => arq.Name == mensagem.Thumb.Split('/').Last());
              if (fileOriginal != null)
                return ImagemHelper.imagemBitmapDeUriString(fileOriginal.FullName, 60, 60);
            }
            return Application.Current.Resources["Ico_ArquivosDeDadosVideos"] as ImageSource;
          case "Audio":
            return Application.Current.Resources["Ico_ArquivosDeDadosAudios"] as ImageSource;
          case "Localizacao":
            return Application.Current.Resources["Ico_LocalizacoesGPS"] as ImageSource;
          case "Documento":
            return Application.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
          case "Hyperlink":
            if (!string.IsNullOrEmpty(mensagem.Thumb))
            {
              FileInfo fileOriginal = listaArquivos.FirstOrDefault(arq => arq.Name == mensagem.Thumb.Split('/').Last());
              if (fileOriginal != null)
                return ImagemHelper.imagemBitmapDeUriString(fileOriginal.FullName, 60, 60);
            }
            return Application.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
          // Types outside the cases above, including the two call types handled by the text
          // converter, get no image.
          default:
            return null;
        }

      }
      catch (Exception ex)
      {
        // The message box is shown, then the same exception propagates out of Convert.
        CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        throw;
      }

    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }

  /// <summary>
  /// Expects the message Tipo as value and returns a boxed int. Icon-only types get 30, matching
  /// their fixed resource icons. Every other type, and null, gets 60, the size the image converter
  /// decodes to.
  /// </summary>
  public class ConverterTamanhoImagemMensagem : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        if (value == null)
          return 60;
        string tipo = value.ToString();

        if (tipo == "Audio" || tipo == "Localizacao" || tipo == "Documento" || tipo == "Hyperlink")
          return 30;
        return 60;
      }
      catch (Exception ex)
      {
        CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        throw;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }

  public class ConverterTextoMensagem : IValueConverter
  {

    /// <summary>
    /// Joins the parts that are present, each after a blank line. For example, Card "X", empty Url,
    /// Texto "oi" and media file "a.jpg" give "X\n\noi\n\na.jpg". With an empty Card the result
    /// starts with "\n\n". A parameter other than the two controls throws at the list lookup.
    /// </summary>
    private string MontaMensagemChats(ChatMensagens mensagem, object controlePai)
    {
      ObservableCollection<FileInfo> listaArquivos = controlePai is UCConversasWhatsApp ? ((UCConversasWhatsApp)controlePai).ListaArquivos : ((UCChats)controlePai).ListaArquivos;

      string mensagemFinal = string.Empty;
      switch (mensagem.Tipo)
      {
        case "Objeto Deletado":
          return Lang.Label("Esta_mensagem_foi_deletada");
        case "Chamada de Video":
        case "Texto":
        case "Reaction":
          return mensagem.Texto;
        case "Sistema":
          return Lang.Label("Mensagem_do_Sistema");
        case "Midia":
        case "Video":
        case "Imagem":
        case "Link":
        case "Xma Media":
          // Video is grouped here with the media types, so its file name is appended, unlike in
          // the image converter.
          var fileMidia = ChatHelper.GetArquivoDaString(mensagem.Midia, listaArquivos);
          if (!string.IsNullOrEmpty(mensagem.Card))
            mensagemFinal += mensagem.Card;
          if (!string.IsNullOrEmpty(mensagem.Url))
            mensagemFinal += "\n\n" + mensagem.Url;
          if (!string.IsNullOrEmpty(mensagem.Texto))
            mensagemFinal += "\n\n" + mensagem.Texto;
          if (fileMidia != null)
            mensagemFinal += "\n\n" + fileMidia.Name;
          return mensagemFinal;
        // Audio appends Card, Url and file name but never Texto.
        case "Audio":
          var fileAudio = ChatHelper.GetArquivoDaString(mensagem.Midia, listaArquivos);
          if (!string.IsNullOrEmpty(mensagem.Card))
            mensagemFinal += mensagem.Card;
          if (!string.IsNullOrEmpty(mensagem.Url))
            mensagemFinal += "\n\n" + mensagem.Url;
          if (fileAudio != null)
            mensagemFinal += "\n\n" + fileAudio.Name;
          return mensagemFinal;
        case "Localizacao":
          if (!string.IsNullOrEmpty(mensagem.Card))
            mensagemFinal += mensagem.Card;
          if (!string.IsNullOrEmpty(mensagem.Url))
            mensagemFinal += "\n\n" + mensagem.Url;
          return mensagemFinal;
        case "Documento":
          if (!string.IsNullOrEmpty(mensagem.Card))
            mensagemFinal += mensagem.Card;
          if (!string.IsNullOrEmpty(mensagem.Url))
            mensagemFinal += "\n\n" + mensagem.Url;
          return mensagemFinal;
        case "Hyperlink":
          if (!string.IsNullOrEmpty(mensagem.Card))
            mensagemFinal += mensagem.Card;
          if (!string.IsNullOrEmpty(mensagem.Texto))
            mensagemFinal += "\n\n" + mensagem.Texto;
          if (!string.IsNullOrEmpty(mensagem.Url))
          {
            // The Url is shown as stored, whether absolute, relative or malformed.
            mensagemFinal += "\n\n" + mensagem.Url;
          }
          return mensagemFinal;
        // Texto and Card are joined with no separator. For a non-empty Url, the string form of a
        // new, empty Hyperlink object is appended, not the Url text.
        case "Sticker":
          if (!string.IsNullOrEmpty(mensagem.Texto))
            mensagemFinal += mensagem.Texto;
          if (!string.IsNullOrEmpty(mensagem.Card))
            mensagemFinal += mensagem.Card;
          if (!string.IsNullOrEmpty(mensagem.Url))
          {
            Hyperlink lnkMensagem = new Hyperlink();
            mensagemFinal += "\n\n" + lnkMensagem;
          }
          return mensagemFinal;
        case "Audio/Chamada de Video":
          return Lang.Label("Chamada_Recebida");
        case "Audio/Chamada de Video Perdida":
          return Lang.Label("Chamada_Perdida");
        // Unlike the default branch, which can return null, group events always yield a string.
        case "EventoGrupo":
          if (string.IsNullOrEmpty(mensagem.Texto))
            return string.Empty;
          return mensagem.Texto;
        default:
          return mensagem.Texto;
      }
    }

    /// <summary>
    /// Chat messages return a plain string, while SMS and other values return what
    /// RichTextBoxHelper.InserirParagrafo produces. The binding target must accept both results.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        if (value is ChatMensagens)
        {
          ChatMensagens mensagem = value as ChatMensagens;
          return MontaMensagemChats(mensagem, parameter);
        }
        else if (value is SMSMensagens)
        {
          return RichTextBoxHelper.InserirParagrafo((value as SMSMensagens).TextoMensagem, 7);
        }
        else
        { return RichTextBoxHelper.InserirParagrafo(string.Empty, 7); }
      }
      catch (Exception ex)
      {
        CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        throw;
      }

    }

    /// <summary>
    /// Ignores value and returns a new empty FlowDocument, so edits in the bound control are never
    /// written back to the message.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      FlowDocument documento = new FlowDocument();
      return documento;
    }
  }

  /// <summary>
  /// Collapses the image for null and the five text-like types. EventoGrupo stays Visible even
  /// though ConverterImagemMensagem returns no image for it.
  /// </summary>
  public class ConverterVisibilidadeImagemMensagem : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        if (value == null)
          return Visibility.Collapsed;
        string tipo = value.ToString();
        if (tipo == "Objeto Deletado" ||
            tipo == "Texto" ||
            tipo == "Chamada de Video" ||
            tipo == "Reaction" ||
            tipo == "Sistema")
          return Visibility.Collapsed;
        else
          return Visibility.Visible;
      }
      catch (Exception ex)
      {
        // Unlike the image and text converters, this reports the error and returns Collapsed
        // instead of rethrowing.
        CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        return Visibility.Collapsed;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return Visibility.Collapsed;
    }
  }

  /// <summary>
  /// Returns the resolved FileInfo for message types that carry a file. Sticker, Documento and all
  /// others yield null. A lookup error is shown and also yields null.
  /// </summary>
  public class ConverterArquivoMensagem : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        ChatMensagens mensagem = value as ChatMensagens;
        ObservableCollection<FileInfo> listaArquivos = parameter is UCConversasWhatsApp ? ((UCConversasWhatsApp)parameter).ListaArquivos : ((UCChats)parameter).ListaArquivos;

        switch (mensagem.Tipo)
        {
          case "Imagem":
          case "Midia":
          case "Video":
          case "Link":
          case "Xma Media":
          case "Audio":
            return ChatHelper.GetArquivoDaString(mensagem.Midia, listaArquivos);
          default:
            return null;
        }

      }
      catch (Exception ex)
      {
        CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        return null;
      }

    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;

    }
  }

  public class ConverterDataParaTexto : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Non-null values must be boxed DateTime, otherwise the cast throws, since there is no
      // handler here. "G" formats the general date and long time in the current UI culture,
      // ignoring the culture argument.
      if (value == null)
        return "";
      return ((DateTime)value).ToString("G", CultureInfo.CurrentCulture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }
  }
}
