/*
 * Reads and writes escalation cases through an Entity Framework context: it creates a case
 * together with its origin row and assignment row, logs automatic cases from before-and-after
 * value snapshots, lists and filters cases with their lookup names, and chooses or checks the
 * assigned user. Most methods share the instance's _contexto, so entities loaded by one call stay
 * tracked and are written by the next SaveChanges on it; CrearEscalamiento opens its own context
 * and transaction instead. The automatic path starts in the overload that takes a command: it
 * checks the enable flag and the employment scheme, builds the new-values snapshot, diffs it
 * against the old one, resolves the creating entity, asks ValidarApi whether the remote API picks
 * the user, gets that user and then calls CrearEscalamiento. Configuration values, the
 * certificate's user and entity, and query parameters all come from Motor.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;

using Newtonsoft.Json;

using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;
using EnumTipoOrigenEscalamiento = FendaNo.Modelo.PE.EnumTipoOrigenEscalamiento;
using Escalamiento_MTH = FendaNo.Modelo.PE.Escalamiento_MTH;
using FiltroEscalamientoViewModel = FendaNo.Modelo.PE.FiltroEscalamientoViewModel;
using FiltroItemEsc = FendaNo.Modelo.PE.FiltroItemEsc;
using EditarEscalamientoViewModel = FendaNo.Modelo.PE.EditarEscalamientoViewModel;
using EnumConfEscalamientoDorlenex = EVROLIN.HG.Proceso.ClienteHttp.EnumConfEscalamientoDorlenex;
using ClienteHttpEscalamiento = EVROLIN.HG.Proceso.ClienteHttp.ClienteHttpEscalamiento;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Configuration values, the certificate's user and entity, and the SQL helpers used below all
    /// come from Motor, inherited from BaseBD. Lookups that cannot find a case, area or assignment
    /// they depend on throw ApplicationException instead of returning a default.
    /// </summary>
    public class EscalamientoBD : BaseBD
    {
        /// <summary>
        /// Shared by every method of this instance that is not handed a context. Entities it loads
        /// stay tracked, so a later SaveChanges on it also persists edits that earlier calls made
        /// to those entities.
        /// </summary>
        private HGEscalamientoContexto _contexto;

        public System.Data.Entity.DbContextTransaction Transaction { get; set; }
        public EscalamientoBD(Motor motorBD) : base(motorBD)
        {
            // Built from the same Motor the base class receives, so it reads the same database
            // connection settings.
            _contexto = new HGEscalamientoContexto(Motor);
        }

        #region Manejo BD

        /// <summary>
        /// Returns the case with that code, or null. The entity stays tracked by the context used,
        /// so edits made to it are written by that context's next SaveChanges, which
        /// ActulizarEscalamiento and ActualizarAjustesGestionEscalamiento rely on.
        /// </summary>
        public Escalamiento_MTH Seleccionar(decimal codEscalamiento, HGEscalamientoContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            return contexto.Escalamiento_MTH.FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento);
        }

        public void Insertar(Escalamiento_MTH modelo, HGEscalamientoContexto contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            // The code comes from ObtenerConsecutivo on the same context. Creation and
            // modification times are both set to now, and the creating user is the certificate's
            // user.
            modelo.CODESCALAMIENTO = ObtenerConsecutivo(contexto);
            modelo.USUARIOCREACION = Motor.Certificado.Usuario;
            modelo.FECHACREACION = DateTime.Now;
            modelo.FECHAMODIFICACION = DateTime.Now;

            contexto.Escalamiento_MTH.Add(modelo);
            // Saving at once puts the case row in place before the origin and assignment rows that
            // reference its code are added.
            contexto.SaveChanges();
        }

        /// <summary>
        /// Writes the case, its origin and its assignment through one fresh context and one
        /// transaction; the origin takes the code that Insertar has just set on the model. If any
        /// step throws, Commit is never reached and disposing the transaction rolls back the
        /// earlier SaveChanges calls, so no case is left without its origin and assignment. Returns
        /// the new code.
        /// </summary>
        public decimal CrearEscalamiento(Escalamiento_MTH modelo, OrigenEscalamiento_MTH origenModelo, string usuarioAsignacion)
        {
            using (HGEscalamientoContexto contexto = new HGEscalamientoContexto(Motor))
            {
                using (var transaction = contexto.Database.BeginTransaction())
                {
                    Insertar(modelo, contexto);
                    origenModelo.CODESCALAMIENTO = modelo.CODESCALAMIENTO;

                    InsertarOrigenEscalamiento(origenModelo, contexto);

                    InsertarAsignacion(modelo.CODESCALAMIENTO, usuarioAsignacion, contexto);

                    transaction.Commit();

                    return modelo.CODESCALAMIENTO;
                }
            }
        }

        /// <summary>
        /// Keeps a single assignment row per case. An existing row only has USUARIO replaced and
        /// keeps its original assigner and date; a first assignment records the certificate's user
        /// as assigner and the current time. A null context means the shared one.
        /// </summary>
        private void InsertarAsignacion(decimal codEscalamiento, string usuarioAsignacion, HGEscalamientoContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            EscalamientoAsignacion_MH asignacionActual = contexto.EscalamientoAsignacion_MH
                .FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento);

            if (asignacionActual != null)
            {
                asignacionActual.USUARIO = usuarioAsignacion;
                contexto.SaveChanges();
            }
            else
            {
                EscalamientoAsignacion_MH escalamientoAsignacion = new EscalamientoAsignacion_MH()
                {
                    CODESCALAMIENTO = codEscalamiento,
                    USUARIO = usuarioAsignacion,
                    USUARIOASIGNA = Motor.Certificado.Usuario,
                    FECHA = DateTime.Now
                };

                contexto.EscalamientoAsignacion_MH.Add(escalamientoAsignacion);
                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Builds an automatic case from two JSON snapshots of a record. Only fields present in
        /// both snapshots whose formatted values differ are logged into LOGAJUSTES, and the
        /// assignee comes either from the API or from the local role and permission rules,
        /// depending on ValidarApi.
        /// </summary>
        public void CrearEscalamientoAutomatico(NuevoEscalamientoAutomatico modelo, EnumTipoOrigenEscalamiento tipoOrigen, string[] referencias)
        {
            // Trimming the brackets lets a one-element JSON array such as [{"A":1}] be read as the
            // object {"A":1}. A string that is already an object has no brackets at its ends and
            // passes through unchanged.
            var anterioresValores = JsonConvert.DeserializeObject<Dictionary<string, object>>(modelo.ValoresAnteriores.Trim('[', ']'));
            var nuevosValores = JsonConvert.DeserializeObject<Dictionary<string, object>>(modelo.ValoresNuevos.Trim('[', ']'));

            // The new values go first, so the log records them. Example: old {A:"alto", B:"x"} and
            // new {A:"bajo", B:"x"} give {A:"bajo"}, which is logged below as "[A, bajo]".
            var diferenciasValores = DiferenciasDiccionarios(nuevosValores, anterioresValores);

            List<Entidad_MH> entidades = SeleccionarEntidadLista();

            // The creating entity is the row whose CODCONEXION equals the certificate's entity.
            // Without such a row the method throws before anything is written.
            var entidadCreacion = entidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);

            if (entidadCreacion == null)
                throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

            // Type, procedure, state and sub-area are fixed codes here. ESAUTOMATICO "S" marks the
            // case as automatic, which the esAutomatico filter of TieneProcesoEscalamiento can
            // match.
            Escalamiento_MTH escalamiento = new Escalamiento_MTH
            {
                CODENTIDAD = entidadCreacion.CODENTIDAD, // Entidad actual
                ENTIDADCREACION = Motor.Certificado.Entidad,
                CODAREASOLICITUD = (decimal)modelo.AreaSolicitud,
                CODAREAESCALADO = (decimal)modelo.AreaEscalado,
                CODTIPOESC = 1,
                CODTIPOTRAMITEESC = 3,
                CODMOTIVOESC = (decimal)modelo.MotivoEscalamiento,
                CODESTADOESC = 1,
                LOGAJUSTES = ObtenerCadenaDeDiccionario(diferenciasValores),
                ESAUTOMATICO = "S",
                CODSUBAREAESC = 8
            };

            // References are stored as a JSON array such as ["123"], so a lookup by REFERENCIA
            // matches these rows only when given text in that same serialized form.
            OrigenEscalamiento_MTH origenEscalamiento = new OrigenEscalamiento_MTH
            {
                CODTIPOORIGEN = (decimal)tipoOrigen,
                REFERENCIA = JsonConvert.SerializeObject(referencias)
            };

            // ValidarApi must run before the assignee is chosen, because it decides whether the
            // user comes from the remote API or from the local queries. No case code exists yet,
            // so none is passed on to the API.
            bool esApi = ValidarApi(escalamiento.CODENTIDAD, escalamiento.CODAREAESCALADO, escalamiento.ENTIDADCREACION);

            string usuarioAsignacion = ObtenerUsuarioAsignacionApi(escalamiento.CODAREAESCALADO, escalamiento.CODSUBAREAESC, esApi: esApi, codEntidad: escalamiento.CODENTIDAD);

            CrearEscalamiento(escalamiento, origenEscalamiento, usuarioAsignacion);
        }

        public void CrearEscalamientoAutomatico(
            EnumAreaEscalamiento areaSolicitud, EnumAreaEscalamiento areaEscalado, EnumMotivoEscalamiento motivoEscalamiento,
            EnumTipoOrigenEscalamiento tipoOrigenEscalamiento, string[] referencias, string valoresAnteriores,
            IDbCommand command)
        {
            // Automatic escalation stays off unless the alias value is exactly "S"; the default
            // "N" and any other value return without writing anything. The scheme check runs only
            // after that, since it may query the database.
            string habilitaEscalamiento = Motor.LeerAliasNumero("ESCALAMIENTOCONF", "HABESCAUTO", "N");

            if (habilitaEscalamiento != "S")
                return;
            else if (!DebeCrearEscalamientoPorEsquemaDocente(tipoOrigenEscalamiento, referencias))
                return;

            var valoresNuevos = new Dictionary<string, object>();

            // Turns the command's parameters into the new-values snapshot. Every colon is removed
            // from each name, and a null value, an empty string or the text "null" all become a
            // JSON null. Example: ":NOMBRE" holding "" becomes NOMBRE: null. Two names that are
            // equal once their colons are removed make Add throw.
            foreach (IDbDataParameter item in command.Parameters)
            {
                string key = item.ParameterName.Replace(":", "");
                string valueOriginal = item.Value?.ToString() ?? "";
                string valueTemp = valueOriginal.Equals("") ? "null" : item.Value?.ToString();
                object value = valueTemp == "null" ? null : valueTemp;
                valoresNuevos.Add(key, value);
            }

            // Serialized as one JSON object, so the bracket trim in the other overload leaves it
            // unchanged.
            string valoresNuevosStr = JsonConvert.SerializeObject(valoresNuevos);

            NuevoEscalamientoAutomatico modeloEscalamientoAutomatico = new NuevoEscalamientoAutomatico
            {
                ValoresAnteriores = valoresAnteriores,
                ValoresNuevos = valoresNuevosStr,
                AreaSolicitud = areaSolicitud,
                AreaEscalado = areaEscalado,
                MotivoEscalamiento = motivoEscalamiento
            };

            CrearEscalamientoAutomatico(modeloEscalamientoAutomatico, tipoOrigenEscalamiento, referencias);
        }

        /// <summary>
        /// Decides from the employment scheme whether a change should be escalated. Null or empty
        /// references give false, and origin types other than the five listed give true without any
        /// query. The first reference must parse as a decimal, or decimal.Parse throws
        /// FormatException.
        /// </summary>
        public bool DebeCrearEscalamientoPorEsquemaDocente(EnumTipoOrigenEscalamiento tipoOrigen, string[] referencias)
        {
            if (referencias == null || referencias.Length == 0) return false;

            List<object> parametros = new List<object>();
            string query;
            switch (tipoOrigen)
            {
                // For these origins the reference is an employee code, and the scheme is taken
                // from that employee's vinculación detail rows, earliest FECHAINILIQ first.
                case EnumTipoOrigenEscalamiento.HistoriaAcademica:
                case EnumTipoOrigenEscalamiento.NovedadRetiro:
                    query = @"SELECT VD.CODESQUEMA FROM VINCULACION_TPP V
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                WHERE V.CODEMPLEADO = " + Motor.CrearParamEF(parametros, decimal.Parse(referencias[0].Trim())) + @"
                                ORDER BY VD.FECHAINILIQ";
                    break;
                // For these origins the reference is a vinculación number, read straight from the
                // detail table, again earliest FECHAINILIQ first.
                case EnumTipoOrigenEscalamiento.NuevaVinculacion:
                case EnumTipoOrigenEscalamiento.NuevoNombramiento:
                case EnumTipoOrigenEscalamiento.NuevaLiquidacion:
                    query = @"SELECT CODESQUEMA FROM VINCULACIONDET_TPP
                                WHERE NUMVINCULACION = " + Motor.CrearParamEF(parametros, decimal.Parse(referencias[0].Trim())) + @"
                                ORDER BY FECHAINILIQ";
                    break;
                default:
                    return true;
            }

            // Only the first row's scheme is used. No row, or a null scheme, gives false, so
            // nothing is escalated.
            decimal? codEsquema = _contexto.Database
                .SqlQuery<decimal?>(query, parametros.ToArray())
                .FirstOrDefault();

            if (!codEsquema.HasValue)
                return false;

            // ESC_ESQADM lists excluded scheme codes separated by commas, and blank means no
            // exclusions. Example: "3,5" with scheme 5 gives false, and with scheme 2 gives true.
            // Each item must parse as a decimal, so "3," throws on its empty second item.
            string esquemasAdmin = Motor.LeerConfiguracion2("ESC_ESQADM", "");

            if (string.IsNullOrWhiteSpace(esquemasAdmin))
                return true;

            var codEsquemasAdmin = esquemasAdmin.Split(',').Select(decimal.Parse).ToList();

            if (codEsquemasAdmin.Count == 0)
                return true;

            return !codEsquemasAdmin.Contains(codEsquema.Value);
        }

        /// <summary>
        /// True when any case whose origin REFERENCIA equals the given text is in a state missing
        /// from estadosBloqueo. States are compared as their text form, so the array holds state
        /// codes written as strings. Example: blocking states "3" and "4" with a matching case in
        /// state 1 gives true.
        /// </summary>
        public bool TieneProcesoEscalamiento(string referencia, string[] estadosBloqueo)
        {
            var query = _contexto.Escalamiento_MTH
                    .Join(
                        _contexto.OrigenEscalamiento_MTH,
                        esc => esc.CODESCALAMIENTO,
                        oesc => oesc.CODESCALAMIENTO,
                        (esc, oesc) => new { esc, oesc }
                    )
                    .Where(h =>
                        h.oesc.REFERENCIA == referencia &&
                        !estadosBloqueo.Contains(h.esc.CODESTADOESC.ToString()))
                    .Select(h => h.esc);
            return query.Any();
        }

        /// <summary>
        /// Procedure type of the given reason, reached through the reason's CODTIPOTRAMITEESC; null
        /// when the reason is unknown. ObtenerTipoTramite is the asynchronous form of the same
        /// lookup.
        /// </summary>
        public TipoTramiteEscalamiento_MTH CargarTipoTramite(decimal codMotivoEsc)
        {
            var query = _contexto.TipoTramiteEscalamiento_MTH
                .Join(
                    _contexto.MotivoEscalamiento_MTH,
                    tt => tt.CODTIPOTRAMITEESC,
                    me => me.CODTIPOTRAMITEESC,
                    (tt, me) => new { tt, me }
                )
                .Where(h => h.me.CODMOTIVOESC == codMotivoEsc)
                .Select(h => h.tt);

            return query.FirstOrDefault();
        }

        /// <summary>
        /// Assigns the next origin code and saves at once. A null context means the shared one.
        /// </summary>
        public void InsertarOrigenEscalamiento(OrigenEscalamiento_MTH modelo, HGEscalamientoContexto contexto)
        {
            if (contexto == null)
                contexto = _contexto;

            modelo.CODORIGENESC = ObtenerConsecutivoOrigen(contexto);

            contexto.OrigenEscalamiento_MTH.Add(modelo);
            contexto.SaveChanges();
        }

        /// <summary>
        /// Copies state, response date and response user from the given model onto the tracked
        /// case. Observations are replaced only when the new text is non-blank, so empty text keeps
        /// the old value. Does nothing when no case has that code.
        /// </summary>
        public void ActulizarEscalamiento(Escalamiento_MTH modelo, string usuarioAsignacion = "")
        {
            Escalamiento_MTH modeloActual = Seleccionar(modelo.CODESCALAMIENTO);

            if (modeloActual == null)
                return;

            modeloActual.CODESTADOESC = modelo.CODESTADOESC;
            modeloActual.FECHAMODIFICACION = DateTime.Now;
            modeloActual.FECHARESPUESTA = modelo.FECHARESPUESTA;
            modeloActual.USUARIORESPUESTA = modelo.USUARIORESPUESTA;

            if (!string.IsNullOrWhiteSpace(modelo.OBSERVACIONES))
                modeloActual.OBSERVACIONES = modelo.OBSERVACIONES;

            // InsertarAsignacion with a null context saves the shared context, which already
            // tracks modeloActual, so the case edits are written there. The final SaveChanges
            // covers the case where no user is given.
            if (!string.IsNullOrWhiteSpace(usuarioAsignacion))
                InsertarAsignacion(modelo.CODESCALAMIENTO, usuarioAsignacion, null);

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Replaces the adjustments log and the modification time. A case with this code is
        /// expected to exist.
        /// </summary>
        public void ActualizarAjustesGestionEscalamiento(decimal codEscalamiento, string modeloSerializado)
        {
            Escalamiento_MTH modeloActual = Seleccionar(codEscalamiento);

            modeloActual.LOGAJUSTES = modeloSerializado;
            modeloActual.FECHAMODIFICACION = DateTime.Now;

            _contexto.SaveChanges();
        }


        /// <summary>
        /// Loads every entity into memory; ValidarApi and CrearEscalamientoAutomatico then search
        /// this list in code instead of in SQL.
        /// </summary>
        public List<Entidad_MH> SeleccionarEntidadLista()
        {
            return _contexto.Entidad_MH.ToList();
        }
        /// <summary>
        /// Metodo para cargar una lista de TipoEscalamiento_MTH
        /// </summary>
        /// <returns></returns>
        public List<TipoEscalamiento_MTH> CargarListaTipoEscalamiento()
        {

            return _contexto.TipoEscalamiento_MTH.ToList();
        }
        #endregion

        #region Auxiliares
        /// <summary>
        /// Next case code is the larger of the highest existing code and ESC_CONS (default 1000),
        /// plus one. Example: an empty table gives 0, raised to 1000, so the result is 1001; a
        /// highest code of 1500 gives 1501.
        /// </summary>
        private decimal ObtenerConsecutivo(HGEscalamientoContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            decimal num = 0;
            decimal consecutivoDefault = Convert.ToDecimal(Motor.LeerConfiguracion2("ESC_CONS", "1000"));

            if (contexto.Escalamiento_MTH.Any())
                num = _contexto.Escalamiento_MTH.Max(x => x.CODESCALAMIENTO);

            num = num >= consecutivoDefault ? num : consecutivoDefault;

            return num + 1;
        }

        /// <summary>
        /// Highest origin code plus one, starting from 1 on an empty table; unlike case codes there
        /// is no configured floor.
        /// </summary>
        public decimal ObtenerConsecutivoOrigen(HGEscalamientoContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            decimal num = 0;

            if (contexto.OrigenEscalamiento_MTH.Any())
                num = contexto.OrigenEscalamiento_MTH.Max(x => x.CODORIGENESC);

            return num + 1;
        }
        /// <summary>
        /// Same join as CargarTipoTramite, taken from the reason side. The task yields null when
        /// the reason is unknown.
        /// </summary>
        public Task<TipoTramiteEscalamiento_MTH> ObtenerTipoTramite(decimal codMotivo)
        {
            var query = _contexto.MotivoEscalamiento_MTH
                .Join(_contexto.TipoTramiteEscalamiento_MTH,
                    m => m.CODTIPOTRAMITEESC,
                    tt => tt.CODTIPOTRAMITEESC,
                    (m, tt) => new { m, tt })
                .Where(h => h.m.CODMOTIVOESC == codMotivo)
                .Select(h => h.tt);

            return query.FirstOrDefaultAsync();
        }

        /// <summary>
        /// Target areas that the requesting area may escalate to, through the AreaXAreaEscalar
        /// mapping. ObtenerAreasAEscalar runs the same query asynchronously.
        /// </summary>
        public List<AreaEscalamiento_MTH> CargarListaAreasAEscalar(decimal codAreaSolicitud)
        {
            var query = _contexto.AreaXAreaEscalar_MTH
                .Join(_contexto.AreaEsclamiento_MTH,
                    axa => axa.CODAREAESCALARESC,
                    ae => ae.CODAREAESC,
                    (axa, ae) => new { axa, ae })
                .Where(h => h.axa.CODAREAESC == codAreaSolicitud)
                .Select(h => h.ae);

            return query.ToList();
        }

        public async Task<List<AreaEscalamiento_MTH>> ObtenerAreasAEscalar(decimal codArea)
        {
            var query = _contexto.AreaXAreaEscalar_MTH
                .Join(_contexto.AreaEsclamiento_MTH,
                    axa => axa.CODAREAESCALARESC,
                    ae => ae.CODAREAESC,
                    (axa, ae) => new { axa, ae })
                .Where(h => h.axa.CODAREAESC == codArea)
                .Select(h => h.ae);

            return await query.ToListAsync();
        }

        public async Task<List<SubAreaEscalamiento_MTH>> ObtenerSubAreasAEscalar(decimal codArea)
        {
            // Sub-areas mapped to the area through AreaXSubArea; an area with no mapping gives an
            // empty list.
            var query = _contexto.AreaXSubArea_MTH
                .Join(_contexto.SubAreaEscalamiento_MTH,
                    axs => axs.CODSUBAREAESC,
                    sa => sa.CODSUBAREA,
                    (axs, sa) => new { axs, sa })
                .Where(h => h.axs.CODAREAESC == codArea)
                .Select(h => h.sa);

            return await query.ToListAsync();
        }

        public async Task<List<MotivoEscalamiento_MTH>> ObtenerMotivos(decimal codSubArea)
        {
            // Reasons that belong to the sub-area.
            var query = _contexto.MotivoEscalamiento_MTH.Where(x => x.CODSUBAREAESC == codSubArea);
            return await query.ToListAsync();
        }

        public async Task<List<Entidad_MH>> ObtenerEntidadesAsync()
        {
            // Entities not marked to be ignored, meaning IGNORARALCONSOLIDAR is null or "N"; any
            // other value leaves the entity out.
            return await _contexto.Entidad_MH.Where(x => x.IGNORARALCONSOLIDAR == null || x.IGNORARALCONSOLIDAR == "N").ToListAsync();
        }

        /// <summary>
        /// Cases in the given states (any state when the list is empty), narrowed by each filter
        /// criterion that is set, with codes resolved to their names.
        /// </summary>
        public List<FiltroItemEsc> CargarFiltroEscalamiento(FiltroEscalamientoViewModel filtro, List<decimal> estadosValidos)
        {
            // Each criterion is copied into a local so its null test is part of the translated
            // query: a null criterion makes its clause true and drops it. Example: estadosValidos
            // [1,2] with CodEstado 2 keeps only cases in state 2. An empty estadosValidos with
            // every criterion null lists every row ConsultaEscalamientos returns, newest code
            // first.
            bool todosLosEstados = estadosValidos.Count == 0;
            decimal? codEntidad = filtro.CodEntidadActual, codEstado = filtro.CodEstado, codEscalamiento = filtro.CodEscalamiento,
                codAreaSolicitud = filtro.CodAreaSolicitud, codSubArea = filtro.CodSubAreaSolicitud, codMotivo = filtro.CodMotivo;

            var query = from x in ConsultaEscalamientos()
                        where (todosLosEstados || estadosValidos.Contains(x.es.CODESTADOESC))
                            && (codEntidad == null || x.es.CODENTIDAD == codEntidad)
                            && (codEstado == null || x.es.CODESTADOESC == codEstado)
                            && (codEscalamiento == null || x.es.CODESCALAMIENTO == codEscalamiento)
                            && (codAreaSolicitud == null || x.es.CODAREASOLICITUD == codAreaSolicitud)
                            && (codSubArea == null || x.es.CODSUBAREAESC == codSubArea)
                            && (codMotivo == null || x.es.CODMOTIVOESC == codMotivo)
                        orderby x.es.CODESCALAMIENTO descending
                        select new FiltroItemEsc
                        {
                            CodEscalamiento = x.es.CODESCALAMIENTO,
                            Entidad = x.en.ENTIDAD,
                            AreaSolicitud = x.asol.AREA,
                            AreaEscalado = x.aesc.AREA,
                            SubAreaEscalado = x.sa.SUBAREA,
                            TipoTramite = x.tt.TIPOTRAMITE,
                            MotivoEsc = x.me.MOTIVOESCALAMIENTO,
                            Estado = x.ee.ESTADOESCALAMIENTO,
                            TipoOrigen = x.toe.TIPOORIGEN,
                            Observaciones = x.es.OBSERVACIONES,
                            UsuarioCreacion = x.es.USUARIOCREACION,
                            UsuarioRespuesta = x.es.USUARIORESPUESTA,
                            FechaCreacion = x.es.FECHACREACION,
                            FechaRespuesta = x.es.FECHARESPUESTA,
                            Referencia = x.oe.REFERENCIA,
                            EntidadCreacion = x.es.ENTIDADCREACION
                        };
            return query.ToList();
        }

        /// <summary>
        /// The case with its names and codes for the edit screen; null when no case has that code.
        /// </summary>
        public EditarEscalamientoViewModel CargarModeloEditarEscalamiento(decimal codEscalamiento)
        {
            // The extra join with TipoEscalamiento_MTH adds the type name. Like the other joins it
            // is inner, so a case without a matching type row is not found.
            var query = from x in ConsultaEscalamientos()
                        join te in _contexto.TipoEscalamiento_MTH on x.es.CODTIPOESC equals te.CODTIPOESC
                        where x.es.CODESCALAMIENTO == codEscalamiento
                        select new EditarEscalamientoViewModel
                        {
                            CodEscalamiento = x.es.CODESCALAMIENTO,
                            Entidad = x.en.ENTIDAD,
                            AreaSolicitud = x.asol.AREA,
                            AreaEscalado = x.aesc.AREA,
                            SubAreaEscalado = x.sa.SUBAREA,
                            MotivoEsc = x.me.MOTIVOESCALAMIENTO,
                            TipoTramite = x.tt.TIPOTRAMITE,
                            TipoEscalamiento = te.TIPOESCALAMIENTO,
                            EstadoEsc = x.ee.ESTADOESCALAMIENTO,
                            CodAreaEscalado = x.es.CODAREAESCALADO,
                            CodAreaSolicitud = x.es.CODAREASOLICITUD,
                            CodSubAreaEscalado = x.es.CODSUBAREAESC,
                            CodTipoOrigen = x.oe.CODTIPOORIGEN,
                            CodTipoEscalamiento = x.es.CODTIPOESC,
                            CodEstadoEscalamiento = x.es.CODESTADOESC,
                            CodTipoTramite = x.es.CODTIPOTRAMITEESC,
                            CodMotivo = x.es.CODMOTIVOESC,
                            UsuarioRespuesta = x.es.USUARIORESPUESTA,
                            UsuarioCreacion = x.es.USUARIOCREACION,
                            Observaciones = x.es.OBSERVACIONES,
                            FechaCreacion = x.es.FECHACREACION,
                            FechaRespuesta = x.es.FECHARESPUESTA,
                            Referencias = x.oe.REFERENCIA,
                            ModeloAjuste = x.es.LOGAJUSTES,
                            CodEntidad = x.es.CODENTIDAD,
                            EntidadCreacion = x.es.ENTIDADCREACION
                        };
            // When a case has several origin rows, FirstOrDefault keeps only one of them.
            return query.FirstOrDefault();
        }

        /// <summary>
        /// Each case joined to its origin and to the names of its entity, areas, sub-area, procedure,
        /// reason and state.
        /// </summary>
        private IQueryable<EscalamientoConNombres> ConsultaEscalamientos()
        {
            // All joins are inner, so a case missing its origin or any lookup row is left out of
            // both listings. The area table is joined twice, once for the requesting area and once
            // for the escalated one. A case with several origin rows yields one row per origin.
            return from es in _contexto.Escalamiento_MTH
                   join oe in _contexto.OrigenEscalamiento_MTH on es.CODESCALAMIENTO equals oe.CODESCALAMIENTO
                   join toe in _contexto.TipoOrigenEscalamiento_MTH on oe.CODTIPOORIGEN equals toe.CODTIPOORIGENESC
                   join en in _contexto.Entidad_MH on es.CODENTIDAD equals en.CODENTIDAD
                   join asol in _contexto.AreaEsclamiento_MTH on es.CODAREASOLICITUD equals asol.CODAREAESC
                   join aesc in _contexto.AreaEsclamiento_MTH on es.CODAREAESCALADO equals aesc.CODAREAESC
                   join sa in _contexto.SubAreaEscalamiento_MTH on es.CODSUBAREAESC equals sa.CODSUBAREA
                   join tt in _contexto.TipoTramiteEscalamiento_MTH on es.CODTIPOTRAMITEESC equals tt.CODTIPOTRAMITEESC
                   join me in _contexto.MotivoEscalamiento_MTH on es.CODMOTIVOESC equals me.CODMOTIVOESC
                   join ee in _contexto.EstadoEscalamiento_MTH on es.CODESTADOESC equals ee.CODESTADOESC
                   select new EscalamientoConNombres { es = es, oe = oe, toe = toe, en = en, asol = asol, aesc = aesc, sa = sa, tt = tt, me = me, ee = ee };
        }

        /// <summary>
        /// Carries one joined row. Its public fields are set by a member initializer, so later
        /// where, orderby and select clauses on them still translate to SQL.
        /// </summary>
        private class EscalamientoConNombres
        {
            public Escalamiento_MTH es; public OrigenEscalamiento_MTH oe; public TipoOrigenEscalamiento_MTH toe; public Entidad_MH en;
            public AreaEscalamiento_MTH asol, aesc; public SubAreaEscalamiento_MTH sa; public TipoTramiteEscalamiento_MTH tt;
            public MotivoEscalamiento_MTH me; public EstadoEscalamiento_MTH ee;
        }

        public List<EstadoEscalamiento_MTH> CargarListaEstados()
        {
            return _contexto.EstadoEscalamiento_MTH.ToList();
        }

        /// <summary>
        /// Finds an open case for a reference and origin type. A null or empty esAutomatico matches
        /// both manual and automatic cases, while "S" matches only those created automatically.
        /// Returns the code and creating entity of the first match, or null when there is none.
        /// </summary>
        public EscalamientoExiste_M TieneProcesoEscalamiento(string referencia, decimal codTipoOrigen, string[] estadosBloqueo, string esAutomatico = null)
        {
            var query = _contexto.Escalamiento_MTH
                    .Join(
                        _contexto.OrigenEscalamiento_MTH,
                        esc => esc.CODESCALAMIENTO,
                        oesc => oesc.CODESCALAMIENTO,
                        (esc, oesc) => new { esc, oesc }
                    )
                    .Where(h =>
                        h.oesc.REFERENCIA == referencia &&
                        h.oesc.CODTIPOORIGEN == codTipoOrigen &&
                        (esAutomatico == "" || esAutomatico == null || h.esc.ESAUTOMATICO == esAutomatico) &&
                        !estadosBloqueo.Contains(h.esc.CODESTADOESC.ToString()))
                    .Select(h => h.esc);
            if (query.Any())
                return new EscalamientoExiste_M
                {
                    CodEscalamiento = query.First().CODESCALAMIENTO,
                    Entidad = query.First().ENTIDADCREACION
                };

            return null;
        }

        /// <summary>
        /// Joins each pair's own text form, "[key, value]", with commas. Example: {A: 2, B: null}
        /// gives "[A, 2], [B, ]".
        /// </summary>
        public string ObtenerCadenaDeDiccionario<K, V>(IEnumerable<KeyValuePair<K, V>> diccionario)
        {
            IEnumerable<string> items = diccionario.Select(kvp => kvp.ToString());
            return string.Join(", ", items);
        }

        /// <summary>
        /// Returns the keys present in both inputs whose formatted values differ; keys found in
        /// only one input are ignored. The first loop stores dictIn2's value, and the second loop
        /// then overwrites the same key with dictIn1's, so each result holds the formatted dictIn1
        /// value. Example: dictIn1 {A:"bajo"} and dictIn2 {A:"alto"} give {A:"bajo"}.
        /// </summary>
        private static Dictionary<string, object> DiferenciasDiccionarios(Dictionary<string, object> dictIn1, Dictionary<string, object> dictIn2)
        {
            var dictFormateado1 = FormatearValoresDiccionario(dictIn1);
            var dictFormateado2 = FormatearValoresDiccionario(dictIn2);

            // Obtener las claves de ambos diccionarios
            HashSet<string> keys1 = new HashSet<string>(dictFormateado1.Keys);
            HashSet<string> keys2 = new HashSet<string>(dictFormateado2.Keys);

            var dictOut = new Dictionary<string, object>();

            // Recorrer las claves del primer diccionario
            foreach (string key in keys1)
            {
                // Si la clave existe en ambos diccionarios y el valor es diferente, agregarlo al diccionario de salida
                if (keys2.Contains(key) && !Equals(dictFormateado1[key], dictFormateado2[key]))
                {
                    dictOut[key] = dictFormateado2[key];
                }
            }

            // Recorrer las claves del segundo diccionario
            foreach (string key in keys2)
            {
                // Si la clave existe en ambos diccionarios y el valor es diferente, agregarlo al diccionario de salida
                if (keys1.Contains(key) && !Equals(dictFormateado2[key], dictFormateado1[key]))
                {
                    dictOut[key] = dictFormateado1[key];
                }
            }

            return dictOut;
        }

        private static Dictionary<string, string> FormatearValoresDiccionario(Dictionary<string, object> dict)
        {
            // Turns every value into text for comparison. Anything DateTime.TryParse accepts
            // becomes dd/MM/yyyy, so two values naming the same day with different times or
            // formats count as equal. A null value stays null.
            var dictFormatted = dict.ToDictionary(entry => entry.Key,
                                                 entry =>
                                                 {
                                                     if (DateTime.TryParse(entry.Value?.ToString(), out var fecha))
                                                     {
                                                         return fecha.ToString("dd/MM/yyyy");
                                                     }
                                                     else
                                                     {
                                                         return entry.Value?.ToString();
                                                     }
                                                 });

            // Ordenar los elementos del diccionario por clave
            var dictSorted = dictFormatted.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value);

            return dictSorted;
        }

        public List<Vinculacion_MESC> ObtenerVinculacionesEmpleado(decimal codEmpleado)
        {
            // Rows of the employee, matched by CODEMPLEADO.
            return _contexto.Vinculacion_MESC.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        public List<VinculacionDet_MESC> ObtenerVinculacionesDetalleEmpleado(decimal codEmpleado)
        {
            return _contexto.VinculacionDet_MESC.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        public List<Ausencia_MESC> ObtenerAusenciasEmpleado(decimal codEmpleado)
        {
            return _contexto.Ausencia_MESC.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        public List<Docente_MESC> ObtenerDocenteEmpleado(decimal codEmpleado)
        {
            // Teacher rows reached through the employee's vinculaciones, joined on NUMVINCULACION.
            var queryAd1 = _contexto.Vinculacion_MESC
                .Join(_contexto.Docente_MESC,
                v => v.NUMVINCULACION,
                d => d.NUMVINCULACION,
                (v, d) => new { v, d }).Where(x => x.v.CODEMPLEADO == codEmpleado)
                .Select(h => h.d);

            return queryAd1.ToList();
        }

        public decimal? SeleccionarEmpleadoPrestacion(decimal codPrestacion)
        {
            var parametros = new List<object>();
            // The value goes through CrearParamEF with parametros, and that list is passed to
            // SqlQuery together with the text. The result is null when no row matches.
            var query = "SELECT CODEMPLEADO FROM PRESTACIONINFO_TPE PI WHERE CODPRESTACION = " + Motor.CrearParamEF(parametros, codPrestacion);

            var codEmpleado = _contexto.Database
                .SqlQuery<decimal?>(query, parametros.ToArray())
                .FirstOrDefault();

            return codEmpleado;
        }
        public decimal? SeleccionarEmpleadoCertificacion(decimal codCertificacion)
        {
            var parametros = new List<object>();
            // Same pattern as SeleccionarEmpleadoPrestacion, applied to certification codes.
            var query = "SELECT CODEMPLEADO FROM CERTIFICACION_TPP WHERE CODCERTIFICACION = " + Motor.CrearParamEF(parametros, codCertificacion);

            var codEmpleado = _contexto.Database
                .SqlQuery<decimal?>(query, parametros.ToArray())
                .FirstOrDefault();

            return codEmpleado;
        }

        public decimal? CargarEntidadActual()
        {
            // Code of the entity whose CODCONEXION equals the certificate's entity; null when none
            // matches.
            return _contexto.Entidad_MH.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad)?.CODENTIDAD;
        }

        /// <summary>
        /// Picks one active user who holds the role, compared in upper case. Each user's
        /// assignments are counted in total and in the states of estadosValidos. Users with fewer
        /// than ESC_FRETOP (default 10) assignments in total come first, then those with the fewest
        /// assignments in those states. Example with limit 10: A has 12 in total and 1 counted, B
        /// has 3 in total and 2 counted, so B is returned. Null when no active user holds the role.
        /// </summary>
        public string BuscarUsuarioGalbedexAsignar(string rol, List<decimal> estadosValidos)
        {
            var cantidadEscalamientosPermitidos = Convert.ToDecimal(Motor.LeerConfiguracion2EF("ESC_FRETOP", "10"));

            List<object> parametros = new List<object>();

            // A user with no assignments survives the left joins with both sums at 0, so they sort
            // ahead of busier users in their group.
            string query = $@"SELECT T.USUARIO FROM (
                    SELECT
					RU.USUARIO,
					SUM(CASE WHEN ES.CODESCALAMIENTO IS NOT NULL AND E.CODESTADOESC IN ({string.Join(",", estadosValidos)}) THEN 1 ELSE 0 END) CANTIDADOCUPADAS,
                    SUM(CASE WHEN ES.CODESCALAMIENTO IS NOT NULL THEN 1 ELSE 0 END) CANTIDADTOTAL
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ROLUSUARIO_TFM RU
                        INNER JOIN USUARIO_TFM U ON U.USUARIO = RU.USUARIO
                        WHERE {Motor.Sql.Upper("RU.ROL")} = " + Motor.CrearParamEF(parametros, rol.ToUpperInvariant()) + $@"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN ESCALAMIENTOASIGNACION_TH ES
                        ON RU.USUARIO = ES.USUARIO
                    LEFT JOIN ESCALAMIENTO_TH E ON E.CODESCALAMIENTO = ES.CODESCALAMIENTO
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY
				CASE WHEN T.CANTIDADTOTAL < {Motor.Sql.Numero(cantidadEscalamientosPermitidos)} THEN 1 ELSE 2 END,
				T.CANTIDADOCUPADAS";

            var usuario = _contexto.Database
                .SqlQuery<string>(query, parametros.ToArray())
                .FirstOrDefault();

            return usuario;
        }

        /// <summary>
        /// Same workload ordering as BuscarUsuarioGalbedexAsignar, but candidates are the active
        /// users whose roles grant the permission on the object. A null object is matched as an
        /// empty name.
        /// </summary>
        public string ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos)
        {
            var cantidadEscalamientosPermitidos = Convert.ToDecimal(Motor.LeerConfiguracion2EF("ESC_FRETOP", "10"));

            List<object> parametros = new List<object>();

            // Candidates come through object actions: the object name in upper case, the exact
            // permission code, the roles granted that action, and the active users of those roles.
            // Counting and ordering match BuscarUsuarioGalbedexAsignar.
            string query = $@"SELECT T.USUARIO FROM (
                    SELECT
					RU.USUARIO,
					SUM(CASE WHEN ES.CODESCALAMIENTO IS NOT NULL AND E.CODESTADOESC IN ({string.Join(",", estadosValidos)}) THEN 1 ELSE 0 END) CANTIDADOCUPADAS,
                    SUM(CASE WHEN ES.CODESCALAMIENTO IS NOT NULL THEN 1 ELSE 0 END) CANTIDADTOTAL
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE {Motor.Sql.Upper("AO.OBJETO")} = " + Motor.CrearParamEF(parametros, (objeto ?? "").ToUpperInvariant()) + @"
                        AND AO.PERMISO = " + Motor.CrearParamEF(parametros, permiso) + $@"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN ESCALAMIENTOASIGNACION_TH ES
                        ON RU.USUARIO = ES.USUARIO
                    LEFT JOIN ESCALAMIENTO_TH E ON E.CODESCALAMIENTO = ES.CODESCALAMIENTO
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY
				CASE WHEN T.CANTIDADTOTAL < {Motor.Sql.Numero(cantidadEscalamientosPermitidos)} THEN 1 ELSE 2 END,
				T.CANTIDADOCUPADAS";

            var usuario = _contexto.Database
                .SqlQuery<string>(query, parametros.ToArray())
                .FirstOrDefault();

            return usuario;
        }

        private string ObtenerUsuarioGalbedex(decimal codAreaEscalamiento, decimal codSubAreaEscalamiento, List<decimal> estadosValidos)
        {
            // Tries the role for area and sub-area first, then the area-only role. Example: area 4
            // and sub-area 8 try "GestionarEsc-4-8", then "GestionarEsc-4".
            string rol = $"GestionarEsc-{codAreaEscalamiento:#0}-{codSubAreaEscalamiento:#0}";
            string rolArea = $"GestionarEsc-{codAreaEscalamiento:#0}";

            string usuario = BuscarUsuarioGalbedexAsignar(rol, estadosValidos);

            return ((!string.IsNullOrWhiteSpace(usuario)) ? usuario : BuscarUsuarioGalbedexAsignar(rolArea, estadosValidos));
        }

        // ReSharper disable once InconsistentNaming
        private string ObtenerUsuarioSED(decimal codAreaEscalamiento, decimal codSubAreaEscalamiento, List<decimal> estadosValidos)
        {
            // Same two-step search as ObtenerUsuarioGalbedex, but the text is matched as an object
            // with permission "U" instead of as a role.
            string obj = $"GestionarEsc-{codAreaEscalamiento:#0}-{codSubAreaEscalamiento:#0}";
            string permiso = "U";

            string usuario = ObtenerUsuarioAsignar(obj, permiso, estadosValidos);
            if (!string.IsNullOrWhiteSpace(usuario))
                return usuario;

            string objArea = $"GestionarEsc-{codAreaEscalamiento:#0}";
            return ObtenerUsuarioAsignar(objArea, permiso, estadosValidos);
        }

        /// <summary>
        /// True when the case has no assignee or the assignee is the certificate's user. A missing
        /// case throws.
        /// </summary>
        public bool ValidarUsuario(decimal codEscalamiento)
        {
            Escalamiento_MTH modelo = _contexto.Escalamiento_MTH
                .FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento);

            if (modelo == null)
                throw new ApplicationException($"No se encuentra el registro con codigo {codEscalamiento}");

            EscalamientoAsignacion_MH asignacion = _contexto.EscalamientoAsignacion_MH
                .FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento);

            if (asignacion == null)
                return true;

            return (asignacion.USUARIO == Motor.Certificado.Usuario);
        }

        /// <summary>
        /// Reads the open states from ESTVALESC (default "1,2"). It searches by roles when the area
        /// is flagged and by permissions otherwise, and falls back to ESCASUSUDEF, default "Sin
        /// Asignar", when neither search finds anyone.
        /// </summary>
        public string ObtenerUsuarioAsignacion(decimal codAreaEscalamiento, decimal codSubAreaEscalamiento, decimal? codEscalamiento = null)
        {
            bool esGalbedex = ValidarAreaGalbedex(codAreaEscalamiento);

            var estadosValidos = Motor.LeerConfiguracion2("ESTVALESC", "1,2")
                .Split(',')
                .Select(decimal.Parse)
                .ToList();

            //Se busca la forma de Asignar el usuario
            string usuario = (esGalbedex) ?
                ObtenerUsuarioGalbedex(codAreaEscalamiento, codSubAreaEscalamiento, estadosValidos) :
                ObtenerUsuarioSED(codAreaEscalamiento, codSubAreaEscalamiento, estadosValidos);

            // Usuario encontrado
            if (!string.IsNullOrWhiteSpace(usuario))
                return usuario;

            //Usuario default
            return Motor.LeerConfiguracion2("ESCASUSUDEF", "Sin Asignar");
        }

        /// <summary>
        /// True when the area's ESFOMAG is "S". A missing area throws, which also stops every
        /// caller that routes through this check.
        /// </summary>
        public bool ValidarAreaGalbedex(decimal codAreaEscalamiento)
        {
            AreaEscalamiento_MTH areaEsc = _contexto.AreaEsclamiento_MTH.FirstOrDefault(x => x.CODAREAESC == codAreaEscalamiento);

            if (areaEsc == null)
                throw new ApplicationException($"No se encontró información de área de escalamiento con código {codAreaEscalamiento}");

            return (areaEsc.ESFOMAG == "S");
        }

        /// <summary>
        /// Throws when the case or its assignment is missing, or when the assignee is the case's
        /// creator; otherwise returns true only if the given user is the assignee. The creator
        /// check runs before the comparison, so it applies whichever user is passed.
        /// </summary>
        public bool ValidarUsuarioAsignacion(decimal codEscalamiento, string usuario)
        {
            var escalamiento = _contexto.Escalamiento_MTH.FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento);

            if (escalamiento == null)
                throw new ApplicationException($"No se encontró información de escalamiento con código {codEscalamiento}");

            var asignacion = _contexto.EscalamientoAsignacion_MH.FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento);

            if (asignacion == null)
                throw new ApplicationException($"No se encontró usuario asignado para escalamiento con código {codEscalamiento}");

            if (escalamiento.USUARIOCREACION == asignacion.USUARIO)
                throw new ApplicationException("El usuario asignado es el mismo que el usuario de creación, por favor asignar un usuario diferente");

            return (asignacion.USUARIO == usuario);
        }
        public bool ValidarUsuarioInactivo(decimal codEscalamiento, decimal codAreaEscalado)
        {
            // Routes by the area flag, as ObtenerUsuarioAsignacion does; the two branches read
            // different user tables.
            return (ValidarAreaGalbedex(codAreaEscalado)) ?
                    ValidarUsuarioInactivoGalbedex(codEscalamiento, codAreaEscalado) :
                    ValidarUsuarioInactivoSED(codEscalamiento);
        }

        private bool ValidarUsuarioInactivoSED(decimal codEscalamiento)
        {
            // With no matching user row the assignee counts as active, giving false; otherwise the
            // result is true only when INACTIVO is "S".
            Usuario_MHG modelo = (from ea in _contexto.EscalamientoAsignacion_MH
                                  join u in _contexto.Usuario_MHG on ea.USUARIO equals u.USUARIO
                                  where ea.CODESCALAMIENTO == codEscalamiento
                                  select u).FirstOrDefault();

            if (modelo == null)
                return false;

            return (modelo.INACTIVO == "S");
        }

        private bool ValidarUsuarioInactivoGalbedex(decimal codEscalamiento, decimal codAreaEscalado)
        {
            try
            {
                // Unlike the other branch, a missing user row here counts as inactive and gives
                // true, and any exception from the query gives false.
                Usuario_MFMG modelo = (from ea in _contexto.EscalamientoAsignacion_MH
                                       join u in _contexto.Usuario_MFMG on ea.USUARIO equals u.USUARIO
                                       where ea.CODESCALAMIENTO == codEscalamiento
                                       select u).FirstOrDefault();

                if (modelo == null)
                    return true;

                return (modelo.INACTIVO == "S");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Decides whether assignment goes through the remote API. The UsaBDFOMAG app setting
        /// counts as on only when it is "S", and when it is off a flagged area gives true.
        /// Otherwise, without a creation name, the destination entity's USARAPI decides, or the
        /// setting being off while the destination connection differs from the certificate's
        /// entity; with a name, the entity whose ENTIDAD equals it decides in the same way.
        /// </summary>
        private bool ValidarApi(decimal codEntidad, decimal codAreaEscalado, string entidadCreacionNombre = "")
        {
            List<Entidad_MH> entidades = SeleccionarEntidadLista();
            var entidadDestino = entidades.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
            var entidadOrigen = entidades.FirstOrDefault(x => x.ENTIDAD == entidadCreacionNombre);
            var galbedexCentralizado = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            var areaEsGalbedex = ValidarAreaGalbedex(codAreaEscalado);

            if ((string.IsNullOrWhiteSpace(galbedexCentralizado) || galbedexCentralizado != "S") && areaEsGalbedex)
                return true;

            if (string.IsNullOrWhiteSpace(entidadCreacionNombre))
            {
                // Si entidadDestino no está en null y USARAPI es S O
                // La bd del GALBEDEX es distinta a la bd a donde va realizar el escalamiento y es SED usa GALBEDEX
                // ó la entidad actual en la que estás creando el escalamiento es distinta a la entidad a donde va el escalamiento y es GALBEDEX usa SED
                return (entidadDestino != null && entidadDestino.USARAPI == "S") ||
                        ((string.IsNullOrWhiteSpace(galbedexCentralizado) || galbedexCentralizado != "S") && entidadDestino?.CODCONEXION != Motor.Certificado.Entidad);
            }
            else
            {
                // From CrearEscalamientoAutomatico the name is the certificate's entity itself, so
                // the second part is false. Only the area test, or the USARAPI of the entity whose
                // ENTIDAD equals that value, can then give true.
                return (entidadOrigen != null && entidadOrigen.USARAPI == "S") ||
                    ((string.IsNullOrWhiteSpace(galbedexCentralizado) || galbedexCentralizado != "S") && entidadCreacionNombre != Motor.Certificado.Entidad);
            }
        }

        /// <summary>
        /// Uses the local rules when esApi is false. Otherwise it requires the API connection from
        /// ConexionBD, which is disposed right after, and sends the ESCBOGCONF flag (default "N")
        /// and the ESCAPICREAR setting with the request. A null response yields a null user, and
        /// CrearEscalamiento stores that null as the assignee.
        /// </summary>
        private string ObtenerUsuarioAsignacionApi(decimal codAreaEscalamiento, decimal codSubAreaEscalamiento, decimal? codEscalamiento = null, bool esApi = false, decimal? codEntidad = null)
        {
            if (!esApi)
                return ObtenerUsuarioAsignacion(codAreaEscalamiento, codSubAreaEscalamiento, codEscalamiento);

            Conexion_MH conexionApi;
            using (ConexionBD conexionBD = new ConexionBD(Motor))
            {
                conexionApi = conexionBD.SeleccionarConexionApi();
            }

            if (conexionApi == null)
                throw new ApplicationException("No se encontró conexión para usar API");

            string esDorlenex = Motor.LeerConfiguracion2("ESCBOGCONF", "N");
            string apiCrear = Motor.LeerConfiguracion2(EnumConfEscalamientoDorlenex.ESCAPICREAR.ToString(), "");

            var usuario = ClienteHttpEscalamiento.ConexionApi<EscalamientoAsigRespuesta_M, EscalamientoAsignacion_M>(Motor,
                new EscalamientoAsignacion_M { CodEscalamiento = codEscalamiento, CodAreaEscalamiento = codAreaEscalamiento, CodSubAreaEscalamiento = codSubAreaEscalamiento, CodEntidad = codEntidad },
                conexionApi, esDorlenex, apiCrear);

            return usuario?.Usuario;
        }

        public decimal? ObtenerEntidadActivaTemp()
        {
            // Code of the first entity returned whose USARAPI is not "S"; null when there is none.
            return _contexto.Entidad_MH.FirstOrDefault(x => x.USARAPI != "S")?.CODENTIDAD;
        }
        #endregion
    }
}
