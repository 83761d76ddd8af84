/*
 * Reads and updates economic-benefit rows and related tables through Entity Framework, and hands
 * out new benefit codes. Insertar takes its code from ObtenerConsecutivo. That method either adds
 * one to the larger of the current maximum code and a configured floor or, when gap search is
 * enabled, gathers codes already used in the benefit and process tables. It then passes them to
 * BuscarEspaciosCodPrestacion, which reads and advances a stored sequence and uses
 * BuscarPrimerHueco to step past taken codes. Update methods load the row, copy selected fields
 * and save at once; an optional context argument falls back to _contexto when null.
 */
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using System.Data.Entity;
using LinqKit;
using EvbeLio.PE.BD.Contexto;
using System.Linq.Dynamic.Core;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using FNA_MCL = EvbeLio.CL.Modelo.FNA_MCL;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        #region Selecciones
        /// <summary>
        /// Inner-joins entities to connections on CODCONEXION, so an entity without a matching
        /// connection is dropped, and skips entities whose IGNORARALCONSOLIDAR is "S".
        /// </summary>
        public List<Tuple<Entidad_MH, Conexion_MH>> SeleccionarEntidadConexionLista()
        {
            var resultado = _contexto.Entidad_MH
                .Join(_contexto.Conexion_MH,
                        e => e.CODCONEXION,
                        c => c.CODCONEXION,
                        (e, c) => new { e, c })
                .Where(x => x.e.IGNORARALCONSOLIDAR != "S")
                .Select(x => new
                {
                    Entidad = x.e,
                    Conexion = x.c
                }).ToList();

            // Callers get null rather than an empty list when no pair matches, so they must check
            // for null before iterating.
            if (resultado == null || !resultado.Any())
                return null;

            return resultado.Select(x => Tuple.Create(x.Entidad, x.Conexion)).ToList();
        }
        /// <summary>
        /// No filter here, so entities flagged to be ignored at consolidation are included as well.
        /// </summary>
        public List<Entidad_MH> SeleccionarEntidadListaTodos()
        {
            List<Entidad_MH> resultado = _contexto.Entidad_MH.ToList();
            return resultado;
        }
        public List<PagoCesantia_MCL> SeleccionarPagosCesantias(decimal codEmpleado)
        {
            var resultado = _contexto.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado)
                                           .ToList();
            return resultado;
        }
        public List<FNA_MCL> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            // Both document type and document number must match.
            var resultado = _contexto.FNA_MCL.Where(x => (x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento))
                                           .ToList();
            return resultado;
        }
        public List<PrestacionObservacion_MPE> SeleccionarPrestacionObservacion(decimal codPrestacionEconomica)
        {
            var resultado = _contexto.PrestacionObservacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                                      .ToList();
            return resultado;
        }
        /// <summary>
        /// The optional context lets a caller compute the code inside the same context it will
        /// insert with; null falls back to _contexto.
        /// </summary>
        public decimal ObtenerConsecutivo(BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            decimal codPrestacionEconomica = 0;

            // Gap search is on only when the setting reads exactly "S"; the start value defaults
            // to 0 and the floor to 1000, and Convert.ToDecimal throws if either setting is not
            // numeric.
            bool busquedaEspaciosCodPrestacionEconomica = Motor.LeerConfiguracion2("BuscarEspacionPres", "N") == "S";
            decimal codInicioBusquedaEspaciosCodPrestacionEconomica = Convert.ToDecimal(Motor.LeerConfiguracion2("IniBusqEspaciosPresEco", "0"));
            decimal codPresEcoConfig = Convert.ToDecimal(Motor.LeerConfiguracion(6305, "1000"));

            if (!busquedaEspaciosCodPrestacionEconomica)
            {
                // Max is only called on a non-empty table, which is why the default of 0 stays
                // when there are no rows.
                if (contexto.PrestacionEconomica_MPE.Any())
                    codPrestacionEconomica = contexto.PrestacionEconomica_MPE.Max(x => x.CODPRESTACIONECONOMICA);

                // Example: maximum 850 with floor 1000 gives 1000 and returns 1001; maximum 1200
                // returns 1201; an empty table also returns 1001.
                codPrestacionEconomica = codPrestacionEconomica >= codPresEcoConfig ? codPrestacionEconomica : codPresEcoConfig;

                return codPrestacionEconomica + 1;
            }

            // Si no existe ninguna prestación, devolver directamente 1.
            if (!contexto.PrestacionEconomica_MPE.Any())
                return codPrestacionEconomica + 1;

            // Both code lists are pulled into memory as hash sets so each gap check is a lookup,
            // not a query; a code held only by a process row still counts as taken.
            var listaCodigos = contexto.PrestacionEconomica_MPE
                                   .Select(x => x.CODPRESTACIONECONOMICA)
                                   .ToHashSet();

            var listaCodigosProceso = contexto.ProcesoPrestacion_MPE
                                   .Select(x => x.CODPRESTACIONECONOMICA)
                                   .ToHashSet();

            // "PresEconomica" names the stored counter that BuscarEspaciosCodPrestacion reads and
            // advances.
            decimal secuenciaAuxiliar = BuscarEspaciosCodPrestacion(listaCodigos, "PresEconomica", codInicioBusquedaEspaciosCodPrestacionEconomica, codPresEcoConfig, listaCodigosProceso);
            return secuenciaAuxiliar;
        }
        /// <summary>
        /// Returns a free code and stores that code plus one as the next starting point, so
        /// consecutive calls move forward instead of rescanning from the start value.
        /// </summary>
        public decimal BuscarEspaciosCodPrestacion(HashSet<decimal> listaCodPrestaciones, string secuencia, decimal inicio, decimal consecutivoConfig, HashSet<decimal> listaProceso)
        {
            // A value of 0 is treated as no stored sequence yet.
            long secuenciaActual = Motor.SecuenciaValor(secuencia, "SECUENCIAGLOBAL_TH");

            decimal secuenciaAuxiliar;

            if (secuenciaActual == 0)
            {
                // A zero start falls back to the configured floor. Example: start 0, floor 1000,
                // used codes {1000, 1001} gives 1002, and 1003 is stored.
                inicio = inicio == 0 ? consecutivoConfig : inicio;
                secuenciaAuxiliar = BuscarPrimerHueco(listaCodPrestaciones, inicio, listaProceso);

                // The first write passes "I", while later writes in the other branch pass "U".
                Motor.InsertarSecuenciaValor(secuencia, "SECUENCIAGLOBAL_TH", secuenciaAuxiliar + 1, "I");
            }
            else
            {
                // The stored value wins unless it is below the configured start. Example: stored
                // 1003 with start 500 gives 1003, while stored 400 gives 500.
                secuenciaAuxiliar = secuenciaActual < inicio ? inicio : secuenciaActual;

                // A free candidate is returned as is; only a taken one triggers the upward scan.
                if (listaCodPrestaciones.Contains(secuenciaAuxiliar) || listaProceso.Contains(secuenciaAuxiliar))
                    secuenciaAuxiliar = BuscarPrimerHueco(listaCodPrestaciones, secuenciaAuxiliar, listaProceso);

                Motor.InsertarSecuenciaValor(secuencia, "SECUENCIAGLOBAL_TH", secuenciaAuxiliar + 1, "U");
            }

            return secuenciaAuxiliar;
        }
        /// <summary>
        /// Scans upward one unit at a time from inicio and returns inicio itself if it is free.
        /// Example: inicio 1000, benefit codes {1000, 1001}, process codes {1002} returns 1003. The
        /// loop ends because both sets are finite.
        /// </summary>
        public decimal BuscarPrimerHueco(HashSet<decimal> listaCodPrestaciones, decimal inicio, HashSet<decimal> listaProceso)
        {
            decimal anterior = inicio;

            while (listaCodPrestaciones.Contains(anterior) || listaProceso.Contains(anterior))
            {
                anterior++;
            }

            return anterior;
        }

        #endregion

        #region Inserciones

        /// <summary>
        /// Any code already set on the model is overwritten by the allocated one, and the row is
        /// saved immediately rather than left pending.
        /// </summary>
        public void Insertar(PrestacionEconomica_MPE prestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            // Computed with the same context that saves, so allocation and insert read and write
            // one database session.
            prestacionEconomica.CODPRESTACIONECONOMICA = ObtenerConsecutivo(contexto);
            prestacionEconomica.FECHASTATUS = DateTime.Now;
            contexto.PrestacionEconomica_MPE.Add(prestacionEconomica);
            contexto.SaveChanges();
        }

        #endregion

        #region Actualizaciones

        /// <summary>
        /// When no row has the given code nothing is changed and no error is raised. Only the
        /// listed fields are copied; FECHASTATUS is stamped with the current time.
        /// </summary>
        public void ActualizarPrestacionInicial(PrestacionEconomica_MPE prestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            var contextoPrestacionEconomica = contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == prestacionEconomica.CODPRESTACIONECONOMICA);
            if (contextoPrestacionEconomica != null)
            {
                contextoPrestacionEconomica.CODTIPOPRESTACION = prestacionEconomica.CODTIPOPRESTACION;
                contextoPrestacionEconomica.CODTIPOSOLICITANTE = prestacionEconomica.CODTIPOSOLICITANTE;
                contextoPrestacionEconomica.CODSOLICITANTE = prestacionEconomica.CODSOLICITANTE;
                contextoPrestacionEconomica.SOLICITANTE = prestacionEconomica.SOLICITANTE;
                contextoPrestacionEconomica.CODTIPOTRAMITE = prestacionEconomica.CODTIPOTRAMITE;
                contextoPrestacionEconomica.CODESTADOPRESTACION = prestacionEconomica.CODESTADOPRESTACION;
                contextoPrestacionEconomica.FECHACREACION = prestacionEconomica.FECHACREACION;
                contextoPrestacionEconomica.FECHAESTADO = prestacionEconomica.FECHAESTADO;
                contextoPrestacionEconomica.CODTIPOFUNCIONARIO = prestacionEconomica.CODTIPOFUNCIONARIO;
                contextoPrestacionEconomica.RADICADOPOROFICIO = prestacionEconomica.RADICADOPOROFICIO;
                contextoPrestacionEconomica.FECHASTATUS = DateTime.Now;
                contexto.SaveChanges();
            }

        }
        #endregion

        #region Inconsistencias
        /// <summary>
        /// Always queries _contexto; there is no context parameter here.
        /// </summary>
        public List<Inconsistencia_MPE> CargarInconsistencias(decimal codPrestacionEconomica)
        {
            var resultado = _contexto.Inconsistencia_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                                         .ToList();
            return resultado;
        }

        /// <summary>
        /// Copies the editable text, file and adjustment fields onto the record from
        /// SeleccionarInconsistencia and saves through _contexto; the record's key fields are not
        /// assigned.
        /// </summary>
        public void ActualizarInconsistencia(Inconsistencia_MPE modelo)
        {
            var registro = SeleccionarInconsistencia(modelo.CODINCONSISTENCIA);

            registro.DESCRIPCION = modelo.DESCRIPCION;
            registro.OBSERVACIONES = modelo.OBSERVACIONES;
            registro.NOMBREARCHIVO = modelo.NOMBREARCHIVO;
            registro.NOMBREARCHIVOORIGINAL = modelo.NOMBREARCHIVOORIGINAL;
            registro.RUTA = modelo.RUTA;
            registro.AJUSTEAPLICADO = modelo.AJUSTEAPLICADO;
            registro.OBSERVACIONESAJUSTE = modelo.OBSERVACIONESAJUSTE;

            _contexto.SaveChanges();
        }
        #endregion

        #region Actualizaciones

        /// <summary>
        /// Loads through Seleccionar with a null context and saves through _contexto, so both flags
        /// are written in one save.
        /// </summary>
        public void ActualizarCargarHistoria(decimal codPrestacionEconomica, string cargarHistoria, string esHisLabConsolidada)
        {
            var registro = Seleccionar(codPrestacionEconomica, null);
            registro.CARGARHISTORIA = cargarHistoria;
            registro.ESHISLABCONSOLIDADA = esHisLabConsolidada;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Loading and saving use the same context so the loaded row is the one whose change is
        /// saved; FECHAESTADO is set to the current time, not a caller value.
        /// </summary>
        public void ActualizarEstadoPrestacion(decimal codPrestacionEconomica, decimal codEstadoPrestacion, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;
            var registro = Seleccionar(codPrestacionEconomica, contexto);
            registro.CODESTADOPRESTACION = codEstadoPrestacion;
            registro.FECHAESTADO = DateTime.Now;
            contexto.SaveChanges();
        }

        /// <summary>
        /// Same as the overload above, but both the key and the new state come from the model.
        /// </summary>
        public void ActualizarEstadoPrestacion(PrestacionEconomica_MPE prestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;
            var registro = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA, contexto);
            registro.CODESTADOPRESTACION = prestacionEconomica.CODESTADOPRESTACION;
            registro.FECHAESTADO = DateTime.Now;
            contexto.SaveChanges();
        }

        /// <summary>
        /// Only FECHAFIN is copied from the model; other fields on it are ignored.
        /// </summary>
        public void ActualizarFechaFin(PrestacionEconomica_MPE prestacionEconomica)
        {
            var registro = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA, null);
            registro.FECHAFIN = prestacionEconomica.FECHAFIN;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Only FECHASOLICITUD is copied; the given context is used for both lookup and save.
        /// </summary>
        public void ActualizarFechaSolicitudPrestacion(PrestacionEconomica_MPE prestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;
            var registro = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA, contexto);
            registro.FECHASOLICITUD = prestacionEconomica.FECHASOLICITUD;
            contexto.SaveChanges();
        }

        /// <summary>
        /// Filing number, filing date and assigned user are copied together so one SaveChanges
        /// writes all three.
        /// </summary>
        public void ActualizarRadicadoYAsignacion(PrestacionEconomica_MPE prestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;
            var registro = Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA, contexto);
            registro.NUMERONURF = prestacionEconomica.NUMERONURF;
            registro.FECHANURF = prestacionEconomica.FECHANURF;
            registro.USUARIOASIGNADO = prestacionEconomica.USUARIOASIGNADO;
            contexto.SaveChanges();
        }

        #endregion
    }
}
