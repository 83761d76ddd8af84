/*
 * Wraps the consolidated employment history data access. It deletes and lists an employee's
 * consolidated rows, maps an employment history model into a new row with a given state, and
 * updates rows or their state by consolidated code. Each method delegates to the one data access
 * object built in the constructor, which also supplies the list of available states.
 */
using System;
using System.Collections.Generic;
using FendaNo.BD.PP.TO;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;

namespace FendaNo.Proceso.PP.TO
{
    /// <summary>
    /// Proceso del maestro de Historia laboral consolidada
    /// </summary>
    public class HistoriaLabConsolidadaPrc : BasePrc
    {
        /// <summary>
        /// Only the constructor assigns this, using the motor held by the base class, so it is
        /// available once base construction has run.
        /// </summary>
        private HistoriaLabConsolidadaBD_TO _historiaLabConsolidadaBD;
        public HistoriaLabConsolidadaPrc(BD.Motor MotorBD) : base(MotorBD)
        {
            _historiaLabConsolidadaBD = new HistoriaLabConsolidadaBD_TO(Motor);
        }

        #region Eliminar
        /// <summary>
        /// Elimina un historialaboralconsolidada
        /// </summary>
        public void Eliminar(decimal codEmpleado, List<decimal> estadosExcluir = null)
        {
            // estadosExcluir is optional and is passed through as given, null included, so any
            // filtering by excluded states happens in the data layer.
            _historiaLabConsolidadaBD.Eliminar(codEmpleado, estadosExcluir);

        }
        #endregion

        #region Seleccionar

        /// <summary>
        /// Selecciona la lista de los historialaboralconsolidada
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _historiaLabConsolidadaBD.SeleccionarListaXEmpleado(codEmpleado);
        }


    
        #endregion

        #region InsertarEditar
        /// <summary>
        /// Inserta un historialaboralconsolidada
        /// </summary>
        /// <param name="modelo">Datos de la Historia laboral consolidada</param>
        public void Insertar(HistoriaLaboral_MPE modelo, EnumEstadoHistoriaLab_TO estadoHistoria)
        {
            // Missing numbers become zero through GetValueOrDefault; for example, a null BASICO is
            // stored as 0. A missing start date is replaced by a fixed early date, so those fields
            // are never null. Optional dates and act fields are copied as they are, and the enum
            // state is cast to decimal for CODESTADOHISTORIALAB.
            HistoriaLabConsolidada_MPP historia = new HistoriaLabConsolidada_MPP()
            {
                CODENTIDAD = modelo.CODENTIDAD,
                CODEMPLEADO = modelo.CODEMPLEADO.GetValueOrDefault(),
                NUMVINCULACION = modelo.NUMVINCULACION.GetValueOrDefault(),
                VINCULACIONDET = modelo.VINCULACIONDET.GetValueOrDefault(),
                ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION,
                FECHAINI = modelo.FECHAINI ?? new DateTime(1900, 1, 1),
                FECHAFIN = modelo.FECHAFIN,
                CODESTADOHISTORIALAB = (decimal)estadoHistoria,
                BASICO = modelo.BASICO.GetValueOrDefault(),
                BASICOENCARGO = modelo.BASICOENCARGO,
                CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO,
                ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO,
                NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO,
                FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO,
                POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO,
                POSESIONNUMERO = modelo.POSESIONNUMERO,
                POSESIONFECHA = modelo.POSESIONFECHA,
                CODNOVEDAD = modelo.CODNOVEDAD.GetValueOrDefault(),
                NOVEDAD = modelo.NOVEDAD,
                DIASAUSENCIAS = modelo.DIASAUSENCIAS.GetValueOrDefault()

            };

            _historiaLabConsolidadaBD.Insertar(historia);
        }

        /// <summary>
        /// Actualiza los datos consultados desde galbedex
        /// </summary>
        public void Actualizar(HistoriaLaboral_MPE modelo, decimal codHistoriaLabConsolidada)
        {
            // Unlike Insertar, the source model reaches the data layer unmapped, keyed by the
            // consolidated row code.
            _historiaLabConsolidadaBD.Actualizar(modelo, codHistoriaLabConsolidada);
        }

        /// <summary>
        /// Actualiza el estado de la historia laboral consolidada
        /// </summary>
        public void ActualizarEstado(decimal codHistoriaLabConsolidada, decimal codEstadoHistoria)
        {
            // The state is a raw decimal here, not the enum used by Insertar.
            _historiaLabConsolidadaBD.ActualizarEstado(codHistoriaLabConsolidada, codEstadoHistoria);
        }
        #endregion

        #region Tablas de tipificacion

        /// <summary>
        /// Selecciona la lista de los estados disponibles de historia consolidada
        /// </summary>
        public List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            return _historiaLabConsolidadaBD.SeleccionarEstadoLista();
        }

        #endregion
    }
}
