using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Comun;
using FendaNo.BD.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using FendaNo.Modelo.AH;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {

        /// <summary>
        /// Runs two queries and merges them in memory: first the joined prestación rows, reduced to
        /// one per CodPrestacion, then payment rows used to fill the payment fields of the matching
        /// items.
        /// </summary>
        public async Task<List<AuxiliosFiltroItem>> FiltrarAuxiliosAsync(AuxiliosFiltroViewModel filtro)
        {
            // A zero CodPrestacion or MacroEstado disables that condition. For example,
            // CodPrestacion = 0 and MacroEstado = 2 select every prestación whose macro state is
            // 2.
            var queryBase = _contexto.Prestacion_MPE
                .Where(p => filtro.CodPrestacion == 0 || p.CODPRESTACION == filtro.CodPrestacion)
                .Where(p => filtro.MacroEstado == 0 || p.MACROESTADO_PRE == filtro.MacroEstado);

            // All six joins are inner joins, so a prestación lacking a match in any table is
            // dropped. Each detail row gives one output row. With no first name, Nombre is
            // "PrimerApellido SegundoApellido" and is not uppercased. Otherwise the empty ""
            // element adds a second space. For example, Gomez, Perez, Ana, Maria becomes "GOMEZ
            // PEREZ  ANA MARIA".
            List<AuxiliosFiltroItem> resultado = await queryBase.Join(_contexto.DetPrestacionSolicitudMPE, p => p.CODPRESTACION, tpe => tpe.CODPRESTACION, (p, tpe) => new { p, tpe })
                   .Join(_contexto.TipoPrestacion_MPE, @t => @t.tpe.CODTIPOPRESTACION, te => te.CODTIPOPRESTACION, (@t, te) => new { @t, te })
                   .Join(_contexto.Empleado_MPE, @t => @t.@t.p.CODEMPLEADO, em => em.CODEMPLEADO, (@t, em) => new { @t, em })
                   .Join(_contexto.EstadoPrestacion_MPE, @t => @t.@t.@t.p.ESTADO, ep => ep.CODESTADOPRESTACION, (@t, ep) => new { @t, ep })
                   .Join(_contexto.TipoDocumentoIdentificacion_M, @t => @t.@t.em.CODTIPODOCUMENTO,
                       tti => tti.CODTIPODOCUMENTOIDENTIDAD, (@t, tti) => new { @t, tti })
                   .Join(_contexto.Entidad_M, @t => @t.@t.@t.@t.@t.p.CODENTIDAD, ent => ent.CODENTIDAD,
                       (@t, ent) => new { @t, ent })
                   .Select(@t1 => new AuxiliosFiltroItem() {
                       CodPrestacion = @t1.@t.@t.@t.@t.@t.p.CODPRESTACION,
                       CodTipoPrestacion = @t1.@t.@t.@t.@t.te.CODTIPOPRESTACION,
                       NumeroDocumento = @t1.@t.@t.@t.em.CODEMPLEADO,
                       NumeroSolicitud = @t1.@t.@t.@t.@t.@t.p.NUMEROSOLICITUD,
                       CodEstado = @t1.@t.@t.@t.@t.@t.p.ESTADO,
                       DescripcionEstado = @t1.@t.@t.ep.DESCESTADO,
                       FechaRadicado = @t1.@t.@t.@t.@t.@t.p.FECHARADICADO,
                       FechaProceso = @t1.@t.@t.@t.@t.@t.tpe.FECHAAPROBOBJECION,
                       ValorSolicitado = @t1.@t.@t.@t.@t.@t.tpe.VALORSOLICITADO,
                       ValorReconocido = @t1.@t.@t.@t.@t.@t.tpe.VALORAPROBADO,
                       Entidad = @t1.@t.@t.@t.em.CODENTIDAD,
                       DescripcionEntidad = @t1.ent.DESENTIDAD,
                       CodUsuario = @t1.@t.@t.@t.@t.@t.p.CODUSUARIO,
                       Nombre = @t1.@t.@t.@t.em.PRIMERNOMBRE == null || @t1.@t.@t.@t.em.PRIMERNOMBRE == ""
                           ? string.Join(" ", @t1.@t.@t.@t.em.PRIMERAPELLIDO.Trim(), @t1.@t.@t.@t.em.SEGUNDOAPELLIDO != null && @t1.@t.@t.@t.em.SEGUNDOAPELLIDO != "" ? @t1.@t.@t.@t.em.SEGUNDOAPELLIDO.Trim() : "")
                           : string.Join(" ",
                               string.Join(" ",
                                   @t1.@t.@t.@t.em.PRIMERAPELLIDO != null && @t1.@t.@t.@t.em.PRIMERAPELLIDO != "" ? @t1.@t.@t.@t.em.PRIMERAPELLIDO.Trim() : "",
                                   @t1.@t.@t.@t.em.SEGUNDOAPELLIDO != null && @t1.@t.@t.@t.em.SEGUNDOAPELLIDO != "" ? @t1.@t.@t.@t.em.SEGUNDOAPELLIDO.Trim() : ""), "",
                               @t1.@t.@t.@t.em.PRIMERNOMBRE != null && @t1.@t.@t.@t.em.PRIMERNOMBRE != "" ? @t1.@t.@t.@t.em.PRIMERNOMBRE.Trim() : "",
                               @t1.@t.@t.@t.em.SEGUNDONOMBRE != null && @t1.@t.@t.@t.em.SEGUNDONOMBRE != "" ? @t1.@t.@t.@t.em.SEGUNDONOMBRE.Trim() : "").ToUpper(),
                       FechaPreviaDiferencia = @t1.@t.@t.@t.@t.@t.p.FECHADOCUMENTACIONCOMPLETA
                   }).OrderByDescending(p=>p.FechaRadicado).ToListAsync();

            // GroupBy in LINQ to Objects keeps groups in order of first appearance, so the list
            // stays newest FechaRadicado first. Which detail row survives for a prestación depends
            // on the order the rows came back in.
            List<AuxiliosFiltroItem> resultado_ = (from res in resultado
                group res by res.CodPrestacion
                into prestacion
                select prestacion.First()).ToList();

            // Repeats the same two filters on the detail table so that only payments of the
            // prestaciones listed above are loaded. The macro state is checked through a
            // correlated Any on Prestacion_MPE.
            var queryBase2 = _contexto.DetPrestacionSolicitudMPE
                .Where(x => filtro.CodPrestacion == 0 || x.CODPRESTACION == filtro.CodPrestacion)
                .Where(x => filtro.MacroEstado == 0 || _contexto.Prestacion_MPE.Any(p => p.CODPRESTACION == x.CODPRESTACION && p.MACROESTADO_PRE == filtro.MacroEstado));

            // Inner joins to PagoAuxilios_M and Motivo_Negacion. A detail row with no payment row,
            // or whose MOTIVONEGACION has no match, yields nothing here. ValorPagar is read from
            // CUOTASPENDIENTES.
            var existe = await queryBase2.Join(_contexto.PagoAuxilios_M, @t => @t.CODPRESTACION, pa_ => pa_.CODPRESTACION, (@t, pa_) => new { @t, pa_ })
                .Join(_contexto.Motivo_Negacion, @t => @t.@t.MOTIVONEGACION, moti => moti.CODMOTIVONEGACION, (@t, moti) => new { @t, moti })
                .Select(@t1 => new
                {
                    CodPrestacion = @t1.@t.@t.CODPRESTACION,
                    ValorPagar = @t1.@t.pa_.CUOTASPENDIENTES,
                    FechaPago = @t1.@t.pa_.FECHAPROGRAMADAPAGO,
                    MotivoNegacion = @t1.moti.DESCMOTIVONEGACION
                }).ToListAsync();

            // Each item receives ValorPagar, FechaPago and MotivoNegacion from the first payment
            // row of its prestación. Items without a payment row keep those fields unset.
            var pagoPorPrestacion = existe.GroupBy(e => e.CodPrestacion).ToDictionary(g => g.Key, g => g.First());
            foreach (AuxiliosFiltroItem prestacion in resultado_)
            {
                if (pagoPorPrestacion.TryGetValue(prestacion.CodPrestacion, out var pago))
                {
                    prestacion.ValorPagar = pago.ValorPagar;
                    prestacion.FechaPago = pago.FechaPago;
                    prestacion.MotivoNegacion = pago.MotivoNegacion;
                }
            }

            // The returned list has one item per CodPrestacion, still ordered by FechaRadicado
            // descending.
            return resultado_;
        }

        public async Task<List<PEFiltroRepartoItem>> FiltrarPerfilRepartoAsync(PEFiltroReparto filtro)
        {
            var queryBase = _contexto.PERepartoMPE
                .Where(p => filtro.CodReparto == 0 || p.CODREPARTO == filtro.CodReparto)
                .Where(p => filtro.NumeroResolucion == 0 || p.NUMERORESOLUCION == filtro.NumeroResolucion)
                .Where(p => filtro.Beneficiario == "Todos" || p.BENEFICIARIO.Equals(filtro.Beneficiario));

            // The Estado condition and the projection, including the numeric casts, are translated
            // into the single SQL query that ToListAsync runs.
            var result = await (from p in queryBase
                                where p.ESTADO == filtro.Estado
                                select new PEFiltroRepartoItem()
                                {
                                    CodReparto = p.CODREPARTO,
                                    Beneficiario = p.BENEFICIARIO,
                                    NumeroResolucion = (long)p.NUMERORESOLUCION,
                                    Estado = (int)p.ESTADO,
                                    Porcentaje = (double)p.PORCENTAJE,
                                }).ToListAsync();

            return result;
        }

        /// <summary>
        /// The Desde to Hasta range is inclusive at both ends. CodPrestacion, CodUsuario,
        /// NumeroSolicitud and MacroEstado use 0 as "any". CodTipoPrestacion has no sentinel and
        /// must match exactly. DescTipoPrestacion and DesCosto are substring matches applied inside
        /// their joins, so a row whose type or cost description does not contain them is excluded.
        /// </summary>
        public async Task<List<RespuestaAuxiliosFiltroItem>> FiltrarRespuestaAuxiliosAsync(RespuestaAuxiliosFiltroViewModel filtro)
        {
            var resultado = await _contexto.Prestacion_MPE.Where(p => p.FECHARADICADO >= filtro.Desde && p.FECHARADICADO <= filtro.Hasta)
                .Where(p => filtro.CodPrestacion == 0 || p.CODPRESTACION == filtro.CodPrestacion)
                .Where(p => filtro.CodUsuario == 0 || p.CODUSUARIO == filtro.CodUsuario)
                .Where(p => filtro.NumeroSolicitud == 0 || p.NUMEROSOLICITUD == filtro.NumeroSolicitud)
                .Where(p => filtro.MacroEstado == 0 || p.MACROESTADO_PRE == filtro.MacroEstado)
                .Join(_contexto.Empleado_MPE, p => p.CODEMPLEADO, em => em.CODEMPLEADO, (p, em) => new { p, em })
                .Join(_contexto.DetPrestacionSolicitudMPE.Where(x => x.CODTIPOPRESTACION == filtro.CodTipoPrestacion), @t => @t.p.CODPRESTACION, tpe => tpe.CODPRESTACION, (@t, tpe) => new { @t, tpe })
                .Join(_contexto.TipoPrestacion_MPE.Where(x => x.DESCTIPOPRESTACION.Contains(filtro.DescTipoPrestacion)), @t => @t.tpe.CODTIPOPRESTACION, te => te.CODTIPOPRESTACION, (@t, te) => new { @t, te })
                .Join(_contexto.TipoDocumentoIdentificacion_M,
                   @t => @t.@t.@t.em.CODTIPODOCUMENTO, td => td.CODTIPODOCUMENTOIDENTIDAD, (@t, td) => new { @t, td })
                .Join(_contexto.Costo_M.Where(x => x.DESCTIPOCOSTO.Contains(filtro.DesCosto)),
                   @t => @t.@t.@t.tpe.CODTIPOCOSTO, cm => cm.CODTIPOCOSTO, (@t, cm) => new { @t, cm })
                .Select(@t1 => new FendaNo.Modelo.PE.RespuestaAuxiliosFiltroItem()
                {
                    CodPrestacion = @t1.@t.@t.@t.@t.p.CODPRESTACION,
                    NumeroSolicitud = @t1.@t.@t.@t.@t.p.NUMEROSOLICITUD,
                    CodUsuario = @t1.@t.@t.@t.@t.p.CODUSUARIO,
                    NumeroDocumento = @t1.@t.@t.@t.@t.em.CODEMPLEADO,
                    CodEmpleado = @t1.@t.@t.@t.@t.em.CODEMPLEADO,
                    CodTipoPrestacion = @t1.@t.@t.@t.tpe.CODTIPOPRESTACION,
                    FechaRadicado = @t1.@t.@t.@t.@t.p.FECHARADICADO,
                    NumeroPE = @t1.@t.@t.@t.tpe.NUMEROPE,
                    TipoDocumento = @t1.@t.td.CODTIPODOCUMENTOIDENTIDAD,
                    CodEstado = @t1.@t.@t.@t.@t.p.ESTADO,
                    ValorSolicitado = @t1.@t.@t.@t.tpe.VALORSOLICITADO,
                    MacroEstado = @t1.@t.@t.@t.@t.p.MACROESTADO_PRE,
                    MacroEstadoStr = @t1.@t.@t.@t.@t.p.MACROESTADO_PRE == 1 ? "En Trámite" : @t1.@t.@t.@t.@t.p.MACROESTADO_PRE == 2 ? "Pendiente por Revisión" : @t1.@t.@t.@t.@t.p.MACROESTADO_PRE == 3 ?
                        "Con Informe de Auditoría" : @t1.@t.@t.@t.@t.p.MACROESTADO_PRE == 4 ? "Reconocida" : @t1.@t.@t.@t.@t.p.MACROESTADO_PRE == 5 ?
                        "No Reconocida" : "Anulada",
                    DiasLiquidados = @t1.@t.@t.@t.tpe.DIASLIQUIDADOS,
                    Costo = !string.IsNullOrEmpty(filtro.DesCosto) ? @t1.cm.DESCTIPOCOSTO : "todos"
                }).ToListAsync();

            // Keeps one row per NumeroSolicitud, so several prestaciones or detail rows under one
            // solicitud collapse into a single item. With no ordering in the query, the surviving
            // row depends on the order the rows came back in.
            var resultado1 = (from res in resultado
                group res by res.NumeroSolicitud
                into prestacion
                select prestacion.First()).ToList();


            // These conditions run in memory on the deduplicated list. The estado condition also
            // passes when filtro.CodEstado is 0, and the campaign condition is skipped when
            // DesCampania is null or empty.
            return resultado1.Where(x => x.DescEstado.Contains(filtro.DescEstado) || filtro.CodEstado == 0)
                .Where(x => x.DescElementoPE.Contains(filtro.DescElementoPE))
                .Where(x => string.IsNullOrEmpty(filtro.DesCampania) || x.CampaniaE.DESSTREET.Contains(filtro.DesCampania))
                .ToList();
        }

        /// <summary>
        /// When validarUsuario is true, the user lookup must return a relation for the
        /// APROBACION_BONOS role. Otherwise an InvalidOperationException stops the search before
        /// any query runs. The UsuarioBD instance is disposed right after this check.
        /// </summary>
        public async Task<IList<FiltroPensionReverso>> FiltrarPensionesReverso(FiltroPensionViewModel filtro, bool validarUsuario = true, List<decimal> estadosValidos = null)
        {
            using (UsuarioBD bd = new UsuarioBD())
            {
                if (validarUsuario)
                {
                    if (await bd.UsuarioRelacionEntidadConsultar(
                        PilaConstants.ROLES.APROBACION_BONOS,
                        PilaConstants.RELACION_ENTIDAD.PUESTO_RELACION_ENTIDAD)
                        ==
                        null)
                    {
                        throw new InvalidOperationException("usuario no autorizado para realizar esta operación");
                    }
                }
            }

            // A null estadosValidos falls back to these five states. An empty list passed in makes
            // Contains never match, so nothing is returned.
            estadosValidos = estadosValidos ?? new List<decimal>
            {
                EstadosPrestacionesConstants.Revisado,
                EstadosPrestacionesConstants.CalculoRealizadoPreliquidado,
                EstadosPrestacionesConstants.AprobadoPorProvisionalidad,
                EstadosPrestacionesConstants.ReconocidoPendientePagar,
                EstadosPrestacionesConstants.ConPagosConsultado
            };

            // FECHAMODIFICACION must fall inside Desde to Hasta, both ends included. CodPrestacion
            // and NumeroSolicitud are both compared with IDSOLICITUD, so two different non-zero
            // values give an empty result. NumeroDocumento is compared after trimming both sides.
            var queryBase = _contexto.PrestacionPensionReconocidaDto
                .Where(p => filtro.Desde <= p.FECHAMODIFICACION)
                .Where(p => p.FECHAMODIFICACION <= filtro.Hasta)
                .Where(p => estadosValidos.Contains(p.ESTADO))
                .Where(p => filtro.CodPrestacion == 0 || p.IDSOLICITUD == filtro.CodPrestacion)
                .Where(p => filtro.NumeroSolicitud == 0 || p.IDSOLICITUD == filtro.NumeroSolicitud)
                .Where(p => filtro.estadoActiva == 0 || p.ESTADOACTIVA == filtro.estadoActiva)
                .Where(p => filtro.tipoPension == 0 || p.TIPOPENDIENTE == filtro.tipoPension)
                .Where(p => string.IsNullOrEmpty(filtro.NumeroDocumento) || p.NUMEROIDENTIFICACION.Trim() == filtro.NumeroDocumento.Trim())
                .Where(p => filtro.CodTipoDocumento == 0 || p.TIPOIDENTIFICACION == filtro.CodTipoDocumento);

            // IDSOLICITUD fills both CodPrestacion and NumeroSolicitud. FechaRadicado comes from
            // FECHAMODIFICACION, MesadasPagar from DIAS, and NumeroResolucion from
            // DESPACHOJUDICIAL. FechaPago is left for the loop below.
            var resultado = await queryBase
                .Select(dto => new FiltroPensionReverso
                {
                    CodPrestacion = dto.IDSOLICITUD,
                    NumeroSolicitud = dto.IDSOLICITUD,
                    CodTipoDocumento = dto.TIPOIDENTIFICACION,
                    NumeroDocumento = dto.NUMEROIDENTIFICACION,
                    CodEstado = dto.ESTADO,
                    FechaRadicado = dto.FECHAMODIFICACION,
                    ValorReconocido = dto.VALOR,
                    MesadasPagar = dto.DIAS,
                    NumeroResolucion = dto.DESPACHOJUDICIAL,
                    Primer_Nombre = dto.PRIMERNOMBRE,
                    Segundo_Nombre = dto.SEGUNDONOMBRE,
                    Primer_Apellido = dto.PRIMERAPELLIDO,
                    Segundo_Apellido = dto.SEGUNDOAPELLIDO,
                })
                .ToListAsync();

            // Runs one synchronous lookup per result row for the Prestacion_MPE whose
            // CODPRESTACION equals the IDSOLICITUD. First throws InvalidOperationException when no
            // such row exists. Its NUMEROSOLICITUD and FECHARADICADO are passed to
            // VisionHelpers.RetornarFechaPago along with the context.
            foreach (var item in resultado)
            {
                var p = _contexto.Prestacion_MPE.First(x => x.CODPRESTACION == item.CodPrestacion);
                item.FechaPago = VisionHelpers.RetornarFechaPago(p.NUMEROSOLICITUD, p.FECHARADICADO, _contexto);
            }

            return resultado;
        }

        #region Auxilios

        public async Task<List<AuxiliosPagoFiltroItem>> FiltrarAuxiliosPagoAsync(AuxiliosPagoFiltroViewModel filtro)
        {
            var queryBase = _contexto.DetPrestacionSolicitudMPE
                .Where(
                    p => p.CODTIPOPRESTACION == 103
                    || p.CODTIPOPRESTACION == 104
                    || p.CODTIPOPRESTACION == 105
                    || p.CODTIPOPRESTACION == 106
                    || p.CODTIPOPRESTACION == 108
                    || p.CODTIPOPRESTACION == 109
                    || p.CODTIPOPRESTACION == 122);

            return null;
        }

        #endregion

        #region Prestaciones Economicas


        #endregion

        #region Novedades

        /// <summary>
        /// Inner-joins each NovedadAfiliacion_M row to its Novedad_M detail rows, giving one item
        /// per detail row. Header fields such as entity, resolution and affiliation date come from
        /// nov, and personal and employment data come from det. The document number must match
        /// exactly, with no trimming. With no match, the result is an empty list.
        /// </summary>
        public async Task<List<InformacionNovedades>> InformacionNovedades(decimal codTipoDocumento, string numeroDocumento)
        {
            var lst = await (from nov in _contexto.NovedadAfiliacion_M
                             join det in _contexto.Novedad_M on nov.CODNOVEDADAFILIACION equals det.CODNOVEDADAFILIACION
                             where nov.CODTIPODOCUMENTO == codTipoDocumento
                             where nov.NUMERODOCUMENTO == numeroDocumento
                             select new InformacionNovedades
                             {
                                 Entidad = nov.CODENTIDAD,
                                 TipoDocumento = nov.CODTIPODOCUMENTO,
                                 NumeroDocumento = nov.NUMERODOCUMENTO,
                                 Primer_Nombre = det.PRIMERNOMBRE,
                                 Segundo_Nombre = det.SEGUNDONOMBRE,
                                 Primer_Apellido = det.PRIMERAPELLIDO,
                                 Segundo_Apellido = det.SEGUNDOAPELLIDO,
                                 Tipocotizante = det.CODITIPOCOTIZANTE,
                                 FechaIngreso = det.FECHAINGRESOFOMAG,
                                 NumeroResolucion = nov.NUMERORESOLUCION,
                                 FechaResolucion = nov.FECHARESOLUCION,
                                 Sueldo = det.SUELDO,
                                 FechaRetiro = det.FECHARETIROFOMAG,
                                 CausalVinculacion = det.CODICAUSALVINCULACION,
                                 CausalRetiro = det.CODICAUSALRETIRO,
                                 TotalAusentismos = det.TOTALAUSNORENUMERADO,
                                 FechaAfiliacion = nov.FECHAAFILIACIONNOVEDAD,
                                 ConceptoFavorable = nov.CONCEPTOFAVORABLE
                             }).ToListAsync();
            return lst;
        }

        #endregion

        #region Validaciones


        #endregion

        #region Calculo Red

        /// <summary>
        /// Reads EMBARGO_M alone, with an exact match on document type and number. Each embargo row
        /// becomes one item, and the result is an empty list when none exist.
        /// </summary>
        public async Task<List<InformacionEmbargo>> InformacionEmbargos(decimal codTipoDocumento, string numeroDocumento)
        {
            var lst = await (from em in _contexto.EMBARGO_M
                             where em.CODTIPODOCUMENTO == codTipoDocumento
                             where em.NUMERODOCUMENTO == numeroDocumento
                             select new InformacionEmbargo
                             {
                                 Entidad = em.CODENTIDAD,
                                 TipoDocumento = em.CODTIPODOCUMENTO,
                                 NumeroDocumento = em.NUMERODOCUMENTO,
                                 NumeroDemanda = em.NUMERODEMANDA,
                                 EstadoMedida = em.ESTADOMEDIDA,
                                 DepartamentoEmbargo = em.CODDEPARTAMENTO,
                                 MunicipioEmbargo = em.CODMUNICIPIO,
                                 Juzgado = em.CODJUZGADO,
                                 Claseproceso = em.CODCLASEPROCESO,
                                 Aplicado = em.APLICADO
                             }).ToListAsync();
            return lst;
        }

        #endregion

        #region Consulta Prestacio Observaciones

        public async Task<List<ConsultaPrestacionFiltroItem>> FiltrarConsultaPrestacionesAsync(ConsultaPrestacionFiltro_M modelo)
        {
            // The value from modelo.prestacion is used to find one prestación. Only its
            // NUMEROSOLICITUD is read, and the query below then lists every prestación that shares
            // it.
            long filtro = Convert.ToInt64(modelo.prestacion);
            var buscarprestacion = from m in _contexto.Prestacion_MPE
                                   where m.CODPRESTACION == filtro
                                   select new
                                   {
                                       m.NUMEROSOLICITUD
                                   };
            // This runs synchronously, and First throws InvalidOperationException when no
            // prestación has that code.
            long numero = buscarprestacion.ToList().First().NUMEROSOLICITUD;

            // All joins are inner joins, so rows missing an employee, detail, type, entity, state
            // or document type are dropped. Nombre is built the same way as in
            // FiltrarAuxiliosAsync. The document type is returned as its description,
            // DESTIPODOCUMENTOIDENTIDAD, not as its code.
            var resultado = await _contexto.Prestacion_MPE.Where(p => p.NUMEROSOLICITUD == numero)
                .Join(_contexto.Empleado_MPE, p => p.CODEMPLEADO, em => em.CODEMPLEADO, (p, em) => new { p, em })
                .Join(_contexto.DetPrestacionSolicitudMPE, @t => @t.p.CODPRESTACION, tpe => tpe.CODPRESTACION, (@t, tpe) => new { @t, tpe })
                .Join(_contexto.TipoPrestacion_MPE, @t => @t.tpe.CODTIPOPRESTACION, te => te.CODTIPOPRESTACION, (@t, te) => new { @t, te })

                .Join(_contexto.Entidad_M, @t => @t.@t.@t.em.CODENTIDAD, e => e.CODENTIDAD, (@t, e) => new { @t, e })
                .Join(_contexto.EstadoPrestacion_MPE, @t => @t.@t.@t.@t.p.ESTADO, ep => ep.CODESTADOPRESTACION, (@t, ep) => new { @t, ep })
                .Join(_contexto.TipoDocumentoIdentificacion_M, @t => @t.@t.@t.@t.@t.em.CODTIPODOCUMENTO, td => td.CODTIPODOCUMENTOIDENTIDAD, (@t, td) => new { @t, td })
                .Select(@t1 => new ConsultaPrestacionFiltroItem()
                {
                    CodPrestacion = @t1.@t.@t.@t.@t.@t.p.CODPRESTACION,
                    NumeroSolicitud = @t1.@t.@t.@t.@t.@t.p.NUMEROSOLICITUD,
                    TipoDocumento = @t1.td.DESTIPODOCUMENTOIDENTIDAD,
                    NumeroDocumento = @t1.@t.@t.@t.@t.@t.em.CODEMPLEADO,
                    FechaRadicado = @t1.@t.@t.@t.@t.@t.p.FECHARADICADO,
                    CodTipoPrestacion = @t1.@t.@t.@t.te.CODTIPOPRESTACION,
                    TipoPrestacion = @t1.@t.@t.@t.te.DESCTIPOPRESTACION,
                    ValorSolicitado = @t1.@t.@t.@t.@t.tpe.VALORSOLICITADO,
                    Estado = @t1.@t.ep.DESCESTADO,
                    Entidad = @t1.@t.@t.e.DESENTIDAD,
                    CodEntidad = @t1.@t.@t.e.CODENTIDAD,
                    CodEstado = @t1.@t.@t.@t.@t.@t.p.ESTADO,
                    CodUsuario = @t1.@t.@t.@t.@t.@t.p.CODUSUARIO,
                    Nombre = @t1.@t.@t.@t.@t.@t.em.PRIMERNOMBRE == null || @t1.@t.@t.@t.@t.@t.em.PRIMERNOMBRE == ""
                           ? string.Join(" ", @t1.@t.@t.@t.@t.@t.em.PRIMERAPELLIDO.Trim(), @t1.@t.@t.@t.@t.@t.em.SEGUNDOAPELLIDO != null && @t1.@t.@t.@t.@t.@t.em.SEGUNDOAPELLIDO != "" ? @t1.@t.@t.@t.@t.@t.em.SEGUNDOAPELLIDO.Trim() : "")
                           : string.Join(" ",
                               string.Join(" ",
                                   @t1.@t.@t.@t.@t.@t.em.PRIMERAPELLIDO != null && @t1.@t.@t.@t.@t.@t.em.PRIMERAPELLIDO != "" ? @t1.@t.@t.@t.@t.@t.em.PRIMERAPELLIDO.Trim() : "",
                                   @t1.@t.@t.@t.@t.@t.em.SEGUNDOAPELLIDO != null && @t1.@t.@t.@t.@t.@t.em.SEGUNDOAPELLIDO != "" ? @t1.@t.@t.@t.@t.@t.em.SEGUNDOAPELLIDO.Trim() : ""), "",
                               @t1.@t.@t.@t.@t.@t.em.PRIMERNOMBRE != null && @t1.@t.@t.@t.@t.@t.em.PRIMERNOMBRE != "" ? @t1.@t.@t.@t.@t.@t.em.PRIMERNOMBRE.Trim() : "",
                               @t1.@t.@t.@t.@t.@t.em.SEGUNDONOMBRE != null && @t1.@t.@t.@t.@t.@t.em.SEGUNDONOMBRE != "" ? @t1.@t.@t.@t.@t.@t.em.SEGUNDONOMBRE.Trim() : "").ToUpper(),
                }).ToListAsync();

            // Keeps one item per TipoPrestacion description. For example, a solicitud with three
            // prestaciones, two of them of the same type, yields two items. With no ordering in
            // the query, the surviving row depends on the order the rows came back in.
            List<ConsultaPrestacionFiltroItem> resultado_ = (from res in resultado
                                                             group res by res.TipoPrestacion
                                                                into prestacion
                                                             select prestacion.First()).ToList();



            return resultado_;
        }

        #endregion

        /// <summary>
        /// Obtiene una prestacion economica por su identificador.
        /// </summary>
        /// <param name="codPrestacion">código de la prestación.</param>
        /// <returns></returns>
        public async Task<PrestacionReconocidaXAuxilio> ObtenerPrestacionEconomicaAsync(decimal codPrestacion)
        {
            // FirstOrDefaultAsync yields null when no prestación has this code. MacroEstado maps 1
            // to 5 to their labels and any other value to "Anulada". TipoDocumento is filled from
            // the RBA column, and Descripcion from OBSERVACION.
            var item = await
                (from m in _contexto.Prestacion_MPE
                 where m.CODPRESTACION == codPrestacion
                 select new PrestacionReconocidaXAuxilio()
                 {
                     CodPrestacion = m.CODPRESTACION,
                     CodEmpleado = m.CODEMPLEADO,
                     Beneficiario = m.CODBENEFICIARIO,
                     CodPensionado = m.CODPENSIONADO,
                     NumeroSolicitud = m.NUMEROSOLICITUD,
                     EstadoSolicitud = m.ESTADO,
                     MacroEstado = m.MACROESTADO_PRE == 1 ? "En Trámite" :
                                      
                                      m.MACROESTADO_PRE == 2 ? "Pendiente por Revisión" :
                                      m.MACROESTADO_PRE == 3 ? "Con Informe de Auditoría" :
                                      m.MACROESTADO_PRE == 4 ? "Reconocida" :
                                      m.MACROESTADO_PRE == 5 ? "No Reconocida" : "Anulada",
                     TipoEmpleado = m.CODTIPOCOTIZANTE,
                     FechaRadiacion = m.FECHARADICADO,
                     Constitucion = m.CODCONSTITUCION,
                     TipoDocumento = m.RBA,
                     ExcepcionConstitucion = m.EXCEPCIONCONSTITUCION,
                     RentaVitalicia = m.CODRENTAVITALICIA,
                     AutoReliquidacion = m.AUTOLIQUIDACIONSYCPREV,
                     Descripcion = m.OBSERVACION
                 }
                ).FirstOrDefaultAsync();


            return item;
        }
        /// <summary>
        /// The prestación must exist. FirstOrDefaultAsync returns null when no row matches, and
        /// reading CODENTIDAD on that null would throw NullReferenceException before the
        /// observations are loaded.
        /// </summary>
        public async Task<AuxilioDocumentoObservacion> RetornarObservacionesDocumentos(decimal codPrestacion, decimal codTipoDocumento)
        {
            var prestacion = await _contexto.Prestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

            var item = new AuxilioDocumentoObservacion()
            {
                CodPrestacion = codPrestacion,
                CodTipoDocumento = codTipoDocumento,
                CodEntidad = prestacion.CODENTIDAD
            };

            // Only observations matching both the prestación and the document type are loaded.
            // They are ordered by CODPRESTACIONDOCOBS, highest first, and the list is empty when
            // none exist.
            item.Observaciones = await _contexto.PrestacionDocObs_MPE.Where(o => o.CODPRESTACION == codPrestacion && o.CODTIPODOCUMENTOPRE == codTipoDocumento)
                                    .Select(o => new ObservacionDocumento()
                                    {
                                        CodPrestacionDocObs = o.CODPRESTACIONDOCOBS,
                                        CodPrestacion = o.CODPRESTACION,
                                        CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                                        Observacion = o.OBSERVACIONES,
                                        Fecha = o.FECHA,
                                        Usuario = o.USUARIO
                                    }).OrderByDescending(x => x.CodPrestacionDocObs).ToListAsync();

            return item;
        }

        public async Task<List<ObservacionPE>> ConsultarObservacionesPrestaciones(decimal codPrestacion)
        {
            // Loads every general observation of the prestación, highest CODPRESTACIONOBS first.
            // The result is an empty list when there are none.
            var lst = await _contexto.PrestacionObs_MPE.Where(o => o.CODPRESTACION == codPrestacion)
                                .Select(o => new ObservacionPE()
                                {
                                    CodPrestacionObs = o.CODPRESTACIONOBS,
                                    CodPrestacion = o.CODPRESTACION,
                                    Observacion = o.OBSERVACION,
                                    Usuario = o.USUARIO,
                                    Fecha = o.FECHA,
                                }).OrderByDescending(x => x.CodPrestacionObs).ToListAsync();
            return lst;
        }
    }
}
