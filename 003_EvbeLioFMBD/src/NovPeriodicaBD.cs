/*
 * Reads and writes periodic novelties (NovPeriodica_MFM) and their links to pension vinculations
 * through one FMContexto built from the base class Motor. Each write method saves as soon as it
 * changes something. CrearNovedad fills the key and audit fields from Motor.Certificado and leaves
 * new rows in state "R", which is the only state EliminarNovedad accepts; that removal also stamps
 * the affiliate inside a transaction. CargarFiltro builds an IQueryable step by step and runs it
 * once, returning one item per affiliate.
 */
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using NovedadVinculacionPension_MFM = FendaNo.Modelo.FM.NovedadVinculacionPension_MFM;

namespace EvbeLio.FM.BD
{
    public class NovPeriodicaBD : BaseBD
    {
        /// <summary>
        /// Shared by every method of the instance, so an entity loaded in one call stays attached
        /// to this context for later calls.
        /// </summary>
        private readonly FMContexto _contexto;

        public NovPeriodicaBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new FMContexto(Motor);
        }

        /// <summary>
        /// Selecciona las novedades por modulo de origen
        /// </summary>
        /// <param name="detOrigen"></param>
        /// <param name="codOrigen"></param>
        /// <returns>Lista de novedades del modelo NovPeriodica_MFM</returns>
        public List<NovPeriodica_MFM> SeleccionarNovedadLista(decimal detOrigen, decimal codOrigen)
        {
            // Both origin values must match; no match gives an empty list.
            return _contexto.NovPeriodica_MFM.Where(x => x.DETORIGEN == detOrigen && x.CODORIGEN == codOrigen).ToList();
        }

        /// <summary>
        /// Selecciona las novedades de un afiliado
        /// </summary>
        /// <param name="codAfiliado"></param>
        /// <returns>Lista de novedades del modelo NovPeriodica_MFM</returns>
        public List<NovPeriodica_MFM> SeleccionarNovedadLista(decimal codAfiliado)
        {
            // Overload that filters only by affiliate, whatever the origin.
            return _contexto.NovPeriodica_MFM.Where(x => x.CODAFILIADO == codAfiliado).ToList();
        }

        /// <summary>
        /// Crea una novedad
        /// </summary>
        /// <param name="novedad"></param>
        /// <returns>El consecutivo del ID</returns>
        public decimal CrearNovedad(NovPeriodica_MFM novedad)
        {
            decimal codNovPeriodica = 0;
            // The key is one above the highest CODNOVPERIODICA, or 1 on an empty table; e.g. with
            // keys 1, 2 and 5 the new novelty gets 6.
            if (_contexto.NovPeriodica_MFM.Any())
                codNovPeriodica = _contexto.NovPeriodica_MFM.Max(x => x.CODNOVPERIODICA) + 1;
            else
                codNovPeriodica = 1;

            // Any key, connection, state or audit values the caller set are overwritten here.
            novedad.CODNOVPERIODICA = codNovPeriodica;
            novedad.CODCONEXION = Motor.Certificado.Entidad;
            // New novelties start in "R", the only state in which EliminarNovedad will remove
            // them.
            novedad.ESTADO = "R";
            novedad.USUARIOCREACION = Motor.Certificado.Usuario;
            novedad.FECHACREACION = DateTime.Now;

            // At insert the modification audit fields repeat the creation user and time.
            novedad.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            novedad.FECHAMODIFICACION = DateTime.Now;

            _contexto.NovPeriodica_MFM.Add(novedad);
            _contexto.SaveChanges();

            // Returns the assigned key so callers can link rows to it, as
            // AgregarNovedadVinculacionPension expects.
            return novedad.CODNOVPERIODICA;
        }

