using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// What 002 FalloPrc calls on FalloBD and no 030 piece holds, over the kept ruling model.
    /// </summary>
    public partial class FalloBD
    {
        /// <summary>
        /// Encabezado del fallo: demandante, docente (datos de la prestación), estado y radicado; null when no ruling has that
        /// code.
        /// </summary>
        public FalloInfo_M SeleccionarFalloInfoViewModel(decimal codFallo)
        {
            return (from fa in _contexto.Fallo_MPE
                    join fe in _contexto.EstadoFallo_MPE on fa.CODESTADOFALLO equals fe.CODESTADOFALLO
                    from pi in _contexto.PrestacionInfo_MPE.Where(x => x.CODPRESTACION == fa.CODPRESTACION).DefaultIfEmpty()
                    where fa.CODPRESTACION == codFallo
                    select new FalloInfo_M
                    {
                        CodPrestacion = fa.CODPRESTACION,
                        CodEmpleado = fa.CODEMPLEADO,
                        NombreDemandante = fa.NOMBREDEMANDANTE,
                        NumeroDocumentoDemandante = fa.NUMERODOCDEMANDATE,
                        Nombres = pi.NOMBRE1 + " " + pi.NOMBRE2,
                        Apellidos = pi.APELLIDO1 + " " + pi.APELLIDO2,
                        Prestacion = fa.SUBTIPOPRESTACION,
                        FechaCreacion = fa.FECHACREACION,
                        FechaRadicado = fa.FECHARADICADO,
                        EstadoFallo = fe.ESTADO,
                        NumeroRadicado = fa.NUMERORADICADO
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Documentos que el fallo pide (TDOCUMENTOXFALLO) con el cargado, si lo hay (Existe 1), y para la fase dada sus
        /// criterios con lo registrado.
        /// </summary>
        public List<DocumentoFallo> CargarDocumentosFallo(decimal codFallo, decimal fase)
        {
            var lista = (from td in _contexto.TDocumentoXFallo_MPE
                         join tp in _contexto.TipoDocumentoPre_MPE on td.CODTIPODOCUMENTOPRE equals tp.CODTIPODOCUMENTOPRE
                         from d in _contexto.FalloDocumento_MPE.Where(x => x.CODPRESTACION == codFallo && x.CODTIPODOCFALLO == td.CODTIPODOCUMENTOPRE).DefaultIfEmpty()
                         select new { td, tp, d }).ToList();

            return lista.Select(x => new DocumentoFallo
            {
                CodPrestacion = codFallo,
                CodTipoDocumento = x.td.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.tp.TIPODOCUMENTOPRE,
                CodTDocumentoXTFallo = x.td.CODTDOCXFALLO,
                EsObligatorio = x.td.ESOBLIGATORIO,
                NombreOriginal = x.d?.NOMBREORIGINAL,
                Ruta = x.d?.RUTA,
                EsValido = x.d?.ESVALIDO,
                Existe = x.d != null ? 1 : 0,
                Observaciones = x.tp.OBSERVACIONES,
                Criterios = (from c in _contexto.CriterioDocFallo_MPE
                             join cd in _contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODTDOCXFALLO == x.td.CODTDOCXFALLO && c.FASE == fase
                             select new CriterioDocumentoFal_M
                             {
                                 CodPrestacion = codFallo,
                                 CodTipoDocumento = x.td.CODTIPODOCUMENTOPRE,
                                 CodCriterio = cd.CODCRITERIODOCUMENTO,
                                 Criterio = cd.CRITERIODOCUMENTO,
                                 Cumple = _contexto.FalloDocCriterio_MPE.Where(y => y.CODPRESTACION == codFallo && y.CODTIPODOCUMENTOPRE == x.td.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase).Select(y => y.CUMPLE).FirstOrDefault()
                             }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Criterios (de todas las fases) que el tipo de documento pide en los fallos.
        /// </summary>
        public List<CriterioDocFallo_MPE> SeleccionarCriteriosDocumento(decimal codFallo, decimal codTipoDocumento)
        {
            return (from td in _contexto.TDocumentoXFallo_MPE
                    join c in _contexto.CriterioDocFallo_MPE on td.CODTDOCXFALLO equals c.CODTDOCXFALLO
                    where td.CODTIPODOCUMENTOPRE == codTipoDocumento
                    select c).ToList();
        }

        /// <summary>
        /// Liquidación del fallo: sus factores (PRESTACIONLIQUIDACIONDET) con el nombre del factor y del tercero.
        /// </summary>
        public List<LiquidacionFalloViewModel> SeleccionarLiquidacionFallos(decimal codFallo)
        {
            var lista = (from l in _contexto.PrestacionLiquidacionDet_MPE
                         from f in _contexto.PrestacionFactor_MPE.Where(x => x.CODFACTOR == l.CODFACTOR).DefaultIfEmpty()
                         where l.CODPRESTACION == codFallo
                         select new LiquidacionFalloViewModel
                         {
                             CodPrestacion = l.CODPRESTACION,
                             CodFactor = l.CODFACTOR,
                             Factor = f.FACTOR,
                             Valor = l.VALOR,
                             CodTercero = l.CODTERCERO
                         }).ToList();
            var codTerceros = lista.Where(x => x.CodTercero.HasValue).Select(x => x.CodTercero.Value).Distinct().ToList();
            var terceros = _FMContexto.Terceros_MFM.Where(x => codTerceros.Contains(x.CODTERCERO)).ToList();
            lista.ForEach(x => x.Tercero = terceros.FirstOrDefault(t => t.CODTERCERO == x.CodTercero)?.TERCERO);
            return lista;
        }

        /// <summary>
        /// Reparto masivo: the active users of the role (objeto) with how many rulings each holds in that assignment whose
        /// current step state is one of the codes, the least loaded first. The permission kind (codTipo) is not kept by the
        /// role tables, as in ObtenerUsuarioAsignar.
        /// </summary>
        public List<UsuarioAsignarFallo_M> ObtenerUsuarioAsignarMasivo(string objeto, string codTipo, List<decimal> codigos, decimal codFalloAsignacion)
        {
            var usuarios = (from ru in _contextoAH.RolUsuario_MH
                            join u in _contextoAH.Usuario_MH on ru.USUARIO equals u.USUARIO
                            where ru.ROL == objeto && u.INACTIVO == "N"
                            select ru.USUARIO).Distinct().ToList();
            if (usuarios.Count == 0)
                return new List<UsuarioAsignarFallo_M>();

            var asignados = (from a in _contexto.FalloAsigDet_MPE
                             where a.CODFALLOASIG == codFalloAsignacion && usuarios.Contains(a.USUARIO)
                             select new
                             {
                                 a.USUARIO,
                                 Estado = _contexto.ProcesoFallo_MPE.Where(p => p.CODPRESTACION == a.CODPRESTACION)
                                     .OrderByDescending(p => p.CODPROCESO).Select(p => p.CODESTADOPASOFALLO).FirstOrDefault()
                             }).ToList();

            return usuarios.Select(u => new UsuarioAsignarFallo_M
            {
                Usuario = u,
                Cantidad = asignados.Count(a => a.USUARIO == u && codigos.Contains(a.Estado))
            }).OrderBy(x => x.Cantidad).ToList();
        }
    }
}
