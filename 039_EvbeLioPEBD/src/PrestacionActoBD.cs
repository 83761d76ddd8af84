/*
 * Reads and writes the act rows of an economic benefit, along with their recursos, process rows,
 * act states and steps, numbering sequences, role users and the benefit's response. Every method
 * goes through one Entity Framework context that the instance owns. Updates load the tracked row
 * by its code, copy selected fields onto it and call SaveChanges. Inserts first set the key to the
 * table's current maximum plus one, from the matching Consecutivo method. ObtenerConsecutivoActo
 * keeps a separate counter for each entity, benefit type and vigencia.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.Comun;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using PrestacionRecurso_MPE = FendaNo.Modelo.PE.TO.PrestacionRecurso_MPE_TO;
using ProcesoActo_MPE = FendaNo.Modelo.PE.TO.ProcesoActo_MPE_TO;
using RespuestaPrestacion_MPE = EvbeLio.PE.Modelo.RespuestaPrestacion_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionActoBD:BaseBD
    {
        /// <summary>
        /// All methods share this one context, so a row loaded here stays attached to it, and the
        /// update methods save their changes by changing that loaded entity and calling
        /// SaveChanges.
        /// </summary>
        private BDContextoPrestacionesEconomicas _contexto;

        /// <summary>
        /// The context is built from the same Motor that the base class gets.
        /// </summary>
        public PrestacionActoBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoPrestacionesEconomicas(this.Motor);
        }

        /// <summary>
        /// The context is disposed only on explicit disposal (disposing true). The field is cleared
        /// in both cases, and the base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _contexto.Dispose();
            _contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns null when no act has that code.
        /// </summary>
        public PrestacionActo_MPE Seleccionar(decimal codPrestacionActo)
        {
            PrestacionActo_MPE contextoPrestacionActo = _contexto.PrestacionActo_MPE
                .FirstOrDefault(x => x.CODPRESTACIONACTO == codPrestacionActo);

            return contextoPrestacionActo;
        }

        public List<PrestacionActo_MPE> SeleccionarLista(decimal codPrestacionEconomica)
        {
            List<PrestacionActo_MPE> contextoPrestacionActoLista = _contexto.PrestacionActo_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();

            return contextoPrestacionActoLista;
        }

        /// <summary>
        /// Returns only the states whose LISTAR flag is "S"; CargarEstadoActoLista returns every
        /// state.
        /// </summary>
        public List<EstadoActo_MPE> SeleccionarEstadoActoLista()
        {
            List<EstadoActo_MPE> contextoEstadoActoLista = _contexto.EstadoActo_MPE
                .Where(x => x.LISTAR == "S").ToList();

            return contextoEstadoActoLista;
        }

        public PrestacionRecurso_MPE SeleccionarRecurso(decimal codPrestacionRecurso)
        {
            PrestacionRecurso_MPE contextoPrestacionRecurso = _contexto.PrestacionRecurso_MPE
                .FirstOrDefault(x => x.CODPRESTACIONRECURSO == codPrestacionRecurso);

            return contextoPrestacionRecurso;
        }

        /// <summary>
        /// The next key is the highest stored CODPRESTACIONACTO plus one: codes 3 and 7 give 8, and
        /// an empty table gives 1. Gaps left by deleted rows are not reused. Any() is checked first
        /// because Max over no rows has no decimal value to return.
        /// </summary>
        public decimal Consecutivo()
        {
            decimal codigo = 0;

            if (_contexto.PrestacionActo_MPE.Any())
                codigo = _contexto.PrestacionActo_MPE.Max(x => x.CODPRESTACIONACTO);

            return codigo + 1;
        }

        /// <summary>
        /// Uses the same max-plus-one rule over CODPROCESOACTO; the pre-increment returns the
        /// raised value.
        /// </summary>
        public decimal ConsecutivoProcesoActo() {
            decimal codigo = 0;

            if (_contexto.ProcesoActo_MPE.Any())
                codigo = _contexto.ProcesoActo_MPE.Max(x => x.CODPROCESOACTO);

            return ++codigo;
        }

        /// <summary>
        /// Uses the same max-plus-one rule over CODPRESTACIONRECURSO.
        /// </summary>
        public decimal ConsecutivoRecurso()
        {
            decimal codigo = 0;

            if (_contexto.PrestacionRecurso_MPE.Any())
                codigo = _contexto.PrestacionRecurso_MPE.Max(x => x.CODPRESTACIONRECURSO);

            return codigo + 1;
        }

        /// <summary>
        /// Replaces any key the caller set with Consecutivo() before adding, saves, and returns
        /// that new key.
        /// </summary>
        public decimal Insertar(PrestacionActo_MPE modelo)
        {
            modelo.CODPRESTACIONACTO = Consecutivo();

            _contexto.PrestacionActo_MPE.Add(modelo);
            _contexto.SaveChanges();

            return modelo.CODPRESTACIONACTO;
        }

        /// <summary>
        /// Sets the key from ConsecutivoRecurso(), replacing whatever the caller put there, then
        /// saves.
        /// </summary>
        public void InsertarRecurso(PrestacionRecurso_MPE modelo)
        {
            modelo.CODPRESTACIONRECURSO = ConsecutivoRecurso();

            _contexto.PrestacionRecurso_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Expects a row with modelo's key to exist. Only these six fields are copied, so other
        /// columns, such as CODPRESTACIONECONOMICA, keep their stored values.
        /// </summary>
        public void Actualizar(PrestacionActo_MPE modelo)
        {
            PrestacionActo_MPE contextoPrestacionActo = _contexto.PrestacionActo_MPE
                .FirstOrDefault(x => x.CODPRESTACIONACTO == modelo.CODPRESTACIONACTO);

            contextoPrestacionActo.PRESTACIONACTO = modelo.PRESTACIONACTO;
            contextoPrestacionActo.NUMEROACTO = modelo.NUMEROACTO;
            contextoPrestacionActo.CODESTADOACTO = modelo.CODESTADOACTO;
            contextoPrestacionActo.NOMBRE = modelo.NOMBRE;
            contextoPrestacionActo.NOMBREORIGINAL = modelo.NOMBREORIGINAL;
            contextoPrestacionActo.RUTA = modelo.RUTA;

            _contexto.SaveChanges();
        }

        public void ActualizarEstadoActo(decimal codPrestacionActo, decimal estadoActo)
        {
            PrestacionActo_MPE contextoPrestacionActo = _contexto.PrestacionActo_MPE
                .FirstOrDefault(x => x.CODPRESTACIONACTO == codPrestacionActo);

            contextoPrestacionActo.CODESTADOACTO = estadoActo;

            _contexto.SaveChanges();
        }

        public void Eliminar(decimal codPrestacionActo)
        {
            PrestacionActo_MPE contextoPrestacionActo = _contexto.PrestacionActo_MPE
                .FirstOrDefault(x => x.CODPRESTACIONACTO == codPrestacionActo);

            _contexto.PrestacionActo_MPE.Remove(contextoPrestacionActo);
            _contexto.SaveChanges();
        }

        public void EliminarRecurso(decimal codPrestacionRecurso)
        {
            PrestacionRecurso_MPE contextoPrestacionRecurso = _contexto.PrestacionRecurso_MPE
                .FirstOrDefault(x => x.CODPRESTACIONRECURSO == codPrestacionRecurso);

            _contexto.PrestacionRecurso_MPE.Remove(contextoPrestacionRecurso);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Matches SeleccionarLista, but the result is sorted by CODPRESTACIONACTO in ascending
        /// order.
        /// </summary>
        public List<PrestacionActo_MPE> CargarPrestacionActoLista(decimal codPrestacionEconomica)
        {
            List<PrestacionActo_MPE> contextoActoLista = _contexto.PrestacionActo_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .OrderBy(a => a.CODPRESTACIONACTO).ToList();

            return contextoActoLista;
        }
        public List<EstadoActo_MPE> CargarEstadoActoLista()
        {
            List<EstadoActo_MPE> contextoEstadoActoLista = _contexto.EstadoActo_MPE.ToList();

            return contextoEstadoActoLista;
        }

        public List<PrestacionRecurso_MPE> CargarPrestacionRecursoLista(decimal codPrestacionEconomica)
        {
            List<PrestacionRecurso_MPE> contextoRecursoLista = _contexto.PrestacionRecurso_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();

            return contextoRecursoLista;
        }

        /// <summary>
        /// The join returns process rows only for an act that exists; an unknown act code gives an
        /// empty list. The rows come back ordered by CODPROCESOACTO.
        /// </summary>
        public List<ProcesoActo_MPE> SeleccionarProcesoActo(decimal codPrestacionActo)
        {
            List<ProcesoActo_MPE>prestacionProceso = ( from PRE in _contexto.PrestacionActo_MPE
                                                      join PRO in _contexto.ProcesoActo_MPE on PRE.CODPRESTACIONACTO equals PRO.CODPRESTACIONACTO
                                                      where PRE.CODPRESTACIONACTO == codPrestacionActo
                                                      orderby PRO.CODPROCESOACTO
                                                      select new { PRE, PRO }
                                                              ).OrderBy(a=> a.PRO.CODPROCESOACTO)
                                                               .Select(x => x.PRO)
                                                               .ToList();

            
            return prestacionProceso;
        }

        public PasoActo_MPE SeleccionarPasoActo(decimal codPasoActo)
        {
            PasoActo_MPE contextoPasoActo = _contexto.PasoActo_MPE
                .FirstOrDefault(x => x.CODPASOACTO == codPasoActo);

            return contextoPasoActo;
        }

        /// <summary>
        /// Returns only active steps (ACTIVO == "S"), with no ordering applied.
        /// </summary>
        public List<PasoActo_MPE> SeleccionarPasosActo()
        {
            return _contexto.PasoActo_MPE.Where(a=> a.ACTIVO == "S").ToList();
        }

        /// <summary>
        /// Returns the active step that comes after codPasoActo by ORDEN. With active steps A(1),
        /// B(2) and C(3), passing B skips A, skips B itself and returns C. Passing C, an inactive
        /// code or an unknown code returns null, because nothing is left after the skips.
        /// </summary>
        public PasoActo_MPE SeleccionarPasoActoSiguiente(decimal codPasoActo)
        {
            // Where and OrderBy run in the database. AsEnumerable moves the sorted rows into
            // memory so that SkipWhile, which the Entity Framework query provider does not
            // translate, runs there.
            PasoActo_MPE contextoPasoActo = _contexto.PasoActo_MPE.Where(a=>a.ACTIVO == "S")
                                                                .OrderBy(a=> a.ORDEN).AsEnumerable()
                                                                .SkipWhile(x => x.CODPASOACTO != codPasoActo).Skip(1).FirstOrDefault();

            return contextoPasoActo;
           
        }

        /// <summary>
        /// Takes APROBADO and MOTIVO from modelo and stamps FECHA with the server's local current
        /// time, ignoring any FECHA the caller sent. Expects the process row to exist.
        /// </summary>
        public void ActualizarProcesaoActo(ProcesoActo_MPE modelo) {
            ProcesoActo_MPE _modelo = _contexto.ProcesoActo_MPE
                .FirstOrDefault(x => x.CODPROCESOACTO == modelo.CODPROCESOACTO);

            _modelo.APROBADO = modelo.APROBADO;
            _modelo.FECHA = DateTime.Now;
            _modelo.MOTIVO = modelo.MOTIVO;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Sets the key from ConsecutivoProcesoActo(), replacing the caller's value, then saves.
        /// </summary>
        public void InsertarProcesaoActo(ProcesoActo_MPE modelo)
        {
            modelo.CODPROCESOACTO = ConsecutivoProcesoActo();

            _contexto.ProcesoActo_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Hands out the next number of a counter kept per CODENTIDAD, CODTIPOPRESTACION and
        /// VIGENCIA. If the stored counter is 4, the row becomes 5 and 5 is returned. If no row
        /// exists, one is created holding 1 and 1 is returned. Both paths save at once.
        /// </summary>
        public decimal ObtenerConsecutivoActo(decimal codEntidad, decimal codTipoPrestacion, decimal vigencia)
        {
            decimal CONSECUTIVO = 1;

            PrestacionSecuencia_MPE modelo = _contexto.PrestacionSecuencia_MPE
                .FirstOrDefault(x => x.CODENTIDAD == codEntidad 
                                && x.CODTIPOPRESTACION == codTipoPrestacion 
                                && x.VIGENCIA == vigencia);

            if (modelo != null)
            {
                // The pre-increment raises the stored counter by exactly one; assigning the result
                // back to the same property adds nothing more.
                modelo.CONSECUTIVO = ++modelo.CONSECUTIVO;
                CONSECUTIVO = modelo.CONSECUTIVO;
                _contexto.SaveChanges();
            }
            else
            {
                PrestacionSecuencia_MPE _modelo = new PrestacionSecuencia_MPE
                {
                    CODENTIDAD = codEntidad,
                    CODTIPOPRESTACION = codTipoPrestacion,
                    VIGENCIA = vigencia,
                    CONSECUTIVO = CONSECUTIVO
                };

                _contexto.PrestacionSecuencia_MPE.Add(_modelo);
                _contexto.SaveChanges();
            }

            return CONSECUTIVO;
        }

        /// <summary>
        /// Adds the sequence row exactly as given, without setting a key or a counter value.
        /// </summary>
        public void Insertar(PrestacionSecuencia_MPE modelo)
        {
            _contexto.PrestacionSecuencia_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Returns the users whose ROL matches the given string exactly.
        /// </summary>
        public List<RolUsuario_MPE> CargarListaUsuario(string rol)
        {
            List<RolUsuario_MPE> contextoRolUsuarioLista = _contexto.RolUsuario_MPE.Where(a=> a.ROL == rol).ToList();

            return contextoRolUsuarioLista;
        }

        /// <summary>
        /// Does nothing when no act has that code. Otherwise it sets NOMBRE, NOMBREORIGINAL and
        /// RUTA from nombreNuevo, nombreActual and ruta, and saves.
        /// </summary>
        public void ActualizarArchivoActo(decimal codPrestacionActo, string nombreNuevo, string nombreActual, string ruta)
        {
            PrestacionActo_MPE contextoPrestacionActo = _contexto.PrestacionActo_MPE
                .FirstOrDefault(x => x.CODPRESTACIONACTO == codPrestacionActo);

            if (contextoPrestacionActo != null) {
                contextoPrestacionActo.NOMBRE = nombreNuevo;
                contextoPrestacionActo.NOMBREORIGINAL = nombreActual;
                contextoPrestacionActo.RUTA = ruta;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the first response for that benefit, or null if there is none.
        /// </summary>
        public RespuestaPrestacion_MPE SeleccionarRespuesta(decimal codPrestacionEconomica)
        {
            RespuestaPrestacion_MPE contextoRespuestaPrestacion = _contexto.RespuestaPrestacion_MPE
                .FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            return contextoRespuestaPrestacion;
        }

        /// <summary>
        /// Finds the stored response by CODPRESTACIONECONOMICA, not by its own key. It copies only
        /// the notification type and the two dates, and expects the row to exist.
        /// </summary>
        public void ActualizarRespuestaActo(RespuestaPrestacion_MPE modelo)
        {
            RespuestaPrestacion_MPE _modelo = _contexto.RespuestaPrestacion_MPE
                .FirstOrDefault(x => x.CODPRESTACIONECONOMICA == modelo.CODPRESTACIONECONOMICA);

            _modelo.CODTIPONOTIFICACION = modelo.CODTIPONOTIFICACION;
            _modelo.FECHANOTIFICACION = modelo.FECHANOTIFICACION;
            _modelo.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;

            _contexto.SaveChanges();
        }
    }
}
