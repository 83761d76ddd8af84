/*
 * Holds one absence or vacation entry for a person as built by
 * PlantaActivaSe.AusentismoDePersonal, with every date already turned into dd/MM/yyyy text.
 */
namespace EvbeLio.PP.Negocio.ServiciosEntidad
{
    class ModeloAusentismoPersonal
    {
        public string Cedula { get; set; }
        public string Apellido { get; set; }
        public string Nombre { get; set; }
        public decimal? CodTipoAusencia { get; set; }
        public string TipoAusencia { get; set; }
        public decimal? CodSubtipoAusencia { get; set; }
        public string SubtipoAusencia { get; set; }
        public string FechaInicialNovedad { get; set; }
        public string FechaFinalNovedad { get; set; }
        /// <summary>
        /// Both occurrence dates are null on vacation entries and empty text on absences whose
        /// source date is missing.
        /// </summary>
        public string FechaInicialOcurrencia { get; set; }
        public string FechaFinalOcurrencia { get; set; }
        public string FechaCreacion { get; set; }
    }
}
