/*
 * Loads employee data and act records for a prestacion económica, using a database connection
 * string that depends on the employee. Both public methods read the prestacion, take its
 * CODEMPLEADO, ask ProcesoPrestacionPrc for that employee's last entity and that entity's
 * connection string, and query with it. CargarPrestacionActoEL also returns the act state catalog.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using System.Collections.Generic;

namespace FendaNo.Proceso.PE.TO
{
    public class PrestacionActoPrc : BasePrc
    {
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private readonly PrestacionActoBD_TO _prestacionActoBD;
        private readonly ValidacionInformacionBD_TO _validacionInformacionBD;

        public PrestacionActoPrc(Motor motor) : base(motor)
        {
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            _prestacionActoBD = new PrestacionActoBD_TO(motor);
            _validacionInformacionBD = new ValidacionInformacionBD_TO(motor);
        }

        public PrestacionActoConsultarViewModel_TO CargarPrestacionActoEL(decimal codPrestacionEconomica)
        {
            var prestacionEconomicaMpe = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

            var procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
            var empleados = new List<decimal>();
            empleados.Add(prestacionEconomicaMpe.CODEMPLEADO);
            var codEntidad = procesoPrestacionPrc.ObtenerUltimaEntidad(empleados);
            var cadenaConexion = procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codEntidad);

            var modelo = new PrestacionActoConsultarViewModel_TO();
            modelo.CodPrestacionEconomica = codPrestacionEconomica;
            
            modelo.Empleado = _validacionInformacionBD.SeleccionarEmpleado(prestacionEconomicaMpe.CODEMPLEADO, cadenaConexion);
            // Keeps only acts whose CODESTADOACTO is 8, 3 or 4; all other states are dropped from
            // the list. The state catalog below is loaded whole.
            modelo.PrestacionActoLista = _prestacionActoBD
                .CargarPrestacionActoPeticionLista(codPrestacionEconomica, cadenaConexion)
                .FindAll(a =>
                    a.CODESTADOACTO == 8
                    || a.CODESTADOACTO == 3
                    || a.CODESTADOACTO == 4
                );
            modelo.EstadoActoLista = _prestacionActoBD.CargarEstadoActoLista(cadenaConexion);
            return modelo;
        }

        /// <summary>
        /// Repeats the employee and connection lookup of CargarPrestacionActoEL but returns only
        /// the employee.
        /// </summary>
        public Empleado_MPE SeleccionarEmpleado(decimal codPrestacionEconomica)
        {
            var prestacionEconomicaMpe = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            var procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
            var empleados = new List<decimal>();
            empleados.Add(prestacionEconomicaMpe.CODEMPLEADO);
            var codEntidad = procesoPrestacionPrc.ObtenerUltimaEntidad(empleados);
            var cadenaConexion = procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            return _validacionInformacionBD.SeleccionarEmpleado(prestacionEconomicaMpe.CODEMPLEADO, cadenaConexion);
        }
    }
}
