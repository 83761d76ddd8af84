/*
 * View models with no behaviour. A Solicitud holds one Persona and a string-keyed dictionary of
 * Entidad entries, each pairing a Certificador with an Empleador whose EstadoSolicitud carries a
 * DtoServiceResponse. Filtro lists ResultadoSolicitud items, and HistoriaCetil bundles labor and
 * salary history lists.
 */
using EvbeLio.PP.Modelo.Cetil.Dto;
using System;
using System.Collections.Generic;


namespace EvbeLio.PP.Modelo.Cetil.ViewModel
{
    public class Certificador
    {
        public string Nit { get; set; }
        public string Nombre { get; set; }
    }

    public class Filtro
    {
        /// <summary>
        /// Starts as an empty list, so callers can add results without a null check; the public
        /// setter can still replace it with null.
        /// </summary>
        public List<ResultadoSolicitud> Solicitudes { get; set; } = new List<ResultadoSolicitud>();
    }

    public class ResultadoSolicitud
    {
        public long CodSolicitud { get; set; }
        public string NumSolicitud { get; set; }
        public DateTime FechaRadicado { get; set; }
        public string EstadoSolicitud { get; set; }
        public bool EsDescargable { get; set; }
    }

    public class NuevaSolicitud
    {
        public int CodTipoDestinoCertificacion { get; set; }
        public int CodTipoCertificacionLaboral { get; set; }
    }

    public class Persona
    {
        /// <summary>
        /// CodTipoIdentificacion is decimal, like RequestConsultarHistoriaLaboral.CodTipoDocumento,
        /// while CetilTipoDocumento_TPP uses a string CODTIPODOCUMENTO and an integer
        /// CODTIPODOCUMENTOHOMOLOGADO.
        /// </summary>
        public decimal CodTipoIdentificacion { get; set; }
        public string TipoIdentificacion { get; set; }
        public string NumeroIdentificacion { get; set; }
        public string PrimerNombre { get; set; }
        public string SegundoNombre { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }

        //personal
        public string CodGenero { get; set; }
        public string Genero { get; set; }
        public DateTime FechaNacimiento { get; set; }
    }

    public class RequestConsultarHistoriaLaboral
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
    }

    public class HistoriaCetil
    {
        /// <summary>
        /// Neither list is initialized, so both stay null until assigned.
        /// </summary>
        public List<HistoriaLaboralCetil> HistorialLaboral { get; set; }
        public List<HistoriaSalarialCetil> HistorialSalarial { get; set; }
    }

    public class HistoriaLaboralCetil
    {
        public string TipoNovedad { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        /// <summary>
        /// long? here where CetilHistoriaLaboral_MPP uses decimal?, so moving values across needs
        /// an explicit conversion, which drops fractions and throws OverflowException outside the
        /// long range.
        /// </summary>
        public long? Nit { get; set; }
        public string Entidad { get; set; }
        public long? DiasInterrupcion { get; set; }
    }

    public class HistoriaSalarialCetil
    {
        /// <summary>
        /// Plain integers with no range check, so Mes can hold 0 or 13.
        /// </summary>
        public int Anio { get; set; }
        public int Mes { get; set; }
        public string CodFactor { get; set; }
        public string Factor { get; set; }
        public decimal Valor { get; set; }
    }

    public class Solicitud
    {
        #region atributos
        public string NumeroSolicitud { get; set; }
        /// <summary>
        /// KeyEntidad is a string like the keys of Entidades, but nothing here ensures it names an
        /// existing entry.
        /// </summary>
        public string KeyEntidad { get; set; }
        public Persona Persona { get; set; }
        public Dictionary<string, Entidad> Entidades { get; set; }
        /// <summary>
        /// Values are typed object, so readers must cast each one to the type they expect.
        /// </summary>
        public Dictionary<string, object> Parametros { get; set; }
        public bool MostrarResumen { get; set; }
        #endregion
    }

    public class Empleador
    {
        public string Nit { get; set; }
        public string Nombre { get; set; }
        public int CodigoSeccional { get; set; }
        public DateTime FechaIngreso { get; set; }
        public DateTime? FechaRetiro { get; set; }
        public DtoServiceResponse EstadoSolicitud { get; set; }
    }

    public class Entidad
    {
        public Certificador Certificadora { get; set; }
        public Empleador Empleador { get; set; }
    }
}
