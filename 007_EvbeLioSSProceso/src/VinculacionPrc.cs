/*
 * Loads an employee's vinculation records through the database layer and reshapes them for
 * display, either as view models or as key/value pairs for a combo box. The constructor builds two
 * database helpers that share one Motor, and Dispose releases them. The combo-box method loads the
 * employee first, then reuses the view-model method for the records, so both outputs come from the
 * same mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using EvbeLio.SS.BD;
using EvbeLio.SS.Modelo;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.EO.Proceso;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;

namespace EvbeLio.SS.Proceso
{ 
    public class VinculacionPrc : BasePrc
    {
        /// <summary>
        /// Built from the same Motor as the employee helper in the constructor, so both query
        /// through one engine.
        /// </summary>
        private VinculacionEmpleadoBD _vinculacionBd;
        private EmpleadoBD _empleadoBd;

        #region Init

        public VinculacionPrc(Motor motorBd) : base(motorBd)
        {
            _vinculacionBd = new VinculacionEmpleadoBD(motorBd);
            _empleadoBd = new EmpleadoBD(motorBd);
        }

        /// <summary>
        /// Only the vinculation helper is disposed, and only when disposing is true; both
        /// references are cleared on either path, so a later call throws a NullReferenceException
        /// instead of reaching a released helper.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _vinculacionBd.Dispose();
            }

            _vinculacionBd = null;
            _empleadoBd = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Métodos

        public async Task<List<KeyValuePair<string, string>>> ObtenerComboBoxVinculacionesPorEmpleado(decimal codigoEmpleado)
        {
            // The employee is read once, before the list, and its full name is reused in every
            // pair's description.
            var empleado = await _empleadoBd.ObtenerEmpleadoPorId(codigoEmpleado);

            var listaVinculaciones = await ObtenerVinculacionesPorEmpleado(codigoEmpleado);

            // The key is the vinculation number formatted with "#0", which prints no decimals and
            // rounds, so 3 becomes "3" and 3.6 becomes "4"; the pairs keep the order returned by
            // the database.
            return listaVinculaciones.Select(x =>
                new KeyValuePair<string, string>(x.NUMVINCULACION.ToString("#0"), x.DescripcionVinculacion(empleado.NombreCompleto))
            ).ToList();
        }

        public async Task<List<VinculacionModelView>> ObtenerVinculacionesPorEmpleado(decimal codigoEmpleado)
        {
            var listaVinculaciones = await _vinculacionBd.ObtenerVinculacionesPorEmpleado(codigoEmpleado);

            // Copies each record field by field; RETIRODESLIGAR is copied into RetiroDesligar.
            return listaVinculaciones.Select(x => new VinculacionModelView
            {
                CODEMPLEADO = x.CODEMPLEADO,
                NUMVINCULACION = x.NUMVINCULACION,
                FECHAINGRESONOMINA = x.FECHAINGRESONOMINA,
                FECHAINGRESOEMPRESA = x.FECHAINGRESOEMPRESA,
                CODVINCULACIONCATEGORIA = x.CODVINCULACIONCATEGORIA,
                CODVINCULACIONESTADO = x.CODVINCULACIONESTADO,
                CODVACACIONESMETODO = x.CODVACACIONESMETODO,
                CODCALENDARIO = x.CODCALENDARIO,
                NOMBRAMIENTOCODACTOADMIN = x.NOMBRAMIENTOCODACTOADMIN,
                NOMBRAMIENTOFECHA = x.NOMBRAMIENTOFECHA,
                NOMBRAMIENTONUMERO = x.NOMBRAMIENTONUMERO,
                POSESIONCODACTOADMINISTRATIVO = x.POSESIONCODACTOADMINISTRATIVO,
                POSESIONFECHA = x.POSESIONFECHA,
                POSESIONNUMERO = x.POSESIONNUMERO,
                CONTINUIDAD = x.CONTINUIDAD,
                CONTINUIDADEMPRESA = x.CONTINUIDADEMPRESA,
                CONTINUIDADFECHA = x.CONTINUIDADFECHA,
                RETIROFECHA = x.RETIROFECHA,
                RETIROFECHALIQ = x.RETIROFECHALIQ,
                RETIROCODACTOADMINISTRATIVO = x.RETIROCODACTOADMINISTRATIVO,
                RETIROFECHAACTOADMINISTRATIVO = x.RETIROFECHAACTOADMINISTRATIVO,
                RETIRONUMEROACTOADMINISTRATIVO = x.RETIRONUMEROACTOADMINISTRATIVO,
                CODCAUSARETIRO = x.CODCAUSARETIRO,
                FECHACREACION = x.FECHACREACION,
                USUARIO = x.USUARIO,
                DETORIGEN = x.DETORIGEN,
                DETORIGEN2 = x.DETORIGEN2,
                ORIGEN = x.ORIGEN,
                RETIROCONFIRMADO = x.RETIROCONFIRMADO,
                CODCONTINUIDADMOTIVO = x.CODCONTINUIDADMOTIVO,
                CODEMPRESACONTINUIDAD = x.CODEMPRESACONTINUIDAD,
                CODEMPRESATRASLADO = x.CODEMPRESATRASLADO,
                RetiroDesligar = x.RETIRODESLIGAR,
                FECHAMODIFICACION = x.FECHAMODIFICACION,
                FECHAMONITOREO = x.FECHAMONITOREO,

                CODSITUACIONLABORAL = x.VinculacionDetalle?.CODSITUACIONLABORAL
            }).ToList();
        }

        #endregion
    }
}
