/*
 * Carries an evaluator run's settings: Opcion, Lista, nomina code, process detail code, IniciarEn,
 * the Erroneos flag and an optional CodEmpleadoIni–CodEmpleadoFin employee range.
 */
namespace EvbeLio.CL.Proceso
{
    public class ParamEvaluador
    {
        public string Opcion;
        public string Lista;
        public string CodNomina;
        public int CodProcesoLiquidacionDet;
        public int IniciarEn;
        public bool Erroneos;
        public decimal CodEmpleadoIni;
        public decimal CodEmpleadoFin;

        public ParamEvaluador()
        {
        }

        /// <summary>
        /// Leaves CodEmpleadoIni and CodEmpleadoFin at their default of zero; the eight-argument
        /// constructor below is the one that sets the employee range.
        /// </summary>
        public ParamEvaluador(string Opcion, string Lista, string CodNomina, int CodProcesoLiquidacionDet, int IniciarEn, bool Erroneos)
        {
            this.Opcion = Opcion;
            this.Lista = Lista;
            this.CodNomina = CodNomina;
            this.IniciarEn = IniciarEn;
            this.CodProcesoLiquidacionDet = CodProcesoLiquidacionDet;
            this.Erroneos = Erroneos;
        }

        public ParamEvaluador(string Opcion, string Lista, string CodNomina, int CodProcesoLiquidacionDet, int IniciarEn, bool Erroneos, decimal codEmpleadoIni,decimal codEmpleadoFin)
        {
            this.Opcion = Opcion;
            this.Lista = Lista;
            this.CodNomina = CodNomina;
            this.IniciarEn = IniciarEn;
            this.CodProcesoLiquidacionDet = CodProcesoLiquidacionDet;
            this.Erroneos = Erroneos;
            this.CodEmpleadoIni = codEmpleadoIni;
            this.CodEmpleadoFin = codEmpleadoFin;
        }
    }
}
