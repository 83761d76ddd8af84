/*
 * Holds one wide record of keys, name parts, balances, string flags and many dates, and can copy
 * itself through Clone. Clone builds a new instance with an object initializer that assigns each
 * of the 48 properties from the current one, so the copy can be changed without touching the
 * source. Because every property is a decimal, a DateTime, a nullable value or an immutable
 * string, the copy shares no mutable state with the original.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    public class AsignadoIntCesantias_MFM
    {
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODASIGNADO { get; set; }
        /// <summary>
        /// FECHA, FECHACREACION, FECHAINGRESOEMPRESA and FECHAINI are non-nullable, so an unset
        /// value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FECHA { get; set; }
        public decimal CODESTADOASIGNADO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// SALDO is required while SALDOFINAL, SALDOFNA, VALORINTERES and VALORINTERESFNA are
        /// nullable; code that sums them must handle null apart from zero.
        /// </summary>
        public decimal SALDO { get; set; }
        public string CODCRONOGRAMA { get; set; }
        public DateTime FECHACREACION { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        public Nullable<DateTime> FECHARETIRO { get; set; }
        public DateTime FECHAINI { get; set; }
        public Nullable<decimal> VALORINTERES { get; set; }
        public Nullable<DateTime> FECHALIQUIDACION { get; set; }
        public Nullable<DateTime> FECHAREPORTE { get; set; }
        public Nullable<DateTime> FECHACONSULTA { get; set; }
        public Nullable<DateTime> FECHAPAGO { get; set; }
        public string RESPUESTALIQUIDACION { get; set; }
        public string RESPUESTACONSULTA { get; set; }
        public string CODSUPERBANCARIA { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMCUENTA { get; set; }
        /// <summary>
        /// Flags such as VALIDARSALDO, FALLECIDO, LIQUIDAR and ASIGNAR are strings, so their
        /// allowed values are set by the code that fills them, not here.
        /// </summary>
        public string VALIDARSALDO { get; set; }
        public Nullable<DateTime> FECHADEVOLUCION { get; set; }
        public Nullable<DateTime> FECHACONFIRMACION { get; set; }
        public Nullable<decimal> DTF { get; set; }
        public Nullable<decimal> SALDOFINAL { get; set; }
        public string FALLECIDO { get; set; }
        public Nullable<decimal> SALDOFNA { get; set; }
        public Nullable<decimal> VALORINTERESFNA { get; set; }
        public string RESPUESTAASIGNACION { get; set; }
        public string LIQUIDAR { get; set; }
        public string ASIGNAR { get; set; }
        public Nullable<decimal> CODPRESTACIONECONOMICACDB { get; set; }
        public string DATOREPORTADO { get; set; }
        public Nullable<DateTime> FECHAASIGNACION { get; set; }
        public Nullable<decimal> VALORDESCUENTOEMBARGO { get; set; }
        public Nullable<decimal> CODPRESTACIONEPAGO { get; set; }
        public string PROCESADOFOMAG { get; set; }
        public string PROCESARFALLECIDO { get; set; }
        public Nullable<DateTime> FECHADEFUNCION { get; set; }

        /// <summary>
        /// Returns a property-by-property copy. Any property added to the class must also be added
        /// to the initializer below, or the copy will hold that property's default (0, null or
        /// DateTime.MinValue) without any error.
        /// </summary>
        public AsignadoIntCesantias_MFM Clone()
        {
            // The initializer lists the properties in declaration order, which makes a missing one
            // easy to spot when comparing against the declarations above.
            var copia = new AsignadoIntCesantias_MFM
            {
                CODENTIDAD = this.CODENTIDAD,
                CODEMPLEADO = this.CODEMPLEADO,
                CODASIGNADO = this.CODASIGNADO,
                FECHA = this.FECHA,
                CODESTADOASIGNADO = this.CODESTADOASIGNADO,
                CODTIPODOCUMENTO = this.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = this.NUMERODOCUMENTO,
                NOMBRE1 = this.NOMBRE1,
                NOMBRE2 = this.NOMBRE2,
                APELLIDO1 = this.APELLIDO1,
                APELLIDO2 = this.APELLIDO2,
                SALDO = this.SALDO,
                CODCRONOGRAMA = this.CODCRONOGRAMA,
                FECHACREACION = this.FECHACREACION,
                NUMVINCULACION = this.NUMVINCULACION,
                VINCULACIONDET = this.VINCULACIONDET,
                FECHAINGRESOEMPRESA = this.FECHAINGRESOEMPRESA,
                FECHARETIRO = this.FECHARETIRO,
                FECHAINI = this.FECHAINI,
                VALORINTERES = this.VALORINTERES,
                FECHALIQUIDACION = this.FECHALIQUIDACION,
                FECHAREPORTE = this.FECHAREPORTE,
                FECHACONSULTA = this.FECHACONSULTA,
                FECHAPAGO = this.FECHAPAGO,
                RESPUESTALIQUIDACION = this.RESPUESTALIQUIDACION,
                RESPUESTACONSULTA = this.RESPUESTACONSULTA,
                CODSUPERBANCARIA = this.CODSUPERBANCARIA,
                CODCUENTATIPO = this.CODCUENTATIPO,
                NUMCUENTA = this.NUMCUENTA,
                VALIDARSALDO = this.VALIDARSALDO,
                FECHADEVOLUCION = this.FECHADEVOLUCION,
                FECHACONFIRMACION = this.FECHACONFIRMACION,
                DTF = this.DTF,
                SALDOFINAL = this.SALDOFINAL,
                FALLECIDO = this.FALLECIDO,
                SALDOFNA = this.SALDOFNA,
                VALORINTERESFNA = this.VALORINTERESFNA,
                RESPUESTAASIGNACION = this.RESPUESTAASIGNACION,
                LIQUIDAR = this.LIQUIDAR,
                ASIGNAR = this.ASIGNAR,
                CODPRESTACIONECONOMICACDB = this.CODPRESTACIONECONOMICACDB,
                DATOREPORTADO = this.DATOREPORTADO,
                FECHAASIGNACION = this.FECHAASIGNACION,
                VALORDESCUENTOEMBARGO = this.VALORDESCUENTOEMBARGO,
                CODPRESTACIONEPAGO = this.CODPRESTACIONEPAGO,
                PROCESADOFOMAG = this.PROCESADOFOMAG,
                PROCESARFALLECIDO = this.PROCESARFALLECIDO,
                FECHADEFUNCION = this.FECHADEFUNCION
            };
            // The result is a new reference; Equals is not overridden, so default equality treats
            // copy and original as different even though every value matches.
            return copia;
        }
    }
}
