/*
 * Describes a notification act keyed by CodPrestacion and CodActo, with its state name and
 * optional dates. It also carries two nested file objects: one for the request document and one
 * for the edict file.
 */
namespace FendaNo.Modelo.PE
{
    using System;
    
    /// <summary>
    /// Esta clase modela las propiedades del acto de notificación identificado por un <see cref="CodPrestacion"/> y un <see cref="CodActo"/>.
    /// </summary>
    public class ActoNotif_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodActo { get; set; }
        public decimal CodActoNotifEstado { get; set; }
        public string ActoNotifEstado { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public string ActivarEdicto { get; set; }
        public DateTime? FechaFijacion { get; set; }
        public DateTime? FechaDesfijacion { get; set; }
        public decimal? CodPeticion { get; set; }
        public string EdictoOriginal { get; set; }
        public string EdictoArchivo { get; set; }
        public string EdictoRuta { get; set; }
         /// <summary>
         /// Initialized inline, so a new instance never has a null ArchivoPeticion unless a caller
         /// assigns null to it.
         /// </summary>
         public ActoNotifArchivo_M ArchivoPeticion { get; set; } = new ActoNotifArchivo_M();
        /// <summary>
        /// Initialized the same way, so code can write edict fields without creating the object
        /// first.
        /// </summary>
        public EdictoArchivo_M ArchivoEdicto { get; set; } = new EdictoArchivo_M();    
    }
}
