/*
 * Builds the edit view model for validating an economic benefit (prestación) by pulling employee,
 * labor situation, escalafón, labor history, consolidated history, salary history, advances,
 * severance payments and FNA balance from the benefit and PE.TO processes. The first Cargar
 * resolves a connection string from the employee's last entity, routes most reads through it, and
 * derives the step, response and edit flags. The second Cargar refreshes the data sections of an
 * existing model from the codes already on it, passing an empty connection string.
 */
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM.TO;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE.TO;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Proceso.FM.TO
{
    public class ValidacionInformacionPrc : BasePrc
    {
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;
        private readonly PE.TO.ValidacionInformacionPrc _validacionInformacionPrc;
        private readonly HistoriaLabConsolidadaPrc _historiaLabConsolidadaPrc;

        /// <summary>
        /// Every collaborator is built on the same Motor, so all reads in this class share its
        /// database context.
        /// </summary>
        public ValidacionInformacionPrc(BD.Motor motor)
            : base(motor)
        {
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
            _validacionInformacionPrc = new PE.TO.ValidacionInformacionPrc(motor);
            _historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(motor);
        }

        /// <summary>
        /// The benefit code must exist, because the selected benefit is read without a null check
        /// in every section below.
        /// </summary>
        public EditarViewModel_TO Cargar(decimal codPrestacionEconomica)
        {
            var model = new EditarViewModel_TO();

            var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

            #region informacion de escalafon
            model.CodPrestacionEconomica = codPrestacionEconomica;
            ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
            // The employee code is wrapped in a one-element list because ObtenerUltimaEntidad
            // takes a list. The entity it returns selects the connection string that the process,
            // escalafón, labor history, assignment and order reads use.
            List<decimal> lstPrestacionEconomica = new List<decimal> { prestacionEconomica.CODEMPLEADO };
            decimal codentidad = procesoPrestacionPrc.ObtenerUltimaEntidad(lstPrestacionEconomica);
            string cadenaconexion = procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codentidad);
            var procesoPrestacion = _procesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica, cadenaconexion);
            // The latest row by CODPROCESOPRESTACION becomes the current step. The selection must
            // return at least one row, because paso is read with no null check.
            var paso = procesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
            model.CodProcesoPrestacion = paso.CODPROCESOPRESTACION;
            model.CodEmpleado = prestacionEconomica.CODEMPLEADO;
            // Takes the latest row whose step is 1. For example, rows with codes 5 (step 1), 7
            // (step 2) and 9 (step 1) give row 9. Respuesta keeps its default when no step-1 row
            // exists.
            var respuesta = procesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault(x => x.CODPROCESOPASO == 1);
            if (respuesta != null)
                model.Respuesta = respuesta.CODESTADOPASO == 2; //El Paso esta finalizado
            #endregion

            #region Empleado

            // One information record feeds both the employee and the labor situation sections, so
            // it is read once and reused.
            var prestacionInformacion = _prestacionEconomicaPrc.ObtenerPrestacionInformacion(prestacionEconomica.CODPRESTACIONECONOMICA);

            model.Empleado = _prestacionEconomicaPrc.ObtenerEmpleadoInfo(prestacionInformacion);

            #endregion

            #region situacion laboral

            model.SituacionLaboral = _prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(prestacionInformacion);

            #endregion

            #region Información de escalafón

            model.InformacionEscalafon = _prestacionEconomicaPrc.CargarInformacionEscalafon(prestacionEconomica.CODEMPLEADO, cadenaconexion);

            #endregion
            #region historia laboral

            model.HistoriaLaboral = _validacionInformacionPrc.SeleccionarHistoriaLaboral(prestacionEconomica.CODPRESTACIONECONOMICA, cadenaconexion);

            #endregion

            #region HCL

            // The consolidated history is loaded whether or not the flag allows showing it. The
            // flag only tells the view what to display.
            model.MostrarHistoriaLabConsolidada = _historiaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor);

            model.HistoriaLabConsolidada = _validacionInformacionPrc.SeleccionarHistoriaLabConsolidada(prestacionEconomica.CODEMPLEADO);

            #endregion

            #region historia salarial

            model.HistoriaSalarialListas = _validacionInformacionPrc.SeleccionarHistoriaSalarialListas(prestacionEconomica.CODPRESTACIONECONOMICA);

            #endregion
            #region anticipos

            model.Anticipos2 = _prestacionEconomicaPrc.CargarAnticipos2(prestacionEconomica.CODEMPLEADO, prestacionEconomica.CODPRESTACIONECONOMICA);
            model.PagosCesantias2 = _prestacionEconomicaPrc.CargarPagosCesantias2(prestacionEconomica.CODEMPLEADO);
            #endregion

            // The FNA balance is looked up by benefit code alone, with no entity connection
            // string.
            var saldoFNA = _prestacionEconomicaPrc.SaldoFNA(codPrestacionEconomica);
            model.SaldoFNA = saldoFNA;

            //Solo pueden editar los usuarios que tienen asignada la prestacion como certificadores
            bool ValidarUsuario;
            try
            {
                ValidarUsuario = false;
            }
            catch
            {
                ValidarUsuario = true;
            }
            model.ValidarUsuario = ValidarUsuario;
            var prestacionAsignacion = _prestacionEconomicaPrc.SeleccionarPrestacionAsignacion(codPrestacionEconomica, cadenaconexion);
            model.PrestacionAsignacion = prestacionAsignacion;
            // Editing requires the benefit state code to be 21 or 22, combined with the user
            // check. That check compares the assignment's labor and salary certifier users against
            // the employee code as text. With ValidarUsuario false, the assignment values are not
            // read, because of short-circuit evaluation.
            model.Editar = (ValidarUsuario == false || (model.PrestacionAsignacion.USUARIOCERLABORAL == prestacionEconomica.CODEMPLEADO.ToString() || model.PrestacionAsignacion.USUARIOCERSALARIAL == prestacionEconomica.CODEMPLEADO.ToString())) &&
            (prestacionEconomica.CODESTADOPRESTACION == 22 || prestacionEconomica.CODESTADOPRESTACION == 21);
            // Checks the certificate step's order for this benefit against the
            // CoordinarPrestacion_TO object and alias constants, on the entity's connection
            // string.
            model.EsOrdenValido =
                _prestacionEconomicaPrc.EsOrdenValido(prestacionEconomica.CODPRESTACIONECONOMICA, CoordinarPrestacion_TO.CoordinarCertificadoObjeto, CoordinarPrestacion_TO.AliasCertificadoOrden, false, cadenaconexion);
            model.Usuario = prestacionEconomica.CODEMPLEADO.ToString();
            return model;
        }

        /// <summary>
        /// Refills an existing model using its CodEmpleado and CodPrestacionEconomica, which must
        /// already be set. The process step, response, consolidated history, assignment, edit and
        /// order fields keep whatever values the model already had.
        /// </summary>
        public void Cargar(EditarViewModel_TO editar)
        {

            editar.Empleado = _validacionInformacionPrc.SeleccionarEmpleado(editar.CodEmpleado, "");

            #region situacion laboral

            editar.SituacionLaboral = _validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(editar.CodEmpleado, "");

            #endregion

            #region Información de escalafón

            editar.InformacionEscalafon = _prestacionEconomicaPrc.CargarInformacionEscalafon(editar.CodEmpleado, "");

            #endregion

            #region historia laboral

            // This overload passes an empty connection string instead of resolving the employee's
            // entity as the first overload does.
            editar.HistoriaLaboral = _validacionInformacionPrc.SeleccionarHistoriaLaboral(editar.CodPrestacionEconomica, "");

            #endregion

            #region historia salarial

            editar.HistoriaSalarialListas = _validacionInformacionPrc.SeleccionarHistoriaSalarialListas(editar.CodPrestacionEconomica);

            #endregion

            #region Anticipos

            editar.Anticipos2 = _prestacionEconomicaPrc.CargarAnticipos2(editar.CodEmpleado, editar.CodPrestacionEconomica);
            editar.PagosCesantias2 = _prestacionEconomicaPrc.CargarPagosCesantias2(editar.CodEmpleado);

            #endregion

            var saldoFNA = _prestacionEconomicaPrc.SaldoFNA(editar.CodPrestacionEconomica);
            editar.SaldoFNA = saldoFNA;
        }
    }
}
