/*
 * Salary-history counterpart of the labor history actions. It has a stored action row with reason,
 * entity, user, notes and file; a view model carrying the requested status and reason beside the
 * current entity, the current status and the list of past actions; and the list item type. The
 * view model holds status and reason as strings, but the row holds decimals, so they need
 * converting before saving. Unlike the labor list item, this item has no Estado field.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class GestionHistoriaSalarial_MPP
    {
        public decimal CODGESTIONHISTORIASALARIAL { get; set; }
        public decimal CODHISTORIASALCONSOLIDADA { get; set; }
        public decimal CODMOTIVOHISTORIASAL { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string USUARIO { get; set; }
        public string OBSERVACIONES { get; set; }
        public DateTime FECHA { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }

    public class GestionarHistoriaSalViewModel
    {
        public decimal CodHistoriaSalConsolidada { get; set; }
        public string CodEstadoHistoriaSal { get; set; }
        public string CodMotivoHistoriaSal { get; set; }
        public string Observaciones { get; set; }
        public decimal CodEntidadRegistro { get; set; }
        public decimal CodEntidadActual { get; set; }
        public decimal CodEstadoActual { get; set; }

        /// <summary>
        /// This list has no initializer, so it is null until assigned.
        /// </summary>
        public System.Collections.Generic.List<GestionarHistoriaSalItem> GestionarHistoriaSalLista { get; set; }
    }

    public class GestionarHistoriaSalItem
    {
        public decimal CodGestionHistoriaSal { get; set; }
        public decimal CodHistoriaSalConsolidada { get; set; }
        public string Entidad { get; set; }
        public string MotivoHistoriaSal { get; set; }
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string NombreArchivo { get; set; }
        public string NombreArhivoOriginal { get; set; }
        public string Ruta { get; set; }
    }
}
