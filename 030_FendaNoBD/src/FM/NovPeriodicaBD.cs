/*
 * Reads and writes periodic novelty rows (NovPeriodica_MFM) and their pension link rows through
 * the EF Core context taken from the Motor. Rows can be looked up by origin pair, affiliate or
 * key, or listed through a filter that narrows them, joins affiliate, user and motive tables, and
 * keeps one row per affiliate. Creation picks the key as max plus one and retries on a save
 * conflict; editing copies a fixed set of fields; deletion is allowed only in state "R" and runs
 * inside a transaction. Every method uses the one shared context, so any pending tracked change is
 * flushed by whichever method calls SaveChanges next.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public class NovPeriodicaBD:BaseBD
    {
        /// <summary>
        /// Context shared by every method in this class; set once from motor.FMContexto.
        /// </summary>
        private readonly FMContexto _contexto;

        public NovPeriodicaBD(Motor motor) : base(motor)
        {
            _contexto = motor.FMContexto;
        }

        /// <summary>
        /// Both origin values must match; returns an empty list, not null, when nothing matches.
        /// </summary>
        public async Task<List<NovPeriodica_MFM>> SeleccionarNovedadLista(decimal detOrigen,decimal codOrigen)
        {
            return await _contexto.NovPeriodica_MFM.Where(x => x.DETORIGEN == detOrigen && x.CODORIGEN == codOrigen).ToListAsync();
        }

        public async Task<List<NovPeriodica_MFM>> SeleccionarNovedadLista(decimal codAfiliado)
        {        
            return await _contexto.NovPeriodica_MFM.Where(x => x.CODAFILIADO == codAfiliado).ToListAsync();
        }

        /// <summary>
        /// Rows in state "E" are always left out. Each filter that is set adds one more AND
        /// condition, and a null filter returns every non-"E" row. Every name or document filter
        /// adds its own inner join to Afiliado_MFM, so once any of them applies, novelties without
        /// an affiliate row are dropped. Name matches are substring matches on the trimmed input.
        /// </summary>
        public async Task<List<NovedadFiltroItem>> CargarFiltro(NovedadFiltro filtro)
        {
            IQueryable<NovPeriodica_MFM> consultaQuery = _contexto.NovPeriodica_MFM.Where(x=>x.ESTADO != "E");

            if (filtro != null)
            {
                if (!string.IsNullOrEmpty(filtro.Estado))
                    consultaQuery = consultaQuery.Where(x => x.ESTADO == filtro.Estado);

                // Both date bounds are inclusive and compare against FECHACREACION as stored.
                if (filtro.FechaInicialRegistro.HasValue)
                    consultaQuery = consultaQuery.Where(x => x.FECHACREACION >= filtro.FechaInicialRegistro.Value);

                if (filtro.FechaFinalRegistro.HasValue)
                    consultaQuery = consultaQuery.Where(x => x.FECHACREACION <= filtro.FechaFinalRegistro.Value);

                // Unlike the name filters, this checks only for null, so an empty or blank string
                // still adds the affiliate join.
                if (filtro.NumIdentificacion != null)
                    consultaQuery = from novedad in consultaQuery 
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.NUMERODOCUMENTO.Contains(filtro.NumIdentificacion.Trim())
                                    select novedad;

                if (!string.IsNullOrEmpty(filtro.PrimerApellido))
                    consultaQuery = from novedad in consultaQuery
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.APELLIDO1.Contains(filtro.PrimerApellido.Trim())
                                    select novedad;

                if (!string.IsNullOrEmpty(filtro.SegundoApellido))
                    consultaQuery = from novedad in consultaQuery
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.APELLIDO2.Contains(filtro.SegundoApellido.Trim())
                                    select novedad;

                if (!string.IsNullOrEmpty(filtro.PrimerNombre))
                    consultaQuery = from novedad in consultaQuery
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.NOMBRE1.Contains(filtro.PrimerNombre.Trim())
                                    select novedad;

                if (!string.IsNullOrEmpty(filtro.SegundoNombre))
                    consultaQuery = from novedad in consultaQuery
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.NOMBRE2.Contains(filtro.SegundoNombre.Trim())
                                    select novedad;
            }

            // Both joins are left joins: a novelty with no entering user or no motive is kept, and
            // its FechaAutoriazacion is then null.
            var consulta = from novedad in consultaQuery
                           join usuario in _contexto.Usuario_MFM on novedad.IDUSUARIOINGRESO equals usuario.IDUSUARIO
                                           into usuarioJoin
                           from usuario in usuarioJoin.DefaultIfEmpty()
                           join novedadMotivo in _contexto.NovedadMotivo_MFM on novedad.CODNOVEDADMOTIVO equals novedadMotivo.CODNOVEDADMOTIVO
                                           into novedadMotivoJoin
                           from novedadMotivo in novedadMotivoJoin.DefaultIfEmpty()
                           select new NovedadFiltroItem
                           {
                               AfiliadoCodigo = novedad.CODAFILIADO,
                               UsuarioCodigo = novedad.IDUSUARIOINGRESO,
                               NovedadMotivoCodigo = novedad.CODNOVEDADMOTIVO,
                               FechaAutoriazacion = usuario.FECHAAUTORIZACION
                           };

            // Keeps one row per affiliate: the row whose entering user has the latest
            // FECHAAUTORIZACION. Rows with no matching user have a null date and sort last in that
            // group.
            // EF Core 3+ can't translate this per-group pick (older EF Core ran it on the client): the joined rows are
            // read first and grouped here.
            var lista = (await consulta.ToListAsync()).GroupBy(x => x.AfiliadoCodigo).Select(g => g.OrderByDescending(n => n.FechaAutoriazacion).FirstOrDefault());

            // Sorts the per-affiliate rows newest authorization first. In LINQ to Objects a null
            // date compares lower than any value, so rows without a user come last.
            return lista.OrderByDescending(x => x.FechaAutoriazacion).ToList();
        }

        /// <summary>
        /// Sets the key, state "R" and both timestamps itself, overwriting any values the caller
        /// put there, and returns the key that was saved. Example: with a highest existing key of
        /// 41, the new row gets 42; on an empty table it gets 1.
        /// </summary>
        public async Task<decimal> CrearNovedad(NovPeriodica_MFM novedad)
        {
            while (true)
            {
                // The existence check runs first so that Max is never asked for the maximum of an
                // empty table, which fails for a non-nullable decimal.
                bool consulta = await _contexto.NovPeriodica_MFM.AnyAsync();
                decimal consecutivo;

                if (!consulta)
                {
                    consecutivo = 1;
                }
                else
                    consecutivo = _contexto.NovPeriodica_MFM.Max(x => x.CODNOVPERIODICA) + 1;

                novedad.CODNOVPERIODICA = consecutivo;
                novedad.ESTADO = "R";
                novedad.FECHACREACION = DateTime.Now;
                novedad.FECHAMODIFICACION = DateTime.Now;     
            
                await _contexto.NovPeriodica_MFM.AddAsync(novedad);
                try
                {
                    await _contexto.SaveChangesAsync();
                    break;
                }
                catch (DbUpdateException)
                {
                    // If another change took the same number meanwhile, take the next one.
                    _contexto.Entry(novedad).State = EntityState.Detached;
                    // The failed insert is detached so the next pass does not send it again. If no
                    // stored row has the number, the save failed for some other reason, and the
                    // exception is rethrown instead of retrying forever.
                    if (!await _contexto.NovPeriodica_MFM.AnyAsync(x => x.CODNOVPERIODICA == consecutivo))
                        throw;
                }
            }

            return novedad.CODNOVPERIODICA;
        }
               
        /// <summary>
        /// Returns null when no row has the key.
        /// </summary>
        public async Task<NovPeriodica_MFM> SeleccionarAsync(decimal codNovPeriodica)
        {
            return await _contexto.NovPeriodica_MFM.FirstOrDefaultAsync(x => x.CODNOVPERIODICA == codNovPeriodica);
        }

        /// <summary>
        /// Blocking twin of SeleccionarAsync, with the same null result for an unknown key.
        /// </summary>
        public NovPeriodica_MFM Seleccionar(decimal codNovPeriodica)
        {
            return _contexto.NovPeriodica_MFM.FirstOrDefault(x => x.CODNOVPERIODICA == codNovPeriodica);
        }

        /// <summary>
        /// The key must exist, because the fetched row is used without a null check. Only the
        /// fields listed below are copied; state, affiliate, origin and creation date stay as
        /// stored.
        /// </summary>
        public async Task EditarNovedad(NovPeriodica_MFM novedad)
        {
            NovPeriodica_MFM novedadEditar = await _contexto.NovPeriodica_MFM.FirstOrDefaultAsync(x => x.CODNOVPERIODICA == novedad.CODNOVPERIODICA);

            novedadEditar.CODTERCERO = novedad.CODTERCERO;
            novedadEditar.FECHAINICIAL = novedad.FECHAINICIAL;
            novedadEditar.FECHAFINAL = novedad.FECHAFINAL;
            novedadEditar.VALOR = novedad.VALOR;
            novedadEditar.FECHAMODIFICACION = DateTime.Now;
            novedadEditar.TIPOVALOR = novedad.TIPOVALOR;
            novedadEditar.VALORTOTAL = novedad.VALORTOTAL;
            novedadEditar.VALORACUMULADO = novedad.VALORACUMULADO;
            novedadEditar.OBSERVACIONES = novedad.OBSERVACIONES;

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// An unknown key does nothing and still commits. A row in any state other than "R" throws,
        /// and the transaction is disposed without a commit, which rolls it back. The two saves
        /// (the affiliate stamp and the removal) commit together or not at all.
        /// </summary>
        public async Task EliminarNovedadAsync(decimal codNovPeriodica)
        {
            using var transaction = await _contexto.Database.BeginTransactionAsync();

            NovPeriodica_MFM novedadEliminar = await _contexto.NovPeriodica_MFM.FirstOrDefaultAsync(x => x.CODNOVPERIODICA == codNovPeriodica);

            if (novedadEliminar != null)
            {
                if (novedadEliminar.ESTADO == "R")
                {
                    // Before the novelty is removed, its affiliate gets FECHANOVEMBARGOELIMINADA
                    // stamped with the current time; a missing affiliate just skips the stamp.
                    Afiliado_MFM afiliado = await _contexto.Afiliado_MFM.FirstOrDefaultAsync(x => x.CODAFILIADO == novedadEliminar.CODAFILIADO);

                    if(afiliado != null)
                    {
                        afiliado.FECHANOVEMBARGOELIMINADA = DateTime.Now;
                        await _contexto.SaveChangesAsync();
                    }

                    _contexto.NovPeriodica_MFM.Remove(novedadEliminar);
                    await _contexto.SaveChangesAsync();
                }
                else
                    throw new ApplicationException("No se puede eliminar la novedad");
            }

            await transaction.CommitAsync();
        }

        /// <summary>
        /// Returns null when no affiliate has the code.
        /// </summary>
        public Afiliado_MFM SeleccionarAfiliado(decimal codAfiliado)
        {
            return _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODAFILIADO == codAfiliado);
        }

        /// <summary>
        /// Returns every pension link of the given novelty; the list is empty when it has none.
        /// </summary>
        public List<NovedadVinculacionPension_MFM> SeleccionarNovedadVinculacionPensionLista(decimal codNovedad)
        {
            return _contexto.NovedadVinculacionPension_MFM.Where(x => x.CODNOVPERIODICA == codNovedad).ToList();
        }

        public List<NovedadVinculacionEstado_MFM> SeleccionarNovedadVinculacionEstadoLista()
        {
            return _contexto.NovedadVinculacionEstado_MFM.ToList();
        }

        /// <summary>
        /// Each new link starts with state code 4. SaveChanges runs at once, so it also writes any
        /// other changes pending in the shared context.
        /// </summary>
        public void AgregarNovedadVinculacionPension(decimal codNovedad,decimal numVinculacion)
        {
            NovedadVinculacionPension_MFM vinculacionNovedadPension = new()
            {
                CODNOVPERIODICA = codNovedad,
                NUMVINCULACIONPENSION = numVinculacion,
                CODNOVEDADVINCULACIONESTADO = 4
            };

            _contexto.NovedadVinculacionPension_MFM.Add(vinculacionNovedadPension);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Removes the first link that matches both values and does nothing when none matches.
        /// </summary>
        public void EliminarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
        {
            NovedadVinculacionPension_MFM vinculacionEliminar = _contexto.NovedadVinculacionPension_MFM.FirstOrDefault(x=>x.CODNOVPERIODICA == codNovedad && x.NUMVINCULACIONPENSION == numVinculacion);

            if (vinculacionEliminar != null)
            {
                _contexto.NovedadVinculacionPension_MFM.Remove(vinculacionEliminar);
                _contexto.SaveChanges();
            }
        }
    }
}
