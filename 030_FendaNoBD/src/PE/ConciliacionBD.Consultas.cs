using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// What 002 ConciliacionPrc calls on ConciliacionBD and no 030 piece holds, over the kept conciliation model (as
    /// FalloBD.Consultas.cs for rulings).
    /// </summary>
    public partial class ConciliacionBD
    {
        /// <summary>
        /// Encabezado de la conciliación: demandante, docente (datos de la prestación), estado y radicado; null when no
        /// conciliation has that code.
        /// </summary>
        public ConciliacionInfo_M SeleccionarConciliacionInfoViewModel(decimal codConciliacion)
        {
            return (from co in _contexto.Conciliacion_MPE
                    join ce in _contexto.EstadoConciliacion_MPE on co.CODESTADOCONCILIACION equals ce.CODESTADOCONCILIACION
                    from pi in _contexto.PrestacionInfo_MPE.Where(x => x.CODPRESTACION == co.CODCONCILIACION).DefaultIfEmpty()
                    where co.CODCONCILIACION == codConciliacion
                    select new ConciliacionInfo_M
                    {
                        CodConciliacion = co.CODCONCILIACION,
                        CodEmpleado = co.CODEMPLEADO,
                        NombreDemandante = co.NOMBREDEMANDANTE,
                        NumeroDocumentoDemandante = co.NUMERODOCDEMANDATE,
                        Nombres = pi.NOMBRE1 + " " + pi.NOMBRE2,
                        Apellidos = pi.APELLIDO1 + " " + pi.APELLIDO2,
                        Prestacion = co.TIPOSUBCATEGORIA,
                        FechaCreacion = co.FECHACREACION,
                        FechaRadicado = co.FECHARADICADO,
                        EstadoConciliacion = ce.ESTADO,
                        NumeroRadicado = co.NUMERORADICADO
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Documentos que la conciliación pide (TDOCUMENTOXCONCILIACION) con el cargado, si lo hay (Existe 1), y para la
        /// fase dada sus criterios con lo registrado.
        /// </summary>
        public List<DocumentoConciliacion> CargarDocumentosConciliacion(decimal codConciliacion, decimal fase)
        {
            var lista = (from td in _contexto.TDocumentoXConciliacion_MPE
                         join tp in _contexto.TipoDocumentoPre_MPE on td.CODTIPODOCUMENTOPRE equals tp.CODTIPODOCUMENTOPRE
                         from d in _contexto.ConciliacionDocumento_MPE.Where(x => x.CODCONCILIACION == codConciliacion && x.CODTIPODOCCONCILIACION == td.CODTIPODOCUMENTOPRE).DefaultIfEmpty()
                         select new { td, tp, d }).ToList();

            return lista.Select(x => new DocumentoConciliacion
            {
                CodConciliacion = codConciliacion,
                CodTipoDocumento = x.td.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.tp.TIPODOCUMENTOPRE,
                CodTDocumentoXTConciliacion = x.td.CODTDOCXCONCILIACION,
                EsObligatorio = x.td.ESOBLIGATORIO,
                NombreOriginal = x.d?.NOMBREORIGINAL,
                Ruta = x.d?.RUTA,
                EsValido = x.d?.ESVALIDO,
                Existe = x.d != null ? 1 : 0,
                Observaciones = x.tp.OBSERVACIONES,
                Criterios = (from c in _contexto.CriterioDocConciliacion_MPE
                             join cd in _contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODTDOCXCONCILIACION == x.td.CODTDOCXCONCILIACION && c.FASE == fase
                             select new CriterioDocumentoCon_M
                             {
                                 CodConciliacion = codConciliacion,
                                 CodTipoDocumento = x.td.CODTIPODOCUMENTOPRE,
                                 CodCriterio = cd.CODCRITERIODOCUMENTO,
                                 Criterio = cd.CRITERIODOCUMENTO,
                                 Cumple = _contexto.ConciliacionDocCriterio_MPE.Where(y => y.CODCONCILIACION == codConciliacion && y.CODTIPODOCUMENTOPRE == x.td.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase).Select(y => y.CUMPLE).FirstOrDefault(),
                                 Fase = c.FASE
                             }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Criterios (de todas las fases) que el tipo de documento pide en las conciliaciones.
        /// </summary>
        public List<CriterioDocConciliacion_MPE> SeleccionarCriteriosDocumento(decimal codConciliacion, decimal codTipoDocumento)
        {
            return (from td in _contexto.TDocumentoXConciliacion_MPE
                    join c in _contexto.CriterioDocConciliacion_MPE on td.CODTDOCXCONCILIACION equals c.CODTDOCXCONCILIACION
                    where td.CODTIPODOCUMENTOPRE == codTipoDocumento
                    select c).ToList();
        }

        /// <summary>
        /// Reparto masivo: the active users of the role (objeto) with how many conciliations each holds in that assignment
        /// whose state is one of the codes, the least loaded first. The permission kind (tipoUsuario) is not kept by the role
        /// tables.
        /// </summary>
        public List<UsuarioAsignar_M> ObtenerUsuarioAsignarMasivo(string objeto, string tipoUsuario, List<decimal> estados, decimal codAsignacion)
        {
            var usuarios = UsuariosActivosDelRol(objeto);
            var asignados = (from a in _contexto.ConciliacionAsigDet_MPE
                             join co in _contexto.Conciliacion_MPE on a.CODCONCILIACION equals co.CODCONCILIACION
                             where a.CODCONCILIACIONASIG == codAsignacion && usuarios.Contains(a.USUARIO) && estados.Contains(co.CODESTADOCONCILIACION)
                             select a.USUARIO).ToList();
            return usuarios.Select(u => new UsuarioAsignar_M { Usuario = u, Cantidad = asignados.Count(a => a == u) })
                .OrderBy(x => x.Cantidad).ToList();
        }

        /// <summary>
        /// The active user of the role (objeto) holding the fewest conciliations in that assignment whose current step is one
        /// of the steps given; null when the role has no active user.
        /// </summary>
        public string ObtenerUsuarioAsignarIndividual(string objeto, string tipoUsuario, List<decimal> pasos, decimal codAsignacion)
        {
            var usuarios = UsuariosActivosDelRol(objeto);
            var asignados = (from a in _contexto.ConciliacionAsigDet_MPE
                             where a.CODCONCILIACIONASIG == codAsignacion && usuarios.Contains(a.USUARIO)
                             select new
                             {
                                 a.USUARIO,
                                 Paso = _contexto.ProcesoConciliacion_MPE.Where(p => p.CODCONCILIACION == a.CODCONCILIACION)
                                     .OrderByDescending(p => p.CODPROCESO).Select(p => p.CODPROCESOPASO).FirstOrDefault()
                             }).ToList();
            return usuarios.OrderBy(u => asignados.Count(a => a.USUARIO == u && pasos.Contains(a.Paso))).FirstOrDefault();
        }

        private List<string> UsuariosActivosDelRol(string rol)
        {
            return (from ru in _contextoAH.RolUsuario_MH
                    join u in _contextoAH.Usuario_MH on ru.USUARIO equals u.USUARIO
                    where ru.ROL == rol && u.INACTIVO == "N"
                    select ru.USUARIO).Distinct().ToList();
        }
    }
}
