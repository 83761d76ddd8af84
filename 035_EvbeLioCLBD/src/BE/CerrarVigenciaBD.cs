using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.BE.BD
{
    /// <summary>
    /// Cierre de la vigencia de beneficios de un empleado retirado al confirmar la nomina:
    /// vigencia activa a una fecha, datos del empleado en la vigencia, y cierre de sus disfrutes, suscripciones y novedades.
    /// </summary>
    public class CerrarVigenciaBD : BaseBD
    {
        private CierreVigenciaDs dsCierreVigencia = new CierreVigenciaDs();

        public CerrarVigenciaBD(Motor MotorBD) : base(MotorBD)
        {
        }

        public CierreVigenciaDs.DatosEmpleadoDataTable TablaDatosEmpleado
        {
            get { return dsCierreVigencia.DatosEmpleado; }
        }

        /// <summary>
        /// Fecha inicial de la vigencia que contiene Fecha; 01/01/1900 si no hay vigencia activa
        /// </summary>
        public DateTime FechaInicialVigenciaActiva(DateTime Fecha)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "SELECT FechaIni FROM Vigencia_TBE WHERE " + Motor.CrearParam(cm, "Fecha", DbType.DateTime, 0) + " BETWEEN FechaIni AND FechaFin";
                Motor.ValorParam(cm, "Fecha", Fecha);
                return Convert.ToDateTime(Motor.LeerEscalar(cm, EVROLIN.HG.Comun.Fecha.ParseFecha("01/01/1900")));
            }
        }

        /// <summary>
        /// Codigo de la vigencia que contiene Fecha; 0 si no hay
        /// </summary>
        public decimal CodigoVigenciaActiva(DateTime Fecha)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "SELECT CodVigencia FROM Vigencia_TBE WHERE " + Motor.CrearParam(cm, "Fecha", DbType.DateTime, 0) + " BETWEEN FechaIni AND FechaFin";
                Motor.ValorParam(cm, "Fecha", Fecha);
                return Convert.ToDecimal(Motor.LeerEscalar(cm, 0));
            }
        }

        /// <summary>
        /// Carga en TablaDatosEmpleado la vinculacion y su fecha de retiro cuando el retiro cae en la vigencia FechaIni-FechaFin
        /// </summary>
        public void ObtenerDatosEmpleado(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "SELECT NumVinculacion, RetiroFecha FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(cm, "NumVinculacion", NumVinculacion)
                    + " AND RetiroFecha BETWEEN " + Motor.CrearParam(cm, "FechaIni", DbType.DateTime, 0) + " AND " + Motor.CrearParam(cm, "FechaFin", DbType.DateTime, 0);
                Motor.ValorParam(cm, "FechaIni", FechaIni);
                Motor.ValorParam(cm, "FechaFin", FechaFin);
                dsCierreVigencia.DatosEmpleado.Clear();
                Motor.CargarDatos(dsCierreVigencia.DatosEmpleado, cm);
            }
        }

        /// <summary>
        /// Cierra a la fecha de retiro los disfrutes abiertos de la vinculacion en la vigencia
        /// </summary>
        public void CerrarDisfrutesxEmpleado(decimal CodVigencia, decimal NumVinculacion, DateTime FechaRetiro)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "UPDATE BeneficioDisfrute_TBE SET FechaFin = " + Motor.CrearParam(cm, "FechaRetiro", DbType.DateTime, 0)
                    + " WHERE NumVinculacion = " + Motor.CrearParam(cm, "NumVinculacion", NumVinculacion)
                    + " AND (FechaFin IS NULL OR FechaFin > " + Motor.NombreParam("FechaRetiro") + ")"
                    + " AND FechaOcurrencia BETWEEN (SELECT FechaIni FROM Vigencia_TBE WHERE CodVigencia = " + Motor.CrearParam(cm, "CodVigencia", CodVigencia) + ")"
                    + " AND (SELECT FechaFin FROM Vigencia_TBE WHERE CodVigencia = " + Motor.NombreParam("CodVigencia") + ")";
                Motor.ValorParam(cm, "FechaRetiro", FechaRetiro);
                Motor.EjecutarNoQuery(cm);
            }
        }

        /// <summary>
        /// Cierra la suscripcion de la vinculacion en la vigencia
        /// </summary>
        public void CerrarSuscripcionxEmpleado(decimal CodVigencia, decimal NumVinculacion)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "UPDATE BeneficioSuscripcion_TBE SET FechaFin = (SELECT RetiroFecha FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(cm, "NumVinculacion", NumVinculacion) + ")"
                    + " WHERE NumVinculacion = " + Motor.NombreParam("NumVinculacion")
                    + " AND CodVigencia = " + Motor.CrearParam(cm, "CodVigencia", CodVigencia);
                Motor.EjecutarNoQuery(cm);
            }
        }

        /// <summary>
        /// Cierra a la fecha de retiro las novedades de beneficios de la vinculacion en la vigencia
        /// </summary>
        public void CerrarNovedadesxEmpleado(decimal CodVigencia, DateTime FechaRetiro, decimal NumVinculacion)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "UPDATE NovPeriodica_TCL SET FechaFin = " + Motor.CrearParam(cm, "FechaRetiro", DbType.DateTime, 0)
                    + " WHERE NumVinculacion = " + Motor.CrearParam(cm, "NumVinculacion", NumVinculacion)
                    + " AND (FechaFin IS NULL OR FechaFin > " + Motor.NombreParam("FechaRetiro") + ")"
                    + " AND CodConcepto IN (SELECT BCM.CtoPagoBeneficio FROM BeneficioConceptoMapeo_TBE BCM, BeneficioSuscripcionDet_TBE BSD, BeneficioSuscripcion_TBE BS"
                    + " WHERE BCM.CodBeneficio = BSD.CodBeneficio AND BSD.CodSuscripcion = BS.CodSuscripcion AND BS.NumVinculacion = " + Motor.NombreParam("NumVinculacion")
                    + " AND BS.CodVigencia = " + Motor.CrearParam(cm, "CodVigencia", CodVigencia) + ")";
                Motor.ValorParam(cm, "FechaRetiro", FechaRetiro);
                Motor.EjecutarNoQuery(cm);
            }
        }
    }
}
