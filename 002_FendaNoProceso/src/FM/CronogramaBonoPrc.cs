/*
 * Schedule assignment for selected records: a filter model is filled from the database layer, and
 * selected-row keys are turned into item models that are passed one at a time, in order, to that
 * layer to attach or detach a schedule. Each key is a three-part text, code, state and employee
 * code, split on hyphens.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;

namespace FendaNo.Proceso.FM
{
    public class CronogramaBonoPrc : BasePrc
    {
        private readonly FendaNo.BD.FM.CronogramaBonoBD _cronogramaBonoBD;

        public CronogramaBonoPrc(Motor motor) : base(motor)
        {
            this._cronogramaBonoBD = new FendaNo.BD.FM.CronogramaBonoBD(motor);
        }

        /// <summary>
        /// Overwrites the model's FiltroLista in place with what the database layer returns, so
        /// callers read the result from the same model they passed in.
        /// </summary>
        public async Task CargarFiltro(CronogramaFiltroBono_M modelo)
        {
            modelo.FiltroLista = await this._cronogramaBonoBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// A key such as "15-SinConfigurar-204" gives CodPrestacion 15 and CodEmpleado 204. A key
        /// without exactly three parts throws, stopping the loop after earlier items were already
        /// assigned; a negative number adds a hyphen and fails the same way.
        /// </summary>
        public async Task AsignarCronogramaEmpleado(string codCronogramaTexto, IEnumerable<string> listaSeleccionados)
        {
            const int cantidadCamposValida = 3;

            foreach (string item in listaSeleccionados)
            {
                string[] campos = item.Split('-');

                if (campos.Length != cantidadCamposValida)
                    throw new ApplicationException("El registro seleccionado no contiene la información necesaria para procesarlo");

                // Rows in any other state are skipped silently, so only unconfigured or already
                // scheduled rows get the schedule code.
                if (campos[1] != EnumEstadoEnCronogramaBono.SinConfigurar.ToString() && campos[1] != EnumEstadoEnCronogramaBono.ConCronograma.ToString())
                    continue;

                var cronogramaItemSeleccionado = new CronogramaItemSeleccionadoBono_M
                {
                    CodPrestacion = Convert.ToDecimal(campos[0]),
                    CodEmpleado = Convert.ToDecimal(campos[2]),
                };

                await this._cronogramaBonoBD.AsignarCronogramaAPensionado(cronogramaItemSeleccionado, codCronogramaTexto);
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

                // Removal applies only to rows whose state text matches ConCronograma exactly;
                // others are ignored.
                if (campos[1] != EnumEstadoEnCronogramaBono.ConCronograma.ToString())
                    continue;

                var cronogramaItemSeleccionado = new CronogramaItemSeleccionadoBono_M
                {
                    CodPrestacion = Convert.ToDecimal(campos[0]),
                    CodEmpleado = Convert.ToDecimal(campos[2]),
                };

                await this._cronogramaBonoBD.RemoverCronogramaAPensionado(cronogramaItemSeleccionado);
            }
        }
    }
}
