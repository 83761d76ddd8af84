/*
 * Links a request code to one table name, with an optional creation time.
 */
using System;

namespace EvbeLio.PP.BD.Entidades
{
    public class PortabilidadSolicitudTabla_TPP
    {
        public long CodPortabilidadSolicitud { get; set; }
        public string Tabla { get; set; }
        public DateTime? FechaCreacion { get; set; }
    }
}
