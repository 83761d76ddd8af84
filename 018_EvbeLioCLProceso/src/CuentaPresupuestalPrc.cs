/*
 * Exposes validation, insert, update, delete and lookup of cuenta presupuestal records as a
 * process class over CuentaPresupuestalBD. One data object is created in the constructor, serves
 * the validation and write methods for the instance's lifetime and is disposed with the instance,
 * so those methods need a live, undisposed instance. SeleccionarCuentaPresupuestal instead opens
 * its own short-lived data object, whose local variable hides the field.
 */
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using static EvbeLio.CL.BD.CuentaPresupuestalDs;


namespace EvbeLio.CL.Proceso
{
    public class CuentaPresupuestalPrc : BasePrc
    {
        private CuentaPresupuestalBD bdCuentaPresupuestal;

        public CuentaPresupuestalPrc(Motor MotorBD) : base(MotorBD)
        {
            this.bdCuentaPresupuestal = new CuentaPresupuestalBD(MotorBD);
        }

        /// <summary>
        /// Returns the data layer's string result unchanged; this class adds no checks of its own.
        /// </summary>
        public string ValidaCuentaPresupuestal(string CodCuentaPresupuestal)
        {
            string eSigue = bdCuentaPresupuestal.ValidaCuentaPresupuestal(CodCuentaPresupuestal);
            return eSigue;
        }

        public string ValidaSiExisteCuentaPresupuestalPadre(string CodCuentaPresupuestal)
        {
            string eSigue = bdCuentaPresupuestal.ValidaSiExisteCuentaPresupuestalPadre(CodCuentaPresupuestal);
            return eSigue;
        }

        public void BorrarCuentaPresupuestal(string CodCuentaPresupuestal)
        {
            bdCuentaPresupuestal.BorrarCuentaPresupuestal(CodCuentaPresupuestal);
        }

        /// <summary>
        /// The data object is disposed only on an explicit dispose, but the reference is cleared in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdCuentaPresupuestal.Dispose();
            }

            bdCuentaPresupuestal = null;
            base.Dispose(disposing);
        }

        public void InsertarCuentaPresupuestal(string CodCuentaPresupuestal, string CuentaPresupuestal, string CodPadre, string EsGrupo,
            string Nivel, object CodArbolFormato, string Activo)
        {
            bdCuentaPresupuestal.InsertarCuentaPresupuestal(CodCuentaPresupuestal, CuentaPresupuestal, CodPadre, EsGrupo, Nivel, CodArbolFormato, Activo);
        }

        public void ActualizarCuentaPresupuestal(string CodCuentaPresupuestal, string CuentaPresupuestal, string CodPadre, string EsGrupo,
            string Nivel, object CodArbolFormato, string Activo)
        {
            bdCuentaPresupuestal.ActualizarCuentaPresupuestal(CodCuentaPresupuestal, CuentaPresupuestal, CodPadre, EsGrupo, Nivel, CodArbolFormato, Activo);
        }

        /// <summary>
        /// The table is returned from inside the using block, so the local data object is disposed
        /// after the caller receives the table reference.
        /// </summary>
        public CuentaPresupuestalDs.CUENTAPRESUPUESTAL_TCLDataTable SeleccionarCuentaPresupuestal(string CodCuentaPresupuestal)
        {
            CuentaPresupuestalDs.CUENTAPRESUPUESTAL_TCLDataTable TablaDatosCuentaPresupuestal;
            using (CuentaPresupuestalBD bdCuentaPresupuestal = new CuentaPresupuestalBD(Motor))
            {
                bdCuentaPresupuestal.SeleccionarCuentaPresupuestal(CodCuentaPresupuestal);
                TablaDatosCuentaPresupuestal = (CuentaPresupuestalDs.CUENTAPRESUPUESTAL_TCLDataTable)bdCuentaPresupuestal.DatosCuentaPresupuestal;
                return TablaDatosCuentaPresupuestal;
            }
        }

    }
}
