/*
 * Validation results as a list of items, each with type, identifier, value, description, an error
 * text and an order; ValidacionGeneral_MH holds just a type and identifier.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class ValidacionGeneral_M
    {
        public List<ValidacionGeneralItem_M> ValidacionGeneralItemLista { get; set; }
    }
    public class ValidacionGeneralItem_M
    {
        public string Tipo { get; set; }
        public string Identificador { get; set; }
        public string Valor { get; set; }
        public string Descripcion { get; set; }
        public string Error { get; set; }
        public int Orden { get; set; }
        /// <summary>
        /// Computed: an item passes when Error is null, empty or only spaces.
        /// </summary>
        public bool Ok
        {
            get
            {
                return string.IsNullOrWhiteSpace(this.Error);
            }
        }
    }

    public class ValidacionGeneral_MH
    {
        public string TIPO { get; set; }
        public string IDENTIFICADOR { get; set; }
    }
}
