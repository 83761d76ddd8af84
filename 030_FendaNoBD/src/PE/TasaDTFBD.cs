/*
 * Reads and writes rate rows through the PE context taken from the Motor given to the constructor.
 * Filtering projects each row to an item model and narrows it by whichever date bounds are set.
 * Inserts take the next code as the current maximum plus one before saving. Update and delete find
 * the row by code and do nothing when it is absent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using FendaNo.BD.Contexto;
using Microsoft.EntityFrameworkCore;
using System;
namespace FendaNo.BD.PE
{
    public class TasaDTFBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public TasaDTFBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public List<TasaDTFItem_M> CargarFiltro(TasaDTFFiltro_M modelo)
        {
            var consulta = _contexto.TasaDTF_MPE.Select(t => new TasaDTFItem_M
            {
                FechaInicio = t.FECHAINI,
                FechaFin = t.FECHAFIN,
                Tasa = t.TASA,
                CodTasaDTF = t.CODTASADTF
            });

            // Filtro opcional por fechas
            if (modelo.FechaInicio.HasValue && modelo.FechaFin.HasValue)
            {
                // With both bounds set, a row must lie wholly inside the range: it starts on or
                // after FechaInicio and ends on or before FechaFin.
                consulta = consulta.Where(x =>
                    x.FechaInicio >= modelo.FechaInicio &&
                    x.FechaFin <= modelo.FechaFin);
            }
            else if (modelo.FechaInicio.HasValue)
            {
                consulta = consulta.Where(x => x.FechaInicio >= modelo.FechaInicio);
            }
            else if (modelo.FechaFin.HasValue)
            {
                consulta = consulta.Where(x => x.FechaFin <= modelo.FechaFin);
            }

            // The query is only composed until this point; ToList runs it with whichever filter
            // was chosen.
            return consulta.ToList();
        }

        public TasaDTF_MPE Seleccionar(decimal codTasaDTF)
        {
            return _contexto.TasaDTF_MPE.FirstOrDefault(x => x.CODTASADTF == codTasaDTF);
        }

        public async Task<decimal> ObtenerConsecutivo()
        {
            var consecutivo = 0M;
            // MaxAsync over an empty non-nullable decimal set throws, so an empty table keeps 0
            // and yields code 1; a maximum of 7 yields 8.
            if (_contexto.TasaDTF_MPE.Any())
                consecutivo = await _contexto.TasaDTF_MPE.MaxAsync(x => x.CODTASADTF);
            return ++consecutivo;
        }

       public async Task Insertar(TasaDTF_MPE modelo)
        {
            // Any code the caller set is replaced.
            modelo.CODTASADTF = await ObtenerConsecutivo();
            await _contexto.TasaDTF_MPE.AddAsync(modelo);
            await _contexto.SaveChangesAsync();
        }

        public async Task Actualizar(TasaDTF_MPE modelo)
        {
            var entidad = _contexto.TasaDTF_MPE.FirstOrDefault(x => x.CODTASADTF == modelo.CODTASADTF);
            if (entidad != null)
            {
                // Only these three fields are copied; the code stays, and the tracked entity is
                // what SaveChangesAsync writes.
                entidad.FECHAINI = modelo.FECHAINI;
                entidad.FECHAFIN = modelo.FECHAFIN;
                entidad.TASA = modelo.TASA;
                await _contexto.SaveChangesAsync();
            }
        }

        public async Task Eliminar(decimal codTasaDTF)
        {
            var entidad = _contexto.TasaDTF_MPE.FirstOrDefault(x => x.CODTASADTF == codTasaDTF);
            if (entidad != null)
            {
                _contexto.TasaDTF_MPE.Remove(entidad);
                await _contexto.SaveChangesAsync();
            }
        }
   
    }
}
