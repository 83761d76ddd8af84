/*
 * Reads and writes pension-bond records through the shared `_contexto` database context, using
 * `Motor.Usuario` as the current user. `AdicionarObservacion` stores a note for a benefit. It
 * takes the next key as the table maximum plus one and retries the save when Oracle reports a
 * duplicate key. The two `Obtener…Filtro` methods read the `PrestacionBonoGalbedex_VPE` view and
 * apply only the filter values that are set. The first method projects and sorts the rows in the
 * database. The second loads the entities and builds each item in memory, calling
 * `ObtenerBeneficiarios` once per row.
 */
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class BonoPensionalBD : BaseBD
    {
        public async Task AdicionarObservacion(decimal codPrestacion, string obs)
        {
            // Blank or whitespace-only text returns without saving anything and without an error.
            if (!string.IsNullOrWhiteSpace(obs))
            {
                // Starting at zero gives the first note code 1 when the table is empty, because
                // `MaxAsync` on an empty set would throw. For example, an existing maximum of 7
                // yields code 8.
                decimal cod = 0;
                var existeCodigo = await _contexto.PrestacionObs_MPE.AnyAsync();
                if (existeCodigo)
                {
                    cod = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
                }

                PrestacionObs_MPE observacion = new PrestacionObs_MPE()
                {
                    CODPRESTACIONOBS = ++cod,
                    CODPRESTACION = codPrestacion,
                    OBSERVACION = obs,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario
                };

                await _contexto.PrestacionObs_MPE.AddAsync(observacion);
                while (true)
                {
                    try
                    {
                        // `SaveChangesAsync` writes every pending change tracked by the context,
                        // not just this note. A failure here can therefore come from other tracked
                        // entities.
                        await _contexto.SaveChangesAsync();
                        break;
                    }
                    catch (DbUpdateException ex) when (ex.InnerException is OracleException oex && oex.Number == 1)
                    {
                        // Another save took this code meanwhile: read the maximum again and retry.
                        decimal nuevo = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS) + 1;
                        // If the maximum has not moved, the conflict is not a newer row taking the
                        // code. Retrying would repeat the same insert forever, so the exception is
                        // rethrown.
                        if (nuevo == observacion.CODPRESTACIONOBS)
                            throw;
                        // EF Core does not allow changing the key of a tracked entity. The note is
                        // detached first and then added again so the next save inserts it under
                        // the new code.
                        _contexto.Entry(observacion).State = EntityState.Detached;
                        observacion.CODPRESTACIONOBS = nuevo;
                        await _contexto.PrestacionObs_MPE.AddAsync(observacion);
                    }
                }
                observacion = null;
            }
        }

        /// <summary>
        /// Each filter value that is null is skipped, so a filter with no values set returns every
        /// row the user may see.
        /// </summary>
        public async Task<List<ProcesoBonoFiltroItem>> ObtenerPensionadosFiltro(BonoPensionalFiltroViewModel filtro, bool usuarioCordinador)
        {
            var consulta = _contexto.PrestacionBonoGalbedex_VPE.AsQueryable();

            if (filtro.CodSolicitante.HasValue)
                consulta = consulta.Where(x => x.CODSOLICITANTE == filtro.CodSolicitante);
            if (filtro.CodEmpleado.HasValue)
                consulta = consulta.Where(x => x.CODEMPLEADO == filtro.CodEmpleado);
            if (filtro.CodTipoPrestacion.HasValue)
                consulta = consulta.Where(x => x.CODTIPOBONO == filtro.CodTipoPrestacion);
            if (filtro.CodSubTipoPrestacion.HasValue)
                consulta = consulta.Where(x => x.CODSUBTIPOBONO == filtro.CodSubTipoPrestacion);
            if (filtro.CodTipoTramite.HasValue)
                consulta = consulta.Where(x => x.CODTIPOTRAMITEBONO == filtro.CodTipoTramite);

            // Non-coordinators see only benefits where they are the documents user or the
            // sustanciación user. Coordinators see all matching rows.
            if (!usuarioCordinador)
                consulta = consulta.Where(x => x.USUARIODOCUMENTOS == Motor.Usuario || x.USUARIOSUSTANCIACION == Motor.Usuario);

            // The projection and the ascending sort by `FechaSolicitud` are translated into one
            // query, so only the listed columns are read.
            var lista = await consulta.Select(p =>
                        new ProcesoBonoFiltroItem
                        {
                            CodPrestacion = p.CODPRESTACION,
                            CodEstadoPrestacion = p.CODESTADOPRESTACIONBONO,
                            CodTipoTramite = p.CODTIPOTRAMITEBONO,
                            EstadoPrestacion = p.ESTADOPRESTACIONBONO,
                            TipoTramite = p.TIPOTRAMITEBONO,
                            TipoPrestacion = p.TIPOBONO,
                            SubTipoPrestacion = p.SUBTIPOBONO,
                            CodSolicitante = p.CODSOLICITANTE,
                            Solicitante = p.SOLICITANTE,
                            CodEmpleado = p.CODEMPLEADO,
                            Empleado = p.EMPLEADO,
                            FechaSolicitud = p.FECHASOLICITUD,
                            FechaRespuesta = p.FECHARADICADO,
                            NumeroRadicado = p.NUMERORADICADO,
                            UsuarioValidacionDocumentos = p.USUARIODOCUMENTOS,
                            UsuarioSustanciacion = p.USUARIOSUSTANCIACION,
                            CodCertificado = p.CODCERTIFICADO,
                            FechaEntradaVigenciaEntidad = p.FECHAENTRADAVIGENCIAENTIDAD,
                            SemanasBono = p.SEMANASBONO,
                            Termino = p.TERMINOS,
                            CodTermino = p.CODTERMINOS,
                            Entidad = p.CODCONEXION,
                        }).OrderBy(x => x.FechaSolicitud).ToListAsync();

            return lista;
        }

        /// <summary>
        /// This method filters only by applicant and employee. It has no user restriction and no
        /// explicit ordering, so row order is whatever the database returns.
        /// </summary>
        public async Task<List<BonosFiltroItem>> ObtenerBonosFiltro(BonoRepartoFiltroViewModel filtro)
        {
            var consulta = _contexto.PrestacionBonoGalbedex_VPE.AsQueryable();
            if (filtro.CodSolicitante.HasValue)
                consulta = consulta.Where(x => x.CODSOLICITANTE == filtro.CodSolicitante);
            if (filtro.CodEmpleado.HasValue)
                consulta = consulta.Where(x => x.CODEMPLEADO == filtro.CodEmpleado);

            // The full entities are loaded first because the loop below calls
            // `ObtenerBeneficiarios`, which cannot be translated into the query.
            var list = await consulta.ToListAsync();
            var lista = new List<BonosFiltroItem>();

            // `ObtenerBeneficiarios` runs synchronously once per loaded row, so the cost grows
            // with the number of matching benefits.
            foreach (var p in list)
            {
                lista.Add(
                        new BonosFiltroItem
                        {
                            CodPrestacion = p.CODPRESTACION,
                            CodEstadoPrestacion = p.CODESTADOPRESTACIONBONO,
                            EstadoPrestacion = p.ESTADOPRESTACIONBONO,
                            TipoTramite = p.TIPOTRAMITEBONO,
                            TipoPrestacion = p.TIPOBONO,
                            SubTipoPrestacion = p.SUBTIPOBONO,
                            CodSolicitante = p.CODSOLICITANTE,
                            Solicitante = p.SOLICITANTE,
                            CodEmpleado = p.CODEMPLEADO,
                            Empleado = p.EMPLEADO,
                            Beneficiarios = ObtenerBeneficiarios(p.CODPRESTACION),
                            CodTipoTramite = p.CODTIPOTRAMITEBONO,
                            FechaSolicitud = p.FECHASOLICITUD,
                            FechaRespuesta = p.FECHARADICADO,
                            NumeroRadicado = p.NUMERORADICADO,
                            UsuarioValidacionDocumentos = p.USUARIODOCUMENTOS,
                            UsuarioSustanciacion = p.USUARIOSUSTANCIACION,
                            CodCertificado = p.CODCERTIFICADO,
                            FechaEntradaVigenciaEntidad = p.FECHAENTRADAVIGENCIAENTIDAD,
                            SemanasBono = p.SEMANASBONO,
                            Termino = p.TERMINOS,
                            CodTermino = p.CODTERMINOS,
                            Entidad = p.CODCONEXION

                        });
            }

            return lista;
        }
    }
}
