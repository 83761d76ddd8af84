/*
 * Answers whether liquidation-detail processes exist in the calendar month of a cut-off date,
 * either for any payroll or for one payroll code. Both methods compute the first and last day of
 * that month and return true when ProcesoLiquidacionDetBD.ValidacionProcesoreliq returns a count
 * above zero. Both pass 30 as a literal.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.BD;
using System;

namespace EvbeLio.CL.Proceso
{
    public class ProcesoLiquidacionDetPrc : BasePrc
    {
        public ProcesoLiquidacionDetPrc(Motor MotorPrc) : base(MotorPrc)
        {

        }
        public bool ValidacionProcesoxMes(DateTime FechaCorte)
        {
            // Example: a cut-off of 15 February in a leap year gives 1 February and 29 February.
            // The end date is found by adding one month to the first day and subtracting one day.
            // Convert.ToDateTime on a DateTime returns the same value.
            DateTime Fechainicial = new DateTime(Convert.ToDateTime(FechaCorte).Year, Convert.ToDateTime(FechaCorte).Month, 1);
            DateTime FechaFinal = new DateTime(Convert.ToDateTime(FechaCorte).Year, Convert.ToDateTime(FechaCorte).Month, 1).AddMonths(1).AddDays(-1);

            using (ProcesoLiquidacionDetBD prcVacaciones = new ProcesoLiquidacionDetBD(Motor))
            {
                // This is the same check as ValidarDetalleXNomina, but with no payroll code given.
                if (prcVacaciones.ValidacionProcesoreliq(Fechainicial, FechaFinal, 30, "") > 0)
                    return true;
                else
                    return false;
            }
        }
        public bool ValidarDetalleXNomina(DateTime FechaCorte, string CodNomina)
        {
            using (ProcesoLiquidacionDetBD prcVacaciones = new ProcesoLiquidacionDetBD(Motor))
            {
                DateTime Fechainicial = new DateTime(Convert.ToDateTime(FechaCorte).Year, Convert.ToDateTime(FechaCorte).Month, 1);
                DateTime FechaFinal = new DateTime(Convert.ToDateTime(FechaCorte).Year, Convert.ToDateTime(FechaCorte).Month, 1).AddMonths(1).AddDays(-1);

                // Any count above zero gives true; zero or less gives false.
                if (prcVacaciones.ValidacionProcesoreliq(Fechainicial, FechaFinal, 30, CodNomina) > 0)
                    return true;
                else
                    return false;
            }
        }


    }
}
