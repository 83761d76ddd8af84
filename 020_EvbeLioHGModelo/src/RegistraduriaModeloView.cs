/*
 * RespuestaRegistraduria_M holds a response in which every field is a string except the nullable
 * int CodError. RegistraduriaViewModel pairs that response with the queried document number and
 * type. Dates stay strings here, while Registraduria_MH uses nullable DateTime fields, so moving
 * data between the two needs parsing.
 */
namespace EvbeLio.HG.Modelo
{
    public class RespuestaRegistraduria_M
    {
        public string Nuip { get; set; }
        public string PrimerNombre { get; set; }
        public string SegundoNombre { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public string Particula { get; set; }
        public string FechaNacimiento { get; set; }
        public string LugarNacimiento { get; set; }
        public string Genero { get; set; }
        public string FechaDefuncion { get; set; }
        public string Serial { get; set; }
        public string FechaExpedicion { get; set; }
        public string EstadoCedula { get; set; }
        /// <summary>
        /// This is nullable, so an absent code stays distinct from 0.
        /// </summary>
        public int? CodError { get; set; }
        /// <summary>
        /// Field names differ from Registraduria_MH, for example DepartamentoExpedicion against
        /// DEPARTAMENTO, so a name-based mapper will not pair them.
        /// </summary>
        public string DepartamentoExpedicion { get; set; }
        public string MunicipioExpedicion { get; set; }
        public string AnoResolucion { get; set; }
        public string Informante { get; set; }
        public string LugarNovedad { get; set; }
        public string LugarPreparacion { get; set; }
        public string NumResolucion { get; set; }
        public string Estructura { get; set; }
        public string FechaAfectacion { get; set; }
        public string FechaReferencia{ get; set; }
        public string GrupoSanguineo{ get; set; }
    }

    public class RegistraduriaViewModel
    {
		/// <summary>
		/// This is a nullable decimal while Nuip is a string, so leading zeros are not kept in this
		/// value.
		/// </summary>
		public decimal? NumeroDocumento { get; set; }
		public decimal? CodTipoDocumento { get; set; }
		public RespuestaRegistraduria_M modelo { get; set; }
    }
}
