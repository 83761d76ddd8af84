/*
 * Provides the data operations for factor maintenance through the motor's shared context: a
 * filtered listing that joins each factor to its type, loading one factor with the type list for
 * editing, and creating, updating and deleting factors. Each write method saves at once and wraps
 * any failure, including a factor not being found, in an ApplicationException that repeats the
 * original message and keeps the original as its inner exception. The existence checks and the
 * ordered type list support validation and selection before those writes.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.FM
{
    public class FactorEmbargoBD : BaseBD
    {
        private readonly FMContexto _contexto;

        public FactorEmbargoBD(Motor motor) : base(motor) 
        {
            _contexto = motor.FMContexto;
        }

        public async Task<List<FactorFiltroItem_M>> CargarFiltro(FactorFiltro modeloFiltro)
        {
            // This is a left join: DefaultIfEmpty keeps factors whose CODFACTORTIPO matches no
            // type, and those rows show "NO ASIGNADO". The query is only built here and runs once
            // at ToListAsync, with any filters added below.
            IQueryable<FactorFiltroItem_M> consulta = (from factor in _contexto.Factor_MFM
                                                      from tipo in _contexto.FactorTipo_MFM
                                                          .Where(t => t.CODFACTORTIPO == factor.CODFACTORTIPO)
                                                          .DefaultIfEmpty()
                                                      select new FactorFiltroItem_M
                                                      {
                                                          CODFACTOR = factor.CODFACTOR,
                                                          FACTOR = factor.FACTOR,
                                                          FACTORTIPO = tipo != null ? tipo.FACTORTIPO : "NO ASIGNADO",
                                                          APLICAPECESANTIAS = factor.APLICAPECESANTIAS,
                                                          APLICAINTCESANTIAS = factor.APLICAINTCESANTIAS,
                                                          rowguid = factor.rowguid
                                                      }).OrderBy(f => f.FACTOR);

            if (!string.IsNullOrWhiteSpace(modeloFiltro.CodFactor))
            {
                // Copied to a local so the expression captures a plain value. Matching is by
                // substring, so "01" also finds "A01B".
                string codFactorBuscar = modeloFiltro.CodFactor;
                consulta = consulta.Where(f => f.CODFACTOR.Contains(codFactorBuscar));
            }

            // Zero or less means no type filter. A positive code keeps only factors whose own row
            // has that type, checked through a subquery on CODFACTOR.
            if (modeloFiltro.CodFactorTipo > 0)
            {
                decimal tipoBuscar = modeloFiltro.CodFactorTipo;
                consulta = consulta.Where(f => _contexto.Factor_MFM
                    .Where(fact => fact.CODFACTOR == f.CODFACTOR)
                    .Any(fact => fact.CODFACTORTIPO == tipoBuscar));
            }

            return await consulta.ToListAsync();
        }

        public async Task<FactorEditar> CargarFactor(string codFactor)
        {
            Factor_MFM factor = await _contexto.Factor_MFM
                .FirstOrDefaultAsync(f => f.CODFACTOR == codFactor);

            // Unlike the write methods, this method throws the exception without wrapping it.
            if (factor == null)
                throw new ApplicationException("Factor no encontrado");

            // Modo is set to "U" for a factor loaded from the database. The type list is loaded
            // after the lookup finishes, so the context runs one query at a time.
            FactorEditar modelo = new()
            {
                Modo = "U",
                Factor = factor,
                FactorTipoLista = await CargarFactorTipoLista()
            };

            return modelo;
        }

        public async Task<string> CrearFactor(Factor_MFM factor)
        {
            try
            {
                // The code is trimmed and upper-cased and the name is trimmed; null values stay
                // null. The returned code is the normalized one, so " ab1 " becomes "AB1".
                factor.CODFACTOR = factor.CODFACTOR?.Trim().ToUpper();
                factor.FACTOR = factor.FACTOR?.Trim();
                
                _contexto.Factor_MFM.Add(factor);
                await _contexto.SaveChangesAsync();
                
                return factor.CODFACTOR;
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error al crear el factor: {ex.Message}", ex);
            }
        }

        public async Task EditarFactor(Factor_MFM factor)
        {
            try
            {
                Factor_MFM factorExistente = await _contexto.Factor_MFM
                    .FirstOrDefaultAsync(f => f.CODFACTOR == factor.CODFACTOR);

                if (factorExistente == null)
                    throw new ApplicationException("Factor no encontrado");

                // Only these four fields are copied. The stored row keeps its code and rowguid.
                factorExistente.FACTOR = factor.FACTOR?.Trim();
                factorExistente.CODFACTORTIPO = factor.CODFACTORTIPO;
                factorExistente.APLICAPECESANTIAS = factor.APLICAPECESANTIAS;
                factorExistente.APLICAINTCESANTIAS = factor.APLICAINTCESANTIAS;

                await _contexto.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // A missing factor also ends up here, so its message reads "Error al editar el
                // factor: Factor no encontrado".
                throw new ApplicationException($"Error al editar el factor: {ex.Message}", ex);
            }
        }

        public async Task EliminarFactorAsync(string codFactor)
        {
            try
            {
                Factor_MFM factor = await _contexto.Factor_MFM
                    .FirstOrDefaultAsync(f => f.CODFACTOR == codFactor);

                if (factor == null)
                    throw new ApplicationException("Factor no encontrado");

                _contexto.Factor_MFM.Remove(factor);
                await _contexto.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error al eliminar el factor: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Returns the types sorted by name, which CargarFactor uses to fill FactorTipoLista.
        /// </summary>
        public async Task<List<FactorTipo_MFM>> CargarFactorTipoLista()
        {
            return await _contexto.FactorTipo_MFM
                .OrderBy(ft => ft.FACTORTIPO)
                .ToListAsync();
        }

        public async Task<bool> ValidarFactorTipo(decimal codFactorTipo)
        {
            return await _contexto.FactorTipo_MFM
                .AnyAsync(ft => ft.CODFACTORTIPO == codFactorTipo);
        }

        /// <summary>
        /// Matches the code exactly, unlike the substring match in CargarFiltro.
        /// </summary>
        public async Task<bool> ExisteFactor(string codFactor)
        {
            return await _contexto.Factor_MFM
                .AnyAsync(f => f.CODFACTOR == codFactor);
        }
    }
}
