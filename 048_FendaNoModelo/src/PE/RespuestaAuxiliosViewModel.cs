/*
 * Defines the data of a claim answer. RespuestaAuxiliosViewModel pairs a header with the answer.
 * The _MPE classes, with upper-case names, hold the answer's acts, the result options of a subtype
 * and an external requester. None of these classes has behaviour, and nothing here keeps repeated
 * codes such as CodPrestacion and CodEntidad equal across classes.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class RespuestaAuxiliosViewModel
    {
        /// <summary>
        /// Both parts start null, so a reader must check each before use.
        /// </summary>
        public RespuestaAuxilioEncabezado Encabezado { get; set; }
        public RespuestaAuxilio Respuesta { get; set; }
    }

    public class RespuestaAuxilioEncabezado
    {
        public decimal CodEntidad { get; set; }
        public decimal CodPrestacion { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string Telefono { get; set; }
        public string Email { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        /// <summary>
        /// The act fields are nullable, while CodPrestacionResultado is not and reads 0 when never
        /// set.
        /// </summary>
        public decimal? CodActoAdministrativo { get; set; }
        public string ActoAdministrativo { get; set; }
        public DateTime? FechaActoAdministrativo { get; set; }
        public string NumActoAdministrativo { get; set; }
        public decimal CodPrestacionResultado { get; set; }
        public string PrestacionResultado { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
    }

    public class RespuestaAuxilio
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        /// <summary>
        /// Not nullable, so an answer with no result yet shows 0, while the amount, resolution and
        /// date fields below stay null.
        /// </summary>
        public decimal CodGalbedexResultado { get; set; }
        public string ObservacionesGalbedex { get; set; }
        public decimal CodEntidad { get; set; }
        public DateTime? FECHAENVIOFONDOS { get; set; }
        public decimal? VALORTOTAL { get; set; }
        /// <summary>
        /// The resolution number is a decimal here, but NumActoAdministrativo in the header is a
        /// string, so copying between them needs a conversion.
        /// </summary>
        public decimal? NUMRESOLUCION { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public string OBSERVACION { get; set; }
        public DateTime? FECHARESPUESTA { get; set; }
        public string USUARIORESPUESTA { get; set; }
    }

    public class AuxilioRespuesta_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        /// <summary>
        /// Three groups follow the same shape of code, date, number and motive, for the main act,
        /// ACLARATORIA and REVOCATORIA. Each field is nullable, so any group may be empty.
        /// </summary>
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public string MOTIVOACTOADMINISTRATIVO { get; set; }
        public decimal? CODACTOADMACLARATORIA { get; set; }
        public DateTime? FECHAACTOADMACLARATORIA { get; set; }
        public string NUMEROACTOADMACLARATORIA { get; set; }
        public string MOTIVOACTOADMACLARATORIA { get; set; }
        public decimal? CODACTOADMREVOCATORIA { get; set; }
        public DateTime? FECHAACTOADMREVOCATORIA { get; set; }
        public string NUMEROACTOADMREVOCATORIA { get; set; }
        public string MOTIVOACTOADMREVOCATORIA { get; set; }
        /// <summary>
        /// Plain DateTime, not nullable: if left unset, each holds DateTime.MinValue.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public decimal? CODRESULTADOFOMAG { get; set; }
        public string OBSERVACIONFOMAG { get; set; }
    }

    public class AuxilioResultado_MPE
    {
        public decimal CODSUBTIPOPRESTACION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        public decimal? CODREPORTE { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
        /// <summary>
        /// These flags are strings, not booleans, and no accepted values are set here.
        /// </summary>
        public string ESRESOLUCION { get; set; }
        public string ESACLARATORIA { get; set; }
        public string ESREVOCATORIA { get; set; }
        public string ESRECURSO { get; set; }
        public string FINALIZAPROCESO { get; set; }
        public string APLICAASED { get; set; }
        public string APLICAAFOMAG { get; set; }
        public string ESACEPTACION { get; set; }
        public string ESNEGACION { get; set; }
    }

    public class AuxilioSolicitanteExterno_MPE
    {
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// PERSONA and CODPARENTESCO may be null, while CODTIPODOCUMENTO and CODCIUDAD default to
        /// 0. The name is split into two surnames and two given names, with RAZONSOCIAL beside
        /// them.
        /// </summary>
        public decimal? PERSONA { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string RAZONSOCIAL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string DIRECCION { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
    }
}
