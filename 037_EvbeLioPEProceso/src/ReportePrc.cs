/*
 * Exposes report and petition operations by forwarding each call unchanged to a ReporteBD data
 * object built in the constructor. Reads cover a report, a petition and its file, report
 * parameters with or without type, and digital signature management rows. Writes set a report's
 * signature requirement, change a petition's state and reset an act. The data object lives until
 * Dispose, and no method may be called after that.
 */
using EVROLIN.HG.BD;
namespace EvbeLio.PE.Proceso
{
    #region Espacio de nombres

    using System.Collections.Generic;
    using BD = EvbeLio.PE.BD;
    using HG.BD;
    using M = EvbeLio.PE.Modelo;
    using EVROLIN.HG.Proceso;

    #endregion

    /// <summary>
    /// Proceso Reporte
    /// </summary>
    public class ReportePrc : BasePrc
    {
        #region Atributos

        /// <summary>
        /// Shared by every method and created once from the base class's Motor, so calls made after
        /// Dispose reach a null reference.
        /// </summary>
        private BD.ReporteBD _reporteBD;

        #endregion

        #region Constructores

        /// <summary>
        /// Constructor de La Clase
        /// </summary>
        /// <param name="MotorBD">Parametros de Conexion</param>
        public ReportePrc(Motor MotorBD)
            : base(MotorBD)
        {
            // Uses the base class's Motor, which the base constructor has set from MotorBD by the
            // time this line runs.
            _reporteBD = new BD.ReporteBD(Motor);
        }

        #endregion

        #region Overrider

        /// <summary>
        /// Destructor del Objeto
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The data object is released only on an explicit dispose, not on the finalizer path.
            if (disposing)
            {
                ((BaseBD)_reporteBD).Dispose();
            }
            // Cleared on both paths, so a second Dispose call does not release the data object
            // again.
            _reporteBD = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Seleccionar

        public FendaNo.Modelo.PE.TO.Reporte_MPE_TO Seleccionar(decimal codReporte)
        {
            return _reporteBD.Seleccionar(codReporte);
        }

        public FendaNo.Modelo.PE.PeticionArchivo_M SeleccionarPeticionArchivo(decimal codPeticion)
        {
            return _reporteBD.SeleccionarPeticionArchivo(codPeticion);
        }

        public FendaNo.Modelo.PE.Peticion_MPE SeleccionarPeticion(decimal codPeticion)
        {
            return _reporteBD.SeleccionarPeticion(codPeticion);
        }

        public List<FendaNo.Modelo.PE.PEParticular.ParametroReporte_MH> SeleccionarParametro(decimal codReporte)
        {
            return _reporteBD.SeleccionarParametro(codReporte);
        }

        public List<FendaNo.Modelo.PE.PEParticular.ParametroReporte_M> SeleccionarParametroConTipo(decimal codReporte)
        {
            return _reporteBD.SeleccionarParametroConTipo(codReporte);
        }

        public void ActualizarRequiereFirma(decimal codReporte, string requiereFirma)
        {
            _reporteBD.ActualizarRequiereFirma(codReporte, requiereFirma);
        }

        /// <summary>
        /// This overload records who prepared, reviewed and approved the petition along with the
        /// new state.
        /// </summary>
        public void ActualizarPeticionEstado(decimal codPeticion, string estado, string elaboro, string reviso, string aprobo)
        {
            _reporteBD.ActualizarPeticionEstado(codPeticion, estado, elaboro, reviso, aprobo);
        }

        /// <summary>
        /// This overload pairs the new state with a description instead of the three names.
        /// </summary>
        public void ActualizarPeticionEstado(decimal codPeticion, string estado, string estadoDescripcion)
        {
            _reporteBD.ActualizarPeticionEstado(codPeticion, estado, estadoDescripcion);
        }

        public List<M.FirmaDigitalGestionar_MPE> SeleccionarFirmaDigitalGestionar(decimal codPeticion)
        {
            return _reporteBD.SeleccionarFirmaDigitalGestionar(codPeticion);
        }

        public void ReiniciarActo(decimal codPeticion)
        {
            _reporteBD.ReiniciarActo(codPeticion);
        }
        
        #endregion
    }
}
