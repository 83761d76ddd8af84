/*
 * Moves bank interest rate records between the form model and the database row used by
 * TasaBancariaBD, for listing, editing, inserting, updating and deleting. Each method maps the
 * fields one to one and delegates to the data layer.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using System;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    public class TasaBancariaPrc : BasePrc
    {
        private TasaBancariaBD _tasaBancariaBD;

        public TasaBancariaPrc(Motor motor) : base(motor)
        {
            _tasaBancariaBD = new TasaBancariaBD(motor);
        }

        /// <summary>
        /// Fills the list on the filter object the caller passed instead of returning it.
        /// </summary>
        public void CargarFiltro(TasaBancariaFiltro_M modelo)
        {
            modelo.FiltroLista = _tasaBancariaBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// Also fills text copies of both rates using the current culture's ToString. Modo is set
        /// to "U" so the form treats the record as an edit.
        /// </summary>
        public TasaBancaria_M SeleccionarParaEditar(decimal codTasaBancaria)
        {
            TasaBancaria_MPE tasaBancaria = _tasaBancariaBD.Seleccionar(codTasaBancaria);
            var modelo = new TasaBancaria_M
            {
                CodTasaBancaria = tasaBancaria.CODTASABANCARIA,
                FechaInicio = tasaBancaria.FECHAINI,
                FechaFin = tasaBancaria.FECHAFIN,
                Tasa = tasaBancaria.TASA,
                TasaStr = tasaBancaria.TASA.ToString(),
                TasaCorriente = tasaBancaria.TASACORRIENTE,
                TasaCorrienteStr = tasaBancaria.TASACORRIENTE.ToString(),
                Modo = "U"
            };
            return modelo;
        }



        /// <summary>
        /// The key is left unset; only the dates and both rates are sent.
        /// </summary>
        public async Task Insertar(TasaBancaria_M modelo)
        {
            var tasa = new TasaBancaria_MPE
            {
                FECHAINI = modelo.FechaInicio,
                FECHAFIN = modelo.FechaFin,
                TASA = modelo.Tasa,
                TASACORRIENTE = modelo.TasaCorriente
            };
            await _tasaBancariaBD.Insertar(tasa);
        }

        /// <summary>
        /// The key taken from the model selects the row to update.
        /// </summary>
        public async Task Actualizar(TasaBancaria_M modelo)
        {
            var tasa = new TasaBancaria_MPE
            {
                CODTASABANCARIA = modelo.CodTasaBancaria,
                FECHAINI = modelo.FechaInicio,
                FECHAFIN = modelo.FechaFin,
                TASA = modelo.Tasa,
                TASACORRIENTE = modelo.TasaCorriente
            };
            await _tasaBancariaBD.Actualizar(tasa);
        }

        public async Task Eliminar(decimal codTasaBancaria)
        {
            await _tasaBancariaBD.Eliminar(codTasaBancaria);
        }
    }
}
