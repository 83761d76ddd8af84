/*
 * Stores a person record with the document number as a string. Its birth, death, expedition,
 * affectation, reference and query dates are nullable DateTime values, so each one can be missing.
 */
using System;

namespace EvbeLio.HG.Modelo
{
	public class Registraduria_MH
	{
        /// <summary>
        /// The constructor is explicit but empty, so every string and every date starts as null.
        /// </summary>
        public Registraduria_MH()
		{ }

		public string NUMDOCUMENTO { get; set; }
		public string PRIMERNOMBRE { get; set; }
		public string SEGUNDONOMBRE { get; set; }
		public string PRIMERAPELLIDO { get; set; }
		public string SEGUNDOAPELLIDO { get; set; }
		public string PARTICULA { get; set; }
		public DateTime? FECHANACIMIENTO { get; set; }
		public string LUGARNACIMIENTO { get; set; }
		public string GENERO { get; set; }
		public DateTime? FECHADEFUNCION { get; set; }
		public string SERIAL  { get; set; }
		public DateTime? FECHAEXPEDICION { get; set; }
		public string ESTADOCEDULA { get; set; }
		public string DEPARTAMENTO { get; set; }
		public string MUNICIPIO { get; set; }
		public string ANORESOLUCION { get; set; }
		public string INFORMANTE { get; set; }
		public string LUGARNOVEDAD { get; set; }
		public string LUGARPREPARACION { get; set; }
		public string NUMERO { get; set; }
		public string ESTATURA { get; set; }
		public DateTime? FECHAAFECTACION { get; set; }
		public DateTime? FECHAREFERENCIA { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        /// <summary>
        /// Has no matching field in RespuestaRegistraduria_M, so copying a response leaves it null
        /// unless it is set separately.
        /// </summary>
        public DateTime? FECHACONSULTA { get; set; }
    }
}
