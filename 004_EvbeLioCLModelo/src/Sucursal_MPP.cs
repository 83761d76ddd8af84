/*
 * Holds one branch record with its company, city and contact fields as plain properties.
 */
namespace EvbeLio.CL.Modelo
{
    public class Sucursal_MPP
    {
        #region atributos
        public decimal CODSUCURSAL { get; set; }
        public string SUCURSAL { get; set; }
        /// <summary>
        /// CODEMPRESA uses the same decimal type as Empresa_MPP.CODEMPRESA, so the two can be
        /// matched directly.
        /// </summary>
        public decimal CODEMPRESA { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string FAX { get; set; }
        public string ZONAPOSTAL { get; set; }
        public string AA { get; set; }
        #endregion
    }
}
