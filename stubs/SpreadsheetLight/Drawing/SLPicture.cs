// Stand-in for SpreadsheetLight.Drawing.SLPicture: an image file with its anchor cell (0-based) and size in pixels,
// placed on the sheet by SLDocument.InsertPicture through ClosedXML.
namespace SpreadsheetLight.Drawing
{
    public class SLPicture
    {
        internal string RutaImagen;
        internal int FilaSuperior, ColumnaIzquierda, Ancho, Alto;

        public SLPicture(string RutaImagen) { this.RutaImagen = RutaImagen; }

        public void SetPosition(double FilaSuperior, double ColumnaIzquierda)
        {
            this.FilaSuperior = (int)FilaSuperior;
            this.ColumnaIzquierda = (int)ColumnaIzquierda;
        }

        public void ResizeInPixels(int Ancho, int Alto)
        {
            this.Ancho = Ancho;
            this.Alto = Alto;
        }
    }
}
