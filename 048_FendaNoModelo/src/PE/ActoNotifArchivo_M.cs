namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Esta clase modela las propiedades del acto de notificación identificado por un <see cref="CodPeticion"/>.
    /// </summary>
    public class ActoNotifArchivo_M
    {
        public decimal? CodPeticion { get; set; }
        public string Peticion { get; set; }
        public string Estado { get; set; }
        public string Archivo { get; set; }
        /// <summary>
        /// ArchivoByte has no initializer, so it is null until it is set.
        /// </summary>
        public byte[] ArchivoByte { get; set; }
    }
}
