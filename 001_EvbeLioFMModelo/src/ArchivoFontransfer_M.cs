/*
 * Defines a request with two flags, a Clase string and a list of parameters that each have an int
 * position, a type string and a value string.
 */
using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    public class PeticionFM
    {
        public bool CterEspeciales { get; set; }
        public bool ArchivoBase { get; set; }
        public string Clase { get; set; }
        /// <summary>
        /// Initialised to an empty list, so Add works at once; the setter can still replace it with
        /// null.
        /// </summary>
        public List<PeticionFMParametro> Parametros { get; set; } = new List<PeticionFMParametro>();
    }

    public class PeticionFMParametro
    {
        public int Posicion { get; set; }
        public string Tipo { get; set; }
        public string Valor { get; set; }
    }
}
