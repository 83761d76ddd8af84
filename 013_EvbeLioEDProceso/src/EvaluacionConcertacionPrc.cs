/*
 * Manages the agreement record that ties an evaluation, an employee and a sequence number to a set
 * of labor commitments and behavioral competencies, and moves it through the flow codes BO, RE, DE
 * and CO. Public methods load the header through _bd and the two detail sets through _bdLab and
 * _bdComp, map each DataRow to an item, check the flow code and the row rules, and only then
 * write. Each data-access object exposes its latest query result in DataSource, so every select
 * has to be read before that same object runs another query. Rejections open adjustment rows
 * through _bdAjuste, whose change history is kept as a JSON list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
// using EOProceso = EvbeLio.EO.Proceso;  (AtributoPrc, MetaPrc and MetaItem stand in the namespace EOProceso itself, 051)
using System.Web.Script.Serialization;
using System.Text;
namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// Business layer for one agreement. It owns four data-access objects built on the shared
    /// Motor, whose Certificado.Usuario is passed to the header, detail and adjustment writes.
    /// </summary>
    public class EvaluacionConcertacionPrc : BasePrc
    {
        /// <summary>
        /// Header access. Its selects feed MapCabecera, and its writes change the flow code, the
        /// agreement flags and the filing numbers.
        /// </summary>
        private EvaluacionConcertacionBD _bd;
        /// <summary>
        /// Labor commitment rows. Several methods reuse this object in turn, so a DataSource value
        /// read from it is only valid until the next select on it.
        /// </summary>
        private EvaluacionCompromisoLabBD _bdLab;
        /// <summary>
        /// Behavioral competency rows. These follow the same DataSource reuse rule as _bdLab.
        /// </summary>
        private EvaluacionCompetenciaCompBD _bdComp;
        /// <summary>
        /// Adjustment rows created when a party rejects the agreement. SeleccionarPorConcertacion
        /// and SeleccionarPorConcertacionHistorico are both read by mapping only the first returned
        /// row.
        /// </summary>
        private EvaluacionConcertacionAjusteBD _bdAjuste;

        /// <summary>
        /// All four data-access objects receive the Motor held by the base class, so they share its
        /// certificate and its configuration reader.
        /// </summary>
        public EvaluacionConcertacionPrc(Motor motor) : base(motor)
        {
            _bd = new EvaluacionConcertacionBD(Motor);
            _bdLab = new EvaluacionCompromisoLabBD(Motor);
            _bdComp = new EvaluacionCompetenciaCompBD(Motor);
            _bdAjuste = new EvaluacionConcertacionAjusteBD(Motor);
        }
        /// <summary>
        /// Managed objects are disposed only on the disposing path, but the fields are cleared on
        /// both paths. The ?. guards let a repeated Dispose call run without a null reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bd?.Dispose();
                _bdLab?.Dispose();
                _bdComp?.Dispose();
                _bdAjuste?.Dispose();
            }

            _bd = null;
            _bdLab = null;
            _bdComp = null;
            _bdAjuste = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs the filtered search and maps each row to a view model. A missing or empty table
        /// yields an empty list, never null. CODCONCERTACION and the dates may be DBNull and map to
        /// null, and a null evaluator becomes 0. CODEVALUACION, CODEMPLEADO and SECUENCIA are
        /// converted without a check, so a DBNull in any of them makes Convert.ToDecimal throw.
        /// </summary>
        public List<ConcertacionFiltroVM> ConsultarConcertaciones(decimal? codEvaluacion, decimal? codEmpleado, decimal? codEvaluador, string estadoFlujo, DateTime? fechaInicioEvaluacion, DateTime? fechaFinEvaluacion)
        {
            List<ConcertacionFiltroVM> lista = new List<ConcertacionFiltroVM>();

            _bd.SeleccionarFiltro(codEvaluacion, codEmpleado, codEvaluador, estadoFlujo, fechaInicioEvaluacion, fechaFinEvaluacion);
            DataTable dt = _bd.DataSource;

            // Both a null DataSource and a table with no rows end here with the empty list.
            if (dt == null || dt.Rows.Count == 0)
            {
                return lista;
            }

            foreach (DataRow row in dt.Rows)
            {
                lista.Add(new ConcertacionFiltroVM
                {
                    CodConcertacion = row["CODCONCERTACION"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(row["CODCONCERTACION"]),
                    CodEvaluacion = Convert.ToDecimal(row["CODEVALUACION"]),
                    CodEmpleado = Convert.ToDecimal(row["CODEMPLEADO"]),
                    CodEvaluador = row["CODEVALUADOR"] == DBNull.Value ? 0 : Convert.ToDecimal(row["CODEVALUADOR"]),
                    EstadoFlujo = row["ESTADOFLUJO"] == DBNull.Value ? null : Convert.ToString(row["ESTADOFLUJO"]),
                    FechaConcertacion = row["FECHACONCERTACION"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHACONCERTACION"]),
                    Secuencia = Convert.ToDecimal(row["SECUENCIA"]),
                    Radicado = row["RADICADO"] == DBNull.Value ? null : Convert.ToString(row["RADICADO"]),
                    FechaIniEvaluacionResultado = row["FECHAINI"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAINI"]),
                    FechaFinEvaluacionResultado = row["FECHAFIN"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAFIN"])
                });
            }

            return lista;
        }

        /// <summary>
        /// Passes straight through to the data layer with the same six filter arguments that
        /// ConsultarConcertaciones uses. This class adds no logic of its own.
        /// </summary>
        public string GenerarSqlWhereFiltroConcertacion(decimal? codEvaluacion, decimal? codEmpleado, decimal? codEvaluador, string estadoFlujo, DateTime? fechaInicioEvaluacion, DateTime? fechaFinEvaluacion)
        {
            return _bd.GenerarSqlWhereFiltroConcertacion(codEvaluacion, codEmpleado, codEvaluador, estadoFlujo, fechaInicioEvaluacion, fechaFinEvaluacion);
        }

        /// <summary>
        /// Returns whatever view name the data layer reports for the filter screen, unchanged.
        /// </summary>
        public string ObtenerVistaUsuarioFiltroConcertacion()
        {
            return _bd.ObtenerVistaUsuarioFiltroConcertacion();
        }
        /// <summary>
        /// Returns the active header for the triple, or null when there is none. ObtenerOCrear and
        /// the evidence and progress methods read null as meaning no active agreement.
        /// </summary>
        public EvaluacionConcertacionItem SeleccionarActiva(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            _bd.SeleccionarActiva(codEvaluacion, codEmpleado, secuencia);
            DataTable dt = _bd.DataSource;
            // Only the first row is mapped. Any further rows returned for the same triple are
            // ignored.
            if (dt == null || dt.Rows.Count == 0) return null;
            return MapCabecera(dt.Rows[0]);
        }

        /// <summary>
        /// Looks the header up by its own code, whatever its flow. The filing-number methods use
        /// this because they only need header fields.
        /// </summary>
        public EvaluacionConcertacionItem SeleccionarPorCodigo(decimal codConcertacion)
        {
            _bd.SeleccionarPorCodigo(codConcertacion);
            DataTable dt = _bd.DataSource;
            if (dt == null || dt.Rows.Count == 0) return null;
            return MapCabecera(dt.Rows[0]);
        }

        /// <summary>
        /// Get-or-create. It returns the active header when one exists; otherwise it inserts one
        /// and re-reads it so the returned header comes from the stored row. Several save and
        /// validation paths call this, so they create a header as a side effect when none is
        /// active.
        /// </summary>
        public EvaluacionConcertacionItem ObtenerOCrear(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionConcertacionItem cab = SeleccionarActiva(codEvaluacion, codEmpleado, secuencia);
            if (cab != null) return cab;

            // The code returned by the insert is only used by the in-memory fallback below. The
            // normal path takes the code from the re-read row instead.
            decimal codConcertacion = _bd.InsertarNueva(codEvaluacion, codEmpleado, secuencia, Motor.Certificado.Usuario);

            _bd.SeleccionarActiva(codEvaluacion, codEmpleado, secuencia);
            DataTable dt = _bd.DataSource;
            if (dt != null && dt.Rows.Count > 0)
                return MapCabecera(dt.Rows[0]);

            // This fallback runs only when the re-read finds nothing. Its Estado is A, its flow is
            // BO, both agreement flags are N, and FechaCrea comes from the local clock.
            return new EvaluacionConcertacionItem
            {
                CodConcertacion = codConcertacion,
                CodEvaluacion = codEvaluacion,
                CodEmpleado = codEmpleado,
                Secuencia = secuencia,
                Estado = "A",
                EstadoFlujo = "BO",
                FechaCrea = DateTime.Now,
                UsuarioCrea = Motor.Certificado.Usuario,
                AcuerdoEvaluador = "N",
                AcuerdoEvaluado = "N"
            };
        }

        /// <summary>
        /// Returns null when no header is active. Unlike ObtenerOCrearDetalle, this method never
        /// inserts.
        /// </summary>
        public EvaluacionConcertacionDetalle SeleccionarActivaDetalle(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var cab = SeleccionarActiva(codEvaluacion, codEmpleado, secuencia);
            if (cab == null) return null;
            return CargarDetallePorCodConcertacion(cab.CodConcertacion, cab);
        }

        /// <summary>
        /// Builds the display model. Header fields are copied from the loaded detail, each
        /// commitment is paired with its goal text, and each competency is paired with its
        /// attribute texts. Returns null when the code matches no header.
        /// </summary>
        public ConcertacionVM CargarConcertacion(decimal codConcertacion)
        {
            var detalle = CargarConcertacionDetalle(codConcertacion);
            if (detalle == null || detalle.Cabecera == null)
                return null;

            var vm = new ConcertacionVM
            {
                CodConcertacion = detalle.Cabecera.CodConcertacion,
                CodEvaluacion = detalle.Cabecera.CodEvaluacion,
                CodEmpleado = detalle.Cabecera.CodEmpleado,
                Secuencia = detalle.Cabecera.Secuencia,
                Estado = detalle.Cabecera.Estado,
                EstadoFlujo = detalle.Cabecera.EstadoFlujo,
                FechaCrea = detalle.Cabecera.FechaCrea,
                FechaConfirma = detalle.Cabecera.FechaConfirma,
                FechaAprobacion = detalle.Cabecera.FechaAprobacion,
                FechaDevuelve = detalle.Cabecera.FechaDevuelve,
                UsuarioConfirma = detalle.Cabecera.UsuarioConfirma,
                UsuarioAprobacion = detalle.Cabecera.UsuarioAprobacion,
                UsuarioDevuelve = detalle.Cabecera.UsuarioDevuelve,
                MotivoDevolucion = detalle.Cabecera.MotivoDevolucion,
                Radicado = detalle.Cabecera.Radicado,
                Compromisos = new List<CompromisoLaboralVM>(),
                Competencias = new List<CompetenciaComportamentalVM>()
            };

            // The goal dictionary is built once before the loop and covers only the CodMeta values
            // present in this list.
            var metasPorCompromiso = CargarMetas(detalle.CompromisosLaborales);
            foreach (var item in detalle.CompromisosLaborales)
            {
                string meta;
                // A goal code that is absent from the catalog shows an empty goal text instead of
                // throwing.
                if (!metasPorCompromiso.TryGetValue(item.CodMeta, out meta))
                    meta = string.Empty;

                vm.Compromisos.Add(new CompromisoLaboralVM
                {
                    CodMeta = item.CodMeta,
                    Meta = meta,
                    Compromiso = item.Compromiso,
                    Peso = item.Peso
                });
            }

            // The attribute catalog covers one configured group only. A competency whose attribute
            // lies outside that group falls into the blank AtributoDetalle case below.
            var atributosPorComportamental = CargarAtributosComportamentales();
            foreach (var item in detalle.CompetenciasComportamentales)
            {
                AtributoDetalle info;
                // A missing attribute gives a default AtributoDetalle, so the view still gets one
                // entry per competency row.
                if (!atributosPorComportamental.TryGetValue(item.CodAtributo, out info))
                    info = new AtributoDetalle();

                vm.Competencias.Add(new CompetenciaComportamentalVM
                {
                    Atributo = info.Atributo,
                    Definicion = info.Definicion,
                    Conducta = info.Conducta
                });
            }

            return vm;
        }
        /// <summary>
        /// Loads the header and both detail lists by agreement code. It returns null when the
        /// header row is missing, and the public callers turn that null into a not-found exception.
        /// </summary>
        private EvaluacionConcertacionDetalle CargarConcertacionDetalle(decimal codConcertacion)
        {
            _bd.SeleccionarPorCodigo(codConcertacion);
            DataTable dt = _bd.DataSource;

            if (dt == null || dt.Rows.Count == 0)
                return null;

            EvaluacionConcertacionItem cab = MapCabecera(dt.Rows[0]);
            return CargarDetallePorCodConcertacion(codConcertacion, cab);
        }

        /// <summary>
        /// Always yields a detail. When no header is active, ObtenerOCrear creates one first.
        /// </summary>
        public EvaluacionConcertacionDetalle ObtenerOCrearDetalle(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionConcertacionItem cab = ObtenerOCrear(codEvaluacion, codEmpleado, secuencia);
            return CargarDetallePorCodConcertacion(cab.CodConcertacion, cab);
        }

        /// <summary>
        /// Fills both lists from the two detail tables. A null DataSource leaves that list unfilled
        /// instead of failing. The header passed in is attached as given and is not re-read.
        /// </summary>
        private EvaluacionConcertacionDetalle CargarDetallePorCodConcertacion(decimal codConcertacion, EvaluacionConcertacionItem cabecera)
        {
            EvaluacionConcertacionDetalle detalle = new EvaluacionConcertacionDetalle { Cabecera = cabecera };

            // Select and read DataSource immediately, because any later select on _bdLab replaces
            // it.
            _bdLab.SeleccionarPorConcertacion(codConcertacion);
            DataTable dtLab = _bdLab.DataSource;
            if (dtLab != null)
            {
                foreach (DataRow row in dtLab.Rows)
                    detalle.CompromisosLaborales.Add(MapLaboral(row));
            }

            _bdComp.SeleccionarPorConcertacion(codConcertacion);
            DataTable dtComp = _bdComp.DataSource;
            if (dtComp != null)
            {
                foreach (DataRow row in dtComp.Rows)
                    detalle.CompetenciasComportamentales.Add(MapComportamental(row));
            }

            return detalle;
        }

        /// <summary>
        /// Requires an active header and throws otherwise. The evidence query itself is keyed by
        /// the triple, not by the header code found here.
        /// </summary>
        public DataTable SeleccionarCompromisosParaEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionConcertacionItem cab = SeleccionarActiva(codEvaluacion, codEmpleado, secuencia);
            if (cab == null)
                throw new ApplicationException("No se encontró una concertación activa para la evaluación.");

            _bdLab.SeleccionarParaEvidencia(codEvaluacion, codEmpleado, secuencia);
            return _bdLab.DataSource;
        }

        /// <summary>
        /// Applies the same guard as the commitment variant, then reads from the competency table.
        /// </summary>
        public DataTable SeleccionarCompetenciasParaEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionConcertacionItem cab = SeleccionarActiva(codEvaluacion, codEmpleado, secuencia);
            if (cab == null)
                throw new ApplicationException("No se encontró una concertación activa para la evaluación.");

            _bdComp.SeleccionarParaEvidencia(codEvaluacion, codEmpleado, secuencia);
            return _bdComp.DataSource;
        }

        /// <summary>
        /// Computes a progress score out of 100. Each section contributes up to 50 points, reached
        /// at 3 rows and scaled linearly below that. Without an active header every numeric field
        /// is zero and TieneConcertacion is false.
        /// </summary>
        public ConcertacionAvanceVM ObtenerAvanceConcertacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            ConcertacionAvanceVM modelo = new ConcertacionAvanceVM();
            EvaluacionConcertacionItem cab = SeleccionarActiva(codEvaluacion, codEmpleado, secuencia);

            if (cab == null)
            {
                modelo.TieneConcertacion = false;
                modelo.CantidadLaborales = 0;
                modelo.CantidadComportamentales = 0;
                modelo.Porcentaje = 0;
                return modelo;
            }

            modelo.TieneConcertacion = true;

            // Both selects run before either DataSource is read. This is safe because they use two
            // different objects. Every returned row is counted, with no Estado filter applied
            // here.
            _bdLab.SeleccionarPorConcertacion(cab.CodConcertacion);
            _bdComp.SeleccionarPorConcertacion(cab.CodConcertacion);

            int cantidadLaborales = _bdLab.DataSource != null ? _bdLab.DataSource.Rows.Count : 0;
            int cantidadComportamentales = _bdComp.DataSource != null ? _bdComp.DataSource.Rows.Count : 0;

            modelo.CantidadLaborales = cantidadLaborales;
            modelo.CantidadComportamentales = cantidadComportamentales;

            // Example: 2 commitments give 2/3 × 50 = 33.33…. With 4 competencies that section caps
            // at 50, so the total is 83.33…, which rounds to 83. Counts above 3 add nothing.
            decimal efectividadLab = cantidadLaborales >= 3 ? 50 : ((decimal)cantidadLaborales / 3) * 50;
            decimal efectividadComp = cantidadComportamentales >= 3 ? 50 : ((decimal)cantidadComportamentales / 3) * 50;

            // Math.Round on a decimal with no mode rounds a half to the even neighbour. The result
            // always lies between 0 and 100 before it is converted to int.
            modelo.Porcentaje = Convert.ToInt32(Math.Round((efectividadLab + efectividadComp), 0));

            return modelo;
        }

        /// <summary>
        /// Maps only the first active adjustment row, or returns null when there is none.
        /// RechazarAcuerdo and Confirmar retire the current one before a new one is inserted or the
        /// header is confirmed.
        /// </summary>
        public EvaluacionConcertacionAjusteItem SeleccionarAjusteActivo(decimal codConcertacion)
        {
            _bdAjuste.SeleccionarPorConcertacion(codConcertacion);
            DataTable dt = _bdAjuste.DataSource;
            if (dt == null || dt.Rows.Count == 0) return null;
            return MapAjuste(dt.Rows[0]);
        }
        /// <summary>
        /// Loads the reason catalog, then hands back its text and value field names through out
        /// parameters so a caller can bind a list control with them. The catalog is loaded before
        /// its DataSource and field names are read.
        /// </summary>
        public DataTable SeleccionarMotivosAjuste(out string dataTextField, out string dataValueField)
        {
            var motivos = new EvaluacionConcertacionMotivo(Motor, false);
            motivos.CargarDatos();

            dataTextField = motivos.DataTextField;
            dataValueField = motivos.DataValueField;
            return motivos.DataSource;
        }
        /// <summary>
        /// Uses the same mapping as SeleccionarAjusteActivo but over retired adjustments. Which row
        /// counts as the last one depends on the order in which the data layer returns them,
        /// because only row 0 is taken.
        /// </summary>
        public EvaluacionConcertacionAjusteItem SeleccionarUltimoAjusteHistorico(decimal codConcertacion)
        {
            _bdAjuste.SeleccionarPorConcertacionHistorico(codConcertacion);
            DataTable dt = _bdAjuste.DataSource;
            if (dt == null || dt.Rows.Count == 0) return null;
            return MapAjuste(dt.Rows[0]);
        }

        /// <summary>
        /// Closes the agreement. Checks run in this order: the header exists, the flow is BO, DE or
        /// RE, the active rows pass the full count and weight rules, and both parties have marked
        /// S. Only then is the open adjustment retired, the header confirmed and the evaluation
        /// state set to 4. The evaluation triple comes from the arguments, not from the loaded
        /// header.
        /// </summary>
        public void Confirmar(decimal codConcertacion, decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var detalle = CargarConcertacionDetalle(codConcertacion);
            if (detalle == null || detalle.Cabecera == null)
                throw new ApplicationException("No se encontró la concertación.");

            // The comparison ignores case. A blank flow, which MapCabecera produces for DBNull,
            // matches none of the three codes and throws.
            if (!string.Equals(detalle.Cabecera.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(detalle.Cabecera.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(detalle.Cabecera.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("La concertación no se encuentra en un estado válido para confirmar.");
            }

            // Only rows with Estado A are validated. Retired rows therefore count toward neither
            // the 3 to 5 limit nor the weight total.
            ValidarDetalleParaConcertar(
                detalle.CompromisosLaborales
                    .Where(x => string.Equals(x.Estado, "A", StringComparison.OrdinalIgnoreCase))
                    .ToList(),
                detalle.CompetenciasComportamentales
                    .Where(x => string.Equals(x.Estado, "A", StringComparison.OrdinalIgnoreCase))
                    .ToList());

            // A null flag is read as N, so a header with no recorded agreement fails here. Both
            // flags must be S.
            if (!string.Equals(detalle.Cabecera.AcuerdoEvaluador ?? "N", "S", StringComparison.OrdinalIgnoreCase) ||
                !string.Equals(detalle.Cabecera.AcuerdoEvaluado ?? "N", "S", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("Solo se puede concertar cuando evaluador y evaluado hayan manifestado estar de acuerdo.");
            }

            // The open adjustment is retired before the header is confirmed, so a confirmed
            // agreement leaves no active adjustment behind.
            HistorizarAjusteActivoSiExiste(codConcertacion);
            _bd.Confirmar(codConcertacion, Motor.Certificado.Usuario);

            // A separate data-access object is created for the single state change and disposed
            // right after it.
            using (var estadoPrc = new EvaluacionAdmProvisionalBD(Motor))
            {
                estadoPrc.CambiarEstado(codEvaluacion, codEmpleado, secuencia, 4, DateTime.Now);
            }
        }

        /// <summary>
        /// Approval is allowed only from CO. The check goes through CargarConcertacion, which also
        /// loads both detail tables and both catalogs.
        /// </summary>
        public void AprobarAdministrativo(decimal codConcertacion)
        {
            var concertacion = CargarConcertacion(codConcertacion);
            if (concertacion == null)
                throw new ApplicationException("No se encontró la concertación.");

            // The check ignores case, so co also passes.
            if (!string.Equals(concertacion.EstadoFlujo, "CO", StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException("Solo se pueden aprobar concertaciones en estado Concertado.");

            _bd.Aprobar(codConcertacion, Motor.Certificado.Usuario);
        }

        /// <summary>
        /// Returns an agreement that is in CO. It requires a non-blank reason, records the return
        /// on the header, then sets the evaluation state to 2 using the triple stored on the
        /// agreement rather than on any argument.
        /// </summary>
        public void DevolverAdministrativo(decimal codConcertacion, string motivo)
        {
            var concertacion = CargarConcertacion(codConcertacion);
            if (concertacion == null)
                throw new ApplicationException("No se encontró la concertación.");

            if (!string.Equals(concertacion.EstadoFlujo, "CO", StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException("Solo se pueden devolver concertaciones en estado Concertado.");

            // The reason is checked only after the flow check, so a non-CO agreement reports the
            // flow error first.
            if (string.IsNullOrWhiteSpace(motivo))
                throw new ApplicationException("Debe ingresar el motivo de la devolución.");

            _bd.Devolver(codConcertacion, Motor.Certificado.Usuario, motivo);

            using (var estadoPrc = new EvaluacionAdmProvisionalBD(Motor))
            {
                estadoPrc.CambiarEstado(
                    concertacion.CodEvaluacion,
                    concertacion.CodEmpleado,
                    concertacion.Secuencia,
                    2,
                    DateTime.Now);
            }
        }
        /// <summary>
        /// Retires the header with no flow check of its own. Callers decide when this is allowed.
        /// </summary>
        public void Historizar(decimal codConcertacion)
        {
            _bd.Historizar(codConcertacion, Motor.Certificado.Usuario);
        }
        /// <summary>
        /// Soft-deletes one commitment (section L) or one competency (section C) by its code. The
        /// header must be editable and no evidence may reference the row. After the row is retired,
        /// both agreement flags are reset. The header is fetched through ObtenerOCrear, so one is
        /// created when none is active.
        /// </summary>
        public void EliminarDetalle(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string seccion, decimal codigo)
        {
            EvaluacionConcertacionItem cab = ObtenerOCrear(codEvaluacion, codEmpleado, secuencia);

            if (!string.Equals(cab.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(cab.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(cab.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("La concertación no se encuentra en un estado editable.");
            }

            // Normalized before the evidence check, so ' l ' becomes L. An unknown section is
            // rejected only after that check has run.
            seccion = (seccion ?? "").Trim().ToUpperInvariant();

            ValidarSinEvidenciasRelacionadas(codEvaluacion, codEmpleado, secuencia, seccion, codigo);

            if (seccion == "L")
                _bdLab.Historizar(codigo, Motor.Certificado.Usuario);
            else if (seccion == "C")
                _bdComp.Historizar(codigo, Motor.Certificado.Usuario);
            else
                throw new ApplicationException("Sección inválida para eliminar. Use 'L' o 'C'.");

            // Any deletion clears both agreements, so both parties must mark again before
            // Confirmar can pass.
            _bd.ResetearAcuerdos(cab.CodConcertacion, Motor.Certificado.Usuario);
        }

        /// <summary>
        /// Throws when the evidence layer reports records for the given section and code. The using
        /// block disposes the helper even when it throws.
        /// </summary>
        private void ValidarSinEvidenciasRelacionadas(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string seccion, decimal codigo)
        {
            using (var evidenciaPrc = new EvaluacionEvidencia2Prc(Motor))
            {
                bool existe = evidenciaPrc.ExistenEvidenciasRelacionadas(codEvaluacion, codEmpleado, secuencia, seccion, codigo);
                if (existe)
                    throw new ApplicationException("Ya existen registros de evidencia relacionados.");
            }
        }

        /// <summary>
        /// Stores a filing number for one role. The evaluator and the evaluated may each write
        /// once, because a non-blank stored value blocks a second write. ADMINISTRADOR may write
        /// repeatedly, but only while the flow is CO. The role is trimmed and upper-cased before
        /// matching.
        /// </summary>
        public void GuardarRadicado(decimal codConcertacion, string radicado, string rol)
        {
            if (string.IsNullOrWhiteSpace(radicado))
                throw new ApplicationException("Debe ingresar el número de radicado.");

            // Trimmed before the length check, so the 30-character limit applies to the trimmed
            // text; '  ABC  ' is stored as 'ABC'.
            radicado = radicado.Trim();

            if (radicado.Length > 30)
                throw new ApplicationException("El número de radicado no puede superar 30 caracteres.");

            // The header is read only after the input checks pass, so invalid input throws without
            // a query.
            var concertacion = SeleccionarPorCodigo(codConcertacion);
            if (concertacion == null)
                throw new ApplicationException("No se encontró la concertación.");

            rol = (rol ?? "").Trim().ToUpperInvariant();

            if (rol == "EVALUADOR")
            {
                if (!string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluador))
                    throw new ApplicationException("El evaluador ya registró el radicado y no puede modificarlo nuevamente.");

                _bd.ActualizarRadicadoEvaluador(codConcertacion, radicado, Motor.Certificado.Usuario);
            }
            else if (rol == "EVALUADO")
            {
                if (!string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluado))
                    throw new ApplicationException("El evaluado ya registró el radicado y no puede modificarlo nuevamente.");

                _bd.ActualizarRadicadoEvaluado(codConcertacion, radicado, Motor.Certificado.Usuario);
            }
            else if (rol == "ADMINISTRADOR")
            {
                // The administrator path is the only role gated by flow. The evaluator and
                // evaluated paths are gated by their own stored value instead.
                if (!string.Equals(concertacion.EstadoFlujo, "CO", StringComparison.OrdinalIgnoreCase))
                    throw new ApplicationException("El administrador solo puede actualizar el radicado cuando la concertación esté en estado concertado.");

                _bd.ActualizarRadicadoAdministrador(codConcertacion, radicado, Motor.Certificado.Usuario);
            }
            else
            {
                throw new ApplicationException("Rol inválido para guardar el radicado.");
            }
        }

        /// <summary>
        /// Records one party's agreement. The header must be in BO, RE or DE and the active rows
        /// must already pass the full rules, so agreement cannot be marked on an incomplete set.
        /// After the write the header is re-read; when the flow was RE and both flags are now S,
        /// the flow returns to BO.
        /// </summary>
        public void MarcarAcuerdo(decimal codConcertacion, string rol)
        {
            var detalle = CargarConcertacionDetalle(codConcertacion);
            if (detalle == null || detalle.Cabecera == null)
                throw new ApplicationException("No se encontró la concertación.");

            if (!string.Equals(detalle.Cabecera.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(detalle.Cabecera.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(detalle.Cabecera.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("La concertación no se encuentra en un estado válido para marcar acuerdo.");
            }

            ValidarDetalleParaConcertar(
                detalle.CompromisosLaborales.Where(x => string.Equals(x.Estado, "A", StringComparison.OrdinalIgnoreCase)).ToList(),
                detalle.CompetenciasComportamentales.Where(x => string.Equals(x.Estado, "A", StringComparison.OrdinalIgnoreCase)).ToList());

            // The role is normalized after validation, so an invalid role still triggers the
            // detail checks before it is rejected.
            rol = (rol ?? "").Trim().ToUpperInvariant();

            if (rol == "EVALUADOR")
            {
                _bd.MarcarAcuerdoEvaluador(codConcertacion, Motor.Certificado.Usuario);
            }
            else if (rol == "EVALUADO")
            {
                _bd.MarcarAcuerdoEvaluado(codConcertacion, Motor.Certificado.Usuario);
            }
            else
            {
                throw new ApplicationException("Rol inválido para marcar acuerdo.");
            }

            // Re-read because the flags have just changed in the database, while the detail loaded
            // above still holds the old values.
            var detalleActualizado = CargarConcertacionDetalle(codConcertacion);
            if (detalleActualizado == null)
                throw new ApplicationException("No se encontró la concertación.");

            bool acuerdoEvaluador = string.Equals(detalleActualizado.Cabecera.AcuerdoEvaluador ?? "N", "S", StringComparison.OrdinalIgnoreCase);
            bool acuerdoEvaluado = string.Equals(detalleActualizado.Cabecera.AcuerdoEvaluado ?? "N", "S", StringComparison.OrdinalIgnoreCase);

            // Si estaba rechazada y ahora ambos aceptan, vuelve a borrador
            if (string.Equals(detalleActualizado.Cabecera.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase) &&
                acuerdoEvaluador && acuerdoEvaluado)
            {
                // Only RE moves here. Headers in BO or DE keep their flow after the mark.
                _bd.ActualizarEstadoBorrador(codConcertacion, "BO", Motor.Certificado.Usuario);
            }
        }

        /// <summary>
        /// Wrapper with the role fixed. The literal matches the upper-case value that MarcarAcuerdo
        /// compares against.
        /// </summary>
        public void MarcarAcuerdoEvaluador(decimal codConcertacion)
        {
            MarcarAcuerdo(codConcertacion, "EVALUADOR");
        }

        /// <summary>
        /// Wrapper with the role fixed for the evaluated side.
        /// </summary>
        public void MarcarAcuerdoEvaluado(decimal codConcertacion)
        {
            MarcarAcuerdo(codConcertacion, "EVALUADO");
        }

        /// <summary>
        /// Opens an adjustment. A party may reject only after the other party has agreed. Checks
        /// run in this order: header, editable flow, positive reason, non-blank observation of at
        /// most 2000 characters, then role. The open adjustment is then retired, the new one
        /// inserted, the flow set to RE, and both flags reset.
        /// </summary>
        public void RechazarAcuerdo(decimal codConcertacion, decimal codMotivo, string observacion, string detalleCambios, string rol)
        {
            var detalle = CargarConcertacionDetalle(codConcertacion);
            if (detalle == null || detalle.Cabecera == null)
                throw new ApplicationException("No se encontró la concertación.");

            if (!string.Equals(detalle.Cabecera.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(detalle.Cabecera.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(detalle.Cabecera.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("Solo se puede rechazar el acuerdo en estados editables de concertación.");
            }

            // Zero or a negative value means no reason was chosen.
            if (codMotivo <= 0)
                throw new ApplicationException("Debe seleccionar el motivo del ajuste.");

            if (string.IsNullOrWhiteSpace(observacion))
                throw new ApplicationException("Debe ingresar la observación del ajuste.");

            // Length is measured on the raw text without trimming, unlike the filing-number check.
            if (observacion.Length > 2000)
                throw new ApplicationException("La observación no puede superar 2000 caracteres.");

            rol = (rol ?? "").Trim().ToUpperInvariant();

            // The flags come from the header loaded at the start, and a null flag counts as N.
            bool acuerdoEvaluador = string.Equals(detalle.Cabecera.AcuerdoEvaluador ?? "N", "S", StringComparison.OrdinalIgnoreCase);
            bool acuerdoEvaluado = string.Equals(detalle.Cabecera.AcuerdoEvaluado ?? "N", "S", StringComparison.OrdinalIgnoreCase);

            if (rol == "EVALUADOR")
            {
                // solo si el evaluado ya aceptó
                if (!acuerdoEvaluado)
                    throw new ApplicationException("El evaluador solo puede rechazar cuando el evaluado ya manifestó estar de acuerdo.");
            }
            else if (rol == "EVALUADO")
            {
                // solo si el evaluador ya aceptó
                if (!acuerdoEvaluador)
                    throw new ApplicationException("El evaluado solo puede rechazar cuando el evaluador ya manifestó estar de acuerdo.");
            }
            else
            {
                throw new ApplicationException("Rol inválido para rechazar el acuerdo.");
            }

            // Retiring first means that the next SeleccionarAjusteActivo finds the row inserted
            // below.
            var ajusteActivo = SeleccionarAjusteActivo(codConcertacion);
            if (ajusteActivo != null)
            {
                _bdAjuste.Historizar(ajusteActivo.CodAjuste, Motor.Certificado.Usuario);
            }

            // detalleCambios is stored as received. AnexarDetalleCambioAjuste later appends
            // further events to this same column as a JSON list.
            _bdAjuste.Insertar(codConcertacion, codMotivo, observacion, detalleCambios, Motor.Certificado.Usuario);

            // The flow is set to RE before the flags are reset. MarcarAcuerdo later moves RE back
            // to BO once both parties agree again.
            _bd.ActualizarEstadoBorrador(codConcertacion, "RE", Motor.Certificado.Usuario);
            _bd.ResetearAcuerdos(codConcertacion, Motor.Certificado.Usuario);
        }

        /// <summary>
        /// Wrapper that fixes the role as EVALUADO.
        /// </summary>
        public void RechazarAcuerdoEvaluado(decimal codConcertacion, decimal codMotivo, string observacion, string detalleCambios)
        {
            RechazarAcuerdo(codConcertacion, codMotivo, observacion, detalleCambios, "EVALUADO");
        }

        /// <summary>
        /// Used by Confirmar. It performs the same retire step that RechazarAcuerdo performs
        /// inline.
        /// </summary>
        private void HistorizarAjusteActivoSiExiste(decimal codConcertacion)
        {
            EvaluacionConcertacionAjusteItem ajusteActivo = SeleccionarAjusteActivo(codConcertacion);
            if (ajusteActivo != null)
            {
                _bdAjuste.Historizar(ajusteActivo.CodAjuste, Motor.Certificado.Usuario);
            }
        }

        /// <summary>
        /// Saves a draft of both sections. The header must be editable, null lists become empty
        /// lists, and only the draft rules apply, with no 3 to 5 count and no exact total of 100.
        /// Change detection runs against the stored rows before anything is written. Then the
        /// evidence checks block edits to referenced rows, the rows are written, and the agreement
        /// flags are reset only if something changed. The evaluation state is set to 2 on every
        /// save.
        /// </summary>
        public void GuardarDetalleBorrador(
            decimal codConcertacion,
            List<EvaluacionCompromisoLabItem> compromisosLaborales,
            List<EvaluacionCompetenciaCompItem> competenciasComportamentales,
            decimal codEvaluacion,
            decimal codEmpleado,
            decimal secuencia)
        {
            EvaluacionConcertacionDetalle actual = CargarConcertacionDetalle(codConcertacion);
            if (actual == null || actual.Cabecera == null)
                throw new ApplicationException("No se encontró la concertación.");

            if (!string.Equals(actual.Cabecera.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(actual.Cabecera.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(actual.Cabecera.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("La concertación no se encuentra en un estado editable.");
            }

            // Null input becomes an empty list. Because the sync then retires every stored row
            // that is not submitted, a null list clears that section.
            compromisosLaborales = compromisosLaborales ?? new List<EvaluacionCompromisoLabItem>();
            competenciasComportamentales = competenciasComportamentales ?? new List<EvaluacionCompetenciaCompItem>();

            ValidarLaboralesBorrador(compromisosLaborales);
            ValidarComportamentalesBorrador(competenciasComportamentales);

            // Computed before persisting, because the writes change what a later read returns. The
            // || stops early, so competencies are compared only when the commitments show no
            // change.
            bool huboCambios = HayCambiosLaborales(actual.CompromisosLaborales, compromisosLaborales)
                            || HayCambiosComportamentales(actual.CompetenciasComportamentales, competenciasComportamentales);

            ValidarCambiosCompetenciasConEvidencia(codEvaluacion, codEmpleado, secuencia, competenciasComportamentales);
            // Uses the triple from the arguments, whereas GuardarDetalleConcertacion takes it from
            // the loaded header.
            PersistirCompromisosLaborales(codEvaluacion, codEmpleado, secuencia, codConcertacion, compromisosLaborales);
            // The competency evidence check also runs above, before the labor rows are written.
            PersistirCompetenciasComportamentales(codEvaluacion, codEmpleado, secuencia, codConcertacion, competenciasComportamentales);

            // An unchanged save keeps both agreement flags.
            if (huboCambios)
            {
                _bd.ResetearAcuerdos(codConcertacion, Motor.Certificado.Usuario);
            }

            using (var estadoPrc = new EvaluacionAdmProvisionalBD(Motor))
            {
                estadoPrc.CambiarEstado(codEvaluacion, codEmpleado, secuencia, 2, DateTime.Now);
            }
        }
        /// <summary>
        /// Follows the same flow as GuardarDetalleBorrador, but applies the full rules of 3 to 5
        /// rows per section with weights totalling 100. The triple is taken from the stored header,
        /// and the evaluation state is not changed.
        /// </summary>
        public void GuardarDetalleConcertacion(
            decimal codConcertacion,
            List<EvaluacionCompromisoLabItem> compromisosLaborales,
            List<EvaluacionCompetenciaCompItem> competenciasComportamentales)
        {
            EvaluacionConcertacionDetalle actual = CargarConcertacionDetalle(codConcertacion);
            if (actual == null || actual.Cabecera == null)
                throw new ApplicationException("No se encontró la concertación.");

            if (!string.Equals(actual.Cabecera.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(actual.Cabecera.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(actual.Cabecera.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("La concertación no se encuentra en un estado editable.");
            }

            compromisosLaborales = compromisosLaborales ?? new List<EvaluacionCompromisoLabItem>();
            competenciasComportamentales = competenciasComportamentales ?? new List<EvaluacionCompetenciaCompItem>();

            // The full rules also run the draft rules internally, so each item is checked once
            // here.
            ValidarLaboralesConcertacion(compromisosLaborales);
            ValidarComportamentalesConcertacion(competenciasComportamentales);

            bool huboCambios = HayCambiosLaborales(actual.CompromisosLaborales, compromisosLaborales)
                            || HayCambiosComportamentales(actual.CompetenciasComportamentales, competenciasComportamentales);

            ValidarCambiosCompetenciasConEvidencia(actual.Cabecera.CodEvaluacion, actual.Cabecera.CodEmpleado, actual.Cabecera.Secuencia, competenciasComportamentales);
            PersistirCompromisosLaborales(
                actual.Cabecera.CodEvaluacion,
                actual.Cabecera.CodEmpleado,
                actual.Cabecera.Secuencia,
                codConcertacion,
                compromisosLaborales);

            PersistirCompetenciasComportamentales(
                actual.Cabecera.CodEvaluacion,
                actual.Cabecera.CodEmpleado,
                actual.Cabecera.Secuencia,
                codConcertacion,
                competenciasComportamentales);

            if (huboCambios)
            {
                _bd.ResetearAcuerdos(codConcertacion, Motor.Certificado.Usuario);
            }
        }
        /// <summary>
        /// Syncs the submitted list with the stored rows. Stored rows whose code is not submitted
        /// are retired, items with a code of 0 or less are inserted and get their new code written
        /// back, and the rest are updated. The caller's items are changed in place, including
        /// CodConcertacion and any new codes.
        /// </summary>
        private void PersistirCompromisosLaborales(
            decimal codEvaluacion,
            decimal codEmpleado,
            decimal secuencia,
            decimal codConcertacion,
            List<EvaluacionCompromisoLabItem> items)
        {
            ValidarCambiosCompromisosConEvidencia(codEvaluacion, codEmpleado, secuencia, items);

            // Re-selected because the evidence check above ran its own select on _bdLab and
            // replaced DataSource.
            _bdLab.SeleccionarPorConcertacion(codConcertacion);
            List<EvaluacionCompromisoLabItem> actuales = DataTableToLaborales(_bdLab.DataSource);

            // Only positive codes identify stored rows. New items are left out, so they never keep
            // a stored row from being retired.
            HashSet<decimal> enviados = new HashSet<decimal>(items
                .Where(x => x.CodCompromisoLab > 0)
                .Select(x => x.CodCompromisoLab));

            // Retirement runs before inserts and updates, so it only sees rows that existed before
            // this save.
            foreach (EvaluacionCompromisoLabItem item in actuales)
            {
                if (!enviados.Contains(item.CodCompromisoLab))
                    _bdLab.Historizar(item.CodCompromisoLab, Motor.Certificado.Usuario);
            }

            foreach (EvaluacionCompromisoLabItem item in items)
            {
                item.CodConcertacion = codConcertacion;
                // A null order is sent as DBNull.Value, so the column stays empty rather than
                // becoming 0.
                object orden = (item.Orden.HasValue ? (object)item.Orden.Value : DBNull.Value);

                if (item.CodCompromisoLab <= 0)
                {
                    decimal nuevo = _bdLab.Insertar(
                        codConcertacion,
                        item.CodMeta,
                        item.Compromiso,
                        item.Peso,
                        orden,
                        Motor.Certificado.Usuario);

                    // Writing the code back lets the caller tell which items were just created.
                    item.CodCompromisoLab = nuevo;
                }
                else
                {
                    _bdLab.Actualizar(
                        item.CodCompromisoLab,
                        item.CodMeta,
                        item.Compromiso,
                        item.Peso,
                        orden,
                        Motor.Certificado.Usuario);
                }
            }
        }

        /// <summary>
        /// Applies the same sync as the commitment version, including in-place code write-back, for
        /// competency rows.
        /// </summary>
        private void PersistirCompetenciasComportamentales(
            decimal codEvaluacion,
            decimal codEmpleado,
            decimal secuencia,
            decimal codConcertacion,
            List<EvaluacionCompetenciaCompItem> items)
        {
            ValidarCambiosCompetenciasConEvidencia(codEvaluacion, codEmpleado, secuencia, items);

            _bdComp.SeleccionarPorConcertacion(codConcertacion);
            List<EvaluacionCompetenciaCompItem> actuales = DataTableToComportamentales(_bdComp.DataSource);

            HashSet<decimal> enviados = new HashSet<decimal>(items
                .Where(x => x.CodCompetencia > 0)
                .Select(x => x.CodCompetencia));

            foreach (EvaluacionCompetenciaCompItem item in actuales)
            {
                if (!enviados.Contains(item.CodCompetencia))
                    _bdComp.Historizar(item.CodCompetencia, Motor.Certificado.Usuario);
            }

            foreach (EvaluacionCompetenciaCompItem item in items)
            {
                item.CodConcertacion = codConcertacion;
                object orden = (item.Orden.HasValue ? (object)item.Orden.Value : DBNull.Value);
                // A blank or whitespace-only observation is stored as DBNull, not as an empty
                // string.
                object observacion = (!string.IsNullOrWhiteSpace(item.Observacion) ? (object)item.Observacion : DBNull.Value);

                if (item.CodCompetencia <= 0)
                {
                    decimal nuevo = _bdComp.Insertar(
                        codConcertacion,
                        item.CodAtributo,
                        orden,
                        observacion,
                        Motor.Certificado.Usuario);

                    item.CodCompetencia = nuevo;
                }
                else
                {
                    _bdComp.Actualizar(
                        item.CodCompetencia,
                        item.CodAtributo,
                        orden,
                        observacion,
                        Motor.Certificado.Usuario);
                }
            }
        }

        /// <summary>
        /// Appends one change event to the JSON history on the active adjustment. It returns
        /// without writing when the input is blank, no adjustment is active, or the event has no
        /// Cambios. Accion falls back to the event's own value and then to GUARDAR.
        /// </summary>
        public void AnexarDetalleCambioAjuste(decimal codConcertacion, string detalleCambiosJson, string rol, string accion)
        {
            if (string.IsNullOrWhiteSpace(detalleCambiosJson))
                return;

            EvaluacionConcertacionAjusteItem ajuste = SeleccionarAjusteActivo(codConcertacion);

            if (ajuste == null)
                return;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            List<DetalleCambioHistoricoItem> historico = new List<DetalleCambioHistoricoItem>();
            if (!string.IsNullOrWhiteSpace(ajuste.DetalleCambios))
            {
                try
                {
                    // Stored history that fails to parse is replaced by an empty list, so its
                    // earlier entries are gone once this save writes the list back.
                    historico = serializer.Deserialize<List<DetalleCambioHistoricoItem>>(ajuste.DetalleCambios)
                                ?? new List<DetalleCambioHistoricoItem>();
                }
                catch
                {
                    historico = new List<DetalleCambioHistoricoItem>();
                }
            }

            // Parsed outside the try block, so malformed input here throws to the caller.
            EventoCambioFrontDto nuevoEvento = serializer.Deserialize<EventoCambioFrontDto>(detalleCambiosJson);
            if (nuevoEvento == null || nuevoEvento.Cambios == null)
                return;

            DetalleCambioHistoricoItem item = new DetalleCambioHistoricoItem
            {
                Fecha = DateTime.Now,
                Usuario = Motor.Certificado.Usuario,
                Rol = rol,
                Accion = string.IsNullOrWhiteSpace(accion) ? (nuevoEvento.Accion ?? "GUARDAR") : accion,
                Cambios = nuevoEvento.Cambios
            };

            historico.Add(item);

            // The whole list is re-serialized. The motive and observation are written back
            // unchanged alongside it.
            ajuste.DetalleCambios = serializer.Serialize(historico);
            ajuste.FechaModif = DateTime.Now;
            ajuste.UsuarioModif = Motor.Certificado.Usuario;

            _bdAjuste.Actualizar(ajuste.CodAjuste, ajuste.CodMotivo, ajuste.Observacion, ajuste.DetalleCambios, ajuste.UsuarioModif);
        }

        /// <summary>
        /// Blocks edits to commitments that already have evidence. For each stored row with
        /// evidence, the submitted list must contain the same code with an identical goal, trimmed
        /// text, weight and order, where a null order counts as 0; otherwise it throws. Rows
        /// without evidence may change or disappear freely.
        /// </summary>
        private void ValidarCambiosCompromisosConEvidencia(
            decimal codEvaluacion,
            decimal codEmpleado,
            decimal secuencia,
            List<EvaluacionCompromisoLabItem> itemsActualizados)
        {
            // Finds the header by the triple, creating one when none is active, then reads its
            // stored rows.
            EvaluacionConcertacionItem cab = ObtenerOCrear(codEvaluacion, codEmpleado, secuencia);
            _bdLab.SeleccionarPorConcertacion(cab.CodConcertacion);
            List<EvaluacionCompromisoLabItem> actuales = DataTableToLaborales(_bdLab.DataSource);

            // Two submitted items with the same positive code make ToDictionary throw an
            // ArgumentException before any evidence is checked.
            Dictionary<decimal, EvaluacionCompromisoLabItem> nuevosPorCodigo = itemsActualizados
                .Where(x => x.CodCompromisoLab > 0)
                .ToDictionary(x => x.CodCompromisoLab, x => x);

            using (var evidenciaPrc = new EvaluacionEvidencia2Prc(Motor))
            {
                foreach (EvaluacionCompromisoLabItem actual in actuales)
                {
                    // Runs one evidence query for each stored row.
                    bool tieneEvidencias = evidenciaPrc.ExistenEvidenciasRelacionadas(codEvaluacion, codEmpleado, secuencia, "L", actual.CodCompromisoLab);
                    if (!tieneEvidencias) continue;

                    EvaluacionCompromisoLabItem nuevo;
                    if (!nuevosPorCodigo.TryGetValue(actual.CodCompromisoLab, out nuevo))
                    {
                        throw new ApplicationException("Ya existen registros de evidencia relacionados.");
                    }

                    // Text is compared ordinally after trimming, so a change of case alone counts
                    // as a change.
                    bool cambia =
                        actual.CodMeta != nuevo.CodMeta ||
                        string.Compare((actual.Compromiso ?? "").Trim(), (nuevo.Compromiso ?? "").Trim(), StringComparison.Ordinal) != 0 ||
                        actual.Peso != nuevo.Peso ||
                        actual.Orden.GetValueOrDefault() != nuevo.Orden.GetValueOrDefault();

                    if (cambia)
                    {
                        throw new ApplicationException("Ya existen registros de evidencia relacionados.");
                    }
                }
            }
        }

        /// <summary>
        /// Competency counterpart of the commitment check. It compares attribute, order (null as 0)
        /// and trimmed observation, and the observation comparison is ordinal, so case matters.
        /// </summary>
        private void ValidarCambiosCompetenciasConEvidencia(
            decimal codEvaluacion,
            decimal codEmpleado,
            decimal secuencia,
            List<EvaluacionCompetenciaCompItem> itemsActualizados)
        {
            EvaluacionConcertacionItem cab = ObtenerOCrear(codEvaluacion, codEmpleado, secuencia);
            _bdComp.SeleccionarPorConcertacion(cab.CodConcertacion);
            List<EvaluacionCompetenciaCompItem> actuales = DataTableToComportamentales(_bdComp.DataSource);

            // Duplicate positive competency codes in the input make ToDictionary throw.
            Dictionary<decimal, EvaluacionCompetenciaCompItem> nuevosPorCodigo = itemsActualizados
                .Where(x => x.CodCompetencia > 0)
                .ToDictionary(x => x.CodCompetencia, x => x);

            using (var evidenciaPrc = new EvaluacionEvidencia2Prc(Motor))
            {
                foreach (EvaluacionCompetenciaCompItem actual in actuales)
                {
                    bool tieneEvidencias = evidenciaPrc.ExistenEvidenciasRelacionadas(codEvaluacion, codEmpleado, secuencia, "C", actual.CodCompetencia);
                    if (!tieneEvidencias) continue;

                    EvaluacionCompetenciaCompItem nuevo;
                    if (!nuevosPorCodigo.TryGetValue(actual.CodCompetencia, out nuevo))
                    {
                        throw new ApplicationException("Ya existen registros de evidencia relacionados.");
                    }

                    bool cambia =
                        actual.CodAtributo != nuevo.CodAtributo ||
                        actual.Orden.GetValueOrDefault() != nuevo.Orden.GetValueOrDefault() ||
                        string.Compare((actual.Observacion ?? "").Trim(), (nuevo.Observacion ?? "").Trim(), StringComparison.Ordinal) != 0;

                    if (cambia)
                    {
                        throw new ApplicationException("Ya existen registros de evidencia relacionados.");
                    }
                }
            }
        }
        /// <summary>
        /// Inclusive range of 3 to 5. The section name is used only in the message.
        /// </summary>
        private void ValidarCantidad(int count, string nombreSeccion)
        {
            if (count < 3 || count > 5)
                throw new ApplicationException("La sección de " + nombreSeccion + " debe tener mínimo 3 y máximo 5 registros.");
        }

        /// <summary>
        /// Public entry point for the full rules. Null lists are treated as empty, and an empty
        /// list then fails the minimum of 3.
        /// </summary>
        public void ValidarDetalleParaConcertar(List<EvaluacionCompromisoLabItem> compromisosLaborales, List<EvaluacionCompetenciaCompItem> competenciasComportamentales)
        {
            compromisosLaborales = compromisosLaborales ?? new List<EvaluacionCompromisoLabItem>();
            competenciasComportamentales = competenciasComportamentales ?? new List<EvaluacionCompetenciaCompItem>();

            ValidarLaboralesConcertacion(compromisosLaborales);
            ValidarComportamentalesConcertacion(competenciasComportamentales);
        }

        /// <summary>
        /// Full commitment rules: the count, then the draft rules, then a weight total of 100
        /// within 0.0001. Example: 40 + 30 + 30 passes. 40 + 30 + 20 passes the draft limit of at
        /// most 100 but fails here with a total of 90.
        /// </summary>
        private void ValidarLaboralesConcertacion(List<EvaluacionCompromisoLabItem> items)
        {
            ValidarCantidad(items.Count, "compromisos laborales");
            ValidarLaboralesBorrador(items);

            decimal totalPeso = items.Sum(x => x.Peso);
            // Compared as a double with a small tolerance. Decimal weights such as 33.33 + 33.33 +
            // 33.34 total exactly 100 and pass.
            if (Math.Abs((double)(totalPeso - 100)) > 0.0001)
                throw new ApplicationException("La suma de los pesos de los compromisos laborales debe ser 100.");
        }

        /// <summary>
        /// Draft rules for each item: the goal code must be positive, the text must not be blank,
        /// and the weight must be greater than 0 and at most 100. The total weight may not exceed
        /// 100.
        /// </summary>
        private void ValidarLaboralesBorrador(List<EvaluacionCompromisoLabItem> items)
        {
            foreach (EvaluacionCompromisoLabItem item in items)
            {
                if (item.CodMeta <= 0)
                    throw new ApplicationException("Cada compromiso laboral debe estar asociado a una meta.");

                if (string.IsNullOrWhiteSpace(item.Compromiso))
                    throw new ApplicationException("Cada compromiso laboral debe tener el texto del compromiso.");

                if (item.Peso <= 0 || item.Peso > 100)
                    throw new ApplicationException("El peso de cada compromiso laboral debe estar entre 1 y 100.");
            }

            // Null orders are skipped, so any number of items without an order never clash, while
            // two items with order 1 do.
            List<decimal> ordenes = items
                .Where(x => x.Orden.HasValue)
                .Select(x => x.Orden.Value)
                .ToList();

            if (ordenes.Count != ordenes.Distinct().Count())
                throw new ApplicationException("No se permite repetir el orden en los compromisos laborales.");

            decimal total = items.Sum(x => x.Peso);

            if (total > 100)
                throw new ApplicationException("La suma de los pesos de los compromisos laborales no puede superar 100.");
        }

        /// <summary>
        /// Checks the count first, then the draft rules. Competencies have no weight rule.
        /// </summary>
        private void ValidarComportamentalesConcertacion(List<EvaluacionCompetenciaCompItem> items)
        {
            ValidarCantidad(items.Count, "competencias comportamentales");
            ValidarComportamentalesBorrador(items);
        }

        /// <summary>
        /// Attribute codes must be positive and unique across the list. Orders must be unique among
        /// the non-null values.
        /// </summary>
        private void ValidarComportamentalesBorrador(List<EvaluacionCompetenciaCompItem> items)
        {
            foreach (EvaluacionCompetenciaCompItem item in items)
            {
                if (item.CodAtributo <= 0)
                    throw new ApplicationException("Cada competencia comportamental debe estar asociada a un atributo.");
            }

            List<decimal> atributos = items.Select(x => x.CodAtributo).ToList();
            if (atributos.Count != atributos.Distinct().Count())
                throw new ApplicationException("No se permite repetir el atributo en las competencias comportamentales.");

            List<decimal> ordenes = items
                .Where(x => x.Orden.HasValue)
                .Select(x => x.Orden.Value)
                .ToList();

            if (ordenes.Count != ordenes.Distinct().Count())
                throw new ApplicationException("No se permite repetir el orden en las competencias comportamentales.");
        }

        /// <summary>
        /// Returns true when the active stored set and the submitted set differ. Both are sorted by
        /// code and then order, so new items with a code of 0 or less sort first and any new item
        /// mismatches codes position by position. Only stored rows with Estado A are compared,
        /// while submitted items are not filtered.
        /// </summary>
        private bool HayCambiosLaborales(List<EvaluacionCompromisoLabItem> actuales, List<EvaluacionCompromisoLabItem> nuevos)
        {
            actuales = (actuales ?? new List<EvaluacionCompromisoLabItem>())
                .Where(x => string.Equals(x.Estado, "A", StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.CodCompromisoLab)
                .ThenBy(x => x.Orden ?? 0)
                .ToList();

            nuevos = (nuevos ?? new List<EvaluacionCompromisoLabItem>())
                .OrderBy(x => x.CodCompromisoLab)
                .ThenBy(x => x.Orden ?? 0)
                .ToList();

            // Example: 3 stored rows and 4 submitted items return true without comparing any
            // field.
            if (actuales.Count != nuevos.Count)
                return true;

            for (int i = 0; i < actuales.Count; i++)
            {
                var actual = actuales[i];
                var nuevo = nuevos[i];

                if (actual.CodCompromisoLab != nuevo.CodCompromisoLab) return true;
                if (actual.CodMeta != nuevo.CodMeta) return true;
                // Blank and null text compare as equal, and surrounding spaces are ignored, unlike
                // the ordinal evidence check.
                if (NormalizarTexto(actual.Compromiso) != NormalizarTexto(nuevo.Compromiso)) return true;
                if (actual.Peso != nuevo.Peso) return true;
                if ((actual.Orden ?? 0) != (nuevo.Orden ?? 0)) return true;
            }

            return false;
        }

        /// <summary>
        /// Competency counterpart. It compares code, attribute, order with null as 0, and
        /// normalized observation.
        /// </summary>
        private bool HayCambiosComportamentales(List<EvaluacionCompetenciaCompItem> actuales, List<EvaluacionCompetenciaCompItem> nuevos)
        {
            actuales = (actuales ?? new List<EvaluacionCompetenciaCompItem>())
                .Where(x => string.Equals(x.Estado, "A", StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.CodCompetencia)
                .ThenBy(x => x.Orden ?? 0)
                .ToList();

            nuevos = (nuevos ?? new List<EvaluacionCompetenciaCompItem>())
                .OrderBy(x => x.CodCompetencia)
                .ThenBy(x => x.Orden ?? 0)
                .ToList();

            if (actuales.Count != nuevos.Count)
                return true;

            for (int i = 0; i < actuales.Count; i++)
            {
                var actual = actuales[i];
                var nuevo = nuevos[i];

                if (actual.CodCompetencia != nuevo.CodCompetencia) return true;
                if (actual.CodAtributo != nuevo.CodAtributo) return true;
                if (actual.Orden.GetValueOrDefault() != nuevo.Orden.GetValueOrDefault()) return true;
                if (NormalizarTexto(actual.Observacion) != NormalizarTexto(nuevo.Observacion)) return true;
            }

            return false;
        }

        /// <summary>
        /// Null, empty and whitespace-only values all map to empty. Other text is trimmed with its
        /// case kept.
        /// </summary>
        private string NormalizarTexto(string valor)
        {
            return string.IsNullOrWhiteSpace(valor) ? string.Empty : valor.Trim();
        }

        /// <summary>
        /// A null table gives an empty list. Each row goes through MapLaboral, so that method's
        /// null rules apply.
        /// </summary>
        private List<EvaluacionCompromisoLabItem> DataTableToLaborales(DataTable dt)
        {
            List<EvaluacionCompromisoLabItem> lista = new List<EvaluacionCompromisoLabItem>();
            if (dt == null) return lista;
            foreach (DataRow row in dt.Rows) lista.Add(MapLaboral(row));
            return lista;
        }

        private List<EvaluacionCompetenciaCompItem> DataTableToComportamentales(DataTable dt)
        {
            List<EvaluacionCompetenciaCompItem> lista = new List<EvaluacionCompetenciaCompItem>();
            if (dt == null) return lista;
            foreach (DataRow row in dt.Rows) lista.Add(MapComportamental(row));
            return lista;
        }

        /// <summary>
        /// Builds the attribute texts for one group, keyed by CodAtributo. A repeated code keeps
        /// the last row read, and null text columns become empty strings.
        /// </summary>
        private Dictionary<decimal, AtributoDetalle> CargarAtributosComportamentales()
        {
            Dictionary<decimal, AtributoDetalle> dic = new Dictionary<decimal, AtributoDetalle>();
            using (var prc = new EOProceso.AtributoPrc(Motor))
            {
                // The group code is read from Motor configuration together with a string default
                // and converted to decimal. A non-numeric setting makes the conversion throw.
                decimal codGrupoAtributo = Convert.ToDecimal(Motor.LeerConfiguracion(9439, "11"));
                DataTable dt = prc.SeleccionarAtributosPorGrupo(codGrupoAtributo);
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        decimal codAtributo = Convert.ToDecimal(row["CodAtributo"]);
                        dic[codAtributo] = new AtributoDetalle
                        {
                            Atributo = row["Atributo"] == DBNull.Value ? string.Empty : Convert.ToString(row["Atributo"]),
                            Definicion = row["Definicion"] == DBNull.Value ? string.Empty : Convert.ToString(row["Definicion"]),
                            Conducta = row["Conducta"] == DBNull.Value ? string.Empty : Convert.ToString(row["Conducta"])
                        };
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Fetches all goals, then keeps those whose code appears in the commitments. The first
        /// occurrence of a duplicate goal code wins. An empty or null list returns before any query
        /// runs.
        /// </summary>
        private Dictionary<decimal, string> CargarMetas(List<EvaluacionCompromisoLabItem> compromisosLaborales)
        {
            Dictionary<decimal, string> dic = new Dictionary<decimal, string>();
            if (compromisosLaborales == null || compromisosLaborales.Count == 0)
                return dic;

            List<decimal> codigosMeta = compromisosLaborales
                .Select(x => x.CodMeta)
                .Distinct()
                .ToList();

            using (var prc = new EOProceso.MetaPrc(Motor))
            {
                List<EOProceso.MetaItem> metas = prc.SeleccionarTodasLasMetas();
                foreach (var m in metas)
                {
                    if (codigosMeta.Contains(m.CodMeta) && !dic.ContainsKey(m.CodMeta))
                    {
                        dic.Add(m.CodMeta, m.Meta ?? string.Empty);
                    }
                }
            }

            return dic;
        }

        /// <summary>
        /// Turns the stored JSON history into readable text. Each entry gets a date line, a role
        /// and action line, then Laborales and Comportamentales blocks that list added, modified
        /// (before and after) and removed items. Null entries and empty sections are skipped. Any
        /// exception, including bad JSON, returns the input unchanged.
        /// </summary>
        public string FormatearDetalleCambiosHistorico(string detalleCambiosJson)
        {
            if (string.IsNullOrWhiteSpace(detalleCambiosJson))
                return string.Empty;

            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                List<DetalleCambioHistoricoItem> historico =
                    serializer.Deserialize<List<DetalleCambioHistoricoItem>>(detalleCambiosJson);

                if (historico == null || historico.Count == 0)
                    return string.Empty;

                StringBuilder sb = new StringBuilder();

                foreach (DetalleCambioHistoricoItem item in historico)
                {
                    if (item == null)
                        continue;

                    // Adds the separator only between entries, and the final Trim removes leading
                    // and trailing whitespace.
                    if (sb.Length > 0)
                        sb.AppendLine().AppendLine();

                    // The stored time is shifted back five hours, then formatted as day/month/year
                    // with a 24-hour clock.
                    sb.AppendLine("FECHA: " + item.Fecha.AddHours(-5).ToString("dd/MM/yyyy HH:mm"));
                    sb.AppendLine(item.Rol + (string.IsNullOrWhiteSpace(item.Accion) ? "" : " - " + item.Accion));
                    sb.AppendLine();

                    if (item.Cambios != null)
                    {
                        var laborales = item.Cambios.Laborales;
                        var compor = item.Cambios.Comportamentales;

                        // A section heading is printed only when at least one of its three lists
                        // has items.
                        if (
                            (laborales != null && ((laborales.Agregados != null && laborales.Agregados.Count > 0) ||
                                                   (laborales.Modificados != null && laborales.Modificados.Count > 0) ||
                                                   (laborales.Eliminados != null && laborales.Eliminados.Count > 0)))
                           )
                        {
                            sb.AppendLine("Laborales");

                            if (laborales != null && laborales.Agregados != null && laborales.Agregados.Count > 0)
                            {
                                sb.AppendLine("Agregados:");
                                foreach (var x in laborales.Agregados)
                                    sb.AppendLine(" - " + FormatearLaboralSimple(x));
                            }

                            if (laborales != null && laborales.Modificados != null && laborales.Modificados.Count > 0)
                            {
                                sb.AppendLine("Modificados:");
                                foreach (var x in laborales.Modificados)
                                {
                                    sb.AppendLine(" - Anterior: " + FormatearLaboralSimple(x.Anterior));
                                    sb.AppendLine(" - Nuevo: " + FormatearLaboralSimple(x.Nuevo));
                                }
                            }

                            if (laborales != null && laborales.Eliminados != null && laborales.Eliminados.Count > 0)
                            {
                                sb.AppendLine("Eliminados:");
                                foreach (var x in laborales.Eliminados)
                                    sb.AppendLine(" - " + FormatearLaboralSimple(x));
                            }

                            // A blank line follows Laborales. The Comportamentales block has no
                            // trailing blank line, and the final Trim handles the end of the text.
                            sb.AppendLine();
                        }

                        if (
                            (compor != null && ((compor.Agregados != null && compor.Agregados.Count > 0) ||
                                                (compor.Modificados != null && compor.Modificados.Count > 0) ||
                                                (compor.Eliminados != null && compor.Eliminados.Count > 0)))
                           )
                        {
                            sb.AppendLine("Comportamentales");

                            if (compor != null && compor.Agregados != null && compor.Agregados.Count > 0)
                            {
                                sb.AppendLine("Agregados:");
                                foreach (var x in compor.Agregados)
                                    sb.AppendLine(" - " + FormatearComportamentalSimple(x));
                            }

                            if (compor != null && compor.Modificados != null && compor.Modificados.Count > 0)
                            {
                                sb.AppendLine("Modificados:");
                                foreach (var x in compor.Modificados)
                                {
                                    sb.AppendLine(" - Anterior: " + FormatearComportamentalSimple(x.Anterior));
                                    sb.AppendLine(" - Nuevo: " + FormatearComportamentalSimple(x.Nuevo));
                                }
                            }

                            if (compor != null && compor.Eliminados != null && compor.Eliminados.Count > 0)
                            {
                                sb.AppendLine("Eliminados:");
                                foreach (var x in compor.Eliminados)
                                    sb.AppendLine(" - " + FormatearComportamentalSimple(x));
                            }
                        }
                    }
                }

                return sb.ToString().Trim();
            }
            catch
            {
                // On any failure the raw JSON is returned instead of an empty string.
                return detalleCambiosJson;
            }
        }
        /// <summary>
        /// Example: Meta Ventas, Compromiso Cerrar 10 and Peso 25 produce 'Ventas - Cerrar 10 -
        /// Peso 25%'. A null item gives empty text.
        /// </summary>
        private string FormatearLaboralSimple(DetalleCambioLaboralSimpleItem item)
        {
            if (item == null)
                return string.Empty;

            return string.Format("{0} - {1} - Peso {2}%", item.Meta ?? "", item.Compromiso ?? "", item.Peso);
        }

        /// <summary>
        /// Shows only the attribute name, and a null item gives empty text.
        /// </summary>
        private string FormatearComportamentalSimple(DetalleCambioComportamentalSimpleItem item)
        {
            if (item == null)
                return string.Empty;

            return (item.Atributo ?? "");
        }

        /// <summary>
        /// Mirrors the role rules of GuardarRadicado without throwing. Unknown roles and missing
        /// agreements return false. Change both methods together when either rule changes.
        /// </summary>
        public bool PuedeGuardarRadicado(decimal codConcertacion, string rol)
        {
            var concertacion = SeleccionarPorCodigo(codConcertacion);
            if (concertacion == null)
                return false;

            rol = (rol ?? "").Trim().ToUpperInvariant();

            if (rol == "EVALUADOR")
            {
                return string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluador);
            }

            if (rol == "EVALUADO")
            {
                return string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluado);
            }
            if (rol == "ADMINISTRADOR")
            {
                return string.Equals(concertacion.EstadoFlujo, "CO", StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Priority order is the general Radicado, then the evaluated party's number, then the
        /// evaluator's. Returns empty when none is set or the agreement is missing.
        /// </summary>
        public string ObtenerRadicadoVisible(decimal codConcertacion)
        {
            var concertacion = SeleccionarPorCodigo(codConcertacion);
            if (concertacion == null)
                return string.Empty;

            if (!string.IsNullOrWhiteSpace(concertacion.Radicado))
                return concertacion.Radicado;

            if (!string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluado))
                return concertacion.RadicadoEvaluado;

            if (!string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluador))
                return concertacion.RadicadoEvaluador;

            return string.Empty;
        }

        /// <summary>
        /// Core codes are converted without null checks. Estado and EstadoFlujo use
        /// Convert.ToString, which gives an empty string for DBNull. Audit columns map DBNull to
        /// null. Per-role filing and agreement columns are read only when the result set contains
        /// them, and a missing or null agreement flag defaults to N.
        /// </summary>
        private EvaluacionConcertacionItem MapCabecera(DataRow row)
        {
            var item = new EvaluacionConcertacionItem
            {
                CodConcertacion = Convert.ToDecimal(row["CODCONCERTACION"]),
                CodEvaluacion = Convert.ToDecimal(row["CODEVALUACION"]),
                CodEmpleado = Convert.ToDecimal(row["CODEMPLEADO"]),
                Secuencia = Convert.ToDecimal(row["SECUENCIA"]),
                Estado = Convert.ToString(row["ESTADO"]),
                EstadoFlujo = Convert.ToString(row["ESTADOFLUJO"])
            };

            item.FechaCrea = row["FECHACREA"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHACREA"]);
            item.UsuarioCrea = row["USUARIOCREA"] == DBNull.Value ? null : Convert.ToString(row["USUARIOCREA"]);
            item.FechaModif = row["FECHAMODIF"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAMODIF"]);
            item.UsuarioModif = row["USUARIOMODIF"] == DBNull.Value ? null : Convert.ToString(row["USUARIOMODIF"]);
            item.FechaConfirma = row["FECHACONFIRMA"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHACONFIRMA"]);
            item.UsuarioConfirma = row["USUARIOCONFIRMA"] == DBNull.Value ? null : Convert.ToString(row["USUARIOCONFIRMA"]);
            item.FechaAprobacion = row["FECHAAPROBACION"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAAPROBACION"]);
            item.UsuarioAprobacion = row["USUARIOAPROBACION"] == DBNull.Value ? null : Convert.ToString(row["USUARIOAPROBACION"]);
            item.FechaDevuelve = row["FECHADEVUELVE"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHADEVUELVE"]);
            item.UsuarioDevuelve = row["USUARIODEVUELVE"] == DBNull.Value ? null : Convert.ToString(row["USUARIODEVUELVE"]);
            item.MotivoDevolucion = row["MOTIVODEVOLUCION"] == DBNull.Value ? null : Convert.ToString(row["MOTIVODEVOLUCION"]);
            item.Radicado = row["RADICADO"] == DBNull.Value ? null : Convert.ToString(row["RADICADO"]);
            // Columns.Contains lets this mapper handle result sets with or without the per-role
            // columns, such as the filter search and the header selects.
            item.RadicadoEvaluador = row.Table.Columns.Contains("RADICADOEVALUADOR") && row["RADICADOEVALUADOR"] != DBNull.Value ? Convert.ToString(row["RADICADOEVALUADOR"]) : null;
            item.FechaRadicadoEvaluador = row.Table.Columns.Contains("FECHARADICADOEVALUADOR") && row["FECHARADICADOEVALUADOR"] != DBNull.Value ? Convert.ToDateTime(row["FECHARADICADOEVALUADOR"]) : (DateTime?)null;
            item.UsuarioRadicadoEvaluador = row.Table.Columns.Contains("USUARIORADICADOEVALUADOR") && row["USUARIORADICADOEVALUADOR"] != DBNull.Value ? Convert.ToString(row["USUARIORADICADOEVALUADOR"]) : null;
            item.RadicadoEvaluado = row.Table.Columns.Contains("RADICADOEVALUADO") && row["RADICADOEVALUADO"] != DBNull.Value ? Convert.ToString(row["RADICADOEVALUADO"]) : null;
            item.FechaRadicadoEvaluado = row.Table.Columns.Contains("FECHARADICADOEVALUADO") && row["FECHARADICADOEVALUADO"] != DBNull.Value ? Convert.ToDateTime(row["FECHARADICADOEVALUADO"]) : (DateTime?)null;
            item.UsuarioRadicadoEvaluado = row.Table.Columns.Contains("USUARIORADICADOEVALUADO") && row["USUARIORADICADOEVALUADO"] != DBNull.Value ? Convert.ToString(row["USUARIORADICADOEVALUADO"]) : null;
            item.AcuerdoEvaluador = row.Table.Columns.Contains("ACUERDOEVALUADOR") && row["ACUERDOEVALUADOR"] != DBNull.Value ? Convert.ToString(row["ACUERDOEVALUADOR"]) : "N";
            item.FechaAcuerdoEvaluador = row.Table.Columns.Contains("FECHAACUERDOEVALUADOR") && row["FECHAACUERDOEVALUADOR"] != DBNull.Value ? Convert.ToDateTime(row["FECHAACUERDOEVALUADOR"]) : (DateTime?)null;
            item.AcuerdoEvaluado = row.Table.Columns.Contains("ACUERDOEVALUADO") && row["ACUERDOEVALUADO"] != DBNull.Value ? Convert.ToString(row["ACUERDOEVALUADO"]) : "N";
            item.FechaAcuerdoEvaluado = row.Table.Columns.Contains("FECHAACUERDOEVALUADO") && row["FECHAACUERDOEVALUADO"] != DBNull.Value ? Convert.ToDateTime(row["FECHAACUERDOEVALUADO"]) : (DateTime?)null;

            return item;
        }

        /// <summary>
        /// CODCOMPROMISOLAB, CODCONCERTACION, CODMETA and PESO must be non-null. A DBNull ESTADO
        /// becomes an empty string, which the Estado A filters then exclude.
        /// </summary>
        private EvaluacionCompromisoLabItem MapLaboral(DataRow row)
        {
            var item = new EvaluacionCompromisoLabItem
            {
                CodCompromisoLab = Convert.ToDecimal(row["CODCOMPROMISOLAB"]),
                CodConcertacion = Convert.ToDecimal(row["CODCONCERTACION"]),
                CodMeta = Convert.ToDecimal(row["CODMETA"]),
                Compromiso = row["COMPROMISO"] == DBNull.Value ? (string)null : Convert.ToString(row["COMPROMISO"]),
                Peso = Convert.ToDecimal(row["PESO"]),
                Orden = row["ORDEN"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(row["ORDEN"]),
                Estado = Convert.ToString(row["ESTADO"]),
                FechaCrea = row["FECHACREA"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHACREA"]),
                UsuarioCrea = row["USUARIOCREA"] == DBNull.Value ? null : Convert.ToString(row["USUARIOCREA"]),
                FechaModif = row["FECHAMODIF"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAMODIF"]),
                UsuarioModif = row["USUARIOMODIF"] == DBNull.Value ? null : Convert.ToString(row["USUARIOMODIF"]),
                FechaElimina = row["FECHAELIMINA"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAELIMINA"]),
                UsuarioElimina = row["USUARIOELIMINA"] == DBNull.Value ? null : Convert.ToString(row["USUARIOELIMINA"])
            };
            return item;
        }

        /// <summary>
        /// Follows the same pattern as MapLaboral. CODCOMPETENCIA, CODCONCERTACION and CODATRIBUTO
        /// must be non-null.
        /// </summary>
        private EvaluacionCompetenciaCompItem MapComportamental(DataRow row)
        {
            var item = new EvaluacionCompetenciaCompItem
            {
                CodCompetencia = Convert.ToDecimal(row["CODCOMPETENCIA"]),
                CodConcertacion = Convert.ToDecimal(row["CODCONCERTACION"]),
                CodAtributo = Convert.ToDecimal(row["CODATRIBUTO"]),
                Orden = row["ORDEN"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(row["ORDEN"]),
                Observacion = row["OBSERVACION"] == DBNull.Value ? (string)null : Convert.ToString(row["OBSERVACION"]),
                Estado = Convert.ToString(row["ESTADO"]),
                FechaCrea = row["FECHACREA"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHACREA"]),
                UsuarioCrea = row["USUARIOCREA"] == DBNull.Value ? null : Convert.ToString(row["USUARIOCREA"]),
                FechaModif = row["FECHAMODIF"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAMODIF"]),
                UsuarioModif = row["USUARIOMODIF"] == DBNull.Value ? null : Convert.ToString(row["USUARIOMODIF"]),
                FechaElimina = row["FECHAELIMINA"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAELIMINA"]),
                UsuarioElimina = row["USUARIOELIMINA"] == DBNull.Value ? null : Convert.ToString(row["USUARIOELIMINA"])
            };
            return item;
        }

        /// <summary>
        /// Code, agreement and motive must be non-null. DETALLECAMBIOS holds the JSON history that
        /// AnexarDetalleCambioAjuste extends and FormatearDetalleCambiosHistorico renders.
        /// </summary>
        private EvaluacionConcertacionAjusteItem MapAjuste(DataRow row)
        {
            var item = new EvaluacionConcertacionAjusteItem
            {
                CodAjuste = Convert.ToDecimal(row["CODAJUSTE"]),
                CodConcertacion = Convert.ToDecimal(row["CODCONCERTACION"]),
                CodMotivo = Convert.ToDecimal(row["CODMOTIVO"])
            };

            item.Observacion = row["OBSERVACION"] == DBNull.Value ? null : Convert.ToString(row["OBSERVACION"]);
            item.DetalleCambios = row["DETALLECAMBIOS"] == DBNull.Value ? null : Convert.ToString(row["DETALLECAMBIOS"]);
            item.Estado = row["ESTADO"] == DBNull.Value ? null : Convert.ToString(row["ESTADO"]);

            item.FechaCrea = row["FECHACREA"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHACREA"]);
            item.UsuarioCrea = row["USUARIOCREA"] == DBNull.Value ? null : Convert.ToString(row["USUARIOCREA"]);
            item.FechaModif = row["FECHAMODIF"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAMODIF"]);
            item.UsuarioModif = row["USUARIOMODIF"] == DBNull.Value ? null : Convert.ToString(row["USUARIOMODIF"]);

            return item;
        }
    }
}
