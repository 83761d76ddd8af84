/*
 * Report screen models: a list of reports and signatures, a signature form that can carry a new
 * image, the link from a report to an optional signature, the signature fields a report prints,
 * and an image placement.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class ReporteFiltroItem_M
    {
        public decimal CodReporte { get; set; }
        public string Reporte { get; set; }
    }

    public class ReporteFiltro_M
    {
        public List<ReporteFiltroItem_M> FiltroLista { get; set; }
        public List<Firma_M> FirmaLista { get; set; }
    }

    public class Firma_M
    {
        public decimal CodFirma { get; set; }
        public string Firma { get; set; }
        public string ImagenNombre { get; set; }
        public string ImagenRuta { get; set; }
        public string Linea1 { get; set; }
        public string Linea2 { get; set; }
        public string Linea3 { get; set; }
        public string Linea4 { get; set; }
        public string Linea5 { get; set; }

        /// <summary>
        /// These three fields have no match in Firma_MFM, and CambiarImagen is an int, not a bool.
        /// </summary>
        public string Archivo { get; set; }
        public string TipoArchivo { get; set; }
        public int CambiarImagen { get; set; }
    }

    public class ReporteFirma_M
    {
        public decimal CodReporte { get; set; }
        /// <summary>
        /// Nullable, so a report can be left without a signature.
        /// </summary>
        public decimal? CodFirma { get; set; }
    }

    public class ReporteBase_M
    {
        public string FIRMAIMAGENTIPO { get; set; }

        public string FIRMAIMAGENBASE64 { get; set; }

        public string FIRMALINEA1 { get; set; }

        public string FIRMALINEA2 { get; set; }

        public string FIRMALINEA3 { get; set; }

        public string FIRMALINEA4 { get; set; }

        public string FIRMALINEA5 { get; set; }
    }

    /// <summary>
    /// Unlike ReporteImagen_MFM, coordinates and sizes are float and the flip flag a bool, and raw
    /// image bytes replace the file names.
    /// </summary>
    public class ReporteImagen_M
    {
        public byte[] ARCHIVO { get; set; }
        public bool INVERTIRCOORDENADA { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float WIDTH { get; set; }
        public float HEIGHT { get; set; }
        public float OPACITY { get; set; }
    }
}
