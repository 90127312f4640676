/*
 * Keeps one shared YOLO detector in a static field, loads it from a model folder or configuration,
 * runs object detection on image files and draws the detections onto the image. Initialize must
 * succeed before Detect; until then Detect returns null. The wrapper instance doubles as a lock,
 * so detections and the disposal of an old wrapper do not overlap. Box colours come from GetBrush,
 * which maps each detection's confidence to one of three colours.
 */
using Alturos.Yolo;
using Alturos.Yolo.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Ink;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{

    public static class DeteccaoDeObjetosHelper
    {
        /// <summary>
        /// Null until Initialize succeeds and again after a failed reinitialization; it also serves
        /// as the lock object in Detect and Initialize.
        /// </summary>
        public static YoloWrapper _yoloWrapper;


        public static void Initialize(string path)
        {
            var configurationDetector = new YoloConfigurationDetector();
            try
            {
                // When no configuration is found in the folder, the method returns and leaves any
                // existing wrapper in place.
                YoloConfiguration config = configurationDetector.Detect(path);
                if (config == null) { return; }
                Initialize(config);
            }
            catch (Exception exception)
            {
                // The message box is marshalled to the UI thread through the Dispatcher, so this
                // overload can run on a worker thread.
                Application.Current.Dispatcher.Invoke(() => {
                    CbMessageBox.Show($"Cannot found a valid dataset {exception}", Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                });
            }
        }

        public static void Initialize(YoloConfiguration config)
        {
            try
            {
                
                //reinicia a instância para esta finalizar a close.
                if (_yoloWrapper != null)
                {
                    // The field is cleared before disposal so later Detect calls return null, and
                    // locking the old instance waits for a detection that already holds its lock.
                    var previous = _yoloWrapper;
                    lock (previous)
                    {
                        _yoloWrapper = null;
                        previous.Dispose();
                    }
                }


                // No GPU settings are passed to the wrapper.
                GpuConfig gPUConfig = null;
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                // If construction throws, the empty catch swallows the exception and the field
                // stays null, so Detect returns null afterwards.
                _yoloWrapper = new YoloWrapper(config.ConfigFile, config.WeightsFile, config.NamesFile, gPUConfig);
                stopwatch.Stop();
            }
            catch (Exception)
            {

            }
        }

        public static List<YoloItem> DetectSelectedImage(string pathImage)
        {
            // This always takes the in-memory path, passing the file's bytes to the wrapper.
            var items = Detect(pathImage,true);
            return items;
        }

        public static List<YoloItem> Detect(string pmagePath, bool memoryTransfer = true)
        {
            // The method returns null rather than an empty list when no detector is loaded, so
            // callers must check for null.
            if (_yoloWrapper == null) {return null; }
            // Every call blocks the calling thread for 250 ms before the image is read.
            Thread.Sleep(250);

            byte[] imageData = File.ReadAllBytes(pmagePath);

            if (memoryTransfer)
            {
                // The lock serializes detections on the shared wrapper.
                lock (_yoloWrapper)
                    return _yoloWrapper.Detect(imageData).ToList();
            }
            else
            {
                lock (_yoloWrapper)
                    return _yoloWrapper.Detect(pmagePath).ToList();
            }
        }

        public static System.Drawing.Image DrawBoundingBoxes(List<YoloItem> items, string pathImagem, YoloItem selectedItem = null)
        {
            // Image.FromFile keeps the file locked until the image is disposed; the caller owns
            // the returned image and must dispose it.
            System.Drawing.Image bitmapImage = System.Drawing.Image.FromFile(pathImagem);
            using (var graphics = Graphics.FromImage(bitmapImage))
            {
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        var x = item.X;
                        var y = item.Y;
                        var width = item.Width;
                        var height = item.Height;

                        var brushponint = GetBrush(item.Confidence);

                        // The pen width scales with the image; for example, an image 1750 pixels
                        // wide gets 10-pixel outlines.
                        var penWidth = bitmapImage.Width / 175f;
                        using (var pen = new System.Drawing.Pen(brushponint, penWidth))
                        using (var brush = new System.Drawing.SolidBrush(Color.FromArgb(150, 255, 255, 102)))
                        {

                            // Only an item equal to selectedItem gets a translucent yellow fill
                            // (alpha 150), drawn before the outline so the outline stays on top.
                            if (item.Equals(selectedItem))
                                graphics.FillRectangle(brush, x, y, width, height);

                            graphics.DrawRectangle(pen, x, y, width, height);
                        }
                    }
                }
                graphics.Flush();
            }
            return bitmapImage;
        }

        /// <summary>
        /// Unlike the other overload, this one draws only items whose Type matches objeto exactly
        /// by string equality, with no fill; items must not be null here because Where is called on
        /// it directly.
        /// </summary>
        public static Image DrawBoundingBoxes(List<YoloItem> items, string pathImagem, string objeto)
        {
            System.Drawing.Image bitmapImage = System.Drawing.Image.FromFile(pathImagem);
            using (var graphics = Graphics.FromImage(bitmapImage))
            {

                foreach (var item in items.Where(x => x.Type == objeto))
                {
                    var x = item.X;
                    var y = item.Y;
                    var width = item.Width;
                    var height = item.Height;

                    var brushponint = GetBrush(item.Confidence);

                    var penWidth = bitmapImage.Width / 175f;
                    using (var pen = new System.Drawing.Pen(brushponint, penWidth))
                    using (var brush = new System.Drawing.SolidBrush(Color.FromArgb(150, 255, 255, 102)))
                    {
                        graphics.DrawRectangle(pen, x, y, width, height);
                    }
                }
                graphics.Flush();
            }
            return bitmapImage;
        }

        private static System.Drawing.Brush GetBrush(double confidence)
        {
            // For example, 0.7 gives GreenYellow, 0.5 and 0.3 give Orange (0.5 falls in the upper
            // bound of the second band), and 0.2 or 0.1 give DarkRed.
            if (confidence > 0.5)
            {
                return System.Drawing.Brushes.GreenYellow;
            }
            if (confidence > 0.2 && confidence <= 0.5)
            {
                return System.Drawing.Brushes.Orange;
            }

            return System.Drawing.Brushes.DarkRed;
        }
    }
}
