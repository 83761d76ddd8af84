using FendaNo.Modelo.AH;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Result of one affiliation check. Every property starts null or false, and CodAfiliado is
    /// nullable, so having no member code is a valid state.
    /// </summary>
    public class ValidarAfiliacion_M
    {
        public decimal? CodAfiliado { get; set; }
        public List<ValidacionGeneralItem_M> ValidacionGeneralItemLista { get; set; }
        public Dictionary<string, Tuple<string,string>> EstadisticaDic { get; set; }
        public Dictionary<string, List<string>> AfiliadoDic { get; set; }
        public bool EstanSincronizados { get; set; }
        /// <summary>
        /// Esquema incompleto detectado durante la validación.
        /// </summary>
        public string EsquemaIncompleto { get; set; }
        /// <summary>
        /// Esquema completo detectado durante la validación.
        /// </summary>
        public string EsquemaCompleto { get; set; }
    }
}
