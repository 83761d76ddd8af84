/*
 * Holds one FAMISANAR_TCL row as plain auto-properties. The four leading fields are required, and
 * the load columns that follow are nearly all nullable. No behaviour lives here.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de FAMISANAR_TCL (PPContexto): la llave que PPContexto configura.
    /// </summary>
    public class Famisanar_MPP
    {
        /// <summary>
        /// The document numbers are decimals, so a leading zero in a source value cannot survive;
        /// NUMCARNET, by contrast, is kept as text.
        /// </summary>
        public decimal NUMDOCUMENTO { get; set; }
        public decimal NUMDOCUMENTOTITULAR { get; set; }
        public DateTime PERIODOINICIAL { get; set; }
        public DateTime PERIODOFINAL { get; set; }
        // Columnas del cargue de la prepagada (017 ImportarFamisanarPrepagadaPrc, FamisanarBD.Insertar)
        public string NUMCARNET { get; set; }
        public string NOMBREUSUARIO { get; set; }
        /// <summary>
        /// FECHANACIMIENTO and EDAD are stored side by side, and nothing here derives one from the
        /// other or keeps them in step.
        /// </summary>
        public DateTime? FECHANACIMIENTO { get; set; }
        public decimal? EDAD { get; set; }
        public string PARENTESCO { get; set; }
        public DateTime? FECHAVIGENCIA { get; set; }
        public decimal? VALORCUOTA { get; set; }
        public decimal? VALORMODADIC { get; set; }
        public decimal? VALORDESCUENTOPOS { get; set; }
        public decimal? VALORDESCUENTOCAJA { get; set; }
        public decimal? VALORDESCUENTOSUBSIDIO { get; set; }
        public decimal? VALORDESCOMERCIALESPECIAL { get; set; }
        public decimal? VALORPAGARSINIVA { get; set; }
        public decimal? IVA { get; set; }
        /// <summary>
        /// VALORTOTALFACTURADO is the one non-nullable amount, so an unset instance carries 0 while
        /// every other amount stays null.
        /// </summary>
        public decimal VALORTOTALFACTURADO { get; set; }
        public decimal? PORCBENEMPLEADO { get; set; }
        public decimal? COSTOBENEMPLEADO { get; set; }
        public decimal? PORCBENPATRONO { get; set; }
        public decimal? COSTOBENPATRONO { get; set; }
        public decimal? IVAPATRONO { get; set; }
        public decimal? COSTOBENTOTAL { get; set; }
    }
}
