// Stand-in for the Windows Shell32 COM library (ShellClass, Folder, FolderItem): not the real library;
// a Folder over a directory of the real file system with the columns name, size, type, date modified.
using System.IO;

namespace Shell32
{
    /// <summary>
    /// NameSpace wraps an existing directory; ParseName gives an item only for an existing file,
    /// and GetDetailsOf reads its FileInfo, or gives the header for a null item.
    /// </summary>
    public interface FolderItem { }

    public interface Folder
    {
        FolderItem ParseName(string bName);
        string GetDetailsOf(object vItem, int iColumn);
    }

    public class ShellClass
    {
        public virtual Folder NameSpace(object vDir)
        {
            string dir = vDir as string;
            return dir != null && Directory.Exists(dir) ? new DirFolder(dir) : null;
        }
    }

    class FileItem : FolderItem
    {
        public FileInfo Info;
    }

    class DirFolder : Folder
    {
        static readonly string[] Columns = { "Name", "Size", "Item type", "Date modified" };
        readonly string dir;

        public DirFolder(string dir) { this.dir = dir; }

        public FolderItem ParseName(string bName)
        {
            string path = Path.Combine(dir, bName);
            return File.Exists(path) ? new FileItem { Info = new FileInfo(path) } : null;
        }

        public string GetDetailsOf(object vItem, int iColumn)
        {
            if (iColumn < 0 || iColumn >= Columns.Length) return string.Empty;
            FileItem item = vItem as FileItem;
            if (item == null) return vItem == null ? Columns[iColumn] : string.Empty;
            FileInfo f = item.Info;
            switch (iColumn)
            {
                case 0: return f.Name;
                case 1: return ((f.Length + 1023) / 1024).ToString("N0") + " KB";
                case 2: return f.Extension.Length > 1 ? f.Extension.Substring(1).ToUpperInvariant() + " File" : "File";
                default: return f.LastWriteTime.ToString("g");
            }
        }
    }
}
