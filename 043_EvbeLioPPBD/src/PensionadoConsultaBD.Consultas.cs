using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PP.Modelo;
using PensionadoRepresentante_MPP = FendaNo.Modelo.Pensionado.PensionadoRepresentante_MPP;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Consultas de la consulta de pensionados que usa PensionadoConsultaPrc: filtro, reparto, representante,
    /// libranzas activas de la pensión principal, prestación y fallo de la pensión, activación de la cuenta no confirmada.
    /// </summary>
    public partial class PensionadoConsultaBD
    {
        /// <summary>
        /// Pensionados que cumplen el filtro (documento, nombre, estado de la vinculación). Con soloAsignados, solo las
        /// pensiones asignadas al usuario de la sesión (quien no es coordinador de la consulta); con limitar, 200 filas.
        /// </summary>
        public List<PensionadoConsultaFiltroItem> CargarFiltro(PensionadoConsultaFiltro modelo, bool soloAsignados, bool limitar)
        {
            var consulta = ConsultaFiltro(modelo.NumeroDocumento, modelo.Nombre, modelo.CodVinculacionEstado, soloAsignados ? Motor.Certificado.Usuario : null);
            if (limitar)
                consulta = consulta.Take(200);
            return consulta.ToList();
        }

        /// <summary>
        /// Pensiones para el reparto entre usuarios: por documento y por usuario asignado.
        /// </summary>
        public List<PensionadoConsultaFiltroItem> CargarFiltroReparto(PensionadoConsultaFiltroReparto filtro)
        {
            return ConsultaFiltro(filtro.NumeroDocumento, null, null, filtro.UsuarioAsignado).ToList();
        }

        /// <summary>Pensionados con su pensión, vinculación y empleado; cada criterio vacío no filtra.</summary>
        private IQueryable<PensionadoConsultaFiltroItem> ConsultaFiltro(string numeroDocumento, string nombre, decimal? codVinculacionEstado, string usuarioAsignado)
        {
            return from p in _contexto.Pensionado_MPP
                   join pe in _contexto.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                   join v in _contexto.Vinculacion_MPP on p.NUMVINCULACION equals v.NUMVINCULACION
                   join e in _contexto.Empleado_MPP on v.CODEMPLEADO equals e.CODEMPLEADO
                   join ev in _contexto.Empleado_MVPP on e.CODEMPLEADO equals ev.CODEMPLEADO
                   join td in _contexto.TipoDocumento_MPP on e.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                   join pt in _contexto.PensionadoTipo_MH on p.CODPENSIONADOTIPO equals pt.CODPENSIONADOTIPO
                   join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                   join ve in _contexto.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals ve.CODVINCULACIONESTADO
                   where (string.IsNullOrEmpty(numeroDocumento) || e.NUMDOCUMENTO == numeroDocumento)
                         && (string.IsNullOrEmpty(nombre) || ev.EMPLEADO.Contains(nombre))
                         && (!codVinculacionEstado.HasValue || v.CODVINCULACIONESTADO == codVinculacionEstado.Value)
                         && (string.IsNullOrEmpty(usuarioAsignado) || pe.USUARIOASIGNADO == usuarioAsignado)
                   select new PensionadoConsultaFiltroItem
                   {
                       NumVinculacion = p.NUMVINCULACION,
                       CodPension = pe.CODPENSION,
                       TipoDocumento = td.TIPODOCUMENTO,
                       NumeroDocumento = e.NUMDOCUMENTO,
                       Empleado = ev.EMPLEADO,
                       PensionadoTipo = pt.PENSIONADOTIPO,
                       TipoPrestacion = tp.TIPOPRESTACION,
                       VinculacionEstado = ve.VINCULACIONESTADO,
                       UsuarioAsignado = pe.USUARIOASIGNADO
                   };
        }

        /// <summary>
        /// Representante legal activo (estado 1) del pensionado; null si no tiene.
        /// </summary>
        public PensionadoRepresentante_MPP CargarPensionadoRepresentante(decimal numVinculacion)
        {
            return this._contexto.PensionadoRepresentante_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.CODESTADO == 1);
        }

        /// <summary>
        /// Libranzas vigentes (novedades periódicas registradas, estado R, sin fecha fin o con fecha fin desde hoy) del
        /// empleado en la pensión principal (la de IDENTIFICADOR = enlacePrincipal).
        /// </summary>
        public List<NovPeriodica_M> ObtenerLibranzasActPensionado(decimal codEmpleado, decimal enlacePrincipal)
        {
            DateTime hoy = DateTime.Today;
            return (from pe in _contexto.Pension_MPP
                    join p in _contexto.Pensionado_MPP on (decimal?)pe.CODPENSION equals p.CODPENSION
                    join n in _contexto.NovPeriodica_MCL on p.NUMVINCULACION equals n.NUMVINCULACION
                    where pe.IDENTIFICADOR == enlacePrincipal && p.CODEMPLEADO == codEmpleado
                          && n.ESTADO == "R" && (n.FECHAFIN == null || n.FECHAFIN >= hoy)
                    select new NovPeriodica_M
                    {
                        FechaIni = n.FECHAINI,
                        CodConcepto = n.CODCONCEPTO,
                        FechaFin = n.FECHAFIN,
                        Valor = n.VALOR,
                        Origen = n.ORIGEN,
                        DetOrigen = n.DETORIGEN,
                        ValorTotal = n.VALORTOTAL,
                        ValorAcomulado = n.VALORACUMULADO,
                        FechaCreacion = n.FECHACREACION,
                        Estado = n.ESTADO,
                        FechaRadicacion = n.FECHARADICACION,
                        CodActoAdministrativo = n.CODACTOADMINISTRATIVO,
                        ActoAdministrativoFecha = n.ACTOADMINISTRATIVOFECHA,
                        ActoAdministrativoNumero = n.ACTOADMINISTRATIVONUMERO,
                        Obs = n.OBS,
                        Intervenido = n.INTERVENIDO,
                        CodigoProceso = n.CODIGOPROCESO,
                        CodTerceroIntervervencion = n.CODTERCEROINTERVENCION
                    }).ToList();
        }

        /// <summary>
        /// Prestación de pensión de la entidad (null si la prestación no es una pensión de esa entidad).
        /// </summary>
        public PensionPrestacion_M CargarPensionPrestacion(Motor motorEntidad, decimal codPrestacion)
        {
            using (PEPrestacionContexto contexto = new PEPrestacionContexto(motorEntidad))
            {
                return contexto.PrestacionPension_MPE.Any(x => x.CODPRESTACION == codPrestacion) ? new PensionPrestacion_M() : null;
            }
        }

        /// <summary>
        /// Fallo vinculado a la prestación (null si no tiene).
        /// </summary>
        public PensionadoConsultaFallo ObtenerModeloFallo(Motor motorGeneral, decimal codPrestacion)
        {
            using (BDContextoPrestacionesEconomicas contexto = new BDContextoPrestacionesEconomicas(motorGeneral))
            {
                return contexto.PrestacionFallo_MPE.Any(x => x.CODPRESTACIONECONOMICA == codPrestacion) ? new PensionadoConsultaFallo() : null;
            }
        }

        /// <summary>
        /// Al confirmar la vinculación: la cuenta bancaria no confirmada (estado 3) pasa a activa (1) y la que estaba activa
        /// a inactiva (2), con fecha fin el día anterior al inicio de la nueva, como en CuentaBancariaBD.CrearCuentaBancaria.
        /// </summary>
        public void ActivarCuentaBancaria(decimal numVinculacion)
        {
            var cuentaNoConfirmada = _contexto.CuentaBancaria_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion
                && x.CODESTADOCUENTABANCARIA == (decimal)EnumEstadoCuentaBancaria.NOCONFIRMADA);
            if (cuentaNoConfirmada == null)
                return;
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                var cuentaActiva = _contexto.CuentaBancaria_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion
                    && x.CODESTADOCUENTABANCARIA == (decimal)EnumEstadoCuentaBancaria.ACTIVA);
                if (cuentaActiva != null)
                {
                    cuentaActiva.CODESTADOCUENTABANCARIA = (decimal)EnumEstadoCuentaBancaria.INACTIVA;
                    cuentaActiva.FECHAFIN = cuentaNoConfirmada.FECHAINI;
                }
                cuentaNoConfirmada.CODESTADOCUENTABANCARIA = (decimal)EnumEstadoCuentaBancaria.ACTIVA;
                _contexto.SaveChanges();
                transaction.Commit();
            }
        }
    }
}
