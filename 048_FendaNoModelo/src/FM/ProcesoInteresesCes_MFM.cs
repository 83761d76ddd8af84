/*
 * Holds three shapes for a stepped process: a stored assignment row with step, state and audit
 * fields; a display row with text labels for step and state; and a step definition with a
 * description, responsible code and ORDEN.
 */
using System;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Modelo de clase ProcesoInteresesCes_MFM
    /// </summary>
    public class ProcesoInteresesCes_MFM
    {
        public decimal CODPROCESOASIGNACIONINT { get; set; }
        public decimal CODASIGNADO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODPROCESOPASOINTCES { get; set; }
        public decimal CODESTADOPASO { get; set; }
        /// <summary>
        /// FECHA and FECHAMODIFICACION are not nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FECHA { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public decimal CODESTADOASIGNACIONINT { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public string USUARIO { get; set; }
    }

    /// <summary>
    /// Modelo de clase ProcesoIntereses_M
    /// </summary>
    public class ProcesoIntereses_M
    {
        public string ProcesoPaso { get; set; }
        public string EstadoPaso { get; set; }
        public decimal CodEstadoPaso { get; set; }
        public string Usuario { get; set; }
        public DateTime Fecha { get; set; }
        public string EstadoAsignado { get; set; }
    }

    /// <summary>
    /// Modelo de clase ProcesoPasoIntCes_MFM
    /// </summary>
    public class ProcesoPasoIntCes_MFM
    {        
        public decimal CODPROCESOPASOINT { get; set; }
        public string PROCESOPASOINT { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal CODRESPONSABLE { get; set; }
        /// <summary>
        /// ORDEN is a decimal, so sorting on it compares numerically.
        /// </summary>
        public decimal ORDEN { get; set; }        
    }
}
