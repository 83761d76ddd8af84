/*
 * Provides Entity Framework data access for embargo records and the rows that hang off them: the
 * "applies to" flags row, the suspension history, attached documents with their observations, and
 * periodic novelties linked by CODORIGEN 2 with DETORIGEN equal to the embargo code. Creating and
 * editing first run ValidarNumeroOficioYProceso outside any transaction, then write the embargo,
 * its flags row and any suspension entry inside one transaction that commits only at the end.
 * Codes, consecutives and observation numbers are all taken as the current maximum plus one, or 1
 * when none exist. Deletion removes dependent rows before the embargo itself so the embargo row
 * goes last. Every method works through the single context created in the constructor, so entities
 * loaded by one call stay tracked for later calls on the same instance.
 */
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using EmbargoAplica_MFM = FendaNo.Modelo.FM.EmbargoAplica_MFM;
using EmbargoEditar = FendaNo.Modelo.FM.EmbargoEditar;
using Embargo_MFM = FendaNo.Modelo.FM.Embargo_MFM;
using NovedadVinculacionPension_MFM = FendaNo.Modelo.FM.NovedadVinculacionPension_MFM;
using EmbargoSuspension_MFM = FendaNo.Modelo.FM.EmbargoSuspension_MFM;

namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Data layer over FMContexto; besides the context it uses the base class's Motor for the
    /// current user (Motor.Certificado.Usuario) and for formatting numbers into raw SQL.
    /// </summary>
    public class EmbargoBD : BaseBD
    {
        private readonly FMContexto _contexto;
        public EmbargoBD(Motor MotorBD) : base(MotorBD)
        {
            // Uses the inherited Motor rather than the constructor parameter; this works because
            // the base constructor has already run by this point.
            _contexto = new FMContexto(Motor);
        }

        /// <summary>
        /// Each criterion is optional: a null numeric value or a null or empty UsuarioAsignado
        /// skips that condition. The Estado criterion keeps an embargo only if at least one of its
        /// linked periodic novelties has a pension-link row in that state. The whole expression is
        /// translated to one SQL query.
        /// </summary>
        public List<EmbargoFiltroItem> CargarFiltro(EmbargoFiltro filtro)
        {
            var lista = from e in _contexto.Embargo_MFM
                        join a in _contexto.Afiliado_MFM on e.CODAFILIADO equals a.CODAFILIADO
                        where
                        (!filtro.CodAfiliado.HasValue || a.CODAFILIADO == filtro.CodAfiliado.Value) &&
                        (!filtro.CodTercero.HasValue || e.CODTERCERO == filtro.CodTercero.Value) &&
                        (!filtro.CodJuzgado.HasValue || e.CODJUZGADO == filtro.CodJuzgado.Value) &&
                        (filtro.UsuarioAsignado == "" || filtro.UsuarioAsignado == null || e.USUARIOCONFIRMAR == filtro.UsuarioAsignado) &&
                        (!filtro.Estado.HasValue || (from np in _contexto.NovPeriodica_MFM
                                                     join nv in _contexto.NovedadVinculacionPension_MFM on np.CODNOVPERIODICA equals nv.CODNOVPERIODICA
                                                     where np.CODORIGEN == 2 && np.DETORIGEN == e.CODEMBARGO && nv.CODNOVEDADVINCULACIONESTADO == filtro.Estado.Value
                                                     select np).Any())

                        select new EmbargoFiltroItem
                        {
                            Embargo_MFM = e,
                            Afiliado_MFM = a
                        };

            // Caps the result at 200 rows; with no ordering, which 200 come back is up to the
            // database.
            return lista.Take(200).ToList();
        }

        /// <summary>
        /// Returns the new embargo code. The duplicate check runs before the transaction opens, so
        /// a conflict throws before anything is written.
        /// </summary>
        public decimal CrearEmbargo(Embargo_MFM embargo, EmbargoEditar embargoEditar)
        {
            ValidarNumeroOficioYProceso(embargo.CODAFILIADO, embargo.NUMEROOFICIO, embargo.PROCESO);

            using (DbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                // Counts as lifted only when both a non-blank desembargo number and a desembargo
                // date are present; either one alone leaves the state "R".
                bool embargoDesembargado = !string.IsNullOrWhiteSpace(embargo.NUMERODESEMBARGO) && embargo.FECHADESEMBARGO.HasValue;
                decimal codigo = 0;
                // An empty table starts the codes at 1; otherwise the code is the highest existing
                // plus one, so a maximum of 41 gives 42.
                if (!_contexto.Embargo_MFM.Any())
                    codigo = 1;
                else
                    codigo = _contexto.Embargo_MFM.Max(x => x.CODEMBARGO) + 1;

                embargo.CODEMBARGO = codigo;
                embargo.FECHACREACION = DateTime.Now;
                embargo.FECHAMODIFICACION = DateTime.Now;
                // Any ESTADO sent by the caller is overwritten here.
                embargo.ESTADO = embargoDesembargado ? "H" : "R";

                _contexto.Embargo_MFM.Add(embargo);
                // The embargo row is saved before the flags row that carries its code.
                _contexto.SaveChanges();

                // Each boolean from the edit model is stored as "S" or "N".
                EmbargoAplica_MFM ea = new EmbargoAplica_MFM
                {
                    CODEMBARGO = embargo.CODEMBARGO,
                    APLICACESANTIAS = embargoEditar.CesantiasAplica ? "S" : "N",
                    APLICAPENSIONES = embargoEditar.PensionesAplica ? "S" : "N",
                    APLICAINTCESANTIAS = embargoEditar.IntCesantiasAplica ? "S" : "N"
                };

                _contexto.EmbargoAplica_MFM.Add(ea);
                _contexto.SaveChanges();

                // A new embargo that starts suspended opens its suspension history at consecutive
                // 1 with action "A"; otherwise no history row is created.
                if (embargo.SUSPENSIONEMBARGO == "S")
                {
                    var es = new EmbargoSuspension_MFM
                    {
                        CODEMBARGO = embargo.CODEMBARGO,
                        CONSECUTIVO = 1,
                        ACCION = "A",
                        FECHA = DateTime.Now,
                        USUARIO = Motor.Certificado.Usuario
                    };

                    _contexto.EmbargoSuspension_MFM.Add(es);
                    _contexto.SaveChanges();
                }

                // If any step above throws, the transaction is disposed without Commit and every
                // SaveChanges in this block is rolled back.
                transaccion.Commit();
                return embargo.CODEMBARGO;
            }
        }

        /// <summary>
        /// Returns without checking when neither office number nor process is given, or when the
        /// affiliate code does not exist. Otherwise it compares against every embargo whose
        /// affiliate has the same document type and number, so other affiliate codes for the same
        /// person are included. A given office number and a non-empty process must both match for a
        /// conflict. Passing codEmbargo excludes the embargo being edited. Example: office 500 with
        /// no process throws if any embargo for that document has office 500.
        /// </summary>
        private void ValidarNumeroOficioYProceso(decimal codAfiliado, decimal? numeroOficio, string proceso, decimal? codEmbargo = null)
        {
            if (numeroOficio == null && string.IsNullOrWhiteSpace(proceso))
                return;

            var afiliado = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODAFILIADO == codAfiliado);

            if (afiliado == null)
                return;

            var query = from e in _contexto.Embargo_MFM
                        join a in _contexto.Afiliado_MFM on e.CODAFILIADO equals a.CODAFILIADO
                        where
                        (!numeroOficio.HasValue || e.NUMEROOFICIO == numeroOficio)
                        && ((proceso == null || proceso == "") || e.PROCESO == proceso)
                        && a.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO
                        && a.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO
                        && (!codEmbargo.HasValue || e.CODEMBARGO != codEmbargo)
                        select e;

            // The conflict is reported as an ApplicationException, which aborts CrearEmbargo or
            // EditarEmbargo before their transactions begin.
            if (query.FirstOrDefault() != null)
                throw new ApplicationException("Ya existe un embargo para esta persona con el mismo número de oficio o proceso");
        }

        /// <summary>
        /// Returns null when the code does not exist.
        /// </summary>
        public Embargo_MFM Seleccionar(decimal codEmbargo)
        {
            var embargo = _contexto.Embargo_MFM.FirstOrDefault(x => x.CODEMBARGO == codEmbargo);

            return embargo;
        }

        /// <summary>
        /// Returns null when the embargo has no flags row, which EditarEmbargo tolerates by
        /// creating one.
        /// </summary>
        public EmbargoAplica_MFM SeleccionarEmbargoAplica(decimal codEmbargo)
        {
            var embargo = _contexto.EmbargoAplica_MFM.FirstOrDefault(x => x.CODEMBARGO == codEmbargo);

            return embargo;
        }

        /// <summary>
        /// If the stored embargo is not found, nothing is changed and the empty transaction still
        /// commits.
        /// </summary>
        public void EditarEmbargo(Embargo_MFM embargo, EmbargoEditar embargoEditar)
        {
            ValidarNumeroOficioYProceso(embargo.CODAFILIADO, embargo.NUMEROOFICIO, embargo.PROCESO, embargo.CODEMBARGO);

            using (DbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                Embargo_MFM _EmbargoSeleccion;
                _EmbargoSeleccion = _contexto.Embargo_MFM.FirstOrDefault(x => x.CODEMBARGO == embargo.CODEMBARGO);

                if (_EmbargoSeleccion != null)
                {
                    // Both comparisons use the stored values before they are overwritten below.
                    bool suspensionEmbargoModificado = _EmbargoSeleccion.SUSPENSIONEMBARGO != embargo.SUSPENSIONEMBARGO;
                    // Detects only the transition from no desembargo number to one with a date, so
                    // saving an embargo that was already lifted does not close its novelties
                    // again.
                    bool embargoDesembargado = string.IsNullOrWhiteSpace(_EmbargoSeleccion.NUMERODESEMBARGO) &&
                        !string.IsNullOrWhiteSpace(embargo.NUMERODESEMBARGO) &&
                        embargo.FECHADESEMBARGO.HasValue;

                    // Fields are copied one by one; any not listed, such as CODAFILIADO and
                    // FECHACREACION, keep their stored values.
                    _EmbargoSeleccion.NUMEROOFICIO = embargo.NUMEROOFICIO;
                    _EmbargoSeleccion.PROCESO = embargo.PROCESO;
                    _EmbargoSeleccion.CODJUZGADO = embargo.CODJUZGADO;
                    _EmbargoSeleccion.CODEMBARGOTIPO = embargo.CODEMBARGOTIPO;
                    _EmbargoSeleccion.DEMANDANTETIPO = embargo.DEMANDANTETIPO;
                    _EmbargoSeleccion.NUMDOCDEMANDANTE = embargo.NUMDOCDEMANDANTE;
                    _EmbargoSeleccion.APELLIDOSDEMANDANTE = embargo.APELLIDOSDEMANDANTE;
                    _EmbargoSeleccion.NOMBRESDEMANDANTE = embargo.NOMBRESDEMANDANTE;
                    _EmbargoSeleccion.ESCUENTADEMANDANTE = embargo.ESCUENTADEMANDANTE;
                    _EmbargoSeleccion.CODBANCO = embargo.CODBANCO;
                    _EmbargoSeleccion.TIPOCUENTA = embargo.TIPOCUENTA;
                    _EmbargoSeleccion.NUMEROCUENTA = embargo.NUMEROCUENTA;
                    _EmbargoSeleccion.VALORTOTAL = embargo.VALORTOTAL;
                    _EmbargoSeleccion.VALORACUMULADO = embargo.VALORACUMULADO;
                    _EmbargoSeleccion.FECHAEMBARGO = embargo.FECHAEMBARGO;
                    _EmbargoSeleccion.FECHAOFICIO = embargo.FECHAOFICIO;
                    _EmbargoSeleccion.USUARIOMODIFICACION = embargo.USUARIOMODIFICACION;
                    _EmbargoSeleccion.FECHAMODIFICACION = DateTime.Now;
                    _EmbargoSeleccion.OBSERVACIONES = embargo.OBSERVACIONES;
                    _EmbargoSeleccion.NUMERODESEMBARGO = embargo.NUMERODESEMBARGO;
                    _EmbargoSeleccion.FECHADESEMBARGO = embargo.FECHADESEMBARGO;
                    _EmbargoSeleccion.FECHAOFICIODESEMBARGO = embargo.FECHAOFICIODESEMBARGO;
                    _EmbargoSeleccion.SUSPENSIONEMBARGO = embargo.SUSPENSIONEMBARGO;
                    _EmbargoSeleccion.FECHARECIBIDODESEMBARGO = embargo.FECHARECIBIDODESEMBARGO;
                    _EmbargoSeleccion.OBSERVACIONESADICIONALES = embargo.OBSERVACIONESADICIONALES;
                    _EmbargoSeleccion.VALORRETENIDO = embargo.VALORRETENIDO;
                    _EmbargoSeleccion.CODEMBARGOSUBTIPO = embargo.CODEMBARGOSUBTIPO;
                    _EmbargoSeleccion.NUMERORADICADO = embargo.NUMERORADICADO;
                    _EmbargoSeleccion.FECHARADICADO = embargo.FECHARADICADO;
                    _EmbargoSeleccion.CODCIUDAD = embargo.CODCIUDAD;
                    _EmbargoSeleccion.CODTERCERO = embargo.CODTERCERO;
                    // The caller's ESTADO is kept unless this save is the lifting transition,
                    // which forces "H".
                    _EmbargoSeleccion.ESTADO = embargoDesembargado ? "H" : embargo.ESTADO;
                    _EmbargoSeleccion.NUMERORECIBIDODESEMBARGO = embargo.NUMERORECIBIDODESEMBARGO;
                    _EmbargoSeleccion.USUARIOCONFIRMAR = embargo.USUARIOCONFIRMAR;

                    _contexto.SaveChanges();

                    // Updates the flags row if it exists or creates it if it is missing, so every
                    // edited embargo ends with one.
                    EmbargoAplica_MFM embargoAplica = _contexto.EmbargoAplica_MFM.FirstOrDefault(x => x.CODEMBARGO == embargo.CODEMBARGO);

                    if (embargoAplica != null)
                    {
                        embargoAplica.APLICACESANTIAS = embargoEditar.CesantiasAplica ? "S" : "N";
                        embargoAplica.APLICAPENSIONES = embargoEditar.PensionesAplica ? "S" : "N";
                        embargoAplica.APLICAINTCESANTIAS = embargoEditar.IntCesantiasAplica ? "S" : "N";
                        _contexto.SaveChanges();
                    }
                    else
                    {
                        EmbargoAplica_MFM ea = new EmbargoAplica_MFM
                        {
                            CODEMBARGO = embargo.CODEMBARGO,
                            APLICACESANTIAS = embargoEditar.CesantiasAplica ? "S" : "N",
                            APLICAPENSIONES = embargoEditar.PensionesAplica ? "S" : "N",
                            APLICAINTCESANTIAS = embargoEditar.IntCesantiasAplica ? "S" : "N"
                        };

                        _contexto.EmbargoAplica_MFM.Add(ea);
                        _contexto.SaveChanges();
                    }

                    // Appends to the suspension history only when the flag changed. The
                    // consecutive is the highest for this embargo plus one, so entries 1 to 3 give
                    // 4 and no entries give 1. The action is "A" when the flag is now "S",
                    // otherwise "R".
                    if (suspensionEmbargoModificado)
                    {
                        decimal consecutivo = 0;
                        if (_contexto.EmbargoSuspension_MFM.Any(x => x.CODEMBARGO == embargo.CODEMBARGO))
                        {
                            consecutivo = _contexto.EmbargoSuspension_MFM.Where(x => x.CODEMBARGO == embargo.CODEMBARGO).Max(x => x.CONSECUTIVO);
                        }

                        var es = new EmbargoSuspension_MFM
                        {
                            CODEMBARGO = embargo.CODEMBARGO,
                            CONSECUTIVO = ++consecutivo,
                            ACCION = embargo.SUSPENSIONEMBARGO == "S" ? "A" : "R",
                            FECHA = DateTime.Now,
                            USUARIO = Motor.Certificado.Usuario
                        };

                        _contexto.EmbargoSuspension_MFM.Add(es);
                        _contexto.SaveChanges();
                    }

                    if (embargoDesembargado)
                    {
                        // On lifting, every periodic novelty linked to this embargo is marked "H"
                        // and given an end date.
                        var novedadVinculacionPension_M = _contexto.NovPeriodica_MFM
                            .Where(x => x.CODORIGEN == 2 && x.DETORIGEN == embargo.CODEMBARGO).ToList();

                        foreach (var nvpm in novedadVinculacionPension_M)
                        {
                            nvpm.ESTADO = "H";
                            // The end date is the day before the first of the desembargo month.
                            // For example, a desembargo on day 15 of month 3 gives day 1 of month
                            // 3, then one day back lands on the last day of month 2.
                            nvpm.FECHAFINAL = new DateTime(embargo.FECHADESEMBARGO.Value.Year, embargo.FECHADESEMBARGO.Value.Month, 1).AddDays(-1);
                            // Saves after each novelty; all of these saves belong to the open
                            // transaction.
                            _contexto.SaveChanges();
                        }
                    }
                }

                transaccion.Commit();
            }
        }

        /// <summary>
        /// Does nothing when the embargo code does not exist. Otherwise all deletions and the
        /// affiliate update share one transaction.
        /// </summary>
        public void EliminarEmbargo(decimal codEmbargo)
        {
            var embargoEliminar = _contexto.Embargo_MFM.FirstOrDefault(x => x.CODEMBARGO == codEmbargo);
            if (embargoEliminar != null)
            {
                using (DbContextTransaction transaccion = _contexto.Database.BeginTransaction())
                {
                    // Removes only linked novelties in state "R"; linked novelties in any other
                    // state are left in place.
                    var nvpmLista = _contexto.NovPeriodica_MFM.Where(x => x.DETORIGEN == embargoEliminar.CODEMBARGO && x.CODORIGEN == 2
                        && x.ESTADO == "R").ToList();

                    foreach (var nvpm in nvpmLista)
                    {
                        _contexto.NovPeriodica_MFM.Remove(nvpm);
                        _contexto.SaveChanges();
                    }

                    EmbargoAplica_MFM ea = _contexto.EmbargoAplica_MFM.FirstOrDefault(x => x.CODEMBARGO == codEmbargo);
                    if (ea != null)
                    {
                        _contexto.EmbargoAplica_MFM.Remove(ea);
                        _contexto.SaveChanges();
                    }

                    // Observations are deleted before documents, and both before the embargo row
                    // at the end.
                    var doLista = _contexto.DocumentoEmbargoObs_MFM.Where(x => x.CODEMBARGO == codEmbargo);
                    if (doLista != null)
                    {
                        _contexto.DocumentoEmbargoObs_MFM.RemoveRange(doLista);
                        _contexto.SaveChanges();
                    }

                    var deLista = _contexto.DocumentoEmbargo_MFM.Where(x => x.CODEMBARGO == codEmbargo);
                    if (deLista != null)
                    {
                        _contexto.DocumentoEmbargo_MFM.RemoveRange(deLista);
                        _contexto.SaveChanges();
                    }

                    var esLista = _contexto.EmbargoSuspension_MFM.Where(x => x.CODEMBARGO == codEmbargo);
                    if (esLista != null)
                    {
                        _contexto.EmbargoSuspension_MFM.RemoveRange(esLista);
                        _contexto.SaveChanges();
                    }

                    // Stamps the affiliate with the time the embargo was deleted.
                    var afiliado = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODAFILIADO == embargoEliminar.CODAFILIADO);
                    if (afiliado != null)
                    {
                        afiliado.FECHANOVEMBARGOELIMINADA = DateTime.Now;
                        _contexto.SaveChanges();
                    }

                    // The embargo row is removed last, after every row that refers to its code.
                    _contexto.Embargo_MFM.Remove(embargoEliminar);
                    _contexto.SaveChanges();

                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Computes the next document consecutive for the embargo without reserving it: none gives
        /// 1, a maximum of 4 gives 5.
        /// </summary>
        public decimal ObtenerConsecutivoDocumentoEmbargo(decimal codEmbargo)
        {
            decimal consecutivo = 0;

            if (_contexto.DocumentoEmbargo_MFM.Any(x => x.CODEMBARGO == codEmbargo))
                consecutivo = _contexto.DocumentoEmbargo_MFM.Where(x => x.CODEMBARGO == codEmbargo).Max(x => x.CONSECUTIVO);

            return ++consecutivo;
        }

        /// <summary>
        /// Inserts the model as given, so the caller must set CODEMBARGO and CONSECUTIVO;
        /// ObtenerConsecutivoDocumentoEmbargo gives the next free consecutive.
        /// </summary>
        public void InsertarDocumentoEmbargo(DocumentoEmbargo_MFM modelo)
        {
            _contexto.DocumentoEmbargo_MFM.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Does nothing when the document is not found. Otherwise the document's observations and
        /// then the document are removed in one transaction.
        /// </summary>
        public void EliminarDocumentoEmbargo(decimal codEmbargo, decimal consecutivo)
        {
            var documentoEmbargoEliminar = _contexto.DocumentoEmbargo_MFM.FirstOrDefault(x => x.CODEMBARGO == codEmbargo && x.CONSECUTIVO == consecutivo);

            if (documentoEmbargoEliminar != null)
            {
                using (DbContextTransaction transaccion = _contexto.Database.BeginTransaction())
                {
                    var documentoEmbargoObsEliminar = _contexto.DocumentoEmbargoObs_MFM.Where(x => x.CODEMBARGO == codEmbargo && x.CONSECUTIVO == consecutivo);
                    if (documentoEmbargoObsEliminar != null)
                    {
                        _contexto.DocumentoEmbargoObs_MFM.RemoveRange(documentoEmbargoObsEliminar);
                        _contexto.SaveChanges();
                    }

                    _contexto.DocumentoEmbargo_MFM.Remove(documentoEmbargoEliminar);
                    _contexto.SaveChanges();

                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// The inner join on document type leaves out any document whose type code has no matching
        /// type row.
        /// </summary>
        public List<DocumentoEmbargoItem_M> CargarDocumentoEmbargoLista(decimal codEmbargo)
        {
            var lista = from de in _contexto.DocumentoEmbargo_MFM
                        join td in _contexto.TipoDocumentoEmbargo_MFM on de.CODTIPODOCUMENTOEMBARGO equals td.CODTIPODOCUMENTOEMBARGO
                        where de.CODEMBARGO == codEmbargo
                        select new DocumentoEmbargoItem_M
                        {
                            DocumentoEmbargo = de,
                            TipoDocumentoEmbargo = td.TIPODOCUMENTOEMBARGO
                        };

            return lista.ToList();
        }

        /// <summary>
        /// Observations are keyed by embargo and document consecutive, so this returns only those
        /// of one document.
        /// </summary>
        public List<DocumentoEmbargoObs_MFM> SeleccionarDocumentoEmbargoObsLista(decimal codEmbargo, decimal consecutivo)
        {
            var lista = _contexto.DocumentoEmbargoObs_MFM.Where(x => x.CODEMBARGO == codEmbargo && x.CONSECUTIVO == consecutivo);

            return lista.ToList();
        }

        /// <summary>
        /// Observation numbers are counted per embargo-and-document pair: the highest plus one, or
        /// 1 for the first. Each observation is stamped with the current time and user.
        /// </summary>
        public void InsertarDocumentoEmbargoObs(decimal codEmbargo, decimal consecutivo, string observacion)
        {
            decimal codigoObservacion = 0;

            if (_contexto.DocumentoEmbargoObs_MFM.Any(x => x.CODEMBARGO == codEmbargo && x.CONSECUTIVO == consecutivo))
                codigoObservacion = _contexto.DocumentoEmbargoObs_MFM.Where(x => x.CODEMBARGO == codEmbargo && x.CONSECUTIVO == consecutivo).Max(x => x.CODOBSERVACION);

            DocumentoEmbargoObs_MFM obs = new DocumentoEmbargoObs_MFM
            {
                CODEMBARGO = codEmbargo,
                CONSECUTIVO = consecutivo,
                CODOBSERVACION = ++codigoObservacion,
                OBSERVACION = observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario
            };

            _contexto.DocumentoEmbargoObs_MFM.Add(obs);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Embargos del afiliado con novedades sobre la vinculación de pensión dada, con el estado de esa novedad
        /// (PP PensionadoConsultaPrc.CargarConsultaEmbargos y ReportarEmbargo).
        /// </summary>
        public List<EvbeLio.PP.Modelo.PensionadoConsultaEmbargosItem_M> CargarParaConsultaPensionados(decimal numVinculacion)
        {
            // Inner joins return one row per linked novelty that has a pension-link row for this
            // vinculación, so an embargo can appear several times. The embargo type is a left
            // join, so TipoEmbargo is null when CODEMBARGOTIPO is null or unmatched. The decimal?
            // casts let the nullable columns join.
            var lista = from e in _contexto.Embargo_MFM
                        join a in _contexto.Afiliado_MFM on e.CODAFILIADO equals a.CODAFILIADO
                        join td in _contexto.TipoDocumento_MPP on a.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                        join np in _contexto.NovPeriodica_MFM on (decimal?)e.CODEMBARGO equals np.DETORIGEN
                        join nv in _contexto.NovedadVinculacionPension_MFM on np.CODNOVPERIODICA equals nv.CODNOVPERIODICA
                        join ne in _contexto.NovedadVinculacionEstado_MFM on nv.CODNOVEDADVINCULACIONESTADO equals ne.CODNOVEDADVINCULACIONESTADO
                        join et in _contexto.EmbargoTipo_MFM on e.CODEMBARGOTIPO equals (decimal?)et.CODEMBARGOTIPO into tipos
                        from et in tipos.DefaultIfEmpty()
                        where np.CODORIGEN == 2 && nv.NUMVINCULACIONPENSION == numVinculacion
                        select new EvbeLio.PP.Modelo.PensionadoConsultaEmbargosItem_M
                        {
                            CodEmbargo = e.CODEMBARGO,
                            TipoDocumento = td.TIPODOCUMENTO,
                            NumeroDocumento = a.NUMERODOCUMENTO,
                            Nombre1 = a.NOMBRE1,
                            Nombre2 = a.NOMBRE2,
                            Apellido1 = a.APELLIDO1,
                            Apellido2 = a.APELLIDO2,
                            OficioEmbargo = e.NUMEROOFICIO,
                            ExpedienteEmbargo = e.PROCESO,
                            TipoEmbargo = et.EMBARGOTIPO,
                            FechaEmbargo = e.FECHAEMBARGO,
                            CodNovedad = np.CODNOVPERIODICA,
                            CodEstado = nv.CODNOVEDADVINCULACIONESTADO,
                            Estado = ne.NOVEDADVINCULACIONESTADO,
                            UsuarioAsignado = e.USUARIOCONFIRMAR
                        };
            return lista.ToList();
        }

        /// <summary>
        /// Counts the distinct embargoes assigned to each listed user that have a linked novelty in
        /// codEstado. Users with no such embargo do not appear, and the results are ordered from
        /// fewest to most.
        /// </summary>
        public List<EmbargoReparto_M> ConsultarEmbargoReparto(List<string> usuarioLista, decimal codEstado)
        {
            var parametros = usuarioLista.Cast<object>().ToArray();

            // User names become numbered placeholders, so two users produce "IN ({0},{1})", and
            // SqlQuery binds parametros to them. The state code is written into the text through
            // Motor.Sql.Numero.
            var sqlReparto = @"SELECT E.USUARIOCONFIRMAR USUARIO, COUNT(DISTINCT E.CODEMBARGO) CANTIDAD
                FROM EMBARGO_TFM E
                INNER JOIN NOVPERIODICA_TFM NP ON NP.CODORIGEN = 2 AND E.CODEMBARGO = NP.DETORIGEN
                INNER JOIN NOVEDADVINCULACIONPENSION_TFM NV ON NP.CODNOVPERIODICA = NV.CODNOVPERIODICA
                WHERE NV.CODNOVEDADVINCULACIONESTADO = " + Motor.Sql.Numero(codEstado) + @"
                AND E.USUARIOCONFIRMAR IN (" + string.Join(",", parametros.Select((x, i) => "{" + i + "}")) + @")
                GROUP BY E.USUARIOCONFIRMAR
                ORDER BY COUNT(DISTINCT E.CODEMBARGO)";

            return _contexto.Database.SqlQuery<EmbargoReparto_M>(sqlReparto, parametros).ToList();
        }

        /// <summary>
        /// Assigns the confirming user and moves that embargo's linked pension-link rows from state
        /// 1 to state 2, all in one transaction. The state move runs even when the embargo code is
        /// not found.
        /// </summary>
        public void ActualizarEmbargoUsuarioConfirmar(decimal codEmbargo, string usuario)
        {
            using (DbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                var embargo = _contexto.Embargo_MFM.FirstOrDefault(x => x.CODEMBARGO == codEmbargo);
                if (embargo != null)
                {
                    embargo.USUARIOCONFIRMAR = usuario;
                    _contexto.SaveChanges();
                }

                var novedadVinculacionPensionLista = (from np in _contexto.NovPeriodica_MFM
                                                      join nv in _contexto.NovedadVinculacionPension_MFM on np.CODNOVPERIODICA equals nv.CODNOVPERIODICA
                                                      where
                                                      np.CODORIGEN == 2 &&
                                                      np.DETORIGEN == codEmbargo &&
                                                      nv.CODNOVEDADVINCULACIONESTADO == 1
                                                      select nv).ToList();

                foreach (var nvpm in novedadVinculacionPensionLista ?? new List<NovedadVinculacionPension_MFM>())
                {
                    // Looks up each row again by its two-part key (novelty code plus vinculación
                    // number) and updates that tracked instance.
                    var novedadVinculacionPension = _contexto.NovedadVinculacionPension_MFM.FirstOrDefault(x => x.CODNOVPERIODICA == nvpm.CODNOVPERIODICA && x.NUMVINCULACIONPENSION == nvpm.NUMVINCULACIONPENSION);
                    novedadVinculacionPension.CODNOVEDADVINCULACIONESTADO = 2;

                    _contexto.SaveChanges();
                }

                transaccion.Commit();
            }
        }

        /// <summary>
        /// Inserts each item only if no row with the same novelty code and vinculación number
        /// exists. Because each insert is saved immediately, a repeated pair later in the list is
        /// also skipped. There is no transaction, so a failure partway leaves the earlier inserts
        /// saved.
        /// </summary>
        public void GuardarTrasladoEmbargoPension(List<NovedadVinculacionPension_MFM> listaNovedades)
        {
            foreach (var item in listaNovedades)
            {
                var nv = _contexto.NovedadVinculacionPension_MFM.FirstOrDefault(x => x.CODNOVPERIODICA == item.CODNOVPERIODICA && x.NUMVINCULACIONPENSION == item.NUMVINCULACIONPENSION);
                if (nv == null)
                {
                    _contexto.NovedadVinculacionPension_MFM.Add(item);
                    _contexto.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Novedades de embargo asociadas a la vinculación de pensión dada (PE PasoANominaPensionadoPrc,
        /// que las copia a la nueva vinculación del pensionado).
        /// </summary>
        public List<NovedadVinculacionPension_MFM> ObtenerNovedadesVinculacionPension(decimal numVinculacionPension)
        {
            // Returns every pension-link row for the vinculación, whatever its state.
            return _contexto.NovedadVinculacionPension_MFM.Where(x => x.NUMVINCULACIONPENSION == numVinculacionPension).ToList();
        }

        /// <summary>
        /// Novedades periódicas de embargo (origen 2) del afiliado con el documento dado que aún no están
        /// asociadas a la vinculación del pensionado (PE PasoANominaPensionadoPrc.QueryNovedadVinculacionPensionLista).
        /// </summary>
        public List<FendaNo.Modelo.FM.NovPeriodica_MFM> CargarNovEmbargoParaAsociarAPensionadoLista(decimal codTipoDocumento, string numeroDocumento, decimal numVinculacionPensionado)
        {
            // Matches the person by document type and number rather than affiliate code. The NOT
            // EXISTS subquery drops novelties already linked to numVinculacionPensionado, and a
            // novelty can repeat only if several embargoes share its DETORIGEN.
            return (from e in _contexto.Embargo_MFM
                    join a in _contexto.Afiliado_MFM on e.CODAFILIADO equals a.CODAFILIADO
                    join np in _contexto.NovPeriodica_MFM on (decimal?)e.CODEMBARGO equals np.DETORIGEN
                    where np.CODORIGEN == 2 && a.CODTIPODOCUMENTO == codTipoDocumento && a.NUMERODOCUMENTO == numeroDocumento
                          && !_contexto.NovedadVinculacionPension_MFM.Any(nv => nv.CODNOVPERIODICA == np.CODNOVPERIODICA && nv.NUMVINCULACIONPENSION == numVinculacionPensionado)
                    select np).ToList();
        }
    }
}
