/*
 * Maintains the monthly factors of an adjustment table through TasaIPCBD, mapping each factor
 * between the form model and the database row. Rows are identified by the composite key of table
 * code, period and month, which select, update and delete all pass.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using System;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    public class TasaIPCPrc : BasePrc
    {
        private TasaIPCBD _TasaIPCBD;

        public TasaIPCPrc(Motor motor) : base(motor)
        {
            _TasaIPCBD = new TasaIPCBD(motor);
        }

        /// <summary>
        /// The list is stored on the filter object passed in.
        /// </summary>
        public void CargarFiltro(TablaAjusteDetFiltro_M modelo)
        {
            modelo.FiltroLista = _TasaIPCBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// Returns the factor also as text, formatted with the current culture, with Modo "U" so
        /// the form edits the record.
        /// </summary>
        public TablaAjusteDet_M SeleccionarParaEditar(decimal codTablaAjuste, decimal periodo, decimal mes)
        {
            TablaAjusteDet_MPE tablaAjusteDet = _TasaIPCBD.Seleccionar(codTablaAjuste, periodo, mes);
            var modelo = new TablaAjusteDet_M
            {
                CodTablaAjuste = tablaAjusteDet.CODTABLAAJUSTE,
                Periodo = tablaAjusteDet.PERIODO,
                Mes = tablaAjusteDet.MES,
                Factor = tablaAjusteDet.FACTOR,
                FactorStr = tablaAjusteDet.FACTOR.ToString(),
                Modo = "U"
            };
            return modelo;
        }

        /// <summary>
        /// Unlike the rate classes, insert sends the full key, so the caller must set table, period
        /// and month.
        /// </summary>
        public async Task Insertar(TablaAjusteDet_M modelo)
        {
            var tabla = new TablaAjusteDet_MPE
            {
                CODTABLAAJUSTE = modelo.CodTablaAjuste,
                PERIODO = modelo.Periodo,
                MES = modelo.Mes,
                FACTOR = modelo.Factor
            };
            await _TasaIPCBD.Insertar(tabla);
        }

        /// <summary>
        /// Sends the same four fields as insert, including the composite key.
        /// </summary>
        public async Task Actualizar(TablaAjusteDet_M modelo)
        {
            var tabla = new TablaAjusteDet_MPE
            {
                CODTABLAAJUSTE = modelo.CodTablaAjuste,
                PERIODO = modelo.Periodo,
                MES = modelo.Mes,
                FACTOR = modelo.Factor
            };
            await _TasaIPCBD.Actualizar(tabla);
        }

        public async Task Eliminar(decimal codTablaAjuste, decimal periodo, decimal mes)
        {
            await _TasaIPCBD.Eliminar(codTablaAjuste, periodo, mes);
        }
    }
}