        /// <summary>
        /// Filtro de novedades, as FendaNo.BD.FM.NovPeriodicaBD.CargarFiltro does it: state E is never listed, each
        /// identity or name filter joins the affiliate, and one row per affiliate is kept (the latest authorization).
        /// </summary>
        public List<FendaNo.Modelo.FM.NovedadFiltroItem> CargarFiltro(FendaNo.Modelo.FM.NovedadFiltro filtro)
        {
            // The exclusion of state "E" is applied before any filter, so a filtro.Estado of "E"
            // combines with it and yields no rows.
            IQueryable<NovPeriodica_MFM> consultaQuery = _contexto.NovPeriodica_MFM.Where(x => x.ESTADO != "E");

            if (filtro != null)
            {
                // A null or empty state skips this filter; every filter that applies narrows the
                // same query (logical AND).
                if (!string.IsNullOrEmpty(filtro.Estado))
                    consultaQuery = consultaQuery.Where(x => x.ESTADO == filtro.Estado);

                // Both date bounds are inclusive and compare full DateTime values, so a final
                // bound at midnight leaves out novelties created later that day.
                if (filtro.FechaInicialRegistro.HasValue)
                    consultaQuery = consultaQuery.Where(x => x.FECHACREACION >= filtro.FechaInicialRegistro.Value);

                if (filtro.FechaFinalRegistro.HasValue)
                    consultaQuery = consultaQuery.Where(x => x.FECHACREACION <= filtro.FechaFinalRegistro.Value);

                // Only null skips this filter; a value of blanks trims to an empty string and
                // still adds the join.
                if (filtro.NumIdentificacion != null)
                {
                    string numIdentificacion = filtro.NumIdentificacion.Trim();
                    // The inner join filters through the affiliate and selects the novelty again,
                    // so later filters can chain on the same query shape; a novelty whose
                    // affiliate row is missing drops out.
                    consultaQuery = from novedad in consultaQuery
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.NUMERODOCUMENTO.Contains(numIdentificacion)
                                    select novedad;
                }

                // Each name filter adds its own join on the affiliate and uses a substring match
                // on the trimmed value.
                if (!string.IsNullOrEmpty(filtro.PrimerApellido))
                {
                    string primerApellido = filtro.PrimerApellido.Trim();
                    consultaQuery = from novedad in consultaQuery
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.APELLIDO1.Contains(primerApellido)
                                    select novedad;
                }

                if (!string.IsNullOrEmpty(filtro.SegundoApellido))
                {
                    string segundoApellido = filtro.SegundoApellido.Trim();
                    consultaQuery = from novedad in consultaQuery
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.APELLIDO2.Contains(segundoApellido)
                                    select novedad;
                }

                if (!string.IsNullOrEmpty(filtro.PrimerNombre))
                {
                    string primerNombre = filtro.PrimerNombre.Trim();
                    consultaQuery = from novedad in consultaQuery
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.NOMBRE1.Contains(primerNombre)
                                    select novedad;
                }

                if (!string.IsNullOrEmpty(filtro.SegundoNombre))
                {
                    string segundoNombre = filtro.SegundoNombre.Trim();
                    consultaQuery = from novedad in consultaQuery
                                    join afiliado in _contexto.Afiliado_MFM on novedad.CODAFILIADO equals afiliado.CODAFILIADO
                                    where afiliado.NOMBRE2.Contains(segundoNombre)
                                    select novedad;
                }
            }

            // Left joins keep novelties that have no matching user or motive; the authorization
            // date comes from the user who entered the novelty, not from the novelty.
            var consulta = from novedad in consultaQuery
                           join usuario in _contexto.Usuario_MFM on novedad.IDUSUARIOINGRESO equals usuario.IDUSUARIO
                                           into usuarioJoin
                           from usuario in usuarioJoin.DefaultIfEmpty()
                           join novedadMotivo in _contexto.NovedadMotivo_MFM on novedad.CODNOVEDADMOTIVO equals novedadMotivo.CODNOVEDADMOTIVO
                                           into novedadMotivoJoin
                           from novedadMotivo in novedadMotivoJoin.DefaultIfEmpty()
                           select new FendaNo.Modelo.FM.NovedadFiltroItem
                           {
                               // The item carries only codes and the date, not the novelty key, so
                               // the caller cannot tell which novelty of an affiliate was kept.
                               AfiliadoCodigo = novedad.CODAFILIADO,
                               UsuarioCodigo = novedad.IDUSUARIOINGRESO,
                               NovedadMotivoCodigo = novedad.CODNOVEDADMOTIVO,
                               FechaAutoriazacion = usuario.FECHAAUTORIZACION
                           };

            // Groups by affiliate and keeps the item with the latest authorization date; e.g. an
            // affiliate with two novelties whose users were authorized earlier and later keeps
            // only the later one.
            var lista = consulta.GroupBy(x => x.AfiliadoCodigo).Select(g => g.OrderByDescending(n => n.FechaAutoriazacion).FirstOrDefault());

            // The query runs here; the result lists affiliates from most recent authorization to
            // oldest.
            return lista.OrderByDescending(x => x.FechaAutoriazacion).ToList();
        }

        /// <summary>
        /// Seleccion simple de un novedad
        /// </summary>
        /// <param name="codNovPeriodica"></param>
        /// <returns>El objeto de novedad, null si no se encuentra</returns>
        public NovPeriodica_MFM Seleccionar(decimal codNovPeriodica)
        {
            // Returns the first match or null.
            return _contexto.NovPeriodica_MFM.FirstOrDefault(x => x.CODNOVPERIODICA == codNovPeriodica);
        }

