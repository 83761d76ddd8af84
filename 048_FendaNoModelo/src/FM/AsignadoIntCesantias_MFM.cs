/*
 * Record for one CODASIGNADO within an entity, holding the employee's identity, balance and
 * interest, link dates, and a chain of liquidation, query, payment and return dates with their
 * response texts. Nombres builds a display name from the four name parts. AsignadoNovedad_MFM and
 * AsignadoObservacion_MFM attach further rows keyed by the same CODENTIDAD and CODASIGNADO, and
 * AsignadoObservacionReq wraps an observation with a Devolver flag.
 */
using FendaNo.Modelo.AH;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.FM
{
    public partial class AsignadoIntCesantias_MFM
    {
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODASIGNADO { get; set; }
        /// <summary>
        /// FECHA, FECHACREACION, FECHAINGRESOEMPRESA and FECHAINI are non-nullable, so unset values
        /// read DateTime.MinValue; the later process dates are nullable.
        /// </summary>
        public System.DateTime FECHA { get; set; }
        public decimal CODESTADOASIGNADO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// VALORINTERES may be null, while SALDO always holds a number, 0 if unset.
        /// </summary>
        public Nullable<decimal> VALORINTERES { get; set; }
        public decimal SALDO { get; set; }
        public string CODCRONOGRAMA { get; set; }
        public System.DateTime FECHACREACION { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public System.DateTime FECHAINGRESOEMPRESA { get; set; }
        public Nullable<System.DateTime> FECHARETIRO { get; set; }
        public System.DateTime FECHAINI { get; set; }
        /// <summary>
        /// Computed and marked NotMapped, so mappers such as Entity Framework skip it. Given names
        /// and surnames are each trimmed, joined with a space and trimmed again, then the two
        /// halves are joined. For example, "Ana ", null, "Ruiz", "Diaz" gives "Ana Ruiz Diaz",
        /// since null concatenates as empty.
        /// </summary>
        [NotMapped]
        public string Nombres { get { return (NOMBRE1?.Trim() + " " + NOMBRE2?.Trim()).Trim() + " " + (APELLIDO1?.Trim() + " " + APELLIDO2?.Trim()).Trim(); } }

        public Nullable<System.DateTime> FECHALIQUIDACION { get; set; }
        public Nullable<System.DateTime> FECHAREPORTE { get; set; }
        public Nullable<System.DateTime> FECHACONSULTA { get; set; }
        public Nullable<System.DateTime> FECHAPAGO { get; set; }
        public string RESPUESTALIQUIDACION { get; set; }
        public string RESPUESTACONSULTA { get; set; }
        public Nullable<System.DateTime> FECHADEVOLUCION { get; set; }
        public Nullable<System.DateTime> FECHACONFIRMACION { get; set; }
        public Nullable<decimal> DTF { get; set; }
        public Nullable<decimal> SALDOFINAL { get; set; }
        /// <summary>
        /// FALLECIDO, LIQUIDAR, ASIGNAR, PROCESADOFOMAG and PROCESARFALLECIDO are string flags
        /// rather than bools.
        /// </summary>
        public string FALLECIDO { get; set; }
        public string LIQUIDAR { get; set; }
        public string ASIGNAR { get; set; }
        public Nullable<decimal> CODPRESTACIONECONOMICACDB { get; set; }
        public string CODSUPERBANCARIA { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMCUENTA { get; set; }
        public string RESPUESTAASIGNACION { get; set; }
        public Nullable<decimal> VALORDESCUENTOEMBARGO { get; set; }
        public Nullable<decimal> CODPRESTACIONEPAGO { get; set; }
        public string PROCESADOFOMAG { get; set; }
        public string PROCESARFALLECIDO { get; set; }
        public Nullable<DateTime> FECHADEFUNCION { get; set; }
    }

    public partial class AsignadoNovedad_MFM
    {
        /// <summary>
        /// Change entry for one CODASIGNADO with type, text, a value and its TIPOVALOR, stamped
        /// with date and user.
        /// </summary>
        public decimal CODASIGNADONOVEDAD { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODASIGNADO { get; set; }
        public string TIPONOVEDAD { get; set; }
        public string NOVEDAD { get; set; }
        public string TIPOVALOR { get; set; }
        public decimal VALOR { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
    public partial class AsignadoObservacion_MFM
    {
        /// <summary>
        /// Free-text note for one CODASIGNADO, stamped with date and user.
        /// </summary>
        public decimal CODASIGNADOOBSERVACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODASIGNADO { get; set; }
        public string OBSERVACION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }

    /// <summary>
    /// Request pairing an observation with Devolver; when not supplied, Devolver is false and the
    /// observation is null.
    /// </summary>
    public class AsignadoObservacionReq
    {
        public AsignadoObservacion_MFM AsignadoObservacion { get; set; }
        public bool Devolver { get; set; }
   }
}
