// Stand-in for SpreadsheetLight.SLDocument (not served here): a workbook with one first sheet (or an .xlsx opened
// from a path), cells set by 1-based row and column, styles, merges, pictures, saved as .xlsx. The work is done by ClosedXML.
using System;
using ClosedXML.Excel;

namespace SpreadsheetLight
{
    public class SLDocument : IDisposable
    {
        public const string DefaultFirstSheetName = "Sheet1";

        private readonly XLWorkbook libro;
        private readonly string rutaArchivo;
        private IXLWorksheet hoja;

        public SLDocument()
        {
            libro = new XLWorkbook();
            hoja = libro.Worksheets.Add(DefaultFirstSheetName);
        }

        public bool RenameWorksheet(string NombreActual, string NombreNuevo)
        {
            IXLWorksheet encontrada;
            if (!libro.Worksheets.TryGetWorksheet(NombreActual, out encontrada)) return false;
            encontrada.Name = NombreNuevo;
            return true;
        }

        public bool SetCellValue(int Fila, int Columna, string Dato)
        {
            hoja.Cell(Fila, Columna).SetValue(Dato);
            return true;
        }

        /// <summary>Writes the text as a number; text that is no number is not written (returns false).</summary>
        public bool SetCellValueNumeric(int Fila, int Columna, string Dato)
        {
            double numero;
            if (!double.TryParse(Dato, out numero)) return false;
            hoja.Cell(Fila, Columna).SetValue(numero);
            return true;
        }

        public void SaveAs(string RutaArchivo)
        {
            libro.SaveAs(RutaArchivo);
        }

        /// <summary>Opens an .xlsx file on its first sheet.</summary>
        public SLDocument(string RutaArchivo)
        {
            rutaArchivo = RutaArchivo;
            libro = new XLWorkbook(RutaArchivo);
            hoja = libro.Worksheet(1);
        }

        /// <summary>Opens an .xlsx file on the named sheet (the first sheet when there is no such sheet).</summary>
        public SLDocument(string RutaArchivo, string NombreHoja)
        {
            rutaArchivo = RutaArchivo;
            libro = new XLWorkbook(RutaArchivo);
            if (!libro.Worksheets.TryGetWorksheet(NombreHoja, out hoja)) hoja = libro.Worksheet(1);
        }

        /// <summary>Saves over the file the document was opened from.</summary>
        public void Save()
        {
            libro.SaveAs(rutaArchivo);
        }

        public bool SetCellValue(int Fila, int Columna, decimal Dato) { hoja.Cell(Fila, Columna).SetValue(Dato); return true; }
        public bool SetCellValue(int Fila, int Columna, double Dato) { hoja.Cell(Fila, Columna).SetValue(Dato); return true; }
        public bool SetCellValue(int Fila, int Columna, int Dato) { hoja.Cell(Fila, Columna).SetValue(Dato); return true; }
        public bool SetCellValue(int Fila, int Columna, long Dato) { hoja.Cell(Fila, Columna).SetValue(Dato); return true; }
        public bool SetCellValue(int Fila, int Columna, DateTime Dato) { hoja.Cell(Fila, Columna).SetValue(Dato); return true; }
        public bool SetCellValue(int Fila, int Columna, bool Dato) { hoja.Cell(Fila, Columna).SetValue(Dato); return true; }
        public bool SetCellValue(string Referencia, decimal Dato) { hoja.Cell(Referencia).SetValue(Dato); return true; }
        public bool SetCellValue(string Referencia, string Dato) { hoja.Cell(Referencia).SetValue(Dato); return true; }

        /// <summary>Formula text of the cell, without the leading "=" (empty when the cell has none).</summary>
        public string GetCellFormula(int Fila, int Columna)
        {
            return hoja.Cell(Fila, Columna).FormulaA1;
        }

        public bool SetColumnWidth(int Columna, double Ancho)
        {
            hoja.Column(Columna).Width = Ancho;
            return true;
        }

        public void AutoFitColumn(int ColumnaInicio, int ColumnaFin)
        {
            hoja.Columns(ColumnaInicio, ColumnaFin).AdjustToContents();
        }

        public SLWorksheetStatistics GetWorksheetStatistics()
        {
            IXLRange usado = hoja.RangeUsed();
            return new SLWorksheetStatistics(usado == null ? 0 : usado.ColumnCount());
        }

        public bool AddWorksheet(string NombreHoja)
        {
            if (libro.Worksheets.Contains(NombreHoja)) return false;
            hoja = libro.Worksheets.Add(NombreHoja);
            return true;
        }

        public bool MergeWorksheetCells(int FilaInicio, int ColumnaInicio, int FilaFin, int ColumnaFin)
        {
            hoja.Range(FilaInicio, ColumnaInicio, FilaFin, ColumnaFin).Merge();
            return true;
        }

        public SLStyle CreateStyle()
        {
            return new SLStyle();
        }

        public bool SetCellStyle(int Fila, int Columna, SLStyle Estilo)
        {
            Estilo.Aplicar(hoja.Cell(Fila, Columna).Style);
            return true;
        }

        public bool SetCellStyle(int FilaInicio, int ColumnaInicio, int FilaFin, int ColumnaFin, SLStyle Estilo)
        {
            Estilo.Aplicar(hoja.Range(FilaInicio, ColumnaInicio, FilaFin, ColumnaFin).Style);
            return true;
        }

        public bool SetColumnStyle(int Columna, SLStyle Estilo)
        {
            Estilo.Aplicar(hoja.Column(Columna).Style);
            return true;
        }

        public bool SetColumnStyle(int ColumnaInicio, int ColumnaFin, SLStyle Estilo)
        {
            Estilo.Aplicar(hoja.Columns(ColumnaInicio, ColumnaFin).Style);
            return true;
        }

        public bool SetRowStyle(int Fila, SLStyle Estilo)
        {
            Estilo.Aplicar(hoja.Row(Fila).Style);
            return true;
        }

        /// <summary>Places the picture with its top left corner on its anchor cell, at its size in pixels.</summary>
        public bool InsertPicture(Drawing.SLPicture Imagen)
        {
            var dibujo = hoja.AddPicture(Imagen.RutaImagen).MoveTo(hoja.Cell(Imagen.FilaSuperior + 1, Imagen.ColumnaIzquierda + 1));
            if (Imagen.Ancho > 0) dibujo.WithSize(Imagen.Ancho, Imagen.Alto);
            return true;
        }

        public void Dispose()
        {
            libro.Dispose();
        }
    }
}
