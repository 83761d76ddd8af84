using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;
using PrestacionReconocida = FendaNo.Modelo.PE.TO.PrestacionReconocida_TO;
using DatosEmpleadoInfo = FendaNo.Modelo.PE.DatosEmpleadoInfo;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Cuotas partes, tiempos de servicio, pensiones por estado de tiempo, mesadas de herederos previas y referencia de nómina
    /// </summary>
    public partial class PrestacionPensionBD
    {
        /// <summary>
        /// Cuotas partes: una fila por fondo de la historia de la solicitud que no está en la lista de fondos privados/Colpensiones,
        /// con sus días, su porcentaje sobre los días de toda la historia y lo registrado de la consulta (estado y fecha de
        /// entrega; sin consulta, el estado queda vacío). El valor no tiene fuente conocida y queda en 0.
        /// </summary>
        public List<CuotasPartesInfo> CargarCuotasPartes(decimal codPrestacion, List<decimal> listaCodigosFondos)
        {
            var historia = _contexto.PensionFondoPrivado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            var consultas = _contexto.CuotasPartesPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            decimal diasTotales = historia.Sum(x => x.DIAS);

            return historia.Where(x => listaCodigosFondos == null || !listaCodigosFondos.Contains(x.CODFONDOPRIVADO))
                .GroupBy(x => x.CODFONDOPRIVADO)
                .Select(x =>
                {
                    var consulta = consultas.FirstOrDefault(c => c.CODFONDO == x.Key);
                    decimal dias = x.Sum(d => d.DIAS);
                    return new CuotasPartesInfo
                    {
                        CodFondo = x.Key,
                        Estado = consulta?.ESTADO,
                        FechaEntrega = consulta?.FECHAENTREGA,
                        Dias = dias,
                        Valor = 0,
                        Porcentaje = diasTotales == 0 ? 0 : Math.Round(dias * 100 / diasTotales, 2)
                    };
                }).ToList();
        }

        /// <summary>
        /// Datos del empleado de la vinculación: nombre, fecha de nacimiento, cargo, tipo de vinculación y régimen de pensión del último detalle
        /// </summary>
        public DatosEmpleadoInfo CargarDatosEmpleadoInfoTiemposServicio(decimal numVinculacion)
        {
            var vinculacion = _contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
            if (vinculacion == null)
                return new DatosEmpleadoInfo();
            var empleado = _contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == vinculacion.CODEMPLEADO);
            var detalle = _contexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion).OrderByDescending(x => x.VINCULACIONDET).FirstOrDefault();

            var modelo = new DatosEmpleadoInfo
            {
                CodEmpleado = vinculacion.CODEMPLEADO,
                Empleado = empleado == null ? null : string.Join(" ", new[] { empleado.NOMBRE1, empleado.NOMBRE2, empleado.APELLIDO1, empleado.APELLIDO2 }.Where(x => !string.IsNullOrWhiteSpace(x))),
                FechaNacimiento = empleado?.FECHANACIMIENTO
            };
            if (detalle != null)
            {
                modelo.Cargo = _contexto.CargoEmpresa_MPP.FirstOrDefault(x => x.CODCARGOEMPRESA == detalle.CODCARGOEMPRESA)?.CARGOEMPRESA;
                modelo.TipoVinculacion = _contexto.VinculacionTipo_MPP.FirstOrDefault(x => x.CODVINCULACIONTIPO == detalle.CODVINCULACIONTIPO)?.VINCULACIONTIPO;
                modelo.GradoEscalafon = detalle.GRADO;
            }
            return modelo;
        }

        /// <summary>
        /// Solicitudes de pensión cuyo estado de tiempo (del estado actual) es el dado y cuya fecha ya llegó, con su entidad
        /// </summary>
        public List<ValidarSolicitudPension_M> SeleccionarPensionesXEstado(decimal estadoTiempo)
        {
            var hoy = DateTime.Today;
            return (from pp in _contexto.PrestacionPension_MPE
                    join pe in _contexto.Prestacion_MPE on pp.CODPRESTACION equals pe.CODPRESTACION
                    join ti in _contexto.PrestacionTiempoPension_MVPE on new { pp.CODPRESTACION, CODESTADOPRESTACION = pp.CODESTADOPRESTACIONPENSION } equals new { ti.CODPRESTACION, ti.CODESTADOPRESTACION }
                    where ti.CODESTADOTIEMPO == estadoTiempo && ti.FECHATIEMPOXESTADO != null && ti.FECHATIEMPOXESTADO <= hoy
                    select new { pp, pe.CODENTIDAD }).ToList()
                    .GroupBy(x => x.pp.CODPRESTACION)
                    .Select(x => new ValidarSolicitudPension_M
                    {
                        PrestacionPension = x.First().pp,
                        CodEntidad = x.First().CODENTIDAD
                    }).ToList();
        }

        /// <summary>
        /// Solicitudes de pensión en curso del documento (estados dados; tipos de pensión dados excluidos) para las mesadas de herederos
        /// </summary>
        public List<PensionMesadaHerederos> ObtenerPrestacionMesadaHerederosPrevia(string numDocumento, decimal codTipoDocumento, List<decimal> listaTipoprestacion = null, List<decimal> listaEstadoprestacion = null)
        {
            var consulta = from pp in _contexto.PrestacionPension_MPE
                           join pi in _contexto.PrestacionInfo_MPE on pp.CODPRESTACION equals pi.CODPRESTACION
                           join tp in _contexto.TipoPension_MPE on pp.CODTIPOPENSION equals tp.CODTIPOPENSION into tipos
                           from tp in tipos.DefaultIfEmpty()
                           where pi.NUMDOCUMENTO == numDocumento && pi.CODTIPODOCUMENTO == codTipoDocumento
                           select new { pp, pi, tp };
            if (listaTipoprestacion != null && listaTipoprestacion.Any())
                consulta = consulta.Where(x => !listaTipoprestacion.Contains(x.pp.CODTIPOPENSION));
            if (listaEstadoprestacion != null && listaEstadoprestacion.Any())
                consulta = consulta.Where(x => listaEstadoprestacion.Contains(x.pp.CODESTADOPRESTACIONPENSION));

            return consulta.ToList().Select(x => new PensionMesadaHerederos
            {
                NumVinculacion = x.pi.NUMVINCULACION,
                CodVinculacionTipo = x.pi.CODVINCULACIONTIPO ?? 0,
                CodTipoPrestacion = x.pp.CODTIPOPENSION,
                TipoPrestacion = x.tp?.TIPOPENSION
            }).ToList();
        }

        /// <summary>
        /// Solicitudes de otros trámites en curso del documento (estados dados; tipos de prestación dados excluidos) para las mesadas de herederos
        /// </summary>
        public List<PensionMesadaHerederos> ObtenerPrestacionOTMesadaHerederosPrevia(string numDocumento, decimal codTipoDocumento, List<decimal> listaTipoprestacion = null, List<decimal> listaEstadoprestacion = null)
        {
            var consulta = from ot in _contexto.PrestacionOT_VPE
                           join pi in _contexto.PrestacionInfo_MPE on ot.CODPRESTACION equals pi.CODPRESTACION
                           join tp in _contexto.TipoPrestacionOT_MPE on ot.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tipos
                           from tp in tipos.DefaultIfEmpty()
                           where pi.NUMDOCUMENTO == numDocumento && pi.CODTIPODOCUMENTO == codTipoDocumento
                           select new { ot, pi, tp };
            if (listaTipoprestacion != null && listaTipoprestacion.Any())
                consulta = consulta.Where(x => !listaTipoprestacion.Contains(x.ot.CODTIPOPRESTACION));
            if (listaEstadoprestacion != null && listaEstadoprestacion.Any())
                consulta = consulta.Where(x => listaEstadoprestacion.Contains(x.ot.CODESTADOPRESTACION));

            return consulta.ToList().Select(x => new PensionMesadaHerederos
            {
                NumVinculacion = x.pi.NUMVINCULACION,
                CodVinculacionTipo = x.pi.CODVINCULACIONTIPO ?? 0,
                CodTipoPrestacion = x.ot.CODTIPOPRESTACION,
                TipoPrestacion = x.tp?.TIPOPRESTACION
            }).ToList();
        }

        /// <summary>
        /// Pensiones reconocidas del empleado en el esquema de pensionados (tipo, acto, valor de la mesada)
        /// </summary>
        public List<PrestacionReconocida> CargarPrestacionReconocida(decimal codEmpleado)
        {
            var parametros = new List<object>();
            string consulta = "SELECT CAST(0 AS DECIMAL) AS CodPrestacion, P.FECHASTATUS AS FechaReconocimiento, TP.TIPOPRESTACION AS TipoPension, P.FECHARESOLUCION AS FechaActo, P.FECHARESOLUCION AS FechaNotifica, P.MESADAFECHAEFECTIVA AS Valor"
                + " FROM PENSION_TPP P INNER JOIN PENSIONADO_TPP PE ON PE.CODPENSION = P.CODPENSION"
                + " LEFT JOIN TIPOPRESTACION_TPE TP ON TP.CODTIPOPRESTACION = P.CODTIPOPRESTACION"
                + " WHERE PE.CODEMPLEADO = " + Motor.CrearParamEF(parametros, codEmpleado)
                + " ORDER BY P.FECHARESOLUCION";
            return _contexto.Database.SqlQuery<PrestacionReconocida>(consulta, parametros.ToArray()).ToList();
        }
    }
}
