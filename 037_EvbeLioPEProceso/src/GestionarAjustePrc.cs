/*
 * Coordinates the adjustment step of a benefit process. The constructor creates five helper
 * process objects that share one Motor, and Dispose releases all of them. CargarHistoriaLaboral
 * and CargarPrestacionAjuste fill a GestionarAjusteViewModel with employee and employment-status
 * data plus an authorization text read from MENSAJE_TPE. GuardarAjuste saves the adjustment,
 * copies severance information when an earlier filing is referenced, and moves the process to the
 * Autorizar step.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Collections.Generic;
using Generales = EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Proceso
{
    public class GestionarAjustePrc : BasePrc
    {
        private PrestacionAjustePrc _prestacionAjustePrc;
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private ProcesoPrestacionPrc _procesoPrestacionPrc;
        private ValidacionInformacionPrc _validacionInformacionPrc;
        private SolicitudPrestacionCesantiasPrc _solicitudprestacioncesantiasprc;

        public GestionarAjustePrc(Motor MotorBD) : base(MotorBD) 
        { 
            _prestacionAjustePrc = new PrestacionAjustePrc(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
            _validacionInformacionPrc = new ValidacionInformacionPrc(Motor);
            _solicitudprestacioncesantiasprc = new SolicitudPrestacionCesantiasPrc(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prestacionAjustePrc.Dispose();
                _prestacionEconomicaPrc.Dispose();
                _procesoPrestacionPrc.Dispose();
                _validacionInformacionPrc.Dispose();
                _solicitudprestacioncesantiasprc.Dispose();
            }
            _prestacionAjustePrc = null;
            _prestacionEconomicaPrc = null;
            _procesoPrestacionPrc = null;
            _validacionInformacionPrc = null;
            _solicitudprestacioncesantiasprc = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Resolves the process to its benefit and the benefit to its employee. The employee and
        /// employment-status data both come from the same PrestacionInformacion object. The
        /// authorization text is read with the message code PREFLLAUT, which passes through
        /// Motor.Sql.Cadena before it is placed in the query text.
        /// </summary>
        public Generales.GestionarAjusteViewModel CargarHistoriaLaboral(decimal codProcesoPrestacion)
        {
            Generales.GestionarAjusteViewModel gestionarAjuste = new Generales.GestionarAjusteViewModel();

            gestionarAjuste.CodProcesoPrestacion = codProcesoPrestacion;
            var procesoPrestacion = _procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);
            var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);
            gestionarAjuste.CodPrestacionEconomica = prestacionEconomica.CODPRESTACIONECONOMICA;
            gestionarAjuste.CodEmpleado = prestacionEconomica.CODEMPLEADO;

            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                var presInfo = prestacionEconomicaPrc.ObtenerPrestacionInformacion(prestacionEconomica.CODPRESTACIONECONOMICA);
                gestionarAjuste.Empleado = prestacionEconomicaPrc.ObtenerEmpleadoInfo(presInfo);
                gestionarAjuste.SituacionLaboral = prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(presInfo);
            }

            // Obtenemos el mensaje de la tabla MENSAJE_TPE
            gestionarAjuste.AutorizarTxt = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("PREFLLAUT")}", $"Configurar mensaje").ToString();
            return gestionarAjuste;
        }

        /// <summary>
        /// Refreshes only the employee, employment-status and message fields, and relies on
        /// CodPrestacionEconomica already being set on the model.
        /// </summary>
        public void CargarPrestacionAjuste(Generales.GestionarAjusteViewModel gestionarAjuste)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                var presInfo = prestacionEconomicaPrc.ObtenerPrestacionInformacion(gestionarAjuste.CodPrestacionEconomica);
                gestionarAjuste.Empleado = prestacionEconomicaPrc.ObtenerEmpleadoInfo(presInfo);
                gestionarAjuste.SituacionLaboral = prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(presInfo);
            }
            // Obtenemos el mensaje de la tabla MENSAJE_TPE
            gestionarAjuste.AutorizarTxt = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("PREFLLAUT")}", $"Configurar mensaje").ToString();
        }

        public List<FendaNo.Modelo.PE.PrestacionEconomica_MPE> CargarListaRadicacionPrevia(decimal codEmpleado)
        {
            return _prestacionEconomicaPrc.SeleccionarRadicadoPrevio(codEmpleado);
        }

        public FendaNo.Modelo.PE.PrestacionEconomica_MPE SeleccionarPrestacionEconomica(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
        }

        /// <summary>
        /// A CodPrestacionEconomicaRef of zero means no earlier filing was chosen. Any other value
        /// is passed together with the current benefit to CopiarCesantiasInformacion.
        /// </summary>
        public void GuardarAjuste(Generales.GestionarAjusteViewModel gestionarAjuste)
        {
            // The adjustment is created first, so an exception here stops both the copy and the
            // step change below.
            _prestacionAjustePrc.CrearGestionarAjuste(gestionarAjuste);

            // es solicitud previa entonces actualiza cesantias 
            if (gestionarAjuste.CodPrestacionEconomicaRef != decimal.Zero)
                _solicitudprestacioncesantiasprc.CopiarCesantiasInformacion(gestionarAjuste.CodPrestacionEconomica, gestionarAjuste.CodPrestacionEconomicaRef);

            // Runs last, so the process moves to Autorizar only after the adjustment and any copy
            // have finished without an exception.
            _prestacionEconomicaPrc.TransaccionSiguientePaso(gestionarAjuste.CodPrestacionEconomica, gestionarAjuste.CodProcesoPrestacion, Generales.EnumEstadoPaso.Autorizar);
        }

        public List<Generales.MotivoAjuste_MPE> CargarListaMotivo()
        {
            return _prestacionAjustePrc.SeleccionarMotivoAjuste();
        }
    }
}
