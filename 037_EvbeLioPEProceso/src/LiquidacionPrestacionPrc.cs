/*
 * Exposes the filter data of a benefit liquidation through LiquidacionPrestacionBD, which is built
 * on the Motor held by BasePrc.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EVROLIN.HG.Proceso;
using System.Data;

namespace EvbeLio.PE.Proceso
{
    public class LiquidacionPrestacionPrc : BasePrc
    {
        #region Atributos

        private LiquidacionPrestacionBD bdLiquidacionPrestacion;

        #endregion

        #region Constructor

        public LiquidacionPrestacionPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdLiquidacionPrestacion = new LiquidacionPrestacionBD(Motor);
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Returns the DataTable from the data-access layer unchanged.
        /// </summary>
        public DataTable CargarFiltro(decimal codPrestacionEconomica)
        {
            return bdLiquidacionPrestacion.CargarFiltro(codPrestacionEconomica);
        }

        #endregion

        #region Destructor
        /// <summary>
        /// Releases the data-access object before clearing its reference, then lets BasePrc dispose
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdLiquidacionPrestacion.Dispose();
            }
            bdLiquidacionPrestacion = null;
            base.Dispose(disposing);
        }
        #endregion

    }
}
