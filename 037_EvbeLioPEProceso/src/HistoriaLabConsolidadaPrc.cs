/*
 * Manages an employee's consolidated work-history periods: it reads and writes them through a
 * data-access object, trims overlapping date ranges, builds display rows and runs a review
 * workflow over their states. Most methods hand off to _historiaLabConsolidadaBD, which the
 * constructor creates and Dispose releases, so every call must come before disposal. Several
 * methods open a short-lived PrestacionEconomicaPrc or ProcesoPrestacionPrc on the same Motor, in
 * using blocks, to load a benefit or to find the entity whose CODCONEXION matches
 * Motor.Certificado.Entidad. The two normalization methods take lists the caller has already
 * loaded, for example from SeleccionarListaXEmpleado, and return trimmed periods. The workflow
 * methods decide which states a user may choose and whether the management screen is read-only,
 * and AgregarHistoriaLabPrestacion and RemoverHistoriaLabPrestacion link periods to a benefit or
 * unlink them, driven by a comma-separated token string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using EnumEstadoHistoriaLab = EvbeLio.PE.Modelo.EnumEstadoHistoriaLab;
using EstadoHistoriaLab_MPP = EvbeLio.PP.Modelo.EstadoHistoriaLab_MPP;
using HistoriaLabConsolidadaViewModel = EvbeLio.PE.Modelo.HistoriaLabConsolidadaViewModel;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using HistoriaLabConsolidadaBD = EvbeLio.PE.BD.HistoriaLabConsolidadaBD;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Process class for consolidated work-history records; it holds one data-access object built
    /// on the inherited Motor and releases it in Dispose.
    /// </summary>
    public class HistoriaLabConsolidadaPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region "Atributos"

        /// <summary>
        /// Data-access object behind every read and write here; it is created in the constructor,
        /// then disposed and set to null in Dispose, after which any method that uses it throws
        /// NullReferenceException.
        /// </summary>
        HistoriaLabConsolidadaBD _historiaLabConsolidadaBD;

        #endregion "Atributos"

        #region "Constructores"

        public HistoriaLabConsolidadaPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // Built from the inherited Motor after base(MotorBD) has run, so data access goes
            // through the engine the base class exposes.
            _historiaLabConsolidadaBD = new HistoriaLabConsolidadaBD(Motor);
        }

        #endregion "Constructores"

        #region "Metodos"

        protected override void Dispose(bool disposing)
        {
            // The data-access object is disposed only on explicit disposal; in both cases the
            // reference is cleared before the base class cleans up.
            if (disposing)
                _historiaLabConsolidadaBD.Dispose();
            _historiaLabConsolidadaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Consulta si de acuerdo a la configuracion del cliente,la normatividad de aplica el historial laboral consolidado
        /// </summary>
        /// <returns>bool</returns>
        public static bool AplicaHistoriaLabConsolidada(Motor motor)
        {
            // Reads the benefit configuration key HISLABCONAPL with N as the default, so a missing
            // setting turns the feature off.
            string configAPLHIST = PrestacionEconomicaPrc.ConfiguracionPrestacion(motor, "HISLABCONAPL", "N");
            // Exact, case-sensitive match: only S enables it, while s or any other value returns
            // false.
            return configAPLHIST == "S";
        }

        public HistoriaLabConsolidada_MPP Seleccionar(decimal codHistoriaLabConsolidada)
        {
            // Returns whatever the data layer returns for the code; GestionarHistoriaLabSolicitud
            // and AgregarHistoriaLabPrestacion treat a null result as not found and throw.
            return _historiaLabConsolidadaBD.Seleccionar(codHistoriaLabConsolidada);
        }

        /// <summary>
        /// Consulta la lista del historial laboral consolidado para una prestación economica
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestación economica</param>
        /// <returns>List</returns>
        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXPrestacion(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                PrestacionEconomica_MPE modelo = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                // A missing benefit throws instead of returning an empty list, so callers can tell
                // a bad code from an employee with no history.
                if (modelo == null)
                    throw new ApplicationException(string.Format("No se encontro la prestación con identificador {0}", codPrestacionEconomica));

                // The history is keyed by employee, not by benefit: the benefit only supplies
                // CODEMPLEADO, and no start-date filter is passed, so all of that employee's
                // periods are requested.
                return SeleccionarListaXEmpleado(modelo.CODEMPLEADO);
            }
        }

        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado, DateTime? fechaDesde = null)
        {
            // fechaDesde is passed through unchanged, so null leaves the start-date filtering to
            // the data layer.
            return _historiaLabConsolidadaBD.SeleccionarListaXEmpleado(codEmpleado, fechaDesde);
        }

        /// <summary>
        /// Builds a list of periods that don't overlap: items are taken in start order and each is
        /// trimmed against the periods already accepted. The input list and its items are left
        /// unchanged, and every output item is a new object that copies only the code, the dates,
        /// the absence days, the fund fields and the weeks.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> CargarHistoriaLabNormalizada(List<HistoriaLabConsolidada_MPP> lista, DateTime? fechaFinPrestacion = null)
        {
            List<HistoriaLabConsolidada_MPP> listaFinal = new List<HistoriaLabConsolidada_MPP>();

            // Items are processed in start order, so in an overlap the period that began first
            // keeps the shared days and the later one is trimmed.
            var lstOrdenada = lista.OrderBy(x => x.FECHAINI);

            foreach (HistoriaLabConsolidada_MPP item in lstOrdenada)
            {
                DateTime FECHAINI = item.FECHAINI;
                // An open-ended period ends at fechaFinPrestacion when one is given, otherwise
                // today.
                DateTime FECHAFIN = item.FECHAFIN ?? fechaFinPrestacion ?? DateTime.Today;

                // The cutoff also clips closed periods that run past it, so when
                // fechaFinPrestacion is given no output end is later than it.
                if (fechaFinPrestacion.HasValue && FECHAFIN > fechaFinPrestacion)
                    FECHAFIN = fechaFinPrestacion.Value;

                // The overlap test uses inclusive bounds, so sharing even one day counts, while
                // periods that merely touch (one ends the day before the other starts) don't. The
                // matches are found once, from the clipped bounds, before any trimming.
                var lstFechasExistente = listaFinal.Where(x => ((x.FECHAINI <= FECHAFIN) && (x.FECHAFIN >= FECHAINI))).ToList();
                if (lstFechasExistente != null && lstFechasExistente.Any())
                {
                    foreach (HistoriaLabConsolidada_MPP itemFecha in lstFechasExistente)
                    {
                        // Worked case: accepted days 1–90, item days 60–150. Start 60 ≥ 1, so the
                        // start moves to 91; end 150 > 90 stays, which gives days 91–150.
                        FECHAINI = FECHAINI >= itemFecha.FECHAINI
                         ? (itemFecha.FECHAFIN ?? fechaFinPrestacion ?? DateTime.Today).AddDays(1)
                            : FECHAINI;

                        // When the item doesn't end past the accepted period, its end moves to the
                        // day before that period starts. Example: accepted days 1–90, item days
                        // 20–50: the end becomes day 0 and the start has already become 91.
                        FECHAFIN = FECHAFIN > itemFecha.FECHAFIN
                         ? FECHAFIN : itemFecha.FECHAINI.AddDays(-1);
                    }

                    // A period fully covered by accepted ones ends with start after end and adds
                    // nothing. With several overlaps, the running bounds give a single piece.
                    if (FECHAINI <= FECHAFIN)
                    {
                        // The trimmed piece keeps the source item's code, so it can be traced back
                        // to the stored record.
                        HistoriaLabConsolidada_MPP modelo = new HistoriaLabConsolidada_MPP
                        {
                            CODHISTORIALABCONSOLIDADA = item.CODHISTORIALABCONSOLIDADA,
                            FECHAINI = FECHAINI,
                            FECHAFIN = FECHAFIN,
                            DIASAUSENCIAS = item.DIASAUSENCIAS,
                            EsFondoPrivado = item.EsFondoPrivado,
                            CodPensionFondoPrivado = item.CodFondoPrivado,
                            CodFondoPrivado = item.CodFondoPrivado,
                            Semanas = item.Semanas
                        };
                        listaFinal.Add(modelo);
                    }
                }
                else
                {
                    // With no overlap the item is copied as it is, except that its end may be
                    // filled in or clipped; its start stays as stored.
                    listaFinal.Add(new HistoriaLabConsolidada_MPP
                    {
                        CODHISTORIALABCONSOLIDADA = item.CODHISTORIALABCONSOLIDADA,
                        FECHAINI = FECHAINI,
                        FECHAFIN = FECHAFIN,
                        DIASAUSENCIAS = item.DIASAUSENCIAS,
                        EsFondoPrivado = item.EsFondoPrivado,
                        CodPensionFondoPrivado = item.CodFondoPrivado,
                        CodFondoPrivado = item.CodFondoPrivado,
                        Semanas = item.Semanas
                    });
                }
            }

            // Output follows the source start order, with each input item appearing at most once.
            return listaFinal;
        }

        /// <summary>
        /// Unlike CargarHistoriaLabNormalizada, this method trims only against periods whose fund
        /// is in codFondoColpensionesLista, and it edits the input items in place instead of
        /// copying them; no item is ever removed.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> CargarHistoriaLabNormalizadaColpensiones(List<HistoriaLabConsolidada_MPP> lista,
            List<decimal> codFondoColpensionesLista, DateTime? fechaFinPrestacion = null)
        {
            List<HistoriaLabConsolidada_MPP> listaFinal;

            // With no funds listed there is nothing to trim against, so the same list instance
            // comes back in its original order, unsorted.
            if (!codFondoColpensionesLista.Any())
            {
                listaFinal = lista;
            }
            else
            {
                var lstOrdenada = lista.OrderBy(x => x.FECHAINI).ToList();
                // Periods of the listed funds, in start order; these are the only periods the
                // others are trimmed against. An entry with a null end compares as false in the
                // overlap test below, so it trims nothing.
                var lsFondosColOrd = lstOrdenada.Where(x => x.CodFondoPrivado.HasValue && codFondoColpensionesLista.Contains(x.CodFondoPrivado.Value)).ToList();

                foreach (HistoriaLabConsolidada_MPP item in lstOrdenada)
                {
                    DateTime FECHAINI = item.FECHAINI;
                    // Open ends and the cutoff are handled as in CargarHistoriaLabNormalizada, but
                    // these bounds are written back only when a trim happens; an item with no
                    // overlap keeps its stored end, even if that end is null or past the cutoff.
                    DateTime FECHAFIN = item.FECHAFIN ?? fechaFinPrestacion ?? DateTime.Today;

                    if (fechaFinPrestacion.HasValue && FECHAFIN > fechaFinPrestacion)
                        FECHAFIN = fechaFinPrestacion.Value;

                    // Items whose fund matches any listed-fund period are left untouched,
                    // including those periods themselves, so they never trim one another.
                    if (item.CodFondoPrivado.HasValue && lsFondosColOrd.Any(x => x.CodFondoPrivado == item.CodFondoPrivado))
                    { }
                    else
                    {
                        // The overlap test is inclusive here too, and it runs once, on the bounds
                        // computed above.
                        var lstFechasExistente = lsFondosColOrd.Where(x => ((x.FECHAINI <= FECHAFIN) && (x.FECHAFIN >= FECHAINI))).ToList();
                        if (lstFechasExistente != null && lstFechasExistente.Any())
                        {
                            foreach (HistoriaLabConsolidada_MPP itemFecha in lstFechasExistente)
                            {
                                // The same start and end rule as CargarHistoriaLabNormalizada:
                                // listed-fund days 1–90 against an item on days 60–150 yields days
                                // 91–150.
                                FECHAINI = FECHAINI >= itemFecha.FECHAINI
                                 ? (itemFecha.FECHAFIN ?? fechaFinPrestacion ?? DateTime.Today).AddDays(1)
                                    : FECHAINI;

                                FECHAFIN = FECHAFIN > itemFecha.FECHAFIN
                                 ? FECHAFIN : itemFecha.FECHAINI.AddDays(-1);

                                // The item is updated only while the running bounds stay valid. A
                                // fully covered period keeps its last valid bounds, or its stored
                                // ones if the first trim already inverts them, instead of being
                                // dropped.
                                if (FECHAINI <= FECHAFIN)
                                {
                                    // This writes into the caller's object: lstOrdenada is a new
                                    // list, but it holds the same item references as lista.
                                    item.FECHAINI = FECHAINI;
                                    item.FECHAFIN = FECHAFIN;
                                }
                            }
                        }
                    }
                }

                // The returned list is the sorted copy, holding the same, possibly modified,
                // objects as the input.
                listaFinal = lstOrdenada;
            }

            return listaFinal;
        }

        /// <summary>
        /// Builds display rows for an employee's history, keeping only records with
        /// ESNOVEDADVINCULACION equal to N or flagged by EsNovedadRetiro. If none qualify, an empty
        /// list comes back and no entity or state lookup is made.
        /// </summary>
        public List<HistoriaLabConsolidadaViewModel> ObtenerHistoriaLabConsolidadaView(decimal codEmpleado)
        {
            using (ProcesoPrestacionPrc _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                List<HistoriaLabConsolidada_MPP> lista = this.SeleccionarListaXEmpleado(codEmpleado);
                List<HistoriaLabConsolidadaViewModel> listaView = new List<HistoriaLabConsolidadaViewModel>();

                if (lista != null && lista.Any(x => (x.ESNOVEDADVINCULACION == "N") || x.EsNovedadRetiro))
                {
                    List<Entidad_MH> entidades = _procesoPrestacionPrc.CargarEntidades();
                    // The local entity is the one whose CODCONEXION matches the certificate's
                    // entity. If none matches, 0 is used, so only records with CODENTIDAD 0 would
                    // show as L.
                    decimal codEntidadLocal = entidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad)?.CODENTIDAD ?? 0;
                    List<EstadoHistoriaLab_MPP> estados = this.SeleccionarEstadoLista();

                    // Rows are sorted by start date, and each numeric code is formatted with #0 as
                    // integer text, so 12.0 becomes 12. ToShortDateString follows the current
                    // culture, and missing dates or acts become empty strings. Entidad and Estado
                    // are null when their code has no match, and Agregado always starts as 0.
                    listaView = lista.Where(x => (x.ESNOVEDADVINCULACION == "N") || x.EsNovedadRetiro).OrderBy(x=>x.FECHAINI).Select(x => new HistoriaLabConsolidadaViewModel()
                    {
                        CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString("#0"),
                        CodEntidad = x.CODENTIDAD.ToString("#0"),
                        Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                        TipoEntidad = x.CODENTIDAD == codEntidadLocal ? "L" : "E",
                        CodNovedad = x.CODNOVEDAD.ToString("#0"),
                        Novedad = x.NOVEDAD,
                        TipoAA = x.ACTOADMINISTRATIVO ?? "",
                        NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                        FechaAA = x.FECHAACTOADMINISTRATIVO.HasValue  ? x.FECHAACTOADMINISTRATIVO.Value.ToShortDateString() : "" ,
                        FechaPosesion = x.POSESIONFECHA.HasValue  ? x.POSESIONFECHA.Value.ToShortDateString() :  "",
                        Desde = x.FECHAINI.ToShortDateString(),
                        Hasta = x.FECHAFIN.HasValue ? x.FECHAFIN.Value.ToShortDateString() : "" ,
                        CodEstado = x.CODESTADOHISTORIALAB.ToString("#0"),
                        Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                        Agregado = "0",
                    }).ToList();
                }

                return listaView;
            }
        }

        public void Insertar(HistoriaLaboral_MPE modelo, EnumEstadoHistoriaLab estadoHistoria)
        {
            // Maps the incoming model to a stored record with the given state. Null numeric keys
            // and BASICO become 0, a null start becomes the fixed default date below, and
            // DIASAUSENCIAS passes through even when null.
            HistoriaLabConsolidada_MPP nuevoModelo = new HistoriaLabConsolidada_MPP
            {
                CODENTIDAD = modelo.CODENTIDAD,
                CODEMPLEADO = modelo.CODEMPLEADO ?? 0,
                NUMVINCULACION = modelo.NUMVINCULACION ?? 0,
                VINCULACIONDET = modelo.VINCULACIONDET ?? 0,
                ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION,
                CODESTADOHISTORIALAB = (decimal) estadoHistoria,
                CODNOVEDAD = modelo.CODNOVEDAD ?? 0,
                NOVEDAD = modelo.NOVEDAD,

                FECHAINI = (DateTime)(modelo.FECHAINI ?? new DateTime(1900, 1, 1)),
                FECHAFIN = modelo.FECHAFIN,

                BASICO = modelo.BASICO ?? 0,
                BASICOENCARGO = modelo.BASICOENCARGO,

                CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO,
                ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO,
                NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO,
                FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO,
                POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO,
                POSESIONNUMERO = modelo.POSESIONNUMERO,
                POSESIONFECHA = modelo.POSESIONFECHA,
                DIASAUSENCIAS = modelo.DIASAUSENCIAS
            };

            _historiaLabConsolidadaBD.Insertar(nuevoModelo);
        }

        public void Actualizar(HistoriaLaboral_MPE modelo, decimal codHistoriaLabConsolidada)
        {
            // Same mapping as Insertar, except that the state is always reset to Pendiente,
            // whatever it was, and a null DIASAUSENCIAS becomes 0.
            HistoriaLabConsolidada_MPP nuevoModelo = new HistoriaLabConsolidada_MPP
            {
                CODENTIDAD = modelo.CODENTIDAD,
                CODEMPLEADO = modelo.CODEMPLEADO ?? 0,
                NUMVINCULACION = modelo.NUMVINCULACION ?? 0,
                VINCULACIONDET = modelo.VINCULACIONDET ?? 0,
                ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION,
                CODESTADOHISTORIALAB = (decimal) EnumEstadoHistoriaLab.Pendiente,
                CODNOVEDAD = modelo.CODNOVEDAD ?? 0,
                NOVEDAD = modelo.NOVEDAD,

                FECHAINI = (DateTime)(modelo.FECHAINI ?? new DateTime(1900, 1, 1)),
                FECHAFIN = modelo.FECHAFIN,

                BASICO = modelo.BASICO ?? 0,
                BASICOENCARGO = modelo.BASICOENCARGO,

                CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO,
                ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO,
                NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO,
                FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO,
                POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO,
                POSESIONNUMERO = modelo.POSESIONNUMERO,
                POSESIONFECHA = modelo.POSESIONFECHA,
                DIASAUSENCIAS = modelo.DIASAUSENCIAS ?? 0
            };

            // The target row is chosen by codHistoriaLabConsolidada, not by any code inside the
            // model.
            _historiaLabConsolidadaBD.Actualizar(nuevoModelo, codHistoriaLabConsolidada);
        }

        public List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            // State catalog that both the display rows and SeleccionarEstadoGestion look up names
            // and codes in.
            return _historiaLabConsolidadaBD.SeleccionarEstadoLista();
        }

        public void Eliminar(decimal codEntidad, decimal numVinculacion, decimal vinculacionDet)
        {
            // Deletes by entity, NUMVINCULACION and VINCULACIONDET, the same key fields that
            // Insertar copies from the model.
            _historiaLabConsolidadaBD.Eliminar(codEntidad, numVinculacion, vinculacionDet);
        }

        public void Eliminar(List<decimal> codHistoriaLabConsolidadaLista)
        {
            _historiaLabConsolidadaBD.Eliminar(codHistoriaLabConsolidadaLista);
        }

        public List<MotivoHistoriaLab_MPP> SeleccionarMotivoLista(decimal codEstadoHistoriaLab)
        {
            return _historiaLabConsolidadaBD.SeleccionarMotivoLista(codEstadoHistoriaLab);
        }

        /// <summary>
        /// Actualiza el estado del registro del historial laboral consolidado
        /// </summary>
        public void ActualizarGestion(decimal codHistoriaLabConsolidada, decimal codEstadoHistoriaLab, decimal codMotivoHistoriaLab, string observacion)
        {
            //Recuperar entidad del backoffice actual
            Entidad_MH entidadModelo;
            using (PrestacionEconomicaPrc _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                List<Entidad_MH> entidades = _prestacionEconomicaPrc.SeleccionarEntidadLista();
                // The current entity is found by matching CODCONEXION against the certificate's
                // entity.
                entidadModelo = entidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                // Without a match this throws before anything is written.
                if (entidadModelo == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }
            
            // The resolved CODENTIDAD is passed along with the new state, reason and note, so the
            // data layer receives which entity made the change.
            _historiaLabConsolidadaBD.ActualizarGestion(codHistoriaLabConsolidada, codEstadoHistoriaLab, codMotivoHistoriaLab, observacion, entidadModelo.CODENTIDAD);
        }

        /// <summary>
        /// Gathers what the management screen needs: the record's owning entity, the current user's
        /// entity, the current state and the record's management entries. It throws if the record
        /// or the current entity can't be found, and both checks run before the management entries
        /// are read.
        /// </summary>
        public GestionarHistoriaLabViewModel GestionarHistoriaLabSolicitud(decimal codHistoriaLabConsolidada)
        {
            GestionarHistoriaLabViewModel modelo = new GestionarHistoriaLabViewModel();

            HistoriaLabConsolidada_MPP hlModelo = this.Seleccionar(codHistoriaLabConsolidada);
            if (hlModelo == null) throw new ApplicationException(string.Format("No se encontró un registro de historia con el identificador {0}", codHistoriaLabConsolidada));

            Entidad_MH entidadModelo;
            List<Entidad_MH> entidades;
            using (PrestacionEconomicaPrc _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                entidades= _prestacionEconomicaPrc.SeleccionarEntidadLista();
                entidadModelo = entidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidadModelo == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }

            // These two codes are what SeleccionarEstadoGestion compares to decide which actions
            // are offered.
            modelo.CodEntidadRegistro = hlModelo.CODENTIDAD;
            modelo.CodEntidadActual = entidadModelo.CODENTIDAD;
            modelo.CodEstadoActual = hlModelo.CODESTADOHISTORIALAB;

            modelo.GestionarHistoriaLabLista = _historiaLabConsolidadaBD.SeleccionarGestionHistoriaLabConsolidada(codHistoriaLabConsolidada);

            return modelo;
        }

        public List<EstadoHistoriaLab_MPP> SeleccionarEstadoGestion(decimal codEntidadRegistro, decimal codEntidadActual, bool esSolicitud, bool esRespuesta)
        {
            bool opcionAprobar = false;
            bool opcionSolicitar = false;
            bool opcionDevolver = false;
            List<EstadoHistoriaLab_MPP> listaEstados = this.SeleccionarEstadoLista();

            // Only the entity that registered the record is offered Aprobado.
            if (codEntidadRegistro == codEntidadActual)
                opcionAprobar = true;

            // Because this is an else-if, a request from the owning entity falls through to the
            // esRespuesta check: owner 5, current 5, with esSolicitud and esRespuesta both true,
            // gives Aprobado and Devuelto.
            if (esSolicitud && codEntidadRegistro != codEntidadActual)
                opcionSolicitar = true;
            else if (esRespuesta)
                opcionDevolver = true;

            // Example: owner 5, current 7, esSolicitud true gives only Solicitado; owner 5,
            // current 7, with both flags false gives an empty list.
            listaEstados = listaEstados.Where(x => (opcionAprobar && x.CODESTADOHISTORIALAB == (decimal)EnumEstadoHistoriaLab.Aprobado) ||
                (opcionSolicitar && x.CODESTADOHISTORIALAB == (decimal)EnumEstadoHistoriaLab.Solicitado) ||
                (opcionDevolver && x.CODESTADOHISTORIALAB == (decimal)EnumEstadoHistoriaLab.Devuelto)).ToList();

            return listaEstados;
        }

        /// <summary>
        /// Regla para mostrar el botón para guardar gestion o para visualizar gestion
        /// </summary>
        public bool EsSoloLecturaGestion(decimal editarHistoriaLab, decimal codEstadoActual)
        {
            // Read-only when editing is off (0) or the state is Aprobado, Rechazado or Solicitado;
            // editing 1 with Pendiente or Devuelto gives false, so saving is allowed.
            return ((editarHistoriaLab == 0) ||
                        (codEstadoActual == (decimal)EnumEstadoHistoriaLab.Aprobado) ||
                        (codEstadoActual == (decimal)EnumEstadoHistoriaLab.Rechazado)) ||
                             (codEstadoActual == (decimal)EnumEstadoHistoriaLab.Solicitado);

        }

        /// <summary>
        /// Regla para mostrar el botón para guardar gestion o para visualizar gestion
        /// </summary>
        public bool EsSoloLecturaGestionRespuesta(decimal codEstadoActual)
        {
            // A response can be saved only while the record is in Solicitado; every other state is
            // read-only.
            return codEstadoActual != (decimal)EnumEstadoHistoriaLab.Solicitado;

        }

        /// <summary>
        /// Links consolidated records to a benefit by copying each one into that benefit's work
        /// history.
        /// </summary>
        public void AgregarHistoriaLabPrestacion(decimal codPrestacionEconomica, string historiaLabLista)
        {
            using (PrestacionEconomicaPrc _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                using (ProcesoPrestacionPrc _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                {
                    var prestacionModelo = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                    if (prestacionModelo == null)
                        throw new ApplicationException(string.Format("No se encontró una prestación con identificador {0}", codPrestacionEconomica));

                    // Tokens are split on commas without trimming, and only those containing agr-
                    // are used, so agr-12,rem-5,agr-30 yields codes 12 and 30. Contains matches
                    // anywhere in the token, and the rest of the token must parse as a decimal or
                    // Convert.ToDecimal throws.
                    var listaPost = historiaLabLista.Split(',');
                    List<decimal> codHistoriaLabConsolidadaLista = new List<decimal>();
                    List<HistoriaLaboral_MPE> historiaLaboralLista = new List<HistoriaLaboral_MPE>();
                    foreach (string item in listaPost)
                    {
                        if (item.Contains("agr-"))
                        {
                            decimal codHistoriaLabConsolidada = Convert.ToDecimal(item.Replace("agr-", ""));

                            // Each code is checked before anything is written, so a single missing
                            // record aborts the whole call with no changes.
                            var hlModelo = Seleccionar(codHistoriaLabConsolidada);
                            if (hlModelo == null)
                                throw new ApplicationException(string.Format("No se encontró el registro de historia consolidada con el identificador {0}", codHistoriaLabConsolidada));

                            codHistoriaLabConsolidadaLista.Add(codHistoriaLabConsolidada);

                            // The copy keeps the consolidated code in CODHISTORIALABCONSOLIDADA,
                            // linking the benefit entry back to its source record.
                            HistoriaLaboral_MPE hlNuevo = new HistoriaLaboral_MPE
                            {
                                CODPRESTACIONECONOMICA = codPrestacionEconomica,
                                CODENTIDAD = hlModelo.CODENTIDAD,
                                NOVEDAD = hlModelo.NOVEDAD,
                                ACTOADMINISTRATIVO = hlModelo.ACTOADMINISTRATIVO,
                                NUMEROACTOADMINISTRATIVO = hlModelo.NUMEROACTOADMINISTRATIVO,
                                FECHAACTOADMINISTRATIVO = hlModelo.FECHAACTOADMINISTRATIVO,
                                POSESIONFECHA = hlModelo.POSESIONFECHA,
                                FECHAINI = hlModelo.FECHAINI,
                                FECHAFIN = hlModelo.FECHAFIN,
                                BASICO = hlModelo.BASICO,
                                BASICOENCARGO = hlModelo.BASICOENCARGO,
                                NUMVINCULACION = hlModelo.NUMVINCULACION,
                                VINCULACIONDET = hlModelo.VINCULACIONDET,

                                CODHISTORIALABCONSOLIDADA = codHistoriaLabConsolidada,
                                CODEMPLEADO = hlModelo.CODEMPLEADO,
                                ESNOVEDADVINCULACION = hlModelo.ESNOVEDADVINCULACION,
                                CODNOVEDAD = hlModelo.CODNOVEDAD,
                                CODACTOADMINISTRATIVO = hlModelo.CODACTOADMINISTRATIVO,
                                POSESIONCODACTOADMINISTRATIVO = hlModelo.POSESIONCODACTOADMINISTRATIVO,
                                POSESIONNUMERO = hlModelo.POSESIONNUMERO,
                                DIASAUSENCIAS = hlModelo.DIASAUSENCIAS
                            };
                            historiaLaboralLista.Add(hlNuevo);
                        }
                    }

                    // Deletion for the same codes runs before insertion; with no agr- tokens,
                    // neither call is made.
                    if (historiaLaboralLista.Any())
                    {
                        _prestacionEconomicaPrc.EliminarHistoriaLaboralLista(codPrestacionEconomica, codHistoriaLabConsolidadaLista);
                        _procesoPrestacionPrc.InsertarHistoriaLaboral(historiaLaboralLista);
                    }
                }
            }
        }

        public void RemoverHistoriaLabPrestacion(decimal codPrestacionEconomica, string historiaLabLista)
        {
            using (PrestacionEconomicaPrc _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                // The benefit is only checked for existence; its data isn't used further.
                var prestacionModelo = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                if (prestacionModelo == null)
                    throw new ApplicationException(string.Format("No se encontró una prestación con identificador {0}", codPrestacionEconomica));

                // Same token format as AgregarHistoriaLabPrestacion but with rem-: agr-12,rem-5
                // yields only 5. These codes aren't looked up before deleting.
                var listaPost = historiaLabLista.Split(',');
                List<decimal> codHistoriaLabLista = new List<decimal>();
                foreach (string item in listaPost)
                {
                    if (item.Contains("rem-"))
                    {
                        decimal codHistoriaLab = Convert.ToDecimal(item.Replace("rem-", ""));
                        codHistoriaLabLista.Add(codHistoriaLab);
                    }
                }

                // No deletion call is made when no rem- token is present.
                if (codHistoriaLabLista.Any())
                    _prestacionEconomicaPrc.EliminarHistoriaLaboralLista(codPrestacionEconomica, codHistoriaLabLista);
            }
        }
        public EmpleadoBasico_M SeleccionarEmpleado(decimal codEmpleado)
        {
            return _historiaLabConsolidadaBD.SeleccionarEmpleado(codEmpleado);
        }

        /// <summary>
        /// Returns a new model holding only FiltroLista; the incoming filter goes to the data layer
        /// together with the current entity's code but isn't returned.
        /// </summary>
        public ValidarCertificadoFiltroViewModel CargarValidarCertificadoFiltro(ValidarCertificadoFiltroViewModel modeloFiltro)
        {
            using (ProcesoPrestacionPrc _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                ValidarCertificadoFiltroViewModel modelo = new ValidarCertificadoFiltroViewModel();

                List<Entidad_MH> entidades = _procesoPrestacionPrc.CargarEntidades();
                Entidad_MH entidad = entidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                // Throws when no entity matches the certificate, as ActualizarGestion does.
                if (entidad == null)
                    throw new ApplicationException("No se pudo cargar la información de la entidad");

                modelo.FiltroLista = _historiaLabConsolidadaBD.CargarValidarFiltroItem(entidad.CODENTIDAD, modeloFiltro);

                return modelo;
            }
        }

        /// <summary>
        /// Loads the employee's name and history for editing; an unknown employee gives an empty
        /// name rather than an error.
        /// </summary>
        public ValidarCertificadoEditarViewModel CargarValidarCertificadoEditar(decimal codEntidad, decimal codEmpleado)
        {
            using (ProcesoPrestacionPrc _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                ValidarCertificadoEditarViewModel modelo = new ValidarCertificadoEditarViewModel { CodEmpleado = codEmpleado };

                modelo.Empleado = this.SeleccionarEmpleado(codEmpleado)?.EMPLEADO ?? "";
                // This data-layer overload takes codEntidad as its second argument, unlike this
                // class's SeleccionarListaXEmpleado, which takes an optional start date.
                modelo.HistoriaLabConsolidada = _historiaLabConsolidadaBD.SeleccionarListaXEmpleado(codEmpleado, codEntidad);

                return modelo;
            }
        }

        #endregion "Metodos"
    }
}
