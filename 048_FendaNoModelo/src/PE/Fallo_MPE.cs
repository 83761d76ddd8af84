/*
 * Plain data holder for one record with many codes, text fields, dates and amounts, all as public
 * get/set properties with no logic or validation. Only CODPRESTACION, CODESTADOFALLO and
 * FECHACREACION are non-nullable value types. These three therefore hold a default (0 or
 * DateTime.MinValue) when unset. Every other number and date is nullable, and strings default to
 * null.
 */
using FendaNo.Comun;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace FendaNo.Modelo.PE
{
    public class Fallo_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal? CODSOLICITANTE { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        public decimal? CODPRESTACIONREF { get; set; }
        public decimal? CODMODELOPRE { get; set; }
        public string NOMBREDEMANDANTE { get; set; }
        public string NUMERODOCDEMANDATE { get; set; }
        public string CONSECUTIVOLEGIS { get; set; }
        public string RADICADOEXPEDIENTE { get; set; }
        public string ABOGADOASIGNADO { get; set; }
        public string TIPOSUBCATEGORIA { get; set; }
        public string ZONA { get; set; }
        public string RESOLUCION { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public string APODERADODEMANDANTE { get; set; }
        public string ESTADOLEGIS { get; set; }
        /// <summary>
        /// Non-nullable, so a new instance reports state 0 until it is set.
        /// </summary>
        public decimal CODESTADOFALLO { get; set; }
        public string OBSERVACIONESFOMAG { get; set; }
        public string OBSERVACIOESUDJ { get; set; }
        public string OBSERVACIONES { get; set; }
        public string USUARIO { get; set; }
        public string USUARIOAPROBADOR { get; set; }
        public DateTime? FECHAASIGLEGIS { get; set; }
        public DateTime? FECHAASIGFOMAG { get; set; }
        public DateTime? FECHAEJECUTORIA { get; set; }
        public DateTime? FECHASOLICITUDCUMPLIMIENTO { get; set; }
        public DateTime? FECHAPAGOFOMAG { get; set; }
        public decimal? VALORMORA { get; set;}
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        /// <summary>
        /// Non-nullable: an unset instance holds DateTime.MinValue, which any date comparison
        /// treats as the earliest possible date.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHAESTADO { get; set; }
        /// <summary>
        /// NOMBREARCHIVO, NOMBREARCHIVOORIGINAL and RUTA are three separate strings; nothing here
        /// joins them or checks that they agree.
        /// </summary>
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set;}
        /// <summary>
        /// Document and card numbers are strings, so leading zeros and non-digit characters are
        /// kept as given.
        /// </summary>
        public string NUMERODOCAPODERADO { get; set; }
        public string NUMEROTARPROAPODERADO { get; set; }
        public DateTime? FECHADEEFECTOS { get; set; }
        public string DESPACHOJUDICIAL { get; set; }
        public DateTime? FECHAFALLOINSTANCIA1 { get; set; }
        public DateTime? FECHAFALLOINSTANCIA2 { get; set; }
        public DateTime? FECHACUMPLIMIENTOSENTENCIA { get; set; }
        public DateTime? FECHAMANDAMIENTOPAGO { get; set; }
        public DateTime? FECHASENTENCIAULTIMA { get; set; }
        public DateTime? FECHANOTIFICACIONAUTO { get; set; }
        /// <summary>
        /// The judge's values (payment, prescription, payment date, penalty start) are kept apart
        /// from the GALBEDEX ones. Both sets are nullable.
        /// </summary>
        public decimal? VALORPAGOASIGNADOXJUEZ { get; set; }
        public DateTime? FECHAPRESCRIPCIONXJUEZ { get; set; }
        public string TIPOCASO { get; set; }
        public string TIPOCASOCATEGORIA { get; set; }
        public string SUBTIPOPRESTACION { get; set; }
        public string ROLFOMAG { get; set; }
        public string NUMEROPROCESO { get; set; }
        public DateTime? FECHARADICADOPROCESO { get; set; }
        /// <summary>
        /// DIASMORA is stored as given; nothing here derives it from the dates or from VALORMORA.
        /// </summary>
        public decimal? DIASMORA { get; set; }
        public decimal? CODTIPOINTERES { get; set; }
        public decimal? CODPROCESOLIQFALLO { get; set; }
        public DateTime? FECHAADMISION { get; set; }
        public DateTime? FECHAPAGOLIMINTERES { get; set; }
        public decimal? CODTIPOINDEXACION { get; set; }
        public DateTime? FECHAPAGOJUEZ { get; set; }
        public DateTime? FECHAINISANCIONMORAFOMAG { get; set; }
        public DateTime? FECHAINISANCIONMORAJUEZ { get; set; }
        /// <summary>
        /// CODCRONOGRAMAPAGO is a string, unlike the decimal CODxxx members, so it cannot be
        /// compared numerically with them.
        /// </summary>
        public string CODCRONOGRAMAPAGO { get; set; }
        public string RESPUESTAPAGO { get; set; }
        public string ESTADOPAGO { get; set; }
        public string TIPOVALORCOSTA { get; set; }
        public decimal? VALORCOSTA { get; set; }
        /// <summary>
        /// TIENECOSTAS is a nullable decimal, not a bool, so null, zero and any other value are
        /// three distinct states.
        /// </summary>
        public decimal? TIENECOSTAS { get; set; }
        public string ARCHIVOLOG { get; set; }
        public string CODFACTORLOG { get; set; }
    }

}
