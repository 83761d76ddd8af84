/*
 * Gets a filter command for payroll liquidation processes. It passes CodNomina and Nomina to a
 * CLBD.ProcesoLiquidacionBD built over this process's Motor and returns that object's IDbCommand
 * as it is.
 */
using EVROLIN.HG.BD;
using System.Data;

using CLBD = EvbeLio.CL.BD;
using CLModelo = EvbeLio.CL.Modelo;

namespace EvbeLio.CL.Proceso
{
    public class ProcesoLiquidacionPrc : EVROLIN.HG.Proceso.BasePrc
    {
        public ProcesoLiquidacionPrc(Motor MotorPrc)
            : base(MotorPrc)
        {
        }

        public System.Data.IDbCommand CargarFiltro(string CodNomina, string Nomina)
        {
            CLBD.ProcesoLiquidacionBD cprocliqbd = new CLBD.ProcesoLiquidacionBD(this.Motor);
            return cprocliqbd.CargarFiltro(CodNomina, Nomina);
        }
    }
}
