/*
 * Backs a screen for managing one consolidated labor history. The outer model carries the history
 * key, the selected state and reason as strings, notes, registering and current entity, and
 * current state. Prior actions come as a list of GestionarHistoriaLabItem_TO rows, each with
 * entity and reason shown as text instead of codes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class GestionarHistoriaLabViewModel_TO
    {
        public decimal CodHistoriaLabConsolidada { get; set; }
        /// <summary>
        /// State and reason codes are strings here, while the stored action record uses decimals,
        /// so a conversion is needed between them.
        /// </summary>
        public string CodEstadoHistoriaLab { get; set; }
        public string CodMotivoHistoriaLab { get; set; }
        public string Observaciones { get; set; }
        public decimal CodEntidadRegistro { get; set; }
        public decimal CodEntidadActual { get; set; }
        public decimal CodEstadoActual { get; set; }
        /// <summary>
        /// This list has no initializer, so it is null until a caller assigns it.
        /// </summary>
        public List<GestionarHistoriaLabItem_TO> GestionarHistoriaLabLista { get; set; }
    }

    public class GestionarHistoriaLabItem_TO
    {
        public decimal CodGestionHistoriaLab { get; set; }
        public decimal CodHistoriaLabConsolidada {get; set;}
        public string Entidad { get; set; }
        public string MotivoHistoriaLab {get; set;}
        public string Observaciones {get; set;}
        public DateTime Fecha {get; set;}
        public string NombreArchivo {get; set;}
        /// <summary>
        /// Mapping by name must match this property name exactly as it is written.
        /// </summary>
        public string NombreArhivoOriginal {get; set;}
        public string Ruta {get; set;}
    }
}
