/*
 * Describes one process step as plain properties with no logic. ORDEN is a decimal whose ordering
 * nothing here enforces, and URLPASO, ROL and USUARIO are unvalidated text.
 */
namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Paso de un proceso del fondo (tabla PROCESOPASO_TFM).
    /// </summary>
    public class ProcesoPaso_MFM
    {
        public decimal CODPROCESOPASO { get; set; }

        public string PROCESOPASO { get; set; }

        public string DESCRIPCION { get; set; }

        public decimal CODRESPONSABLE { get; set; }

        public string ROL { get; set; }

        public string USUARIO { get; set; }

        public decimal CODTIPOPASO { get; set; }

        public string URLPASO { get; set; }

        public decimal ORDEN { get; set; }
    }
}
