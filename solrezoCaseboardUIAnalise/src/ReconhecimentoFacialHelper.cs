/*
 * Finds faces in images with dlib, turns each face into a 128-value descriptor, compares
 * descriptors, and builds Caseboard entities and links from the results. Byte-array input is
 * decoded through GDI+, its red and blue channels are swapped, and its 24-bit pixel rows are
 * copied into a dlib array; then the frontal-face detector, the landmark shape predictor and the
 * metric network run in that order. The static _detector, _predictor and _dnn fields are created
 * by Inicializar and released by Encerrar, and the public byte-array overloads use them under a
 * lock per model, while the other detection methods load their own model copies for each call.
 * Descriptors are scored pair by pair in GetSemelhancaFotoface, or clustered by distance in
 * GerarClusters, whose groups become entities that PrepararLigacoesFaces links when they share a
 * file name.
 */
using Alturos.Yolo;
using Syncfusion.Windows.Controls.RichTextBoxAdv;
using DlibDotNet;
using DlibDotNet.Dnn;
using DlibDotNet.Extensions;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using static _solrezo.UTILS.ImagemHelper;
using Rectangle = DlibDotNet.Rectangle;
using Point = DlibDotNet.Point;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Static host for helpers and extension methods; the only state it keeps is the three model
    /// fields, which all callers of the shared-model overloads share.
    /// </summary>
    public static class ReconhecimentoFacialHelper
    {
        /// <summary>
        /// Both paths are built against the application base directory when the type initializes;
        /// FileInfo does not check that the file exists, so a missing model file only fails when
        /// Deserialize reads it.
        /// </summary>
        private static readonly FileInfo arquivoPrediction = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "ReconhecimentoFacial\\Lib\\shape_predictor_68_face_landmarks.dat");
        private static readonly FileInfo arquivoResnet = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "ReconhecimentoFacial\\Lib\\dlib_face_recognition_resnet_model_v1.dat");

        /// <summary>
        /// Null until Inicializar runs. The byte-array overloads lock on these objects, so calling
        /// them first makes lock throw ArgumentNullException, which their catch block turns into a
        /// message box.
        /// </summary>
        private static FrontalFaceDetector _detector;
        private static ShapePredictor _predictor;
        private static LossMetric _dnn;

        /// <summary>
        /// Evaluated again on each access, with no caching; it is null when no item has provider
        /// "Faces", and callers read .Entidades or .Ligacoes from it directly.
        /// </summary>
        private static ItemPadrao ItemPadrao => App.Modelo.ItensPadrao.FirstOrDefault(i => i.Provedor == "Faces");

        private static string _extensoesSuportadas => "*.jpg, *.jpeg, *png, *.bmp";

        /// <summary>
        /// Must run before the public byte-array overloads of GetFacesDaImagem. Each call creates
        /// new instances and overwrites the fields, so pair it with Encerrar.
        /// </summary>
        internal static void Inicializar()
        {
            _detector = Dlib.GetFrontalFaceDetector();
            _predictor = ShapePredictor.Deserialize(arquivoPrediction.FullName);
            _dnn = LossMetric.Deserialize(arquivoResnet.FullName);
        }

        /// <summary>
        /// The null-conditional calls let this run even if Inicializar never did. The fields keep
        /// pointing to the disposed objects afterwards, so Inicializar must run again before the
        /// shared overloads are used. GC.Collect lets other native dlib wrappers be finalized.
        /// </summary>
        internal static void Encerrar()
        {
            _detector?.Dispose();
            _predictor?.Dispose();
            _dnn?.Dispose();
            GC.Collect();
        }

        internal static string GetExtensoesSuportadas()
        {
            return _extensoesSuportadas;
        }

        /// <summary>
        /// Loads a fresh detector, predictor and network on each call and disposes them, together
        /// with the image, on return. The result holds one descriptor per detected face, in
        /// detection order. threshould goes to the detector; raising it above the 0.0 default keeps
        /// fewer, higher-scoring detections.
        /// </summary>
        public static OutputLabels<Matrix<float>> GetDescritores(FileInfo arquivo, double threshould = 0.0)
        {
            using (FrontalFaceDetector detector = Dlib.GetFrontalFaceDetector())
            using (ShapePredictor predictor = ShapePredictor.Deserialize(arquivoPrediction.FullName))
            using (LossMetric dnn = LossMetric.Deserialize(arquivoResnet.FullName))
            using (Array2D<RgbPixel> img = Dlib.LoadImage<RgbPixel>(arquivo.FullName))
            {
                List<Matrix<RgbPixel>> faces = new List<Matrix<RgbPixel>>();
                List<Rectangle> boundingBoxes = new List<Rectangle>();

                // For each detection box, landmarks are predicted inside the box;
                // GetFaceChipDetails with 150 and 0.25 describes an aligned 150×150 chip with 25%
                // padding, the input size the dlib face recognition network expects.
                foreach (var face in detector.Operator(img, threshould))
                {
                    var shape = predictor.Detect(img, face);
                    var faceChipDetail = Dlib.GetFaceChipDetails(shape, 150, 0.25);
                    var faceChip = Dlib.ExtractImageChip<RgbPixel>(img, faceChipDetail);
                    var face_chip = new Matrix<RgbPixel>(faceChip);
                    faces.Add(face_chip);
                    boundingBoxes.Add(face);

                    for (int i = 0; i < shape.Parts; i++)
                    {
                        Point p = shape.GetPart((uint)i);
                        var rect = new Rectangle(p);
                    }
                }

                // All chips go to the network in one batch, and the output order matches the order
                // of faces, so descriptor k belongs to detection k.
                return dnn.Operator(faces);
            }
        }

        /// <summary>
        /// Runs detection only, with no landmarks or descriptors; the returned boxes are in pixel
        /// coordinates of the image as dlib loads it from the file.
        /// </summary>
        public static Rectangle[] GetBoundingBoxFaces(FileInfo arquivo, double threshould = 0.0)
        {
            using FrontalFaceDetector detector = Dlib.GetFrontalFaceDetector();
            var img = Dlib.LoadImage<RgbPixel>(arquivo.FullName);
            return detector.Operator(img, threshould);
        }

        /// <summary>
        /// The file is reloaded and each rectangle is drawn in green with thickness 4 on that
        /// in-memory copy, so the file on disk is unchanged. The rectangles must use this image's
        /// pixel coordinates, as the boxes from GetBoundingBoxFaces for the same file do.
        /// </summary>
        public static ImageSource DesenhaBoundingBoxesNaImagem(FileInfo arquivo, Rectangle[] retangulos)
        {
            var img = Dlib.LoadImage<RgbPixel>(arquivo.FullName);

            foreach (var item in retangulos)
            {
                Dlib.DrawRectangle(img, item, new RgbPixel(0, 255, 50), 4);
            }

            return ConvertBitmapParaImageSource(img.ToBitmap());
        }

        /// <summary>
        /// Assumes every face comes from the same picture: only the first face's Imagem bytes are
        /// decoded, and an empty list makes First throw. The decoded image is written as a uniquely
        /// named JPEG in the temp folder so that dlib can load it from disk with its usual channel
        /// order.
        /// </summary>
        public static ImageSource DesenhaBoundingBoxEPontosDasFaces(List<FotoFace> faces, bool desenhaBoundingBox = true, bool desenhaPontos = true)
        {
            List<FotoFace> fotoFaces = new List<FotoFace>();
            var img = byteArrayParaImagem(faces.First().Imagem);
            var a = System.IO.Path.GetTempPath() + Path.GetRandomFileName() + ".jpeg";
            img.Save(a);
            var imagem = Dlib.LoadImage<RgbPixel>(a);
            foreach (var face in faces)
            {
                if (desenhaPontos)
                {
                    // Each landmark is stored as a rectangle built from a single point, so drawing
                    // it with thickness 2 leaves a small yellow mark; the bounding box below is
                    // drawn in cyan with thickness 4, so it stays visible over the marks.
                    foreach (var item in face.PontosDaFace)
                    {
                        Dlib.DrawRectangle(imagem, item, new RgbPixel(255, 255, 0), 2);
                    }
                }

                if (desenhaBoundingBox)
                {
                    Dlib.DrawRectangle(imagem, face.BoundingBox, new RgbPixel(0, 255, 255), thickness: 4);
                }
            }

            return ConvertBitmapParaImageSource(imagem.ToBitmap());
        }

        /// <summary>
        /// Hands the JPEG crop stored in ImagemFace to ByteArrayToBitmapImage with 100 and 100 as
        /// its other arguments.
        /// </summary>
        public static ImageSource GetFaceRecortada(FotoFace face)
        {
            return ByteArrayToBitmapImage(face.ImagemFace, 100, 100);
        }

        /// <summary>
        /// Variant that takes models owned by the caller, used by GetFacesDasImagens so that one
        /// model set serves many images without locking. fotoFaces is assigned first so the out
        /// parameter holds an empty list on the early return and on an exception.
        /// </summary>
        private static void GetFacesDaImagem(byte[] byteImagem, out List<FotoFace> fotoFaces, FrontalFaceDetector detector, ShapePredictor predictor, LossMetric dnn, double threshould = 0.0)
        {
            fotoFaces = new List<FotoFace>();
            try
            {
                Array2D<RgbPixel> img = null;
                using (MemoryStream ms = new MemoryStream(byteImagem))
                using (Bitmap bmp = new Bitmap(ms))
                {
                    // 8-bit indexed images are left out: the method returns an empty list and
                    // shows no message.
                    if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
                    {
                        return;
                    }
                    // Cloning to Format24bppRgb gives dlib a single three-bytes-per-pixel layout.
                    // GDI+ stores these bytes as B,G,R, so red and blue are swapped first and dlib
                    // reads them as R,G,B, as it does for a file it loads itself.
                    using (Bitmap trocado = SwapRedAndBlueChannels(bmp))
                    using (Bitmap clone = trocado.Clone(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), PixelFormat.Format24bppRgb))
                    {
                        // LockBits exposes the raw rows. Stride can exceed Width*3 because GDI+
                        // pads each row to a multiple of 4 bytes: a width of 101 needs 303 bytes
                        // but has a stride of 304. The whole padded buffer is copied and the
                        // stride is passed to LoadImageData so that dlib skips the padding.
                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, clone.Width, clone.Height);
                        BitmapData bmpData = clone.LockBits(rect, ImageLockMode.ReadWrite, clone.PixelFormat);
                        byte[] img_bytes = new byte[bmpData.Stride * bmpData.Height];
                        Marshal.Copy(bmpData.Scan0, img_bytes, 0, img_bytes.Length);
                        // The bits are unlocked right after the copy; the dlib array is built from
                        // the managed copy, so it outlives the disposed bitmaps.
                        clone.UnlockBits(bmpData);
                        img = Dlib.LoadImageData<RgbPixel>(img_bytes, (uint)clone.Height, (uint)clone.Width, (uint)bmpData.Stride);
                    }
                }

                List<Matrix<RgbPixel>> faces = new List<Matrix<RgbPixel>>();

                foreach (var face in detector.Operator(img, threshould))
                {
                    var shape = predictor.Detect(img, face);
                    var faceChipDetail = Dlib.GetFaceChipDetails(shape, 150, 0.25);
                    var faceChip = Dlib.ExtractImageChip<RgbPixel>(img, faceChipDetail);
                    var face_chip = new Matrix<RgbPixel>(faceChip);
                    faces.Add(face_chip);

                    // Each of the shape's parts is stored as a point rectangle in PontosDaFace,
                    // which DesenhaBoundingBoxEPontosDasFaces later draws.
                    FotoFace novaFace = new FotoFace();
                    for (int i = 0; i < shape.Parts; i++)
                    {
                        Point p = shape.GetPart((uint)i);
                        var rect = new Rectangle(p);
                        novaFace.PontosDaFace.Add(rect);
                    }

                    // Every face keeps the whole source bytes and its detection box, so it can be
                    // redrawn on the original picture; "Temp" stands as the file name because byte
                    // input has no path.
                    novaFace.Imagem = byteImagem;
                    novaFace.BoundingBox = face;
                    novaFace.NomeArquivo = "Temp";

                    // The four corners of the detection box go to ExtractImage4Points with an
                    // output size equal to the box's width and height, so the crop is not
                    // rescaled: an 80×80 box gives an 80×80 crop.
                    DPoint[] points = new DPoint[4];
                    points[0] = new DPoint(face.TopLeft.X, face.TopLeft.Y);
                    points[1] = new DPoint(face.TopRight.X, face.TopRight.Y);
                    points[2] = new DPoint(face.BottomLeft.X, face.BottomLeft.Y);
                    points[3] = new DPoint(face.BottomRight.X, face.BottomRight.Y);
                    int resizeWidth = (int)face.Width;
                    int resizeHeight = (int)face.Height;
                    // The buffer was swapped to R,G,B before loading, so both the saved JPEG crop
                    // and the 150-pixel chips sent to the network have true colours.
                    novaFace.ImagemFace = ToByteArray(Dlib.ExtractImage4Points(img, points, resizeWidth, resizeHeight).ToBitmap(), ImageFormat.Jpeg);

                    // Descriptors are later written by position, so fotoFaces and faces must keep
                    // the same length and order; that holds only while every face reaches this
                    // list.
                    if (novaFace.ImagemFace is not null)
                    {
                        fotoFaces.Add(novaFace);
                    }
                }


                // The network runs only when at least one chip exists; with no faces, fotoFaces
                // stays empty.
                if (faces.Count() > 0)
                {
                    int i = 0;
                    var faceDescriptors = dnn.Operator(faces);
                    foreach (var item in faceDescriptors)
                    {
                        // Each descriptor is a column matrix whose 128 rows this network fills,
                        // and they are copied one by one into a new 128-element array.
                        fotoFaces[i].Features = new float[128];
                        for (int j = 0; j < item.Rows; j++)
                        {
                            fotoFaces[i].Features[j] = item[j];
                        }
                        var teclado = string.Join("|", fotoFaces[i].Features).Replace(',', '.').Replace('|', ',');
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from decoding or from the models, shows a localized message box
                // and does not propagate. Faces added before the failure stay in fotoFaces,
                // possibly without Features.
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Public byte-array overload on the shared models, so Inicializar must have run. Each
        /// model call is wrapped in a lock on that model, so concurrent callers wait per stage: one
        /// thread can run the predictor while another runs the detector.
        /// </summary>
        public static void GetFacesDaImagem(byte[] byteImagem, out List<FotoFace> fotoFaces, double threshould = 0.0)
        {
            fotoFaces = new List<FotoFace>();
            try
            {
                Array2D<RgbPixel> img = null;
                using (MemoryStream ms = new MemoryStream(byteImagem))
                using (Bitmap bmp = new Bitmap(ms))
                {
                    if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
                    {
                        return;
                    }
                    using (Bitmap trocado = SwapRedAndBlueChannels(bmp))
                    using (Bitmap clone = trocado.Clone(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), PixelFormat.Format24bppRgb))
                    {
                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, clone.Width, clone.Height);
                        BitmapData bmpData = clone.LockBits(rect, ImageLockMode.ReadWrite, clone.PixelFormat);
                        byte[] img_bytes = new byte[bmpData.Stride * bmpData.Height];
                        Marshal.Copy(bmpData.Scan0, img_bytes, 0, img_bytes.Length);
                        clone.UnlockBits(bmpData);
                        img = Dlib.LoadImageData<RgbPixel>(img_bytes, (uint)clone.Height, (uint)clone.Width, (uint)bmpData.Stride);
                    }
                }

                List<Matrix<RgbPixel>> faces = new List<Matrix<RgbPixel>>();
                Rectangle[] boundingBoxes = null;
                // The lock covers only the detector call; decoding, chip extraction and cropping
                // run outside any lock and may overlap across threads.
                lock (_detector)
                {
                    boundingBoxes = _detector.Operator(img, threshould);
                }
                foreach (var face in boundingBoxes)
                {
                    FullObjectDetection shape = null;
                    // The predictor is locked separately for each face, so other threads can use
                    // it between the faces of this image.
                    lock (_predictor)
                    {
                        shape = _predictor.Detect(img, face);
                    }
                    var faceChipDetail = Dlib.GetFaceChipDetails(shape, 150, 0.25);
                    var faceChip = Dlib.ExtractImageChip<RgbPixel>(img, faceChipDetail);
                    var face_chip = new Matrix<RgbPixel>(faceChip);
                    faces.Add(face_chip);

                    FotoFace novaFace = new FotoFace();
                    for (int i = 0; i < shape.Parts; i++)
                    {
                        Point p = shape.GetPart((uint)i);
                        var rect = new Rectangle(p);
                        novaFace.PontosDaFace.Add(rect);
                    }

                    novaFace.Imagem = byteImagem;
                    novaFace.BoundingBox = face;
                    novaFace.NomeArquivo = "Temp";

                    DPoint[] points = new DPoint[4];
                    points[0] = new DPoint(face.TopLeft.X, face.TopLeft.Y);
                    points[1] = new DPoint(face.TopRight.X, face.TopRight.Y);
                    points[2] = new DPoint(face.BottomLeft.X, face.BottomLeft.Y);
                    points[3] = new DPoint(face.BottomRight.X, face.BottomRight.Y);
                    int resizeWidth = (int)face.Width;
                    int resizeHeight = (int)face.Height;
                    novaFace.ImagemFace = ToByteArray(Dlib.ExtractImage4Points(img, points, resizeWidth, resizeHeight).ToBitmap(), ImageFormat.Jpeg);

                    if (novaFace.ImagemFace is not null)
                    {
                        fotoFaces.Add(novaFace);
                    }
                }

                if (faces.Count() > 0)
                {
                    int i = 0;

                    OutputLabels<Matrix<float>> faceDescriptors = null;
                    // The whole batch runs under one lock on the network, so a large image with
                    // many faces holds it for the full inference.
                    lock (_dnn)
                    {
                        faceDescriptors = _dnn.Operator(faces);
                    }

                    foreach (var item in faceDescriptors)
                    {
                        fotoFaces[i].Features = new float[128];
                        for (int j = 0; j < item.Rows; j++)
                        {
                            fotoFaces[i].Features[j] = item[j];
                        }
                        var teclado = string.Join("|", fotoFaces[i].Features).Replace(',', '.').Replace('|', ',');
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same flow as the overload above, plus cooperative cancellation: the token is checked
        /// before and after decoding, inside each lock before a model call, for each face, and for
        /// each descriptor copy. The OperationCanceledException is caught by the general catch
        /// below, so cancellation ends in a message box with a partial list and does not reach the
        /// caller.
        /// </summary>
        public static void GetFacesDaImagem(byte[] byteImagem, out List<FotoFace> fotoFaces, CancellationToken token, double threshould = 0.0)
        {
            fotoFaces = new List<FotoFace>();
            try
            {
                Array2D<RgbPixel> img = null;

                token.ThrowIfCancellationRequested();

                using (MemoryStream ms = new MemoryStream(byteImagem))
                using (Bitmap bmp = new Bitmap(ms))
                {
                    token.ThrowIfCancellationRequested();

                    if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
                    {
                        return;
                    }
                    using (Bitmap trocado = SwapRedAndBlueChannels(bmp))
                    using (Bitmap clone = trocado.Clone(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), PixelFormat.Format24bppRgb))
                    {
                        token.ThrowIfCancellationRequested();

                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, clone.Width, clone.Height);
                        BitmapData bmpData = clone.LockBits(rect, ImageLockMode.ReadWrite, clone.PixelFormat);
                        byte[] img_bytes = new byte[bmpData.Stride * bmpData.Height];
                        Marshal.Copy(bmpData.Scan0, img_bytes, 0, img_bytes.Length);
                        clone.UnlockBits(bmpData);
                        img = Dlib.LoadImageData<RgbPixel>(img_bytes, (uint)clone.Height, (uint)clone.Width, (uint)bmpData.Stride);
                    }
                }

                List<Matrix<RgbPixel>> faces = new List<Matrix<RgbPixel>>();
                Rectangle[] boundingBoxes = null;
                lock (_detector)
                {
                    // Checked inside the lock so that a thread that waited for the detector does
                    // not start a long model call after cancellation was requested.
                    token.ThrowIfCancellationRequested();

                    boundingBoxes = _detector.Operator(img, threshould);
                }
                foreach (var face in boundingBoxes)
                {
                    token.ThrowIfCancellationRequested();
                    FullObjectDetection shape = null;
                    lock (_predictor)
                    {
                        token.ThrowIfCancellationRequested();

                        shape = _predictor.Detect(img, face);
                    }
                    var faceChipDetail = Dlib.GetFaceChipDetails(shape, 150, 0.25);
                    var faceChip = Dlib.ExtractImageChip<RgbPixel>(img, faceChipDetail);
                    var face_chip = new Matrix<RgbPixel>(faceChip);
                    faces.Add(face_chip);

                    FotoFace novaFace = new FotoFace();
                    for (int i = 0; i < shape.Parts; i++)
                    {
                        Point p = shape.GetPart((uint)i);
                        var rect = new Rectangle(p);
                        novaFace.PontosDaFace.Add(rect);
                    }

                    novaFace.Imagem = byteImagem;
                    novaFace.BoundingBox = face;
                    novaFace.NomeArquivo = "Temp";

                    DPoint[] points = new DPoint[4];
                    points[0] = new DPoint(face.TopLeft.X, face.TopLeft.Y);
                    points[1] = new DPoint(face.TopRight.X, face.TopRight.Y);
                    points[2] = new DPoint(face.BottomLeft.X, face.BottomLeft.Y);
                    points[3] = new DPoint(face.BottomRight.X, face.BottomRight.Y);
                    int resizeWidth = (int)face.Width;
                    int resizeHeight = (int)face.Height;
                    novaFace.ImagemFace = ToByteArray(Dlib.ExtractImage4Points(img, points, resizeWidth, resizeHeight).ToBitmap(), ImageFormat.Jpeg);

                    if (novaFace.ImagemFace is not null)
                    {
                        fotoFaces.Add(novaFace);
                    }
                }

                if (faces.Count() > 0)
                {
                    int i = 0;

                    OutputLabels<Matrix<float>> faceDescriptors = null;
                    lock (_dnn)
                    {
                        token.ThrowIfCancellationRequested();
                        faceDescriptors = _dnn.Operator(faces);
                    }

                    foreach (var item in faceDescriptors)
                    {
                        // A cancel here leaves faces further down the list without Features.
                        token.ThrowIfCancellationRequested();

                        fotoFaces[i].Features = new float[128];
                        for (int j = 0; j < item.Rows; j++)
                        {
                            fotoFaces[i].Features[j] = item[j];
                        }
                        var teclado = string.Join("|", fotoFaces[i].Features).Replace(',', '.').Replace('|', ',');
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// File-based overload that returns the list instead of using an out parameter. It loads
        /// its own models per call, so it needs no Inicializar and takes no locks. NomeArquivo gets
        /// the full path, which the clustering and link code later uses to tell which faces share a
        /// picture.
        /// </summary>
        public static List<FotoFace> GetFacesDaImagem(FileInfo arquivo, double threshould = 0.0, bool desenhaPontos = false)
        {
            try
            {
                List<FotoFace> fotoFaces = new List<FotoFace>();
                byte[] byteImagem = imagemParaByteArray(arquivo.FullName);
                Bitmap bmp = new Bitmap(new MemoryStream(byteImagem));
                if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    // 8-bit indexed images yield an empty list with no message, as in the byte
                    // overloads.
                    return new List<FotoFace>();
                }
                Bitmap clone = SwapRedAndBlueChannels(bmp).Clone(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), PixelFormat.Format24bppRgb);
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, clone.Width, clone.Height);
                BitmapData bmpData = clone.LockBits(rect, ImageLockMode.ReadWrite, clone.PixelFormat);
                byte[] img_bytes = new byte[bmpData.Stride * bmpData.Height];
                Marshal.Copy(bmpData.Scan0, img_bytes, 0, img_bytes.Length);
                clone.UnlockBits(bmpData);
                Array2D<RgbPixel> img = Dlib.LoadImageData<RgbPixel>(img_bytes, (uint)clone.Height, (uint)clone.Width, (uint)bmpData.Stride);
                using (FrontalFaceDetector detector = Dlib.GetFrontalFaceDetector())
                using (ShapePredictor predictor = ShapePredictor.Deserialize(arquivoPrediction.FullName))
                using (LossMetric dnn = LossMetric.Deserialize(arquivoResnet.FullName))
                {
                    List<Matrix<RgbPixel>> faces = new List<Matrix<RgbPixel>>();

                    foreach (var face in detector.Operator(img, threshould))
                    {
                        var shape = predictor.Detect(img, face);
                        var faceChipDetail = Dlib.GetFaceChipDetails(shape, 150, 0.25);
                        var faceChip = Dlib.ExtractImageChip<RgbPixel>(img, faceChipDetail);
                        var face_chip = new Matrix<RgbPixel>(faceChip);
                        faces.Add(face_chip);

                        FotoFace novaFace = new FotoFace();
                        for (int i = 0; i < shape.Parts; i++)
                        {
                            Point p = shape.GetPart((uint)i);
                            var pontoRect = new Rectangle(p);
                            novaFace.PontosDaFace.Add(pontoRect);
                        }

                        novaFace.Imagem = byteImagem;
                        novaFace.BoundingBox = face;
                        novaFace.NomeArquivo = arquivo.FullName;

                        DPoint[] points = new DPoint[4];
                        points[0] = new DPoint(face.TopLeft.X, face.TopLeft.Y);
                        points[1] = new DPoint(face.TopRight.X, face.TopRight.Y);
                        points[2] = new DPoint(face.BottomLeft.X, face.BottomLeft.Y);
                        points[3] = new DPoint(face.BottomRight.X, face.BottomRight.Y);
                        int resizeWidth = (int)face.Width;
                        int resizeHeight = (int)face.Height;

                        novaFace.ImagemFace = ToByteArray(Dlib.ExtractImage4Points(img, points, resizeWidth, resizeHeight).ToBitmap(), ImageFormat.Jpeg);

                        // Here every face is added unconditionally, keeping fotoFaces aligned with
                        // faces for the descriptor copy by index.
                        fotoFaces.Add(novaFace);
                    }

                    if (faces.Count() > 0)
                    {
                        int i = 0;
                        var faceDescriptors = dnn.Operator(faces);
                        foreach (var item in faceDescriptors)
                        {
                            fotoFaces[i].Features = new float[128];
                            for (int j = 0; j < item.Rows; j++)
                            {
                                fotoFaces[i].Features[j] = item[j];
                            }
                            var teclado = string.Join("|", fotoFaces[i].Features).Replace(',', '.').Replace('|', ',');
                            i++;
                        }
                    }
                }
                return fotoFaces;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                // On failure the message box is shown and an empty list is returned, so faces
                // found before the error are dropped.
                return new List<FotoFace>();
            }
        }

        /// <summary>
        /// Extension that encodes the image in memory in the given format and returns the bytes;
        /// the caller still owns the image, which is not disposed here.
        /// </summary>
        public static byte[] ToByteArray(this Image image, ImageFormat format)
        {
            using (var ms = new MemoryStream())
            {
                image.Save(ms, format);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Scores each face of the item against faceOriginal as the percentage of the 128
        /// descriptor elements whose absolute difference is strictly below tolerancia, and keeps
        /// those at or above corte. Both Features arrays need at least 128 elements. Each kept
        /// match also resolves its object through GetObjetoFotoFace, which can query storage.
        /// </summary>
        public static List<FotoFaceSemelhanca> GetSemelhancaFotoface(FotoFace faceOriginal, ItemFotoFace item, double tolerancia, int corte)
        {
            var semelhancas = new List<FotoFaceSemelhanca>();
            foreach (var face in item.ListaFaces)
            {
                double iguais = 0;
                for (int i = 0; i < 128; i++)
                {
                    if (Math.Abs(faceOriginal.Features[i] - face.Features[i]) < tolerancia)
                    {
                        iguais++;
                    }
                }
                // iguais is a double, so the division is not integer: 96 matching elements give 96
                // / 128 * 100 = 75.0, which passes a corte of 70 and fails one of 80.
                double semelhanca = iguais / 128 * 100;
                if (semelhanca >= corte)
                {
                    semelhancas.Add(new FotoFaceSemelhanca()
                    {
                        Face = face,
                        Semelhanca = semelhanca,
                        Fonte = item.Tipo,
                        ObjetoFotoFace = GetObjetoFotoFace(face)
                    });
                }
            }
            return semelhancas;
        }

        /// <summary>
        /// Only faces of type Entidade get an object; for any other type ObjetoFotoFace ends up
        /// null.
        /// </summary>
        internal static Objeto GetObjetoFotoFace(FotoFace fotoFace)
        {
            switch(fotoFace.TipoObjeto)
            {
                case TipoObjeto.Entidade:
                    return GetEntidadeFotoFace(fotoFace);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A face with a nonzero ObjetoID is loaded through EntidadeBO. With an ID of 0, a new
        /// "Foto de Identificação" entity is built in memory only, with Origem set to the localized
        /// label and the serialized face stored in "Imagem com Rosto(s)".
        /// </summary>
        private static Entidade GetEntidadeFotoFace(FotoFace fotoFace)
        {
            if (fotoFace.ObjetoID != 0)
            {
                return EntidadeBO.RecuperarEntidadePeloID(fotoFace.ObjetoID, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            }

            // FirstOrDefault yields null when the default item lacks this entity, and the next
            // line reads from it directly.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Foto de Identificação");
            EntidadeModelo modeloEntidade = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            Entidade novaEntidade = new Entidade(modeloEntidade, App.UsuarioLogado.UsuarioID, modeloEntidade.Icones.First());

            JObject jAtributos = novaEntidade.GetJAtributos();

            // Origem is looked up among the standard entity attributes, whose definition the
            // setter needs to write the value.
            var atributo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(ent => ent.Nome == "Origem");
            
            AtributoHelperSetParametros setParams = new AtributoHelperSetParametros()
            {
                ValorAtributo = Lang.Label("Reconhecimento_Facial"),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributo,
            };

            AtributoHelper.SetValorAtributo(jAtributos, setParams);

            ObjetoHelper.CriarAtributoEntidade(jAtributos, fotoFace.ToJObject(true).ToString(), entidadePadrao, modeloEntidade, "Imagem com Rosto(s)");

            AtributoHelperGetParametros getParams = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = modeloEntidade.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(novaEntidade),
            };
            // The discriminator hash is computed only after all attributes are set, because it
            // derives from their values; SetJAtributos then stores the final object on the entity.
            AtributoHelper.SetHashDiscriminadores(jAtributos, getParams);
            novaEntidade.SetJAtributos(jAtributos, true);

            return novaEntidade;
        }

        /// <summary>
        /// Builds a "Similaridade Faces" link between the two entities and stores the score with
        /// format N2 in the current culture, so 87.5 becomes "87.50" or "87,50" depending on the
        /// culture.
        /// </summary>
        internal static Ligacao GetLigacaoFotoFaceSemelhanca(double semelhanca, Entidade entidadeA, Entidade entidadeB)
        {
            var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "Similaridade Faces");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
            Ligacao novaLigacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributos = novaLigacao.GetJAtributos();

            ObjetoHelper.CriarAtributoLigacao(jAtributos, semelhanca.ToString("N2"), ligacaoPadrao, ligacaoModelo, "Similaridade");

            AtributoHelperGetParametros getParams = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador == true).ToList(),
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, getParams);
            novaLigacao.SetJAtributos(jAtributos, true);

            // The entities were already passed to the constructor; they are assigned again after
            // the attributes are set.
            novaLigacao.EntidadeA = entidadeA;
            novaLigacao.EntidadeB = entidadeB;

            return novaLigacao;
        }

        /// <summary>
        /// Single-pair version of the same score. It returns null when the score is below corte and
        /// leaves Fonte and ObjetoFotoFace unset on a match.
        /// </summary>
        public static FotoFaceSemelhanca GetSemelhancaFotoface(FotoFace faceOriginal, FotoFace fotoPesquisa, double tolerancia, int corte)
        {
            double iguais = 0;
            for (int i = 0; i < 128; i++)
            {
                if (Math.Abs(faceOriginal.Features[i] - fotoPesquisa.Features[i]) < tolerancia)
                {
                    iguais++;
                }
            }
            double semelhanca = iguais / 128 * 100;
            if (semelhanca >= corte)
            {
                return new FotoFaceSemelhanca()
                {
                    Face = fotoPesquisa,
                    Semelhanca = semelhanca
                };
            }

            return null;
        }

        /// <summary>
        /// In the color matrix, row 0 (red input) feeds the blue output and row 2 (blue input)
        /// feeds the red output, while green and alpha pass through and the bottom row adds no
        /// offset. The result is a new bitmap that the caller must dispose.
        /// </summary>
        static Bitmap SwapRedAndBlueChannels(Bitmap bitmap)
        {
            var matrix = new ColorMatrix(new float[][]
            {
                new float[] {0, 0, 1, 0, 0},
                new float[] {0, 1, 0, 0, 0},
                new float[] {1, 0, 0, 0, 0},
                new float[] {0, 0, 0, 1, 0},
                new float[] {0, 0, 0, 0, 1},
            });

            var attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix);

            var result = new Bitmap(bitmap.Width, bitmap.Height);
            GraphicsUnit unidade = GraphicsUnit.Pixel;

            using (var g = Graphics.FromImage(result))
            {
                // The destination is the source bounds in pixels and the source rectangle is the
                // full image, so it is drawn at a 1:1 scale with only the colors changed.
                g.DrawImage(bitmap, System.Drawing.Rectangle.Round(bitmap.GetBounds(ref unidade)), 0, 0, bitmap.Width, bitmap.Height,
                    GraphicsUnit.Pixel, attributes);
            }
            return result;
        }

        /// <summary>
        /// Timing routine over two fixed folders. The first pass runs GetFacesDasImagens with one
        /// private model set; the second pass calls the shared-model overload for each file, so
        /// Inicializar must have run. The progress bar is updated through Dispatcher.Invoke, so the
        /// method can run off the UI thread.
        /// </summary>
        internal static void PerformanceTest(UCProgressBar ucProgressBar)
        {
            string caminhoImagensGrandes = @"C:\Users\analista\Pictures\Imagens Grandes";
            string caminhoImagensPequenas = @"C:\Users\analista\Pictures\Imagens Pequenas";

            string[] listaArquivosGrandes = Directory.GetFiles(caminhoImagensGrandes);
            string[] listaArquivosPequenos = Directory.GetFiles(caminhoImagensPequenas);
            int count = 0;
            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.progressBar.IsIndeterminate = false;
                ucProgressBar.Total = listaArquivosGrandes.Length;
                ucProgressBar.progressBar.Progress = count;
                ucProgressBar.SetLabel($"Processando imagens grandes ({count} de {listaArquivosGrandes.Length})");
            });

            Stopwatch sw = new Stopwatch();
            sw.Start();
            // count is passed by value, so the increments inside GetFacesDasImagens do not change
            // it here, and the second loop starts again from 0.
            GetFacesDasImagens(listaArquivosGrandes, count, ucProgressBar);
            sw.Stop();
            // The "c" format gives the constant form hh:mm:ss.fffffff, for example
            // 00:01:23.4567890.
            string tempoImagensGrandes = sw.Elapsed.ToString("c");
            sw = new Stopwatch();

            sw.Start();
            foreach (var arquivo in listaArquivosGrandes)
            {
                List<FotoFace> fotoFaces = null;
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(arquivo))
                {
                    GetFacesDaImagem(global::_solrezo.UTILS.ImagemHelper.imagemParaByteArray(image), out fotoFaces);
                }
                count++;
                // Invoke is synchronous, so the lambda reads count right after it was incremented
                // and the label shows the current file number.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel($"Processando imagens grandes ({count} de {listaArquivosGrandes.Length})");
                    ucProgressBar.progressBar.Progress += 1;
                });
            }
            sw.Stop();
            string tempoImagensGrandes2 = sw.Elapsed.ToString("c");

            count = 0;
            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.progressBar.IsIndeterminate = false;
                ucProgressBar.Total = listaArquivosGrandes.Length;
                ucProgressBar.progressBar.Progress = count;
                ucProgressBar.SetLabel($"Processando imagens pequenas ({count} de {listaArquivosPequenos.Length})");
            });

            Application.Current.Dispatcher.Invoke(() =>
            {
                CbMessageBox.Show($"Teste finalizado.\n\nImagens grandes: {tempoImagensGrandes}\nImagens pequenas: {tempoImagensGrandes2}");
            });
        }


        /// <summary>
        /// Creates one detector, predictor and network, reuses them through the private overload
        /// for every file, and disposes them after the loop. Errors during face extraction are
        /// caught and shown inside that overload, so the loop goes on to the next file.
        /// </summary>
        private static void GetFacesDasImagens(string[] listaArquivos, int count, UCProgressBar ucProgressBar)
        {
            FrontalFaceDetector detector = Dlib.GetFrontalFaceDetector();
            ShapePredictor predictor = ShapePredictor.Deserialize(arquivoPrediction.FullName);
            LossMetric dnn = LossMetric.Deserialize(arquivoResnet.FullName);

            foreach (var arquivo in listaArquivos)
            {
                List<FotoFace> fotoFaces = null;
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(arquivo))
                {
                    GetFacesDaImagem(global::_solrezo.UTILS.ImagemHelper.imagemParaByteArray(image), out fotoFaces, detector, predictor, dnn);
                }
                count++;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel($"Processando imagens ({count} de {listaArquivos.Length})");
                    ucProgressBar.progressBar.Progress += 1;
                });
            }

            detector.Dispose();
            predictor.Dispose();
            dnn.Dispose();
        }

        /// <summary>
        /// Runs the link analysis: clustering of the descriptors, one entity per cluster, then
        /// links between entities whose faces come from the same file. The order matters because
        /// PrepararEntidadesFaces fills entidades and returns the map that the link step reads.
        /// Every face needs 128-element Features.
        /// </summary>
        internal static (List<Entidade> entidades, List<Ligacao> ligacoes) GerarAnaliseDeVinculosDasFaces(FotoFace[] facesEncontradas)
        {
            List<Entidade> entidades = new List<Entidade>();
            List<Ligacao> ligacoes = new List<Ligacao>();

            var clustersDasEntidades = GerarClusters(facesEncontradas);
            var pessoasEncontradas = PrepararEntidadesFaces(entidades, facesEncontradas, clustersDasEntidades);
            PrepararLigacoesFaces(ligacoes, pessoasEncontradas);

            return (entidades, ligacoes);
        }

        /// <summary>
        /// Compares each unordered pair of faces once, n(n-1)/2 comparisons (10 for 5 faces), and
        /// adds an edge when their Euclidean distance is below 0.5. Chinese whispers with 100
        /// iterations then assigns a cluster label to each node.
        /// </summary>
        private static Dictionary<uint, List<uint>> GerarClusters(FotoFace[] listaFaces)
        {
            List<SamplePair> edges = new List<SamplePair>();
            int tamanhobanco = listaFaces.Count();
            for (uint i = 0; i < tamanhobanco; i++)
            {
                for (uint j = i + 1; j < tamanhobanco; j++)
                {

                    // Each descriptor is wrapped as a 1×128 matrix, so the Length of the
                    // difference is the Euclidean distance between two faces.
                    Matrix<float> face1 = new Matrix<float>(listaFaces[i].Features, 1, 128);
                    Matrix<float> face2 = new Matrix<float>(listaFaces[j].Features, 1, 128);
                    if (Dlib.Length(face1 - face2) < 0.5)
                    {
                        edges.Add(new SamplePair(i, j));
                    }
                }
            }
            // The cluster count is discarded; lista holds one label per node index.
            Dlib.ChineseWhispers(edges, 100, out _, out uint[] lista);

            Dictionary<uint, List<uint>> grupos = new Dictionary<uint, List<uint>>();

            // Inverts labels into groups: labels [0, 1, 0] give {0: [0, 2], 1: [1]}, with face
            // indices in ascending order inside each group.
            for (uint x = 0; x < lista.Count(); x++)
            {
                if (grupos.ContainsKey(lista[x]))
                {
                    grupos[lista[x]].Add(x);
                }
                else
                {
                    grupos[lista[x]] = new List<uint>() { x };
                }
            }

            return grupos;
        }

        /// <summary>
        /// Builds a "Relação Faces" link that stores face A's full path and a serialized file
        /// reference for that path, then hashes the discriminator attributes as the other builders
        /// do.
        /// </summary>
        private static Ligacao CriarLigacaoEntreFaces(Entidade entidadeA, Entidade entidadeB, FotoFace arquivoFaceA, FotoFace arquivoFaceB)
        {
            var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "Relação Faces");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
            Ligacao novaLigacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributos = novaLigacao.GetJAtributos();

            ObjetoHelper.CriarAtributoLigacao(jAtributos, arquivoFaceA.CaminhoCompletoArquivo, ligacaoPadrao, ligacaoModelo, "Caminho do Arquivo");
            ObjetoHelper.CriarAtributoLigacao(jAtributos, ArquivoHelper.GetArquivoPathString(arquivoFaceA.CaminhoCompletoArquivo).ToJObject(false).ToString(), ligacaoPadrao, ligacaoModelo, "Arquivo");
            novaLigacao.EntidadeA = entidadeA;
            novaLigacao.EntidadeB = entidadeB;
            AtributoHelperGetParametros getParams = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador == true).ToList(),
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, getParams);
            novaLigacao.SetJAtributos(jAtributos, true);

            return novaLigacao;
        }

        /// <summary>
        /// Thin extension that wraps the face, cut-off percentage and selection flag in a
        /// FotoFacePesquisa.
        /// </summary>
        internal static FotoFacePesquisa GerarObjetoDePesquisa(this FotoFace fotoFace, double percentualCorte, bool selecionar)
        {
            return new FotoFacePesquisa(fotoFace, percentualCorte, selecionar);
        }

        /// <summary>
        /// Wraps each set in an ItemConjunto, keeping the input order, in a collection that
        /// bindings can observe.
        /// </summary>
        internal static ObservableCollection<ItemConjunto> GetListaAuxiliarParaContagemDeFaces(this List<Conjunto> listaConjuntos)
        {
            ObservableCollection<ItemConjunto> fotoFaceConjunto = new ObservableCollection<ItemConjunto>();
            foreach (var conjunto in listaConjuntos)
            {
                fotoFaceConjunto.Add(new ItemConjunto(conjunto));
            }
            return fotoFaceConjunto;
        }

        /// <summary>
        /// Wraps each search file in an ItemPesquisa, keeping the input order.
        /// </summary>
        internal static ObservableCollection<ItemPesquisa> GetListaAuxiliarParaContagemDeFacesEmPesquisas(this List<ArquivoCaseboard> listaPesquisas)
        {
            ObservableCollection<ItemPesquisa> fotoFacePesquisa = new ObservableCollection<ItemPesquisa>();
            foreach (var pesquisa in listaPesquisas)
            {
                fotoFacePesquisa.Add(new ItemPesquisa(pesquisa));
            }

            return fotoFacePesquisa;
        }

        /// <summary>
        /// Flattens the items into listaComOrigem, tagging each face with the Tipo of the item it
        /// came from; existing entries are kept and new ones are appended.
        /// </summary>
        internal static void PreencherListaDeFotoFacesComOrigem(this List<FotoFaceOrigem> listaComOrigem, List<ItemFotoFace> itensFotoFace)
        {
            foreach (var item in itensFotoFace)
            {
                foreach (var foto in item.ListaFaces)
                {
                    listaComOrigem.Add(new FotoFaceOrigem(foto, item.Tipo));
                }
            }
        }



        /// <summary>
        /// Returns an empty map and adds nothing when there are no groups or when every group has a
        /// single face. Otherwise it creates one entity per group, singletons included, and uses
        /// the group's first face index as the representative whose file name and crop describe the
        /// entity.
        /// </summary>
        internal static Dictionary<Entidade, List<FotoFace>> PrepararEntidadesFaces(this List<Entidade> entidades, FotoFace[] listaFaces, Dictionary<uint, List<uint>> grupos)
        {
            Dictionary<Entidade, List<FotoFace>> encontrados = new Dictionary<Entidade, List<FotoFace>>();
            if (grupos.Count == 0)
            {
                return encontrados;
            }

            // {0: [0], 1: [1]} produces nothing, while {0: [0, 2], 1: [1]} produces two entities,
            // one of them for the lone face 1.
            if (!grupos.Values.Where(gru => gru.Count > 1).Any())
            {
                return encontrados;
            }

            foreach (var valores in grupos.Values)
            {
                uint valor = valores.First();

                var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Foto de Identificação");
                EntidadeModelo modeloEntidade = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
                Entidade novaEntidade = new Entidade(modeloEntidade, App.UsuarioLogado.UsuarioID, modeloEntidade.Icones.First());

                JObject jAtributos = novaEntidade.GetJAtributos();

                ObjetoHelper.CriarAtributoEntidade(jAtributos, listaFaces[valor].NomeArquivo, entidadePadrao, modeloEntidade, "Caminho do Arquivo");
                ObjetoHelper.CriarAtributoEntidade(jAtributos, listaFaces[valor].ToJObject(false).ToString(), entidadePadrao, modeloEntidade, "Imagem com Rosto(s)");
                // The display image holds the crop bytes, but its name fields come from
                // NomeArquivo; for byte-input faces that is "Temp", which FileInfo resolves
                // against the current directory.
                Arquivo arquivo = new Arquivo();
                FileInfo file = new FileInfo(listaFaces[valor].NomeArquivo);
                arquivo.Binario = listaFaces[valor].ImagemFace;
                arquivo.NomeArquivoCompleto = file.FullName;
                arquivo.NomeArquivo = file.Name;
                arquivo.Extensao = file.Extension;
                arquivo.TipoObjeto = TipoObjeto.Entidade;
                novaEntidade.ImagemExibicao = arquivo;
                AtributoHelperGetParametros getParams = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = modeloEntidade.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(novaEntidade),
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, getParams);

                novaEntidade.SetJAtributos(jAtributos, true);

                List<FotoFace> arquivos = new List<FotoFace>();
                foreach (var id in valores)
                {
                    arquivos.Add(listaFaces[id]);
                }
                encontrados[novaEntidade] = arquivos;
            }

            // The caller's list gets the same entity instances that key the returned map, so later
            // links refer to objects in entidades.
            entidades.AddRange(encontrados.Keys.ToList());

            return encontrados;
        }

        /// <summary>
        /// Creates a "Relação Faces" link for each pair of different entities that both hold a face
        /// from the same file name. hash maps each new link's Guid to that file name, so one pair
        /// can get one link per shared file but not a second link when the reverse direction is
        /// visited.
        /// </summary>
        internal static void PrepararLigacoesFaces(this List<Ligacao> ligacoes, Dictionary<Entidade, List<FotoFace>> hashArquivosEntidades)
        {
            Hashtable hash = new Hashtable();
            foreach (var entidade in hashArquivosEntidades)
            {
                Entidade entidadeAtual = entidade.Key;
                foreach (var fotoFace in entidade.Value)
                {
                    string nome = fotoFace.NomeArquivo;
                    foreach (var entitddadeRelacionar in hashArquivosEntidades)
                    {
                        Entidade entidadeLigada;
                        // Entities are compared by Guid, so an entity is never linked to itself.
                        if (entitddadeRelacionar.Key.Guid != entidadeAtual.Guid)
                        {
                            entidadeLigada = null;
                            foreach (var faceRelacionar in entitddadeRelacionar.Value)
                            {
                                if (nome == faceRelacionar.NomeArquivo)
                                {
                                    entidadeLigada = entitddadeRelacionar.Key;
                                    if (entidadeLigada != null)
                                    {
                                        // Looks for an existing link between the two entities, in
                                        // either direction, that was recorded for this same file
                                        // name. Example: X and Y share a.jpg and b.jpg, so X's
                                        // pass creates two links; Y's pass finds both and adds
                                        // none.
                                        Ligacao ligacao = ligacoes.FirstOrDefault(lig => ((lig.EntidadeA.Guid == entidadeAtual.Guid && lig.EntidadeB.Guid == entidadeLigada.Guid) || (lig.EntidadeB.Guid == entidadeAtual.Guid && lig.EntidadeA.Guid == entidadeLigada.Guid)) && hash.ContainsKey(lig.Guid) && hash[lig.Guid].ToString() == faceRelacionar.NomeArquivo);
                                        if (ligacao is null || !hash.ContainsKey(ligacao.Guid) || hash[ligacao.Guid].ToString() != faceRelacionar.NomeArquivo)
                                        {
                                            Ligacao nova = CriarLigacaoEntreFaces(entidadeAtual, entidadeLigada, fotoFace, faceRelacionar);
                                            if (nova == null)
                                            {
                                                break;
                                            }
                                            ligacoes.Add(nova);
                                            hash[nova.Guid] = fotoFace.NomeArquivo;
                                            // After the first matching face in the other entity,
                                            // the scan moves on to the next entity, so each face
                                            // of the current entity yields at most one new link
                                            // per other entity.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
