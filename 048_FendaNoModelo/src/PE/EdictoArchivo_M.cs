namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Esta clase modela las propiedades del acto de notificación identificado por un <see cref="CodPrestacion"/> y un <see cref="CodActo"/>.
    /// </summary>
    public class EdictoArchivo_M
    {
        /// <summary>
        /// Both keys are nullable here, unlike the required CodPrestacion and CodActo of
        /// ActoNotif_M.
        /// </summary>
        public decimal? CodPrestacion { get; set; }
        public decimal? CodActo { get; set; }
        public string NombreOriginal { get; set; }
        public string NombreArchivo { get; set; }
        public string Ruta { get; set; }
        public string Existe { get; set; }
        public string PrestacionCarpeta { get; set; }
    }
}
