/*
 * Gathers byte helpers for GZip compression and decompression, and two serialization binders that
 * map type names written by older assemblies onto types loaded now. Compress and Decompress are
 * inverses over the GZip format, and Decompress hands its input back unchanged when it cannot be
 * read as GZip. IgnoreVersionBinder renames Caseboard5 assembly names and versions to Caseboard6.
 * CaseboardSerializationBinder reduces solrezo and caseboard type names to their short name and
 * looks that name up again with FindActualTypeName across the assemblies of the current AppDomain.
 */
using System.IO;
using System;
using System.Text.RegularExpressions;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;
using System.Collections.Generic;

namespace _solrezo.UTILS
{
    public static class Serializador7
    {
        public static byte[] SerializeObjectsToByteArray(object obj)
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    stream.Position = 0;
                    stream.Close();
                    return stream.ToArray();
                }
            }
            catch { return null; }
        }

        public static byte[] ObjectToByteArray(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            byte[] ret = new MemoryStream().ToArray();

            return ret;
        }

        /// <summary>
        /// Efetua a compactação dos dados contidos no vetor de bytes informado.
        /// </summary>
        /// <param name="data"></param>
        public static byte[] Compress(byte[] data)
        {
            using (var compressor = new MemoryStream())
            {
                using (var zipStream = new GZipStream(compressor, CompressionMode.Compress))
                {
                    zipStream.Write(data, 0, data.Length);
                    // Closing the GZip stream writes its last block and footer into compressor,
                    // and reading ToArray before that would give incomplete data.
                    // MemoryStream.ToArray still works after the stream is closed.
                    zipStream.Close();
                    return compressor.ToArray();
                }
            }
        }

        /// <summary>
        /// Efetua a descompactação dos dados contidos no vetor de bytes informado.
        /// </summary>
        /// <param name="bSource"></param>
        public static byte[] Decompress(byte[] bSource)
        {
            // Any failure, such as input that is not GZip data, returns bSource itself, so bytes
            // that were never compressed pass straight through. A null bSource makes the
            // MemoryStream constructor throw and so comes back as null.
            try
            {
                using (MemoryStream memStrm = new MemoryStream(bSource))
                {
                    using (GZipStream zipStream = new GZipStream(memStrm, CompressionMode.Decompress))
                    {
                        using (MemoryStream dest = new MemoryStream())
                        {
                            zipStream.CopyTo(dest);
                            return dest.ToArray();
                        }
                    }
                }

            }
            catch (Exception)
            {
                return bSource;
            }


        }


    }

    // used for mapping from Caseboard5 to Caseboard6
    sealed class IgnoreVersionBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type tt = null;
            try
            {
                var asm = assemblyName.Split(',')[0].Replace("Caseboard5", "Caseboard6");

                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var ta = a.FullName.Split(',')[0];
                    var regEx = new Regex(@"Caseboard5, Version=\d+\.");
                    typeName = regEx.Replace(typeName, "Caseboard6, Version=6.");
                    if (ta == asm)
                    {
                        // Assembly.GetType gives null if the type is not in that assembly. The
                        // loop stops at the first assembly with the matching simple name either
                        // way, and tt stays null when none matches or anything throws.
                        tt = a.GetType(typeName);
                        break;
                    }
                }
            }
            catch (Exception) { }
            return tt;
        }
    }

    sealed class CaseboardSerializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            var asmsList = AppDomain.CurrentDomain.GetAssemblies().ToList();

            var corrigidoTypeName = typeName;

            // nas correções eventuais que estão sendo feitas manualmente 
            // isso precisa ser aferido somente para o que tenha feito os desserializador
            // do caseboard
            var aeTypeName = (assemblyName + typeName).ToLower();

            // Only names mentioning solrezo or caseboard, in any case, are rewritten. Other names
            // are resolved unchanged below.
            if (aeTypeName.Contains("solrezo") || aeTypeName.Contains("caseboard"))
            {
                if (typeName.Contains("System.Collections"))
                {
                    // Captures the text after "[[" up to the first comma, which is the first
                    // generic argument's full name ("Old.Ns.Item" in the example); any later
                    // arguments are dropped.
                    var regEx = new Regex(@"\[\[([^\,]+)");
                    var match = regEx.Match(typeName);
                    if (match.Success)
                    {
                        corrigidoTypeName = match.Groups[1].Value;
                        // Strips the namespace, leaving "Item", which is then resolved to its
                        // assembly-qualified name.
                        corrigidoTypeName = corrigidoTypeName.Substring(corrigidoTypeName.LastIndexOf('.') + 1);

                        corrigidoTypeName = FindActualTypeName(corrigidoTypeName, true);
                        // The result is always a List`1 of that single type, whatever collection
                        // the original name described.
                        corrigidoTypeName = string.Format("System.Collections.Generic.List`1[[{0}]]", corrigidoTypeName);
                    }
                }
                else
                {
                    // Keeps the short name after the last dot, e.g. "Old.Ns.Customer" gives
                    // "Customer". A name without a dot is kept whole, as LastIndexOf then gives
                    // -1.
                    corrigidoTypeName = typeName.Substring(typeName.LastIndexOf('.') + 1);
                    corrigidoTypeName = FindActualTypeName(corrigidoTypeName);
                }

                // corrigidoTypeName is null here when the short-name lookup in the non-collection
                // branch found nothing, and then no assembly search is attempted.
                if (corrigidoTypeName == null) return null;

            }

            // Names that were not rewritten above arrive here unchanged. The first loaded
            // assembly, in GetAssemblies order, that knows the name wins.
            foreach (var asm in asmsList)
            {
                var tp = asm.GetType(corrigidoTypeName);
                if (tp != null) return tp;
            }

            return null;
        }

        /// <summary>
        /// Se for encontrado o tipo será gerada a string com
        /// toda as informçaões necessárias para restaurar o 
        /// binder do objeto.
        /// </summary>
        /// <param name="name"></param>
        private static string FindActualTypeName(string name, bool withAssembly = false)
        {
            // Matches the short type name case-sensitively and returns the first hit in assembly
            // and type enumeration order. Two types that share a short name in different
            // namespaces therefore resolve to whichever comes first.
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var fn = asm.FullName.ToLower();
                // Only solrezo or caseboard assemblies, in any case, are searched.
                if (fn.Contains("solrezo") || fn.Contains("caseboard"))
                {
                    foreach (var type in asm.GetTypes())
                    {
                        if (name.Equals(type.Name))
                        {
                            /*As vezes pega um result da class Board do EntityFramework */
                            if (name.Equals("Board") && asm.FullName.Contains("Entities"))
                            {
                                // Only a Board in an assembly whose full name contains "Entities"
                                // is skipped, and the search goes on, so a Board from another
                                // assembly can still be returned.
                                continue;
                            }

                            if (!withAssembly)
                            {
                                return type.FullName;
                            }

                            return string.Format("{0}, {1}", type.FullName, asm.FullName);
                        }
                    }
                }
            }

            return null;
        }
    }
}
