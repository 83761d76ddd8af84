/*
 * Holds a synonym check: a filter string and process code with the errors found.
 * ValidacionGeneralSinonimo_M carries a synonym's name, owner and table with an error text.
 * ValidacionGeneralError_MH carries type, schema, identifier and error.
 */
using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    public class ValidacionGeneralError_MH
    {
        public string TIPO { get; set; }
        public string ESQUEMA { get; set; }
        public string IDENTIFICADOR { get; set; }
        public string ERROR { get; set; }
    }

    public class ValidacionGeneralSinonimo_M
    {
        public string SYNONYM_NAME { get; set; }
        public string TABLE_OWNER { get; set; }
        public string TABLE_NAME { get; set; }
        public string ERROR { get; set; }
    }


    public class ValidarSinonimos_M
    {
        public string FiltroCadena { get; set; }
        public decimal CodProceso { get; set; }
        public List<ValidacionGeneralError_MH> ErrorLista { get; set; }
    }
}
