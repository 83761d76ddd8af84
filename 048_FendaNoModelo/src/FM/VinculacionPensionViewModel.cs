/*
 * Models for linking a novedad to pension vinculaciones: PensionadoInfo_M describes one
 * vinculación, VinculacionPension_M lists them as VinculacionPensionItem_M entries with an
 * Asociada flag and a state, and the two In_M types carry the CodNovedad and NumVinculacion pair
 * for adding or removing one link.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class PensionadoInfo_M
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public DateTime FechaIngresoEmpresa { get; set; }
        public decimal CodVinculacionEstado { get; set; }
        public string VinculacionEstado { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public decimal CodPrestacion { get; set; }
        public string NombreCompleto { get; set; }
    }

    public class VinculacionPension_M
    {
        public decimal CodNovedad { get; set; }
        public decimal NumVinculacion { get; set; }
        /// <summary>
        /// VinculacionPensionLista has no initializer and is null until assigned.
        /// </summary>
        public List<VinculacionPensionItem_M> VinculacionPensionLista { get; set; }
        public bool EsPensionados { get; set; }
        public bool EsUsuarioConfirmar { get; set; }
    }

    public class VinculacionPensionItem_M
    {
        public PensionadoInfo_M PensionadoInfo { get; set; }
        public bool Asociada { get; set; }
        public decimal CodNovedadVinculacionEstado { get; set; }
        public string NovedadVinculacionEstado { get; set; }
    }

    public class AgregarNovedadVinculacionPensionIn_M
    {
        public decimal CodNovedad { get; set; }
        public decimal NumVinculacion { get; set; }
    }

    /// <summary>
    /// Has the same two fields as AgregarNovedadVinculacionPensionIn_M but is a distinct type, so
    /// the two requests can't be passed in each other's place.
    /// </summary>
    public class EliminarNovedadVinculacionPensionIn_M
    {
        public decimal CodNovedad { get; set; }
        public decimal NumVinculacion { get; set; }
    }
}
