/*
 * Carries per-employee amounts and day counts, using lower-case property names.
 */
namespace EvbeLio.CL.Modelo
{
    public class EmpleadoDonacionDto
    {
        #region atributos
        public decimal codempleado { get; set; }
        /// <summary>
        /// The only int member; every other number here is a decimal.
        /// </summary>
        public int diassalario { get; set; }
        public decimal valor { get; set; }
        public decimal valorxdia { get; set; }
        public decimal valorsalario { get; set; }
        public bool esvalorlibre { get; set; }
        public decimal salariodisponible { get; set; }
        public decimal salariodonado { get; set; }
        #endregion
    }
}
