/*
 * Lists the embargoes of one vinculación. Each item has a person's document and name parts, the
 * writ, file, court, type and date, the novedad and state codes, and the assigned user.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class PensionadoConsultaEmbargos_M
    {
        public decimal NumVinculacion { get; set; }
        public List<PensionadoConsultaEmbargosItem_M> EmbargosLista { get; set; }
    }

    public class PensionadoConsultaEmbargosItem_M
    {
        public decimal CodEmbargo { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public decimal? OficioEmbargo { get; set; }
        public string ExpedienteEmbargo { get; set; }
        public string Juzgado { get; set; }
        public string TipoEmbargo { get; set; }
        public DateTime? FechaEmbargo { get; set; }
        public decimal CodNovedad { get; set; }
        public decimal CodEstado { get; set; }
        public string Estado { get; set; }
        public string UsuarioAsignado { get; set; }
        /// <summary>
        /// Joins the name parts with single spaces, replaces each double space with one, then
        /// trims. "Luis", a null Nombre2, "Mora" and "Gil" give "Luis  Mora Gil", then "Luis Mora
        /// Gil".
        /// </summary>
        public string NombreCompleto { get { return (Nombre1 + " " + Nombre2 + " " + Apellido1 + " " + Apellido2).Replace("  ", " ").Trim(); } }
    }
}
