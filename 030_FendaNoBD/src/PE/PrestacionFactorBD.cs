/*
 * Data access for PrestacionFactor_MPE rows keyed by CODFACTOR, all on the PEContexto taken from
 * the Motor passed to the constructor: a filtered list projected to PrestacionFactorItem_M, a
 * synchronous lookup, and insert, update and delete that each persist with SaveChangesAsync.
 * Update and delete load the row by code first and do nothing when no row has that code.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public class PrestacionFactorBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public PrestacionFactorBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public async Task<List<PrestacionFactorItem_M>> CargarFiltro(PrestacionFactorFiltro_M modelo)
        {

            // The projection stays an IQueryable, so the optional filters below are added before
            // anything runs and become part of one translated query.
            var query = _contexto.PrestacionFactor_MPE.Select(pf => new PrestacionFactorItem_M()
            {
                CodFactor = pf.CODFACTOR,
                Factor = pf.FACTOR
            });

            // Uppercasing both sides makes the match case-insensitive, so a filter of "ab" keeps a
            // code "XABY"; a null, empty or whitespace filter adds no condition.
            if (!string.IsNullOrWhiteSpace(modelo.CodFactor)) query = query.Where(x => x.CodFactor.ToUpper().Contains(modelo.CodFactor.ToUpper()));
            if (!string.IsNullOrWhiteSpace(modelo.Factor)) query = query.Where(x => x.Factor.ToUpper().Contains(modelo.Factor.ToUpper()));

            var asyncQuery = query.AsAsyncEnumerable();
            return await query.ToListAsync();
        }

        public PrestacionFactor_MPE Seleccionar(string codFactor)
        {
            return _contexto.PrestacionFactor_MPE.FirstOrDefault(x => x.CODFACTOR == codFactor);
        }

        public async Task Insertar(PrestacionFactor_MPE modelo)
        {
            await _contexto.PrestacionFactor_MPE.AddAsync(modelo);
            await _contexto.SaveChangesAsync();
        }

        public async Task Actualizar(PrestacionFactor_MPE modelo)
        {
            // Only FACTOR is copied from the incoming model; its other properties are ignored and
            // the tracked row's change is what gets saved.
            var modeloActualizar = _contexto.PrestacionFactor_MPE.FirstOrDefault(x => x.CODFACTOR == modelo.CODFACTOR);

            if (modeloActualizar != null)
            {
                modeloActualizar.FACTOR = modelo.FACTOR;

                await _contexto.SaveChangesAsync();
            }
        }

        public async Task Eliminar(string codFactor)
        {
            var modelo = _contexto.PrestacionFactor_MPE.FirstOrDefault(x => x.CODFACTOR == codFactor);

            if (modelo != null)
            {
                _contexto.PrestacionFactor_MPE.Remove(modelo);

                await _contexto.SaveChangesAsync();
            }
        }
    }
}
