using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace FendaNo.BD.PE
{
    public class EscalamientoBD : BaseBD
    {
        private readonly PEContexto _contexto;
        private readonly AHContexto _contextoAH;
        /// <summary>
        /// Cases live in PEContexto, while users, roles and permissions live in AHContexto. Both
        /// come from the same Motor.
        /// </summary>
        public EscalamientoBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _contextoAH = motor.AHContexto;
        }

        /// <summary>
        /// A null contexto falls back to the instance context. Passing a context lets a caller keep
        /// the read inside its own transaction. Returns null when no case has that key.
        /// </summary>
        public async Task<Escalamiento_MTH> Seleccionar(decimal codEscalamiento, PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            return await contexto.Escalamiento_MTH.FirstOrDefaultAsync(x => x.CODESCALAMIENTO == codEscalamiento);
        }

        public async Task Insertar(Escalamiento_MTH modelo, PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            // The key is set before Add. CrearEscalamiento relies on modelo carrying it once this
            // method returns.
            modelo.CODESCALAMIENTO = await ObtenerConsecutivo(contexto);
            modelo.USUARIOCREACION = Motor.Usuario;
            // Both dates come from the server's local clock, read in two separate calls.
            modelo.FECHACREACION = DateTime.Now;
            modelo.FECHAMODIFICACION = DateTime.Now;
            // The creating entity comes from the caller's certificate, and the creating user comes
            // from Motor.Usuario.
            modelo.ENTIDADCREACION = Motor.Certificado.Entidad;
            contexto.Escalamiento_MTH.Add(modelo);
            await contexto.SaveChangesAsync();
        }

        public async Task<decimal> CrearEscalamiento(Escalamiento_MTH modelo, OrigenEscalamiento_MTH origenModelo, string usuarioAsignacion)
        {
            // Every step below uses _contexto, so the case, its origin and its assignment are
            // committed together. If any step throws, the transaction is disposed without a commit
            // and all three inserts roll back.
            using (var transaction = _contexto.Database.BeginTransaction())
            {

                await Insertar(modelo, _contexto);
                // The origin row needs the key that Insertar just assigned, so this step must come
                // after it.
                origenModelo.CODESCALAMIENTO = modelo.CODESCALAMIENTO;
                await InsertarOrigenEscalamiento(origenModelo, _contexto);
                await InsertarAsignacion(modelo.CODESCALAMIENTO, usuarioAsignacion, _contexto);

                await transaction.CommitAsync();
                return modelo.CODESCALAMIENTO;
            }
        }

        /// <summary>
        /// Returns the procedure type linked to the given reason, or null when none matches.
        /// </summary>
        public async Task<TipoTramiteEscalamiento_MTH> CargarTipoTramite(decimal codMotivoEsc)
        {
            return await _contexto.TipoTramiteEscalamiento_MTH
            .Join(
                _contexto.MotivoEscalamiento_MTH,
                tt => tt.CODTIPOTRAMITEESC,     // Key en TipoTramite
                me => me.CODTIPOTRAMITEESC,     // Key en Motivo
                (tt, me) => new { tt, me }      // Resultado combinado
            )
            .Where(h => h.me.CODMOTIVOESC == codMotivoEsc)
            .Select(h => h.tt)
            .FirstOrDefaultAsync();

        }

        /// <summary>
        /// A null contexto falls back to the instance context. The origin key is assigned as max
        /// plus one before saving.
        /// </summary>
        public async Task InsertarOrigenEscalamiento(OrigenEscalamiento_MTH modelo, PEContexto contexto)
        {
            if (contexto == null)
                contexto = _contexto;
            modelo.CODORIGENESC = await ObtenerConsecutivoOrigen(contexto);
            contexto.OrigenEscalamiento_MTH.Add(modelo);
            await contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Keeps one assignment row per case. An existing row only gets its USUARIO replaced, while
        /// USUARIOASIGNA and FECHA keep their first values.
        /// </summary>
        private async Task InsertarAsignacion(decimal codEscalamiento, string usuarioAsignacion, PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            var existe = contexto.EscalamientoAsignacion_MTH.FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento);
            if (existe != null)
            {
                existe.USUARIO = usuarioAsignacion;
                contexto.SaveChanges();
                return;
            }
            EscalamientoAsignacion_MH modelo = new EscalamientoAsignacion_MH()
            {
                CODESCALAMIENTO = codEscalamiento,
                USUARIO = usuarioAsignacion,
                USUARIOASIGNA=Motor.Certificado.Usuario,
                FECHA=DateTime.Now
            };
            contexto.EscalamientoAsignacion_MTH.Add(modelo);
            contexto.SaveChanges();
        }

        /// <summary>
        /// A missing case is ignored without error. Only state, observations and modification date
        /// are copied from modelo, plus response date and user when actualizarRespuesta is true.
        /// Other fields of modelo are not written.
        /// </summary>
        public async Task ActulizarEscalamiento(Escalamiento_MTH modelo, bool actualizarRespuesta=false)
        {
            var escalamiento = await Seleccionar(modelo.CODESCALAMIENTO);
            if (escalamiento == null) return;
            if (actualizarRespuesta)
            {
                escalamiento.FECHARESPUESTA = DateTime.Now;
                escalamiento.USUARIORESPUESTA = modelo.USUARIORESPUESTA;

            }
            escalamiento.CODESTADOESC = modelo.CODESTADOESC;
            escalamiento.OBSERVACIONES = modelo.OBSERVACIONES;
            escalamiento.FECHAMODIFICACION = DateTime.Now;
            await _contexto.SaveChangesAsync();
        }

        public async Task<List<FiltroItemEsc>> CargarFiltroEscalamiento(FiltroEscalamientoViewModel filtro, List<decimal> estadosValidos)
        {
            // CODAREA is a comma-separated list of area codes, e.g. "3,7" gives [3, 7]. An empty
            // or non-numeric piece makes decimal.Parse throw, and parsing follows the current
            // culture.
            var areasFiltro = string.IsNullOrEmpty(filtro.CODAREA) ? new List<decimal>() : filtro.CODAREA.Split(',').Select(x => decimal.Parse(x)).ToList();

            // These are inner joins, so a case lacking an origin, origin type, escalation type,
            // state or entity row never appears in the result.
            var query = (from es in _contexto.Escalamiento_MTH
                         join oe in _contexto.OrigenEscalamiento_MTH on es.CODESCALAMIENTO equals oe.CODESCALAMIENTO
                         join toe in _contexto.TipoOrigenEscalamiento_MTH on oe.CODTIPOORIGEN equals toe.CODTIPOORIGENESC
                         join tm in _contexto.TipoEscalamiento_MTH on toe.CODTIPOESC equals tm.CODTIPOESC
                         join ea in _contexto.EstadoEscalamiento_MTH on es.CODESTADOESC equals ea.CODESTADOESC
                         join ee in _contexto.EscalamientoEntidad_MTH on es.CODENTIDADESC equals ee.CODENTIDAD
                         select new
                         {
                             // reincidente turns any stored value other than "N", null included,
                             // into "S".
                             code = es.CODESCALAMIENTO,
                             numeroEscalamiento = es.NUMESCALAMIENTO,
                             tipoEscalamiento = tm.TIPOESCALAMIENTO,
                             tipoOrigen = toe.TIPOORIGEN,
                             area = es.AREAORIGEN,
                             estado = ea.ESTADO,
                             fecha = es.FECHACREACION,
                             cobertura = "PENDIENTE",
                             comunicacion = es.RESPONSABLECOMUNICACION,
                             canal = es.CANALREPORTE,
                             fechaLimite = es.FECHALIMITE,
                             tipoTramite = "PENDIENTE",
                             tipoPrestacion = "PENDIENTE",
                             entidadEsc = ee.ENTIDAD,
                             reincidente = es.REINCIDENTE == "N" ? "N" : "S",
                             codEstado=ea.CODESTADOESC
                         });

            // A filter field left null or empty switches its condition off. Both date bounds are
            // exclusive.
            var sqlQuery = query
                .Where(row => (
                    !filtro.NUMESCALAMIENTO.HasValue || row.numeroEscalamiento == filtro.NUMESCALAMIENTO
                ) && (
                    !filtro.CODTIPOESC.HasValue || row.tipoEscalamiento == filtro.CODTIPOESC
                ) && (
                    !filtro.CODTIPOORIGENESC.HasValue || row.tipoOrigen == filtro.CODTIPOORIGENESC
                ) && (
                    string.IsNullOrEmpty(filtro.CODAREA) || areasFiltro.Contains(row.area)
                ) && (
                    !filtro.CODESTADOESC.HasValue || row.estado == filtro.CODESTADOESC
                ) && (
                    !filtro.REINCIDENTE.HasValue || row.reincidente == filtro.REINCIDENTE
                ) && (
                    !filtro.CODENTIDADESC.HasValue || row.entidadEsc == filtro.CODENTIDADESC
                ) && (
                     !filtro.FECHAINICIO.HasValue || row.fecha > filtro.FECHAINICIO
                ) && (
                     !filtro.FECHAFIN.HasValue || row.fecha < filtro.FECHAFIN
                ));
            // The rows are fetched first, and the lookup helpers below then run in memory for each
            // row.
            var lista = await sqlQuery.ToListAsync();
            // x.fecha.Value throws if a matched case has no creation date.
            var result = lista.Select(x => new FiltroItemEsc
            {
                numeroEscalamiento = (decimal)x.numeroEscalamiento,
                tipoEscalamiento = ObtenerTipoEscalamiento(x.tipoEscalamiento),
                tipoOrigen = ObtenerTipoOrigen(x.tipoOrigen),
                area = ObtenerArea(x.area),
                estadoEscalamiento = ObtenerEstado(x.estado),
                fecha = x.fecha.Value,
                cobertura = x.cobertura,
                comunicacion = x.comunicacion,
                canal = x.canal,
                fechaLimite = x.fechaLimite,
                tipoTramite = ObtenerTramite(x.tipoTramite),
                tipoPrestacion=ObtenerPrestacion(x.tipoPrestacion),
                entidadEsc = ObtenerEntidad(x.entidadEsc),
                reincidente = x.reincidente,
                codEscalamiento = x.code,
                codEstado=x.codEstado
            }).ToList();
            return result;
        }

        public async Task ActualizarAjustesGestionEscalamiento(decimal codEscalamiento, string modeloSerializado)
        {
            // The case must exist. LOGAJUSTES is overwritten, not appended to.
            var escalamiento = await Seleccionar(codEscalamiento);
            escalamiento.LOGAJUSTES = modeloSerializado;
            escalamiento.FECHAMODIFICACION = DateTime.Now;
            await _contexto.SaveChangesAsync();
        }

        public async Task<List<Entidad_MH>> SeleccionarEntidadLista()
        {
            return await _contexto.Entidad_MH.ToListAsync();
        }

        /// <summary>
        /// The inner joins to origin, department and municipality mean a case missing any of them
        /// yields no row. codEscalamiento must name a case that has these rows, a type and a state,
        /// because the lookups below read them directly.
        /// </summary>
        public async Task<EditarEscalamientoViewModel> CargarModeloEditarEscalamiento(decimal codEscalamiento)
        {
            // FECHAREPORTE falls back to the current time when it is empty.
            EditarEscalamientoViewModel escalamiento = await _contexto.Escalamiento_MTH
                .Join(_contexto.OrigenEscalamiento_MTH,
                es => es.CODESCALAMIENTO,
                oe => oe.CODESCALAMIENTO,
                (es, oe) => new { es, oe })
                .Join(_contexto.TipoOrigenEscalamiento_MTH,
                x => x.oe.CODTIPOORIGEN,
                toe => toe.CODTIPOORIGENESC,
                (x, toe) => new { x.es, x.oe, toe })
                .Join(_contexto.Departamento_MTH,
                x => x.es.CODDEPARTAMENTO,
                d => d.CODDEPARTAMENTO,
                (x, d) => new { x.es, x.oe, x.toe, d })
                .Join(_contexto.Municipio_MTH,
                x => x.es.CODMUNICIPIO,
                m => m.CODMUNICIPIO,
                (x, m) => new { x.es, x.oe, x.toe, x.d, m })
                .Where(x => x.es.CODESCALAMIENTO == codEscalamiento).Select(x => new EditarEscalamientoViewModel()
                {
                    CODESCALAMIENTO = x.es.CODESCALAMIENTO,
                    NUMESCALAMIENTO = x.es.NUMESCALAMIENTO,
                    CODTIPOESC = x.es.CODTIPOESC,
                    FECHAREPORTE = x.es.FECHAREPORTE ?? DateTime.Now,
                    CODENTIDADESC = x.es.CODENTIDADESC,
                    CODTIPOIDENTIFICACION = x.es.CODTIPOIDENTIFICACION,
                    NUMIDENTIFICACION = x.es.NUMIDENTIFICACION,
                    FECHANACIMIENTO = x.es.FECHANACIMIENTO,
                    NOMBRE = x.es.NOMBRE,
                    CODZONAUBICACION = x.es.CODZONAUBICACION,
                    CODDEPARTAMENTO = x.es.CODDEPARTAMENTO,
                    CODMUNICIPIO = x.es.CODMUNICIPIO,
                    DIRECCION = x.es.DIRECCION,
                    TELEFONO = x.es.TELEFONO,
                    EMAIL = x.es.EMAIL,
                    VINCULADOLABORALMENTE = x.es.VINCULADOLABORALMENTE,
                    CODENTIDADLABORA = x.es.CODENTIDADLABORA,
                    CODTIPOORIGEN = x.oe.CODTIPOORIGEN,
                    USUARIORESPONSABLE = x.es.USUARIORESPONSABLE,
                    CODAREAESC = x.es.CODAREAESC,
                    CODSUBAREAESC = x.es.CODSUBAREAESC,
                    CODMOTIVOESC = x.es.CODMOTIVOESC,
                    REFERENCIA = x.es.REFERENCIA,
                    FECHALIMITE = x.es.FECHALIMITE,
                    RESPONSABLECOMUNICACION = x.es.RESPONSABLECOMUNICACION,
                    CANALREPORTE = x.es.CANALREPORTE,
                    OBSERVACIONES = x.es.OBSERVACIONES,
                    NUMDERECHODEPETICION = x.es.NUMDERECHODEPETICION,
                    MODELODETALLE = x.es.MODELODETALLE,
                    CODESTADOESC = x.es.CODESTADOESC,
                    ACCION = x.es.ACCION,
                    MOTIVOEXTENSION = x.es.MOTIVOEXTENSION,
                    NUMEXTENSIONDIAS = x.es.NUMEXTENSIONDIAS,
                    FECHAEXTENSION = x.es.FECHAEXTENSION,
                    USUARIORESPUESTA = x.es.USUARIORESPUESTA,
                    LOGAJUSTES = x.es.LOGAJUSTES,
                    OBSERVACIONESGESTION = x.es.OBSERVACIONESGESTION,
                    FECHARESPUESTA = x.es.FECHARESPUESTA,
                    CODTIPOORIGENESC = x.oe.CODTIPOORIGENESC,
                    CODORIGENESC = x.oe.CODORIGENESC,
                    CORREOR = x.es.CORREOR,
                    TELEFONOR = x.es.TELEFONOR,
                    TIPOPARENTESCO = x.es.TIPOPARENTESCO,
                    DIRECCIONR = x.es.DIRECCIONR,
                    CODDEPARTAMENTOR = x.es.CODDEPARTAMENTOR,
                    CODMUNICIPIOR = x.es.CODMUNICIPIOR,
                    NOMBRER = x.es.NOMBRER,
                    CODTIPOIDENTIFICACIONR = x.es.CODTIPOIDENTIFICACIONR,
                    NUMIDENTIFICACIONR = x.es.NUMIDENTIFICACIONR,
                    Modeloorigen = x.oe.MODELODETALLE,
                    Nombredepartamento = x.d.NOMBREDEPARTAMENTO,
                    Nombremunicipio = x.m.NOMBREMUNICIPIO,
                    OBSERVACIONESTRANSFERENCIA = x.oe.OBSERVACIONES,
                    ENTIDADCREACION = x.es.ENTIDADCREACION,
                }).OrderByDescending(x => x.CODESCALAMIENTO).FirstOrDefaultAsync();
            // Descriptions are resolved in memory by the lookup helpers after the query has run.
            escalamiento.TIPOORIGENESC = ObtenerTipoOrigen(escalamiento.CODTIPOORIGENESC);
            escalamiento.TIPOORIGEN = ObtenerTipoOrigen(escalamiento.CODTIPOORIGEN);
            escalamiento.TIPOESC = ObtenerTipoEscalamiento(escalamiento.CODTIPOESC.Value);
            escalamiento.DESCTIPOIDENTIFICACION = LogicaNegocio.ObtenerDescTipoIdentificacion(escalamiento.CODTIPOIDENTIFICACION);
            escalamiento.Nombreentidad = escalamiento.CODENTIDADESC == null ? null : ObtenerEntidad(escalamiento.CODENTIDADESC);
            escalamiento.ZONAUBICARCION = LogicaNegocio.ObtenerZona(escalamiento.CODZONAUBICACION);
            escalamiento.AREAESC = ObtenerArea(escalamiento.CODAREAESC);
            escalamiento.SUBAREAESC = ObtenerSubArea(escalamiento.CODSUBAREAESC);
            escalamiento.MOTIVOESC = ObtenerMotivo(escalamiento.CODMOTIVOESC);
            // ESCORIGEN is always "N" on this path.
            escalamiento.ESCORIGEN = "N";
            // The ESFIN flag of the case's state decides whether ESESTADODEFINITIVO is "S" or "N".
            escalamiento.ESESTADODEFINITIVO = (bool)ObtenerEstado(escalamiento.CODESTADOESC).ESFIN ? "S" : "N";
            return escalamiento;
        }

        public async Task<List<TipoEscalamiento_MTH>> CargarListaTipoEscalamiento()
        {
            return await _contexto.TipoEscalamiento_MTH.ToListAsync();
        }

        /// <summary>
        /// The next key is the current maximum plus one, e.g. a highest key of 41 gives 42. An
        /// empty table gives 1.
        /// </summary>
        public async Task<decimal> ObtenerConsecutivo(PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            decimal consecutivo = 0;
            // MaxAsync over an empty table of non-nullable keys throws, so Any is checked first.
            if (contexto.Escalamiento_MTH.Any())
                consecutivo = await contexto.Escalamiento_MTH.MaxAsync(x => x.CODESCALAMIENTO);
            return consecutivo + 1;
        }

        public async Task<decimal> ObtenerConsecutivoOrigen(PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            decimal consecutivo = 0;
            // This uses the same empty-table guard as ObtenerConsecutivo, e.g. a highest origin
            // key of 9 gives 10 and an empty table gives 1.
            if (contexto.OrigenEscalamiento_MTH.Any())
                consecutivo = await contexto.OrigenEscalamiento_MTH.MaxAsync(x => x.CODORIGENESC);
            return consecutivo + 1;
        }

        /// <summary>
        /// Returns the procedure type linked to the given reason, or null when none matches.
        /// </summary>
        public async Task<TipoTramiteEscalamiento_MTH> ObtenerTipoTramite(decimal codMotivo)
        {
            return await _contexto.MotivoEscalamiento_MTH
            .Join(
                _contexto.TipoTramiteEscalamiento_MTH,
                m => m.CODTIPOTRAMITEESC,
                tt => tt.CODTIPOTRAMITEESC,
                (m, tt) => new { m, tt }
            )
            .Where(h => h.m.CODMOTIVOESC == codMotivo)
            .Select(h => h.tt)
            .FirstOrDefaultAsync();

        }

        /// <summary>
        /// Returns the areas a case from codAreaSolicitud can be escalated to, read from the
        /// area-to-area table.
        /// </summary>
        public async Task<List<AreaEscalamiento_MTH>> CargarListaAreasAEscalar(decimal codAreaSolicitud)
        {
            return await _contexto.AreaXAreaEscalar_MTH
            .Join(
                _contexto.AreaEscalamiento_MTH,
                axa => axa.CODAREAESCALARESC,
                ae => ae.CODAREAESC,
                (axa, ae) => new { axa, ae }
            )
            .Where(x => x.axa.CODAREAESC == codAreaSolicitud).Select(x => x.ae).ToListAsync();

        }

        /// <summary>
        /// Returns the areas a case from codArea can be escalated to, read from the area-to-area
        /// table.
        /// </summary>
        public async Task<List<AreaEscalamiento_MTH>> ObtenerAreasAEscalar(decimal codArea)
        {
            return await _contexto.AreaXAreaEscalar_MTH
            .Join(
                _contexto.AreaEscalamiento_MTH,
                axa => axa.CODAREAESCALARESC,
                ae => ae.CODAREAESC,
                (axa, ae) => new { axa, ae }
            )
            .Where(x => x.axa.CODAREAESC == codArea).Select(x => x.ae).ToListAsync();

        }

        /// <summary>
        /// Returns the sub-areas linked to codArea through the area-to-sub-area table.
        /// </summary>
        public async Task<List<SubAreaEscalamiento_MTH>> ObtenerSubAreasAEscalar(decimal codArea)
        {
            return await _contexto.AreaXSubArea_MTH
            .Join(
                _contexto.SubAreaEscalamiento_MTH,
                axs => axs.CODSUBAREAESC,
                sa => sa.CODSUBAREA,
                (axs, sa) => new { axs, sa }
            )
            .Where(x => x.axs.CODAREAESC == codArea).Select(x => x.sa).ToListAsync();

        }

        /// <summary>
        /// Returns the reasons that belong to the given sub-area, or an empty list.
        /// </summary>
        public async Task<List<MotivoEscalamiento_MTH>> ObtenerMotivos(decimal codSubArea)
        {
            return await _contexto.MotivoEscalamiento_MTH.Where(x => x.CODSUBAREAESC == codSubArea).ToListAsync();

        }

        public async Task<List<AreaEscalamiento_MTH>> CargarListaAreas()
        {
            return await _contexto.AreaEscalamiento_MTH.ToListAsync();
        }

        public async Task<List<EstadoEscalamiento_MTH>> CargarListaEstados()
        {
            return await _contexto.EstadoEscalamiento_MTH.ToListAsync();
        }

        /// <summary>
        /// Looks for a case that matches all of these:
        /// </summary>
        public async Task<decimal?> TieneProcesoEscalamientoAsync(string referencia, decimal codTipoOrigen, string[] estadosBloqueo, string esAutomatico)
        {
            // This query is never run by itself. It is embedded as a subquery in both lookups
            // below.
            var query = _contexto.Escalamiento_MTH
            .Where(e =>
                e.REFERENCIA == referencia &&
                e.CODENTIDADESC == 1 &&
                e.FECHACREACION > DateTime.Now.AddDays(-(double)LogicaNegocio.ObtenerFrecuenciaDiasTopeEscalamientoCovid()) &&
                e.ESAUTOMATICO != esAutomatico);

            // States are compared as text, so estadosBloqueo must hold codes written the way
            // CODESTADOESC.ToString() formats them.
            var tieneEscalamientoValido = await _contexto.OrigenEscalamiento_MTH
                .Join(
                    _contexto.TipoOrigenEscalamiento_MTH,
                    oe => oe.CODTIPOORIGEN,
                    toe => toe.CODTIPOORIGENESC,
                    (oe, toe) => new { oe, toe }
                )
                .Where(x => x.toe.TIPOORIGEN.Equals(codTipoOrigen) &&
                            query.Any(e => e.CODESCALAMIENTO == x.oe.CODESCALAMIENTO && !estadosBloqueo.Contains(e.CODESTADOESC.ToString())))
                .AnyAsync();

            // Zero is returned as soon as a matching case exists.
            if (tieneEscalamientoValido)
                return Decimal.Zero;

            var res = await _contexto.OrigenEscalamiento_MTH
                .Join(
                    _contexto.TipoOrigenEscalamiento_MTH,
                    oe => oe.CODTIPOORIGEN,
                    toe => toe.CODTIPOORIGENESC,
                    (oe, toe) => new { oe, toe }
                )
                .Where(x => x.toe.TIPOORIGEN.Equals(codTipoOrigen) &&
                            query.Any(e => e.CODESCALAMIENTO == x.oe.CODESCALAMIENTO && !estadosBloqueo.Contains(e.CODESTADOESC.ToString())))
                .Select(x => x.oe.CODESCALAMIENTO) // Selecciona solo los códigos de escalamiento
                .FirstOrDefaultAsync(); // Devuelve el primer código de escalamiento si existe

            return res;
        }


        /// <summary>
        /// Applies the same rules as the other overload, but without the origin-type condition.
        /// </summary>
        public async Task<decimal?> TieneProcesoEscalamientoAsync(string referencia, string[] estadosBloqueo, string esAutomatico)
        {
            var query = _contexto.Escalamiento_MTH
            .Where(e =>
                e.REFERENCIA == referencia &&
                e.CODENTIDADESC == 1 &&
                e.FECHACREACION > DateTime.Now.AddDays(-(double)LogicaNegocio.ObtenerFrecuenciaDiasTopeEscalamientoCovid()) &&
                e.ESAUTOMATICO != esAutomatico);

            var tieneEscalamientoValido = await _contexto.OrigenEscalamiento_MTH
                .Join(
                    _contexto.TipoOrigenEscalamiento_MTH,
                    oe => oe.CODTIPOORIGEN,
                    toe => toe.CODTIPOORIGENESC,
                    (oe, toe) => new { oe, toe }
                )
                .Where(x => query.Any(e => e.CODESCALAMIENTO == x.oe.CODESCALAMIENTO && !estadosBloqueo.Contains(e.CODESTADOESC.ToString())))
                .AnyAsync();

            if (tieneEscalamientoValido)
                return Decimal.Zero;

            var res = await _contexto.OrigenEscalamiento_MTH
                .Join(
                    _contexto.TipoOrigenEscalamiento_MTH,
                    oe => oe.CODTIPOORIGEN,
                    toe => toe.CODTIPOORIGENESC,
                    (oe, toe) => new { oe, toe }
                )
                .Where(x => query.Any(e => e.CODESCALAMIENTO == x.oe.CODESCALAMIENTO && !estadosBloqueo.Contains(e.CODESTADOESC.ToString())))
                .Select(x => x.oe.CODESCALAMIENTO) // Selecciona solo los códigos de escalamiento
                .FirstOrDefaultAsync(); // Devuelve el primer código de escalamiento si existe

            return res;
        }

        /// <summary>
        /// Unlike TieneProcesoEscalamientoAsync, the window here is a fixed 30 days and the origin
        /// type is read from the case row itself. The inner joins to department and municipality
        /// drop cases that lack them.
        /// </summary>
        public async Task<List<EditarEscalamientoViewModel>> TieneProcesoEscalamientoSancionMora(string referencia, decimal codTipoOrigen)
        {
            return await _contexto.Escalamiento_MTH
                .Join(_contexto.OrigenEscalamiento_MTH,
                es => es.CODESCALAMIENTO,
                oe => oe.CODESCALAMIENTO,
                (es, oe) => new { es, oe })
                .Join(_contexto.TipoOrigenEscalamiento_MTH,
                x => x.oe.CODTIPOORIGEN,
                toe => toe.CODTIPOORIGENESC,
                (x, toe) => new { x.es, x.oe, toe })
                .Join(_contexto.Departamento_MTH,
                x => x.es.CODDEPARTAMENTO,
                d => d.CODDEPARTAMENTO,
                (x, d) => new { x.es, x.oe, x.toe, d })
                .Join(_contexto.Municipio_MTH,
                x => x.es.CODMUNICIPIO,
                m => m.CODMUNICIPIO,
                (x, m) => new { x.es, x.oe, x.toe, x.d, m })
                .Where(x => x.es.REFERENCIA == referencia &&
                x.es.CODTIPOORIGEN == codTipoOrigen &&
                x.es.CODENTIDADESC == 1 &&
                x.es.FECHACREACION > DateTime.Now.AddDays(-30))
                .Select(x => new EditarEscalamientoViewModel()
                {
                    CODESCALAMIENTO = x.es.CODESCALAMIENTO,
                    NUMESCALAMIENTO = x.es.NUMESCALAMIENTO,
                    CODTIPOESC = x.es.CODTIPOESC,
                    FECHAREPORTE = x.es.FECHAREPORTE ?? DateTime.Now,
                    CODENTIDADESC = x.es.CODENTIDADESC,
                    CODTIPOIDENTIFICACION = x.es.CODTIPOIDENTIFICACION,
                    NUMIDENTIFICACION = x.es.NUMIDENTIFICACION,
                    FECHANACIMIENTO = x.es.FECHANACIMIENTO,
                    NOMBRE = x.es.NOMBRE,
                    CODZONAUBICACION = x.es.CODZONAUBICACION,
                    CODDEPARTAMENTO = x.es.CODDEPARTAMENTO,
                    CODMUNICIPIO = x.es.CODMUNICIPIO,
                    DIRECCION = x.es.DIRECCION,
                    TELEFONO = x.es.TELEFONO,
                    EMAIL = x.es.EMAIL,
                    VINCULADOLABORALMENTE = x.es.VINCULADOLABORALMENTE,
                    CODENTIDADLABORA = x.es.CODENTIDADLABORA,
                    CODTIPOORIGEN = x.oe.CODTIPOORIGEN,
                    USUARIORESPONSABLE = x.es.USUARIORESPONSABLE,
                    CODAREAESC = x.es.CODAREAESC,
                    CODSUBAREAESC = x.es.CODSUBAREAESC,
                    CODMOTIVOESC = x.es.CODMOTIVOESC,
                    REFERENCIA = x.es.REFERENCIA,
                    FECHALIMITE = x.es.FECHALIMITE,
                    RESPONSABLECOMUNICACION = x.es.RESPONSABLECOMUNICACION,
                    CANALREPORTE = x.es.CANALREPORTE,
                    OBSERVACIONES = x.es.OBSERVACIONES,
                    NUMDERECHODEPETICION = x.es.NUMDERECHODEPETICION,
                    MODELODETALLE = x.es.MODELODETALLE,
                    CODESTADOESC = x.es.CODESTADOESC,
                    ACCION = x.es.ACCION,
                    MOTIVOEXTENSION = x.es.MOTIVOEXTENSION,
                    NUMEXTENSIONDIAS = x.es.NUMEXTENSIONDIAS,
                    FECHAEXTENSION = x.es.FECHAEXTENSION,
                    USUARIORESPUESTA = x.es.USUARIORESPUESTA,
                    LOGAJUSTES = x.es.LOGAJUSTES,
                    OBSERVACIONESGESTION = x.es.OBSERVACIONESGESTION,
                    FECHARESPUESTA = x.es.FECHARESPUESTA,
                    CODTIPOORIGENESC = x.oe.CODTIPOORIGENESC,
                    CODORIGENESC = x.oe.CODORIGENESC,
                    CORREOR = x.es.CORREOR,
                    TELEFONOR = x.es.TELEFONOR,
                    TIPOPARENTESCO = x.es.TIPOPARENTESCO,
                    DIRECCIONR = x.es.DIRECCIONR,
                    CODDEPARTAMENTOR = x.es.CODDEPARTAMENTOR,
                    CODMUNICIPIOR = x.es.CODMUNICIPIOR,
                    NOMBRER = x.es.NOMBRER,
                    CODTIPOIDENTIFICACIONR = x.es.CODTIPOIDENTIFICACIONR,
                    NUMIDENTIFICACIONR = x.es.NUMIDENTIFICACIONR,
                    Modeloorigen=x.oe.MODELODETALLE,
                    Nombredepartamento=x.d.NOMBREDEPARTAMENTO,
                    Nombremunicipio=x.m.NOMBREMUNICIPIO,
                    OBSERVACIONESTRANSFERENCIA = x.oe.OBSERVACIONES,
                    ENTIDADCREACION=x.es.ENTIDADCREACION,
                }).ToListAsync();
        }

        /// <summary>
        /// Returns null when the case has no document of that type. One document per case and type
        /// is assumed.
        /// </summary>
        public async Task<EscalamientoDocumento_MTH> SeleccionarDocumento(decimal codEscalamiento, decimal codTipoDocumento)
        {
            return await _contexto.EscalamientoDocumento_MTH.FirstOrDefaultAsync(x => x.CODESCALAMIENTO == codEscalamiento && x.CODTIPODOCUMENTO == codTipoDocumento);
        }

        /// <summary>
        /// Lists every document type required for the case's origin type. For types not yet
        /// uploaded, the left join leaves NOMBREORIGINAL, RUTA and ESVALIDO empty and sets EXISTE
        /// to 0.
        /// </summary>
        public List<EscalamientonDocumento> CargarDocumentos(decimal codEscalamiento)
        {
            var sqlQuery = @"SELECT
                   ES.CODESCALAMIENTO,
                   TT.CODTIPODOCUMENTO,
                   TP.TIPODOCUMENTO,
                   TT.ESOBLIGATORIO,
                   ED.NOMBREORIGINAL,
                   ED.RUTA,
                   ED.ESVALIDO,
                   CASE WHEN ED.CODESCALAMIENTO IS NOT NULL THEN 1 ELSE 0 END EXISTE,
                   TP.OBSERVACIONES
                FROM TDOCUMENTOXESCALAMIENTO_TH TT
                INNER JOIN TIPODOCUMENTOESC_TH TP on TP.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
                INNER JOIN ESCALAMIENTO_TH ES on ES.CODESCALAMIENTO = {0}
                INNER JOIN ORIGENESCALAMIENTO_TH OE on ES.CODESCALAMIENTO = OE.CODESCALAMIENTO
                INNER JOIN TIPOORIGENESCALAMIENTO_TH TOE on OE.CODTIPOORIGEN = TOE.CODTIPOORIGENESC
                LEFT JOIN ESCALAMIENTODOCUMENTO_TH ED on TP.CODTIPODOCUMENTO = ED.CODTIPODOCUMENTO AND ED.CODESCALAMIENTO = ES.CODESCALAMIENTO
                WHERE TT.CODTIPOORIGENESC = TOE.CODTIPOORIGENESC";
           // FromSqlRaw turns {0} into a database parameter that carries codEscalamiento.
           var resp= _contexto.EscalamientonDocumento.FromSqlRaw(sqlQuery, codEscalamiento).ToList();
            return resp;
        }

        public void InsertarDocumento(EscalamientoDocumento_MTH modelo)
        {

            _contexto.EscalamientoDocumento_MTH.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Nothing happens when the document is absent.
        /// </summary>
        public async Task EliminarDocumento(decimal codEscalamiento, decimal codTipoDocumento)
        {
            var modelo = await SeleccionarDocumento(codEscalamiento, codTipoDocumento);
            if (modelo != null)
            {
                _contexto.EscalamientoDocumento_MTH.Remove(modelo);
                await _contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// The document must already exist.
        /// </summary>
        public async Task ActualizarEsValido(decimal codEscalamiento, decimal codTipoDocumento, string esValido)
        {
            var modelo = await SeleccionarDocumento(codEscalamiento, codTipoDocumento);

            modelo.ESVALIDO = esValido;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Returns null when no benefit has that code.
        /// </summary>
        public async Task<decimal?> SeleccionarEmpleadoPrestacion(decimal codPrestacion)
        {
            PrestacionInfo_MPE prestacion = await _contexto.PrestacionInfo_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

            return prestacion?.CODEMPLEADO;
        }

        /// <summary>
        /// True when the user belongs to the area the case is assigned to. The stored user name is
        /// upper-cased before the comparison, so usuario must arrive in upper case to match.
        /// </summary>
        public async Task<bool> PuedeGestionarEscalamiento(decimal codEscalamiento, string usuario)
        {
            var query = _contexto.AreaXFuncionario_MTH
                .Join(
                    _contexto.EscalamientoArea_MTH,
                    axe => axe.CODARESALAMIENTO,
                    ea => ea.CODAREAESC,
                    (axe, ea) => new { axe, ea }
                )
                .Where(x => x.axe.USUARIO.ToUpper().Equals(usuario));

            var valido = await query.Join(
                    _contexto.Escalamiento_MTH,
                    combined => new { A = combined.ea.CODAREAESC },
                    e => new { A = e.CODAREAESC },
                    (combined, e) => new { combined.axe, combined.ea, e }
                )
                .Where(x =>
                     x.e.CODESCALAMIENTO == codEscalamiento
                )
                .FirstOrDefaultAsync();

            return valido != null;

        }

        /// <summary>
        /// An area counts only when ESFOMAG is exactly "S".
        /// </summary>
        public async Task<bool> EsAreaEscalamientoGalbedex(decimal codAreaEscalamiento)
        {
            return await _contexto.AreaEscalamiento_MTH.AnyAsync(x => x.CODAREAESC == codAreaEscalamiento && x.ESFOMAG=="S");
        }

        public async Task<EscalamientoAsignacion_MH> ObtenerUsuarioAsignadoExistenteActivo(decimal? codEscalamiento)
        {
            var asignacion = await _contexto.EscalamientoAsignacion_MTH.FirstOrDefaultAsync(x => x.CODESCALAMIENTO == codEscalamiento);
            return asignacion;
        }

        /// <summary>
        /// Reads from AHContexto, not from the case context.
        /// </summary>
        public async Task<Usuario_MH> SeleccionarUsuario(string usuario)
        {
            return await _contextoAH.Usuario_MH.FirstOrDefaultAsync(x => x.USUARIO == usuario);
        }

        public async Task<string> BuscarUsuarioGalbedexAsignar(string rol, List<decimal> estadosValidos)
        {
            // The inner join to Escalamiento_MTH limits the rows to some staff. Only staff who
            // already hold at least one case that is in a valid state, has entity 1 and was
            // created inside the configured day window produce rows, so only they can be picked.
            decimal frecuenciaTope = LogicaNegocio.ObtenerFrecuenciaDiasTopeEscalamientoCovid();
            var query = from ru in _contextoAH.RolXUsuario_MH
                                // JOIN TROLxUSUARIO_TH to TEscalamiento_TH
                        join es in _contexto.Escalamiento_MTH on ru.USUARIO equals es.USUARIORESPONSABLE
                        // JOIN TUsuario_TH con ru.USUARIO
                        join usr in _contextoAH.Usuario_MH on ru.USUARIO equals usr.USUARIO

                        // JOIN TROLxOBJETO_TH con ru.IDROL
                        join ro in _contextoAH.RolXObjeto_MH on ru.IDROL equals ro.IDROL

                        // JOIN Objeto_TH con ro.IDOBJETO
                        join obj in _contextoAH.Objeto_MH on ro.IDOBJETO equals obj.IDOBJETO

                        // JOIN PermisoObjeto_TH con ro.IDOBJETO
                        join po in _contextoAH.Permisoobjeto_MH on ro.IDOBJETO equals po.IDOBJETO

                        // JOIN TROLxPERMISO_TH con po.IDPERMISO
                        join rp in _contextoAH.RolXPermiso_MH on po.IDPERMISO equals rp.IDPERMISO
                        where obj.NOMBRE == "PE_2_1_Gestion_Escalamiento" && rp.PERMISO == "C"

                        //Obtener la frecuencia máaxima de los escalamientos asignados
                        where estadosValidos.Contains(es.CODESTADOESC.Value)
                        && es.CODENTIDADESC == 1
                         && es.FECHACREACION > DateTime.Now.AddDays(-(double)frecuenciaTope)

                        select new
            {
                USUARIO = ru.USUARIO,
                ROL = ru.IDROL,
                fechacreacion=es.FECHACREACION,
                estado=es.CODESTADOESC
            };

            // When nobody with the management permission qualifies, the query is replaced by a
            // fallback that also requires ru.IDROL to equal rol. Count runs as its own synchronous
            // round trip.
            if (query.Count() == 0)
            {            
                query = from ru in _contextoAH.RolXUsuario_MH
                        // JOIN TROLxOBJETO_TH to TROLxUSUARIO_TH
                        join es in _contexto.Escalamiento_MTH on ru.USUARIO equals es.USUARIORESPONSABLE
                        join ro1 in _contextoAH.RolXObjeto_MH on ru.IDROL equals ro1.IDROL

                        // JOIN TROLxOBJETO_TH to TOBJETO_TH
                        join obj1 in _contextoAH.Objeto_MH on ro1.IDOBJETO equals obj1.IDOBJETO

                        // JOIN TPERMISOOBJETO_TH to TOBJETO_TH
                        join po in _contextoAH.Permisoobjeto_MH on obj1.IDOBJETO equals po.IDOBJETO

                        // JOIN TROLxPERMISO_TH to TPERMISOOBJETO_TH  
                        join rp in _contextoAH.RolXPermiso_MH on po.IDPERMISO equals rp.IDPERMISO

                        // JOIN TRolxObjeto_TH to TOBJETO_TH 
                        join ro2 in _contextoAH.RolXObjeto_MH on ru.IDROL equals ro2.IDROL

                        // JOIN TObjeto_TH to TROLxOBJETO_TH
                        join obj2 in _contextoAH.Objeto_MH on ro2.IDOBJETO equals obj2.IDOBJETO

                        // JOIN TPermisoObjeto_TH to TROLxOBJETO_TH
                        join po2 in _contextoAH.Permisoobjeto_MH on obj2.IDOBJETO equals po2.IDOBJETO

                        // JOIN TROLxPermiso_TH to TPERMISOOBJETO_TH  
                        join rp2 in _contextoAH.RolXPermiso_MH on po2.IDPERMISO equals rp2.IDPERMISO
                            //filtros
                        where obj1.NOMBRE == "PE_2_1_Pago_Automatico_Incapacidades" && rp.PERMISO == "C"
                           && obj1.NOMBRE == "PE_2_1_Mora_Empleador_Fidelidad" && rp.PERMISO == "C"
                           && obj2.NOMBRE == "PE_2_1_Gestion_Escalamiento" && rp2.PERMISO == "C"
                           && ru.IDROL == rol

                        //Obtener la frecuencia máaxima de los escalamientos asignados
                        where estadosValidos.Contains(es.CODESTADOESC.Value)
                        && es.CODENTIDADESC == 1
                         && es.FECHACREACION > DateTime.Now.AddDays(-(double)frecuenciaTope)

                        select new
                        {
                            USUARIO = ru.USUARIO,
                            ROL = ru.IDROL,
                            fechacreacion=es.FECHACREACION,
                            estado=es.CODESTADOESC
                        };
            }
            //Obtener los usuarios con funcionalidades
            var usuarios_funcionalidades = await query.Distinct().ToListAsync();

            // Calcular la carga de trabajo de usuarios para mostrar en escalamiento 
            var cargaTrabajoUsuarios = usuarios_funcionalidades.GroupBy(x =>
            new { x.USUARIO, x.estado }).Select(g =>
            new { g.Key.USUARIO, g.Key.estado, Puntaje = g.Count() * LogicaNegocio.ObtenerPesoEscalamiento(g.Key.estado) }).OrderBy(g => g.Puntaje).ToList();
            // Distinct removes the repeats produced by the permission joins, comparing rows on
            // user, role, creation time and state. Each group is then one user in one state,
            // scored as its row count times that state's weight, e.g. 3 rows in a state of weight
            // 2 score 6. The user of the lowest-scoring single group is returned, or null when no
            // rows remain.
            return cargaTrabajoUsuarios.FirstOrDefault()?.USUARIO;
            
        }

        /// <summary>
        /// This does the same selection as BuscarUsuarioGalbedexAsignar, except that the first
        /// attempt uses the caller's objeto and permiso. The fallback requires only the management
        /// permission, with no role filter.
        /// </summary>
        public async Task<string> ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos)
        {
            decimal frecuenciaTope = LogicaNegocio.ObtenerFrecuenciaDiasTopeEscalamientoCovid();
            var query = from ru in _contextoAH.RolXUsuario_MH

                        // JOIN TROLxUSUARIO_TH to TEscalamiento_TH
                        join es in _contexto.Escalamiento_MTH on ru.USUARIO equals es.USUARIORESPONSABLE

                        // JOIN TUsuario_TH con ru.USUARIO
                        join usr in _contextoAH.Usuario_MH on ru.USUARIO equals usr.USUARIO

                        // JOIN TROLxOBJETO_TH con ru.IDROL
                        join ro in _contextoAH.RolXObjeto_MH on ru.IDROL equals ro.IDROL

                        // JOIN Objeto_TH con ro.IDOBJETO
                        join obj in _contextoAH.Objeto_MH on ro.IDOBJETO equals obj.IDOBJETO

                        // JOIN PermisoObjeto_TH con ro.IDOBJETO
                        join po in _contextoAH.Permisoobjeto_MH on ro.IDOBJETO equals po.IDOBJETO

                        // JOIN TROLxPERMISO_TH con po.IDPERMISO
                        join rp in _contextoAH.RolXPermiso_MH on po.IDPERMISO equals rp.IDPERMISO
                        where obj.NOMBRE == objeto && rp.PERMISO == permiso

                        //Obtener la frecuencia máaxima de los escalamientos asignados
                        where estadosValidos.Contains(es.CODESTADOESC.Value) && es.CODENTIDADESC == 1
                        && (es.FECHACREACION > DateTime.Now.AddDays(-(double)frecuenciaTope))

                        select new
                        {
                            USUARIO = ru.USUARIO,
                            ROL = ru.IDROL,
                            fechacreacion = es.FECHACREACION,
                            estado = es.CODESTADOESC
                        };

            // This count is a separate synchronous round trip. With no rows, the fallback below
            // replaces the query.
            if (query.Count() == 0)
            {
                query = from ru in _contextoAH.RolXUsuario_MH

                            // JOIN TROLxOBJETO_TH to TROLxUSUARIO_TH
                        join es in _contexto.Escalamiento_MTH on ru.USUARIO equals es.USUARIORESPONSABLE
                        join ro1 in _contextoAH.RolXObjeto_MH on ru.IDROL equals ro1.IDROL

                        // JOIN TROLxOBJETO_TH to TOBJETO_TH
                        join obj1 in _contextoAH.Objeto_MH on ro1.IDOBJETO equals obj1.IDOBJETO

                        // JOIN TPERMISOOBJETO_TH to TOBJETO_TH
                        join po in _contextoAH.Permisoobjeto_MH on obj1.IDOBJETO equals po.IDOBJETO

                        // JOIN TROLxPERMISO_TH to TPERMISOOBJETO_TH  
                        join rp in _contextoAH.RolXPermiso_MH on po.IDPERMISO equals rp.IDPERMISO

                        // JOIN TRolxObjeto_TH to TOBJETO_TH 
                        join ro2 in _contextoAH.RolXObjeto_MH on ru.IDROL equals ro2.IDROL

                        // JOIN TObjeto_TH to TROLxOBJETO_TH
                        join obj2 in _contextoAH.Objeto_MH on ro2.IDOBJETO equals obj2.IDOBJETO

                        // JOIN TPermisoObjeto_TH to TROLxOBJETO_TH
                        join po2 in _contextoAH.Permisoobjeto_MH on obj2.IDOBJETO equals po2.IDOBJETO

                        // JOIN TROLxPermiso_TH to TPERMISOOBJETO_TH  
                        join rp2 in _contextoAH.RolXPermiso_MH on po2.IDPERMISO equals rp2.IDPERMISO
                            //filtros
                        where
                           obj2.NOMBRE == "PE_2_1_Gestion_Escalamiento" && rp2.PERMISO == "C"

                        //Obtener la frecuencia máaxima de los escalamientos asignados
                        where estadosValidos.Contains(es.CODESTADOESC.Value) && es.CODENTIDADESC == 1
                        && es.FECHACREACION > DateTime.Now.AddDays(-(double)frecuenciaTope)

                        select new
                        {
                            USUARIO = ru.USUARIO,
                            ROL = ru.IDROL,
                            fechacreacion = es.FECHACREACION,
                            estado = es.CODESTADOESC
                        };
            }
            //Obtener los usuarios con funcionalidades
            var usuarios_funcionalidades = await query.Distinct().ToListAsync();

            // Scoring is per user and state, as in BuscarUsuarioGalbedexAsignar, so the lowest
            // single group wins rather than the lowest total per user.
            var cargaTrabajoUsuarios = usuarios_funcionalidades.GroupBy(x =>
            new { x.USUARIO, x.estado }).Select(g =>
            new { g.Key.USUARIO, g.Key.estado, Puntaje = g.Count() * LogicaNegocio.ObtenerPesoEscalamiento(g.Key.estado) }).OrderBy(g => g.Puntaje).ToList();
            return cargaTrabajoUsuarios.FirstOrDefault()?.USUARIO;
        }

    }
}
