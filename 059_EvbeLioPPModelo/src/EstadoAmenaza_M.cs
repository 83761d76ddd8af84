/*
 * EstadoOcurrencia_M is one state row of an occurrence history with dependency and employee names.
 * EstadoAmenazaFilto_M carries string filter values plus the list of matching rows.
 */
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class EstadoOcurrencia_M
    {
        public decimal CODOCURRENCIAHISTORIA { get; set; }
        public decimal CODOCURRENCIA { get; set; }
        public decimal CODESTADOOCURRENCIA { get; set; }
        public string ESTADOOCURRENCIA { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIASEDE { get; set; }
        public string DEPENDENCIAINSTITUCION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string NOMBREEMPLEADO { get; set; }
    }
    public class EstadoAmenazaFilto_M
    {
        /// <summary>
        /// The filter codes are strings although the matching row fields are decimal, so comparing
        /// them needs a conversion. ListaResultados has no initializer and is null until assigned.
        /// </summary>
        public string CodEmpleado { get; set; }

        public string CodOcurrencia { get; set; }

        public List<EstadoOcurrencia_M> ListaResultados { get; set; }
    }
}
