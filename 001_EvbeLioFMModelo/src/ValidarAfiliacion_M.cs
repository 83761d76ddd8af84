/*
 * Holds the result of validating one affiliate: a list of checked items, each passing when it
 * carries no error text, plus string-keyed dictionaries of statistics and of affiliate values.
 */
using System.Collections.Generic;


namespace EvbeLio.FM.Modelo
{
    public class ValidacionGeneralItem_M
    {
        public string Tipo { get; set; }
        public string Identificador { get; set; }
        public string Valor { get; set; }
        public string Descripcion { get; set; }
        public string Error { get; set; }
        public int Orden { get; set; }

        /// <summary>
        /// True when Error is null, empty or only whitespace, so an item whose Error is "  " still
        /// counts as passing.
        /// </summary>
        public bool Ok => string.IsNullOrWhiteSpace(Error);


    }

    public class ValidarAfiliacion_M
    {
        public decimal? CodAfiliado { get; set; }
        public List<ValidacionGeneralItem_M> ValidacionGeneralItemLista { get; set; }

        public Dictionary<string, System.Tuple<string, string>> EstadisticaDic { get; set; }
        public Dictionary<string, List<string>> AfiliadoDic { get; set; }
    }
}
