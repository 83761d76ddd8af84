/*
 * Fills a PDF template with data by stamping text over imported template pages. For each row of
 * Datos, CombinarPlantilla copies every template page into the output stream. For each Variables
 * row whose Pagina matches that page, it writes the Columna value from the data row at X,Y,
 * formatted and aligned according to Formato. The output therefore has template page count times
 * data row count pages; for example, 2 pages and 3 rows give 6.
 */
using System.Data;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace EVROLIN.HG.Proceso
{
    public class PdfPrc
    {
        public PdfPrc()
        {

        }

        public void CombinarPlantillaXML(string ArchivoXML)
        {

        }

        /// <summary>
        /// Variables needs the columns Pagina (int, 1-based), Formato, Columna, X and Y (float).
        /// The casts unbox directly, so a decimal or double stored in those columns throws
        /// InvalidCastException.
        /// </summary>
        public void CombinarPlantilla(string Plantilla, DataTable Variables, DataTable Datos, Stream Salida)
        {
            PdfReader rPlantilla = new PdfReader(Plantilla);
            Document dPDF = null;
            try
            {

            int Paginas = rPlantilla.NumberOfPages;

            // Static flag, so it applies to every Document in the process.
            // Document.Compress = true;  (iTextSharp.LGPLv2.Core holds it as a read-only field, always true)
            dPDF = new Document();
            PdfWriter wWriter = PdfWriter.GetInstance(dPDF, Salida);

            dPDF.Open();

            PdfContentByte pdfDatos = wWriter.DirectContent;
            // Text is drawn in Helvetica at size 8 with Cp1252 encoding, without embedding the
            // font.
            BaseFont bfFuente = BaseFont.CreateFont("Helvetica", "Cp1252", false);

            for (int F = 0; F < Datos.Rows.Count; F++)
            {
                for (int P = 0; P < Paginas; P++)
                {
                    string sAlineacion;
                    string sFormato;
                    DataRow drRow;

                    // The page size is set before NewPage so the new page takes the template
                    // page's rotated dimensions.
                    dPDF.SetPageSize(rPlantilla.GetPageSizeWithRotation(P + 1));
                    dPDF.NewPage();

                    PdfImportedPage pPagina = wWriter.GetImportedPage(rPlantilla, P + 1);
                    int iRotation = rPlantilla.GetPageRotation(P + 1);
                    // For 90 and 270 degree pages, the matrix (0,-1,1,0,0,height) maps a point
                    // (x,y) to (y, height - x), turning the imported page to fit the rotated size.
                    // All other pages use the identity matrix.
                    if (iRotation == 90 || iRotation == 270)
                    {
                        pdfDatos.AddTemplate(pPagina, 0, -1f, 1f, 0, 0, rPlantilla.GetPageSizeWithRotation(P + 1).Height);
                    }
                    else
                    {
                        pdfDatos.AddTemplate(pPagina, 1f, 0, 0, 1f, 0, 0);
                    }

                    pdfDatos.SetFontAndSize(bfFuente, 8);
                    pdfDatos.BeginText();

                    for (int V = 0; V < Variables.Rows.Count; V++)
                    {
                        drRow = Variables.Rows[V];

                        if ((int)drRow["Pagina"] == P + 1)
                        {
                            // A Formato starting with "Aln" is split into a six-character
                            // alignment and a .NET format string. For example, "AlnDerN2" gives
                            // right alignment and N2, so 1234.5 prints as 1,234.50 under an
                            // English culture. A value such as "Aln" shorter than six characters
                            // makes Substring throw.
                            if (drRow["Formato"].ToString().StartsWith("Aln"))
                            {
                                sAlineacion = drRow["Formato"].ToString().Substring(0, 6);
                                sFormato = drRow["Formato"].ToString().Substring(6);
                            }
                            else
                            {
                                // Without the prefix the text is left-aligned and the whole
                                // Formato is the format. An empty Formato gives "{0:}", which is
                                // the value's default text.
                                sAlineacion = "AlnIzq";
                                sFormato = drRow["Formato"].ToString();
                            }
                            switch (sAlineacion)
                            {
                                case "AlnDer":
                                    pdfDatos.ShowTextAligned(PdfContentByte.ALIGN_RIGHT, string.Format("{0:" + sFormato + "}", Datos.Rows[F][drRow["Columna"].ToString()]), (float)drRow["X"], (float)drRow["Y"], 0);
                                    break;
                                case "AlnCen":
                                    pdfDatos.ShowTextAligned(PdfContentByte.ALIGN_CENTER, string.Format("{0:" + sFormato + "}", Datos.Rows[F][drRow["Columna"].ToString()]), (float)drRow["X"], (float)drRow["Y"], 0);
                                    break;
                                // This covers "AlnIzq" and any other six-character prefix.
                                // SetTextMatrix puts the text baseline at X,Y.
                                default:
                                    pdfDatos.SetTextMatrix((float)drRow["X"], (float)drRow["Y"]);
                                    pdfDatos.ShowText(string.Format("{0:" + sFormato + "}", Datos.Rows[F][drRow["Columna"].ToString()]));
                                    break;
                            }
                        }
                    }

                    pdfDatos.EndText();
                }
            }
            dPDF.Close();
            }
            finally
            {
                // On success the document is already closed, so this close runs only after an
                // exception. The reader is closed on both paths.
                if (dPDF != null && dPDF.IsOpen())
                {
                    dPDF.Close();
                }
                rPlantilla.Close();
            }
        }

    }
}
