/*
 * Backs a screen for managing one consolidated salary history. The outer model carries the history
 * key, the selected state and reason as strings, notes, registering and current entity, and
 * current state. Prior actions come as a list of GestionarHistoriaSalItem_TO rows, each with
 * entity and reason shown as text instead of codes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class GestionarHistoriaSalViewModel_TO
    {
        public decimal CodHistoriaSalConsolidada { get; set; }
        /// <summary>
        /// State and reason codes are strings here, while the stored action record uses decimals,
        /// so a conversion is needed between them.
        /// </summary>
        public string CodEstadoHistoriaSal { get; set; }
        public string CodMotivoHistoriaSal { get; set; }
        public string Observaciones { get; set; }
        public decimal CodEntidadRegistro { get; set; }
        public decimal CodEntidadActual { get; set; }
        public decimal CodEstadoActual { get; set; }
        /// <summary>
        /// This list has no initializer, so it is null until a caller assigns it.
        /// </summary>
        public List<GestionarHistoriaSalItem_TO> GestionarHistoriaSalLista { get; set; }
    }

    public class GestionarHistoriaSalItem_TO
    {
        public decimal CodGestionHistoriaSal { get; set; }
        public decimal CodHistoriaSalConsolidada { get; set; }
        public string Entidad { get; set; }
        public string MotivoHistoriaSal { get; set; }
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string NombreArchivo { get; set; }
        /// <summary>
        /// Mapping by name must match this property name exactly as it is written.
        /// </summary>
        public string NombreArhivoOriginal { get; set; }
        public string Ruta { get; set; }
    }
}
