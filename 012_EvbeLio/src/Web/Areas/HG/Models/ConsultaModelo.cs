/*
 * Plain data holders for the HG area with no behaviour: one carries a query's code, text and
 * description, and the other carries one table column with its length, data type, alias, sort
 * order, function, value and logical operator.
 */
namespace EvbeLio.Web.Areas.HG.Models
{
    public class ConsultaModelo
    {
        public string CodConsulta { get; set; }
        public string Consulta { get; set; }
        public string Descripcion { get; set; }
    }
    public class TablaCampoModelo
    {
        /// <summary>
        /// Declaring the nine-argument constructor removes the implicit parameterless one. This
        /// restores it for code that creates an empty instance and sets properties afterwards, as
        /// the default MVC model binder does.
        /// </summary>
        public TablaCampoModelo()
        {
        }
        /// <summary>
        /// The parameters share the property names, so `this.` selects the property side of each
        /// assignment.
        /// </summary>
        public TablaCampoModelo(string Tabla, string Campo, decimal Longitud, string TipoDato, string Alias, string Ordenamiento, string Funcion, string Valor, string OperadorLogico)
        {
            this.Tabla = Tabla;
            this.Campo = Campo;
            this.Longitud = Longitud;
            this.TipoDato = TipoDato;
            this.Alias = Alias;
            this.Ordenamiento = Ordenamiento;
            this.Funcion = Funcion;
            this.Valor = Valor;
            this.OperadorLogico = OperadorLogico;
        }
        public string Tabla { get; set; }
        public string Campo { get; set; }
        public decimal Longitud { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Tipo de dato")]
        public string TipoDato { get; set; }
        public string Alias { get; set; }
        public string Ordenamiento { get; set; }
        public string Funcion { get; set; }
        public string Valor { get; set; }
        public string OperadorLogico { get; set; }
    }

}
