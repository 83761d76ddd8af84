/*
 * Read queries for acrecimiento screens: pensionados of a causante, registered acrecimientos, a
 * beneficiary's detail, representative, related beneficiaries, history and the users who can
 * confirm. Every method goes through the shared _contexto field, and none of them creates or
 * disposes a context. The filter queries write each optional condition as "not HasValue or equal",
 * so a null filter value turns that condition off, and limitar caps the result at 200 rows.
 * CargarHistoricosAcrecimiento resolves linked pension documents through
 * ObtenerInformacionDocumentos. ObtenerUsuarioAsignarAcrecimiento starts from
 * CargarListaUsuariosAcrecimiento and picks the user with the fewest unconfirmed acrecimientos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Consultas de la consulta y la gestión de acrecimientos (017 PensionadoAcrecimientoPrc): pensionados de un causante,
    /// acrecimientos registrados, detalle del beneficiario, su representante y los demás beneficiarios del causante,
    /// histórico y usuarios que confirman un motivo.
    /// </summary>
    public partial class PensionadoAcrecimientoBD
    {
        /// <summary>
        /// Pensionados beneficiarios (con causante) por empleado o por documento del causante; con limitar, 200 filas.
        /// </summary>
        public ICollection<FiltroAcrecimientoPensionadoItem> CargarFiltro(FiltroAcrecimientoViewModel filtro, bool limitar)
        {
            // Every join except the causante one is an inner join, so a pensionado missing a
            // pension, vinculación, employee, view, prestation-type, state or pensionado-type row
            // is dropped. The decimal? casts match nullable keys to non-nullable ones. The
            // causante join is a left join, but with a causante document filter set, a pensionado
            // whose causante has no employee row cannot match.
            var consulta = from p in _contexto.Pensionado_MPP
                           join pe in _contexto.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                           join v in _contexto.Vinculacion_MPP on p.NUMVINCULACION equals v.NUMVINCULACION
                           join e in _contexto.Empleado_MPP on p.CODEMPLEADO equals e.CODEMPLEADO
                           join ev in _contexto.Empleado_MVPP on p.CODEMPLEADO equals ev.CODEMPLEADO
                           join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                           join ve in _contexto.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals ve.CODVINCULACIONESTADO
                           join pt in _contexto.PensionadoTipo_MH on p.CODPENSIONADOTIPO equals pt.CODPENSIONADOTIPO
                           join c in _contexto.Empleado_MPP on p.CODCAUSANTE equals (decimal?)c.CODEMPLEADO into causantes
                           from c in causantes.DefaultIfEmpty()
                           where p.CODCAUSANTE != null
                                 && (!filtro.CodEmpleado.HasValue || p.CODEMPLEADO == filtro.CodEmpleado.Value)
                                 && (!filtro.CodTipoDocumentoCausante.HasValue || c.CODTIPODOCUMENTO == filtro.CodTipoDocumentoCausante.Value)
                                 && (string.IsNullOrEmpty(filtro.NumDocumentoCausante) || c.NUMDOCUMENTO == filtro.NumDocumentoCausante)
                           select new FiltroAcrecimientoPensionadoItem
                           {
                               CodPension = pe.CODPENSION,
                               NumVinculacion = p.NUMVINCULACION,
                               NumeroDocumento = e.NUMDOCUMENTO,
                               Empleado = ev.EMPLEADO,
                               TipoPrestacion = tp.TIPOPRESTACION,
                               CodPrestacion = pe.CODPRESTACION,
                               CodVinculacionEstado = v.CODVINCULACIONESTADO,
                               VinculacionEstado = ve.VINCULACIONESTADO,
                               CodPensionadoTipo = p.CODPENSIONADOTIPO,
                               PensionadoTipo = pt.PENSIONADOTIPO,
                               CodCausante = p.CODCAUSANTE
                           };
            // No order is applied before Take, so which 200 rows come back is up to the database.
            if (limitar)
                consulta = consulta.Take(200);
            return consulta.ToList();
        }

        /// <summary>
        /// Acrecimientos registrados por empleado, motivo y novedad; con limitar, 200 filas.
        /// </summary>
        public ICollection<FiltroGestionAcrecimientoPensionadoItem> CargarFiltroGestion(FiltroGestionAcrecimientoViewModel filtro, bool limitar)
        {
            // Motivo and novedad are inner joins, so an acrecimiento without either is not listed.
            // The employee filter reads the acrecimiento's own CODEMPLEADO column, not the
            // pensionado's.
            var consulta = from a in _contexto.Acrecimientos_MPP
                           join p in _contexto.Pensionado_MPP on a.NUMVINCULACION equals p.NUMVINCULACION
                           join pe in _contexto.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                           join v in _contexto.Vinculacion_MPP on p.NUMVINCULACION equals v.NUMVINCULACION
                           join e in _contexto.Empleado_MPP on p.CODEMPLEADO equals e.CODEMPLEADO
                           join ev in _contexto.Empleado_MVPP on p.CODEMPLEADO equals ev.CODEMPLEADO
                           join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                           join ve in _contexto.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals ve.CODVINCULACIONESTADO
                           join pt in _contexto.PensionadoTipo_MH on p.CODPENSIONADOTIPO equals pt.CODPENSIONADOTIPO
                           join m in _contexto.MotivoAcrecimiento_MPP on a.CODMOTIVOACRECIMIENTO equals m.CODMOTIVOACRECIMIENTO
                           join n in _contexto.NovedadAcrecimiento_MPP on a.CODNOVEDAD equals n.CODNOVEDAD
                           where (!filtro.CodEmpleado.HasValue || a.CODEMPLEADO == filtro.CodEmpleado.Value)
                                 && (!filtro.CodMotivoAcrecimiento.HasValue || a.CODMOTIVOACRECIMIENTO == filtro.CodMotivoAcrecimiento.Value)
                                 && (!filtro.CodNovedad.HasValue || a.CODNOVEDAD == filtro.CodNovedad.Value)
                           orderby a.FECHACREACION descending
                           select new FiltroGestionAcrecimientoPensionadoItem
                           {
                               CodAcrecimiento = a.CODACRECIMIENTO,
                               CodPension = pe.CODPENSION,
                               NumVinculacion = p.NUMVINCULACION,
                               NumeroDocumento = e.NUMDOCUMENTO,
                               Empleado = ev.EMPLEADO,
                               TipoPrestacion = tp.TIPOPRESTACION,
                               CodPrestacion = pe.CODPRESTACION,
                               CodVinculacionEstado = v.CODVINCULACIONESTADO,
                               VinculacionEstado = ve.VINCULACIONESTADO,
                               CodPensionadoTipo = p.CODPENSIONADOTIPO,
                               PensionadoTipo = pt.PENSIONADOTIPO,
                               CodCausante = p.CODCAUSANTE,
                               MotivoAcrecimiento = m.MOTIVOACRECIMIENTO,
                               Novedad = n.NOVEDAD,
                               FechaCreacion = a.FECHACREACION
                           };
            // The query is ordered by FECHACREACION descending, so the limit keeps the 200 most
            // recently created acrecimientos.
            if (limitar)
                consulta = consulta.Take(200);
            return consulta.ToList();
        }

        /// <summary>
        /// Datos del beneficiario de la vinculación: persona, contacto (sin departamento: la ciudad de este contexto no lo trae), participación, parentesco y suspensión; null si la
        /// vinculación no es de un pensionado.
        /// </summary>
        public DetalleAcrecimientoViewModel CargarDetalleAcrecimiento(decimal numVinculacion, decimal codCausante)
        {
            // Parentesco, estado civil and ciudad are left joins, so a missing lookup row gives
            // null text instead of dropping the beneficiary. Pensionado, employee, view and
            // vinculación must all exist. codCausante takes no part in the query; it is only
            // copied into the result.
            var datos = (from p in _contexto.Pensionado_MPP
                         join e in _contexto.Empleado_MPP on p.CODEMPLEADO equals e.CODEMPLEADO
                         join ev in _contexto.Empleado_MVPP on p.CODEMPLEADO equals ev.CODEMPLEADO
                         join v in _contexto.Vinculacion_MPP on p.NUMVINCULACION equals v.NUMVINCULACION
                         join pa in _contexto.Parentesco_MPP on p.CODPARENTESCO equals (decimal?)pa.CODPARENTESCO into parentescos
                         from pa in parentescos.DefaultIfEmpty()
                         join ec in _contexto.EstadoCivil_MPP on e.CODESTADOCIVIL equals (decimal?)ec.CODESTADOCIVIL into estados
                         from ec in estados.DefaultIfEmpty()
                         join ci in _contexto.Ciudad_MH on e.CODCIUDADRESIDENCIA equals ci.CODCIUDAD into ciudades
                         from ci in ciudades.DefaultIfEmpty()
                         where p.NUMVINCULACION == numVinculacion
                         select new { p, e, ev.EMPLEADO, v.FECHAFALLECIMIENTO, pa.PARENTESCO, ec.ESTADOCIVIL, ci.CIUDAD }).FirstOrDefault();
            // Null also comes back when any inner-joined row is missing, not only when the
            // vinculación has no pensionado.
            if (datos == null)
                return null;

            // EsSuspendido is true only for exactly "S". CausaSuspension runs a second query
            // against SitLaboral_MPP, and only when a suspension situation code is set.
            return new DetalleAcrecimientoViewModel
            {
                NumVinculacion = numVinculacion,
                CodCausante = codCausante,
                CodEmpleado = datos.e.CODEMPLEADO,
                Empleado = datos.EMPLEADO,
                FechaNacimiento = datos.e.FECHANACIMIENTO,
                Sexo = datos.e.SEXO,
                EstadoCivil = datos.ESTADOCIVIL,
                PorcentajeParticipacion = datos.p.PORCENTAJEPARTICIPACION,
                PorcentajeCapacidadLaboral = datos.p.PORCENTAJEINVALIDEZ,
                Parentesco = datos.PARENTESCO,
                Correo = datos.e.EMAIL,
                Telefono = datos.e.TELEFONO,
                Direccion = datos.e.DIRECCION,
                Ciudad = datos.CIUDAD,
                EsSuspendido = datos.p.SUSPENDIDO == "S",
                FechaSuspension = datos.p.SUSPENSIONFECHA,
                CausaSuspension = datos.p.SUSPENSIONCODSITUACION.HasValue
                    ? _contexto.SitLaboral_MPP.Where(x => x.CODSITUACIONLABORAL == datos.p.SUSPENSIONCODSITUACION.Value).Select(x => x.SITUACIONLABORAL).FirstOrDefault()
                    : null,
                FechaFallecimiento = datos.FECHAFALLECIMIENTO
            };
        }

        /// <summary>El representante legal activo (estado 1) del beneficiario; null si no tiene.</summary>
        public DatosRepresentanteAcrecimiento CargarDatosRepresentante(decimal numVinculacion)
        {
            // Several active representatives would still give one result, and with no ordering,
            // which one is not fixed.
            return (from r in _contexto.PensionadoRepresentante_MPP
                    join td in _contexto.TipoDocumento_MPP on r.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                    where r.NUMVINCULACION == numVinculacion && r.CODESTADO == 1
                    select new DatosRepresentanteAcrecimiento
                    {
                        TipoDocumento = td.TIPODOCUMENTO,
                        NumeroDocumento = r.NUMERODOCUMENTO,
                        Nombre1 = r.NOMBRE1,
                        Nombre2 = r.NOMBRE2,
                        Apellido1 = r.APELLIDO1,
                        Apellido2 = r.APELLIDO2
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Los demás beneficiarios del causante: persona, parentesco, estado de la vinculación, suspensión, porcentaje actual y
        /// si tienen un acrecimiento confirmado que aún no inicia (cambio futuro de porcentaje).
        /// </summary>
        public ICollection<BeneficiarioRelacionadoViewModel> CargarBeneficiarios(decimal numVinculacion, decimal codCausante)
        {
            // Today's date is taken once. A confirmed acrecimiento counts as a future change only
            // when FECHAINI is after today: one starting tomorrow counts, one starting today does
            // not.
            DateTime hoy = DateTime.Today;
            // The beneficiary being viewed is left out with the NUMVINCULACION != numVinculacion
            // test. Parentesco is a left join, so a missing parentesco gives null instead of
            // dropping the row.
            return (from p in _contexto.Pensionado_MPP
                    join e in _contexto.Empleado_MPP on p.CODEMPLEADO equals e.CODEMPLEADO
                    join ev in _contexto.Empleado_MVPP on p.CODEMPLEADO equals ev.CODEMPLEADO
                    join td in _contexto.TipoDocumento_MPP on e.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                    join v in _contexto.Vinculacion_MPP on p.NUMVINCULACION equals v.NUMVINCULACION
                    join ve in _contexto.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals ve.CODVINCULACIONESTADO
                    join pa in _contexto.Parentesco_MPP on p.CODPARENTESCO equals (decimal?)pa.CODPARENTESCO into parentescos
                    from pa in parentescos.DefaultIfEmpty()
                    where p.CODCAUSANTE == codCausante && p.NUMVINCULACION != numVinculacion
                    select new BeneficiarioRelacionadoViewModel
                    {
                        NumVinculacion = p.NUMVINCULACION,
                        TipoDocumento = td.TIPODOCUMENTO,
                        NumeroDocumento = e.NUMDOCUMENTO,
                        NombreCompleto = ev.EMPLEADO,
                        Parentesco = pa.PARENTESCO,
                        EstadoNovedad = ve.VINCULACIONESTADO,
                        EsSuspendido = p.SUSPENDIDO == "S",
                        PorcentajeActual = p.PORCENTAJEPARTICIPACION,
                        TieneFuturoCambioPorcentaje = _contexto.Acrecimientos_MPP.Any(a => a.NUMVINCULACION == p.NUMVINCULACION && a.CONFIRMADO == "S" && a.FECHAINI > hoy)
                    }).ToList();
        }

        /// <summary>Los acrecimientos de la vinculación, el más reciente primero, con su motivo, novedad y documento.</summary>
        public ICollection<AcrecimientoHistoricos> CargarHistoricosAcrecimiento(decimal numVinculacion)
        {
            // The left join to AcrecimientoDoc_MPP gives one row per attached document, so an
            // acrecimiento with two documents appears twice. One with none appears once with a
            // null NombreDocumento, and TieneDocumento becomes false for it.
            var lista = (from a in _contexto.Acrecimientos_MPP
                         join m in _contexto.MotivoAcrecimiento_MPP on a.CODMOTIVOACRECIMIENTO equals m.CODMOTIVOACRECIMIENTO
                         join n in _contexto.NovedadAcrecimiento_MPP on a.CODNOVEDAD equals n.CODNOVEDAD
                         join d in _contexto.AcrecimientoDoc_MPP on a.CODACRECIMIENTO equals d.CODACRECIMIENTO into documentos
                         from d in documentos.DefaultIfEmpty()
                         where a.NUMVINCULACION == numVinculacion
                         orderby a.FECHAINI descending
                         select new { a, m.MOTIVOACRECIMIENTO, n.NOVEDAD, NombreDocumento = d.NOMBREORIGINAL }).ToList();

            // The distinct linked pension-document codes are resolved in a single call, and the
            // result is read by code with ContainsKey and the indexer. A code that is not found
            // leaves CodTipoDocumento and NumVinculacionDocumento null.
            var documentosPension = ObtenerInformacionDocumentos(lista.Where(x => x.a.CODPENSIONDOCUMENTO.HasValue).Select(x => x.a.CODPENSIONDOCUMENTO.Value).Distinct().ToList());
            return lista.Select(x => new AcrecimientoHistoricos
            {
                CodAcrecimiento = x.a.CODACRECIMIENTO,
                NumVinculacion = x.a.NUMVINCULACION,
                PorcentajeAnterior = x.a.PORCENTAJEANTERIOR,
                PorcentajeAplicado = x.a.PORCENTAJEAPLICADO,
                FechaInicial = x.a.FECHAINI,
                FechaFinal = x.a.FECHAFIN,
                Motivo = x.MOTIVOACRECIMIENTO,
                Novedad = x.NOVEDAD,
                Confirmado = x.a.CONFIRMADO == "S",
                FechaCreacion = x.a.FECHACREACION,
                UsuarioCreacion = x.a.USUARIOCREACION,
                UsuarioAsignado = x.a.USUARIOASIGNADO,
                UsuarioConfirmado = x.a.USUARIOCONFIRMADO,
                FechaConfirmado = x.a.FECHACONFIRMADO,
                NombreDocumento = x.NombreDocumento,
                TieneDocumento = x.NombreDocumento != null,
                CodPensionDocumento = x.a.CODPENSIONDOCUMENTO,
                CodTipoDocumento = x.a.CODPENSIONDOCUMENTO.HasValue && documentosPension.ContainsKey(x.a.CODPENSIONDOCUMENTO.Value) ? documentosPension[x.a.CODPENSIONDOCUMENTO.Value].CODPENSIONTIPODOCUMENTO : (decimal?)null,
                NumVinculacionDocumento = x.a.CODPENSIONDOCUMENTO.HasValue && documentosPension.ContainsKey(x.a.CODPENSIONDOCUMENTO.Value) ? documentosPension[x.a.CODPENSIONDOCUMENTO.Value].NUMVINCULACION : (decimal?)null
            }).ToList();
        }

        /// <summary>Los usuarios activos con el permiso sobre el objeto (el objeto sin distinguir mayúsculas).</summary>
        public ICollection<string> CargarListaUsuariosAcrecimiento(string objeto, string permiso)
        {
            // Both sides are upper-cased, so the object matches regardless of case, while permiso
            // must match exactly. A null objeto throws here. Distinct removes a user who is
            // reached through several roles, and only users with INACTIVO "N" are returned.
            string objetoMayuscula = objeto.ToUpper();
            return (from ao in _contexto.AccionObjeto_MH
                    join ra in _contexto.RolAccion_MH on ao.CODACCION equals ra.CODACCION
                    join ru in _contexto.RolUsuario_MH on ra.ROL equals ru.ROL
                    join u in _contexto.Usuario_MH on ru.USUARIO equals u.USUARIO
                    where ao.OBJETO.ToUpper() == objetoMayuscula && ao.PERMISO == permiso && u.INACTIVO == "N"
                    select ru.USUARIO).Distinct().ToList();
        }

        /// <summary>
        /// El usuario con el permiso que tiene menos acrecimientos sin confirmar asignados (como PensionadoConsultaBD.BuscarUsuarioAsignar
        /// con las pensiones); null si ninguno tiene el permiso.
        /// </summary>
        public string ObtenerUsuarioAsignarAcrecimiento(string objeto, string permiso)
        {
            // No permitted users means no one to assign, so the method returns null before
            // counting anything.
            var usuarios = CargarListaUsuariosAcrecimiento(objeto, permiso).ToList();
            if (!usuarios.Any())
                return null;
            // The open load per user is counted in one grouped query over acrecimientos not
            // confirmed with "S", limited to the candidate users.
            var carga = _contexto.Acrecimientos_MPP.Where(a => a.CONFIRMADO != "S" && usuarios.Contains(a.USUARIOASIGNADO))
                .GroupBy(a => a.USUARIOASIGNADO).Select(g => new { Usuario = g.Key, Cantidad = g.Count() }).ToList();
            // A user with no open acrecimientos is absent from carga and counts as 0. OrderBy
            // keeps list order on ties. Example: u1 with 4, u2 with none and u3 with 2 gives u2.
            return usuarios.OrderBy(u => carga.FirstOrDefault(c => c.Usuario == u)?.Cantidad ?? 0).First();
        }
    }
}
