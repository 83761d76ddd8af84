/*
 * Reads value-list rows and a report record through a PPContext opened on Motor, creating and
 * disposing a new context inside each query method.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    public class NombramientosReportesBD : BaseBD
    {
        /// <summary>
        /// Reassigned by each query, so between calls it holds a disposed context.
        /// </summary>
        PPContexto _PPContexto;

        public NombramientosReportesBD(Motor MotorBD)
            : base(MotorBD)
        {

        }

        #region Consultar

        public List<ListaValor_MTH> ObtenerListaValor(string codListaValor)
        {
            using (_PPContexto = new PPContexto(Motor))
            {
                // ToList runs the query before the using block disposes the context.
                return _PPContexto.ListaValor_MTH.Where(x => x.CODLISTAVALOR == codListaValor).ToList();
            }
        }

        public Reporte_MTH ObtenerReporte(decimal codReporte)
        {
            using (_PPContexto = new PPContexto(Motor))
            {
                // Yields null when no report has that code.
                return _PPContexto.Reporte_MTH.Where(x => x.CODREPORTE == codReporte).FirstOrDefault();
            }
        }

        #endregion
    }
}
