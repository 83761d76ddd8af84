/*
 * Flat identity answer record in PascalCase, with nearly every property a string. Even
 * FechaNacimiento, FechaDefuncion, FechaExpedicion and the other dates are text, so any date
 * handling needs parsing first.
 */
namespace FendaNo.Modelo.PE
{
    public class RespuestaRegistraduria_M
    {
        public string Nuip { get; set; }
        public string PrimerNombre { get; set; }
        public string SegundoNombre { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public string Particula { get; set; }
        /// <summary>
        /// Held as text in whatever format it was supplied; Registraduria_MH keeps the same data as
        /// DateTime.
        /// </summary>
        public string FechaNacimiento { get; set; }
        public string LugarNacimiento { get; set; }
        public string Genero { get; set; }
        public string FechaDefuncion { get; set; }
        public string Serial { get; set; }
        public string FechaExpedicion { get; set; }
        public string EstadoCedula { get; set; }
        /// <summary>
        /// The only non-string property; because it is nullable, an absent code stays null rather
        /// than 0.
        /// </summary>
        public int?     CodError { get; set; }
        public string DepartamentoExpedicion { get; set; }
        public string MunicipioExpedicion { get; set; }
        public string AnoResolucion { get; set; }
        public string Informante { get; set; }
        public string LugarNovedad { get; set; }
        public string LugarPreparacion { get; set; }
        public string NumResolucion { get; set; }
        public string Estatura { get; set; }
        public string FechaAfectacion { get; set; }
        public string FechaReferencia { get; set; }
        public string GrupoSanguineo { get; set; }

    }
}
