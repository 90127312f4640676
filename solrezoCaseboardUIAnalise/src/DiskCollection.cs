using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The machine's ready drives, for the drive list of PesquisaEmArquivos: Name is the drive letter, Description
    /// the volume label (or the drive type when it has none).
    /// </summary>
    public class DiskCollection : IEnumerable<DiskCollection.LogicalDriveInfo>
    {
        public class LogicalDriveInfo
        {
            public string Name { get; set; }
            public string Description { get; set; }
        }

        private readonly List<LogicalDriveInfo> drives = new List<LogicalDriveInfo>();

        /// <summary>Reads the drives; false when none could be read.</summary>
        public bool Load()
        {
            drives.Clear();
            try
            {
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (!drive.IsReady)
                        continue;
                    string label = drive.VolumeLabel;
                    drives.Add(new LogicalDriveInfo
                    {
                        Name = drive.Name.TrimEnd('\\', '/', ':'),
                        Description = string.IsNullOrEmpty(label) ? drive.DriveType.ToString() : label
                    });
                }
            }
            catch (Exception)
            {
                return false;
            }
            return drives.Count > 0;
        }

        public IEnumerator<LogicalDriveInfo> GetEnumerator() => drives.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
