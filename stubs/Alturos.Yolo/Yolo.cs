// Stand-in for Alturos.Yolo (not served): the YOLO object-detection engine is not rebuilt.
// The configuration files are still found in their folder; a detector made from them detects no object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alturos.Yolo.Model;

namespace Alturos.Yolo.Model
{
    public class YoloItem
    {
        public string Type { get; set; }
        public double Confidence { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>The program's flag for an object found on an invalid or tampered file (read by the UI).</summary>
        public bool InvalidoEAdulterado { get; set; }
    }
}

namespace Alturos.Yolo
{
    public class YoloConfiguration
    {
        public YoloConfiguration(string configFile, string weightsFile, string namesFile)
        {
            ConfigFile = configFile;
            WeightsFile = weightsFile;
            NamesFile = namesFile;
        }

        public string ConfigFile { get; }
        public string WeightsFile { get; }
        public string NamesFile { get; }
    }

    public class GpuConfig
    {
        public int GpuIndex { get; set; }
    }

    public class YoloConfigurationDetector
    {
        /// <summary>The .cfg, .weights and .names files of the folder; null when one is missing.</summary>
        public YoloConfiguration Detect(string path = ".")
        {
            string Find(string extension) => Directory.GetFiles(path, "*" + extension).FirstOrDefault();
            string cfg = Find(".cfg"), weights = Find(".weights"), names = Find(".names");
            return cfg == null || weights == null || names == null ? null : new YoloConfiguration(cfg, weights, names);
        }
    }

    public class YoloWrapper : IDisposable
    {
        public YoloWrapper(string configurationFilename, string weightsFilename, string namesFilename, GpuConfig gpuConfig = null)
        {
            foreach (var file in new[] { configurationFilename, weightsFilename, namesFilename })
                if (!File.Exists(file)) throw new FileNotFoundException("Cannot find the file", file);
        }

        public IEnumerable<YoloItem> Detect(byte[] imageData) => Enumerable.Empty<YoloItem>();

        public IEnumerable<YoloItem> Detect(string filepath) => Enumerable.Empty<YoloItem>();

        public void Dispose() { }
    }
}
