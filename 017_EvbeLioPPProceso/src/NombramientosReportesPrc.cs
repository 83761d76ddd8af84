/*
 * Reads value lists by list code and report definitions by report code through
 * NombramientosReportesBD. Each call opens the data object on the shared Motor, returns its result
 * unchanged and disposes it when the using block ends.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;

namespace EvbeLio.PP.Proceso
{
    public class NombramientosReportesPrc : BasePrc
    {
        private readonly Motor _motor;

        public NombramientosReportesPrc(Motor MotorPrc) : base(MotorPrc)
        {
            _motor = MotorPrc;
        }

        public List<ListaValor_MTH> ObtenerListaValor(string codListaValor)
        {
            using (NombramientosReportesBD objBD = new NombramientosReportesBD(Motor))
            {
                return objBD.ObtenerListaValor(codListaValor);
            }
        }

        public Reporte_MTH ObtenerReporte(decimal codReporte)
        {
            using (NombramientosReportesBD objBD = new NombramientosReportesBD(Motor))
            {
                return objBD.ObtenerReporte(codReporte);
            }
        }
    }
}
