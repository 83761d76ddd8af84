/*
 * Reads and writes bank rate records in the PE context through Entity Framework Core. CargarFiltro
 * maps rows to list items and narrows them by optional date bounds. Seleccionar, Actualizar and
 * Eliminar find one row by its decimal code. Insertar gives a new row the next code from
 * ObtenerConsecutivo. Each write saves at once on the context taken from the Motor.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FendaNo.BD.PE
{
    public class TasaBancariaBD : BaseBD
    {
        private readonly PEContexto _contexto;
        public TasaBancariaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public List<TasaBancariaItem_M> CargarFiltro(TasaBancariaFiltro_M modelo)
        {
            var query = _contexto.TasaBancaria_MPE
                .Select(t => new TasaBancariaItem_M
                {
                    FechaInicio = t.FECHAINI,
                    FechaFin = t.FECHAFIN,
                    Tasa = t.TASA,
                    TasaCorriente = t.TASACORRIENTE,
                    CodTasaBancaria = t.CODTASABANCARIA

                });

            // With both bounds, only rates lying wholly inside the range are kept. For 1 Jan to 31
            // Mar, a rate from 15 Jan to 20 Feb stays, but one from 15 Mar to 10 Apr is dropped
            // because its end is later than 31 Mar.
            if(modelo.FechaInicio.HasValue && modelo.FechaFin.HasValue)
            {
                query = query.Where(x => x.FechaInicio >= modelo.FechaInicio && x.FechaFin <= modelo.FechaFin);
            }
            else if(modelo.FechaInicio.HasValue)
            {
                query = query.Where(x => x.FechaInicio >= modelo.FechaInicio);
            }
            else if(modelo.FechaFin.HasValue)
            {
                query = query.Where(x => x.FechaFin <= modelo.FechaFin);
            }

            // The filters are added to the query before this call, so it runs against the database
            // only here.
            return query.ToList();
        }

        public TasaBancaria_MPE Seleccionar(decimal codTasaBancaria)
        {
            return _contexto.TasaBancaria_MPE
                .FirstOrDefault(x => x.CODTASABANCARIA == codTasaBancaria);
        }

        /// <summary>
        /// The next code is the current maximum plus one, or 1 on an empty table; codes 1, 2 and 7
        /// give 8.
        /// </summary>
        public async Task<decimal> ObtenerConsecutivo()
        {
            decimal consecutivo = 0;
            // Calling MaxAsync on an empty table of non-nullable decimals would throw, so the Any
            // check comes first.
            if(_contexto.TasaBancaria_MPE.Any())
            {
                consecutivo = await _contexto.TasaBancaria_MPE.MaxAsync(x => x.CODTASABANCARIA);
            }

            return ++consecutivo;
        }

        public async Task Insertar(TasaBancaria_MPE modelo)
        {
            // Any code the caller set is overwritten here.
            modelo.CODTASABANCARIA = await ObtenerConsecutivo();
            await _contexto.TasaBancaria_MPE.AddAsync(modelo);
            await _contexto.SaveChangesAsync();
        }
        public async Task Actualizar(TasaBancaria_MPE modelo)
        {
            var registro = _contexto.TasaBancaria_MPE
                .FirstOrDefault(x => x.CODTASABANCARIA == modelo.CODTASABANCARIA);

            // An unknown code is ignored and nothing is saved.
            if(registro != null)
            {
                registro.FECHAINI = modelo.FECHAINI;
                registro.FECHAFIN = modelo.FECHAFIN;
                registro.TASA = modelo.TASA;
                registro.TASACORRIENTE = modelo.TASACORRIENTE;

                await _contexto.SaveChangesAsync();
            }
        }
        public async Task Eliminar(decimal codTasaBancaria)
        {
            var registro = _contexto.TasaBancaria_MPE
                .FirstOrDefault(x => x.CODTASABANCARIA == codTasaBancaria);

            // As with updates, a missing record makes this a silent no-op.
            if (registro != null)
            {
                _contexto.TasaBancaria_MPE.Remove(registro);
                await _contexto.SaveChangesAsync();
            }
        }

        
    }
}
