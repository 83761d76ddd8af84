/*
 * Schedule handling for selected records of a second kind: the database layer fills the filter
 * model, and hyphen-separated selection keys are parsed into item models that are sent to that
 * layer one by one to assign or remove a schedule. Items are awaited in sequence, so each one
 * finishes before the next starts.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;

namespace FendaNo.Proceso.FM
{
    public class CronogramaFalloPrc : BasePrc
    {
        private readonly FendaNo.BD.FM.CronogramaFalloBD _cronogramaFalloBD;

        public CronogramaFalloPrc(Motor motor) : base(motor)
        {
            this._cronogramaFalloBD = new FendaNo.BD.FM.CronogramaFalloBD(motor);
        }

        /// <summary>
        /// The result replaces FiltroLista on the given model rather than being returned.
        /// </summary>
        public async Task CargarFiltro(CronogramaFiltroFallo_M modelo)
        {
            modelo.FiltroLista = await this._cronogramaFalloBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// Each key must have the form code-state-employee, for example "7-ConCronograma-310",
        /// giving CodPrestacion 7 and CodEmpleado 310. A wrong part count throws
        /// ApplicationException and a non-numeric part makes Convert.ToDecimal throw, leaving
        /// earlier items already processed.
        /// </summary>
        public async Task AsignarCronogramaEmpleado(string codCronogramaTexto, IEnumerable<string> listaSeleccionados)
        {
            const int cantidadCamposValida = 3;

            foreach (string item in listaSeleccionados)
            {
                string[] campos = item.Split('-');

                if (campos.Length != cantidadCamposValida)
                    throw new ApplicationException("El registro seleccionado no contiene la información necesaria para procesarlo");

                // State names are compared as the enum member names, case-sensitive; rows in other
                // states are skipped without error.
                if (campos[1] != EnumEstadoEnCronogramaFallo.SinConfigurar.ToString() && campos[1] != EnumEstadoEnCronogramaFallo.ConCronograma.ToString())
                    continue;

                var cronogramaItemSeleccionado = new CronogramaItemSeleccionadoFallo_M
                {
                    CodPrestacion = Convert.ToDecimal(campos[0]),
                    CodEmpleado = Convert.ToDecimal(campos[2]),
                };

                await this._cronogramaFalloBD.AsignarCronogramaFallo(cronogramaItemSeleccionado, codCronogramaTexto);
            }
        }

        public async Task RemoverCronogramaEmpleado(IEnumerable<string> listaSeleccionados)
        {
            const int cantidadCamposValida = 3;

            foreach (string item in listaSeleccionados)
            {
                string[] campos = item.Split('-');

                if (campos.Length != cantidadCamposValida)
                    throw new ApplicationException("El registro seleccionado no contiene la información necesaria para procesarlo");

                // Only rows that currently have a schedule are removed; every other state is
                // passed over.
                if (campos[1] != EnumEstadoEnCronogramaFallo.ConCronograma.ToString())
                    continue;

                var cronogramaItemSeleccionado = new CronogramaItemSeleccionadoFallo_M
                {
                    CodPrestacion = Convert.ToDecimal(campos[0]),
                    CodEmpleado = Convert.ToDecimal(campos[2]),
                };

                await this._cronogramaFalloBD.RemoverCronogramaFallo(cronogramaItemSeleccionado);
            }
        }
    }
}
