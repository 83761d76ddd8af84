/*
 * Reads and writes court-ruling (fallo) records and the rows around them: process steps, user
 * assignments, documents and their criteria, observations and liquidation figures. Almost every
 * query runs on the shared PEContexto. Employment history and adjustment factors come from a
 * per-call PEParticularContexto built from a connection string, and the least-loaded user is
 * picked by a raw SQL query through Dapper. TransaccionSiguientePaso moves a fallo to its next
 * step. It opens a transaction, then runs the private helpers in a fixed order and commits. Most
 * helpers call SaveChanges themselves, so outside a transaction each one persists on its own. New
 * keys come from ObtenerConsecutivo or a max-plus-one lookup, and audit fields are stamped with
 * Motor.Usuario and DateTime.Now.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class FalloBD : BaseBD
    {
        /// <summary>
        /// Context that every EF query in this class uses. The only exceptions are the two methods
        /// that open a PEParticularContexto and the Dapper lookup in ObtenerUsuarioAsignar.
        /// </summary>
        private readonly PEContexto _contexto;
        private readonly AHContexto _contextoAH;
        private readonly FMContexto _FMContexto;
        /// <summary>
        /// All contexts are taken from the motor, so this class shares their instances and change
        /// trackers with any other code using the same motor. The base class keeps the motor, whose
        /// Usuario, Settings and CadenaConexionFM are used below.
        /// </summary>
        public FalloBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _contextoAH = motor.AHContexto;
            _FMContexto = motor.FMContexto;
        }

        /// <summary>
        /// Both codes must match. The result is null when no alias row has that pair.
        /// </summary>
        public async Task<AliasNumeroDet_MFM> SeleccionarAliasNumero(string codAliasNumero, string codEntrada)
        {
            return await _contexto.AliasNumeroDet_MFM.FirstOrDefaultAsync(x => (x.CODALIASNUMERO == codAliasNumero) && (x.CODENTRADA == codEntrada));
        }

        /// <summary>
        /// Most update methods below fetch through this, change properties on the returned entity
        /// and then call SaveChanges, so they rely on the context tracking the row it returns. The
        /// result is null when no fallo has that CODPRESTACION.
        /// </summary>
        public Fallo_MPE SeleccionarFallo(decimal codFallo)
        {
            return _contexto.Fallo_MPE.Where(x => x.CODPRESTACION == codFallo).FirstOrDefault();
        }

        /// <summary>
        /// The wrapper is always returned, even when nothing matches, and then Observaciones is an
        /// empty list. The projection and ordering run in the database. Descending order on
        /// CODFALLODOCUMENTOOBS puts the most recently numbered observation first, because
        /// InsertarObservaciones hands out increasing codes.
        /// </summary>
        public async Task<FalloDocumentoObservacion> CargarObservaciones(decimal codFallo, decimal codTipoDocumento)
        {
            var item = new FendaNo.Modelo.PE.FalloDocumentoObservacion() { CodPrestacion = codFallo, CodTipoDocumento = codTipoDocumento };
            var data = _contexto.FalloDocumentoObs_MPE.Where(o => o.CODPRESTACION == item.CodPrestacion
            && o.CODTIPODOCUMENTO == item.CodTipoDocumento
            )
                .Select(o => new Modelo.PE.ObservacionDocumentoFallo()
                {
                    CodFalloDocObs = o.CODFALLODOCUMENTOOBS,
                    CodPrestacion = o.CODPRESTACION,
                    CodTipoDocumento = o.CODTIPODOCUMENTO,
                    Observacion = o.OBSERVACIONES,
                    Fecha = o.FECHA,
                    Usuario = o.USUARIO
                })
                .OrderByDescending(x => x.CodFalloDocObs);
            item.Observaciones = await data.ToListAsync();
            return item;
        }


        /// <summary>
        /// Yields the next observation key as the current maximum plus one. The AnyAsync check
        /// avoids running MaxAsync over an empty table, which has no maximum. An empty table gives
        /// 0 + 1 = 1, and a maximum of 41 gives 42.
        /// </summary>
        private async Task<decimal> ObtenerConsecutivoObservacion()
        {
            decimal consecutivo = 0;
            var cantCampo = await _contexto.FalloDocumentoObs_MPE.AnyAsync();
            if (cantCampo)
            {
                consecutivo = await _contexto.FalloDocumentoObs_MPE.MaxAsync(x => x.CODFALLODOCUMENTOOBS);
            }

            return consecutivo + 1;
        }

        /// <summary>
        /// The key, date and user come from this method, not from the caller's model. Only
        /// CodPrestacion, CodTipoDocumento and Observacion are taken from the model. The row is
        /// saved at once.
        /// </summary>
        public async Task InsertarObservaciones(ObservacionDocumentoFallo modelo)
        {
            var observacion = new FalloDocumentoObs_MPE()
            {
                CODFALLODOCUMENTOOBS = await ObtenerConsecutivoObservacion(),
                CODPRESTACION = modelo.CodPrestacion,
                CODTIPODOCUMENTO = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };
            await _contexto.FalloDocumentoObs_MPE.AddAsync(observacion);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Only CODEMPLEADO changes. The fallo is found by modelo.CodPrestacion, and the other
        /// fields of the model are ignored.
        /// </summary>
        public async Task GuardarDocente(FalloInfo_M modelo)
        {
            Fallo_MPE fallo = this.SeleccionarFallo(modelo.CodPrestacion);
            fallo.CODEMPLEADO = modelo.CodEmpleado;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Links the fallo to an economic benefit through CODPRESTACIONREF. ObtenerFechaNURF and
        /// the filter views later follow this value.
        /// </summary>
        public async Task GuardarPrestacion(decimal codFallo, decimal codPrestacion)
        {
            Fallo_MPE fallo = this.SeleccionarFallo(codFallo);
            fallo.CODPRESTACIONREF = codPrestacion;
            await _contexto.SaveChangesAsync();
        }

        public async Task<List<Anticipo>> CargarCesantiasEmpleado(decimal codEmpleado)
        {
            // "C" (cesantías) requests: the kept model has no Anticipo view; the severance types are the Cesantias* of EnumTipoPrestacion.
            var tiposCesantias = Enum.GetValues(typeof(EnumTipoPrestacion)).Cast<EnumTipoPrestacion>()
                .Where(x => x.ToString().StartsWith("Cesantias")).Select(x => (decimal)x).ToList();
            // tiposCesantias is an in-memory list, so Contains is translated into an IN condition
            // on CODTIPOPRESTACION. Only rows of this employee whose type is in that list come
            // back.
            var lista = await _contexto.PrestacionEconomica_MPE
                .Where(x => x.CODEMPLEADO == codEmpleado && tiposCesantias.Contains(x.CODTIPOPRESTACION))
                .ToListAsync();
            // Each Anticipo carries only the raw PrestacionEconomica_MPE row.
            // ObtenerCodEntidadEmpleado reads CODENTIDAD through it.
            return lista.Select(x => new Anticipo { PrestacionEconomica_MPE = x }).ToList();
        }

        /// <summary>
        /// Builds the liquidation screen model from three sources: the saved FalloLiquidacion_MPE
        /// row for the fallo, the employee's latest employment detail from the particular database,
        /// and the adjustment factor for the year of FechaPagoPres. When none of them has data, the
        /// model keeps its default values.
        /// </summary>
        public async Task<FalloLiquidacionViewModel> CargarDatosLiquidacion(decimal codEmpleado, decimal codFallo, string cadenaConexion)
        {
            var model = new FalloLiquidacionViewModel();
            // The particular context is created for this call only and disposed when the using
            // block ends. All reads from it must stay inside the block.
            using (var contextoParticular = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
            {
                var data = _contexto.FalloLiquidacion_MPE.Where(x => x.CODPRESTACION == codFallo).FirstOrDefault();
                // Rows whose FECHAINI holds the default value are skipped. Of the rest, the one
                // with the latest FECHAFIN counts as the current employment.
                var vinculacionDet = await contextoParticular.VinculacionDet_MPP
                    .Where(x => x.CODEMPLEADO == codEmpleado && x.FECHAINI != default)
                    .OrderByDescending(x => x.FECHAFIN).FirstOrDefaultAsync();
                // With no saved liquidation, every field copied below keeps its default.
                // UltimoSalario can then still be filled from the employment detail.
                if (data != null)
                {
                    model.CodFalloLiquidacion = data.CODFALLOLIQUIDACION;
                    model.CodPrestacion = data.CODPRESTACION;
                    model.DiasMora = data.DIASMORA;
                    model.FechaLiqMora = data.FECHALIQMORA;
                    model.TotalCapital = data.TOTALCAPITAL;
                    model.FechaFallecimiento = data.FECHAFALLECIMIENTO;
                    model.FactorSalarial = data.FACTORSALARIAL;
                    model.ValorFacSalarial = data.VALORFACSALARIAL;
                    model.FechaIniMora = data.FECHAINIMORA;
                    model.FechaDisJuez = data.FECHADISJUEZ;
                    model.TotalIndexacion = data.TOTALINDEXACION;
                    model.PorcenCostas = data.PORCENCOSTAS;
                    model.ValorCostas = data.VALORCOSTAS;
                    model.ObservacionCostas = data.OBSERVACIONCOSTAS;
                    model.TieneCostas = data.TIENECOSTAS;
                    model.TotalCostas = data.TOTALCOSTAS;
                    model.FechaDtf = data.FECHADTF;
                    model.ValorDtf3 = data.VALORDTF3;
                    model.Solicumplimiento = data.SOLICUMPLIMIENTO;
                    model.ValorDtf10 = data.VALORDTF10;
                    model.FechaPagoDtf = data.FECHAPAGODTF;
                    model.TotalDtf = data.TOTALDTF;
                    model.PorcenIbc = data.PORCENIBC;
                    model.InteresCorriente = data.INTERESCORRIENTE;
                    model.TotalIbc = data.TOTALIBC;
                    model.TotalLiquidacion = data.TOTALLIQUIDACION;
                    model.FechaLiquidacion = data.FECHALIQUIDACION;
                    model.ValorDTF = data.VALORDTF;
                    model.FechaFinMora = data.FECHAFINMORA;
                    model.FechaNotificacion = data.FECHANOTIFICACION;
                    model.FechaPagoPres = data.FECHAPAGOPRES;
                    model.UltimoSalario = data.ULTIMOSALARIO;
                    model.CodIdentificadorPP = data.CODIDENTIFICADORPP;
                    model.ValorPagoPP = data.VALORPAGOPP;
                    model.NumCesantiaPP = data.NUMCESANTIAPP;
                    model.FechaPagoPP = data.FECHAPAGOPP;
                    model.ObservacionPP = data.OBSERVACIONPP;
                    model.FechaCesantiaPP = data.FECHACESANTIAPP;
                }
                if (vinculacionDet != null)
                {
                    // A saved salary takes priority, and BASICO is used only when UltimoSalario
                    // has no value. With a saved null and BASICO 2,000,000, the model shows
                    // 2,000,000. FechaRetiroDoc is always taken from the employment detail.
                    model.UltimoSalario = model.UltimoSalario.HasValue ? model.UltimoSalario : vinculacionDet.BASICO;
                    model.FechaRetiroDoc = vinculacionDet.FECHAFIN;
                }
                // ipc

                if (model.FechaPagoPres != null)
                {
                    // ObtenerIpc opens its own particular context with the same connection string.
                    // Only the year of the payment date is used, so any day within one year gives
                    // the same factor.
                    model.PorcentajeIPCInicio = await ObtenerIpc(model.FechaPagoPres.Value, cadenaConexion);
                }
            }
            return model;
        }

        /// <summary>
        /// Expects the employee to have at least one cesantías request. The entity comes from
        /// whichever matching row the database returns first, since no order is applied.
        /// </summary>
        public async Task<decimal> ObtenerCodEntidadEmpleado(decimal codEmpleado)
        {
            var vinculacionDet = await this.CargarCesantiasEmpleado(codEmpleado);
            var codEntidad = vinculacionDet.FirstOrDefault().PrestacionEconomica_MPE.CODENTIDAD;
            return codEntidad;
        }
        /// <summary>
        /// Reads FACTOR from the row of adjustment table 1 whose PERIODO equals the year of
        /// periodo; a date in the middle of 2021 looks up PERIODO 2021. The method contains no
        /// await, so the query runs synchronously and a completed task is returned. A row for that
        /// year must exist.
        /// </summary>
        public async Task<decimal> ObtenerIpc(DateTime periodo, string cadenaConexion)
        {
            using (var contextoParticular = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
            {
                var ipcValor = contextoParticular.TablaAjusteDet_MCL
                        .Where(x => x.PERIODO == periodo.Year && x.CODTABLAAJUSTE == 1)
                        .FirstOrDefault()
                        .FACTOR;
                return ipcValor;
            }
        }

        /// <summary>
        /// Composes the fallo view query from optional filters, each Where adding an AND condition.
        /// The query runs once, at ToListAsync. Users who are neither coordinators nor integration
        /// liquidators see only fallos whose USUARIO is themselves. An empty estadosValidos applies
        /// no state restriction. A set CodEstadoSolicitud narrows the result further within those
        /// states.
        /// </summary>
        public async Task<IList<FalloFiltroItem>> CargarFiltroFallo(FalloFiltroViewModel modelo, bool esCoordinador, List<decimal> estadosValidos, bool esLiquidadorInte)
        {
            var data = _contexto.FiltroFallo_VPE.AsQueryable();
            if (!esCoordinador && !esLiquidadorInte)
                data = data.Where(x => x.USUARIO == Motor.Usuario);

            if (modelo.CodEmpleado != null)
                data = data.Where(x => x.CODEMPLEADO.Equals(modelo.CodEmpleado));

            if (estadosValidos.Any())
                data = data.Where(x => estadosValidos.Contains(x.CODESTADOFALLO));

            if (modelo.CodEstadoSolicitud.HasValue)
                data = data.Where(x => x.CODESTADOFALLO.Equals(modelo.CodEstadoSolicitud));

            if (modelo.FechaIniSolicitud.HasValue)
            {
                // With only a start date, the end defaults to December 31 of the year after the
                // current one. The default is written back into modelo, so the caller sees it
                // afterwards.
                if (modelo.FechaFinSolicitud == null)
                    modelo.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);

                data = data.Where(x => x.FECHACREACION >= modelo.FechaIniSolicitud &&
                                        x.FECHACREACION <= modelo.FechaFinSolicitud);
            }
            else if (modelo.FechaFinSolicitud.HasValue)
            {
                // With only an end date, the start defaults to January 1 of the previous year, and
                // it is also written back into modelo. When both dates are missing, no date filter
                // applies.
                modelo.FechaIniSolicitud = new DateTime(DateTime.Now.Year - 1, 1, 1);
                data = data.Where(x => x.FECHACREACION >= modelo.FechaIniSolicitud &&
                                        x.FECHACREACION <= modelo.FechaFinSolicitud);
            }

            // The projection is translated to SQL, so only these view columns are read.
            var res = data.Select(x => new FalloFiltroItem
            {
                CodPrestacion = x.CODPRESTACION,
                CodPrestacionRef = x.CODPRESTACIONREF.Value,
                Empleado = x.CODEMPLEADO.ToString(),
                NumeroLegis = x.CONSECUTIVOLEGIS,
                FechaSolicitud = x.FECHACREACION,
                EstadoFallo = x.ESTADO,
                CodEstadoFallo = x.CODESTADOFALLO,
                Terminos = x.TERMINOS,
                AbogadoAsignado = x.ABOGADOASIGNADO,
                TipoCategoria = x.TIPOCATEGORIA,
                TipoSubCategoria = x.TIPOSUBCATEGORIA,
                TipoCaso = x.TIPOCASO,
                Observaciones = x.OBSERVACIONES,
                NumeroRadicado = x.NUMERORADICADO,
                FechaRadicado = x.FECHARADICADO,
                Usuario = x.USUARIO
            });
            return await res.ToListAsync();
        }

        public Fallo_M SeleccionarFalloViewModel(decimal codFallo, FasesEnum faseDocumentos = null)
        {
            // An inner join with EstadoFallo_MPE supplies the state description. A fallo whose
            // CODESTADOFALLO has no row in that table is not returned.
            var data = _contexto.Fallo_MPE.Join(_contexto.EstadoFallo_MPE,
                fa => fa.CODESTADOFALLO,
                fe => fe.CODESTADOFALLO,
                (fa, fe) => new { fa, fe }).Where(x => x.fa.CODPRESTACION == codFallo)
                .Select(x => new Fallo_M
                {
                    CodPrestacion = x.fa.CODPRESTACION,
                    NombreDemandante = x.fa.NOMBREDEMANDANTE,
                    NumeroDocDemandante = x.fa.NUMERODOCDEMANDATE,
                    RadicadoExpediente = x.fa.RADICADOEXPEDIENTE,
                    AbogadoAsignado = x.fa.ABOGADOASIGNADO,
                    TipoSubCategoria = x.fa.TIPOSUBCATEGORIA,
                    Zona = x.fa.ZONA,
                    Resolucion = x.fa.RESOLUCION,
                    FechaResolucion = x.fa.FECHARESOLUCION,
                    ApoderadoDemandante = x.fa.APODERADODEMANDANTE,
                    EstadoLegis = x.fa.ESTADOLEGIS,
                    CodEstadoFallo = x.fa.CODESTADOFALLO,
                    EstadoFallo = x.fe.ESTADO,
                    Observaciones = x.fa.OBSERVACIONES,
                    ObservacionesUDJ = x.fa.OBSERVACIOESUDJ,
                    ValorMora = x.fa.VALORMORA,
                    NumeroRadicado = x.fa.NUMERORADICADO,
                    FechaAsigLegis = x.fa.FECHAASIGLEGIS,
                    FechaEjecutoria = x.fa.FECHAEJECUTORIA,
                    FechaSolicitudCumplimiento = x.fa.FECHASOLICITUDCUMPLIMIENTO,
                    FechaPagoGalbedex = x.fa.FECHAPAGOFOMAG,
                    FechaRadicado = x.fa.FECHARADICADO,
                    FechaCreacion = x.fa.FECHACREACION,
                    FaseActual = faseDocumentos ?? null,
                    NumeroDocApoderado = x.fa.NUMERODOCAPODERADO,
                    NumeroTarProApoderado = x.fa.NUMEROTARPROAPODERADO,
                    FechaDeEfectos = x.fa.FECHADEEFECTOS,
                    Despachojudicial = x.fa.DESPACHOJUDICIAL,
                    FechaFalloInstancia1 = x.fa.FECHAFALLOINSTANCIA1,
                    FechaFalloInstancia2 = x.fa.FECHAFALLOINSTANCIA2,
                    FechaCumplimientoSentencia = x.fa.FECHACUMPLIMIENTOSENTENCIA,
                    FechaMandamientoPago = x.fa.FECHAMANDAMIENTOPAGO,
                    FechaSetenciaUltima = x.fa.FECHASENTENCIAULTIMA,
                    FechaNotificacionAuto = x.fa.FECHANOTIFICACIONAUTO,
                    ValorPagoAsignadoXJuez = x.fa.VALORPAGOASIGNADOXJUEZ,
                    FechaPrescripcionXJuez = x.fa.FECHAPRESCRIPCIONXJUEZ,
                    TipoCaso = x.fa.TIPOCASO,

                    TipoCasoCategoria = x.fa.TIPOCASOCATEGORIA,
                    Usuario = x.fa.USUARIO,
                    SubTipoPrestacion = x.fa.SUBTIPOPRESTACION,
                    RolGalbedex = x.fa.ROLFOMAG,
                    NumeroProceso = x.fa.NUMEROPROCESO,
                    FechaRadicadoProceso = x.fa.FECHARADICADOPROCESO,
                    ConsecutivoLegis = x.fa.CONSECUTIVOLEGIS,
                    CodPrestacionRef = x.fa.CODPRESTACIONREF,
                    DiasMora = x.fa.DIASMORA,
                    CodTipoInteres = x.fa.CODTIPOINTERES,
                    FechaAdmision = x.fa.FECHAADMISION,
                    FechaPagoLimInteres = x.fa.FECHAPAGOLIMINTERES,
                    CodTipoIndexacion = x.fa.CODTIPOINDEXACION,
                    FechaIniSancionMoraJuez = x.fa.FECHAINISANCIONMORAJUEZ,
                    FechaPagoJuez = x.fa.FECHAPAGOJUEZ,
                    TipoValorCosta = x.fa.TIPOVALORCOSTA,
                    ValorCosta = x.fa.VALORCOSTA,
                    TieneCostas = x.fa.TIENECOSTAS
                });

            // Null when no fallo matches. The fase passed in is copied into FaseActual without
            // being checked against the database.
            return data.FirstOrDefault();
        }

        /// <summary>
        /// Inserts a batch of fallos inside a single transaction. For each one it also records
        /// assignment type 1 to the fallo's USUARIO and inserts a copy of the initial process row.
        /// Any exception rolls everything back and is replaced by an ApplicationException with a
        /// generic format message, so the original exception does not reach the caller.
        /// </summary>
        public void CrearFallosMasivo(List<Fallo_MPE> falloModelo, ProcesoFallo_MPE procesoInicial)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                try
                {
                    // Both key counters are read once before the loop and then incremented
                    // locally. If the next fallo key is 100, three items get 100, 101 and 102, and
                    // the process keys advance the same way.
                    decimal codFallo = ObtenerConsecutivo<Fallo_MPE>(_contexto, x => x.CODPRESTACION);
                    decimal codProceso = ObtenerConsecutivo<ProcesoFallo_MPE>(_contexto, x => x.CODPROCESO);
                    foreach (var item in falloModelo)
                    {
                        InsertarFallo(item, codFallo++);
                        // The same procesoInicial instance is reused for every fallo. Only
                        // CODPRESTACION and the fields set by InsertarProcesoFallo change from one
                        // iteration to the next.
                        procesoInicial.CODPRESTACION = item.CODPRESTACION;
                        GuardarFalloAsignacionDte(item.CODPRESTACION, 1, item.USUARIO, Motor.Usuario);
                        InsertarProcesoFallo(procesoInicial, codProceso++);
                        // Detaching lets the next iteration's Add track the same object again as a
                        // new insert. If it stayed tracked, the next pass would modify the row
                        // already inserted instead of adding another.
                        _contexto.Entry(procesoInicial).State = EntityState.Detached;
                    }
                    transaccion.Commit();
                }
                catch (Exception)
                {
                    transaccion.Rollback();
                    throw new ApplicationException("Tuvimos unos inconvenientes con el formato del documento, por favor revisar que todos los campos estén correctos el documento o de lo contrario consulte con su proveedor.");
                }
            }
        }

        public List<PrestacionOTCes_MPE> ObtenerListaOtFallos()
        {
            // Rows of CODTIPOTRAMITE 1 are returned unless their state is one of these six codes.
            // The array becomes a NOT IN condition in SQL.
            var estados = new[] { 20m, 21m, 22m, 96m, 97m, 99m };
            var lista = _contexto.PrestacionOTCes_MPE.Where(x => x.CODTIPOTRAMITE == 1 && !estados.Contains(x.CODESTADOPRESTACION)).ToList();
            return lista;
        }

        public CorreoPlantilla_MH ObtenerMensaje(string codMensaje)
        {
            // Null when no template has that code.
            var mensaje = _contexto.CorreoPlantilla_MH.FirstOrDefault(x => x.CODCORREOPLANTILLA == codMensaje);
            return mensaje;
        }

        /// <summary>
        /// Each item's economic-benefit row is set to state 96. The first process row found for it
        /// is set to step state 2 with modification date and user. Each item is saved before the
        /// next one is read, with no transaction, so items already handled stay saved if a later
        /// item fails.
        /// </summary>
        public void ActualizarFallosVA(List<PrestacionOTCes_MPE> listaFallosVA)
        {
            foreach (var item in listaFallosVA)
            {
                var falloVA = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == item.CODPRESTACION);
                falloVA.CODESTADOPRESTACION = 96;
                var proceso = _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPRESTACION == item.CODPRESTACION);
                proceso.CODESTADOPASO = 2;
                proceso.FECHAMODIFICACION = DateTime.Now;
                proceso.CODESTADOPRESTACION = 96;
                proceso.USUARIOMODIFICACION = Motor.Usuario;
                _contexto.SaveChanges();
            }
        }

        public ProcesoFallo_MPE SeleccionarProcesoActualPorFallo(decimal codFallo)
        {
            // The row with the latest FECHA counts as the current step. The result is null when
            // the fallo has no process rows.
            return _contexto.ProcesoFallo_MPE
                .Where(x => x.CODPRESTACION == codFallo)
                .OrderBy(x => x.FECHA)
                .LastOrDefault();
        }

        public ProcesoFallo_MPE SeleccionarProceso(decimal codProceso)
        {
            // Lookup by primary process code, used by ActualizarEstadoProcesoFallo.
            return _contexto.ProcesoFallo_MPE.Where(x => x.CODPROCESO == codProceso).FirstOrDefault();
        }

        public List<ProcesoFallo_MPE> SeleccionarProcesosFallo(decimal codFallo)
        {
            // Returns every process row of the fallo in database order.
            return _contexto.ProcesoFallo_MPE.Where(x => x.CODPRESTACION == codFallo).ToList();
        }

        public List<ProcesoPasoFallo_MPE> SeleccionarProcesoPasos()
        {
            // Returns the whole step catalogue without filtering.
            return _contexto.ProcesoPasoFallo_MPE.ToList();
        }

        public void TransaccionSiguientePaso(Fallo_MPE fallo, decimal codProcesoFallo, decimal codEstadoPaso, ProcesoFallo_MPE procesoFalloNuevo,
            bool actualizarRadicadoYAsignacion = false, bool actualizarEstadoFallo = false, string usuarioAsignacion = null, string observacion = null,
            FalloLiquidacionViewModel liquidacion = null)
        {
            // Runs the step change as one unit. The optional radicado and assignment update comes
            // first, then the optional state change, then closing the current process row, then
            // either a plain next step or a liquidation with its own next step, and finally the
            // observation. Leaving the using block without reaching Commit disposes the
            // transaction and rolls back everything saved inside it.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // The radicado and assignment are updated only when the flag is set and the fallo
                // carries a radicado number, a radicado date and a user. If any one is missing,
                // this step is skipped silently.
                if (actualizarRadicadoYAsignacion && !String.IsNullOrWhiteSpace(fallo.NUMERORADICADO) && fallo.FECHARADICADO.HasValue && !String.IsNullOrWhiteSpace(fallo.USUARIO))
                    ActualizarRadicadoYAsignacion(fallo);

                // A zero or negative CODESTADOFALLO leaves the fallo's state unchanged even when
                // the flag is set.
                if (actualizarEstadoFallo && fallo.CODESTADOFALLO > 0)
                    ActualizarEstadoFallo(fallo);

                // Always runs, so codProcesoFallo must identify an existing process row.
                ActualizarEstadoProcesoFallo(codProcesoFallo, codEstadoPaso);
                // When a liquidation is given, procesoFalloNuevo is not inserted here.
                // InsertarLiquidacionAsync inserts it instead, with the reviewer as user, so
                // procesoFalloNuevo must not be null in that case.
                if (procesoFalloNuevo != null && liquidacion == null)
                    InsertarProcesoFallo(procesoFalloNuevo);

                // This replaces the fallo's OBSERVACIONES column. No row is added to the document
                // observation table.
                if (!String.IsNullOrWhiteSpace(observacion))
                    InsertarObservacion(fallo.CODPRESTACION, observacion);

                if (liquidacion != null)
                    InsertarLiquidacionAsync(liquidacion, procesoFalloNuevo, fallo).GetAwaiter().GetResult();

                transaccion.Commit();
            }
        }

        /// <summary>
        /// Upserts the liquidation row keyed by CodPrestacion and adds the next process row
        /// assigned to a reviewer. In both branches FECHALIQUIDACION is the current time, not the
        /// value in the model. Only the insert branch records the type 2 assignment and sets the
        /// fallo's USUARIOAPROBADOR.
        /// </summary>
        private async Task InsertarLiquidacionAsync(FalloLiquidacionViewModel liquidacion, ProcesoFallo_MPE procesoNuevo, Fallo_MPE fallo)
        {
            var liquidacionPP = _contexto.FalloLiquidacion_MPE.Where(x => x.CODPRESTACION == liquidacion.CodPrestacion).FirstOrDefault();
            if (liquidacionPP != null)
            {
                liquidacionPP.FECHAFALLECIMIENTO = liquidacion.FechaFallecimiento;
                liquidacionPP.DIASMORA = liquidacion.DiasMora;
                liquidacionPP.TOTALCAPITAL = liquidacion.TotalCapital;
                liquidacionPP.FACTORSALARIAL = liquidacion.FactorSalarial;
                liquidacionPP.VALORFACSALARIAL = liquidacion.ValorFacSalarial;
                liquidacionPP.FECHAINIMORA = liquidacion.FechaIniMora;
                liquidacionPP.FECHADISJUEZ = liquidacion.FechaDisJuez;
                liquidacionPP.TOTALINDEXACION = liquidacion.TotalIndexacion;
                liquidacionPP.PORCENCOSTAS = liquidacion.PorcenCostas;
                liquidacionPP.VALORCOSTAS = liquidacion.ValorCostas;
                liquidacionPP.OBSERVACIONCOSTAS = liquidacion.ObservacionCostas;
                liquidacionPP.TOTALCOSTAS = liquidacion.TotalCostas;
                liquidacionPP.FECHADTF = liquidacion.FechaDtf;
                liquidacionPP.VALORDTF = liquidacion.ValorDTF;
                liquidacionPP.VALORDTF3 = liquidacion.ValorDtf3;
                liquidacionPP.VALORDTF10 = liquidacion.ValorDtf10;
                liquidacionPP.FECHAPAGODTF = liquidacion.FechaPagoDtf;
                liquidacionPP.TOTALDTF = liquidacion.TotalDtf;
                liquidacionPP.PORCENIBC = liquidacion.PorcenIbc;
                liquidacionPP.INTERESCORRIENTE = liquidacion.InteresCorriente;
                liquidacionPP.TOTALIBC = liquidacion.TotalIbc;
                liquidacionPP.TOTALLIQUIDACION = liquidacion.TotalLiquidacion;
                liquidacionPP.FECHALIQUIDACION = DateTime.Now;
                liquidacionPP.FECHAFINMORA = liquidacion.FechaFinMora;
                liquidacionPP.FECHANOTIFICACION = liquidacion.FechaNotificacion;
                liquidacionPP.FECHAPAGOPRES = liquidacion.FechaPagoPres;
                liquidacionPP.ULTIMOSALARIO = liquidacion.UltimoSalario;
                liquidacionPP.CODIDENTIFICADORPP = liquidacion.CodIdentificadorPP;
                liquidacionPP.VALORPAGOPP = liquidacion.ValorPagoPP;
                liquidacionPP.NUMCESANTIAPP = liquidacion.NumCesantiaPP;
                liquidacionPP.FECHAPAGOPP = liquidacion.FechaPagoPP;
                liquidacionPP.OBSERVACIONPP = liquidacion.ObservacionPP;
                liquidacionPP.FECHACESANTIAPP = liquidacion.FechaCesantiaPP;
                // The liquidation changes are saved before the reviewer is chosen. If
                // ObtenerUsuarioAsignar then throws, the surrounding uncommitted transaction
                // discards them.
                _contexto.SaveChanges();

                //procesonuevo
                procesoNuevo.CODPROCESO = ObtenerConsecutivo<ProcesoFallo_MPE>(_contexto, x => x.CODPROCESO);
                procesoNuevo.FECHA = DateTime.Now;
                // The reviewer is the active user of role object RevisorLiqFallo with the fewest
                // fallos in state 11. Here the process row's USUARIO is that reviewer, whereas
                // InsertarProcesoFallo uses Motor.Usuario.
                procesoNuevo.USUARIO = await ObtenerUsuarioAsignar("RevisorLiqFallo", 11);
                _contexto.ProcesoFallo_MPE.Add(procesoNuevo);
                _contexto.SaveChanges();
            }
            else
            {
                // First liquidation for this fallo, so a new key is drawn for CODFALLOLIQUIDACION.
                var liquidacionInsert = new FalloLiquidacion_MPE();
                liquidacionInsert.CODPRESTACION = liquidacion.CodPrestacion;
                liquidacionInsert.CODFALLOLIQUIDACION = ObtenerConsecutivo<FalloLiquidacion_MPE>(_contexto, x => x.CODFALLOLIQUIDACION);
                liquidacionInsert.FECHAFALLECIMIENTO = liquidacion.FechaFallecimiento;
                liquidacionInsert.DIASMORA = liquidacion.DiasMora;
                liquidacionInsert.TOTALCAPITAL = liquidacion.TotalCapital;
                liquidacionInsert.FACTORSALARIAL = liquidacion.FactorSalarial;
                liquidacionInsert.VALORFACSALARIAL = liquidacion.ValorFacSalarial;
                liquidacionInsert.FECHAINIMORA = liquidacion.FechaIniMora;
                liquidacionInsert.FECHADISJUEZ = liquidacion.FechaDisJuez;
                liquidacionInsert.TOTALINDEXACION = liquidacion.TotalIndexacion;
                liquidacionInsert.PORCENCOSTAS = liquidacion.PorcenCostas;
                liquidacionInsert.VALORCOSTAS = liquidacion.ValorCostas;
                liquidacionInsert.OBSERVACIONCOSTAS = liquidacion.ObservacionCostas;
                liquidacionInsert.TOTALCOSTAS = liquidacion.TotalCostas;
                liquidacionInsert.FECHADTF = liquidacion.FechaDtf;
                liquidacionInsert.VALORDTF = liquidacion.ValorDTF;
                liquidacionInsert.VALORDTF3 = liquidacion.ValorDtf3;
                liquidacionInsert.VALORDTF10 = liquidacion.ValorDtf10;
                liquidacionInsert.FECHAPAGODTF = liquidacion.FechaPagoDtf;
                liquidacionInsert.TOTALDTF = liquidacion.TotalDtf;
                liquidacionInsert.PORCENIBC = liquidacion.PorcenIbc;
                liquidacionInsert.INTERESCORRIENTE = liquidacion.InteresCorriente;
                liquidacionInsert.TOTALIBC = liquidacion.TotalIbc;
                liquidacionInsert.TOTALLIQUIDACION = liquidacion.TotalLiquidacion;
                liquidacionInsert.FECHALIQUIDACION = DateTime.Now;
                liquidacionInsert.FECHAFINMORA = liquidacion.FechaFinMora;
                liquidacionInsert.FECHANOTIFICACION = liquidacion.FechaNotificacion;
                liquidacionInsert.FECHAPAGOPRES = liquidacion.FechaPagoPres;
                liquidacionInsert.ULTIMOSALARIO = liquidacion.UltimoSalario;
                liquidacionInsert.CODIDENTIFICADORPP = liquidacion.CodIdentificadorPP;
                liquidacionInsert.VALORPAGOPP = liquidacion.ValorPagoPP;
                liquidacionInsert.NUMCESANTIAPP = liquidacion.NumCesantiaPP;
                liquidacionInsert.FECHAPAGOPP = liquidacion.FechaPagoPP;
                liquidacionInsert.OBSERVACIONPP = liquidacion.ObservacionPP;
                liquidacionInsert.FECHACESANTIAPP = liquidacion.FechaCesantiaPP;
                _contexto.FalloLiquidacion_MPE.Add(liquidacionInsert);
                _contexto.SaveChanges();

                //INSERTAR EL PROCESO FALLO CON EL USUARIO ASIGNADO PARA REALIZAR VALIDACIÓN
                procesoNuevo.CODPROCESO = ObtenerConsecutivo<ProcesoFallo_MPE>(_contexto, x => x.CODPROCESO);
                procesoNuevo.FECHA = DateTime.Now;
                procesoNuevo.USUARIO = await ObtenerUsuarioAsignar("RevisorLiqFallo", 11);
                _contexto.ProcesoFallo_MPE.Add(procesoNuevo);
                _contexto.SaveChanges();
                // Assignment type 2 records the reviewer, with the current user as the one who
                // assigned. USUARIOAPROBADOR on the fallo entity passed in is then saved by the
                // following SaveChanges.
                GuardarFalloAsignacionDte(liquidacion.CodPrestacion, 2, procesoNuevo.USUARIO, Motor.Usuario);
                fallo.USUARIOAPROBADOR = procesoNuevo.USUARIO;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Copies the radicado number, radicado date and user onto the tracked fallo row. It then
        /// upserts assignment type 2 for that user.
        /// </summary>
        private void ActualizarRadicadoYAsignacion(Fallo_MPE fallo)
        {
            Fallo_MPE falloBuscado = SeleccionarFallo(fallo.CODPRESTACION);
            falloBuscado.NUMERORADICADO = fallo.NUMERORADICADO;
            falloBuscado.FECHARADICADO = fallo.FECHARADICADO;
            falloBuscado.USUARIO = fallo.USUARIO;
            _contexto.SaveChanges();

            GuardarFalloAsignacionDte(fallo.CODPRESTACION, 2, fallo.USUARIO, Motor.Usuario);
        }

        /// <summary>
        /// Keeps one assignment row per fallo and assignment code. An existing row is overwritten
        /// with the new user and date, otherwise a row is inserted. The existing row is looked up
        /// again inside ActualizarFalloAsignacionDte.
        /// </summary>
        private void GuardarFalloAsignacionDte(decimal codFallo, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            var falloAsignacion = _contexto.FalloAsigDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codFallo && x.CODFALLOASIG == codAsignacion);
            if (falloAsignacion != null)
                this.ActualizarFalloAsignacionDte(codFallo, codAsignacion, usuario, usuarioAsigna);
            else
                this.InsertarFalloAsignacionDte(codFallo, codAsignacion, usuario, usuarioAsigna);
        }

        /// <summary>
        /// Expects the row to exist. GuardarFalloAsignacionDte checks that before calling.
        /// </summary>
        public void ActualizarFalloAsignacionDte(decimal codFallo, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            var falloAsignacion = _contexto.FalloAsigDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codFallo && x.CODFALLOASIG == codAsignacion);
            falloAsignacion.FECHA = DateTime.Now;
            falloAsignacion.USUARIO = usuario;
            falloAsignacion.USUARIOASIGNA = usuarioAsigna;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Inserts without checking for an existing row of the same fallo and assignment code.
        /// GuardarFalloAsignacionDte is the caller that checks first.
        /// </summary>
        public void InsertarFalloAsignacionDte(decimal codFallo, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            var falloAsignacion = new FalloAsigDet_MPE()
            {
                CODPRESTACION = codFallo,
                CODFALLOASIG = codAsignacion,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna
            };

            _contexto.FalloAsigDet_MPE.Add(falloAsignacion);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Copies only the state code and stamps FECHAESTADO with the current time.
        /// </summary>
        private void ActualizarEstadoFallo(Fallo_MPE fallo)
        {
            Fallo_MPE falloBuscado = SeleccionarFallo(fallo.CODPRESTACION);
            falloBuscado.CODESTADOFALLO = fallo.CODESTADOFALLO;
            falloBuscado.FECHAESTADO = DateTime.Now;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Marks the given process row with the new step state and the modifying user and time.
        /// </summary>
        private void ActualizarEstadoProcesoFallo(decimal codProcesoFallo, decimal codEstadoPaso)
        {
            ProcesoFallo_MPE procesoBuscado = SeleccionarProceso(codProcesoFallo);
            procesoBuscado.CODESTADOPASO = codEstadoPaso;
            procesoBuscado.FECHAMODIFICACION = DateTime.Now;
            procesoBuscado.USUARIOMODIFICACION = Motor.Usuario;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Bulk callers pass precomputed keys, and other callers leave codProceso null so a fresh
        /// key is drawn. FECHA and USUARIO are always overwritten with the current time and
        /// Motor.Usuario.
        /// </summary>
        private void InsertarProcesoFallo(ProcesoFallo_MPE proceso, decimal? codProceso = null)
        {
            proceso.CODPROCESO = codProceso ?? ObtenerConsecutivo<ProcesoFallo_MPE>(_contexto, x => x.CODPROCESO);
            proceso.FECHA = DateTime.Now;
            proceso.USUARIO = Motor.Usuario;

            _contexto.ProcesoFallo_MPE.Add(proceso);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Every new fallo starts in state 2 with FECHAESTADO set to now, whatever state the model
        /// carried. The key works like in InsertarProcesoFallo.
        /// </summary>
        private void InsertarFallo(Fallo_MPE modelo, decimal? codFallo = null)
        {
            modelo.CODPRESTACION = codFallo ?? ObtenerConsecutivo<Fallo_MPE>(_contexto, x => x.CODPRESTACION);
            modelo.FECHAESTADO = DateTime.Now;
            modelo.CODESTADOFALLO = 2;
            _contexto.Fallo_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Overwrites the fallo's single observation column. Observations stored per document go
        /// through InsertarObservaciones instead.
        /// </summary>
        private void InsertarObservacion(decimal codFallo, string observacion)
        {
            Fallo_MPE falloBuscado = SeleccionarFallo(codFallo);
            falloBuscado.OBSERVACIONES = observacion;
            _contexto.SaveChanges();
        }

        public bool ExisteDocumentoCriterio(decimal codFallo, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // A criterion result is identified by fallo, document type, criterion and fase
            // together. The same criterion can therefore be stored once per fase.
            return _contexto.FalloDocCriterio_MPE.Any(x =>
            x.CODPRESTACION == codFallo
            && x.CODTIPODOCUMENTOPRE == codTipoDocumento
            && x.CODCRITERIODOCUMENTO == codCriterio
            && x.FASE == fase);
        }

        /// <summary>
        /// Expects the row to exist; ExisteDocumentoCriterio can check that first.
        /// </summary>
        public void ActualizarDocumentoCriterio(decimal codFallo, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            var data = SeleccionarDocumentoCriterio(codFallo, codTipoDocumento, codCriterio, fase);
            data.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Same key as ExisteDocumentoCriterio, returning the tracked row or null.
        /// </summary>
        private FalloDocCriterio_MPE SeleccionarDocumentoCriterio(decimal codFallo, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.FalloDocCriterio_MPE.FirstOrDefault(x =>
            x.CODPRESTACION == codFallo
            && x.CODTIPODOCUMENTOPRE == codTipoDocumento
            && x.CODCRITERIODOCUMENTO == codCriterio
            && x.FASE == fase);
        }

        public void InsertarDocumentoCriterio(FalloDocCriterio_MPE modelo)
        {
            // Adds the row as given. Keys and uniqueness are left to the caller.
            _contexto.FalloDocCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public List<FalloDocCriterio_MPE> SeleccionarFalloDocumentoCriterio(decimal codFallo, decimal codTipoDocumento)
        {
            // Ignores fase, so it returns the criteria of every fase for this document type.
            // EliminarDocumento relies on this to delete them all.
            return _contexto.FalloDocCriterio_MPE.Where(x => x.CODPRESTACION == codFallo && x.CODTIPODOCUMENTOPRE == codTipoDocumento).ToList();
        }

        public List<FalloDocCriterio_MPE> SeleccionarFalloDocumentoCriterio(decimal codFallo, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            // listadoCriterios becomes an IN condition. Fase is not filtered here either.
            return _contexto.FalloDocCriterio_MPE
                .Where(x => x.CODPRESTACION == codFallo
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO)).ToList();
        }

        /// <summary>
        /// Expects a document row for the pair to exist. The value is written as passed.
        /// </summary>
        public void ActualizarDocumentoEsValido(decimal codFallo, decimal codTipoDocumento, string esValido)
        {
            var data = _contexto.FalloDocumento_MPE.FirstOrDefault(x => (x.CODPRESTACION == codFallo) && (x.CODTIPODOCFALLO == codTipoDocumento));
            data.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }

        public void InsertarDocumento(FalloDocumento_MPE modelo)
        {
            _contexto.FalloDocumento_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Null when the fallo has no document of that type.
        /// </summary>
        public FalloDocumento_MPE SeleccionarDocumento(decimal codFallo, decimal codTipoDocumento)
        {
            return _contexto.FalloDocumento_MPE.FirstOrDefault(x => (x.CODPRESTACION == codFallo) && (x.CODTIPODOCFALLO == codTipoDocumento));
        }

        /// <summary>
        /// Removes the document and then every criterion row for its type across all fases. Each
        /// part is skipped when absent and saved separately, so one can succeed without the other.
        /// </summary>
        public void EliminarDocumento(decimal codFallo, decimal codTipoDocumento)
        {
            var documento = SeleccionarDocumento(codFallo, codTipoDocumento);
            if (documento != null)
            {
                _contexto.FalloDocumento_MPE.Remove(documento);
                _contexto.SaveChanges();
            }

            var documentoCriterio = SeleccionarFalloDocumentoCriterio(codFallo, codTipoDocumento);
            if (documentoCriterio.Any())
            {
                _contexto.FalloDocCriterio_MPE.RemoveRange(documentoCriterio);
                _contexto.SaveChanges();
            }
        }

        public async Task<List<FalloFiltroItem>> CargarFiltroRepartoFalloAsync(FalloRepartoFiltroViewModel filtro)
        {
            // Unlike CargarFiltroFallo, this view query has no user, state or date restriction;
            // only the optional employee filter applies.
            var data = _contexto.FiltroFallo_VPE.AsQueryable();

            if (filtro.CodEmpleado != null)
                data = data.Where(x => x.CODEMPLEADO.Equals(filtro.CodEmpleado));

            var res = await data.Select(x => new FalloFiltroItem
            {
                CodPrestacion = x.CODPRESTACION,
                CodPrestacionRef = x.CODPRESTACIONREF.Value,
                Empleado = x.CODEMPLEADO.ToString(),
                NumeroLegis = x.CONSECUTIVOLEGIS,
                FechaSolicitud = x.FECHACREACION,
                EstadoFallo = x.ESTADO,
                CodEstadoFallo = x.CODESTADOFALLO,
                Terminos = x.TERMINOS,
                AbogadoAsignado = x.ABOGADOASIGNADO,
                TipoCategoria = x.TIPOCATEGORIA,
                TipoSubCategoria = x.TIPOSUBCATEGORIA,
                TipoCaso = x.TIPOCASO,
                Observaciones = x.OBSERVACIONES,
                NumeroRadicado = x.NUMERORADICADO,
                FechaRadicado = x.FECHARADICADO,
                Usuario = x.USUARIO
            }).ToListAsync();


            return res;
        }

        /// <summary>
        /// Reassigns an existing assignment to another user and mirrors that user onto the fallo's
        /// USUARIO. A missing assignment raises an ApplicationException before anything changes.
        /// The two saves are separate and run outside any transaction.
        /// </summary>
        public async Task ActualizarUsuarioAsignadoFallo(decimal codFallo, decimal codFalloAsignacion, string usuarioAsignado)
        {
            var existeData = await this.ExisteAuxilioAsignacionFallo(codFallo, codFalloAsignacion);
            if (!existeData)
                throw new ApplicationException(string.Format("No se encuentra asignación registrada"));

            var asignacion = await this.ObtenerActualAsignacionFallo(codFallo, codFalloAsignacion);

            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            asignacion.USUARIOASIGNA = base.Motor.Usuario;
            await _contexto.SaveChangesAsync();

            var fallo = this.SeleccionarFallo(codFallo);

            fallo.USUARIO = usuarioAsignado;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// The non-liquidation path copies the general ruling data, and the liquidation path copies
        /// only the late-payment and enforcement fields. Missing judge dates are stored as
        /// DateTime.MinValue and a missing ValorPagoAsignadoXJuez as 0. Those columns never receive
        /// null from this method.
        /// </summary>
        public async Task ActualizarValoresFallo(Fallo_M model, decimal codFallo, bool liquidacion)
        {
            var fallo = this.SeleccionarFallo(codFallo);
            if (!liquidacion)
            {
                fallo.RESOLUCION = model.Resolucion;
                fallo.FECHARESOLUCION = model.FechaResolucion;
                fallo.DIASMORA = model.DiasMora;
                fallo.VALORMORA = model.ValorMora;
                fallo.SUBTIPOPRESTACION = model.SubTipoPrestacion;
                fallo.FECHARADICADOPROCESO = model.FechaRadicadoProceso;
                fallo.DESPACHOJUDICIAL = model.Despachojudicial;
                fallo.FECHAPRESCRIPCIONXJUEZ = model.FechaPrescripcionXJuez ?? DateTime.MinValue;
                fallo.FECHACUMPLIMIENTOSENTENCIA = model.FechaCumplimientoSentencia;
                fallo.FECHAMANDAMIENTOPAGO = model.FechaMandamientoPago;
                fallo.FECHANOTIFICACIONAUTO = model.FechaNotificacionAuto;
                fallo.VALORPAGOASIGNADOXJUEZ = model.ValorPagoAsignadoXJuez ?? 0;
                fallo.FECHAEJECUTORIA = model.FechaEjecutoria;
                fallo.FECHASOLICITUDCUMPLIMIENTO = model.FechaSolicitudCumplimiento;
                fallo.FECHAPAGOFOMAG = model.FechaPagoGalbedex;
                fallo.CODTIPOINTERES = model.CodTipoInteres;
                fallo.FECHAADMISION = model.FechaAdmision;
                fallo.CODTIPOINDEXACION = model.CodTipoIndexacion;
                fallo.FECHAPAGOJUEZ = model.FechaPagoJuez ?? DateTime.MinValue;
                fallo.FECHAINISANCIONMORAJUEZ = model.FechaIniSancionMoraJuez ?? DateTime.MinValue;
                fallo.FECHAINISANCIONMORAFOMAG = model.FechaIniSancionMoraGalbedex;
            }
            else
            {
                fallo.DIASMORA = model.DiasMora;
                fallo.VALORMORA = model.ValorMora;
                fallo.FECHAEJECUTORIA = model.FechaEjecutoria;
                fallo.FECHASENTENCIAULTIMA = model.FechaSetenciaUltima;
                fallo.FECHASOLICITUDCUMPLIMIENTO = model.FechaSolicitudCumplimiento;
            }

            await _contexto.SaveChangesAsync();
        }

        private async Task<bool> ExisteAuxilioAsignacionFallo(decimal codFallo, decimal codFalloAsignacion)
        {
            // Existence test for the same key ObtenerActualAsignacionFallo loads.
            return await _contexto.FalloAsigDet_MPE.AnyAsync(x => x.CODPRESTACION == codFallo && x.CODFALLOASIG == codFalloAsignacion);
        }

        private async Task<FalloAsigDet_MPE> ObtenerActualAsignacionFallo(decimal codFallo, decimal codFalloAsignacion)
        {
            // Tracked row or null; the caller checks existence first.
            var asignacion = await _contexto.FalloAsigDet_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codFallo && x.CODFALLOASIG == codFalloAsignacion);
            return asignacion;
        }

        public decimal ObtenerCodFalloAsignacion(decimal codFallo)
        {
            // Returns the highest assignment code for the fallo: with codes 1 and 2 stored it
            // returns 2. The fallo must have at least one assignment row.
            var consecutivo = _contexto.FalloAsigDet_MPE.Where(x => x.CODPRESTACION == codFallo).OrderByDescending(x => x.CODFALLOASIG).FirstOrDefault();
            var data = consecutivo.CODFALLOASIG;
            return data;
        }

        /// <summary>
        /// Shortcut for the overload below with permission "U" and a single state. An empty or
        /// blank result becomes an ApplicationException naming the role object.
        /// </summary>
        public async Task<string> ObtenerUsuarioAsignar(string objeto, decimal estadoValido)
        {
            string permiso = "";
            List<decimal> estadosValidos = new List<decimal>();
            permiso = "U";
            estadosValidos = new List<decimal>() { estadoValido };
            var usuario = await ObtenerUsuarioAsignar(objeto, permiso, estadosValidos);

            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException($"Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto {objeto}.");

            return usuario;
        }

        /// <summary>
        /// Picks the active user with the fewest fallos in the given states among users holding
        /// role objeto. It runs raw SQL on the FM connection through DapperBD.
        /// </summary>
        public async Task<string> ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos)
        {
            var parametros = new List<Object>();

            var dapperManager = new DapperBD(Motor, this.Motor.CadenaConexionFM);

            // Doubling single quotes keeps the role inside the quoted SQL literal it is
            // interpolated into.
            var rolSeguro = objeto?.Replace("'", "''");

            // Left joins give users with no assignment, or none in those states, a count of 0.
            // Ordering by ascending count puts the least loaded first: with user A at 3 fallos and
            // user B at 0, B comes first.
            var query = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PP.CODESTADOFALLO IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ROLUSUARIO_TH RU
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE RU.ROL = '{rolSeguro}'
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN FALLOASIGDET_TPE PD
                        ON PD.USUARIO = RU.USUARIO
                    LEFT JOIN FALLO_TPE PP
                        ON PD.CODPRESTACION = PP.CODPRESTACION 
					AND PP.CODESTADOFALLO IN ({string.Join(",", estadosValidos)})
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            // The Dapper manager is disposed when the query returns.
            using (dapperManager)
            {
                return await dapperManager.SeleccionarRegistro<string>(query);
            }
        }

        public string ObtenerUsuarioValidacionDoc(decimal codPrestacion)
        {
            // Returns the user of assignment type 1, the one written for each fallo by
            // CrearFallosMasivo. It throws when no such row exists.
            var asignacion = _contexto.FalloAsigDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODFALLOASIG == 1);

            if (asignacion != null)
                return asignacion.USUARIO;
            else
                throw new ApplicationException($"Error asignando usuario a la prestación. No existen usuario de Validación de documentos anteriormente.");

        }

        /// <summary>
        /// Sets the entity and employee on the benefit row. The row must exist.
        /// </summary>
        public void ActualizarPrestacion(decimal codPrestacion, decimal codEntidad, decimal codEmpleado)
        {
            Prestacion_MPE prestacion = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            prestacion.CODENTIDAD = codEntidad;
            prestacion.CODEMPLEADO = codEmpleado;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Inserts only when the benefit has no info row yet. An existing row is left as it is, and
        /// the model passed in is discarded.
        /// </summary>
        public void InsertarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            var info = _contexto.PrestacionInfo_MPE.Where(x => x.CODPRESTACION == modelo.CODPRESTACION).FirstOrDefault();
            if (info == null)
            {
                _contexto.PrestacionInfo_MPE.Add(modelo);
                _contexto.SaveChanges();
            }
        }

        public Prestacion_MPE SeleccionarPrestacion(decimal codPrestacion)
        {
            // Null when no benefit has that code.
            return _contexto.Prestacion_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
        }

        public ProcesoLiqFallo_M SeleccionarProcesoLiqFallo(decimal codPrestacion)
        {
            // The inner join and the HasValue test return a process only when the fallo has
            // CODPROCESOLIQFALLO set. Without a link the result is null.
            var query = _contexto.Fallo_MPE.Join(_contexto.Proceso_MH,
                            f => f.CODPROCESOLIQFALLO,
                            p => p.CODPROCESO,
                            (f, p) => new { f, p }).Where(x => (x.f.CODPRESTACION == codPrestacion) && (x.f.CODPROCESOLIQFALLO.HasValue))
                .Select(x => new FendaNo.Modelo.PE.ProcesoLiqFallo_M
                {
                    CodProceso = x.p.CODPROCESO,
                    Estado = x.p.ESTADO,
                    EstadoDescripcion = x.p.ESTADODESCRIPCION
                });

            return query.FirstOrDefault();
        }

        /// <summary>
        /// Stores the maximum payment date and cost data and links the fallo to process codProceso.
        /// SeleccionarProcesoLiqFallo reads that link.
        /// </summary>
        public void ActualizarFechaPagoGalbedex(LiquidacionFalloReq model, decimal codProceso)
        {
            var fallo = SeleccionarFallo(model.CodPrestacion);
            fallo.FECHAPAGOLIMINTERES = model.FechaMaximaPago;
            fallo.CODPROCESOLIQFALLO = codProceso;
            fallo.TIENECOSTAS = model.TieneCostas;
            fallo.VALORCOSTA = model.ValorCostas;
            fallo.TIPOVALORCOSTA = model.TipoValorCosta;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Follows the fallo's CODPRESTACIONREF to the economic benefit and returns its FECHANURF.
        /// The fallo must exist, and the result is null when no benefit row matches.
        /// </summary>
        public DateTime? ObtenerFechaNURF(decimal codPrestacion)
        {
            var fallo = this.SeleccionarFallo(codPrestacion);
            var data = _contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == fallo.CODPRESTACIONREF);

            return data?.FECHANURF;
        }
    }
}
