/*
 * Selects one of a file's three timestamps: creation, last access or last write.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum FileTimeType
    {
        CreationTime,
        LastAccessTime,
        LastWriteTime,
    }
}
