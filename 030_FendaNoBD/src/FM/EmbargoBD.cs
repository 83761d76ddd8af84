/*
 * Provides Entity Framework Core data access for embargo records in FMContexto: search, create,
 * edit and delete embargos, plus their documents and the observations on those documents. Creating
 * and editing first run ValidarNumeroOficioYProceso. They then open a transaction and save, in
 * order, the embargo row, its EmbargoAplica_MFM row and, when needed, an EmbargoSuspension_MFM log
 * row, calling SaveChangesAsync after each step. Each child key (suspension CONSECUTIVO, document
 * CONSECUTIVO, CODOBSERVACION) is computed as the current maximum within its parent plus one, or 1
 * when there are no rows yet. Deletion removes dependent rows before the parent. Every method
 * shares the single context taken from the Motor.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public class EmbargoBD : BaseBD
    {
        /// <summary>
        /// Context shared by every method of this instance, so entities tracked by one call and a
        /// transaction opened by one call are visible to the others.
        /// </summary>
        private readonly FMContexto _contexto;

        /// <summary>
        /// Passes the motor to BaseBD and keeps its FMContexto for all queries below.
        /// </summary>
        public EmbargoBD(Motor motor) : base(motor)
        {
            this._contexto = motor.FMContexto;
        }

        #region "EmbargoBD"

        /// <summary>
        /// Carga la lista de embargos con el afiliado
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<List<EmbargoFiltroItem>> CargarFiltro(EmbargoFiltro filtro)
        {
            // Inner join on CODAFILIADO, so embargos with no matching afiliado never appear. Each
            // filter is optional: a null CodAfiliado or a blank NumDocumento switches that
            // condition off. With both empty, any embargo can be returned.
            var consulta = _contexto.Embargo_MFM
                .Join(
                    _contexto.Afiliado_MFM,
                    e => e.CODAFILIADO,
                    a => a.CODAFILIADO,
                    (e, a) => new { e, a })
                .Where(ea =>
                    (!filtro.CodAfiliado.HasValue || (ea.a.CODAFILIADO == filtro.CodAfiliado.Value)) &&
                    (string.IsNullOrWhiteSpace(filtro.NumDocumento) ||
                     ea.a.NUMERODOCUMENTO == filtro.NumDocumento));
            // The result is capped at 200 rows. There is no OrderBy, so the database decides which
            // 200 are returned when more match.
            return await consulta.Select(ea => new EmbargoFiltroItem
            {
                Embargo_MFM = ea.e,
                Afiliado_MFM = ea.a
            }).Take(200).ToListAsync();
        }

        /// <summary>
        /// Finds the afiliado whose document type and number match the PrestacionInformacion_MPE
        /// row of the given prestación. It returns that afiliado's CODAFILIADO, or null when no row
        /// joins.
        /// </summary>
        public async Task<Decimal?> BuscarAfiliado(decimal codPrestacionEconomica)
        {
            // Composite-key join. Both anonymous keys must use the same member names (TD, ND) in
            // the same order for the join to translate.
            var consulta = _contexto.PrestacionInformacion_MPE
                .Join(
                    _contexto.Afiliado_MFM,
                    pi => new { TD = pi.CODTIPODOCUMENTO, ND = pi.NUMDOCUMENTO },
                    a => new { TD = a.CODTIPODOCUMENTO, ND = a.NUMERODOCUMENTO },
                    (pi, a) => new { pi, a })
                .Where(pea =>
                    (pea.pi.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                )
                .Select(pea => pea.a);
            // If several afiliados share the same document type and number, one of them is
            // returned with no defined order.
            var afiliado = await consulta.FirstOrDefaultAsync();

            return afiliado?.CODAFILIADO;
        }

        /// <summary>
        /// Inserta un embargo en la base de datos.
        /// </summary>
        /// <param name="embargo">El embargo a insertar.</param>
        /// <returns>El ID del embargo creado.</returns>
        public async Task<decimal> CrearEmbargo(Embargo_MFM embargo, EmbargoEditar embargoEditar)
        {
            // The check runs before the transaction. It passes no codEmbargo because the new
            // record has no code to exclude yet. A duplicate raises ApplicationException before
            // anything is written.
            ValidarNumeroOficioYProceso(embargo.CODAFILIADO, embargo.NUMEROOFICIO, embargo.PROCESO, null);

            // Start a transaction to ensure both saves happen in a single transaction
            using (IDbContextTransaction transaccion = await _contexto.Database.BeginTransactionAsync())
            {
                // The desembargo counts only when both a non-blank NUMERODESEMBARGO and a
                // FECHADESEMBARGO are supplied. Either one alone is ignored.
                bool aplicaDesembargo = !string.IsNullOrWhiteSpace(embargo.NUMERODESEMBARGO) && embargo.FECHADESEMBARGO.HasValue;

                // Obtener el siguiente consecutivo del embargo
                bool consulta = await _contexto.Embargo_MFM.AnyAsync();
                // AnyAsync guards the empty table, where Max over a non-nullable decimal would
                // throw. An empty table gives 1; an existing maximum of 41 gives 42.
                decimal consecutivo = !consulta ? 1 : _contexto.Embargo_MFM.Max(x => x.CODEMBARGO) + 1;
                // The code is set before AddAsync so the aplica and suspension rows built below
                // can reuse it.
                embargo.CODEMBARGO = consecutivo;

                // Creation and modification times are both set from the local clock, overriding
                // anything the caller supplied.
                embargo.FECHACREACION = DateTime.Now;
                embargo.FECHAMODIFICACION = DateTime.Now;
                // ESTADO is derived here and is not taken from the caller: "H" when the desembargo
                // applies, otherwise "R".
                embargo.ESTADO = aplicaDesembargo ? "H" : "R";

                // Guardar la informacion general del embargo
                await _contexto.Embargo_MFM.AddAsync(embargo);
                // Saves the embargo row before the dependent rows. All saves run inside the open
                // transaction, so an exception before CommitAsync leaves none of them committed
                // when the transaction is disposed.
                await _contexto.SaveChangesAsync();

                // Guardar la informacion de aplica del embargo
                EmbargoAplica_MFM embargoAplica = new EmbargoAplica_MFM()
                {
                    CODEMBARGO = embargo.CODEMBARGO,
                    APLICACESANTIAS = embargoEditar.CesantiasAplica ? "S" : "N",
                    APLICAPENSIONES = embargoEditar.PensionesAplica ? "S" : "N",
                    APLICAINTCESANTIAS = embargoEditar.IntCesantiasAplica ? "S" : "N",
                };
                // The three EmbargoEditar flags are stored as "S"/"N" strings, one per aplica
                // column.
                await _contexto.EmbargoAplica_MFM.AddAsync(embargoAplica);
                await _contexto.SaveChangesAsync();

                // Only an exact "S" starts a suspension log. The first entry always gets
                // CONSECUTIVO 1 and ACCION "A", and EditarEmbargo continues numbering from it.
                if (embargo.SUSPENSIONEMBARGO == "S")
                {
                    // Crear el log de suspension de embargo
                    EmbargoSuspension_MFM embargoSuspension = new EmbargoSuspension_MFM()
                    {
                        CODEMBARGO = embargo.CODEMBARGO,
                        CONSECUTIVO = 1,
                        ACCION = "A",
                        FECHA = DateTime.Now,
                        USUARIO = embargo.USUARIOMODIFICACION
                    };

                    await _contexto.EmbargoSuspension_MFM.AddAsync(embargoSuspension);
                    await _contexto.SaveChangesAsync();
                }

                // Commit the transaction
                await transaccion.CommitAsync();
                // Returns the generated CODEMBARGO, read after commit.
                return embargo.CODEMBARGO;
            }
        }
        /// <summary>
        /// Throws when another embargo exists for the same person, matched by document type and
        /// number rather than by CODAFILIADO, so embargos filed under other afiliado codes for that
        /// document also count. Its queries run synchronously.
        /// </summary>
        private void ValidarNumeroOficioYProceso(decimal codAfiliado, decimal? numeroOficio, string proceso, decimal? codEmbargo = null)
        {
            // With neither an oficio number nor a process, there is nothing to compare, and the
            // check passes.
            if (!numeroOficio.HasValue && string.IsNullOrWhiteSpace(proceso))
                return;

            // An unknown afiliado also passes, because its document data is needed for the
            // comparison.
            var afiliado = _contexto.Afiliado_MFM
                .FirstOrDefault(x => x.CODAFILIADO == codAfiliado);
            if (afiliado == null)
                return;

            // Validar que no exista otro embargo para la misma persona con el mismo numero de oficio o proceso
            var consulta = _contexto.Embargo_MFM
                .Join(
                    _contexto.Afiliado_MFM,
                    e => e.CODAFILIADO,
                    a => a.CODAFILIADO,
                    (e, a) => new { e, a })
                .Where(ea =>
                    // Buscar por el mismo numero de oficio
                    (!numeroOficio.HasValue ||
                     (ea.e.NUMEROOFICIO == numeroOficio)) &&
                    // y por el mismo numero de proceso
                    (proceso == null || proceso == "" ||
                     ea.e.PROCESO == proceso) &&

                    // Que el tipo documento sea el mismo
                    ea.a.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO &&
                    // Que el numero de documento sea el mismo
                    ea.a.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO &&

                    // Omitir el registro actual
                    (!codEmbargo.HasValue || ea.e.CODEMBARGO != codEmbargo)
                ).Select(ea => ea.e);

            // Only existence matters; the matching row itself is not returned.
            var registro = consulta.FirstOrDefault();
            if (registro != null)
                throw new ApplicationException("Ya existe un embargo para esta persona con el mismo número de oficio o proceso");
        }

        /// <summary>
        /// Seleccionar un embargo por su ID.
        /// </summary>
        /// <param name="codEmbargo">El ID del embargo.</param>
        /// <returns>El embargo con el ID especificado.</returns>
        public async Task<Embargo_MFM> SeleccionarAsync(decimal codEmbargo)
        {
            // Returns null when no embargo has that code.
            var embargo = await _contexto.Embargo_MFM.
                    FirstOrDefaultAsync(x =>
                        x.CODEMBARGO == codEmbargo);
            return embargo;
        }


        /// <summary>
        /// Seleccionar la informacion de aplica de un embargo por su ID.
        /// </summary>
        /// <param name="codEmbargo">El ID del embargo.</param>
        /// <returns>La informacion de aplica del embargo con el ID especificado.</returns>
        public async Task<EmbargoAplica_MFM> SeleccionarEmbargoAplica(decimal codEmbargo)
        {
            // Returns null when the embargo has no aplica row; EditarEmbargo creates one in that
            // case.
            var embargoAplica = await _contexto.EmbargoAplica_MFM.
                    FirstOrDefaultAsync(x =>
                        x.CODEMBARGO == codEmbargo);
            return embargoAplica;
        }

        /// <summary>
        /// Edita un registro existente en la tabla Embargo_MFM.
        /// </summary>
        /// <param name="embargo">El embargo a editar.</param>
        public async Task EditarEmbargo(Embargo_MFM embargo, EmbargoEditar embargoEditar)
        {
            // Passes the embargo's own code, so the record being edited is excluded and does not
            // collide with its own unchanged oficio or process.
            ValidarNumeroOficioYProceso(embargo.CODAFILIADO, embargo.NUMEROOFICIO, embargo.PROCESO, embargo.CODEMBARGO);

            // Start a transaction to ensure both saves happen in a single transaction
            using (IDbContextTransaction transaccion = await _contexto.Database.BeginTransactionAsync())
            {
                // Loads the tracked entity. If the code does not exist, nothing is modified and
                // the empty transaction is still committed.
                var embargoExistente = await _contexto.Embargo_MFM.FirstOrDefaultAsync(x => x.CODEMBARGO == embargo.CODEMBARGO);
                if (embargoExistente != null)
                {
                    // Must be computed before SUSPENSIONEMBARGO is overwritten below, or the
                    // change would never be detected.
                    bool cambioSuspension = embargoExistente.SUSPENSIONEMBARGO != embargo.SUSPENSIONEMBARGO;

                    // True only the first time a desembargo is recorded: the stored number must be
                    // blank and the incoming number and date present. Editing a desembargo already
                    // recorded does not trigger it again.
                    bool aplicaDesembargo = string.IsNullOrWhiteSpace(embargoExistente.NUMERODESEMBARGO) && !string.IsNullOrWhiteSpace(embargo.NUMERODESEMBARGO) && embargo.FECHADESEMBARGO.HasValue;

                    // Copies the editable fields onto the tracked entity. CODAFILIADO,
                    // FECHACREACION and USUARIOMODIFICACION are not copied, so they keep their
                    // stored values.
                    embargoExistente.NUMEROOFICIO = embargo.NUMEROOFICIO;
                    embargoExistente.PROCESO = embargo.PROCESO;
                    embargoExistente.CODJUZGADO = embargo.CODJUZGADO;
                    embargoExistente.CODEMBARGOTIPO = embargo.CODEMBARGOTIPO;
                    embargoExistente.DEMANDANTETIPO = embargo.DEMANDANTETIPO;
                    embargoExistente.NUMDOCDEMANDANTE = embargo.NUMDOCDEMANDANTE;
                    embargoExistente.APELLIDOSDEMANDANTE = embargo.APELLIDOSDEMANDANTE;
                    embargoExistente.NOMBRESDEMANDANTE = embargo.NOMBRESDEMANDANTE;
                    embargoExistente.ESCUENTADEMANDANTE = embargo.ESCUENTADEMANDANTE;
                    embargoExistente.CODBANCO = embargo.CODBANCO;
                    embargoExistente.TIPOCUENTA = embargo.TIPOCUENTA;
                    embargoExistente.NUMEROCUENTA = embargo.NUMEROCUENTA;
                    embargoExistente.VALORTOTAL = embargo.VALORTOTAL;
                    embargoExistente.VALORACUMULADO = embargo.VALORACUMULADO;
                    embargoExistente.FECHAEMBARGO = embargo.FECHAEMBARGO;
                    embargoExistente.FECHAOFICIO = embargo.FECHAOFICIO;
                    embargoExistente.FECHAMODIFICACION = DateTime.Now;
                    embargoExistente.OBSERVACIONES = embargo.OBSERVACIONES;
                    embargoExistente.NUMERODESEMBARGO = embargo.NUMERODESEMBARGO;
                    embargoExistente.FECHADESEMBARGO = embargo.FECHADESEMBARGO;
                    embargoExistente.FECHAOFICIODESEMBARGO = embargo.FECHAOFICIODESEMBARGO;
                    embargoExistente.SUSPENSIONEMBARGO = embargo.SUSPENSIONEMBARGO;
                    embargoExistente.FECHARECIBIDODESEMBARGO = embargo.FECHARECIBIDODESEMBARGO;
                    embargoExistente.OBSERVACIONESADICIONALES = embargo.OBSERVACIONESADICIONALES;
                    embargoExistente.VALORRETENIDO = embargo.VALORRETENIDO;
                    embargoExistente.CODEMBARGOSUBTIPO = embargo.CODEMBARGOSUBTIPO;
                    embargoExistente.NUMERORADICADO = embargo.NUMERORADICADO;
                    embargoExistente.FECHARADICADO = embargo.FECHARADICADO;
                    embargoExistente.CODCIUDAD = embargo.CODCIUDAD;
                    embargoExistente.CODTERCERO = embargo.CODTERCERO;
                    // A first-time desembargo forces "H". Otherwise the caller's ESTADO is kept as
                    // sent.
                    embargoExistente.ESTADO = aplicaDesembargo ? "H" : embargo.ESTADO;

                    embargoExistente.NUMERORECIBIDODESEMBARGO = embargo.NUMERORECIBIDODESEMBARGO;

                    await _contexto.SaveChangesAsync();

                    // Upsert of the aplica row: it is updated when present and inserted with the
                    // same flag mapping when missing.
                    var embargoAplica = await _contexto.EmbargoAplica_MFM.FirstOrDefaultAsync(x => x.CODEMBARGO == embargo.CODEMBARGO);
                    if (embargoAplica != null)
                    {
                        // Actualizar el aplica del embargo
                        embargoAplica.APLICACESANTIAS = embargoEditar.CesantiasAplica ? "S" : "N";
                        embargoAplica.APLICAPENSIONES = embargoEditar.PensionesAplica ? "S" : "N";
                        embargoAplica.APLICAINTCESANTIAS = embargoEditar.IntCesantiasAplica ? "S" : "N";

                        await _contexto.SaveChangesAsync();
                    }
                    else
                    {
                        var embargoAplicaNuevo = new EmbargoAplica_MFM()
                        {
                            CODEMBARGO = embargo.CODEMBARGO,
                            APLICACESANTIAS = embargoEditar.CesantiasAplica ? "S" : "N",
                            APLICAPENSIONES = embargoEditar.PensionesAplica ? "S" : "N",
                            APLICAINTCESANTIAS = embargoEditar.IntCesantiasAplica ? "S" : "N",
                        };

                        await _contexto.EmbargoAplica_MFM.AddAsync(embargoAplicaNuevo);
                        await _contexto.SaveChangesAsync();
                    }

                    // Each change of the suspension flag appends one log row. CONSECUTIVO
                    // continues per embargo: existing rows 1 and 2 give 3, and no rows give 1.
                    if (cambioSuspension)
                    {
                        // Obtener el consecutivo de la suspension de embargo
                        decimal consecutivo = 0;
                        bool consulta = await _contexto.EmbargoSuspension_MFM
                        .Where(x => x.CODEMBARGO == embargo.CODEMBARGO)
                        .AnyAsync();

                        if (consulta)
                            consecutivo = await _contexto.EmbargoSuspension_MFM
                                .Where(x => x.CODEMBARGO == embargo.CODEMBARGO)
                                .MaxAsync(x => x.CONSECUTIVO);

                        // ACCION is "A" when the new flag is "S" and "R" for any other value.
                        EmbargoSuspension_MFM embargoSuspension = new EmbargoSuspension_MFM()
                        {
                            CODEMBARGO = embargo.CODEMBARGO,
                            CONSECUTIVO = ++consecutivo,
                            ACCION = embargo.SUSPENSIONEMBARGO == "S" ? "A" : "R",
                            FECHA = DateTime.Now,
                            USUARIO = embargo.USUARIOMODIFICACION
                        };

                        await _contexto.EmbargoSuspension_MFM.AddAsync(embargoSuspension);
                        await _contexto.SaveChangesAsync();
                    }

                    // On a first desembargo, every NovPeriodica_MFM row with CODORIGEN 2 whose
                    // DETORIGEN is this embargo is set to "H" and closed.
                    if (aplicaDesembargo)
                    {
                        // Actualizar las novedades del embargo de modo que pasen a estado "H"
                        var novPeriodicaLista = _contexto.NovPeriodica_MFM
                            .Where(x => x.CODORIGEN == 2 && x.DETORIGEN == embargoExistente.CODEMBARGO);

                        foreach (var novedad in novPeriodicaLista)
                        {
                            novedad.ESTADO = "H";
                            // FECHAFINAL is the last day of the month before the desembargo month.
                            // A FECHADESEMBARGO of 15 March becomes 1 March minus one day, the
                            // last day of February. Value is safe here because aplicaDesembargo
                            // requires HasValue.
                            novedad.FECHAFINAL = new DateTime(embargo.FECHADESEMBARGO.Value.Year, embargo.FECHADESEMBARGO.Value.Month, 1).AddDays(-1);

                            // Each novedad is saved separately as the query is enumerated.
                            await _contexto.SaveChangesAsync();
                        }
                    }
                }

                // Commit the transaction
                await transaccion.CommitAsync();
            }
        }

        /// <summary>
        /// Elimina un embargo de la base de datos.
        /// </summary>
        /// <param name="codEmbargo">El ID del embargo a eliminar.</param>
        public async Task EliminarEmbargoAsync(decimal codEmbargo)
        {
            // Deletes children before the parent, all in one transaction: pending novedades, the
            // aplica row, document observations, documents, suspension logs, and then the embargo.
            // A missing code deletes nothing.
            using (IDbContextTransaction transaccion = await _contexto.Database.BeginTransactionAsync())
            {
                var embargoEliminar = await _contexto.Embargo_MFM.
                    FirstOrDefaultAsync(x =>
                        x.CODEMBARGO == codEmbargo);

                if (embargoEliminar != null)
                {
                    // Eliminar la informacion pendiente de liquidar.
                    var novPeriodicaLista = await _contexto.NovPeriodica_MFM
                        .Where(x =>
                            x.DETORIGEN == embargoEliminar.CODEMBARGO &&
                            x.CODORIGEN == 2 &&
                            x.ESTADO == "R"
                        ).ToListAsync();

                    foreach (var novedad in novPeriodicaLista)
                    {
                        _contexto.NovPeriodica_MFM.Remove(novedad);
                        await _contexto.SaveChangesAsync();
                    }

                    // Eliminar la informacion de aplicacion de novedades del embargo
                    var embargoAplica = await _contexto.EmbargoAplica_MFM.
                        FirstOrDefaultAsync(x =>
                            x.CODEMBARGO == codEmbargo);

                    if (embargoAplica != null)
                    {
                        _contexto.EmbargoAplica_MFM.Remove(embargoAplica);
                        await _contexto.SaveChangesAsync();
                    }

                    // Eliminar las observaciones de los documentos del embargo
                    var documentosObservacion = _contexto.DocumentoEmbargoObs_MFM
                        .Where(x =>
                            x.CODEMBARGO == codEmbargo);

                    if (documentosObservacion != null)
                    {
                        // RemoveRange enumerates the query and marks each matching row for
                        // deletion, and a single save then deletes them.
                        _contexto.DocumentoEmbargoObs_MFM.RemoveRange(documentosObservacion);
                        await _contexto.SaveChangesAsync();
                    }

                    // Eliminar los documentos del embargo
                    var documentos = _contexto.DocumentoEmbargo_MFM
                        .Where(x =>
                            x.CODEMBARGO == codEmbargo);

                    if (documentos != null)
                    {
                        _contexto.DocumentoEmbargo_MFM.RemoveRange(documentos);
                        await _contexto.SaveChangesAsync();
                    }

                    // Eliminar los logs de suspension de embargo
                    var embargoSuspension = _contexto.EmbargoSuspension_MFM
                        .Where(x =>
                            x.CODEMBARGO == codEmbargo);

                    if (embargoSuspension != null)
                    {
                        _contexto.EmbargoSuspension_MFM.RemoveRange(embargoSuspension);
                        await _contexto.SaveChangesAsync();
                    }

                    // Se registra la fecha de la ultima eliminacion en tabla Afiliado_MFM para mostrar el 
                    // mensaje de created novedades en la novedad de concepto 502.
                    var afiliado = await _contexto.Afiliado_MFM
                        .FirstOrDefaultAsync(x =>
                            x.CODAFILIADO == embargoEliminar.CODAFILIADO);

                    if (afiliado != null)
                    {
                        afiliado.FECHANOVEMBARGOELIMINADA = DateTime.Now;
                        await _contexto.SaveChangesAsync();
                    }

                    // Eliminar el embargo
                    _contexto.Embargo_MFM.Remove(embargoEliminar);
                    await _contexto.SaveChangesAsync();
                }

                // Commit the transaction
                await transaccion.CommitAsync();
            }
        }
        #endregion

        #region DocumentoEmbargoBD

        /// <summary>
        /// Next document CONSECUTIVO within one embargo: no documents give 1, and a maximum of 3
        /// gives 4. Nothing is inserted here.
        /// </summary>
        public async Task<decimal> ObtenerConsecutivoDocumentoEmbargo(decimal codEmbargo)
        {
            decimal consecutivo = 0;
            bool consulta = await _contexto.DocumentoEmbargo_MFM
                .Where(x => x.CODEMBARGO == codEmbargo)
                .AnyAsync();

            if (consulta)
                consecutivo = await _contexto.DocumentoEmbargo_MFM.Where(x => x.CODEMBARGO == codEmbargo).MaxAsync(x => x.CONSECUTIVO);

            return ++consecutivo;
        }

        /// <summary>
        /// Saves immediately with no transaction. The CONSECUTIVO already on the model is used as
        /// given.
        /// </summary>
        public async Task InsertarDocumentoEmbargo(DocumentoEmbargo_MFM modelo)
        {
            await _contexto.DocumentoEmbargo_MFM.AddAsync(modelo);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Deletes one document, identified by embargo and CONSECUTIVO, after first deleting its
        /// observations with the same pair. A missing document deletes nothing.
        /// </summary>
        public async Task EliminarDocumentoEmbargo(decimal codEmbargo, decimal consecutivo)
        {
            // Start a transaction to ensure both saves happen in a single transaction
            using (IDbContextTransaction transaccion = await _contexto.Database.BeginTransactionAsync())
            {
                var documentoEmbargo = await _contexto.DocumentoEmbargo_MFM
                    .FirstOrDefaultAsync(x =>
                        x.CODEMBARGO == codEmbargo &&
                        x.CONSECUTIVO == consecutivo);

                if (documentoEmbargo != null)
                {
                    // Eliminar la informacion de las observaciones del documento
                    var documentosObservacion = _contexto.DocumentoEmbargoObs_MFM
                        .Where(x =>
                            x.CODEMBARGO == codEmbargo &&
                            x.CONSECUTIVO == consecutivo);

                    if (documentosObservacion != null)
                    {
                        _contexto.DocumentoEmbargoObs_MFM.RemoveRange(documentosObservacion);
                        await _contexto.SaveChangesAsync();
                    }

                    // Eliminar el documento
                    _contexto.DocumentoEmbargo_MFM.Remove(documentoEmbargo);
                    await _contexto.SaveChangesAsync();
                }

                // Commit the transaction
                await transaccion.CommitAsync();
            }
        }

        /// <summary>
        /// Inner join with TipoDocumentoEmbargo_MFM, so documents whose type code has no match are
        /// left out. Each item carries the TIPODOCUMENTOEMBARGO column of its type.
        /// </summary>
        public async Task<List<DocumentoEmbargoItem_M>> CargarDocumentoEmbargoLista(decimal codEmbargo)
        {
            // Busqueda en la tabla DocumentoEmbargo_MFM por CODEMBARGO
            var consulta = _contexto.DocumentoEmbargo_MFM
                .Join(
                    _contexto.TipoDocumentoEmbargo_MFM,
                    de => de.CODTIPODOCUMENTOEMBARGO,
                    td => td.CODTIPODOCUMENTOEMBARGO,
                    (de, td) => new { de, td })
                .Where(x =>
                        x.de.CODEMBARGO == codEmbargo)
                .Select(x => new DocumentoEmbargoItem_M
                {
                    DocumentoEmbargo = x.de,
                    TipoDocumentoEmbargo = x.td.TIPODOCUMENTOEMBARGO
                });

            return await consulta.ToListAsync();
        }

        /// <summary>
        /// Lists CODORIGEN 2 novedades of embargos that have a document of the given type. The
        /// document's number must either equal numeroDocumento or be blank, and a blank number
        /// matches any requested number.
        /// </summary>
        public async Task<IEnumerable<EmbargoNovedad_M>> CargarEmbargoDetalle(decimal codTipoDocumento, string numeroDocumento)
        {
            // Busqueda en la tabla DocumentoEmbargo_MFM por CODTIPODOCUMENTO y NUMERODOCUMENTO
            var consulta = _contexto.DocumentoEmbargo_MFM
                .Join(
                    _contexto.NovPeriodica_MFM,
                    de => (decimal?)de.CODEMBARGO,
                    np => np.DETORIGEN,
                    (de, np) => new { de, np })
                .Join(
                    _contexto.Embargo_MFM,
                    denp => denp.de.CODEMBARGO,
                    e => e.CODEMBARGO,
                    (denp, e) => new { denp.de, denp.np, e })
                .Join(
                    _contexto.Factor_MFM,
                    denpe => denpe.np.CODFACTOR,
                    f => f.CODFACTOR,
                    (denpe, f) => new { denpe.de, denpe.np, denpe.e, f })
                .Where(x => x.np.CODORIGEN == 2)
                .Select(x => new
                {
                    CodTipoDocumento = x.de.CodTipoDocumento,
                    NumeroDocumento = x.de.NumeroDocumento,
                    TipoDocumento = x.np.TipoDocumento,
                    CodEmbargo = x.e.CODEMBARGO,
                    Embargo = x.e,
                    NovPeriodica = x.np,
                    Factor = x.f
                })
                .Where(x =>
                    (x.CodTipoDocumento == codTipoDocumento && x.NumeroDocumento == numeroDocumento) ||
                    (x.CodTipoDocumento == codTipoDocumento && (x.NumeroDocumento == null || x.NumeroDocumento == "")));

            // The filtered join is materialized here; the grouping below runs in memory.
            var lista = await consulta.ToListAsync();

            // Agrupar y mapear resultado final
            var resultado = lista
                .GroupBy(x => new { x.CodTipoDocumento, x.NumeroDocumento, x.CodEmbargo })
                .Select(x => new EmbargoNovedad_M
                {
                    TipoDocumento = x.FirstOrDefault().TipoDocumento,
                    CodTipoDocumento = x.Key.CodTipoDocumento,
                    NumeroDocumento = x.Key.NumeroDocumento,
                    Embargo = x.FirstOrDefault().Embargo,
                    NovPeriodicaLista = x.Select(y => y.NovPeriodica),
                    FactorLista = x.Select(y => y.Factor),
                });

            // The grouped sequence is deferred LINQ to Objects, evaluated each time the caller
            // enumerates it. TipoDocumento comes from the novedad of each group's first row.
            return resultado;
        }

        /// <summary>
        /// Returns every PrestacionEconomica_MPE joined to an information row with exactly this
        /// document type and number. An empty list means no match.
        /// </summary>
        public async Task<IEnumerable<PrestacionEconomica_MPE>> CargarPrestacionEconomicaLista(decimal codTipoDocumento, string numeroDocumento)
        {
            // Busqueda en la tabla PrestacionInformacion_MPE por CODTIPODOCUMENTO y NUMDOCUMENTO
            var consulta = _contexto.PrestacionInformacion_MPE
                .Join(
                    _contexto.PrestacionEconomica_MPE,
                    pi => pi.CODPRESTACIONECONOMICA,
                    pe => pe.CODPRESTACIONECONOMICA,
                    (pi, pe) => new { pi, pe })
                .Where(instance =>
                    instance.pi.CODTIPODOCUMENTO == codTipoDocumento &&
                    instance.pi.NUMDOCUMENTO == numeroDocumento)
                .Select(instance => instance.pe);

            var resultado = await consulta.ToListAsync();

            return resultado;
        }
        #endregion
        #region "DocumentoEmbargoObs"

        /// <summary>
        /// Returns the observations of one document (embargo plus CONSECUTIVO), or an empty list.
        /// </summary>
        public async Task<List<DocumentoEmbargoObs_MFM>> SeleccionarDocumentoEmbargoObsLista(decimal codEmbargo, decimal consecutivo)
        {
            // Busqueda en la tabla DocumentoEmbargoObs_MFM por CODEMBARGO y CONSECUTIVO
            var consulta = _contexto.DocumentoEmbargoObs_MFM
                .Where(x =>
                        x.CODEMBARGO == codEmbargo &&
                        x.CONSECUTIVO == consecutivo);

            return await consulta.ToListAsync();
        }

        /// <summary>
        /// Appends an observation to one document. CODOBSERVACION continues per document: none
        /// gives 1, and a maximum of 5 gives 6.
        /// </summary>
        public async Task InsertarDocumentoEmbargoObs(decimal codEmbargo, decimal consecutivo, string observacion)
        {
            bool consulta = await _contexto.DocumentoEmbargoObs_MFM
                                   .Where(x =>
                                       x.CODEMBARGO == codEmbargo &&
                                       x.CONSECUTIVO == consecutivo)
                                   .AnyAsync();
            decimal consecutivoObservacion = 0;

            if (consulta)
                consecutivoObservacion = await _contexto.DocumentoEmbargoObs_MFM
                                .Where(x =>
                                    x.CODEMBARGO == codEmbargo &&
                                    x.CONSECUTIVO == consecutivo)
                                .MaxAsync(x => x.CODOBSERVACION);

            // The date comes from the local clock and the user from Motor.Usuario, not from the
            // caller.
            var modelo = new DocumentoEmbargoObs_MFM()
            {
                CODEMBARGO = codEmbargo,
                CONSECUTIVO = consecutivo,
                CODOBSERVACION = ++consecutivoObservacion,
                OBSERVACION = observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            // Saved immediately, outside any transaction.
            await _contexto.DocumentoEmbargoObs_MFM.AddAsync(modelo);
            await _contexto.SaveChangesAsync();
        }
        #endregion
    }
}
