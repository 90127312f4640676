// Stand-in for WindowsAPICodePack (not served): CommonOpenFileDialog over WPF's own file and folder dialogs,
// and ShellObject's properties read from the file system (the Windows property system is not rebuilt).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }
        public string Title { get; set; }
        public IEnumerable<string> FileNames { get; private set; } = Array.Empty<string>();
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            bool? ok;
            if (IsFolderPicker)
            {
                var d = new OpenFolderDialog { Multiselect = Multiselect, Title = Title };
                ok = d.ShowDialog();
                FileNames = d.FolderNames;
                FileName = d.FolderName;
            }
            else
            {
                var d = new OpenFileDialog { Multiselect = Multiselect, Title = Title };
                ok = d.ShowDialog();
                FileNames = d.FileNames;
                FileName = d.FileName;
            }
            return ok == true ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }
    }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    public class ShellPropertyDescription
    {
        public string DisplayName { get; internal set; }
    }

    public interface IShellProperty
    {
        ShellPropertyDescription Description { get; }
        object ValueAsObject { get; }
    }

    internal class FileProperty : IShellProperty
    {
        public ShellPropertyDescription Description { get; set; }
        public object ValueAsObject { get; set; }
    }
}

namespace Microsoft.WindowsAPICodePack.Shell
{
    using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

    public class ShellProperties
    {
        public IEnumerable<IShellProperty> DefaultPropertyCollection { get; internal set; }
    }

    public class ShellObject
    {
        public ShellProperties Properties { get; private set; }

        public static ShellObject FromParsingName(string parsingName)
        {
            var fi = new FileInfo(parsingName);
            if (!fi.Exists) throw new FileNotFoundException("File not found", parsingName);
            IShellProperty P(string name, object value) => new FileProperty { Description = new ShellPropertyDescription { DisplayName = name }, ValueAsObject = value };
            var props = new List<IShellProperty>
            {
                P("Name", fi.Name), P("Size", fi.Length), P("Date created", fi.CreationTime),
                P("Date modified", fi.LastWriteTime), P("Date accessed", fi.LastAccessTime), P("Attributes", fi.Attributes)
            };
            return new ShellObject { Properties = new ShellProperties { DefaultPropertyCollection = props } };
        }
    }
}