        /// <summary>
        /// Actualiza una novedad
        /// </summary>
        /// <param name="novedad"></param>
        public void EditarNovedad(NovPeriodica_MFM novedad)
        {
            // Loads the stored entity by key and copies values from the argument, which is never
            // attached; an unknown key changes nothing and raises nothing.
            var novedadEditar = _contexto.NovPeriodica_MFM.FirstOrDefault(x => x.CODNOVPERIODICA == novedad.CODNOVPERIODICA);

            if (novedadEditar != null)
            {
                // Only these fields are copied; state, affiliate, origin and creation audit keep
                // their stored values.
                novedadEditar.CODTERCERO = novedad.CODTERCERO;
                novedadEditar.FECHAINICIAL = novedad.FECHAINICIAL;
                novedadEditar.FECHAFINAL = novedad.FECHAFINAL;
                novedadEditar.VALOR = novedad.VALOR;
                // The modifier is taken from the certificate, not from the argument.
                novedadEditar.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                novedadEditar.FECHAMODIFICACION = DateTime.Now;
                novedadEditar.TIPOVALOR = novedad.TIPOVALOR;
                novedadEditar.VALORTOTAL = novedad.VALORTOTAL;
                novedadEditar.VALORACUMULADO = novedad.VALORACUMULADO;
                novedadEditar.OBSERVACIONES = novedad.OBSERVACIONES;

                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Elimina una novedad
        /// </summary>
        /// <param name="codNovPeriodica"></param>
        public void EliminarNovedad(decimal codNovPeriodica)
        {
            // An unknown key is a silent no-op, while a found novelty in any state other than "R"
            // raises ApplicationException.
            var novedadEliminar = _contexto.NovPeriodica_MFM.FirstOrDefault(x => x.CODNOVPERIODICA == codNovPeriodica);

            if (novedadEliminar != null)
            {
                if (novedadEliminar.ESTADO == "R")
                {
                    // Groups the affiliate stamp and the removal; if anything fails before Commit,
                    // disposing the uncommitted transaction rolls back the stamp as well.
                    using (var transac = _contexto.Database.BeginTransaction())
                    {
                        var afi = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODAFILIADO == novedadEliminar.CODAFILIADO);

                        // A missing affiliate does not block the removal.
                        if (afi != null)
                        {
                            afi.FECHANOVEMBARGOELIMINADA = DateTime.Now;
                            _contexto.SaveChanges();
                        }

                        _contexto.NovPeriodica_MFM.Remove(novedadEliminar);
                        _contexto.SaveChanges();

                        transac.Commit();
                    }
                }
                else throw new ApplicationException("No se puede eliminar la novedad");
            }
        }

        /// <summary>
        /// Agrega novedad de tipo embargo-pension a tabla novedad-vinculacion-pension
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="numVinculacion"></param>
        public void AgregarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
        {
            // New links are always inserted with state code 4;
            // CambiarEstadoNovedadVinculacionPension changes it afterwards.
            var novedad = new NovedadVinculacionPension_MFM
            {
                CODNOVPERIODICA = codNovedad,
                NUMVINCULACIONPENSION = numVinculacion,
                CODNOVEDADVINCULACIONESTADO = 4
            };

            _contexto.NovedadVinculacionPension_MFM.Add(novedad);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Elimina de novedadVinculacionPension
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="numVinculacion"></param>
        public void EliminarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
        {
            // Both the novelty and the vinculation must match; no match is a silent no-op.
            var novedadEliminar = _contexto.NovedadVinculacionPension_MFM.FirstOrDefault(x => x.CODNOVPERIODICA == codNovedad && x.NUMVINCULACIONPENSION == numVinculacion);
            if (novedadEliminar != null)
            {
                _contexto.NovedadVinculacionPension_MFM.Remove(novedadEliminar);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Lista los registros de novedad-vinculacion-pension de una novedad
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <returns></returns>
        public List<NovedadVinculacionPension_MFM> SeleccionarNovedadVinculacionPensionLista(decimal codNovedad)
        {
            // Returns every link of the novelty, in any state.
            return _contexto.NovedadVinculacionPension_MFM.Where(x => x.CODNOVPERIODICA == codNovedad).ToList();
        }

        /// <summary>
        /// Lista estados de novedades
        /// </summary>
        /// <returns></returns>
        public List<NovedadVinculacionEstado_MFM> SeleccionarNovedadVinculacionEstadoLista()
        {
            // Returns the whole state catalog without filtering.
            return _contexto.NovedadVinculacionEstado_MFM
                .ToList();
        }

        /// <summary>
        /// Cambia estado de novedad-vinculacion-pension
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="numVinculacion"></param>
        /// <param name="codEstado"></param>
        public void CambiarEstadoNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion, decimal codEstado)
        {
            // Looks up the link by both keys; if none exists nothing is changed, otherwise
            // codEstado is stored as given.
            var novedad = _contexto.NovedadVinculacionPension_MFM.FirstOrDefault(x => x.CODNOVPERIODICA == codNovedad && x.NUMVINCULACIONPENSION == numVinculacion);
            if (novedad != null)
            {
                novedad.CODNOVEDADVINCULACIONESTADO = codEstado;
                _contexto.SaveChanges();
            }
        }
    }
}
