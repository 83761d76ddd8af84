/*
 * Stores and reads requests and report definitions. Insertar first takes a number from
 * ObtenerSecuenciaGlobal, which shares the _AHcontexto unit of work with it, and then saves the
 * request under that number. CargarFiltro builds a single query from the request, employee, role,
 * type and state tables, then narrows it with optional filters. The two report methods instead
 * open their own PEParticularContexto from a given connection string and dispose of it when the
 * call ends.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using SecuenciaGlobal_MH = FendaNo.Modelo.AH.SecuenciaGlobal_MH;

namespace FendaNo.BD.AH
{
    public class PeticionBD : BaseBD
    {
        private readonly AHContexto _AHcontexto;
        public PeticionBD(Motor motor) : base(motor)
        {
            _AHcontexto = motor.AHContexto;
        }

        /// <summary>
        /// Secuencia para la solicitud nueva
        /// </summary>
        /// <returns></returns>
        private async Task<decimal> ObtenerSecuenciaGlobal()
        {
            // One counter row keyed by this code numbers every request.
            var codSecuencia = "Peticion";
            var existe = await _AHcontexto.SecuenciaGlobal_MH.Where(x => x.CODSECUENCIA == codSecuencia).AnyAsync();
            // On first use the counter row is only added to the tracker and not saved here; it is
            // persisted by the SaveChangesAsync that Insertar runs next, together with request
            // number 1.
            if (!existe)
            {
                await _AHcontexto.AddAsync(new SecuenciaGlobal_MH
                {
                    CODSECUENCIA = codSecuencia,
                    SECUENCIA = 1
                });
                return 1;
            }

            var modeloActualizar = await _AHcontexto.SecuenciaGlobal_MH.Where(x => x.CODSECUENCIA == codSecuencia)
                .FirstOrDefaultAsync();
            // Example: a stored SECUENCIA of 41 becomes 42, which is saved at once, before the
            // request itself is added, and returned as the new number.
            modeloActualizar.SECUENCIA = modeloActualizar.SECUENCIA + 1;
            await _AHcontexto.SaveChangesAsync();
            return modeloActualizar.SECUENCIA;
        }

        public async Task<decimal> Insertar(Peticion_MH peticion)
        {
            // The number must be assigned before AddAsync so the request is tracked with its final
            // key.
            var codPeticion = await ObtenerSecuenciaGlobal();
            peticion.CODPETICION = codPeticion;
            await _AHcontexto.AddAsync(peticion);
            await _AHcontexto.SaveChangesAsync();
            return codPeticion;
        }

        public async Task<List<PeticionItem>> CargarFiltro(
            PeticionFiltroViewModel peticionFiltro,
            string codConexion)
        {
            IQueryable<PeticionItem> resultado;

            var contexto = _AHcontexto;

            var peticionMH = contexto.Peticion_MH;

            // Inner joins drop any request lacking a matching employee, role, type or state. ROL
            // comes from the employee's role while CODROL comes from the request, and ELIMINABLE
            // is fixed to "N". Results are newest first.
            resultado =  peticionMH
                .Join(contexto.Empleado_MH, x => x.CODTRABAJADOR, y => y.CODTRABAJADOR, (x, y) => new { x, y })
                .Join(contexto.Rol_MH, x => x.y.CODROL, y => y.CODROL, (x, y) => new { x.x, x.y, x.y.ROL })
                .Join(contexto.TipoPeticion_MH, x => x.x.PETICIONTIPO, y => y.CODTIPOPETICION, (x, y) => new { x.x, x.ROL, y.DESCRIPCION })
                .Join(contexto.EstadoPeticion_MH, y => y.x.ESTADO, w => w.ESTADO, (y, w) => new { y.x, y.ROL, y.DESCRIPCION, ESTADODESCIRPCION = w.DESCRIPCION })
                .Select(x => new PeticionItem
                {
                    CODPETICION = x.x.CODPETICION,
                    CODROL = x.x.CODROL,
                    ROL = x.ROL,
                    FECHACREACION = x.x.FECHA,
                    ESTADO = x.x.ESTADO,
                    CODTIPOPETICION = x.x.PETICIONTIPO,
                    TIPOPETICION = x.DESCRIPCION,
                    ESTADODESCRIPCION = x.ESTADODESCIRPCION,
                    OBSERVACION = x.x.OBSERVACION,
                    ELIMINABLE = "N",
                    CODTRABAJADOR = x.x.CODTRABAJADOR
                })
                .OrderByDescending(x => x.FECHACREACION);

            if (peticionFiltro != null)
            {
                // A null filter, a zero or null code, or empty strings leave that condition off,
                // so a null filter returns every joined request.
                if (peticionFiltro.CodPeticion != null && peticionFiltro.CodPeticion != 0)
                    resultado = resultado.Where(x => x.CODPETICION == peticionFiltro.CodPeticion);

                if (peticionFiltro.Fecha != null)
                {
                    // Covers the whole calendar day regardless of the time part: a value at 10:30
                    // matches from that midnight up to, but not including, the next midnight.
                    var fechaIni = peticionFiltro.Fecha.Value.Date;
                    var fechaFin = fechaIni.AddDays(1);
                    resultado = resultado.Where(x => x.FECHACREACION >= fechaIni && x.FECHACREACION < fechaFin);
                }

                if (!string.IsNullOrEmpty(peticionFiltro.CODTIPOPETICION))
                    resultado = resultado.Where(x => x.CODTIPOPETICION == peticionFiltro.CODTIPOPETICION);

                if (!string.IsNullOrEmpty(peticionFiltro.ESTADO))
                    resultado = resultado.Where(x => x.ESTADO == peticionFiltro.ESTADO);
            }

            return await resultado.ToListAsync();
        }

        public async Task<Reporte_MH> SeleccionarReporte(string cadenaConexion, decimal codReporte)
        {
            // The context lives only for this call; FirstOrDefaultAsync yields null when no report
            // has that code.
            using var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            return await contexto.Reporte_MH
                .FirstOrDefaultAsync(x => x.CODREPORTE == codReporte);
        }

        public async Task<List<ParametroReporte_M>> SeleccionarParametroConTipo(string cadenaConexion, decimal codReporte)
        {
            using var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            // Each parameter is paired with its type through an inner join, so parameters whose
            // type code has no match are left out.
            return await contexto.ParametroReporte_MH.Where(pr => pr.CODREPORTE == codReporte)
                .Join(contexto.ParametroTipo_MH,
                    pr => pr.CODPARAMETROTIPO,
                    pt => pt.CODPARAMETROTIPO,
                    (pr, pt) => new { Parametro = pr, ParametroTipo = pt })
                .Select(x => new ParametroReporte_M
                {
                    Parametro = x.Parametro,
                    ParametroTipo = x.ParametroTipo
                })
                .ToListAsync();
        }
    }
}
