using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Filtro Validación General.
    /// </summary>
    public class ValidacionGeneral_M
    {
        /// <summary>
        /// Obtiene o establece la lista de prestaciones económicas para validación general.
        /// </summary>
        public List<ValidacionGeneralItem_M> ValidacionGeneralItemLista { get; set; }
    }
}
