/*
 * Lists, reads, adds, updates and deletes monthly factors through the single PEContexto taken from
 * the motor, so all methods share its change tracking. Rows are found by table, period and month.
 * Actualizar and Eliminar first look the row up with Seleccionar and do nothing when it is
 * missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using FendaNo.BD.Contexto;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Factores mensuales de ajuste (TABLAAJUSTEDET_TPE), como TasaDTFBD; una fila se identifica
    /// por tabla, periodo y mes.
    /// </summary>
    public class TasaIPCBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public TasaIPCBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public List<TablaAjusteDetItem_M> CargarFiltro(TablaAjusteDetFiltro_M modelo)
        {
            // Projects to items before filtering, so the optional filters apply to the projected
            // period and month. With both filters null, every row of every table is returned, and
            // the table code is never filtered.
            var consulta = _contexto.TablaAjusteDet_MPE.Select(t => new TablaAjusteDetItem_M
            {
                CodTablaAjuste = t.CODTABLAAJUSTE,
                Periodo = t.PERIODO,
                Mes = t.MES,
                Factor = t.FACTOR
            });

            // Filtros opcionales por periodo y mes
            if (modelo.Periodo.HasValue)
                consulta = consulta.Where(x => x.Periodo == modelo.Periodo);
            if (modelo.Mes.HasValue)
                consulta = consulta.Where(x => x.Mes == modelo.Mes);

            return consulta.ToList();
        }

        public TablaAjusteDet_MPE Seleccionar(decimal codTablaAjuste, decimal periodo, decimal mes)
        {
            return _contexto.TablaAjusteDet_MPE.FirstOrDefault(x => x.CODTABLAAJUSTE == codTablaAjuste && x.PERIODO == periodo && x.MES == mes);
        }

        /// <summary>
        /// Adds the row without first looking for one with the same table, period and month.
        /// </summary>
        public async Task Insertar(TablaAjusteDet_MPE modelo)
        {
            await _contexto.TablaAjusteDet_MPE.AddAsync(modelo);
            await _contexto.SaveChangesAsync();
        }

        public async Task Actualizar(TablaAjusteDet_MPE modelo)
        {
            var entidad = Seleccionar(modelo.CODTABLAAJUSTE, modelo.PERIODO, modelo.MES);
            if (entidad != null)
            {
                // Only FACTOR is copied from the passed model onto the tracked row; the passed
                // object itself is never attached.
                entidad.FACTOR = modelo.FACTOR;
                await _contexto.SaveChangesAsync();
            }
        }

        public async Task Eliminar(decimal codTablaAjuste, decimal periodo, decimal mes)
        {
            var entidad = Seleccionar(codTablaAjuste, periodo, mes);
            if (entidad != null)
            {
                _contexto.TablaAjusteDet_MPE.Remove(entidad);
                await _contexto.SaveChangesAsync();
            }
        }
    }
}
