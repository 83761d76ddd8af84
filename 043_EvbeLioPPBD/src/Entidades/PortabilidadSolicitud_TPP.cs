/*
 * Plain request record holding both request codes, the requesting and destination connections,
 * motive, employee, user, state, notes, optional timestamps and the selected tables.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.BD.Entidades
{
    public class PortabilidadSolicitud_TPP
    {
        public long CodPortabilidadSolicitudEvol { get; set; }
        public long CodPortabilidadSolicitud { get; set; }
        public string CodConexionSolicita { get; set; }
        public string CodConexionDestino { get; set; }
        public string ConexionDestino { get; set; }
        public string ConexionSolicita { get; set; }
        public long CodPortabilidadMotivo { get; set; }
        public long CodEmpleado { get; set; }
        public string Usuario { get; set; }
        public string Estado { get; set; }
        public string ObservacionesOrigen { get; set; }
        public string Observaciones { get; set; }
        public DateTime? FechaCreacion { get; set; }
        public DateTime? FechaModificacion { get; set; }
        /// <summary>
        /// Null until assigned, so code that reads Tablas has to handle a missing list.
        /// </summary>
        public List<PortabilidadTabla_TPP> Tablas { get; set; }
        public string SolicitudTipo { get; set; }
    }
}
