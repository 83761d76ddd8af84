using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.FM;
using Anticipo = FendaNo.Modelo.PE.Anticipo;
using EmbargoSubTipo_MFM = EvbeLio.FM.Modelo.EmbargoSubTipo_MFM;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Resultado de la secretaría registrado en la respuesta de la prestación; ResultadoSecretaria queda nulo si la prestación no tiene respuesta o resultado.
        /// </summary>
        public ResultadoPrestacion_M ObtenerResultadoPrestacion(decimal codPrestacionEconomica)
        {
            var resultadoPrestacion = new ResultadoPrestacion_M();
            var respuesta = _contexto.RespuestaPrestacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (respuesta != null && respuesta.CODRESULTADOSECRETARIA.HasValue)
                resultadoPrestacion.ResultadoSecretaria = ObtenerResultadoSecretaria(respuesta.CODRESULTADOSECRETARIA.Value);
            return resultadoPrestacion;
        }

        /// <summary>
        /// Novedades periódicas registradas (ESTADO 'R') del afiliado de la prestación que aún no están liquidadas en ella.
        /// </summary>
        public List<NovPeriodica_MFM> ObtenerNovPeriodicaNoLiquidadaLista(decimal codPrestacionEconomica, bool validaQueAplicaACesantias = false)
        {
            return ObtenerNovPeriodicaInfoNoLiquidadaLista(codPrestacionEconomica, validaQueAplicaACesantias).Select(x => x.NovPeriodica).ToList();
        }

        /// <summary>
        /// Igual que ObtenerNovPeriodicaNoLiquidadaLista, con el embargo (CODORIGEN 2) y su subtipo de cada novedad.
        /// </summary>
        public List<NovPeriodicaInfo_M> ObtenerNovPeriodicaInfoNoLiquidadaLista(decimal codPrestacionEconomica, bool validaQueAplicaACesantias = false)
        {
            var prestacionInformacion = SeleccionarPrestacionInformacion(codPrestacionEconomica);
            if (prestacionInformacion == null)
                return new List<NovPeriodicaInfo_M>();
            var codNovPeriodicaLiquidadaLista = _contexto.LiquidacionFactorDetalle_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODNOVPERIODICA != null)
                .Select(x => x.CODNOVPERIODICA.Value).ToList();
            return ObtenerNovPeriodicaInfoLista(prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO, validaQueAplicaACesantias)
                .Where(x => !codNovPeriodicaLiquidadaLista.Contains(x.NovPeriodica.CODNOVPERIODICA)).ToList();
        }

        /// <summary>
        /// Novedades periódicas registradas (ESTADO 'R') de los afiliados activos con el documento dado.
        /// </summary>
        public List<NovPeriodica_MFM> ObtenerNovPeriodicaLista(decimal codTipoDocumento, string numeroDocumento, bool validaQueAplicaACesantias = false)
        {
            return ObtenerNovPeriodicaInfoLista(codTipoDocumento, numeroDocumento, validaQueAplicaACesantias).Select(x => x.NovPeriodica).ToList();
        }

        /// <summary>
        /// Novedades periódicas registradas del documento con su embargo y subtipo. Con validaQueAplicaACesantias, las de embargo
        /// solo se incluyen si el embargo aplica a cesantías y no tiene desembargo.
        /// </summary>
        public List<NovPeriodicaInfo_M> ObtenerNovPeriodicaInfoLista(decimal codTipoDocumento, string numeroDocumento, bool validaQueAplicaACesantias = false)
        {
            var lista = (from a in _contexto.Afiliado_MFM
                         join np in _contexto.NovPeriodica_MFM on a.CODAFILIADO equals np.CODAFILIADO
                         join e in _contexto.Embargo_MFM on new { Origen = np.CODORIGEN, Codigo = np.DETORIGEN } equals new { Origen = (decimal?)2, Codigo = (decimal?)e.CODEMBARGO } into embargos
                         from e in embargos.DefaultIfEmpty()
                         join st in _contexto.EmbargoSubTipo_MFM on e.CODEMBARGOSUBTIPO equals (decimal?)st.CODEMBARGOSUBTIPO into subtipos
                         from st in subtipos.DefaultIfEmpty()
                         join ea in _contexto.EmbargoAplica_MFM on e.CODEMBARGO equals ea.CODEMBARGO into aplicas
                         from ea in aplicas.DefaultIfEmpty()
                         where a.CODTIPODOCUMENTO == codTipoDocumento && a.NUMERODOCUMENTO == numeroDocumento
                         && a.ACTIVO == "1" && np.ESTADO == "R"
                         && (!validaQueAplicaACesantias || e == null || (ea.APLICACESANTIAS == "S" && (e.NUMERODESEMBARGO == null || e.NUMERODESEMBARGO == "")))
                         select new { np, e, st }).ToList();
            return lista.Select(x => new NovPeriodicaInfo_M { NovPeriodica = x.np, Embargo = x.e, EmbargoSubTipo = x.st }).ToList();
        }

        /// <summary>
        /// Novedades periódicas liquidadas en la prestación (LIQUIDACIONFACTORDETALLE con CODNOVPERIODICA).
        /// </summary>
        public List<NovPeriodica_MFM> ObtenerNovPeriodicaLiquidadaLista(decimal codPrestacionEconomica)
        {
            return (from lfd in _contexto.LiquidacionFactorDetalle_MPE
                    join np in _contexto.NovPeriodica_MFM on lfd.CODNOVPERIODICA equals (decimal?)np.CODNOVPERIODICA
                    where lfd.CODPRESTACIONECONOMICA == codPrestacionEconomica
                    select np).Distinct().ToList();
        }

        /// <summary>
        /// Novedades de embargo (CODORIGEN 2) liquidadas en la prestación, con su embargo y el valor liquidado por factor.
        /// </summary>
        public List<NovEmbargo_M> ObtenerNovEmbargoLiquidadoLista(decimal codPrestacionEconomica)
        {
            var lista = (from lfd in _contexto.LiquidacionFactorDetalle_MPE
                         join np in _contexto.NovPeriodica_MFM on lfd.CODNOVPERIODICA equals (decimal?)np.CODNOVPERIODICA
                         join e in _contexto.Embargo_MFM on np.DETORIGEN equals (decimal?)e.CODEMBARGO
                         where lfd.CODPRESTACIONECONOMICA == codPrestacionEconomica && np.CODORIGEN == 2
                         select new { lfd, np, e }).ToList();
            // Las prestaciones económicas de esta base son de cesantías.
            return lista.Select(x => new NovEmbargo_M
            {
                NovPeriodica = x.np,
                Embargo = x.e,
                NovedadLiquidada = new NovedadLiquidada_M { CodFactor = x.lfd.CODFACTOR, Valor = x.lfd.VALOR, EsCesantias = true }
            }).ToList();
        }

        /// <summary>
        /// Anticipos del empleado para el tiempo de servicio: sus prestaciones pagadas (estado 44) de los tipos de prestación y de trámite dados.
        /// </summary>
        public List<Anticipo> SeleccionarAnticiposTS(decimal codEmpleado, List<decimal> codTipoPrestacionLista, List<decimal> codTipoTramiteLista)
        {
            var lista = (from pe in _contexto.PrestacionEconomica_MPE
                         join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         join en in _contexto.Entidad_MH on pe.CODENTIDAD equals en.CODENTIDAD into entidades
                         from en in entidades.DefaultIfEmpty()
                         where pe.CODEMPLEADO == codEmpleado && pe.CODESTADOPRESTACION == 44m
                         && codTipoPrestacionLista.Contains(pe.CODTIPOPRESTACION) && codTipoTramiteLista.Contains(pe.CODTIPOTRAMITE)
                         select new { pe, tp.TIPOPRESTACION, Entidad = en.ENTIDAD }).ToList();
            return lista.Select(x => new Anticipo { PrestacionEconomica_MPE = x.pe, TIPOPRESTACION = x.TIPOPRESTACION, Entidad = x.Entidad }).ToList();
        }

        /// <summary>
        /// Prestación de un cronograma de pago con su información; null si no existe. Trae además la cuenta bancaria
        /// de la solicitud (del empleado), los beneficiarios de la solicitud, el usuario externo que la solicitó
        /// (un solicitante externo guarda su número de documento en CODSOLICITANTE, ver ProcesoPrestacionPrc) y los
        /// bancos solo si se piden.
        /// </summary>
        public PagoPrestacionItem SeleccionarPagoPrestacion(decimal codPrestacionEconomica, bool cargarBancoLista)
        {
            var item = (from pe in _contexto.PrestacionEconomica_MPE
                    join pi in _contexto.PrestacionInformacion_MPE on pe.CODPRESTACIONECONOMICA equals pi.CODPRESTACIONECONOMICA
                    where pe.CODPRESTACIONECONOMICA == codPrestacionEconomica
                    select new PagoPrestacionItem { PrestacionEconomica_MPE = pe, PrestacionInformacion_MPE = pi }).FirstOrDefault();
            if (item == null)
                return null;

            decimal codEmpleado = item.PrestacionEconomica_MPE.CODEMPLEADO;
            item.InformacionBancariaSolicitud_MPE = _contexto.InformacionBancariaSolicitud_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODEMPLEADO == codEmpleado);
            item.BeneficiarioEducacionLista = _contexto.BeneficiarioEducacion.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).OrderBy(x => x.CODBENEFICIARIOSOLICITUD).ToList();
            if (item.PrestacionEconomica_MPE.CODTIPOSOLICITANTE != 1)
            {
                string numeroDocumento = item.PrestacionEconomica_MPE.CODSOLICITANTE.ToString("#0");
                item.UsuarioExterno_MPE = _contexto.UsuarioExterno_MPE.FirstOrDefault(x => x.NUMERODOCUMENTO == numeroDocumento);
            }
            item.BancoLista = cargarBancoLista ? _contexto.Banco_MPE.ToList() : null;
            return item;
        }

        /// <summary>
        /// Prestaciones en los estados dados cuyo último cambio de estado (FECHAESTADO) tiene al menos los días indicados,
        /// y desde fechaDesde si se da.
        /// </summary>
        public List<PrestacionEntidad_M> CargarParaCerrarPorInactividad(IEnumerable<decimal> codEstadoPrestacionLista, int dias, DateTime? fechaDesde)
        {
            List<object> parametros = new List<object>();
            string consulta = @"SELECT CODPRESTACIONECONOMICA AS CodPrestacionEconomica, CODENTIDAD AS CodEntidad
                FROM PRESTACIONECONOMICA_TPE
                WHERE CODESTADOPRESTACION IN (" + string.Join(", ", codEstadoPrestacionLista.Select(x => Motor.CrearParamEF(parametros, x))) + @")
                AND FECHAESTADO <= " + Motor.CrearParamEF(parametros, DateTime.Now.AddDays(-dias));
            if (fechaDesde.HasValue)
            {
                consulta += @"
                AND FECHAESTADO >= " + Motor.CrearParamEF(parametros, fechaDesde.Value);
            }
            return this._contexto.Database.SqlQuery<PrestacionEntidad_M>(consulta, parametros.ToArray()).ToList();
        }
    }
}
