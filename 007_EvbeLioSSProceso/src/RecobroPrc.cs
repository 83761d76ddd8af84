/*
 * Maps data-layer results into view models for recovery states, absences, recovery payments and
 * recovery evolutions, and maps view models back into entities when saving. Both data objects are
 * built from the same Motor that is passed to the base class. Most methods await a single
 * RecobroBD call and reshape or pass on its result. ObtenerAusenciaRecobroPorVinculacionySecuencia
 * combines several reads with a health-fund lookup to build the edit model. Saving an evolution
 * writes the evolution row first, then writes each attached document using the keys returned by
 * that first write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvbeLio.SS.BD;
using EvbeLio.SS.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.SS.Proceso
{
    public class RecobroPrc : BasePrc
    {
        /// <summary>
        /// Serves every recovery query and write in this class; Dispose disposes it and sets it to
        /// null, so methods that use it fail once the instance is disposed.
        /// </summary>
        private RecobroBD _recobroBD;
        /// <summary>
        /// Used only for the health-fund lookup when the edit model is built.
        /// </summary>
        private FondoPorEmpeladoBD _fondoPorEmpleadoBd;
        /// <summary>
        /// Both data objects use the same Motor instance as the base class.
        /// </summary>
        public RecobroPrc(Motor motorBd) : base(motorBd)
        {
            _recobroBD = new RecobroBD(motorBd);
            _fondoPorEmpleadoBd = new FondoPorEmpeladoBD(motorBd);
        }
        /// <summary>
        /// Disposes _recobroBD only when disposing is true, but clears the reference in both cases
        /// before handing over to the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _recobroBD.Dispose();
            }
            _recobroBD = null;

            base.Dispose(disposing);
        }
        // ReSharper disable once UnusedMember.Global
        public async Task<List<EstadoRecobroTipoModelView>> ObtenerEstadosRecobrosTiposPorEstadoRecobro(decimal codEstadoRecobro)
        {
            var list = await _recobroBD.ObtenerTodosPorEstadoRecobro(codEstadoRecobro);
            return list.Select(x => new EstadoRecobroTipoModelView
            {
                CODESTADORECOBRO = x.CODESTADORECOBRO,
                ESTADORECOBROTIPO = x.ESTADORECOBROTIPO,
                CODESTADORECOBROTIPO = x.CODESTADORECOBROTIPO
            }).ToList();
        }

        // ReSharper disable once UnusedMember.Global
        public async Task<List<KeyValuePair<string, string>>>
            ObtenerComboBoxEstadosRecobrosTiposPorEstadoRecobro(decimal codEstadoRecobro)
        {
            // The "#0" format writes the decimal code with no decimal places and keeps a zero, so
            // 3 becomes "3" and 0 becomes "0".
            var list = await ObtenerEstadosRecobrosTiposPorEstadoRecobro(codEstadoRecobro);
            return list.Select(x => new KeyValuePair<string, string>(x.CODESTADORECOBROTIPO.ToString("#0"),
                x.ESTADORECOBROTIPO)).ToList();
        }

        public async Task<IEnumerable<RecobroFiltroModelView>> ObtenerAusencias(RecobroFiltro filtros)
        {
            // The linking id, the absence date range and the liquidation date range are passed on
            // in this order.
            var model = await _recobroBD.ObtenerAusencias(filtros.VinculacionId, filtros.FechaInicial, filtros.FechaFinal,
                filtros.FechaInicialLiquidacion, filtros.FechaFinalLiquidacion);
            // The Select is lazy and runs only when the caller enumerates it. AusenciaTipo and
            // AusenciaSubTipo are read without null checks, so every row needs them loaded. The
            // occurrence end date counts the occurrence day as day one: an occurrence on the 10th
            // with 3 calendar days ends on the 12th. With no calendar days it falls back to 0,
            // which gives the day before the occurrence. TieneRecobro only shows whether a
            // recovery record is attached.
            return model.Select(x => new RecobroFiltroModelView
            {
                SecuenciaAusencia = x.SECUENCIAAUSENCIA,
                NumVinculacion = x.NUMVINCULACION,
                CodAusenciaTipo = x.CODAUSENCIATIPO,
                AusenciaTipo = x.AusenciaTipo.AUSENCIATIPO,
                CodAusenciaSubTipo = x.CODAUSENCIASUBTIPO,
                AusenciaSubTipo = x.AusenciaSubTipo.AUSENCIASUBTIPO,
                FechaInicial = x.FECHAINICIO,
                FechaFinal = x.FECHAFIN,
                FechaInicialOcurrencia = x.FECHAOCURRENCIA,
                FechaFinalOcurrencia = x.FECHAOCURRENCIA?
                    .AddDays(Convert.ToInt32(x.DIASCALENDARIO.GetValueOrDefault()) - 1),
                DiasCalendario = (int?)x.DIASCALENDARIO,
                DiasHabiles = (int?)x.DIASHABILES,
                Prorroga = x.ESPRORROGA,
                NumeroIncapacidad = x.NUMEROINCAPACIDAD,
                TieneRecobro = x.AusenciaRecobro != null,
                CodEmpleado = x.CODEMPLEADO
            });
        }

        public async Task<RecobroTotalDias> ObtenerTodosDiasAusencia(decimal numVinculacion, decimal secuenciaAusencia)
        {
            return await _recobroBD.ObtenerTodosDiasAusencia(numVinculacion, secuenciaAusencia);
        }

        /// <summary>
        /// Runs synchronously and takes the same filter values, in the same order, as
        /// ObtenerAusencias.
        /// </summary>
        public string ObtenerAusenciasParaExportar(RecobroFiltro filtros)
        {
            return _recobroBD.ObtenerAusenciasParaExportar(filtros.VinculacionId, filtros.FechaInicial, filtros.FechaFinal, filtros.FechaInicialLiquidacion, filtros.FechaFinalLiquidacion);
        }
        /// <summary>
        /// Builds the recovery edit view from the absence with its related data, the stored value
        /// rows and the employee's health fund. It throws ApplicationException when the absence has
        /// no occurrence date.
        /// </summary>
        public async Task<RecobroEditarModelView>
            ObtenerAusenciaRecobroPorVinculacionySecuencia(decimal numVinculacion, decimal secuenciaAusencia, bool recalcular = false)
        {
            var ausencia = await _recobroBD.ObtenerAusenciaRecobroPorIdentificadorFull(numVinculacion, secuenciaAusencia);
            // Every stored value row is returned unchanged in RecobroDatos.
            var recobroDatosList = await _recobroBD.ObtenerTodosAusenciaValor(numVinculacion, secuenciaAusencia);
            // Read before the replacement below, so TieneRecobro reports whether a recovery record
            // was loaded with the absence, not whether value rows exist.
            var tieneRecobro = ausencia.AusenciaRecobro != null;
            var recobroDatos = await _recobroBD.ObtenerAusenciaValor(numVinculacion, secuenciaAusencia);
            // When no value row is found, the recovery record loaded with the absence is kept as
            // it is, even if it is null.
            if (recobroDatos != null)
            {
                // The payroll fields come from the stored values, while the recovery flag and the
                // fund-paid value are carried over from the stored recovery record.
                ausencia.AusenciaRecobro = new AusenciaRecobro_MSS
                {
                    RECOBRO = ausencia.AusenciaRecobro?.RECOBRO,
                    VALORPAGADOFONDO = ausencia.AusenciaRecobro?.VALORPAGADOFONDO ?? 0,
                    DIASINCAPACIDADNOMINA = recobroDatos.DiasIncapacidadNomina,
                    DIASPENDIENTESNOMINA = recobroDatos.DiasPendientesNomina,
                    VALORLIQUIDADONOMINA = recobroDatos.ValorLiquidadoNomina
                };
            }

            var entidadExpide = string.Empty;

            if (ausencia.CODTIPOENTIDADEXPIDE != null)
                entidadExpide = _recobroBD.TipoEntidadExpide(ausencia.CODTIPOENTIDADEXPIDE.Value);

            // The fund lookup, the month name and the end date all depend on the occurrence date,
            // so the method stops here if it is missing.
            if (ausencia?.FECHAOCURRENCIA == null)
                throw new ApplicationException(
                    "No se puede realizar un recobro a una ausencia que no tiene fecha de ocurrencia");
            // Set to 12 only for absence type 1 with subtype 1 or 5, and to 1 otherwise. For
            // example, type 1 with subtype 5 gives 12, type 1 with subtype 2 gives 1, and type 2
            // gives 1. The value is passed as the third argument of the fund lookup.
            var countMonths = (ausencia.AusenciaTipo.CODAUSENCIATIPO == 1 &&
                               (ausencia.AusenciaSubTipo.CODAUSENCIASUBTIPO == 1 ||
                                ausencia.AusenciaSubTipo.CODAUSENCIASUBTIPO == 5))
                ? 12
                : 1;
            // The result may be null, so its fields are read with null-conditional access. When no
            // fund is found, Convert.ToInt32 of a null value makes Nit equal 0.
            FondoPorEmpleadoModelView empleadoPorFondo =
                await _fondoPorEmpleadoBd.ObtenerFondoDeSaludPorEmpleadoPorFecha(ausencia.CODEMPLEADO,
                    ausencia.FECHAOCURRENCIA.Value, countMonths);

            // Vinculacion joins "A" when the linking state code is 1 (otherwise "I"), the short
            // date of entry, the literal " (Normal) ", the labour situation code and the employee
            // name. Mes is the occurrence month name in the current culture, in upper case.
            // Recobro is true only for the exact text "S". Null payroll day counts become 0
            // through Convert.ToInt32. Each Acumulado field receives the same value as its
            // matching non-accumulated field.
            return new RecobroEditarModelView
            {
                SecuenciaAusencia = ausencia.SECUENCIAAUSENCIA,
                CodServidor = ausencia.CODEMPLEADO,
                Servidor = ausencia.Empleado.NombreCompleto,
                NumVinculacion = ausencia.NUMVINCULACION,
                Vinculacion = (ausencia.Vinculacion.CODVINCULACIONESTADO == 1 ? "A" : "I") + " " +
                              ausencia.Vinculacion.FECHAINGRESOEMPRESA.ToShortDateString() + " (Normal) " +
                              ausencia.Vinculacion.VinculacionDetalle?.CODSITUACIONLABORAL + " " +
                              ausencia.Empleado.NombreCompleto,
                Fondo = empleadoPorFondo?.TERCERO,
                Nit = Convert.ToInt32(empleadoPorFondo?.NIT),
                TipoFondo = empleadoPorFondo?.CODFONDOTIPO,
                Mes = ausencia.FECHAOCURRENCIA?.Date.ToString("MMMM").ToUpper(),
                CodSeccional = ausencia.Vinculacion?.VinculacionDetalle?.Sucursal.CODSUCURSAL,
                Seccional = ausencia.Vinculacion?.VinculacionDetalle?.Sucursal.SUCURSAL,
                CodUnidadEjecutoria = ausencia.Vinculacion?.VinculacionDetalle?.Area.CODAREA,
                UnidadEjecutoria = ausencia.Vinculacion?.VinculacionDetalle?.Area.AREA,
                AusenciaTipo = ausencia.AusenciaTipo?.AUSENCIATIPO,
                AusenciaSubtipo = ausencia.AusenciaSubTipo?.AUSENCIASUBTIPO,
                FechaInicial = ausencia.FECHAINICIO,
                FechaFinal = ausencia.FECHAFIN,
                FechaInicialOcurrencia = ausencia.FECHAOCURRENCIA,
                FechaFinalOcurrencia = ausencia.FECHAOCURRENCIA?
                    .AddDays(Convert.ToInt32(ausencia.DIASCALENDARIO.GetValueOrDefault() - 1)),
                DiasCalendario = Convert.ToInt32(ausencia.DIASCALENDARIO.GetValueOrDefault()),
                DiasHabiles = Convert.ToInt32(ausencia.DIASHABILES.GetValueOrDefault()),
                Recobro = (ausencia.AusenciaRecobro?.RECOBRO ?? "").Equals("S"),
                ValorPagadoFondo = ausencia.AusenciaRecobro?.VALORPAGADOFONDO,
                DiasIncapacidadNomina = Convert.ToInt32(ausencia.AusenciaRecobro?.DIASINCAPACIDADNOMINA),
                DiasPendientesNomina = Convert.ToInt32(ausencia.AusenciaRecobro?.DIASPENDIENTESNOMINA),
                ValorLiquidadoNomina = ausencia.AusenciaRecobro?.VALORLIQUIDADONOMINA,
                DiasIncapacidadNominaAcumulado =
                    Convert.ToInt32(ausencia.AusenciaRecobro?.DIASINCAPACIDADNOMINA),
                DiasPendientesNominaAcumulado =
                    Convert.ToInt32(ausencia.AusenciaRecobro?.DIASPENDIENTESNOMINA),
                ValorLiquidadoNominaAcumulado =
                    ausencia.AusenciaRecobro?.VALORLIQUIDADONOMINA,
                CodCiudad = ausencia.CODCIUDADENTIDAD,
                Ciudad = ausencia.CIUDAD,
                Entidad = ausencia.ENTIDAD,
                TieneRecobro = tieneRecobro,
                RecobroDatos = recobroDatosList
            };
        }

        /// <summary>
        /// Turns the data-layer sequence into a list, so it is enumerated only once.
        /// </summary>
        public async Task<List<RecobroPagoModelView>> ObtenerTodosPorAusenciayVinculacion(decimal secuenciaAusencia, decimal numVinculacion)
        {
            var listPagos = await _recobroBD.ObtenerTodosPorAusenciayVinculacion(secuenciaAusencia, numVinculacion);
            return listPagos.ToList();
        }
        /// <summary>
        /// Runs synchronously; the data layer computes the late-payment liquidation date from the
        /// start date, the number of working days and the date format string.
        /// </summary>
        public DateTime FechaLiquidacionMora(DateTime fechaInicial, int diasHabiles, string formatoFecha)
        {
            return _recobroBD.FechaLiquidacionMora(fechaInicial, diasHabiles, formatoFecha);
        }
        /// <summary>
        /// FECHAPAGO and FECHACREACION always take the local current time rather than any value
        /// from the model. Every nullable amount is stored as zero when null, and EsPagoTotal is
        /// stored as "S" or "N". SECUENCIAPAGO is copied from the model.
        /// </summary>
        public async Task Guardar(RecobroPagoModelView model)
        {
            var pagoMSS = new RecobroPago_MSS
            {
                USUARIO = model.Usuario,
                NUMVINCULACION = model.NumVinculacion,
                SECUENCIAAUSENCIA = model.SecuenciaAusencia,
                SECUENCIAPAGO = model.SecuenciaPago,
                FECHAPAGO = DateTime.Now,
                FECHAPAGOARLEPS = model.FechaPagoEPS,
                FECHACREACION = DateTime.Now,
                FECHALIQUIDACIONMORA = model.FechaLiquidacionMora,
                FECHADOCUMENTOAJUSTE = model.FechaDocumentoAjuste,
                FECHADOCUMENTOREINTEGRO = model.FechaDocumentoReintegro,
                FECHAOFICIODESCUENTO = model.FechaOficioDescuento,
                DIFERENCIA = model.Diferencia ?? decimal.Zero,
                DIFERENCIAMORA = model.DiferenciaMora ?? decimal.Zero,
                DIASINCAPACIDADNOMINA = model.DiasIncapacidadNomina ?? decimal.Zero,
                VALORPAGADOFONDO = model.ValorPagadoFondo ?? decimal.Zero,
                VALORPAGADOCAPITAL = model.ValorPagadoCapital ?? decimal.Zero,
                VALORPAGADOINTERES = model.ValorPagadoInteres ?? decimal.Zero,
                VALORLIQUIDADOMORA = model.ValorLiquidadoMora ?? decimal.Zero,
                VALORLIQUIDADONOMINA = model.ValorLiquidadoNomina ?? decimal.Zero,
                VALORAJUSTEDIFERENCIA = model.ValorAjusteDiferencia ?? decimal.Zero,
                VALORREINTEGROEMPLEADO = model.ValorReintegroEmpleado ?? decimal.Zero,
                VALORREINTEGRADOEPSPENSION = model.ValorReintegradoEpsPension ?? decimal.Zero,
                NODOCUMENTOAJUSTE = model.NoDocumentoAjuste,
                NODOCUMENTOREINTEGRO = model.NoDocumentoReintegro,
                NOOFICIODESCUENTO = model.NoOficioDescuento,
                CODNOMINA = model.CodNomina,
                VALORPAGADOTOTAL = model.ValorPagoTotal ?? decimal.Zero,
                ESPAGOTOTAL = model.EsPagoTotal ? "S" : "N"
            };
            await _recobroBD.Guardar(pagoMSS);
        }

        /// <summary>
        /// Returns the data layer's boolean result as it is; the payment is identified by absence
        /// sequence, linking number and payment sequence.
        /// </summary>
        public async Task<bool> Eliminar(decimal secuenciaAusencia, decimal numVinculacion, decimal secuenciaPago)
        {
            return await _recobroBD.Eliminar(secuenciaAusencia, numVinculacion, secuenciaPago);
        }

        /// <summary>
        /// Takes the same three-part key as Eliminar but calls the evolution delete of the data
        /// layer.
        /// </summary>
        public async Task<bool> EliminarRecobroEvolucion(decimal secuenciaAusencia, decimal numVinculacion, decimal secuenciaPago)
        {
            return await _recobroBD.EliminarRecobroEvolucion(secuenciaAusencia, numVinculacion, secuenciaPago);
        }

        public async Task<RecobroPagoModelView> ObtenerRecobroPago(decimal secuenciaAusencia, decimal numVinculacion, decimal secuenciaPago)
        {
            var listPagos = await _recobroBD.ObtenerRecobroPago(secuenciaAusencia, numVinculacion, secuenciaPago);
            return listPagos;
        }

        /// <summary>
        /// Evolutions and all documents for the absence are each loaded once. Each evolution then
        /// gets the documents whose SecuenciaEvolucion matches its own, so an evolution with no
        /// match gets an empty list. The Where runs once for every evolution, scanning all
        /// documents each time. The returned evolution objects are modified in place.
        /// </summary>
        public async Task<List<RecobroEvolucionModelView>> ObtenerTodosPorAusenciayVinculacionEvolucion(decimal secuenciaAusencia, decimal numVinculacion)
        {
            var listEvolucion = await _recobroBD.ObtenerTodosPorAusenciayVinculacionEvolucion(secuenciaAusencia, numVinculacion);
            var listDocuments = await _recobroBD.ObtenerTodosPorAusenciayVinculacionDocumento(secuenciaAusencia, numVinculacion);
            var list = listEvolucion.Select(a =>
            {
                var docs = listDocuments.Where(b => a.SecuenciaEvolucion == b.SECUENCIAEVOLUCION).ToList();
                a.Documentos = docs.Select(x =>
                {
                    var documento = new RecobroDocumentoModelView
                    {
                        SecuenciaDocumento = x.SECUENCIADOCUMENTO,
                        NombreDocumento = x.NOMBREDOCUMENTO,
                        DocumentoBytes = x.DOCUMENTO
                    };
                    // Converts the loaded bytes into their Base64 form on the view model before it
                    // is returned.
                    documento.TransformarArrByteToBase64();
                    return documento;
                }).ToList();
                return a;
            }).ToList();

            return list;
        }
        /// <summary>
        /// The evolution is saved with SECUENCIAEVOLUCION set to zero, and the saved entity
        /// returned by the data layer supplies the keys for the documents. FechaEstado.Value throws
        /// when FechaEstado is null, before anything is written. Missing state codes and a missing
        /// liquidated value default to zero.
        /// </summary>
        public async Task Guardar(RecobroEvolucionModelView model)
        {
            var evolucion = await _recobroBD.Guardar(new RecobroEvolucion_MSS
            {
                SECUENCIAAUSENCIA = model.SecuenciaAusencia,
                NUMVINCULACION = model.NumVinculacion,
                SECUENCIAEVOLUCION = decimal.Zero,
                CODESTADORECOBRO = model.CodEstadoRecobro.GetValueOrDefault(),
                CODESTADORECOBROTIPO = model.CodEstadoRecobroTipo.GetValueOrDefault(),
                FECHAESTADO = model.FechaEstado.Value,
                FECHACREACION = DateTime.Now,
                NODOCUMENTO = model.NumeroDocumentoRecobro,
                OBS = model.Obs,
                VALORLIQUIDADOEPSARL = model.ValorLiquidadoEpsArl.GetValueOrDefault(),
                USUARIO = model.Usuario
            });
            // Documents are saved one at a time, in order, each with SECUENCIADOCUMENTO set to
            // zero and its Base64 content converted back to bytes; Documentos must not be null.
            foreach (var x in model.Documentos)
                await _recobroBD.Guardar(new RecobroDocumento_MSS
                {
                    SECUENCIAAUSENCIA = evolucion.SECUENCIAAUSENCIA,
                    NUMVINCULACION = evolucion.NUMVINCULACION,
                    SECUENCIAEVOLUCION = evolucion.SECUENCIAEVOLUCION,
                    SECUENCIADOCUMENTO = decimal.Zero,
                    NOMBREDOCUMENTO = x.NombreDocumento,
                    DOCUMENTO = x.TransformarBase64ToArrByte(),
                    FECHACREACION = DateTime.Now
                });
        }

        // ReSharper disable once UnusedMember.Global
        public async Task<List<KeyValuePair<string, string>>> ObtenerComboBoxTodosLosEstadosRecobros()
        {
            var list = await ObtenerTodosLosEstadosRecobros();
            // The "#" format writes nothing for zero, so code 0 becomes an empty key while 7
            // becomes "7".
            return list.Select(x => new KeyValuePair<string, string>(x.CODESTADORECOBRO.ToString("#"),
                x.ESTADORECOBRO)).ToList();
        }
        public async Task<List<EstadoRecobroModelView>> ObtenerTodosLosEstadosRecobros()
        {
            // Maps each state to a view model with only its code and name.
            var list = await _recobroBD.ObtenerTodos();
            return list.Select(x => new EstadoRecobroModelView
            {
                CODESTADORECOBRO = x.CODESTADORECOBRO,
                ESTADORECOBRO = x.ESTADORECOBRO
            }).ToList();
        }

        // ReSharper disable once UnusedMember.Global
        public async
            Task<List<KeyValuePair<string, string>>> ObtenerComboBoxPorCodigoNombre(int limite,
                string valor)
        {
            // The search text is trimmed and lower-cased before it is sent with the limit, so a
            // null valor throws here; each key is the employee code formatted with "#0".
            List<EmpleadoModelView> model =
                await _recobroBD.ObtenerEmpleadoPorCodigoNombre(limite, valor.Trim().ToLower());
            return model.Select(x => new KeyValuePair<string, string>(x.CODEMPLEADO.ToString("#0"),
                x.NombreCompleto)).ToList();
        }
    }
}
