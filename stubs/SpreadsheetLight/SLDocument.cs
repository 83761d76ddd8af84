// Stand-in for SpreadsheetLight.SLDocument (not served here): a workbook with one first sheet, cells set by
// 1-based row and column, saved as .xlsx. The work is done by ClosedXML.
using ClosedXML.Excel;

namespace SpreadsheetLight
{
    public class SLDocument
    {
        public const string DefaultFirstSheetName = "Sheet1";

        private readonly XLWorkbook libro = new XLWorkbook();
        private IXLWorksheet hoja;

        public SLDocument()
        {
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
    }
}
