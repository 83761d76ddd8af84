using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.SS.BD.Contexto;
using EvbeLio.SS.Modelo;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// Anulacion de ausencias por archivo (AusenciaPrc.AnulacionAusencia*), sobre BDContextoAusenciasAnulacion.
    /// La ausencia anulada queda en estado "A" y una ausencia con estado "A" o con CODAUSENCIAREF no se anula (AusenciaBD.ActualizarEstado,
    /// AusenciaFltUC); sus novedades van en ORIGEN 2 (NovVinculacion) y 4 (novedades de nomina) con DETORIGEN = SECUENCIAAUSENCIA
    /// (AusenciaPrc). El estado "A" de las novedades anuladas es supuesto: ningun archivo lo muestra.
    /// </summary>
    public class AusenciasAnulacionBD : BaseBD
    {
        private BDContextoAusenciasAnulacion _contexto;

        public AusenciasAnulacionBD(Motor motorBd) : base(motorBd)
        {
            _contexto = new BDContextoAusenciasAnulacion(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _contexto.Dispose();
            _contexto = null;
            base.Dispose(disposing);
        }

        public Ausencia_MSS ObtenerModeloAusencia(decimal CodEmpleado, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, DateTime FechaOcurrencia)
        {
            return _contexto.Ausencia_MSS.FirstOrDefault(a => a.CODEMPLEADO == CodEmpleado && a.CODAUSENCIATIPO == CodAusenciaTipo
                && a.CODAUSENCIASUBTIPO == CodAusenciaSubTipo && a.FECHAOCURRENCIA == FechaOcurrencia);
        }

        /// <summary>
        /// La misma ausencia, solo si todavia se puede anular: no anulada ("A") y sin ausencia de referencia.
        /// </summary>
        public Ausencia_MSS ObtenerModeloAusenciaAnulacion(decimal CodEmpleado, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, DateTime FechaOcurrencia)
        {
            return _contexto.Ausencia_MSS.FirstOrDefault(a => a.CODEMPLEADO == CodEmpleado && a.CODAUSENCIATIPO == CodAusenciaTipo
                && a.CODAUSENCIASUBTIPO == CodAusenciaSubTipo && a.FECHAOCURRENCIA == FechaOcurrencia
                && (a.ESTADO == null || a.ESTADO != "A") && a.CODAUSENCIAREF == null);
        }

        public AusenciaSubTipo_MSS ObtenerAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            return _contexto.AusenciaSubTipo_MSS.FirstOrDefault(a => a.CODAUSENCIATIPO == CodAusenciaTipo && a.CODAUSENCIASUBTIPO == CodAusenciaSubTipo);
        }

        public NovVinculacionA_MPP ObteneDatosNovVinculacion(decimal NumVinculacion, DateTime FechaOcurrencia, decimal DetOrigen)
        {
            return _contexto.NovVinculacion_MPP.FirstOrDefault(n => n.NUMVINCULACION == NumVinculacion && n.ORIGEN == 2 && n.DETORIGEN == DetOrigen
                && n.FECHAINI <= FechaOcurrencia && n.FECHAFIN >= FechaOcurrencia);
        }

        public NovOcasionalAu_MCL ObteneDatosNovOcasional(decimal NumVinculacion, DateTime FechaOcurrencia, string CodConcepto)
        {
            return _contexto.NovOcasional_MCL.FirstOrDefault(n => n.NUMVINCULACION == NumVinculacion && n.CODCONCEPTO == CodConcepto && n.FECHAOCURRENCIA == FechaOcurrencia);
        }

        /// <summary>
        /// Nivel de contratacion del detalle de la vinculacion vigente en la fecha; 0 si no hay.
        /// </summary>
        public decimal ObtenerNivelContratacionVinculacionDetActual(decimal NumVinculacion, DateTime FechaOcurrencia)
        {
            return _contexto.VinculacionDet_MPP.Where(v => v.NUMVINCULACION == NumVinculacion && v.FECHAINI <= FechaOcurrencia && (v.FECHAFIN == null || v.FECHAFIN >= FechaOcurrencia))
                .OrderByDescending(v => v.FECHAINI).Select(v => v.CODNIVELCONTRATACION).FirstOrDefault();
        }

        /// <summary>
        /// Historia de la ocurrencia que la ausencia abrio: la de la vinculacion que empieza en FechaIni con la secuencia de la ausencia como llave.
        /// </summary>
        public OcurrenciaHistoriaAu_MEO ObtenerModeloOcurrencia(decimal NumVinculacion, DateTime FechaIni, decimal SecuenciaAusencia)
        {
            string sLlave = SecuenciaAusencia.ToString();
            return _contexto.OcurrenciaHistoriaAu_MEO.FirstOrDefault(o => o.NUMVINCULACION == NumVinculacion && o.FECHAINI == FechaIni && o.LLAVE == sLlave);
        }

        public void Actualizar(Ausencia_MSS Modelo)
        {
            Motor.Seguridad.Permiso("Ausencia", "U");
            var ausencia = _contexto.Ausencia_MSS.Find(Modelo.SECUENCIAAUSENCIA, Modelo.NUMVINCULACION);
            ausencia.ESTADO = "A";
            ausencia.FECHAMODIFICACION = DateTime.Now;
            _contexto.SaveChanges();
            Motor.Auditoria.Pista("SS", "Ausencia", "U", "Estado = A CodEmpleado = " + ausencia.CODEMPLEADO.ToString() + "SecuenciaAusencia = " + ausencia.SECUENCIAAUSENCIA.ToString());
        }

        public void ActualizarNovVinculacion(NovVinculacionA_MPP Modelo)
        {
            var novedad = _contexto.NovVinculacion_MPP.Find(Modelo.NUMVINCULACION, Modelo.SECUENCIANOVVINCULACION);
            novedad.ESTADO = "A";
            _contexto.SaveChanges();
        }

        public void ActualizarNovOcasional(NovOcasionalAu_MCL Modelo)
        {
            var novedad = _contexto.NovOcasional_MCL.Find(Modelo.NUMVINCULACION, Modelo.SECUENCIANOVOCASIONAL);
            novedad.ESTADO = "A";
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Deja la ocurrencia en el estado que AusenciaPrc.ObtenerEstadoOcurrencia da para el nivel de contratacion.
        /// </summary>
        public void ActualizarEstadoOcurrencia(OcurrenciaHistoriaAu_MEO Modelo, decimal CodEstadoOcurrencia, decimal SecuenciaAusencia)
        {
            var historia = _contexto.OcurrenciaHistoriaAu_MEO.Find(Modelo.CODOCURRENCIAHISTORIA);
            historia.CODESTADOOCURRENCIA = CodEstadoOcurrencia;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Novedad de retroactivo de la vinculacion, con la siguiente secuencia de NovRetroactivo_TCL.
        /// </summary>
        public void InsertarRetroactivo(NovRetroactivoA_MCL Modelo)
        {
            Modelo.SECUENCIANOVRETROACTIVO = (_contexto.NovRetroactivo_MCL.Where(n => n.NUMVINCULACION == Modelo.NUMVINCULACION)
                .Select(n => (decimal?)n.SECUENCIANOVRETROACTIVO).Max() ?? 0) + 1;
            _contexto.NovRetroactivo_MCL.Add(Modelo);
            _contexto.SaveChanges();
        }
    }
}
