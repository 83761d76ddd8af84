/*
 * A decimal code and name, the first two members of Sucursal_MPP.
 */
namespace EvbeLio.CL.Modelo
{
    public class SucursalE
    {
        #region atributos
        public decimal CODSUCURSAL { get; set; }
        public string SUCURSAL { get; set; }
        #endregion
    }
}
