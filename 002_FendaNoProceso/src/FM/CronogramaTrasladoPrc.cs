/*
 * Wraps a data-access object to load a traslado schedule filter into its model and to assign a
 * schedule to selected records or remove it. Each selected record arrives as a string of three
 * dash-separated parts: prestación code, state, and employee code. The state part decides whether
 * the record is acted on, and the other two parts are converted to decimals for the data-access
 * call. Records are handled one at a time, and each call is awaited before the next record starts.
 */
using FendaNo.BD.FM;
using FendaNo.Modelo.FM;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    public class CronogramaTrasladoPrc:BasePrc
    {
        private readonly CronogramaTrasladoBD _cronogramaTrasladoBD;

        public CronogramaTrasladoPrc(BD.Motor motor) : base(motor)
        {
            _cronogramaTrasladoBD = new CronogramaTrasladoBD(motor);
        }

        /// <summary>
        /// Fills the model's FiltroLista in place rather than returning the list, so callers read
        /// the result from the same object they passed in.
        /// </summary>
        public async Task CargarFiltro(CronogramaFiltroTraslado_M modelo)
        {
            modelo.FiltroLista = await _cronogramaTrasladoBD.CargarFiltro(modelo);
        }

        public async Task AsignarCronogramaEmpleado(string codCronogramaTexto, IEnumerable<string> listaSeleccionados)
        {
            int cantidadCamposValida = 3;

            foreach (var item in listaSeleccionados)
            {
                // Example: "15-Contratado-204" splits into three parts, giving prestación 15 and
                // employee 204; any extra dash in a value yields more parts and throws.
                var campos = item.Split('-');
                // A malformed item throws midway, and earlier items in the list have already been
                // assigned, because each one is saved as it is reached.
                if (campos.Length !=cantidadCamposValida )
                {
                    throw new ApplicationException("El registro seleccionado no contiene la información necesaria para procesarlo");
                }

                // Records in any other state are skipped silently rather than rejected.
                if (campos[1] != EnumEstadoEnCronogramaTraslado.Contratado.ToString() && campos[1] != EnumEstadoEnCronogramaTraslado.Contratado_unidad.ToString()) continue;

                var cronogramaItemSeleccionado = new CronogramaItemSeleccionadoTraslado_M
                {
                    CodPrestacion = Convert.ToDecimal(campos[0]),
                    CodEmpleado = Convert.ToDecimal(campos[2])
                };
                await _cronogramaTrasladoBD.AsignarCronogramaATraslado(cronogramaItemSeleccionado, codCronogramaTexto);

            }
        }

        public async Task RemoverCronogramaEmpleado(IEnumerable<string> listaSeleccionados)
        {
            int cantidadCamposValida = 3;

            foreach (var item in listaSeleccionados)
            {
                var campos = item.Split('-');
                if (campos.Length != cantidadCamposValida)
                {
                    throw new ApplicationException("El registro seleccionado no contiene la información necesaria para procesarlo");
                }

                // Removal accepts only Contratado_unidad, which is narrower than assignment, so
                // plain Contratado records are skipped here.
                if (campos[1] != EnumEstadoEnCronogramaTraslado.Contratado_unidad.ToString()) continue;

                var cronogramaItemSeleccionado = new CronogramaItemSeleccionadoTraslado_M
                {
                    CodPrestacion = Convert.ToDecimal(campos[0]),
                    CodEmpleado = Convert.ToDecimal(campos[2])
                };
                await _cronogramaTrasladoBD.RemoverCronogramaATraslado(cronogramaItemSeleccionado);
            }
        }
    }
}
