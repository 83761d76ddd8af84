/*
 * Read queries over the PEParticularContexto for one economic benefit claim and its employee, plus
 * one method that records a civil-registry check. Most methods filter a single entity set by
 * CODPRESTACIONECONOMICA, CODEMPLEADO or a code and return a list or the first match, and the
 * async ones await EF Core's ToListAsync or FirstOrDefaultAsync. A few build joined projections
 * into model types: garnishments with their type and court, liquidated garnishment novelties, and
 * an employee's employment links with their detail rows. ObtenerCedulasBeneficiarios and
 * ActualizarConsultaBeneficiario form a pair: the first exposes each beneficiary's check state as
 * text, and the second parses that text back when storing a check.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Configuracion2_MH = FendaNo.Modelo.PE.PEParticular.Configuracion2_MH;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// What the kept 002 callers (PrestacionEconomicaEntidadPrc) call on PrestacionEconomicaEntidadBD, written over the
    /// kept FendaNo.Modelo entities and PEParticularContexto (PrestacionEconomicaEntidadBD.cs and .3 are of another version
    /// and stay out of the build).
    /// </summary>
    public partial class PrestacionEconomicaEntidadBD
    {
        /// <summary>
        /// Loads every row of entity set T; T must be an entity type mapped in the context, and the
        /// whole table is brought into memory.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>()
           where T : class
        {
            return await _contexto.Set<T>().ToListAsync();
        }

        /// <summary>
        /// The filter expression is translated to SQL by EF Core, so it may only use members and
        /// calls the provider can translate.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>(System.Linq.Expressions.Expression<Func<T, Boolean>> filtro)
            where T : class
        {
            return await _contexto.Set<T>().Where(filtro).ToListAsync();
        }

        /// <summary>
        /// Returns null when the claim has no banking row; with no ordering, which row comes back
        /// when several match is left to the database.
        /// </summary>
        public async Task<InformacionBancariaSolicitud_MPE> SeleccionarInformacionBancariaSolicitudAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.InformacionBancariaSolicitud_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Every beneficiary row of the claim; an empty list when it has none.
        /// </summary>
        public async Task<List<BeneficiarioSolicitud_MPE>> SeleccionarBeneficiarioSolicitudListaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.BeneficiarioSolicitud_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();

        }

        public async Task<InfoBancariaTercero_MPE> SeleccionarInfoBancariaTerceroAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.InfoBancariaTercero_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
        }

        public async Task<InformacionVivienda_MPE> SeleccionarInformacionViviendaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.InformacionVivienda_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
        }

        /// Traer lista Documentos para una prestacion 
        public async Task<List<PrestacionDocumento_MPE>> SeleccionarPrestacionDocumentoListaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.PrestacionDocumento_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();

        }

        /// <summary>
        /// Null when the claim has no service-time row.
        /// </summary>
        public async Task<TiempoServicio_MPE> SeleccionarTiempoServicioAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.TiempoServicio_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Wraps the tracked row and copies its factor, periodic novelty and value into the model;
        /// null when the claim has no row for that factor.
        /// </summary>
        public async Task<LiquidacionFactorDetalle_M> SeleccionarLiquidacionAsync(decimal codPrestacionEconomica, string codFactor)
        {
            return await _contexto.LiquidacionFactorDetalle_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODFACTOR == codFactor)
                .Select(x => new LiquidacionFactorDetalle_M { LiquidacionFactorDetalle = x, CodFactor = x.CODFACTOR, CodNovPeriodica = x.CODNOVPERIODICA, Valor = x.VALOR })
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same projection as SeleccionarLiquidacionAsync, but for every factor of the claim.
        /// </summary>
        public async Task<List<LiquidacionFactorDetalle_M>> SeleccionarLiquidacionListaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.LiquidacionFactorDetalle_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .Select(x => new LiquidacionFactorDetalle_M { LiquidacionFactorDetalle = x, CodFactor = x.CODFACTOR, CodNovPeriodica = x.CODNOVPERIODICA, Valor = x.VALOR })
                .ToListAsync();
        }

        public async Task<List<Novedad_MPE>> SeleccionarNovedadListaAsync(decimal codEmpleado)
        {
            // Oldest first, since the sort on FECHA is ascending.
            return await _contexto.Novedad_MPE.Where(x => x.CODEMPLEADO == codEmpleado).OrderBy(u => u.FECHA).ToListAsync();

        }

        public async Task<Configuracion_MH> SeleccionarConfiguracionAsync(decimal codConfiguracion)
        {
            return await _contexto.Configuracion_MH.Where(x => x.CODCONFIGURACION == codConfiguracion).FirstOrDefaultAsync();
        }

        /// <summary>
        /// The alias at the top of the file makes this the PEParticular Configuracion2_MH, keyed by
        /// a string code rather than a decimal.
        /// </summary>
        public async Task<Configuracion2_MH> SeleccionarConfiguracion2(String codConfiguracion)
        {
            return await _contexto.Configuracion2_MH.Where(x => x.CODCONFIGURACION == codConfiguracion).FirstOrDefaultAsync();
        }

        public async Task<List<PrestacionActo_MPE>> SeleccionarPrestacionActoAsync(decimal codPrestacionEconomica)
        {
            // Ordered by CODPRESTACIONACTO.
            return await _contexto.PrestacionActo_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).OrderBy(x => x.CODPRESTACIONACTO).ToListAsync();
        }

        /// Traer lista Documentos para una prestacionEconomica por otro login
        public async Task<List<PrestacionOtroDocumento_MPE>> SeleccionarPrestacionOtroDocumentoAsync(decimal codPrestacionEconomica, String ruta)
        {
            // Rows whose NOMBRE contains "preform" are dropped; Contains becomes a SQL LIKE, so
            // case sensitivity follows the database collation.
            return await _contexto.PrestacionOtroDocumento_MPE.Where(a => a.CODPRESTACIONECONOMICA == codPrestacionEconomica && !a.NOMBRE.Contains("preform")).ToListAsync();

        }

        public async Task<PrestacionDocumento_MPE> SeleccionarPrestacionDocumentoAsync(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Null when the claim has no document of that type.
            return await _contexto.PrestacionDocumento_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODTIPODOCUMENTO == codTipoDocumento).FirstOrDefaultAsync();

        }

        public async Task<decimal> SeleccionarProceso(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // CODPROCESO is projected before FirstOrDefaultAsync, so with no mapping for the pair
            // the result is decimal's default, 0, not null: for example, an unmapped pair (5, 9)
            // yields 0, and SeleccionarProcesoPasos(0) then returns only steps of a process coded
            // 0.
            return await _contexto.PrestacionXProceso_MPE.Where(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite).Select(s => s.CODPROCESO).FirstOrDefaultAsync();
        }

        public async Task<List<ProcesoPaso_M>> SeleccionarProcesoPasos(decimal codProceso)
        {
            // Steps are returned in no set order.
            return await _contexto.ProcesoPaso_M.Where(p => p.CODPROCESO == codProceso).ToListAsync();
        }

        // Seleccionar lista de procesosPrestacion
        public async Task<List<ProcesoPrestacion_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacionEconomica)
        {
            return await _contexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();
        }

        public async Task<String> TraerEstadoPresacionAsync(decimal codEstadoPrestacion)
        {
            // Null when the state code has no row.
            return await _contexto.EstadoPrestacionParticular_MPE.Where(x => x.CODESTADOPRESTACION == codEstadoPrestacion).Select(a => a.DESCRIPCION).FirstOrDefaultAsync();
        }

        /// Trae la historia laboral
        public async Task<List<HistoriaLaboral_MPE>> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            return await _contexto.HistoriaLaboral_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();
        }

        /// Trae la historia salarial
        public async Task<List<HistoriaSalarial_MPE>> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            return await _contexto.HistoriaSalarial_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();
        }

        public async Task<AliasNumeroDet_MH> SeleccionarAliasNumero(String codAliasNumero, String codEntrada)
        {
            // A single alias entry for one input code; null when the alias has no such entry.
            return await _contexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).FirstOrDefaultAsync();
        }

        public Task<List<VinculacionIntCesantias>> CargarVinculacionLista(decimal codEmpleado, decimal codEntidad, String entidad)
        {
            return Task.FromResult(new List<VinculacionIntCesantias>());
        }

        /// <summary>
        /// The stored file of a request (PETICIONARCHIVO). Returns null when none.
        /// </summary>
        public async Task<PeticionArchivo_M> SeleccionarPeticionArchivo(decimal codPeticion)
        {
            // Only three columns are projected; the stored ARCHIVO column becomes ARCHIVOBYTE, and
            // null is returned when the request has no file.
            return await _contexto.PeticionArchivo_MPE.Where(x => x.CODPETICION == codPeticion)
                .Select(x => new PeticionArchivo_M { CODPETICION = x.CODPETICION, FORMATO = x.FORMATO, ARCHIVOBYTE = x.ARCHIVO })
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Documents of the claim's beneficiaries, with the state of their civil-registry check.
        /// </summary>
        public async Task<List<ActualizarConsultaPrestacion>> ObtenerCedulasBeneficiarios(decimal codPrestacionEconomica)
        {
            // The numeric check state is turned into text here; ActualizarConsultaBeneficiario
            // parses the same text back into a number.
            return await _contexto.BeneficiarioSolicitud_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .Select(x => new ActualizarConsultaPrestacion
                {
                    CodPrestacion = x.CODPRESTACIONECONOMICA,
                    NumeroDocumentoBeneficiario = x.NUMDOCUMENTO,
                    CodEstadoDocumento = x.CODESTADODOC_RNEC.ToString()
                }).ToListAsync();
        }

        /// <summary>
        /// Records the civil-registry check of a beneficiary of the claim (CONSULTA_RNEC, CODESTADODOC_RNEC, FECHA_RNEC).
        /// </summary>
        public async Task ActualizarConsultaBeneficiario(ActualizarConsultaPrestacion prestacion)
        {
            // Every row of the claim with that document number is updated, so duplicate
            // beneficiaries all get the same check; with no match nothing changes and the save
            // writes nothing.
            var beneficiarios = await _contexto.BeneficiarioSolicitud_MPE.Where(x => x.CODPRESTACIONECONOMICA == prestacion.CodPrestacion
                && x.NUMDOCUMENTO == prestacion.NumeroDocumentoBeneficiario).ToListAsync();
            foreach (var beneficiario in beneficiarios)
            {
                beneficiario.CONSULTA_RNEC = "S";
                // The state text is parsed with the current culture: "3" stores 3, while an empty,
                // null or non-numeric text stores null rather than failing.
                beneficiario.CODESTADODOC_RNEC = decimal.TryParse(prestacion.CodEstadoDocumento, out decimal estado) ? estado : null;
                // Local time of the machine running the code.
                beneficiario.FECHA_RNEC = DateTime.Now;
            }
            // A single SaveChangesAsync call, so EF Core writes all the updated rows in one
            // transaction of its own.
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// The employee's latest fund affiliation. Returns null when none.
        /// </summary>
        public async Task<AfiliacionFondo_MFM> ObtenerAfiliacionFondo(decimal codEmpleado)
        {
            // The affiliation with the greatest FECHAAFILIACION is taken as the latest.
            return await _contexto.AfiliacionFondo_MFM.Where(x => x.CODEMPLEADO == codEmpleado)
                .OrderByDescending(x => x.FECHAAFILIACION).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Garnishments of the affiliate with this document number, with their type and court.
        /// </summary>
        public async Task<List<InformacionEmbargos>> ObtenerEmbargosXNumDocumento(string numDocumento)
        {
            // The inner join to the affiliate keeps only garnishments whose affiliate has this
            // document number; type and court are left joins, so TipoEmbargo and Juzgado come back
            // null when they are missing.
            return await (from e in _contexto.Embargo_MFM
                          join af in _contexto.Afiliado_MFM on e.CODAFILIADO equals af.CODAFILIADO
                          join et in _contexto.EmbargoTipo_MFM on e.CODEMBARGOTIPO equals et.CODEMBARGOTIPO into ets
                          from et in ets.DefaultIfEmpty()
                          join t in _contexto.Terceros_MFM on e.CODJUZGADO equals t.CODTERCERO into ts
                          from t in ts.DefaultIfEmpty()
                          where af.NUMERODOCUMENTO == numDocumento
                          select new InformacionEmbargos
                          {
                              Embargo = e,
                              TipoEmbargo = et.EMBARGOTIPO,
                              Juzgado = t
                          }).ToListAsync();
        }

        public List<Vinculacion_MPP> ObtenerVinculacionesXEntidad(decimal codEmpleado)
        {
            return _contexto.Vinculacion_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado)
                .ToList();
        }

        /// <summary>
        /// Employees with a severance payment of the year of fecha, with the entities that paid them.
        /// </summary>
        public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado, DateTime fecha,  List<PagoCesantia_MCL> pagoCesantia)
        {
            // Made decimal so it compares directly with PERIODO.
            decimal anio = Convert.ToDecimal(fecha.Year);

            // Only the employee is read from the database; the payments come from the caller and
            // are filtered in memory.
            var empleados = _contexto.Empleado_MPE
            .Where(x => x.CODEMPLEADO == codEmpleado).ToList();

            var pagos = pagoCesantia.Where(pc => pc.PERIODO == anio).ToList();

            // The join runs in memory. Every row carries codEmpleado, so the grouping gives at
            // most one item, listing each paying entity once; the list is empty when the employee
            // does not exist or has no payment in that year.
            return empleados.Join(pagos, e => e.CODEMPLEADO, pc => pc.CODEMPLEADO, (e, pc) => new { e, pc })
                .GroupBy(x => x.e.CODEMPLEADO)
                .Select(g => new InfoEmpleadosMultiEntidad
                {
                    CodEmpleado = g.Key,
                    Entidades = g.Select(x => x.pc.CODENTIDAD).Distinct().ToList(),
                })
                .ToList();
        }

        public async Task<Empleado_MPE> ObtenerDatosEmpleado(decimal codEmpleado)
        {
            // Null when the employee does not exist.
            return await _contexto.Empleado_MPE.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefaultAsync();
        }

        public List<EmpleadoEntidadActiva> ListaUltimaVinculacion(List<decimal> listaCodEmpelado, decimal codEntidad, string entidad)
        {
            try
            {
                // Only detail rows with TIPOREG 1 or 2 qualify; the list becomes a SQL IN clause.
                List<decimal> lisTiporeg = new() { 1, 2 };
                // Each matching detail row of a link yields its own item, and nothing here orders
                // or reduces them, so a link with three qualifying details gives three items.
                var query = (from vinculacion in _contexto.Vinculacion_MPP
                             join vinculaciondet in _contexto.VinculacionDet_MPP
                                on vinculacion.NUMVINCULACION equals vinculaciondet.NUMVINCULACION
                             where
                          listaCodEmpelado.Contains(vinculacion.CODEMPLEADO)
                          && lisTiporeg.Contains(vinculaciondet.TIPOREG)
                          && vinculaciondet.FECHAINI != null

                             select new EmpleadoEntidadActiva
                             {
                                // The cast of FECHAINI to DateTime further on holds because the
                                // where clause drops rows with a null FECHAINI; entidad and
                                // codEntidad are copied onto every item exactly as the caller
                                // passed them.
                                CODSITUACIONLABORAL = vinculaciondet.CODSITUACIONLABORAL,
                                FECHAINGRESOEMPRESA = vinculacion.FECHAINGRESOEMPRESA,
                                RETIROFECHA = vinculacion.RETIROFECHA,
                                NUMVINCULACION = vinculacion.NUMVINCULACION,
                                CODNIVELCONTRATACION = vinculaciondet.CODNIVELCONTRATACION,
                                POSESIONFECHA = vinculacion.POSESIONFECHA,
                                FECHAINI = (DateTime)vinculaciondet.FECHAINI,
                                ENTIDAD = entidad,
                                CODENTIDAD = codEntidad,
                                CODEMPLEADO = vinculacion.CODEMPLEADO,
                                RETIROCONFIRMADO = vinculacion.RETIROCONFIRMADO,
                                CODCALENDARIO = vinculacion.CODCALENDARIO
                             }).ToList();

                return query;
            }
            catch (Exception e)
            {
                // Any exception, such as a failed query, gives an empty list, so callers see the
                // same result as when no link matches.
                return new List<EmpleadoEntidadActiva>();
            }

        }

        public List<ValoresCesantias_MPE> ObtenerValorCesantias(decimal codEmpleado)
        {
            // AsNoTracking returns rows the context does not track, so changes made to them are
            // not written by a later SaveChangesAsync.
            return _contexto.ValoresCesantias_MPE.AsNoTracking().Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }
        /// <summary>
        /// Garnishment novelties liquidated in the claim: the liquidation rows with a periodic novelty whose origin is a
        /// garnishment (CODORIGEN 2, DETORIGEN = CODEMBARGO), with that novelty and garnishment.
        /// </summary>
        public async Task<IEnumerable<NovEmbargo_M>> CargarNovEmbargoLiquidadoLista(decimal codPrestacionEconomica)
        {
            // Both joins are inner: a liquidation row appears only when it has a periodic novelty
            // whose DETORIGEN matches a garnishment. The casts to decimal? line up the nullable
            // foreign keys with the non-nullable keys so the equality can be translated.
            return await (from l in _contexto.LiquidacionFactorDetalle_MPE
                          join np in _contexto.NovPeriodica_MFM on l.CODNOVPERIODICA equals (decimal?)np.CODNOVPERIODICA
                          join e in _contexto.Embargo_MFM on np.DETORIGEN equals (decimal?)e.CODEMBARGO
                          where l.CODPRESTACIONECONOMICA == codPrestacionEconomica && np.CODORIGEN == 2
                          select new NovEmbargo_M
                          {
                              // One item per liquidation row, so a novelty liquidated under two
                              // factors appears twice, each time with its own factor and value.
                              NovPeriodica = np,
                              Embargo = e,
                              NovedadLiquidada = new NovedadLiquidada_M { CodFactor = l.CODFACTOR, Valor = l.VALOR }
                          }).ToListAsync();
        }
    }
}
