/*
 * Shapes a lookup of embargo observations for one vinculación. ConsultaObservacion holds the
 * number and a list of rows. Each row carries a person's document, name parts, court and embargo
 * details, and a state code with its text.
 */
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class ConsultaObservacion
    {
        public decimal NumVinculacion { get; set; }
        public List<PensionadoConsultaObservacion_M> ObservacionLista { get; set; }
    }

    public class PensionadoConsultaObservacion_M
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
        public decimal CodEstado { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// Joins the four name parts with single spaces, replaces each double space with one, then
        /// trims. With "Ana", a null Nombre2, "Ruiz" and "Paz", the join gives "Ana  Ruiz Paz" and
        /// the result is "Ana Ruiz Paz".
        /// </summary>
        public string NombreCompleto { get { return (Nombre1 + " " + Nombre2 + " " + Apellido1 + " " + Apellido2).Replace("  ", " ").Trim(); } }
    }
}
