using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Christmas bonus (prima de navidad) provision of a link, written when its payroll is confirmed.
    /// </summary>
    public class PrimaNavidadPrc : BasePrc
    {
        public PrimaNavidadPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Replaces the link's provision for the payroll with the value the payroll liquidated. With reversar
        /// the provision is only removed; without guardar nothing is written and the value is only returned.
        /// </summary>
        public decimal PrimaNavidadProvision(string codNomina, decimal numVinculacion, bool reversar, bool guardar)
        {
            using (var bd = new PrimaNavidadBD(Motor))
            {
                decimal valor = reversar ? 0 : bd.ValorProvisionLiquidado(codNomina, numVinculacion);
                if (guardar)
                {
                    bd.EliminarProvision(codNomina, numVinculacion);
                    if (!reversar && valor != 0) bd.InsertarProvision(codNomina, numVinculacion, valor);
                }
                return valor;
            }
        }
    }
}
