/*
 * Defines five shapes for one flow: a filter holding an employee code and a list of result rows,
 * the row type, a small creation input, and a process view that owns a list of step entries.
 * FiltroLista starts null and must be assigned before it is used. ProcesoPasoLista is created
 * empty, so steps can be added straight away.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class CertificacionCesantiasFiltro_M
    {
        public decimal CodEmpleado { get; set; }
        public List<CertificacionCesantiasFiltroItem_M> FiltroLista { get; set; }
    }

    public class CertificacionCesantiasFiltroItem_M
    {
        public decimal CodPrestacionEconomica { get; set; }
        public string Motivo { get; set; }
        public string PasoActual { get; set; }
        public string NumeroDocumento { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public string RadicadoPor { get; set; }
        public string Empleado { get; set; }
        /// <summary>
        /// CodCertificacion is a non-nullable decimal, so a row without a value shows zero rather
        /// than null.
        /// </summary>
        public decimal CodCertificacion { get; set; }
    }

    public class CertificacionCesantiasCrear_M
    {
        public decimal CodMotivoCertificacion { get; set; }
        public string MensajeInfo { get; set; }
    }

    public class ProcesoCertificacionCesantias_M
    {
        public decimal CodPrestacionEconomica { get; set; }
        public string Empleado { get; set; }
        public string NumeroDocumento { get; set; }
        public string Motivo { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public decimal CodCertificacion { get; set; }
        public List<ProcesoPasoCesantias_M> ProcesoPasoLista { get; set; } = new List<ProcesoPasoCesantias_M>();
    }

    public class ProcesoPasoCesantias_M
    {
        public decimal CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// Existe is a plain flag beside the nullable codes and date, and the type does not tie
        /// them together; callers must keep them consistent, since a step can hold Existe false
        /// with non-null values.
        /// </summary>
        public bool Existe { get; set; }
        public decimal? CodEstadoPaso { get; set; }
        public decimal? CodEstadoCertificacion { get; set; }
        public DateTime? Fecha { get; set; }
    }
}
