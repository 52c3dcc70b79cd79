using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

namespace frmsExtensions
{
    /// <summary>
    /// diese Struktur dient der Übergabe von Extensions: string _e (z.B. "xlsx" -> ohne Punkt)
    /// und einer Beschreibung: string _d (z.B. "AutoCAD Zeichnung")
    /// </summary>
    public struct FileExtension
    {
        /// <summary>
        /// The extension is given without the dot, for example "xlsx"; the dialog code adds "*."
        /// itself.
        /// </summary>
        public string Extension;
        public string Description;
        public FileExtension(string _e, string _d)
        {
            Extension = _e;
            Description = _d;
        }
    }
    public static class StandardFileExtensions
    {
        /// <summary>
        /// "*" together with the added "*." gives the filter "*.*", which matches every file.
        /// </summary>
        private static FileExtension _AlleDateien = new FileExtension("*", "Alle Dateien");
        private static FileExtension _Excel = new FileExtension("xls*", "Microsoft Excel");
        private static FileExtension _Excel97 = new FileExtension("xls", "Microsoft Excel 2003");
        private static FileExtension _Excel2010 = new FileExtension("xlsx", "Microsoft Excel 2010");
        private static FileExtension _AutoCADDrawing = new FileExtension("dwg", "AutoCAD Zeichnung");
        private static FileExtension _XMLDatei = new FileExtension("xml", "XML-Datei");
        private static FileExtension _TXTDatei = new FileExtension("txt", "Textdatei");
        private static FileExtension _CFGDatei = new FileExtension("cfg", "Konfigurationsdatei");

        //Zugriffsfunktionen
        public static FileExtension AlleDateien { get { return _AlleDateien; } }
        public static FileExtension Excel { get { return _Excel; } }
        public static FileExtension Excel97 { get { return _Excel97; } }
        public static FileExtension Excel2010 { get { return _Excel2010; } }
        public static FileExtension AutoCADDrawing { get { return _AutoCADDrawing; } }
        public static FileExtension XMLDatei { get { return _XMLDatei; } }
        public static FileExtension TXTDatei { get { return _TXTDatei; } }
        public static FileExtension CFGDatei { get { return _CFGDatei; } }
    }
    /// <summary>
    /// dieses Modul stellt Standarddialoge zum Öffnen von Dateien bereit
    /// </summary>
    public static class StandardDialogs
    {
        public static string dtOpenFileDialog(this Assembly _this, List<FileExtension> _fes)
        {
            return dtOpenFileDialog(_this, _fes, "");
        }
        /// <summary>
        /// Öffnet den Standarddialog zur Dateiauswahl mit den angegebenen Filtern
        /// </summary>
        /// <param name="_this">die aktuelle Assembly</param>
        /// <param name="_fes">mehrere Endungen und Bezeichnungen inkl. Alle Dateien Filter einstellbar</param>
        /// <param name="_FileName">angegebener Filename</param>
        /// <returns>gewählter Dateiname oder null bei Abbruch</returns>
        public static string dtOpenFileDialog(this Assembly _this, List<FileExtension> _fes, string _FileName)
        {
            //Formatting the string for filtering with right extensions
            string _filter = "";
            foreach (FileExtension _fe in _fes)
            {
                // Each entry adds "|Description|*.ext", so two entries give "|A|*.a|B|*.b" before
                // the first bar is cut off.
                _filter += "|" + _fe.Description + "|*." + _fe.Extension;
            }
            // The list must not be empty, because Substring(1) on an empty filter throws.
            _filter = _filter.Substring(1);
            using (OpenFileDialog _ofd = new OpenFileDialog())
            {
                _ofd.FileName = _FileName;
                _ofd.AddExtension = true;
                _ofd.Filter = _filter;
                // The first entry of the list also becomes the default extension.
                _ofd.DefaultExt = _fes[0].Extension;
                DialogResult _dr = _ofd.ShowDialog();
                // Cancel or any result other than OK returns null instead of a file name.
                if (_dr != DialogResult.OK)
                    return null;
                else
                    return _ofd.FileName;
            }
        }
    }
}
