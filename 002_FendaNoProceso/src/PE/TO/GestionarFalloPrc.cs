/*
 * Builds the view model for one benefit record and hands out the lookup lists its screen needs.
 * CargarFallo reads the record and derives employee and labor-situation data from its information
 * row. It then copies any linked ruling record onto the model, and all of these reads go through
 * PrestacionEconomicaPrc. The three list methods pass straight through to PrestacionFalloPrc or
 * PrestacionEconomicaPrc. Both helpers are created once per instance on the same Motor, so every
 * call shares them.
 */
using FendaNo.BD;
using FendaNo.Modelo.PE.TO;
using System.Collections.Generic;

namespace FendaNo.Proceso.PE.TO
{
    public class GestionarFalloPrc : BasePrc
    {
        private readonly PrestacionFalloPrc _prestacionFalloPrc;
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;

        public GestionarFalloPrc(Motor motor) : base(motor)
        {
            _prestacionFalloPrc = new PrestacionFalloPrc(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
        }

        public GestionarFalloViewModel_TO CargarFallo(decimal codPrestacionEconomica)
        {
            var modelo = new GestionarFalloViewModel_TO();
            // The three identity fields below are always copied; everything from the ruling record
            // is filled only when such a record exists.
            var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

            modelo.CodPrestacionEconomica = prestacionEconomica.CODPRESTACIONECONOMICA;
            modelo.CodEmpleado = prestacionEconomica.CODEMPLEADO;
            modelo.CodEstadoPrestacion = prestacionEconomica.CODESTADOPRESTACION;

            // Both the employee block and the labor-situation block are derived from this one
            // information row, so it is read once and reused.
            var infoSituacionEmpleadoPrestacion = _prestacionEconomicaPrc.ObtenerPrestacionInformacion(prestacionEconomica.CODPRESTACIONECONOMICA);

            modelo.Empleado = _prestacionEconomicaPrc.ObtenerEmpleadoInfo(infoSituacionEmpleadoPrestacion);
            modelo.SituacionLaboral = _prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(infoSituacionEmpleadoPrestacion);
            
            // With no ruling record the model is returned with only the identity, employee and
            // labor-situation data set.
            var fallo = _prestacionEconomicaPrc.SeleccionarPrestacionFallo(codPrestacionEconomica);
            if (fallo != null)
            {
                // A missing reference code becomes 0.
                modelo.CodPrestacionEconomicaRef = fallo.CODPRESTACIONECONOMICAREF ?? 0;
                // Taken from the benefit record, yet set only in this branch; without a ruling
                // record it keeps the model's default.
                modelo.CodTipoSolicitante = prestacionEconomica.CODTIPOSOLICITANTE;
                modelo.CodEmpleado = prestacionEconomica.CODEMPLEADO;
                modelo.NumRadicacion = fallo.NUMERORADICADO;
                modelo.FechaRadicacion = fallo.FECHARADICADO;
                modelo.NumeroProceso = fallo.NUMEROPROCESO;
                modelo.FechaEjecutoria = fallo.FECHAEJECUTORIA;
                modelo.DecisionFallo = fallo.DECISIONFALLO;
                modelo.NombresBenef = fallo.NOMBRES;
                modelo.ApellidosBenef = fallo.APELLIDOS;
                modelo.CodTipoIdentifBenef = fallo.TIPOIDENTIF;
                // The numeric identification is turned into text for the model.
                modelo.NumeroIdentBenef = fallo.NUMEROIDENT.ToString();
                modelo.CodParentescoBenef = fallo.PARENTESCO;
                // A missing birth date becomes DateTime.MinValue rather than staying empty.
                modelo.FechaNacimientoBenef = fallo.FECHANACIMIENTO ?? System.DateTime.MinValue;
                modelo.CodDependienteEconomicoBenef = System.Convert.ToDecimal(fallo.DEPENDIENTEECONOMICO);
                modelo.CodTipoFallo = fallo.CODTIPOFALLO;
                modelo.Nombre1Apoderado = fallo.NOMBRE1APODERADO;
                modelo.Nombre2Apoderado = fallo.NOMBRE2APODERADO;
                modelo.Apellido1Apoderado = fallo.APELLIDO1APODERADO;
                modelo.Apellido2Apoderado = fallo.APELLIDO2APODERADO;
                modelo.NumeroTarjetaApoderado = fallo.NUMTARJETAPROFESIONALAPODERADO;
                modelo.CodTipoDocumentoApoderado = fallo.CODTIPODOCUMENTOAPODERADO;
                modelo.NumDocumentoApoderado = fallo.NUMDOCUMENTOAPODERADO;
            }
            return modelo;
        }

        /// <summary>
        /// Pass-through: the employee's earlier records as returned by PrestacionEconomicaPrc.
        /// </summary>
        public List<PrestacionEconomica_MPE_TO> CargarListaRadicacionPrevia(decimal codEmpleado)
        {
            return _prestacionEconomicaPrc.SeleccionarRadicadoPrevio(codEmpleado);
        }

        public List<TipoSolicitante_MPE_TO> CargarListaTipoSolicitante()
        {
            return _prestacionFalloPrc.SeleccionarTipoSolicitante();
        }

        public List<TipoFallo_MPE_TO> CargarListaTipoFallo()
        {
            return _prestacionFalloPrc.SeleccionarTipoFallo();
        }
    }
}
