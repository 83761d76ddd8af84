/*
 * Records of actions taken on a consolidated labor history entry. The stored row holds the reason,
 * entity, user, notes and an attached file. The view model takes a new status and reason together
 * with the current entity, the current status and the list of past actions. The item type is used
 * for rows in that list. The view model receives status and reason as strings, while the row and
 * the items hold decimals, so they need converting before saving.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class GestionHistoriaLaboral_MPP
    {
        public decimal CODGESTIONHISTORIALABORAL { get; set; }
        public decimal CODHISTORIALABCONSOLIDADA { get; set; }
        public decimal CODMOTIVOHISTORIALAB { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string USUARIO { get; set; }
        public string OBSERVACIONES { get; set; }
        public DateTime FECHA { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }

    public class GestionarHistoriaLabViewModel
    {
        public decimal CodHistoriaLabConsolidada { get; set; }
        public string CodEstadoHistoriaLab { get; set; }
        public string CodMotivoHistoriaLab { get; set; }
        public string Observaciones { get; set; }
        public decimal CodEntidadRegistro { get; set; }
        public decimal CodEntidadActual { get; set; }
        public decimal CodEstadoActual { get; set; }

        /// <summary>
        /// This list has no initializer, so it is null until assigned.
        /// </summary>
        public System.Collections.Generic.List<GestionarHistoriaLabItem> GestionarHistoriaLabLista { get; set; }
    }

    public class GestionarHistoriaLabItem
    {
        public decimal CodGestionHistoriaLab { get; set; }
        public decimal CodHistoriaLabConsolidada { get; set; }
        public string Entidad { get; set; }
        public string MotivoHistoriaLab { get; set; }
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string NombreArchivo { get; set; }
        public string NombreArhivoOriginal { get; set; }
        public string Ruta { get; set; }
        public decimal Estado { get; set; }
    }
}
